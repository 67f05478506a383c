/*
 * Drives the display jobs of one running tray the way the front end does: each request is a job
 * name plus a JSON payload, and each reply is parsed with Json.NET. One DisplayTray fixture is
 * shared by the whole class, so any test that changes rotation, the primary display or activity
 * puts it back before it ends. Some checks act from the test's own process instead: DisplayManager
 * enumerates and changes modes directly, and a native call presses a hot key. The tray's pushes
 * then show that it saw the change.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using MIVOVEX.DataAccessLibrary;
using MIVOVEX.ML.BackgroundSysTray.Display;
using ML.CommonLibrary.Model.DataAccess;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MIVOVEX.ML.BackgroundSysTray.Tests
{
    /// <summary>One tray for the display jobs; its machine (stubs/winapi) lies in the tray's private data folder.</summary>
    public sealed class DisplayTray : IDisposable
    {
        /// <summary>
        /// The running tray that every test in the class talks to; disposing the fixture disposes
        /// it.
        /// </summary>
        internal readonly Tray Tray;

        public DisplayTray()
        {
            // Cleared before the tray starts so that no inherited value points it elsewhere.
            Environment.SetEnvironmentVariable("WINAPI_STATE_DIR", null);
            Tray = Tray.Running();
            // As the front end's display page starts: the tray lists the displays.
            Tray.Reply("Display_Info", "{\"Overwrite\":true}");
        }

        public void Dispose() => Tray.Dispose();
    }

    /// <summary>The display jobs as the front end asks the tray for them, on the two virtual monitors.</summary>
    public class DisplayJobsTests : IClassFixture<DisplayTray>
    {
        /// <summary>
        /// Target ids of the two monitors, passed in payloads as DeviceName, TargetID or DeviceId
        /// strings.
        /// </summary>
        private const string Edp = "721920", Hdmi = "393984";
        private readonly Tray _tray;

        public DisplayJobsTests(DisplayTray fixture) => _tray = fixture.Tray;

        private JObject Reply(string request, string payload = null) => JObject.Parse(_tray.Reply(request, payload));

        /// <summary>
        /// Most jobs answer with a numeric Result: 0 on success, or a DispModeError value on
        /// failure.
        /// </summary>
        private int Result(string request, string payload) => (int)Reply(request, payload)["Result"];

        /// <summary>
        /// Asks for a fresh display list on every call, so each read reflects the change made just
        /// before it; Single throws if the id is absent or repeated.
        /// </summary>
        private JToken Display(string id) =>
            Reply("Display_Info", "{\"Overwrite\":true}")["DisplayPayloads"].Single(d => (string)d["DeviceId"] == id);

        /// <summary>
        /// Native helper that presses a key combination and returns an int, which is asserted to be
        /// 1 below.
        /// </summary>
        [DllImport("libwinapi.so")]
        private static extern int WinapiPressHotKey(int modifiers, int vk);

        [Fact]
        public void Information_DisplaysTheirModesEdidDetectAndIdentify()
        {
            var hdmi = Display(Hdmi);
            Assert.Equal("HDMI", (string)hdmi["MonitorType"]);
            // The HDMI monitor must list a recommended mode 2560 pixels wide.
            Assert.Contains(hdmi["Modes"], m => (int)m["Width"] == 2560 && (bool)m["IsRecommended"]);
            Assert.True((bool)hdmi["QuantizationRange"]["Supported"]);
            Assert.Equal("INTERNAL", (string)Display(Edp)["MonitorType"]);

            var edid = Reply("Display_GeneralInfo", "{\"ForceEnumeration\":true}")["DisplayInformation"];
            // One EDID entry per monitor.
            Assert.Equal(2, edid.Count());
            // Only the fixed bytes at the start of the EDID are compared.
            Assert.StartsWith("00 FF FF FF FF FF FF 00", (string)edid[0]["FullEDID"]);
            // Detect answers with no success on these monitors, and the test expects exactly that.
            Assert.False((bool)Reply("Display_Detect")["Success"]);

            // Each monitor is given its number, and the identify windows then appear and close by
            // themselves.
            Assert.True((bool)Reply("Identify_Monitors", "{\"IdentifyPayloadItems\":[{\"TargetID\":\"721920\",\"MonitorNum\":\"1\"},{\"TargetID\":\"393984\",\"MonitorNum\":\"2\"}]}")["Success"]);
            // After 1 s both windows must be up, and 3 s later both must be gone.
            Thread.Sleep(1000);
            Assert.Equal(2, IdentifyWindows());
            Thread.Sleep(3000);
            Assert.Equal(0, IdentifyWindows());
            // A second start must exit within 30 s because an instance is already running.
            Assert.True(_tray.Start().WaitForExit(30000), "the tray no longer runs as the one instance");
        }

        private static int IdentifyWindows()
        {
            var xwininfo = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true });
            // Counts lines in the root window tree for windows with an empty name list and a size
            // of 200x200, the shape the test looks for.
            return xwininfo.StandardOutput.ReadToEnd().Split('\n').Count(line => line.Contains("\": ()  200x200+"));
        }

        [Fact]
        public void Modes_SetAndReadBackAlsoFromASecondProcess_CustomModesJoinTheModeList()
        {
            // Each set call targets HDMI and answers Result 0; the read below expects width 1920,
            // refresh 50, orientation 2 and scaling 3.
            Assert.Equal(0, Result("Display_Set_Mode_Resolution", "{\"DeviceName\":\"393984\",\"Width\":1920,\"Height\":1080,\"RefreshRate\":60}"));
            Assert.Equal(0, Result("Display_Set_Mode_RefreshRate", "{\"DeviceName\":\"393984\",\"RefreshRate\":50,\"Interlaced\":false}"));
            Assert.Equal(0, Result("Display_Set_Mode_Rotation", "{\"DeviceName\":\"393984\",\"Orientation\":2}"));
            Assert.Equal(0, Result("Display_Set_Scaling", "{\"DeviceName\":\"393984\",\"Scale\":3}"));
            var mode = Display(Hdmi)["CurrentDisplayMode"];
            Assert.Equal((1920, 50, 2, 3), ((int)mode["Width"], (int)mode["RefreshRate"], (int)mode["Orientation"], (int)mode["Scaling"]));
            // Enumerates in the test's own process; reading refresh rate 50 here shows that the
            // tray's change is visible outside the tray.
            DisplayManager.EnumDisplayDevicesAsync(false);
            Assert.Equal(50, DisplayManager.GetDisplayAdapter(int.Parse(Hdmi)).CurrentMode.RefreshRate);
            // Puts rotation back to 1, since later tests share these monitors.
            Assert.Equal(0, Result("Display_Set_Mode_Rotation", "{\"DeviceName\":\"393984\",\"Orientation\":1}"));

            // This job answers with a bare string rather than JSON, so it is compared as text.
            Assert.Equal("0", _tray.Reply("Display_Set_Custom_Scaling", "{\"DeviceName\":\"393984\",\"XValue\":90,\"YValue\":95}"));
            Assert.Equal(90, (int)Reply("Display_Get_Custom_Scaling", "{\"DeviceName\":\"393984\"}")["customScalingX"]);

            Assert.Equal(0, Result("Add_Custom_Settings", "{\"DeviceName\":\"393984\",\"Width\":1776,\"Height\":1000,\"RefreshRate\":60}"));
            // A mode built from detailed timings joins the list as a custom mode 1700 wide; the
            // 1776-wide mode added just before is then deleted by its width and height.
            Assert.Equal(0, Result("Create_Custom_Settings", "{\"DeviceName\":\"393984\",\"HActive\":1700,\"HFrontPorch\":48,\"HBackPorch\":80,\"HSyncWidth\":32,\"HScanrate\":5900,\"VActive\":950,\"VFrontPorch\":3,\"VBackPorch\":20,\"VSyncWidth\":5,\"VScanrate\":6000}"));
            Assert.Contains(Display(Hdmi)["Modes"], m => (int)m["Width"] == 1700 && (bool)m["IsCustom"]);
            Assert.Equal(0, Result("Delete_Custom_Settings", "{\"DeviceName\":\"393984\",\"Width\":1776,\"Height\":1000}"));
            Assert.DoesNotContain(Display(Hdmi)["Modes"], m => (int)m["Width"] == 1776);

            // Mistakes: an unknown display, a mode the mode table lacks, a custom mode larger than the monitor.
            Assert.Equal((int)DispModeError.FAILURE, Result("Display_Set_Mode_Resolution", "{\"DeviceName\":\"999\",\"Width\":1280,\"Height\":720}"));
            // 1234x567 is not in the monitor's mode table, so setting it fails just as an unknown
            // display does.
            Assert.Equal((int)DispModeError.FAILURE, Result("Display_Set_Mode_Resolution", "{\"DeviceName\":\"393984\",\"Width\":1234,\"Height\":567}"));
            // The oversized custom mode is answered with ESC_UNSUPPORTED_TIMING, not FAILURE.
            Assert.Equal((int)DispModeError.ESC_UNSUPPORTED_TIMING, Result("Add_Custom_Settings", "{\"DeviceName\":\"393984\",\"Width\":3000,\"Height\":2000,\"RefreshRate\":60}"));
        }

        [Fact]
        public void Topology_PrimaryPositionsMirrorExtendOnOffCollage()
        {
            Assert.Equal(0, Result("Display_Make_Primary", "{\"DeviceName\":\"393984\"}"));
            Assert.True((bool)Display(Hdmi)["Primary"]);
            // The embedded panel is made primary again so later tests find the original layout.
            Assert.Equal(0, Result("Display_Make_Primary", "{\"DeviceName\":\"721920\"}"));

            // HDMI is placed to the left of the panel at x -2560 and 200 lower, and the 200 is
            // read back through YPosition.
            Assert.Equal(0, Result("Display_Apply_New_Display_Positions", "{\"NewPositions\":[{\"DisplayName\":\"721920\",\"XPos\":0,\"YPos\":0},{\"DisplayName\":\"393984\",\"XPos\":-2560,\"YPos\":200}]}"));
            Assert.Equal(200, (int)Display(Hdmi)["YPosition"]);

            Assert.Equal(0, Result("Display_Mirror_Primary", "{\"DeviceName\":\"393984\",\"Destination\":\"721920\"}"));
            Assert.Equal("Clone", (string)Display(Hdmi)["OpMode"]);
            // Extend takes only a destination, and it moves HDMI from Clone back to Extended.
            Assert.Equal(0, Result("Display_Extend_Primary", "{\"Destination\":\"393984\"}"));
            Assert.Equal("Extended", (string)Display(Hdmi)["OpMode"]);

            Assert.Equal(0, Result("Display_Toggle_Active_InActive", "{\"DeviceName\":\"393984\"}"));
            Assert.False((bool)Display(Hdmi)["Active"]);
            // Toggling twice leaves HDMI active, as the other tests need.
            Assert.Equal(0, Result("Display_Toggle_Active_InActive", "{\"DeviceName\":\"393984\"}"));
            Assert.True((bool)Display(Hdmi)["Active"]);

            Assert.True((bool)Reply("Display_CollageMode", "{\"Enabled\":true}")["Success"]);
            Assert.True((bool)Display(Hdmi)["CollageMode"]["Enabled"]);
            Assert.True((bool)Reply("Display_CollageMode", "{\"Enabled\":false}")["Success"]);
            // The second collage request takes an empty payload, and only its Success is checked.
            Assert.True((bool)Reply("Display_CollageModeYangra", "{}")["Success"]);
        }

        [Fact]
        public void ColourAndConnector_SetAndReadBack_UnsupportedAnsweredSo()
        {
            const string colour = "\"DeviceName\":\"393984\",\"Element\":{\"BrightnessDisplayColorElements\":{\"lRed\":20,\"lGreen\":20,\"lBlue\":20},\"ContrastDisplayColorElements\":{\"lRed\":70,\"lGreen\":60,\"lBlue\":50}}";
            // The same colour element block serves both requests; the Type field tells them apart.
            Assert.Equal(0, Result("Display_ColorBrightness", "{\"Type\":4," + colour + "}"));
            Assert.Equal(0, Result("Display_ColorContrast", "{\"Type\":5," + colour + "}"));
            Assert.Equal(0, Result("Display_ColorHueSaturation", "{\"DeviceName\":\"393984\",\"Hue\":10,\"Saturation\":20}"));
            Assert.Equal(0, Result("Display_ColorAccuracy", "{\"DeviceName\":\"721920\",\"ColorAccuracy\":true}"));
            Assert.Equal(0, Result("Display_ColorYCbCr", "{\"DeviceName\":\"393984\",\"YCbCr\":true}"));
            Assert.Equal(0, Result("Display_Set_Quantization_Range", "{\"DeviceName\":\"393984\",\"Range\":2}"));
            Assert.Equal(0, Result("Display_Set_Display_Processing", "{\"DeviceName\":\"393984\",\"Enable\":true}"));
            Assert.Equal(0, Result("Display_Set_Aspect_Ratio", "{\"DeviceName\":\"393984\",\"Value\":1}"));
            var hdmi = Display(Hdmi);
            Assert.True((bool)hdmi["ColorFeatures"]["YCbCrEnablePreference"]);
            // Three settings are read back from one fresh display list.
            Assert.Equal((2, true, 1), ((int)hdmi["QuantizationRange"]["CurrentQRange"], (bool)hdmi["DisplayProcessing"]["Enabled"], (int)hdmi["AspectRatio"]["CurrentRatio"]));

            // The virtual monitors have no adaptive sync, and the Gen9 adapter no integer scaling.
            foreach (var (request, type) in new[] { ("Display_Set_Adaptive_Sync", 9), ("Display_Set_Adaptive_Sync_HighFPS", 10), ("Display_Set_Adaptive_Sync_LowFPS", 11) })
            {
                // Every adaptive-sync request on HDMI is refused with INVALID_PARAMETERS, whatever
                // its Type.
                Assert.Equal((int)DispModeError.INVALID_PARAMETERS, Result(request, "{\"Type\":" + type + ",\"DeviceName\":\"393984\",\"Values\":{\"VRREnable\":true}}"));
            }
            // The set job answers status true, while the get job reports integer scaling as not
            // supported.
            Assert.True((bool)Reply("GlobalSettings_Set_IntegerScaling", "{\"PixelScaling\":{\"Supported\":true,\"ScalingMode\":1}}")["status"]);
            Assert.False((bool)Reply("GlobalSettings_Get_IntegerScaling", "{}")["PixelScaling"]["Supported"]);
        }

        [Fact]
        public void Pushes_DisplayChangeFromASecondProcess_RotateHotKeyTurnsThePrimaryDisplay()
        {
            // Drains pending UpdateDisplay pushes, waiting 1.5 s each time, until none arrives, so
            // the next push seen comes from the mode change below.
            while (_tray.Push("IGEData", "UpdateDisplay", 1500) != null) { }

            DisplayManager.EnumDisplayDevicesAsync(false);
            // A mode change made from this process, not through the tray, must still produce an
            // UpdateDisplay push.
            Assert.Equal(DispModeError.SUCCESS, DisplayManager.SetMode(Hdmi, 1280, 720));
            Assert.NotNull(_tray.Push("IGEData", "UpdateDisplay"));

            // The front end keeps the hotkeys' switch in the store.
            new DataAccess().SavePreferencesAsync(new PreferencesTable { Name = "EnableHotKeys", Value = "True" }).Wait();
            // The hotkeys preference saved just above is what lets the tray act on this press.
            Assert.Equal(1, WinapiPressHotKey(3, 39)); // Ctrl+Alt+Right

            // The tray's HotKeyDown push names the action it took, and the panel's orientation
            // then reads 2.
            Assert.Equal("RotateRight", _tray.Push("IGEData", "HotKeyDown")["Result"]);
            Assert.Equal(2, (int)Display(Edp)["CurrentDisplayMode"]["Orientation"]);
            // Rotation is set back to 1 because the monitors are shared with the other tests.
            Assert.Equal(0, Result("Display_Set_Mode_Rotation", "{\"DeviceName\":\"721920\",\"Orientation\":1}"));
        }
    }
}
