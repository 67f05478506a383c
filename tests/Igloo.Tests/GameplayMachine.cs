/*
 * Builds the end-to-end test machine. The constructor has the server executable's sub-commands
 * turn build outputs into the data folder, adds the game list, the profile list and the versions,
 * then picks a port, routes http_proxy to it and starts the server in serve mode. Tests call
 * NewHome before each run, may stop and restart the server or raise the core version, and read
 * Started and Requests. Dispose kills the server and removes Root with every home in it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Igloo.Core.WIN32;

namespace Igloo.Tests
{
    /// <summary>
    /// The game-data server stand-in on a free 127.0.0.1 port, serving a data folder built from the
    /// build outputs by its own sub-commands, with http_proxy pointing both base addresses at it.
    /// Title 1001 is installed in a game folder (an executable that records its arguments in
    /// "started", and Settings.ini); title 1002 is not. Each test takes a fresh home.
    /// </summary>
    public sealed class GameplayMachine : IDisposable
    {
        /// <summary>
        /// NewHome puts UserSettings into the game folder, while the profile for 1001 carries
        /// ProfileSettings, so Settings.ini shows which one is in place. Both have the Quality and
        /// Shadows lines the wrapper's patterns match.
        /// </summary>
        internal const string UserSettings = "[Graphics]\nQuality=Low\nShadows=Off\n";
        internal const string ProfileSettings = "[Graphics]\nQuality=Ultra\nShadows=High\n";

        private static readonly string Repo = FindRepo();
        /// <summary>
        /// The test's base directory is bin/&lt;configuration&gt;/net48, so the parent's name is
        /// the configuration, such as Release, which Output reuses for the other projects.
        /// </summary>
        private static readonly string Configuration = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
        private readonly int _port;
        private Process _server;

        internal readonly string Root = Path.Combine(Path.GetTempPath(), "igloo-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds one entry per line the server prints, including the null that ends its output; it
        /// is locked because output arrives on another thread.
        /// </summary>
        internal readonly List<string> Requests = new List<string>();
        internal string DataDir => Path.Combine(Root, "server");
        internal string GameDir => Path.Combine(Root, "game");
        internal string Home { get; private set; }
        /// <summary>
        /// Usable only after NewHome; before that Home is null and Path.Combine throws.
        /// </summary>
        internal string Storage => Path.Combine(Home, "data", "Intel", "Igloo");

        public GameplayMachine()
        {
            Directory.CreateDirectory(GameDir);
            File.WriteAllText(Path.Combine(GameDir, "game.exe"), "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/started\"\n");
            Process.Start("chmod", $"+x \"{Path.Combine(GameDir, "game.exe")}\"").WaitForExit();
            string settings = Path.Combine(Root, "profile");
            Directory.CreateDirectory(settings);
            File.WriteAllText(Path.Combine(settings, "Settings.ini"), ProfileSettings);

            // The first processor's name gives the platform id under which the profile is built
            // and listed below.
            var cpu = new ManagementObjectSearcher("select * from Win32_Processor").Get().OfType<ManagementObject>().First();
            string platformId = new Processor { Name = cpu["Name"].ToString() }.ApiPlatformId;

            // Each sub-command runs to its end before the next starts, and all of them write into
            // DataDir.
            Server("core", DataDir, Output("002_TELVIRIXRunner"));
            Server("detector", DataDir, Output("001_Detection"));
            Server("wrapper", DataDir, "1001", Path.Combine(Output("stubs/telvirix-wrapper"), "TelvirixWrapper.dll"));
            Server("profile", DataDir, platformId, "1001", "1", settings);
            // Both games are found by action 11 on their executable; the one for 1002 lies under a
            // folder that is never created.
            File.WriteAllText(Path.Combine(DataDir, "games.json"),
                "[" + Game(1001, "Sample Game", Path.Combine(GameDir, "game.exe")) + "," +
                Game(1002, "Other Game", Path.Combine(Root, "none", "other.exe")) + "]");
            File.WriteAllText(Path.Combine(DataDir, "profiles", platformId + ".json"), "[{\"TitleId\":1001,\"ProfileId\":1,\"Version\":1}]");
            SetCoreVersion(1);

            // Port 0 lets the system choose a free port; the listener is stopped at once so the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("http_proxy", $"http://127.0.0.1:{_port}");
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            StartServer();
        }

        /// <summary>A fresh user (local data folder, registry) and the game's own settings.</summary>
        internal void NewHome()
        {
            Home = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Home, "registry"));
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, "data"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Home, "registry"));
            // Each test starts from the user's own settings and no start record; File.Delete does
            // not throw when started is absent.
            File.WriteAllText(Path.Combine(GameDir, "Settings.ini"), UserSettings);
            File.Delete(Path.Combine(GameDir, "started"));
        }

        /// <summary>
        /// Doubled braces are literal, so SetCoreVersion(2) writes
        /// {"Core":2,"Detector":1,"DetectionData":1,"Wrappers":{"1001":1}}.
        /// </summary>
        internal void SetCoreVersion(int version) =>
            File.WriteAllText(Path.Combine(DataDir, "versions.json"),
                $"{{\"Core\":{version},\"Detector\":1,\"DetectionData\":1,\"Wrappers\":{{\"1001\":1}}}}");

        internal void StartServer()
        {
            var ready = new ManualResetEventSlim();
            _server = Process.Start(new ProcessStartInfo("mono", $"\"{ServerExe}\" serve {_port} \"{DataDir}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // The handler is attached before BeginOutputReadLine so no line is missed. The first
            // line ends the wait below, which goes on after 30 seconds either way.
            _server.OutputDataReceived += (_, e) =>
            {
                lock (Requests) Requests.Add(e.Data);
                ready.Set();
            };
            _server.BeginOutputReadLine();
            ready.Wait(TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// The port stays in _port, so StartServer brings the server back at the same address.
        /// </summary>
        internal void StopServer()
        {
            _server.Kill();
            _server.WaitForExit();
        }

        /// <summary>What the game recorded when it was started, or null.</summary>
        internal string Started()
        {
            string marker = Path.Combine(GameDir, "started");
            // Polls up to 50 times at 100 ms, five seconds in all; the extra pause gives the
            // script time to finish writing.
            for (int i = 0; i < 50 && !File.Exists(marker); i++) Thread.Sleep(100);
            Thread.Sleep(100);
            return File.Exists(marker) ? File.ReadAllText(marker).Trim() : null;
        }

        public void Dispose()
        {
            if (!_server.HasExited) StopServer();
            Directory.Delete(Root, true);
        }

        private static string Game(int titleId, string name, string exe) =>
            $"{{\"TitleId\":{titleId},\"Name\":\"{name}\",\"TELVIRIXStatus\":0," +
            $"\"DetectionActions\":[{{\"Id\":1,\"ActionId\":11,\"Arguments\":\"{exe}\",\"Priority\":1}}]," +
            "\"StartupArguments\":[{\"StarterId\":0,\"Arguments\":\"--fullscreen\",\"Priority\":1}]}";

        private static string ServerExe => Path.Combine(Output("stubs/gameplay-server"), "GameplayServer.exe");

        private static string Output(string project) => Path.Combine(Repo, project, "bin", Configuration, "net48");

        private static void Server(params string[] args)
        {
            using (var process = Process.Start(new ProcessStartInfo("mono", string.Join(" ", new[] { ServerExe }.Concat(args).Select(a => $"\"{a}\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            }))
            {
                // Reading all output before WaitForExit keeps the child from blocking on a full
                // pipe.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
        }

        private static string FindRepo()
        {
            // Climbs from the base directory until a folder holds the solution file; past the file
            // system root, dir becomes null and the loop throws.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "MIVOVEX.sln"))) dir = dir.Parent;
            return dir.FullName;
        }
    }
}
