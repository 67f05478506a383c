/*
 * Drives the display page's view model on a started front end the way its views do. Commands are
 * run, values are set and menu clicks are raised on the UI thread through FrontEnd.OnUi, and
 * results are read back from the tiles and their models. DisplayScreen is a class fixture, so one
 * front end and one DisplayViewModel serve every test here. Each test therefore starts from the
 * display state the previous one left. The tray pushes display changes and the page rebuilds its
 * tiles on them, so reads are retried with Until and changes wait for Settle.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Display;
using MIVOVEX.Core.Service.Initializer;
using MIVOVEX.Core.ViewModel.Common;
using MIVOVEX.Core.ViewModel.Display;
using MIVOVEX.Core.ViewModel.Display.Profiles;
using MIVOVEX.Core.ViewModel.IndividualSettings.Display;
using MIVOVEX.Service.Display;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;
using Nito.Mvvm;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace MIVOVEX.App.Tests
{
    /// <summary>One started front end with its display page (on the tray's two virtual monitors).</summary>
    public sealed class DisplayScreen : IDisposable
    {
        /// <summary>
        /// The front end is created with the fixture, and disposing the fixture disposes it.
        /// </summary>
        internal readonly FrontEnd FrontEnd = new FrontEnd();
        internal DisplayViewModel Display;

        public DisplayScreen()
        {
            // The test waits up to 60 seconds for the initialization service before building the
            // view model, because the page reads those components.
            Assert.True(SpinWait.SpinUntil(() => ServiceLocator.GetService<IAllInitializationService>().Initialized(), 60000), "the components were not read");
            // The view model is built and initialized on the UI thread, like every other call made
            // to the page in these tests.
            FrontEnd.OnUi(async () => { Display = new DisplayViewModel(); await Display.InitializeViewModelAsync(); });
        }

        public void Dispose() => FrontEnd.Dispose();
    }

    /// <summary>The display screen's jobs, each page's part done as its view does it.</summary>
    public class DisplayScreenTests : IClassFixture<DisplayScreen>
    {
        /// <summary>
        /// These are the OSName values of the two tiles. The first test shows Panel as the internal
        /// primary display numbered 1, and Hdmi as the external one numbered 2.
        /// </summary>
        private const string Panel = "721920", Hdmi = "393984";
        private readonly DisplayViewModel _display;

        public DisplayScreenTests(DisplayScreen screen) => _display = screen.Display;

        /// <summary>A refresh rebuilds the tiles on the UI thread: a read meanwhile is tried again.</summary>
        private static bool Until(Func<bool> done) => SpinWait.SpinUntil(() => { try { return done(); } catch (Exception) { return false; } }, 20000);

        /// <summary>
        /// Waits until the page has not been refreshing for a second and a half: the tray pushes a
        /// display change within a second of it, and a refresh clears and rebuilds the tiles.
        /// </summary>
        private void Settle()
        {
            var quietSince = DateTime.Now;
            Assert.True(Until(() =>
            {
                // quietSince moves forward each time WaitingVisible is seen, so the wait ends only
                // after 1.5 seconds in a row without it, and never later than Until's 20 seconds.
                if (_display.WaitingVisible)
                    quietSince = DateTime.Now;
                return DateTime.Now - quietSince > TimeSpan.FromSeconds(1.5);
            }));
        }

        /// <summary>
        /// First throws while the tile is absent during a rebuild, which Until turns into a retry.
        /// </summary>
        private DisplayProfileViewModel Tile(string uid) => _display.Displays.First(p => p.OSName == uid);

        /// <summary>
        /// This is the tile's display settings model, cast to the general settings that the
        /// assertions read.
        /// </summary>
        private IDisplayGeneralSettings General(string uid) => (IDisplayGeneralSettings)Tile(uid).Display.Model;

        /// <summary>
        /// Every command on this page is an IAsyncCommand. Its ExecuteAsync runs on the UI thread
        /// with the given parameter.
        /// </summary>
        private static void Run(ICommand command, object parameter = null) => FrontEnd.OnUi(() => ((IAsyncCommand)command).ExecuteAsync(parameter));

        private void Select(string uid) => FrontEnd.OnUi(() => { _display.SelectDisplayCommand.Execute(Tile(uid)); return Task.CompletedTask; });

        /// <summary>Sets a row's value; with refresh, once it is applied, the page is refreshed.</summary>
        private void Set(Func<SettingContainerViewModel> settings, string setting, object value, bool refresh = false)
        {
            Settle();
            // settings is a function, so the container is taken after settling rather than one
            // that a refresh has already replaced.
            var item = settings().ItemsMap[setting];
            FrontEnd.OnUi(() => { item.Value = value; return Task.CompletedTask; });
            if (refresh)
            {
                // The item is taken as applied once IsModified falls to false, and only then is
                // the page refreshed so the value is read back from the tray.
                Assert.True(Until(() => !item.IsModified), setting + " was not applied");
                Refresh();
            }
        }

        private static IOptionValue Option(SettingContainerViewModel settings, string setting, string label) =>
            settings.ItemsMap[setting].Model.Options.First(o => o.Label == label);

        /// <summary>A click on a tile's menu entry (a sub menu's entry where one is named).</summary>
        private void Click(string uid, string entry, string subEntry = null)
        {
            Settle();
            // Menu entries are either a MenuFlyoutItem or a MenuFlyoutSubItem, and anything else
            // makes the cast throw.
            var item = Tile(uid).MenuOptionItems.First(m => ((m as MenuFlyoutItem)?.Text ?? ((MenuFlyoutSubItem)m).Text) == entry);
            if (subEntry != null)
                item = ((MenuFlyoutSubItem)item).Items.Cast<MenuFlyoutItem>().First(i => i.Text == subEntry);
            // The handler behind the Click event is read by reflection from a non-public field
            // named Click and called directly, so the page's own handler runs without a pointer.
            var click = (RoutedEventHandler)typeof(MenuFlyoutItem).GetField("Click", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);
            FrontEnd.OnUi(() => { click(item, new RoutedEventArgs()); return Task.CompletedTask; });
        }

        private void Refresh()
        {
            Settle();
            // The page settles first so that the forced refresh does not overlap one pushed by the
            // tray.
            FrontEnd.OnUi(() => _display.ForceRefresh());
        }

        [Fact]
        public void Displays_ListedWithTheirInformation_SelectDetectIdentifyOsSettings()
        {
            // Both tiles must be present before any tile is read.
            Assert.True(Until(() => _display.Displays.Count == 2));
            Assert.Equal(new[] { "1", "2" }, new[] { Tile(Panel).DisplayNumber, Tile(Hdmi).DisplayNumber });
            Assert.True(Tile(Panel).Primary && Tile(Panel).IsInternal && !Tile(Hdmi).IsInternal);
            Select(Hdmi);
            Assert.Equal(Hdmi, _display.Current.OSName);
            Assert.Contains(_display.Current.DisplayInfoItems, i => i.Type == DisplayInfoType.DisplayName && i.Detail == "VIRTUAL HDMI");
            Assert.Contains(_display.Current.DisplayInfoItems, i => i.Type == DisplayInfoType.ConnectorType && i.Detail == "HDMI");
            Assert.Contains(_display.Current.CapabilityItems, c => c.Title == "4K Display" && c.Status == Core.ViewModel.System.CapabilityItemStatus.UnAvailable);
            Assert.Contains("2560 x 1440 60Hz", _display.Current.SupportedModes);

            // No display was found that the tray did not list: the page says so for five seconds.
            Run(_display.DetectDisplays);
            // Right after detection, the failure text shows and the button is disabled. Both clear
            // again within Until's time limit.
            Assert.True(_display.DetectFailureTextVisible && !_display.IsDetectEnabled);
            Assert.True(Until(() => !_display.DetectFailureTextVisible && _display.IsDetectEnabled));
            Run(_display.IdentifyDisplays);
            // The OS's display settings are no program here: the launcher answers false, the page goes on.
            Run(_display.OpenMicrosoftSystemPanelCommand);
        }

        [Fact]
        public void GeneralSettings_ReadBackAfterARefresh_AModeTheDisplayLacksRefused()
        {
            Assert.True(Until(() => _display.Displays.Count == 2));
            Select(Hdmi);
            SettingContainerViewModel Settings() => _display.Current.Display;
            // Setting 1280 x 1024 changes the refresh rate options, and the next line waits for 75
            // Hz to be offered before it is picked.
            Set(Settings, "Display_resolution", Option(Settings(), "Display_resolution", "1280 x 1024"));
            Assert.True(Until(() => General(Hdmi).Resolution.Width == 1280 && Settings().ItemsMap["Display_refresh_rate"].Model.Options.Any(o => o.Label == "75 Hz")));
            // The last aspect ratio option that differs from the current one is taken, so setting
            // it is a real change.
            var ratio = Settings().ItemsMap["Display_Aspect_Ratio"].Model.Options.Select(o => o.Value).Last(v => !v.Equals(General(Hdmi).AspectRatio));
            // Each is applied at once and read back from the tray's displays, which a change of the
            // display configuration refreshes by itself (the tray's push) and the others by a refresh.
            foreach (var (setting, value, applied, refresh) in new (string, object, Func<IDisplayGeneralSettings, bool>, bool)[]
            {
                ("Display_refresh_rate", Option(Settings(), "Display_refresh_rate", "75 Hz"), s => s.RefreshRate.Id == 75, false),
                ("Display_rotation", DCRotation.Rotate90, s => s.Rotation == DCRotation.Rotate90, false),
                ("Display_scale", DCScaling.Centered, s => s.Scale == DCScaling.Centered, false),
                ("Display_Quantization_Range", QRange.Full, s => s.CurrentQRange == QRange.Full, true),
                ("Display_Display_Processing", true, s => s.DisplayProcessing, true),
                ("Display_Aspect_Ratio", ratio, s => ratio.Equals(s.AspectRatio), true),
            })
            {
                Set(Settings, setting, value, refresh);
                // Each value is checked on the HDMI model before the next one is set, so the order
                // of the table is the order of application.
                Assert.True(Until(() => applied(General(Hdmi))), setting + " was not applied ");
            }
            // The virtual monitors have no adaptive sync: the page does not offer it.
            Assert.False(Settings().ItemsMap.ContainsKey("Display_AdaptiveSync"));
            var hdmi = General(Hdmi);
            // All values set by the loop are still in force together at the end.
            Assert.Equal((1280, 1024, 75, DCRotation.Rotate90, DCScaling.Centered, QRange.Full, true),
                (hdmi.Resolution.Width, hdmi.Resolution.Height, hdmi.RefreshRate.Id, hdmi.Rotation, hdmi.Scale, hdmi.CurrentQRange, hdmi.DisplayProcessing));

            // A mode the monitor lacks: the tray refuses it and the setting shows the display's mode.
            Set(Settings, "Display_resolution", new ResolutionSetting { Id = 99, Width = 1234, Height = 567 });
            // The width stays 1280 both before and after a refresh, so the refused mode did not
            // stick in the page either.
            Assert.True(Until(() => General(Hdmi).Resolution.Width == 1280));
            Refresh();
            Assert.Equal(1280, General(Hdmi).Resolution.Width);

            // Rotation is returned to 0 before 2560 x 1440 is chosen, and the wait checks that the
            // mode is offered again.
            Set(Settings, "Display_rotation", DCRotation.Rotate0);
            Assert.True(Until(() => General(Hdmi).Rotation == DCRotation.Rotate0 && Option(Settings(), "Display_resolution", "2560 x 1440") != null));
            Set(Settings, "Display_resolution", Option(Settings(), "Display_resolution", "2560 x 1440"));
            // This leaves HDMI at 2560 x 1440 for the tests that follow, since they share the
            // fixture.
            Assert.True(Until(() => General(Hdmi).Resolution.Width == 2560));
        }

        [Fact]
        public void Topology_PrimaryMirrorExtendDisableEnableCollage()
        {
            Assert.True(Until(() => _display.Displays.Count == 2));
            // Primary moves to HDMI and then back, so the panel is primary again for later tests.
            Click(Hdmi, "Make Display Primary");
            Assert.True(Until(() => General(Hdmi).Primary && !General(Panel).Primary));
            Click(Panel, "Make Display Primary");
            Assert.True(Until(() => General(Panel).Primary));

            // Mirrored, the two are one tile numbered with both, whose clones can be chosen.
            Click(Hdmi, "Mirror", "Monitor 1");
            // The single tile's number joins both display numbers with a vertical bar, and clones
            // can now be chosen.
            Assert.True(Until(() => _display.Displays.Count == 1 && _display.Displays[0].DisplayNumber == "1ǀ2" && _display.AreClonesAvailable));
            // The mirrored tile is addressed by whatever OSName it carries.
            Click(_display.Displays[0].OSName, "Extend", "Monitor 2");
            Assert.True(Until(() => _display.Displays.Count == 2 && Tile(Hdmi).Model.OpMode == "Extended"));

            Click(Hdmi, "Disable");
            // A disabled display keeps its tile, and the tile shows the disabled button.
            Assert.True(Until(() => !General(Hdmi).Active && Tile(Hdmi).DisabledButtonVisible));
            Click(Hdmi, "Enable");
            Assert.True(Until(() => General(Hdmi).Active));

            // This machine's core family has no collage entries in the menu: the entries' calls.
            var service = ServiceLocator.GetService<IDisplayService>();
            // Each collage ends with UnCollageAllDisplays and a wait for two tiles, so the
            // vertical collage starts from the normal layout.
            foreach (var collage in new Func<Task>[] { () => service.CollageDisplayHorizontal(Hdmi, Panel), () => service.CollageDisplayVertical(Hdmi, Panel) })
            {
                FrontEnd.OnUi(collage);
                Assert.True(Until(() => _display.IsCollageActive && service.CollageEnabled));
                FrontEnd.OnUi(() => service.UnCollageAllDisplays());
                Assert.True(Until(() => !_display.IsCollageActive && _display.Displays.Count == 2));
            }
        }

        [Fact]
        public void Layout_DisplayMovedBelowThePrimary_PositionsApplied()
        {
            Assert.True(Until(() => _display.Displays.Count == 2));
            // A 1000 by 500 canvas is sent as a message, and the tiles are scaled into it.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new AutoLayoutDisplays(1000, 500));
            Assert.True(Tile(Panel).Layout.Width + Tile(Hdmi).Layout.Width <= 1000, "the tiles are scaled to the canvas");
            FrontEnd.OnUi(() =>
            {
                var hdmi = Tile(Hdmi);
                // The move is wrapped in BeginLayoutChange and EndLayoutChange as a drag would be,
                // and that is what enables Apply.
                hdmi.BeginLayoutChange();
                hdmi.Layout.PositionX = Tile(Panel).Layout.PositionX;
                // The HDMI tile is placed right under the panel tile, at the same X and with its Y
                // at the panel's bottom edge.
                hdmi.Layout.PositionY = Tile(Panel).Layout.PositionY + Tile(Panel).Layout.Height;
                hdmi.EndLayoutChange();
                return Task.CompletedTask;
            });
            Assert.True(_display.IsApplyEnabled);
            Run(_display.ApplySettings);
            // After Apply, the HDMI display lands at X 0 and Y 1080, below the primary panel, and
            // Apply is disabled again.
            Assert.True(Until(() => General(Hdmi).XPosition == 0 && General(Hdmi).YPosition == 1080));
            Assert.False(_display.IsApplyEnabled);

            // Positions can also be applied through the service directly. Here the panel is sent
            // with no position set and HDMI with X 1920.
            FrontEnd.OnUi(() => ServiceLocator.GetService<IDisplayService>().ApplySettings(new System.Collections.Generic.List<DisplaySetNewPosition>
            {
                new DisplaySetNewPosition { DisplayName = Panel }, new DisplaySetNewPosition { DisplayName = Hdmi, XPos = 1920 }
            }));
            Assert.True(Until(() => General(Hdmi).XPosition == 1920));
        }

        [Fact]
        public void CustomResolution_AddedAndRemoved_OneLargerThanTheMonitorRefused()
        {
            Assert.True(Until(() => _display.Displays.Count == 2));
            Select(Hdmi);
            var service = ServiceLocator.GetService<IDisplayService>();
            // The resolution row's Custom button opens the custom resolution dialog, whose part adds the mode.
            ((DisplaySettingItemViewModel)_display.Current.Display.ItemsMap["Display_resolution"]).AddCustomResolutionCommand.Execute(null);
            // The row's command is executed without being awaited, and the modes themselves are
            // added through the service.
            FrontEnd.OnUi(() => service.AddCustomSettings(Hdmi, new BasicCustomDisplayPayload { Width = 1776, Height = 1000, RefreshRate = 60 }));
            // 4000 x 3000 is larger than the monitor, and after the refresh it is expected to be
            // missing from the options.
            FrontEnd.OnUi(() => service.AddCustomSettings(Hdmi, new BasicCustomDisplayPayload { Width = 4000, Height = 3000, RefreshRate = 60 }));
            Refresh();
            var labels = _display.Current.Display.ItemsMap["Display_resolution"].Model.Options.Select(o => o.Label).ToList();
            Assert.Contains("1776 x 1000", labels);
            Assert.DoesNotContain("4000 x 3000", labels);
            // The added mode is marked IsCustom on its option.
            Assert.True(_display.Current.Display.ItemsMap["Display_resolution"].Model.Options.Cast<OptionValue<ResolutionSetting>>().Single(o => o.Label == "1776 x 1000").IsCustom);

            // Removing asks first (answered Remove).
            FrontEnd.OnUi(() => _display.RemoveCustomSettingAsync(Hdmi, 1776, 1000));
            // The removal's confirmation was answered with Remove, so after a refresh the mode is
            // gone.
            Refresh();
            Assert.DoesNotContain("1776 x 1000", _display.Current.Display.ItemsMap["Display_resolution"].Model.Options.Select(o => o.Label));
        }

        [Fact]
        public void Colour_SetReadBackAfterARefresh_RestoredToDefaults_Swatch()
        {
            Assert.True(Until(() => _display.Displays.Count == 2));
            Select(Hdmi);
            SettingContainerViewModel Colour() => _display.CurrentColor[0].Settings;
            Assert.Equal(Hdmi, _display.CurrentColor[0].Model.UniqueDisplayID);
            var store = ServiceLocator.GetService<IDatabaseService>().Database;
            // This reads HDMI's stored colour row from the database, blocking on the task, and may
            // return null before any change is stored.
            DisplayColorTable Stored() => store.GetDisplayColorSettingsAsync(Hdmi, "Color").Result;
            // Changes are sent after a quiet 100 ms: each is waited for.
            foreach (var (setting, value, stored) in new (string, object, Func<DisplayColorTable, bool>)[]
            {
                ("DisplayColor_BrightnessLevel_All", 20f, r => r.ColorBrightness == 20), ("DisplayColor_Contrast_All", 70f, r => r.ColorContrast == 70),
                ("DisplayColor_Hue", 10f, r => r.ColorHue == 10), ("DisplayColor_Saturation", -20f, r => r.ColorSaturation == -20),
            })
            {
                // Each change is waited for in the database before the next is set, so the 100 ms
                // quiet time cannot merge two changes.
                Set(Colour, setting, value);
                Assert.True(Until(() => Stored() != null && stored(Stored())), setting + " was not applied");
            }
            // YCbCr is checked after a refresh, and it is read back from the page rather than from
            // the database.
            Set(Colour, "DisplayColor_YCbCr", true, refresh: true);
            Assert.True((bool)Colour().ItemsMap["DisplayColor_YCbCr"].Value);
            var colour = (IColorSettings)_display.CurrentColor[0].Settings.Model;
            Assert.Equal((20f, 70f, 10f, -20f), (colour.BrightnessLevel_All, colour.Contrast_All, colour.Hue, colour.Saturation));
            // The built-in panel's colour accuracy.
            Select(Panel);
            Set(Colour, "DisplayColor_ColorAccuracy", true);
            // The panel's accuracy is stored as 1 when it is switched on.
            Assert.True(Until(() => store.GetDisplayColorSettingsAsync(Panel, "Color").Result?.ColorAccuracy_Value == 1), "accuracy");

            Select(Hdmi);
            // The restore is run for HDMI, whose four values and YCbCr were all changed above.
            Run(_display.RestoreToDefaultColorsCommand);
            Refresh();
            colour = (IColorSettings)_display.CurrentColor[0].Settings.Model;
            Assert.Equal((0f, 50f, 0f, 0f, false), (colour.BrightnessLevel_All, colour.Contrast_All, colour.Hue, colour.Saturation, colour.YCbCr));

            var swatch = new DisplaySwatchViewModel();
            FrontEnd.OnUi(() => swatch.InitializeViewModelAsync());
            // The swatch's default image file must begin with the four bytes of the PNG signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(swatch.InitialDefaultImage).Take(4));
        }

        [Fact]
        public void CustomScaling_ReadAndSet_OutOfRangeRefused()
        {
            // Each call builds a new view model refreshed for HDMI, so every check reads the
            // display's current values.
            CustomScalingViewModel View()
            {
                var view = new CustomScalingViewModel();
                FrontEnd.OnUi(() => view.RefreshViewAsync(Hdmi));
                return view;
            }
            var scaling = View();
            FrontEnd.OnUi(() => { scaling.XScale = 90; scaling.YScale = 95; return Task.CompletedTask; });
            Assert.True(Until(() => View().XScale == 90 && View().YScale == 95));
            // 150 is out of range, so the X scale read back afterwards must still be 90.
            FrontEnd.OnUi(() => { scaling.XScale = 150; return Task.CompletedTask; });
            // There is no change to wait for, so a fixed second passes before the value is read
            // again.
            Thread.Sleep(1000);
            Assert.Equal(90, View().XScale);
        }

        [Fact]
        public void DisplayChangePushed_RefreshesTheScreen_AndTheVideoAndCaptureScreens()
        {
            Assert.True(Until(() => _display.Displays.Count == 2));
            // The bag records which refresh messages arrive, and it also serves as the recipient
            // that Unregister removes.
            var told = new System.Collections.Concurrent.ConcurrentBag<string>();
            var messenger = ServiceLocator.GetService<GalaSoft.MvvmLight.Messaging.IMessenger>();
            messenger.Register<Core.Service.Video.RefreshVideoMessage>(told, m => told.Add("video"), true);
            messenger.Register<Core.Service.Home.DisplayChangedCaptureRefreshMessage>(told, m => told.Add("capture"), true);
            // Another client of the tray turns the HDMI monitor; the tray pushes UpdateDisplay.
            Assert.True(DesktopBridgeUtil.Call<DisplayResultPayload>(BridgeCommand.Display_Set_Mode_Rotation, new DisplaySetModeOrientationPayload(Hdmi, DCRotation.Rotate180)).Result.IsSuccess);
            // The rotation was set through the bridge from outside the page, so the tile can only
            // learn of it through the tray's push.
            Assert.True(Until(() => Tile(Hdmi).Rotation == DCRotation.Rotate180));
            Assert.True(Until(() => told.Contains("video") && told.Contains("capture")));
            messenger.Unregister(told);
            // Rotation is put back to 0 for the other tests, which share the fixture.
            DesktopBridgeUtil.Call<DisplayResultPayload>(BridgeCommand.Display_Set_Mode_Rotation, new DisplaySetModeOrientationPayload(Hdmi, DCRotation.Rotate0)).Wait();
            Assert.True(Until(() => Tile(Hdmi).Rotation == DCRotation.Rotate0));
        }
    }
}
