/*
 * Drives the system screen's hot key, power, driver, hardware, performance and update pages in a
 * started front end, checking what the tray holds through DesktopBridgeUtil calls. SystemScreen is
 * an xUnit class fixture. It points TMPDIR at a fresh directory, writes an offers file there and
 * starts the DriverUpdateAssistant process before the front end, so the tray can find it. It waits
 * up to 60 s for component initialization and then builds the one SystemViewModel all the tests
 * share. Tests that need a fresh assistant restart it with StartAssistant. Effects that arrive
 * later are polled with SpinWait.SpinUntil, mostly with a 20 s limit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.SystemInfomation;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Initializer;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel;
using MIVOVEX.Core.ViewModel.Main;
using MIVOVEX.Core.ViewModel.Update;
using MIVOVEX.Core.ViewModel.System;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.HotKey;
using ML.CommonLibrary.Model.Power;
using Xunit;

namespace MIVOVEX.App.Tests
{
    /// <summary>
    /// One started front end for the system screen's jobs; the tray it starts finds the driver
    /// update assistant's stand-in (its pipe under TMPDIR), which offers processor microcode.
    /// </summary>
    public sealed class SystemScreen : IDisposable
    {
        /// <summary>
        /// A unique directory per fixture, built from eight hex characters of a new GUID, so
        /// parallel runs do not share offers or pipes.
        /// </summary>
        internal readonly string Tmp = Path.Combine(Path.GetTempPath(), "dsa-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        /// <summary>
        /// The previous TMPDIR, restored on dispose. It may be null, which removes the variable
        /// again.
        /// </summary>
        private readonly string _oldTmp = Environment.GetEnvironmentVariable("TMPDIR");
        internal readonly FrontEnd FrontEnd;
        internal SystemViewModel System;
        private Process _assistant;

        public SystemScreen()
        {
            Directory.CreateDirectory(Tmp);
            File.WriteAllText(Path.Combine(Tmp, "offers.json"), "[{\"Category\":\"Processor\",\"Name\":\"Processor Microcode\",\"Version\":\"0x2c\",\"ReleaseDate\":\"2026-02-01\",\"Description\":\"Microcode\",\"LongDescription\":\"Microcode: fixes\"}]");
            // TMPDIR is set before the assistant and the front end start, so both resolve the same
            // temporary directory.
            Environment.SetEnvironmentVariable("TMPDIR", Tmp);
            StartAssistant();
            FrontEnd = new FrontEnd();
            // SpinUntil returns false after 60000 ms, which fails with the message instead of
            // hanging the whole run.
            Assert.True(SpinWait.SpinUntil(() => ServiceLocator.GetService<IAllInitializationService>().Initialized(), 60000), "the components were not read");
            // The system view model is built once here and shared by every test through the
            // fixture.
            FrontEnd.OnUi(async () => { System = new SystemViewModel(); await System.InitializeViewModelAsync(); });
        }

        /// <summary>(Re)starts the assistant: a new one has installed nothing.</summary>
        internal void StartAssistant()
        {
            // On the first call no assistant exists yet, so the null-conditional skips Kill.
            _assistant?.Kill();
            _assistant = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DriverUpdateAssistant.exe")}\" \"{Tmp}/offers.json\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the assistant writes its first line of output, so the caller goes on
            // only once the process has started answering.
            _assistant.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // The front end goes first, while the assistant is still running. Then TMPDIR is
            // restored and the directory deleted.
            FrontEnd.Dispose();
            _assistant.Kill();
            Environment.SetEnvironmentVariable("TMPDIR", _oldTmp);
            Directory.Delete(Tmp, true);
        }
    }

    public class SystemScreenTests : IClassFixture<SystemScreen>
    {
        private readonly SystemViewModel _system;

        private readonly SystemScreen _screen;

        public SystemScreenTests(SystemScreen screen)
        {
            _screen = screen;
            _system = screen.System;
        }

        /// <summary>
        /// Fetches the tray's current hot keys over the bridge, blocking on Result. Single throws
        /// if the action is missing or listed twice.
        /// </summary>
        private static HotKeyPayload TrayKey(HotKeyActionID action) =>
            DesktopBridgeUtil.Call<HotKeyCollectionPayload>(BridgeCommand.GetHotKeys).Result.Payload.HotKeyPayloads.Single(k => k.HotKeyAction == action);

        [Fact]
        public void HotKeys_ListedByCategory_SetTakenToggledRestored_AndTheTraysPushReachesTheScreen()
        {
            var hotKeys = _system.HotKeys;
            FrontEnd.OnUi(() => hotKeys.InitializeViewModelAsync());
            // The rotation category is found by its translated name. It holds four actions, and
            // the first starts on the Up key.
            var rotation = hotKeys.TypesOfHotKeys.Single(t => t.Name == TranslatedText.FromId(TranslationId.SettingInfo_HotKey_ScreenRotation).Text).Items;
            Assert.Equal(4, rotation.Count);
            Assert.Equal(Keys("Up"), rotation[0].HotKeyIntValue);

            var landscape = rotation[0];
            landscape.HotKeyStrValue = "A";
            landscape.HotKeyDown = HotKeyDownEnum.Win_Alt;
            // BeginEditAsync returns true when the new combination is accepted, and the tray then
            // reports the new key for Rotate0.
            FrontEnd.OnUi(async () => Assert.True(await hotKeys.BeginEditAsync(landscape)));
            Assert.Equal((Keys("A"), HotKeyDownEnum.CTRL_ALT), (TrayKey(HotKeyActionID.Rotate0).HotKeyIntValue, TrayKey(HotKeyActionID.Rotate0).HotKeyEnum));
            // The same combination for another action is taken.
            var portrait = hotKeys.TypesOfHotKeys.SelectMany(t => t.Items).Single(i => i.ActionId == HotKeyActionID.Rotate90);
            portrait.HotKeyStrValue = "A";
            portrait.HotKeyDown = HotKeyDownEnum.Win_Alt;
            // The same combination for Rotate90 is refused with false, and the tray keeps Right
            // for that action.
            FrontEnd.OnUi(async () => Assert.False(await hotKeys.BeginEditAsync(portrait)));
            Assert.Equal(Keys("Right"), TrayKey(HotKeyActionID.Rotate90).HotKeyIntValue);

            // Keys on: the tray pushes HotKeyActivated, which hides the busy overlay; then off.
            var tasks = ServiceLocator.GetService<ITasksViewModel>();
            // Showing the saving overlay sets IsBusy. Only the tray's HotKeyActivated push after
            // enabling hot keys clears it again.
            FrontEnd.OnUi(() => tasks.ShowWithoutTask(TranslationId.TaskStatus_Saving, TaskType.Saving));
            FrontEnd.OnUi(() => { hotKeys.HotKeySetting_Toggle = true; return Task.CompletedTask; });
            Assert.True(SpinWait.SpinUntil(() => !tasks.IsBusy, 20000), "the push did not reach the hot key screen");
            FrontEnd.OnUi(() => { hotKeys.HotKeySetting_Toggle = false; return Task.CompletedTask; });
            // Turning hot keys off stores "False" as EnableHotKeys and disables every listed item.
            Assert.Equal("False", ServiceLocator.GetService<IDatabaseService>().Database.GetPreferencesSettingAsync("EnableHotKeys").Result.Value);
            Assert.All(hotKeys.TypesOfHotKeys.SelectMany(t => t.Items), i => Assert.False(i.IsEnabled));

            // Restoring defaults puts Rotate0 back to Up with CTRL_ALT in the tray. The write
            // reaches the tray asynchronously, hence the wait.
            FrontEnd.OnUi(() => ((Nito.Mvvm.AsyncCommand)hotKeys.RestoreToDefaultColorsCommand).ExecuteAsync(null));
            Assert.True(SpinWait.SpinUntil(() => TrayKey(HotKeyActionID.Rotate0).HotKeyIntValue == Keys("Up"), 20000));
            Assert.Equal(HotKeyDownEnum.CTRL_ALT, TrayKey(HotKeyActionID.Rotate0).HotKeyEnum);
        }

        /// <summary>
        /// A native entry point the test calls to switch the machine's power source: 1 puts it on
        /// battery and 0 back to mains, as used below.
        /// </summary>
        [DllImport("winapi")]
        private static extern void WinapiSetPowerSource(int onBattery);

        /// <summary>
        /// Reads the tray's power features over the bridge, blocking on Result each time it is
        /// called.
        /// </summary>
        private static PowerFeatureSettings TrayPower() => DesktopBridgeUtil.Call<PowerFeatureSettings>(BridgeCommand.Power_InitializationFeatures).Result.Payload;

        [Fact]
        public void Power_BatteryFactsPlansSettingsAndThePowerChangePush()
        {
            var power = new PowerViewModel();
            FrontEnd.OnUi(() => power.InitializeViewModelAsync());
            // With no battery present, the page shows "Not Present" at 100%, and both plans start
            // as Balanced.
            Assert.Equal(("Not Present", "100%"), (power.BatteryStatus, power.LaptopBattery));
            Assert.Equal(("Balanced", "Balanced"), (power.CurrentOnBatteryContainer.Name, power.CurrentPluggedInContainer.Name));

            FrontEnd.OnUi(() => { power.CurrentOnBatteryContainer.ItemsMap["Power_display_power_saving"].Value = false; power.GlobalSettings.ItemsMap["Power_DRRS"].Value = true; return Task.CompletedTask; });
            // The changes travel to the tray asynchronously, so its DC feature map is polled until
            // both values show.
            Assert.True(SpinWait.SpinUntil(() => !TrayPower().enabledDCFeatures["1"].DPST && TrayPower().enabledDCFeatures["0"].DPS, 20000), "the settings were not applied");

            // The plan is set by its integer value, which is also how the unknown value 7 below
            // reaches the same setter.
            FrontEnd.OnUi(() => { power.ActivePowerPlan_DC = (int)PowerPlanTypes.MaximumBatteryLife; return Task.CompletedTask; });
            Assert.True(SpinWait.SpinUntil(() => power.CurrentOnBatteryContainer.Name == "MaximumBatteryLife", 20000));
            Assert.Equal(PowerPlanTypes.MaximumBatteryLife, TrayPower().dcActivePlan);
            // A plan nobody knows: the driver, and the screen after it, fall back to Balanced.
            FrontEnd.OnUi(() => { power.ActivePowerPlan_DC = 7; return Task.CompletedTask; });
            Assert.True(SpinWait.SpinUntil(() => power.CurrentOnBatteryContainer.Name == "Balanced", 20000));
            Assert.Equal(PowerPlanTypes.Balanced, TrayPower().dcActivePlan);

            // The machine goes on battery: the tray's PowerChange push reads the plans again.
            var shown = power.CurrentOnBatteryContainer;
            // After the switch, the screen must replace its on-battery container. That is compared
            // by reference against the one shown before.
            WinapiSetPowerSource(1);
            Assert.True(SpinWait.SpinUntil(() => power.CurrentOnBatteryContainer != shown, 20000), "the push did not reach the power screen");
            // Mains power is restored so later tests do not run on battery.
            WinapiSetPowerSource(0);
        }

        [Fact]
        public void SystemTabs_DriversHardwareGraphicsAndTheDriverRowsUpdateBadge()
        {
            // This machine has no battery: no power tab.
            Assert.Equal(new AsyncBaseViewModel[] { _system.HotKeys, _system.Drivers, _system.Hardware }, _system.Items);

            // One adapter per graphics card that WMI lists (this machine's /sys/class/drm), each with its driver and APIs.
            var cards = Directory.Exists("/sys/class/drm") ? Directory.GetFileSystemEntries("/sys/class/drm").Count(c => Regex.IsMatch(Path.GetFileName(c), @"^card\d+$")) : 0;
            // A fresh assistant is started before the drivers tab scans, so the update offer is
            // still open.
            _screen.StartAssistant();
            FrontEnd.OnUi(() => _system.Drivers.InitializeViewModelAsync());
            Assert.Equal(cards, _system.Drivers.GraphicsItems.Count);
            Assert.All(_system.Drivers.GraphicsItems, a => Assert.Contains(a.Items, i => i.Title.Text == TranslatedText.FromId(TranslationId.System_Item_Title_GraphicsDriver).Text));
            FrontEnd.OnUi(() => ((Nito.Mvvm.AsyncCommand)_system.Drivers.ShowVersionHistoryCommand).ExecuteAsync(null));
            // The version history dialog closes with the Primary result.
            Assert.Equal("Primary", ServiceLocator.GetService<IUIDialogService>().GetResult());
            // The tab's scan found an update: a graphics driver row shows it.
            SystemItemViewModel driver = null;
            // The row is built on the UI thread. Because the scan found an update, a graphics
            // driver row shows the red exclamation mark.
            FrontEnd.OnUi(() => { driver = new SystemItemViewModel(new SystemInformationItem(SystemItemId.SoftwareIntelGraphicsDriver, "30.0.100.1")); return Task.CompletedTask; });
            Assert.Equal(IconType.RedExclamationMark, driver.IconPath);

            FrontEnd.OnUi(() => _system.Hardware.InitializeViewModelAsync());
            // Hardware rows are filled asynchronously after initialization, so at least one row is
            // waited for before they are inspected.
            Assert.True(SpinWait.SpinUntil(() => _system.Hardware.Items.Count > 0, 20000));
            Assert.Contains(_system.Hardware.Items, i => i.Title.Text == TranslatedText.FromId(TranslationId.System_Item_Title_SystemMemory).Text && i.Detail.Contains("GB"));
            Assert.Contains(_system.Hardware.Items, i => i.Title.Text == TranslatedText.FromId(TranslationId.System_Item_Title_Processor).Text && i.Detail != "-");
            Assert.Contains(_system.Hardware.Items, i => i.Title.Text == TranslatedText.FromId(TranslationId.System_Item_Title_ProcessorClockSpeed).Text && i.Detail.EndsWith("MHz"));

            FrontEnd.OnUi(() => _system.GPUPerformance.InitializeViewModelAsync());
            // The performance page lists one graphics processor row per counted card.
            Assert.Equal(cards, _system.GPUPerformance.Items.Count(i => i.Title.Text == TranslatedText.FromId(TranslationId.System_Item_Title_GraphicsProcessor).Text));
            // This machine gives no graphics load: it stays without a value.
            Assert.Null(_system.GPUPerformance.Performance.ValuePercentageText);
        }

        [Fact]
        public void Performance_ProcessorAndMemoryLive_TheRestMissing()
        {
            FrontEnd.OnUi(() => _system.Performance.InitializeViewModelAsync());
            var items = _system.Performance.PerformanceItems;
            // Titles with a value are sorted and compared, so only processor and memory have live
            // readings, whatever order they arrive in.
            Assert.True(SpinWait.SpinUntil(() => items.Where(i => i.ValuePercentageText != null).Select(i => i.Title).OrderBy(t => t).SequenceEqual(new[] { "Processor (CPU)", "System Memory" }), 20000));
            // The memory reading must lie between 0.01 and 100 percent, so a zero reading fails.
            Assert.InRange(items.Single(i => i.Title == "System Memory").ValuePercentage, 0.01, 100);
        }

        [Fact]
        public void Updates_AvailableAndPast_DetailsAndInstallThroughTheTray()
        {
            // A fresh assistant, because an earlier test may have installed the only offer.
            _screen.StartAssistant();
            var updates = new UpdateViewModel();
            FrontEnd.OnUi(() => updates.InitializeViewModelAsync());
            // The processor reports no version: the microcode is offered all the same.
            var update = Assert.Single(updates.AvailableUpdates);
            Assert.Equal(("Processor Microcode", "Version: 0x2c", new DateTime(2026, 2, 1)), (update.Name, update.VersionText, update.Model.ReleaseDate));
            Assert.Contains(updates.PastUpdates, u => u.Model.ShortDescription == "Win32_Processor");
            MainViewModel main = null;
            // The main view model is created on the UI thread. Its update badge is set later, so
            // it is polled.
            FrontEnd.OnUi(() => Task.FromResult(main = new MainViewModel()));
            Assert.True(SpinWait.SpinUntil(() => main.UpdateAvailable, 20000), "the main screen shows no update badge");

            FrontEnd.OnUi(() => ((Nito.Mvvm.AsyncCommand)update.ShowUpateDetailsCommand).ExecuteAsync(null));
            Assert.Equal("Primary", ServiceLocator.GetService<IUIDialogService>().GetResult());
            // Downloading installs through the tray. Afterwards the offer leaves the available
            // list and the page reports the driver as current.
            FrontEnd.OnUi(() => ((Nito.Mvvm.AsyncCommand)update.DownloadCommand).ExecuteAsync(null));
            Assert.True(SpinWait.SpinUntil(() => updates.AvailableUpdates.Count == 0, 20000), "the installed update is still offered");
            Assert.True(SpinWait.SpinUntil(() => updates.NoDriverUpdateAvailable, 20000), "the page does not say the driver is current");

            // The assistant's download page goes to the desktop's opener (played here).
            var opener = Path.Combine(_screen.Tmp, "xdg-open");
            // The script writes its first argument to a file named after itself with ".url" added,
            // so the opened address can be read back.
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" > \"$0.url\"\n");
            Process.Start("chmod", "+x " + opener).WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            // The temporary directory goes first on PATH so this opener is found before any system
            // one. PATH is restored right after the command.
            Environment.SetEnvironmentVariable("PATH", _screen.Tmp + ":" + path);
            FrontEnd.OnUi(() => ((Nito.Mvvm.AsyncCommand)updates.DownloadCommand).ExecuteAsync(null));
            Environment.SetEnvironmentVariable("PATH", path);
            Assert.Equal("https://support.example/detect.html", File.ReadAllText(opener + ".url").Trim());
        }

        /// <summary>
        /// Parses a Windows.System.VirtualKey name to its integer code. Enum.Parse throws
        /// ArgumentException for an unknown name.
        /// </summary>
        private static int Keys(string name) => (int)Enum.Parse(typeof(Windows.System.VirtualKey), name);
    }
}
