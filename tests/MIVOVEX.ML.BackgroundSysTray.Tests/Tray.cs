using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;
using Windows.Storage;
using Xunit;

namespace MIVOVEX.ML.BackgroundSysTray.Tests
{
    /// <summary>
    /// The tray program started as a user starts it, on its own Xvfb display, in a private home
    /// (local data folder, registry), with this test as the front end: it provides the app service
    /// "SystemTraybackgroundmanager" as the front end does and takes each connection the tray opens.
    /// </summary>
    public sealed class Tray : IDisposable
    {
        private static readonly string Exe = Path.Combine(FindRepo(), "005_MIVOVEXMLBackgroundSysTray", "bin",
            new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name, "net48", "MIVOVEX.ML.BackgroundSysTray.exe");
        // Short: the app service's socket lies in the home and a socket path holds at most 108 characters.
        private readonly string _home = Path.Combine(Path.GetTempPath(), "tray-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private readonly Process _xvfb;
        private readonly List<Process> _started = new List<Process>();
        private readonly BlockingCollection<AppServiceConnection> _connections = new BlockingCollection<AppServiceConnection>();
        private readonly BlockingCollection<ValueSet> _pushes = new BlockingCollection<ValueSet>();

        internal AppServiceConnection Connection;

        public Tray()
        {
            Directory.CreateDirectory(Path.Combine(_home, "registry"));
            Environment.SetEnvironmentVariable("HOME", _home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_home, "data"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(_home, "registry"));
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            _xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true });
            Environment.SetEnvironmentVariable("DISPLAY", ":" + _xvfb.StandardOutput.ReadLine());
            // As the front end leaves it while it runs.
            Settings["AppSuspendedKey"] = "False";
        }

        /// <summary>A tray that has connected to the front end.</summary>
        internal static Tray Running()
        {
            var tray = new Tray();
            try
            {
                tray.Listen();
                tray.Start();
                tray.Connection = tray.NextConnection();
                return tray;
            }
            catch (Exception)
            {
                tray.Dispose();
                throw;
            }
        }

        internal static ApplicationDataContainerSettings Settings => ApplicationData.Current.LocalSettings.Values;

        internal Process First => _started[0];

        /// <summary>The front end provides the app service; each push it gets is answered and kept.</summary>
        internal void Listen()
        {
            AppServiceProviders.Register("SystemTraybackgroundmanager", args =>
            {
                var connection = ((AppServiceTriggerDetails)args.TaskInstance.TriggerDetails).AppServiceConnection;
                connection.RequestReceived += (sender, e) =>
                {
                    _pushes.Add(e.Request.Message);
                    e.Request.SendResponseAsync(new ValueSet());
                };
                _connections.Add(connection);
            });
        }

        internal Process Start()
        {
            var process = Process.Start(new ProcessStartInfo("mono", $"\"{Exe}\"") { UseShellExecute = false });
            _started.Add(process);
            return process;
        }

        internal AppServiceConnection NextConnection()
        {
            Assert.True(_connections.TryTake(out var connection, 60000), "the tray did not connect");
            return connection;
        }

        /// <summary>The next push that carries key (with value, if one is given); null if none comes in time.</summary>
        internal ValueSet Push(string key, object value = null, int milliseconds = 10000)
        {
            var deadline = DateTime.Now.AddMilliseconds(milliseconds);
            while (_pushes.TryTake(out var push, Math.Max(0, (int)(deadline - DateTime.Now).TotalMilliseconds)))
            {
                if (push.TryGetValue(key, out var found) && (value == null || value.Equals(found)))
                {
                    return push;
                }
            }
            return null;
        }

        internal AppServiceResponse Send(string request, string payload = null)
        {
            var message = new ValueSet { { "request", request } };
            if (payload != null)
            {
                message.Add("request_payload", payload);
            }
            var response = Connection.SendMessageAsync(message);
            Assert.True(response.Wait(60000), request + " got no answer");
            return response.Result;
        }

        /// <summary>The reply's "response" of a request answered "OK".</summary>
        internal string Reply(string request, string payload = null)
        {
            var message = Send(request, payload).Message;
            Assert.Equal("OK", message["Status"]);
            return (string)message["response"];
        }

        internal string LogText() => !Directory.Exists(Path.Combine(_home, "data", "Intel", "GCC")) ? string.Empty :
            string.Concat(Directory.GetFiles(Path.Combine(_home, "data", "Intel", "GCC")).Select(f =>
            {
                using (var reader = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    return reader.ReadToEnd();
                }
            }));

        public void Dispose()
        {
            Connection?.Dispose();
            foreach (var process in _started.Where(p => !p.HasExited))
            {
                process.Kill();
                process.WaitForExit();
            }
            _xvfb.Kill();
            _xvfb.WaitForExit();
            try { Directory.Delete(_home, true); } catch (IOException) { }
        }

        private static string FindRepo()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "MIVOVEX.sln"))) dir = dir.Parent;
            return dir.FullName;
        }
    }
}
