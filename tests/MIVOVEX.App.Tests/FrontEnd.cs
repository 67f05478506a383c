using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.DesktopBridge;
using Windows.Storage;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Xunit;

namespace MIVOVEX.App.Tests
{
    /// <summary>
    /// The front end started as its Program.Main starts it (Application.Start(p => new App())), on a
    /// thread of this test, in a private home on its own Xvfb display; it starts the tray, which
    /// connects. The dialogs answer with the button named.
    /// </summary>
    public sealed class FrontEnd : IDisposable
    {
        private readonly string _home;
        private readonly bool _keepHome;
        private readonly Process _xvfb;
        private readonly Thread _ui;

        /// <summary>A given home is the one of an earlier start, and is kept.</summary>
        public FrontEnd(string dialogAnswer = "Primary", string home = null)
        {
            _keepHome = home != null;
            _home = home ?? Path.Combine(Path.GetTempPath(), "app-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(Path.Combine(_home, "registry"));
            Environment.SetEnvironmentVariable("HOME", _home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_home, "data"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(_home, "registry"));
            Environment.SetEnvironmentVariable("WINAPI_STATE_DIR", Path.Combine(_home, "winapi"));
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            Environment.SetEnvironmentVariable("CONTENTDIALOG_ANSWER", dialogAnswer);
            _xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true });
            Environment.SetEnvironmentVariable("DISPLAY", ":" + _xvfb.StandardOutput.ReadLine());
            SimpleIoc.Default.Reset();
            // What Program.Main holds.
            _ui = new Thread(() => Application.Start(p => new App())) { IsBackground = true };
            _ui.Start();
            Assert.True(SpinWait.SpinUntil(() => ServiceLocator.GetService<IDesktopBridgeService>()?.IsConnectionValid == true, 60000), "the tray did not connect");
        }

        internal static ApplicationDataContainerSettings Settings => ApplicationData.Current.LocalSettings.Values;

        /// <summary>True once the front end has closed (its Application.Start returned).</summary>
        internal bool Closed(int milliseconds = 30000) => _ui.Join(milliseconds);

        /// <summary>Runs a page's part on the UI thread and waits for it.</summary>
        internal static void OnUi(Func<Task> work)
        {
            var done = new TaskCompletionSource<bool>();
            Window.Current.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
            {
                try { await work(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            });
            Assert.True(done.Task.Wait(60000), "the UI work did not end");
        }

        public void Dispose()
        {
            if (!_ui.Join(0))
            {
                // The tray ends, and its IGEQuit closes the front end.
                DesktopBridgeUtil.Call<object>(global::ML.CommonLibrary.Model.Bridge.BridgeCommand.TerminateApp).Wait(30000);
                if (!_ui.Join(30000)) Application.Current.Exit();
            }
            _xvfb.Kill();
            _xvfb.WaitForExit();
            if (!_keepHome) try { Directory.Delete(_home, true); } catch (IOException) { }
        }
    }
}
