/*
 * Drives the front end from the outside, each test creating a FrontEnd in a using block so that
 * disposing it tears the front end down before the next test starts. The tests act the way a user
 * or the tray would: they send bridge calls through DesktopBridgeUtil, fetch services from
 * ServiceLocator, and run view-model work on the UI thread through FrontEnd.OnUi or the window's
 * dispatcher. They then read the results back from FrontEnd.Settings, from the window and from the
 * registered services.
 */
using System;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.BackgroundTasks;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.ViewModel.Home;
using MIVOVEX.Core.ViewModel.Main;
using GalaSoft.MvvmLight.Views;
using ML.CommonLibrary.Model.Bridge;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Xunit;

namespace MIVOVEX.App.Tests
{
    /// <summary>The front end's jobs, from its start as a user starts it.</summary>
    public class FrontEndTests
    {
        [Fact]
        public void Start_TheTrayConnects_ABridgeCallIsAnswered_SuspendAndResumeAreTold()
        {
            using (new FrontEnd())
            {
                // .Result blocks until the bridge answers, so the navigation and window checks
                // below see the state after UI_RESUMED has been handled.
                var reply = DesktopBridgeUtil.Call<AppStatus>(BridgeCommand.UI_RESUMED).Result;
                Assert.True(reply.IsSuccess);
                Assert.Equal("Home", ServiceLocator.GetService<INavigationService>().CurrentPageKey);
                Assert.True(Window.Current.Visible);

                // Suspend and resume store the flag as the strings "True" and "False", so the
                // assertions compare text, not booleans.
                Application.Current.Suspend();
                Assert.Equal("True", FrontEnd.Settings["AppSuspendedKey"]);
                Application.Current.Resume();
                Assert.Equal("False", FrontEnd.Settings["AppSuspendedKey"]);
            }
        }

        [Fact]
        public void FirstRun_TheLegalTermsAccepted_AreKept()
        {
            // With "Primary", the first run ends with the first-time flag stored as the lowercase
            // string "true" and the background tasks registered; the "None" case below ends with
            // neither.
            using (new FrontEnd("Primary"))
            {
                FrontEnd.OnUi(() => new HomeViewModel().InitializeViewModelAsync());
                Assert.Equal("true", FrontEnd.Settings["AppFirstTimeKey"]);
                Assert.True(ServiceLocator.GetService<IBackgroundTasksService>().IsRegistered());
            }
        }

        [Fact]
        public void FirstRun_TheLegalTermsRefused_DeregistersTheTasksAndCloses()
        {
            using (var frontEnd = new FrontEnd("None"))
            {
                // Fetched before the initialisation runs so that the same service can still be
                // asked after the front end has closed.
                var tasks = ServiceLocator.GetService<IBackgroundTasksService>();
                // This is only queued on the dispatcher, not awaited; the outcome is read through
                // Closed() and through the stored state.
                Window.Current.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () => new HomeViewModel().InitializeViewModelAsync());
                Assert.True(frontEnd.Closed(), "the front end did not close");
                Assert.False(tasks.IsRegistered());
                Assert.False(FrontEnd.Settings.TryGetValue("AppFirstTimeKey", out _));
            }
        }

        [Fact]
        public void BusyOverlay_ShowsWhileItsTaskRuns()
        {
            using (new FrontEnd())
            {
                var tasks = ServiceLocator.GetService<ITasksViewModel>();
                var work = new TaskCompletionSource<bool>();
                Task shown = null;
                // BeginTask is called on the UI thread, and the task it returns is kept so the
                // test can wait for the overlay's task after the work finishes.
                FrontEnd.OnUi(() => { shown = tasks.BeginTask(work.Task, TranslationId.Navigation_Menu_Title_Home, TaskType.Searching); return Task.CompletedTask; });
                Assert.True(tasks.IsBusy);
                // Completing the work is what lets BeginTask's task end; IsBusy is checked false
                // only after waiting up to 10 s for that.
                work.SetResult(true);
                Assert.True(shown.Wait(10000));
                Assert.False(tasks.IsBusy);
            }
        }

        [Fact]
        public void TerminateApp_TheTrayQuits_AndItsIGEQuitClosesTheFrontEnd()
        {
            using (var frontEnd = new FrontEnd())
            {
                // The call's task is not waited on; Closed() reports whether the quit reached the
                // front end.
                DesktopBridgeUtil.Call<object>(BridgeCommand.TerminateApp);
                Assert.True(frontEnd.Closed(), "the front end did not close");
            }
        }
    }
}
