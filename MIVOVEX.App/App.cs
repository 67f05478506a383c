using System;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using MIVOVEX.Core.Service.BackgroundTasks;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.Video;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Home;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Preferences;
using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.Service.Promotions;
using MIVOVEX.Core.Service.Setting;
using MIVOVEX.Core.Service.SystemInfomation;
using MIVOVEX.Core.Service.Telemetry;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Home;
using MIVOVEX.Core.ViewModel.Main;
using MIVOVEX.Core.ViewModel.Video;
using MIVOVEX.Navigation;
using MIVOVEX.Core.Service.HotKey;
using MIVOVEX.Core.Service.Initializer;
using MIVOVEX.Core.Service.Performance;
using MIVOVEX.Core.Service.Power;
using MIVOVEX.Core.Service.SystemInfomation;
using MIVOVEX.Core.Service.Update;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.AppService;
using Windows.Storage;
using Windows.UI.Xaml;

namespace MIVOVEX.App
{
    /// <summary>
    /// The front end: on launch it registers the services every screen uses, starts the tray and
    /// shows the main screen; the tray's connection comes at background activation and goes to the
    /// bridge service; suspend and resume are told to the tray through AppSuspendedKey.
    /// </summary>
    public sealed class App : Application
    {
        public App()
        {
            Suspending += OnSuspending;
            Resuming += OnResuming;
        }

        protected override async void OnLaunched(LaunchActivatedEventArgs args)
        {
            RegisterServices();
            ApplicationData.Current.LocalSettings.Values["AppSuspendedKey"] = "False";
            try
            {
                await FullTrustProcessLauncher.LaunchFullTrustProcessForCurrentAppAsync();
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<App>("OnLaunched. tray not started: " + e.Message, LogLevel.Error);
            }
            SimpleIoc.Default.GetInstance<INavigationService>().NavigateTo(NavigationKeys.Home);
            Window.Current.Activate();
        }

        protected override void OnBackgroundActivated(BackgroundActivatedEventArgs args)
        {
            if (args.TaskInstance.TriggerDetails is AppServiceTriggerDetails details)
            {
                SimpleIoc.Default.GetInstance<IDesktopBridgeService>().AttachConnectionAsync(details.AppServiceConnection);
            }
        }

        private static void RegisterServices()
        {
            var ioc = SimpleIoc.Default;
            ioc.Register<IMessenger>(() => Messenger.Default);
            var dispatcher = new DispatcherHelper(Window.Current.Dispatcher);
            ioc.Register<IDispatcherHelper>(() => dispatcher);
            ioc.Register<INavigationService, NavigationService>();
            ioc.Register<ILauncherHelper, LauncherHelper>();
            ioc.Register<IUIDialogService, UIDialogService>();
            ioc.Register<IStoragePickerLoader, StoragePickerLoader>();
            ioc.Register<ICollectionViewSourceHelper, CollectionViewSourceHelper>();
            ioc.Register<IDownloadActivityTasks, DownloadActivityTasks>();
            ioc.Register<ITelemetryService, TelemetryService>();
            // The display screen's services; the display service also takes the tray's display pushes.
            ioc.Register<Core.Service.Display.DisplayService>();
            ioc.Register<Core.Service.Display.IDisplayService>(() => ioc.GetInstance<Core.Service.Display.DisplayService>());
            ioc.Register<IProcessDisplay>(() => ioc.GetInstance<Core.Service.Display.DisplayService>());
            ioc.Register<Core.Service.Display.ICustomScalingService, Core.Service.Display.CustomScalingService>();
            ioc.Register<ILocalizationResourceLoader, LocalizationResourceLoader>();
            ioc.Register<ILocalizationService, LocalizationService>();
            ioc.Register<IDatabaseService, DatabaseService>();
            ioc.Register<IBackgroundTasksService, BackgroundTasksService>();
            ioc.Register<IHotplugHandler, HotplugHandler>();
            ioc.Register<IDesktopBridgeService, DesktopBridgeService>();
            ioc.Register<ITasksViewModel, TasksViewModel>();
            ioc.Register<IVideoService, VideoService>();
            ioc.Register<VideoViewModel>();
            ioc.Register<ICaptureService, CaptureService>();
            ioc.Register<CaptureViewModel>();
            ioc.Register<IPreferencesService, PreferencesService>();
            ioc.Register<IHomeService, HomeService>();
            ioc.Register<IPromotionsService, PromotionsService>();
            ioc.Register<IProgramService, ProgramService>();
            ioc.Register<GlobalSettingsViewModel>();
            ioc.Register<ISettingInformationService, SettingInformationService>();
            ioc.GetInstance<ISettingInformationService>().InitializeComponent();
            ioc.GetInstance<IBackgroundTasksService>().InitializeAsync();
            ioc.GetInstance<IDesktopBridgeService>().InitializeAsync();
            // The system screen's services; each also takes the tray's pushes it owns.
            ioc.Register<HotKeyService>();
            ioc.Register<IHotKeyService>(() => ioc.GetInstance<HotKeyService>());
            ioc.Register<IProcessHotKeys>(() => ioc.GetInstance<HotKeyService>());
            ioc.Register<IAllInitializationService, AllInitializationService>();
            ioc.Register<PowerService>();
            ioc.Register<IPowerService>(() => ioc.GetInstance<PowerService>());
            ioc.Register<IProcessPower>(() => ioc.GetInstance<PowerService>());
            ioc.Register<ISystemInformationService, SystemInformationService>();
            ioc.Register<IPerformanceService, PerformanceService>();
            ioc.Register<UpdateService>();
            ioc.Register<IUpdateService>(() => ioc.GetInstance<UpdateService>());
            ioc.Register<IProcessUpdates>(() => ioc.GetInstance<UpdateService>());
            ioc.GetInstance<IAllInitializationService>().RefreshAsync();
        }

        private void OnSuspending(object sender, SuspendingEventArgs e)
        {
            ApplicationData.Current.LocalSettings.Values["AppSuspendedKey"] = "True";
            DesktopBridgeUtil.Call<AppStatus>(BridgeCommand.UI_SUSPENDED, bWait: false);
        }

        private void OnResuming(object sender, object e)
        {
            ApplicationData.Current.LocalSettings.Values["AppSuspendedKey"] = "False";
            DesktopBridgeUtil.Call<AppStatus>(BridgeCommand.UI_RESUMED, bWait: false);
        }
    }
}
