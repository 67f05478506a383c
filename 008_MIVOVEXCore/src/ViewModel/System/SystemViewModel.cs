/*
 * Builds the System page. Seven child view models are created up front. The tab list exposes the
 * hotkey, driver and hardware tabs, and adds the power tab only on a machine that has a battery
 * and whose power service reports available options. Performance, GPU performance and game
 * overlays are reached through their own properties rather than through the tab list. Tab switches
 * are recorded as navigation telemetry events.
 */
namespace MIVOVEX.Core.ViewModel.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Threading.Tasks;
    using Core.Service.Initializer;
    using Core.Service.Power;
    using Core.Service.Telemetry;
	using ML.CommonLibrary.Logging;
    using ML.CommonLibrary.Model.System;
    using ML.CommonLibrary.Model.Telemetry;
    using Windows.Devices.Power;
    using Windows.System.Power;

    public class SystemViewModel : AsyncBaseViewModel
    {
        public CustomUISettings CustomSettings;

        public SystemViewModel()
        {
            Performance = new PerformanceViewModel();
            GPUPerformance = new GPUPerformanceViewModel();
            GameOverlays = new GameOverlaysViewModel();
            HotKeys = new HotKeysViewModel();
            Drivers = new DriversViewModel();
            Hardware = new HardwareViewModel();
            Power = new PowerViewModel();
            this.CustomSettings = CustomUISettings.Instance;
            // Because && short-circuits, the power settings are loaded and applied to the power
            // service only when a battery is present. The tab set is fixed at construction and is
            // not recomputed later.
            if (IsMobile() && PowerOptionsPresent())
            {
                Items = new AsyncBaseViewModel[] { HotKeys, Drivers, Hardware, Power };
            }
            else
            {
                Items = new AsyncBaseViewModel[] { HotKeys, Drivers, Hardware };
            }
        }

        public IEnumerable<AsyncBaseViewModel> Items { get; }
        public PerformanceViewModel Performance { get; }
        public GPUPerformanceViewModel GPUPerformance { get; }
        public PowerViewModel Power { get; }
        public GameOverlaysViewModel GameOverlays { get; }
        public HotKeysViewModel HotKeys { get; }
        public DriversViewModel Drivers { get; }
        public HardwareViewModel Hardware { get; }

        /// <summary>
        /// Treats any aggregate battery report other than NotPresent as a mobile device. If reading
        /// the battery throws, the error is logged and the device counts as not mobile.
        /// </summary>
        public bool IsMobile()
        {
            try
            {
                var battery = Battery.AggregateBattery;
                var report = battery.GetReport();
                var status = report.Status;
                if (status == BatteryStatus.NotPresent)
                {
                    return false;
                }
                return true;
            }
            catch (Exception exception)
            {
                LoggingServices.Instance.WriteLine<SystemViewModel>("IsMobile." + exception.Message + exception.InnerException, LogLevel.Error);
            }
            return false;
        }

        /// <summary>
        /// Has a side effect: it loads the POWER component settings, casts them to
        /// PowerFeatureSettings and populates the power service's features, passing the
        /// connected-standby flag. Only then does it read AreOptionsAvailable. A failed lookup, a
        /// cast that does not match, or any other exception is logged and gives false.
        /// </summary>
        public bool PowerOptionsPresent()
        {
            try
            {
                var initializationService = this.GetService<IAllInitializationService>();
                var powerService = this.GetService<IPowerService>();
                var settings = (ML.CommonLibrary.Model.Bridge.PowerFeatureSettings)initializationService.GetAllSettingsByComponent(ML.CommonLibrary.Model.Bridge.AllComponents.POWER);
                powerService.PopulateFeatures(settings, settings._isConnectedStandby);
                return powerService.AreOptionsAvailable;
            }
            catch (Exception exception)
            {
                LoggingServices.Instance.WriteLine<SystemViewModel>("IsMobile." + exception.Message + exception.InnerException, LogLevel.Error);
            }
            return false;
        }


        /// <summary>
        /// Writes one navigation event for each known tab, awaiting the telemetry service. Any
        /// other SystemTabIndex value writes nothing, and the method simply completes.
        /// </summary>
        public async Task RecordTelemetryTabSwitch(SystemTabIndex tabIndex)
        {
            switch (tabIndex)
            {
                case SystemTabIndex.HotKey:
                    {
                        await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.NAVIGATION, "System_Page_HotKey_Tab_Clicked");
                    }
                    break;
                case SystemTabIndex.Driver:
                    {
                        await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.NAVIGATION, "System_Page_Driver_Tab_Clicked");
                    }
                    break;
                case SystemTabIndex.Hardware:
                    {
                        await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.NAVIGATION, "System_Page_Hardware_Tab_Clicked");
                    }
                    break;
                case SystemTabIndex.Power:
                    {
                        await this.GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.NAVIGATION, "System_Page_Power_Tab_Clicked");
                    }
                    break;
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Adds no work of its own, and the child view models are not initialized from here.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            await base.OnInitializeViewModelAsync();
        }
    }
}
