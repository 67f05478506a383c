using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.ViewModel.Main;
using MIVOVEX.Core.ViewModel.System;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.HotKey;
using ML.CommonLibrary.Model.Power;
using Xunit;

namespace MIVOVEX.App.Tests
{
    /// <summary>One started front end for the system screen's jobs.</summary>
    public sealed class SystemScreen : IDisposable
    {
        internal readonly FrontEnd FrontEnd = new FrontEnd();
        internal SystemViewModel System;

        public SystemScreen()
        {
            FrontEnd.OnUi(async () => { System = new SystemViewModel(); await System.InitializeViewModelAsync(); });
        }

        public void Dispose() => FrontEnd.Dispose();
    }

    public class SystemScreenTests : IClassFixture<SystemScreen>
    {
        private readonly SystemViewModel _system;

        public SystemScreenTests(SystemScreen screen)
        {
            _system = screen.System;
        }

        private static HotKeyPayload TrayKey(HotKeyActionID action) =>
            DesktopBridgeUtil.Call<HotKeyCollectionPayload>(BridgeCommand.GetHotKeys).Result.Payload.HotKeyPayloads.Single(k => k.HotKeyAction == action);

        [Fact]
        public void HotKeys_ListedByCategory_SetTakenToggledRestored_AndTheTraysPushReachesTheScreen()
        {
            var hotKeys = _system.HotKeys;
            FrontEnd.OnUi(() => hotKeys.InitializeViewModelAsync());
            var rotation = hotKeys.TypesOfHotKeys.Single(t => t.Name == TranslatedText.FromId(TranslationId.SettingInfo_HotKey_ScreenRotation).Text).Items;
            Assert.Equal(4, rotation.Count);
            Assert.Equal(Keys("Up"), rotation[0].HotKeyIntValue);

            var landscape = rotation[0];
            landscape.HotKeyStrValue = "A";
            landscape.HotKeyDown = HotKeyDownEnum.Win_Alt;
            FrontEnd.OnUi(async () => Assert.True(await hotKeys.BeginEditAsync(landscape)));
            Assert.Equal((Keys("A"), HotKeyDownEnum.CTRL_ALT), (TrayKey(HotKeyActionID.Rotate0).HotKeyIntValue, TrayKey(HotKeyActionID.Rotate0).HotKeyEnum));
            // The same combination for another action is taken.
            var portrait = hotKeys.TypesOfHotKeys.SelectMany(t => t.Items).Single(i => i.ActionId == HotKeyActionID.Rotate90);
            portrait.HotKeyStrValue = "A";
            portrait.HotKeyDown = HotKeyDownEnum.Win_Alt;
            FrontEnd.OnUi(async () => Assert.False(await hotKeys.BeginEditAsync(portrait)));
            Assert.Equal(Keys("Right"), TrayKey(HotKeyActionID.Rotate90).HotKeyIntValue);

            // Keys on: the tray pushes HotKeyActivated, which hides the busy overlay; then off.
            var tasks = ServiceLocator.GetService<ITasksViewModel>();
            FrontEnd.OnUi(() => tasks.ShowWithoutTask(TranslationId.TaskStatus_Saving, TaskType.Saving));
            FrontEnd.OnUi(() => { hotKeys.HotKeySetting_Toggle = true; return Task.CompletedTask; });
            Assert.True(SpinWait.SpinUntil(() => !tasks.IsBusy, 20000), "the push did not reach the hot key screen");
            FrontEnd.OnUi(() => { hotKeys.HotKeySetting_Toggle = false; return Task.CompletedTask; });
            Assert.Equal("False", ServiceLocator.GetService<IDatabaseService>().Database.GetPreferencesSettingAsync("EnableHotKeys").Result.Value);
            Assert.All(hotKeys.TypesOfHotKeys.SelectMany(t => t.Items), i => Assert.False(i.IsEnabled));

            FrontEnd.OnUi(() => ((Nito.Mvvm.AsyncCommand)hotKeys.RestoreToDefaultColorsCommand).ExecuteAsync(null));
            Assert.True(SpinWait.SpinUntil(() => TrayKey(HotKeyActionID.Rotate0).HotKeyIntValue == Keys("Up"), 20000));
            Assert.Equal(HotKeyDownEnum.CTRL, TrayKey(HotKeyActionID.Rotate0).HotKeyEnum);
        }

        [DllImport("winapi")]
        private static extern void WinapiSetPowerSource(int onBattery);

        private static PowerFeatureSettings TrayPower() => DesktopBridgeUtil.Call<PowerFeatureSettings>(BridgeCommand.Power_InitializationFeatures).Result.Payload;

        [Fact]
        public void Power_BatteryFactsPlansSettingsAndThePowerChangePush()
        {
            var power = new PowerViewModel();
            FrontEnd.OnUi(() => power.InitializeViewModelAsync());
            Assert.Equal(("Not Present", "100%"), (power.BatteryStatus, power.LaptopBattery));
            Assert.Equal(("Balanced", "Balanced"), (power.CurrentOnBatteryContainer.Name, power.CurrentPluggedInContainer.Name));

            FrontEnd.OnUi(() => { power.CurrentOnBatteryContainer.ItemsMap["Power_display_power_saving"].Value = false; power.GlobalSettings.ItemsMap["Power_DRRS"].Value = true; return Task.CompletedTask; });
            Assert.True(SpinWait.SpinUntil(() => !TrayPower().enabledDCFeatures["1"].DPST && TrayPower().enabledDCFeatures["0"].DPS, 20000), "the settings were not applied");

            FrontEnd.OnUi(() => { power.ActivePowerPlan_DC = (int)PowerPlanTypes.MaximumBatteryLife; return Task.CompletedTask; });
            Assert.True(SpinWait.SpinUntil(() => power.CurrentOnBatteryContainer.Name == "MaximumBatteryLife", 20000));
            Assert.Equal(PowerPlanTypes.MaximumBatteryLife, TrayPower().dcActivePlan);
            // A plan nobody knows: the driver, and the screen after it, fall back to Balanced.
            FrontEnd.OnUi(() => { power.ActivePowerPlan_DC = 7; return Task.CompletedTask; });
            Assert.True(SpinWait.SpinUntil(() => power.CurrentOnBatteryContainer.Name == "Balanced", 20000));
            Assert.Equal(PowerPlanTypes.Balanced, TrayPower().dcActivePlan);

            // The machine goes on battery: the tray's PowerChange push reads the plans again.
            var shown = power.CurrentOnBatteryContainer;
            WinapiSetPowerSource(1);
            Assert.True(SpinWait.SpinUntil(() => power.CurrentOnBatteryContainer != shown, 20000), "the push did not reach the power screen");
            WinapiSetPowerSource(0);
        }

        private static int Keys(string name) => (int)Enum.Parse(typeof(Windows.System.VirtualKey), name);
    }
}
