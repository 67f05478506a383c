/*
 * Keeps the last PowerFeatureSettings the tray returned and builds setting containers from it on
 * request: PowerSettings for one plan and power source, GlobalPowerSettings for the settings
 * shared by all plans. Each change is its own bridge request, after which ApplySettingsAsync and
 * SetActivePowerPlan read the whole feature set back. SetActivePowerPlan and ProcessPowerHotplug
 * then publish the active plans through the messenger. The getters dereference _features, so
 * InitializePowerItems must have succeeded once before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Power.PowerContainerChangeMessage;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Power;
using Windows.ApplicationModel.AppService;

namespace MIVOVEX.Core.Service.Power
{
    /// <summary>
    /// The driver's power features as the tray reads them (Power_InitializationFeatures): per plan
    /// and power source what is supported and enabled, the active plans, connected standby. A
    /// plan's settings are the features its plan supports; the global ones (extended battery life
    /// for gaming, DRRS and its lowest refresh rate) are kept by the driver under the battery's
    /// first plan. A change goes to the tray's Power_* request and is read back; a power change the
    /// tray pushes reads the features again and tells the screen the active plans.
    /// </summary>
    public class PowerService : IPowerService, IProcessPower
    {
        private PowerFeatureSettings _features;
        private bool _isConnectedStandby;

        /// <summary>
        /// True when any plan on either source supports at least one of the five flags; false
        /// before the first read or when both dictionaries are null.
        /// </summary>
        public bool AreOptionsAvailable =>
            _features != null && new[] { _features.supportedDCFeatures, _features.supportedACFeatures }.Any(plans => plans != null && plans.Values.Any(f => f.PSR || f.DPST || f.EPSM || f.DPS || f.DFPS));

        /// <summary>
        /// Reports only whether a feature set has ever been read, not whether the last read
        /// succeeded.
        /// </summary>
        public Task<bool> Initialized() => Task.FromResult(_features != null);

        public Task RefreshAsync() => InitializePowerItems();

        public async Task InitializePowerItems()
        {
            var reply = await DesktopBridgeUtil.Call<PowerFeatureSettings>(BridgeCommand.Power_InitializationFeatures);
            // A failed read keeps the previous feature set and connected standby flag.
            if (reply.IsSuccess)
            {
                PopulateFeatures(reply.Payload, reply.Payload._isConnectedStandby);
            }
        }

        public void PopulateFeatures(PowerFeatureSettings allSettingsResponse, bool isConnectedStandbyPresent)
        {
            _features = allSettingsResponse;
            _isConnectedStandby = isConnectedStandbyPresent;
        }

        public bool IsConnectedStandby() => _isConnectedStandby;

        public Task<PowerPlanTypes> GetActiveACPlan() => Task.FromResult(_features.acActivePlan);

        public Task<PowerPlanTypes> GetActiveDCPlan() => Task.FromResult(_features.dcActivePlan);

        /// <summary>
        /// Reads the base low refresh rate from the battery MaximumPerformance entry, where the
        /// global features sit; gives 0 when the driver sent no DPS parameters.
        /// </summary>
        public int GetDRRSOptionSelected() => (int)(Features(_features.enabledDCFeatures, PowerPlanTypes.MaximumPerformance).DPSPARAMS?.BaseLowRefreshRate ?? 0);

        public Task<ISettingContainer> GetSettingsAsync(PowerPlanTypes plan, PowerCharge batteryType)
        {
            // The power source picks the dictionaries to read; any source other than DC reads the
            // AC ones.
            var supported = Features(batteryType == PowerCharge.DC ? _features.supportedDCFeatures : _features.supportedACFeatures, plan);
            var enabled = Features(batteryType == PowerCharge.DC ? _features.enabledDCFeatures : _features.enabledACFeatures, plan);
            var active = batteryType == PowerCharge.DC ? _features.dcActivePlan : _features.acActivePlan;
            return Task.FromResult<ISettingContainer>(new PowerSettings(this, plan, batteryType, supported, enabled, active));
        }

        public Task<ISettingContainer> GetGlobalSettingsAsync()
        {
            var supported = Features(_features.supportedDCFeatures, PowerPlanTypes.MaximumPerformance);
            var enabled = Features(_features.enabledDCFeatures, PowerPlanTypes.MaximumPerformance);
            return Task.FromResult<ISettingContainer>(new GlobalPowerSettings(this, supported, enabled, GetDRRSOptionSelected()));
        }

        public async Task SetActivePowerPlan(PowerPlanTypes plan, PowerCharge chargeType)
        {
            var payload = new AllPowerSettings { ActivePowerPlan = new AllPowerSettings.PowerPlans(plan), BatteryCharge = new AllPowerSettings.BatteryType(chargeType) };
            // On refusal the cached features are not read again and no message is sent.
            if (!await Send(BridgeCommand.Power_Select_Plan, payload))
            {
                LoggingServices.Instance.WriteLine<PowerService>($"SetActivePowerPlan. {plan} on {chargeType} refused", LogLevel.Error);
                return;
            }
            await InitializePowerItems();
            SendActivePlans(chargeType);
        }

        public async Task<bool> ApplySettingsAsync(ISettingContainer container, IEnumerable<ISetting> targetSettings = null)
        {
            var success = true;
            // With no target settings given, every property of the container is applied.
            foreach (var setting in targetSettings ?? container.Properties)
            {
                // The right side of &= is evaluated even after a failure, so every setting is
                // still sent. The result is true only if all of them succeeded, and an empty list
                // yields true.
                success &= await Apply(container, setting);
            }
            // The features are read back whether or not any setting succeeded, so the cache shows
            // what the driver kept.
            await InitializePowerItems();
            return success;
        }

        public async Task ProcessPowerHotplug(AppServiceRequestReceivedEventArgs args)
        {
            await InitializePowerItems();
            SendActivePlans(PowerCharge.DC);
            SendActivePlans(PowerCharge.AC);
        }

        public Task<IEnumerable<IOptionValue>> GetSettingOptionsAsync(ISetting setting) => throw new NotSupportedException();

        public Task<int> CalculateSettingGPUUsageAsync(ISetting setting) => throw new NotSupportedException();

        public void InitializeComponent()
        {
        }

        private void SendActivePlans(PowerCharge chargeType)
        {
            var messenger = ServiceLocator.GetService<IMessenger>();
            if (chargeType == PowerCharge.DC)
                messenger.Send(new OnBatteryContainerChangedMessage(_features.dcActivePlan));
            else
                messenger.Send(new PluggedInContainerChangedMessage(_features.acActivePlan));
        }

        private Task<bool> Apply(ISettingContainer container, ISetting setting)
        {
            // A container that is not a PowerSettings, such as the global one, is sent as
            // MaximumPerformance on DC, the entry the global features are read from.
            var plan = (container as PowerSettings)?.Plan ?? PowerPlanTypes.MaximumPerformance;
            var payload = new AllPowerSettings
            {
                PowerPlan = new AllPowerSettings.PowerPlans(plan),
                BatteryCharge = new AllPowerSettings.BatteryType((container as PowerSettings)?.ChargeType ?? PowerCharge.DC)
            };
            var value = setting.Value;
            switch (setting.Type)
            {
                case SettingType.Power_panel_self_refresh:
                    // Values arrive boxed, so each cast must match the boxed type exactly; any
                    // other type throws InvalidCastException.
                    payload.PSR = new AllPowerSettings.PowerPanelSelfRefresh((bool)value);
                    return Send(BridgeCommand.Power_Panel_Self_Refresh, payload);
                case SettingType.Power_display_power_saving:
                    payload.PowerDPST = new AllPowerSettings.PowerDisplayPowerSaving((bool)value);
                    return Send(BridgeCommand.Power_DPST, payload);
                case SettingType.Power_power_efficiency:
                    payload.DPSTLevel = new AllPowerSettings.PowerDPSTLevel((int)value);
                    return Send(BridgeCommand.Power_DPST_Level, payload);
                case SettingType.Power_enhanced_power_saving:
                    payload.EPSM = new AllPowerSettings.PowerEPSM((bool)value);
                    return Send(BridgeCommand.Power_DPST_EPSM, payload);
                case SettingType.Power_EBLG:
                    payload.EBLG = new AllPowerSettings.PowerEBLG((bool)value);
                    return Send(BridgeCommand.Power_Set_EBLG, payload);
                case SettingType.Power_DRRS:
                    payload.DRRS = new AllPowerSettings.PowerDRRS((bool)value);
                    // Turning DRRS on or off also sends the container's current lowest rate, so
                    // this case needs an IGlobalPowerSettings container.
                    payload.DRRSLevel = new AllPowerSettings.PowerDRRSLevel((uint)((IGlobalPowerSettings)container).DRRSOptionSelected);
                    return Send(BridgeCommand.Power_Set_DRRS, payload);
                case SettingType.Power_DRRS_Options:
                    // The option value is a boxed int and has to be unboxed as int before it
                    // becomes a uint; unboxing it straight to uint would throw.
                    payload.DRRSLevel = new AllPowerSettings.PowerDRRSLevel((uint)(int)value);
                    return Send(BridgeCommand.Power_Set_DRRS_Level, payload);
            }
            // A setting type with no bridge command is not sent and counts as a failure.
            return Task.FromResult(false);
        }

        private static async Task<bool> Send(BridgeCommand command, AllPowerSettings payload)
        {
            var reply = await DesktopBridgeUtil.Call<PowerResultPayload>(command, payload);
            // A reply that arrives but carries Success false still counts as a failure.
            return reply.IsSuccess && reply.Payload.Success;
        }

        /// <summary>
        /// Plans are keyed by the plan's numeric value as a string. A null dictionary, a missing
        /// key or a null entry gives an empty Power_Features, so callers never get null.
        /// </summary>
        private static Power_Features Features(Dictionary<string, Power_Features> plans, PowerPlanTypes plan) =>
            plans != null && plans.TryGetValue(((int)plan).ToString(), out Power_Features features) && features != null ? features : new Power_Features();
    }

    /// <summary>One plan's settings on one power source: those of its features the driver supports.</summary>
    public class PowerSettings : SettingContainer, IPowerSettings
    {
        /// <summary>
        /// Indexed by the plan's numeric value, so a plan outside 0 to 2 throws
        /// IndexOutOfRangeException in the constructor.
        /// </summary>
        private static readonly string[] PlanNames = { "MaximumPerformance", "Balanced", "MaximumBatteryLife" };

        public PowerSettings(ISettingsOwner owner, PowerPlanTypes plan, PowerCharge chargeType, Power_Features supported, Power_Features enabled, PowerPlanTypes active)
            : base(owner, (int)plan, PlanNames[(int)plan])
        {
            Plan = plan;
            ChargeType = chargeType;
            ActivePowerPlan = active;
            PanelSelfRefresh = enabled.PSR;
            DisplayPowerSaving = enabled.DPST;
            PowerEfficiency = enabled.DPSTLevel;
            EnhancedPowerSaving = enabled.EPSM;
            if (supported.PSR)
                Setting<bool>(nameof(PanelSelfRefresh), SettingType.Power_panel_self_refresh).Create();
            if (supported.DPST)
            {
                var dpst = Setting<bool>(nameof(DisplayPowerSaving), SettingType.Power_display_power_saving).Create();
                // The efficiency range runs from 1 to the supported level count in steps of 1,
                // never narrower than 1 to 1: NumDPSTLevels 5 gives 1 to 5, and 0 gives just 1.
                // This setting and enhanced power saving both depend on the display power saving
                // setting.
                Setting<int>(nameof(PowerEfficiency), SettingType.Power_power_efficiency).Range(1, Math.Max(1, supported.NumDPSTLevels), 1).DependsOn(dpst).Create();
                if (supported.EPSM)
                    Setting<bool>(nameof(EnhancedPowerSaving), SettingType.Power_enhanced_power_saving).DependsOn(dpst).Create();
            }
        }

        public PowerPlanTypes Plan { get; }
        public PowerCharge ChargeType { get; }
        public bool PanelSelfRefresh { get; set; }
        public bool DisplayPowerSaving { get; set; }
        public int PowerEfficiency { get; set; }
        public bool EnhancedPowerSaving { get; set; }
        public bool ExtendLifeForGaming { get; set; }
        public PowerPlanTypes ActivePowerPlan { get; set; }
    }

    /// <summary>The settings of every plan: extended battery life for gaming, DRRS and its lowest refresh rate.</summary>
    public class GlobalPowerSettings : SettingContainer, IGlobalPowerSettings
    {
        /// <summary>
        /// Identifier -1 and the name "Global" set this container apart from the plan containers,
        /// whose identifier is the plan's value.
        /// </summary>
        public GlobalPowerSettings(ISettingsOwner owner, Power_Features supported, Power_Features enabled, int drrsSelected) : base(owner, -1, "Global")
        {
            ExtendedBatteryLifeForGaming = enabled.DFPS;
            DRRS = enabled.DPS;
            DRRSOptionSelected = drrsSelected;
            // Only the first NumOfRefreshRates entries count: rates 40, 48 and 60 with a count of
            // 2 give the options "40 Hz" and "48 Hz". With no DPS parameters there are no options.
            DRRSOptions = (enabled.DPSPARAMS?.DpsRefreshRates ?? new List<uint>()).Take((int)(enabled.DPSPARAMS?.NumOfRefreshRates ?? 0)).Select(r => new OptionValue<int>((int)r, r + " Hz")).ToList();
            if (supported.DFPS)
                Setting<bool>(nameof(ExtendedBatteryLifeForGaming), SettingType.Power_EBLG).Create();
            if (supported.DPS)
            {
                var drrs = Setting<bool>(nameof(DRRS), SettingType.Power_DRRS).Create();
                // The rate picker is created only when there is at least one rate, and it depends
                // on the DRRS switch.
                if (DRRSOptions.Count > 0)
                    Setting<int>(nameof(DRRSOptionSelected), SettingType.Power_DRRS_Options).Option(DRRSOptions).DependsOn(drrs).Create();
            }
        }

        public bool ExtendedBatteryLifeForGaming { get; set; }
        public bool DRRS { get; set; }
        public List<OptionValue<int>> DRRSOptions { get; }
        public int DRRSOptionSelected { get; set; }
    }
}
