/*
 * Backs a power page with live battery figures and power-plan settings. Battery percentage,
 * discharge time, charge rate, capacities and status come from PowerManager and the aggregate
 * battery report, both at construction and on their change events. Plan settings come from
 * IPowerService: RefreshViewAsync builds a global container and per-plan containers for battery
 * (DC) and plugged-in (AC) power, then picks the current container for each side from the active
 * plans. Messenger messages about container changes rerun that refresh and repoint the current
 * containers. Setting an active plan index writes that plan back to the service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Windows.System.Power;
using Windows.UI.Xaml.Media;
using GalaSoft.MvvmLight.Messaging;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Power;
using Nito.Mvvm;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Power;
using MIVOVEX.Core.Service.Power.PowerContainerChangeMessage;
using MIVOVEX.Core.ViewModel.Common;
using MIVOVEX.Core.ViewModel.Main;

namespace MIVOVEX.Core.ViewModel.System
{
    public class PowerViewModel : AsyncBaseViewModel
    {
        /// <summary>
        /// Six per-plan containers, three plans for AC and three for DC, are rebuilt by
        /// RefreshViewAsync and handed out by the two lookup methods. The two current fields are
        /// set from them.
        /// </summary>
        private SettingContainerViewModel _ACMaxPerformance;
        private SettingContainerViewModel _ACBalanced;
        private SettingContainerViewModel _ACMaxBatteryLife;
        private SettingContainerViewModel _currentOnBatteryContainer;
        private SettingContainerViewModel _currentPluggedInContainer;
        /// <summary>
        /// Container for settings that belong to no single plan; CurrentOnBatteryContainer and
        /// RefreshViewAsync read its item list to decide GlobalSettingsVisible.
        /// </summary>
        private SettingContainerViewModel _globalSettings;
        private SettingContainerViewModel _batteryMaxPerformance;
        private SettingContainerViewModel _batteryBalanced;
        private SettingContainerViewModel _batteryMaxBatteryLife;
        private CustomUISettings CustomSettings;
        /// <summary>
        /// These hold the ActivePowerPlan bindings as integers; each one is cast to PowerPlanTypes
        /// when it is written to the service.
        /// </summary>
        private int _activeDCPlan;
        private int _activeACPlan;
        /// <summary>
        /// Battery figures are stored without units, as a number or raw text, and the public
        /// getters add the units when read.
        /// </summary>
        private int _remainingChargePercent;
        private string _laptopDischargeTime;

        private string _laptopChargeRate;
        private string _laptopDesignCapacity;
        private string _laptopFullChargeCapacity;
        private string _laptopRemainingCapacity;
        private string _laptopBatteryStatus;
        private bool _globalSettingsVisible;
        private bool _isConnectedStandBy;

        public PowerViewModel()
        {
            // Starts at 100 and is overwritten with the live value from PowerManager later in the
            // constructor.
            _remainingChargePercent = 100;
            _laptopDischargeTime = TranslatedText.FromId(TranslationId.Empty);
            // Charge rate starts as "0", so ChargeRate reads "0 mW" until the battery report is
            // read below.
            _laptopChargeRate = ((int)0).ToString(CultureInfo.InvariantCulture);
            _laptopDesignCapacity = TranslatedText.FromId(TranslationId.Empty);
            _laptopFullChargeCapacity = TranslatedText.FromId(TranslationId.Empty);
            _laptopRemainingCapacity = TranslatedText.FromId(TranslationId.Empty);
            _laptopBatteryStatus = TranslatedText.FromId(TranslationId.Empty);
            CustomSettings = CustomUISettings.Instance;
            // Registers this instance for both container-change messages. The handlers rerun
            // RefreshViewAsync and then repoint the matching current container.
            GetService<IMessenger>().Register<OnBatteryContainerChangedMessage>(this, OnNotifyRefreshOnBatteryContainer);
            GetService<IMessenger>().Register<PluggedInContainerChangedMessage>(this, OnNotifyRefreshPluggedInContainer);
            // The static PowerManager events keep the percentage and discharge-time properties up
            // to date after construction.
            PowerManager.RemainingChargePercentChanged += PowerManager_RemainingChargePercentChanged;
            PowerManager.RemainingDischargeTimeChanged += PowerManager_RemainingDischargeTimeChanged;
            _remainingChargePercent = PowerManager.RemainingChargePercent;
            LaptopBattery = _remainingChargePercent.ToString(CultureInfo.InvariantCulture);
            // Formats the time as hours and minutes. For example, 1 h 5 min 30 s gives "01:05",
            // while the change handler later uses the constant "c" format instead.
            LaptopDischargeTime = PowerManager.RemainingDischargeTime.ToString("hh\\:mm", CultureInfo.InvariantCulture);
            var aggregateBattery = Windows.Devices.Power.Battery.AggregateBattery;
            // Later report changes rerun the same reads as the lines below, through
            // BatteryReport_ReportUpdated.
            aggregateBattery.ReportUpdated += BatteryReport_ReportUpdated;
            var report = aggregateBattery.GetReport();
            // The report gives nullable milliwatt values. A null value becomes an empty string
            // here, so the getter then shows only the unit, such as " mW".
            ChargeRate = report.ChargeRateInMilliwatts.ToString();
            DesignCapacity = report.DesignCapacityInMilliwattHours.ToString();
            FullChargeCapacity = report.FullChargeCapacityInMilliwattHours.ToString();
            RemainingCapacity = report.RemainingCapacityInMilliwattHours.ToString();
            // Starts false; RefreshViewAsync later sets it from the service.
            _isConnectedStandBy = false;
            // GetBatteryStatus only wraps a synchronous lookup in an already completed task, so
            // blocking on its result here returns at once.
            BatteryStatus = GetBatteryStatus(report.Status).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Localized captions for the battery section; each getter looks the text up again on every
        /// read.
        /// </summary>
        public string Power_System_LaptopBattery_Title => TranslatedText.FromId(TranslationId.Power_System_LaptopBattery_Title).Text; 

        public string Power_System_ChargeRate_Title => TranslatedText.FromId(TranslationId.Power_System_ChargeRate_Title).Text; 

        public string Power_System_Design_Capacity_Title => TranslatedText.FromId(TranslationId.Power_System_Design_Capacity_Title).Text; 

        public string Power_System_Full_Charge_Capacity_Title => TranslatedText.FromId(TranslationId.Power_System_Full_Charge_Capacity_Title).Text; 

        public string Power_System_Remaining_Charge_Capacity_Title => TranslatedText.FromId(TranslationId.Power_System_Remaining_Charge_Capacity_Title).Text; 

        public string Power_System_BatteryStatus_Title => TranslatedText.FromId(TranslationId.Power_System_BatteryStatus_Title).Text; 

        public string Power_System_Adapter_Title => TranslatedText.FromId(TranslationId.Power_System_Adapater_Title);

        public FontFamily FontFamily => CustomUISettings.Instance.FontFamily;

        /// <summary>
        /// Reads the singleton directly, just like FontFamily, rather than through the
        /// CustomSettings field.
        /// </summary>
        public SolidColorBrush TextColor => CustomUISettings.Instance.ListTextColor;

        public SettingContainerViewModel GlobalSettings
        {
            get => _globalSettings;
            set
            {
                // Assign this before CurrentOnBatteryContainer, because that setter reads
                // GlobalSettings.Items.
                _globalSettings = value; 
                SafeRaisePropertyChanged(nameof(GlobalSettings));
            }
        }

        /// <summary>
        /// Mirrors the service's connected-standby flag, which RefreshViewAsync uses to decide how
        /// many containers to load.
        /// </summary>
        public bool IsConnectedStandBy
        {
            get => _isConnectedStandBy;
            set
            {
                _isConnectedStandBy = value;
                SafeRaisePropertyChanged(nameof(IsConnectedStandBy));
            }
        }

        /// <summary>
        /// Writing an index casts it to PowerPlanTypes and starts SetPowerPlan for the DC side. The
        /// setter does not wait for the service call, and the notification is raised right after it
        /// starts.
        /// </summary>
        public int ActivePowerPlan_DC
        {
            get => _activeDCPlan;
            set
            {
                _activeDCPlan = value;
                SetPowerPlan((PowerPlanTypes)_activeDCPlan, PowerCharge.DC);
                SafeRaisePropertyChanged(nameof(ActivePowerPlan_DC));
            }
        }

        /// <summary>
        /// True when either current container has at least one item; a null container or item list
        /// counts as empty. For example, an empty on-battery container plus a plugged-in container
        /// with two items still gives true.
        /// </summary>
        public bool IsBatteryPivotVisible => (_currentOnBatteryContainer != null && _currentOnBatteryContainer.Items != null && _currentOnBatteryContainer.Items.Count > 0) || (_currentPluggedInContainer != null && _currentPluggedInContainer.Items != null && _currentPluggedInContainer.Items.Count > 0);
        
        /// <summary>
        /// Adds the global container to the same check, so options are available when any of the
        /// three containers has items.
        /// </summary>
        public bool AreOptionsAvailable => IsBatteryPivotVisible || (_globalSettings != null && _globalSettings.Items != null && _globalSettings.Items.Count > 0);

        public SettingContainerViewModel BatteryMaxBatteryLife { get => _batteryMaxBatteryLife; set { _batteryMaxBatteryLife = value; SafeRaisePropertyChanged(nameof(BatteryMaxBatteryLife)); } }
        /// <summary>
        /// The assigned value must not be null, because its Name is read at once. A container named
        /// "MaximumPerformance" hides the global settings; any other shows them only when the
        /// global list has items.
        /// </summary>
        public SettingContainerViewModel CurrentOnBatteryContainer
        {
            get => _currentOnBatteryContainer;
            set
            {
                _currentOnBatteryContainer = value;
                if (CurrentOnBatteryContainer.Name == "MaximumPerformance")
                {
                    GlobalSettingsVisible = false;
                }
                else
                {
                    GlobalSettingsVisible = GlobalSettings.Items.HasItems;
                }
                SafeRaisePropertyChanged(nameof(CurrentOnBatteryContainer));
            }
        }
        public SettingContainerViewModel CurrentPluggedInContainer { get => _currentPluggedInContainer; set { _currentPluggedInContainer = value; SafeRaisePropertyChanged(nameof(CurrentPluggedInContainer)); } }

        /// <summary>
        /// Lists every PowerPlanTypes value, ordered by underlying value, for binding the plan
        /// choices.
        /// </summary>
        public IEnumerable<PowerPlanTypes> PowerPlans => Enum.GetValues(typeof(PowerPlanTypes)).Cast<PowerPlanTypes>();
        public SettingContainerViewModel ACMaxBatteryLife { get => _ACMaxBatteryLife; set { _ACMaxBatteryLife = value; SafeRaisePropertyChanged(nameof(ACMaxBatteryLife)); } }
        public SettingContainerViewModel BatteryMaxPerformaceSettings { get => _batteryMaxPerformance; set { _batteryMaxPerformance = value; SafeRaisePropertyChanged(nameof(BatteryMaxPerformaceSettings)); } }
        public SettingContainerViewModel ACMaxPerformaceSettings { get => _ACMaxPerformance; set { _ACMaxPerformance = value; SafeRaisePropertyChanged(nameof(ACMaxPerformaceSettings)); } }
        public bool GlobalSettingsVisible { get => _globalSettingsVisible; set { _globalSettingsVisible = value; SafeRaisePropertyChanged(nameof(GlobalSettingsVisible)); } }

        public SettingContainerViewModel BatteryBalanced { get => _batteryBalanced; set { _batteryBalanced = value; SafeRaisePropertyChanged(nameof(BatteryBalanced)); } }
        public SettingContainerViewModel ACBalanced { get => _ACBalanced; set { _ACBalanced = value; SafeRaisePropertyChanged(nameof(ACBalanced)); } }
        /// <summary>
        /// The getter adds a percent sign, so a stored 85 reads as "85%". The setter needs a bare
        /// integer string, which int.Parse reads with the invariant culture; any other text, such
        /// as "85%", throws.
        /// </summary>
        public string LaptopBattery
        {
            get => _remainingChargePercent.ToString(CultureInfo.InvariantCulture) + "%";
            set
            {
                _remainingChargePercent = int.Parse(value, CultureInfo.InvariantCulture);
                SafeRaisePropertyChanged(nameof(LaptopBattery));
            }
        }


        public TranslatedText Title => TranslatedText.FromId(TranslationId.System_Tab_Title_Power);

        /// <summary>
        /// Reads PowerManager on each access instead of using the stored percentage behind
        /// LaptopBattery.
        /// </summary>
        public int RemainingPower => PowerManager.RemainingChargePercent;

        public string OnBatteryText => TranslatedText.FromId(TranslationId.SettingInfo_Power_OnBattery_Title).Text; 

        public string PluggedInText => TranslatedText.FromId(TranslationId.SettingInfo_Power_PluggedIn_Title).Text;

        /// <summary>
        /// Same pattern as ActivePowerPlan_DC, but the plan is written for the AC (plugged-in)
        /// side.
        /// </summary>
        public int ActivePowerPlan_AC
        {
            get => _activeACPlan;
            set
            {
                _activeACPlan = value;
                SetPowerPlan((PowerPlanTypes)_activeACPlan, PowerCharge.AC);
                SafeRaisePropertyChanged(nameof(ActivePowerPlan_AC));
            }
        }
        /// <summary>
        /// The setter stores the raw number text and the getter adds the unit, so a stored "15000"
        /// reads as "15000 mW".
        /// </summary>
        public string ChargeRate 
        {
            get => _laptopChargeRate + " mW";
            set
            {
                _laptopChargeRate = value;
                SafeRaisePropertyChanged(nameof(ChargeRate));
            }
        }
        /// <summary>
        /// The capacity properties use milliwatt-hours, so a stored "50000" reads as "50000 mWh".
        /// </summary>
        public string DesignCapacity 
        {
            get => _laptopDesignCapacity + " mWh";
            set
            {
                _laptopDesignCapacity = value;
                SafeRaisePropertyChanged(nameof(DesignCapacity));
            }
         }
        public string FullChargeCapacity 
        {
            get => _laptopFullChargeCapacity + " mWh";
            set
            {
                _laptopFullChargeCapacity = value;
                SafeRaisePropertyChanged(nameof(FullChargeCapacity));
            }
        }
        public string RemainingCapacity 
        {
            get => _laptopRemainingCapacity + " mWh";
            set
            {
                _laptopRemainingCapacity = value;
                SafeRaisePropertyChanged(nameof(RemainingCapacity));
            }
        }
        /// <summary>
        /// Holds text that GetBatteryStatus has already localized, so no unit is added.
        /// </summary>
        public string BatteryStatus 
        {
            get => _laptopBatteryStatus;
            set
            {
                _laptopBatteryStatus = value;
                SafeRaisePropertyChanged(nameof(BatteryStatus));
            }
        }

        public string LaptopDischargeTime
        {
            get => _laptopDischargeTime;
            set
            {
                _laptopDischargeTime = value;
                SafeRaisePropertyChanged(nameof(LaptopDischargeTime));
            }
        }

        /// <summary>
        /// If the service exists and reports that it is initialized, the view is refreshed
        /// directly. Otherwise ForceRefresh, which first initializes the power items, runs as a
        /// tracked task shown with the initializing status.
        /// </summary>
        protected override async Task OnInitializeViewModelAsync()
        {
            var powerService = GetService<IPowerService>();
            if(powerService != null && await powerService.Initialized())
            { 
                await RefreshViewAsync();
            }
            else
            {
                var tasks = GetService<ITasksViewModel>();
                await tasks.BeginTask(ForceRefresh(), TranslationId.TaskStatus_Initializing, TaskType.Activating);
            }
        }

        private void PowerManager_RemainingDischargeTimeChanged(object sender, object e)
        {
            // Runs on each discharge-time change. The "c" format gives the full constant form, so
            // 1 h 5 min 30 s becomes "01:05:30".
            LaptopDischargeTime = PowerManager.RemainingDischargeTime.ToString("c", CultureInfo.CurrentCulture);
        }

        private void PowerManager_RemainingChargePercentChanged(object sender, object e)
        {
            // The percentage is formatted with the current culture here and then parsed back by
            // the LaptopBattery setter with the invariant culture.
            LaptopBattery = PowerManager.RemainingChargePercent.ToString(CultureInfo.CurrentCulture);
        }
       
        /// <summary>
        /// Maps an active plan reported by the service to the container already loaded for that
        /// charge source. Any plan outside the three named ones falls back to the Balanced
        /// container of that side. It only returns fields and loads nothing, so the containers must
        /// be filled first.
        /// </summary>
        private SettingContainerViewModel GetContainerBasedOnActiveInt(PowerPlanTypes active, PowerCharge charge)
        {  
            if(charge == PowerCharge.AC)
            {
                switch (active)
                {
                    case PowerPlanTypes.MaximumPerformance:
                        return ACMaxPerformaceSettings;
                    case PowerPlanTypes.Balanced:
                        return ACBalanced;
                    case PowerPlanTypes.MaximumBatterTime:
                        return ACMaxBatteryLife;
                    default:
                        return ACBalanced;
                }
            }
            else
            {
                switch (active)
                {
                    case PowerPlanTypes.MaximumPerformance:
                        return BatteryMaxPerformaceSettings;
                    case PowerPlanTypes.Balanced:
                        return BatteryBalanced;
                    case PowerPlanTypes.MaximumBatterTime:
                        return BatteryMaxBatteryLife;
                    default:
                        return BatteryBalanced;
                }
            }
        }

        /// <summary>
        /// Unlike GetContainerBasedOnActiveInt, this reloads every container before choosing. It
        /// returns null, with no fallback, for a plan outside the three named ones.
        /// </summary>
        private async Task<SettingContainerViewModel>  GetContainerBasedOnPowerPlan(PowerPlanTypes plan, PowerCharge charge)
        {
            SettingContainerViewModel viewModel = null;
            // The refresh replaces the container objects, so the returned container is the
            // instance just built.
            await RefreshViewAsync();
            if (charge == PowerCharge.AC)
            {
                switch (plan)
                {
                    case PowerPlanTypes.Balanced:
                        return ACBalanced;
                    case PowerPlanTypes.MaximumPerformance:
                        return ACMaxPerformaceSettings;
                    case PowerPlanTypes.MaximumBatterTime:
                        return ACMaxBatteryLife;
                }
            }
            else
            {
                switch (plan)
                {
                    case PowerPlanTypes.MaximumPerformance:
                        return BatteryMaxPerformaceSettings;
                    case PowerPlanTypes.Balanced:
                        return BatteryBalanced;
                    case PowerPlanTypes.MaximumBatterTime:
                        return BatteryMaxBatteryLife;
                }
            }
            return viewModel;
        }

        /// <summary>
        /// Declared async void because the messenger calls it as an action. The refresh inside the
        /// lookup has already set CurrentOnBatteryContainer from the active plan; this then
        /// repoints it to the plan carried by the message. Any failure, including a null container
        /// whose Name is read, ends in the catch and is only logged.
        /// </summary>
        private async void OnNotifyRefreshOnBatteryContainer(OnBatteryContainerChangedMessage msg)
        {
            try
            {
                CurrentOnBatteryContainer = await GetContainerBasedOnPowerPlan(msg._current, PowerCharge.DC);
                // Overrides the visibility chosen by the setter: any plan other than
                // "MaximumPerformance" shows the global settings here, whether or not the global
                // list has items.
                if (CurrentOnBatteryContainer.Name == "MaximumPerformance")
                {
                    GlobalSettingsVisible = false;
                }
                else
                {
                    GlobalSettingsVisible = true;
                }
            }
            catch (Exception exc)
            {
                LoggingServices.Instance.WriteLine<PowerViewModel>(nameof(OnNotifyRefreshOnBatteryContainer) + ". Exception:" + exc.Message + exc.InnerException, LogLevel.Error);
            }
        }

        /// <summary>
        /// Same flow for the plugged-in side, without changing the global settings visibility.
        /// </summary>
        private async void OnNotifyRefreshPluggedInContainer(PluggedInContainerChangedMessage msg)
        {
            try
            {
                CurrentPluggedInContainer = await GetContainerBasedOnPowerPlan(msg._current, PowerCharge.AC);
            }
            catch (Exception exc)
            {
                LoggingServices.Instance.WriteLine<PowerViewModel>(nameof(OnNotifyRefreshPluggedInContainer) + ". Exception:" + exc.Message + exc.InnerException, LogLevel.Error);
            }
        }


        /// <summary>
        /// Rebuilds every container from the service and picks the current ones. An exception is
        /// logged, and properties assigned before it keep their new values.
        /// </summary>
        private async Task RefreshViewAsync()
        {
            try
            {
                var powerService = GetService<IPowerService>();
                if (powerService != null)
                {
                    // Assigned first because the CurrentOnBatteryContainer setter reads
                    // GlobalSettings.Items.
                    GlobalSettings = new SettingContainerViewModel(await powerService.GetGlobalSettingsAsync(), SettingCategory.None);
                    IsConnectedStandBy = powerService.IsConnectedStandby();
                    // Without connected standby, all six plan containers are loaded and the
                    // current ones follow the active plans. With it, only the Balanced on-battery
                    // container is loaded and made current.
                    if (!powerService.IsConnectedStandby())
                    {
                        BatteryMaxPerformaceSettings = new SettingContainerViewModel(await powerService.GetSettingsAsync(PowerPlanTypes.MaximumPerformance, PowerCharge.DC), SettingCategory.None);
                        BatteryBalanced = new SettingContainerViewModel(await powerService.GetSettingsAsync(PowerPlanTypes.Balanced, PowerCharge.DC), SettingCategory.None);
                        BatteryMaxBatteryLife = new SettingContainerViewModel(await powerService.GetSettingsAsync(PowerPlanTypes.MaximumBatterTime, PowerCharge.DC), SettingCategory.None);
                        ACMaxPerformaceSettings = new SettingContainerViewModel(await powerService.GetSettingsAsync(PowerPlanTypes.MaximumPerformance, PowerCharge.AC), SettingCategory.None);
                        ACBalanced = new SettingContainerViewModel(await powerService.GetSettingsAsync(PowerPlanTypes.Balanced, PowerCharge.AC), SettingCategory.None);
                        ACMaxBatteryLife = new SettingContainerViewModel(await powerService.GetSettingsAsync(PowerPlanTypes.MaximumBatterTime, PowerCharge.AC), SettingCategory.None);
                        // The containers must be loaded above before these lookups, because the
                        // lookups only return the fields.
                        CurrentOnBatteryContainer = GetContainerBasedOnActiveInt(await powerService.GetActiveDCPlan(), PowerCharge.DC);
                        CurrentPluggedInContainer = GetContainerBasedOnActiveInt(await powerService.GetActiveACPlan(), PowerCharge.AC);
                    }
                    else
                    {
                        BatteryBalanced = new SettingContainerViewModel(await powerService.GetSettingsAsync(PowerPlanTypes.Balanced, PowerCharge.DC), SettingCategory.None);
                        CurrentOnBatteryContainer = BatteryBalanced;
                        if (!IsConnectedStandBy)
                        {
                            ACBalanced = new SettingContainerViewModel(await powerService.GetSettingsAsync(PowerPlanTypes.Balanced, PowerCharge.AC), SettingCategory.None);
                            CurrentPluggedInContainer = ACBalanced;
                        }
                        // Shown here without checking, but the check below still hides it when the
                        // global list is empty.
                        GlobalSettingsVisible = true;
                    }
                    // Runs after both branches, so an empty global list leaves the global settings
                    // hidden when the method ends.
                    if(GlobalSettings.Items.Count <= 0)
                    {
                        GlobalSettingsVisible = false;
                    }
                    // Also updates the battery percentage so it matches the time of this refresh.
                    LaptopBattery = PowerManager.RemainingChargePercent.ToString(CultureInfo.CurrentCulture);
                }
            }
            catch(Exception exc)
            {
                LoggingServices.Instance.WriteLine<PowerViewModel>(nameof(RefreshViewAsync) + " " + exc.Message + exc.InnerException, LogLevel.Error);
            }

        }

        /// <summary>
        /// Declared async void, so callers such as the ActivePowerPlan setters cannot await it or
        /// catch its exceptions.
        /// </summary>
        private async void SetPowerPlan(PowerPlanTypes plan, PowerCharge chargeType)
        {
            var powerService = GetService<IPowerService>();
            await powerService.SetActivePowerPlan(plan, chargeType);
        }

        /// <summary>
        /// Initializes the service's power items before refreshing, for the case where
        /// OnInitializeViewModelAsync found the service not yet initialized.
        /// </summary>
        private async Task ForceRefresh()
        {
            await GetService<IPowerService>().InitializePowerItems();
            await RefreshViewAsync();
        }

        /// <summary>
        /// Ignores the sender and reads the aggregate report again, repeating the constructor's
        /// steps; keep the two in step when either changes.
        /// </summary>
        private void BatteryReport_ReportUpdated(Windows.Devices.Power.Battery sender, object args)
        {
            var report = Windows.Devices.Power.Battery.AggregateBattery.GetReport();
            ChargeRate = report.ChargeRateInMilliwatts.ToString();   
            DesignCapacity = report.DesignCapacityInMilliwattHours.ToString();
            FullChargeCapacity = report.FullChargeCapacityInMilliwattHours.ToString();
            RemainingCapacity = report.RemainingCapacityInMilliwattHours.ToString();
            BatteryStatus = GetBatteryStatus(report.Status).GetAwaiter().GetResult();
        } 

        /// <summary>
        /// Maps the Windows battery status to localized text, and any other value gives a single
        /// space. The returned task is already complete, which lets the callers block on it safely.
        /// </summary>
        private async Task<string> GetBatteryStatus(Windows.System.Power.BatteryStatus status)
        {
            switch(status)
            {
                case Windows.System.Power.BatteryStatus.Charging:
                    return await Task.FromResult<string>(TranslatedText.FromId(TranslationId.Power_System_BatteryStatus_Charging).Text);
                case Windows.System.Power.BatteryStatus.Discharging:
                    return await Task.FromResult<string>(TranslatedText.FromId(TranslationId.Power_System_BatteryStatus_Discharging).Text);
                case Windows.System.Power.BatteryStatus.Idle:
                    return await Task.FromResult<string>(TranslatedText.FromId(TranslationId.Power_System_BatteryStatus_Idle).Text);
                case Windows.System.Power.BatteryStatus.NotPresent:
                    return await Task.FromResult<string>(TranslatedText.FromId(TranslationId.Power_System_BatteryStatus_NotPresent).Text);
                default:
                    return await Task.FromResult<string>(" ");
            }
        }
    }
}
