/*
 * Compares the tray's answers to system, power, video, telemetry and 3D-profile requests with what
 * it leaves behind. That state is Mono's file-backed registry, kept as values.xml files under
 * MONO_REGISTRY_PATH, together with the settings store and the winapi state directory. The fixture
 * seeds state, starts the tray through Listen, Start and NextConnection, and waits for the start
 * to finish before recording what it produced. The tests then send requests through Tray.Reply or
 * Tray.Send and check the results. Float turns values the video model keeps as DWORD bits back
 * into floats.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Linq;
using MIVOVEX.DataAccessLibrary;
using ML.CommonLibrary.Model.DataAccess;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MIVOVEX.ML.BackgroundSysTray.Tests
{
    /// <summary>
    /// One tray for the system, power, video, telemetry and 3D-profile jobs, started on a store
    /// and a registry filled beforehand (the settings its start applies again, a driver service key).
    /// </summary>
    public sealed class SystemJobsTray : IDisposable
    {
        /// <summary>
        /// Made with new Tray instead of Tray.Running, so the constructor can seed the store and
        /// registry before the tray starts.
        /// </summary>
        internal readonly Tray Tray = new Tray();

        public SystemJobsTray()
        {
            // The machine folder under HOME; the telemetry test expects DriverStore to be inside
            // it.
            Environment.SetEnvironmentVariable("WINAPI_STATE_DIR", Path.Combine(Environment.GetEnvironmentVariable("HOME"), "machine"));
            var db = new DataAccess();
            // Stored as "True" so that the start can be seen setting it back to "False".
            db.SavePreferencesAsync(new PreferencesTable { Name = "EnableScreenRecording", Value = "True" }).Wait();
            // An active custom profile with sharpness 20; the start applies it, and
            // SharpnessFactor in the registry ends up holding the bits of 20f.
            db.SaveVideoSettingsAsync(new VideoSettingsTable { Name = "Mine", Type = "Custom", isActive = 1, SharpnessEnabled = 1, SharpnessValue = 20 }).Wait();
            // Mono keeps each registry key as a folder with a values.xml file; this builds the
            // igfx service key's folder under LocalMachine.
            var igfx = Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine", "system", "currentcontrolset", "services", "igfx");
            Directory.CreateDirectory(igfx);
            // The driver service key gets a DCHUVen int value of 1 before the tray starts.
            File.WriteAllText(Path.Combine(igfx, "values.xml"), "<values><value name=\"DCHUVen\" type=\"int\">1</value></values>");
            // Listen comes before Start, and Connection is set from NextConnection afterwards; the
            // tests' requests go through this connection.
            Tray.Listen();
            Tray.Start();
            Tray.Connection = Tray.NextConnection();
            // The start's last steps reset the capture preference and give the driver the 3D global
            // settings it lacks; the jobs below change the video and 3D settings.
            for (var i = 0; i < 150 && (db.GetPreferencesSettingAsync("EnableScreenRecording").Result.Value != "False" ||
                !EscapeCall.GetEscapeInterface().GetD3DGlobalSettings(ref D3DGlobalAfterStart)); i++) Thread.Sleep(200);
            // Read once here, so later video requests that set sharpness again do not change the
            // value the start test checks.
            SharpnessAfterStart = Registry(MediaKeys, "SharpnessFactor");
        }

        /// <summary>
        /// Key path in lowercase with slashes, which maps directly onto Mono's folder layout.
        /// </summary>
        internal const string MediaKeys = "software/intel/display/igfxcui/mediakeys";
        internal readonly string SharpnessAfterStart;
        /// <summary>
        /// A field rather than a property, because it is passed by ref to GetD3DGlobalSettings.
        /// </summary>
        internal D3DGlobalSettings D3DGlobalAfterStart;

        /// <summary>A value of the tray's HKLM key (Mono's file-backed registry), null if none.</summary>
        internal static string Registry(string key, string name)
        {
            // The key is lowercased to match the folder names, so MediaKeys maps to
            // LocalMachine/.../mediakeys/values.xml.
            var file = Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine", key.ToLowerInvariant(), "values.xml");
            // Null when the key has no values.xml or no value with that name; otherwise the
            // element's text, which for a DWORD is its decimal string.
            return !File.Exists(file) ? null : XDocument.Load(file).Descendants("value").FirstOrDefault(v => (string)v.Attribute("name") == name)?.Value;
        }

        public void Dispose()
        {
            Tray.Dispose();
            // Only the state directory variable is reset; the seeded registry and store stay as
            // they are.
            Environment.SetEnvironmentVariable("WINAPI_STATE_DIR", null);
        }
    }

    public class SystemJobsTests : IClassFixture<SystemJobsTray>
    {
        private const string MediaKeys = SystemJobsTray.MediaKeys;
        private readonly SystemJobsTray _fixture;
        private readonly Tray _tray;

        public SystemJobsTests(SystemJobsTray fixture)
        {
            _fixture = fixture;
            _tray = fixture.Tray;
        }

        /// <summary>
        /// Native winapi helper: 1 puts the simulated machine on battery and 0 puts it back on
        /// mains.
        /// </summary>
        [DllImport("winapi")]
        private static extern void WinapiSetPowerSource(int onBattery);

        /// <summary>
        /// Parses the answer as JSON; payload defaults to null for requests sent without one.
        /// </summary>
        private JObject Reply(string request, string payload = null) => JObject.Parse(_tray.Reply(request, payload));

        /// <summary>A float the video model keeps as its bits in a DWORD.</summary>
        private static float Float(string dword) => BitConverter.ToSingle(BitConverter.GetBytes(int.Parse(dword)), 0);

        [Fact]
        public void Start_AppliesTheStoredCaptureVideoPowerAnd3DSettings()
        {
            var db = new DataAccess();
            // It was seeded as "True", so "False" here shows the start reset it.
            Assert.Equal("False", db.GetPreferencesSettingAsync("EnableScreenRecording").Result.Value);
            // Lace was never seeded, so this value comes from the start.
            Assert.Equal("True", db.GetPreferencesSettingAsync("Lace").Result.Value);
            // Captured once in the fixture, after the start had given the driver its 3D global
            // settings.
            Assert.True(_fixture.D3DGlobalAfterStart.ApplicationProfileExist);
            // SharpnessAfterStart is a DWORD in decimal. 20f has the bits 0x41A00000, stored as
            // "1101004800", which Float turns back into 20.
            Assert.Equal(20f, Float(_fixture.SharpnessAfterStart));
        }

        [Fact]
        public void System_DriverFlagsPreferencesAndPlatform()
        {
            Assert.True((bool)Reply("DRIVER_CUI_INFO")["IsUWDDriver"]);
            Assert.Equal(1, (int)Reply("InitialLoadData")["CorporateUserSetting"]["IsGamingEnabled"]);
            Assert.Equal(1, (int)Reply("PreferencesGetData", "{\"Type\":0}")["IsGamingEnabled"]);
            Assert.True((bool)Reply("PreferencesGetData", "{\"Type\":2,\"LockDisplayInputPayloadValue\":{\"Supported\":true,\"Enabled\":true}}")["Success"]);
            Assert.True((bool)Reply("PreferencesGetData", "{\"Type\":1}")["Enabled"]);
            Assert.Equal(1, (int)Reply("SystemGetCoreFamily")["CoreFamily"]);
            // The platform id is compared as a string.
            Assert.Equal("5917", (string)Reply("SystemGetPlatformID")["Id"]);
            // No payload: the collection is not run.
            Assert.Null((string)Reply("SystemGetPlatformInfo")["OSName"]);

            // With a payload the collection runs. Its localized labels are used in the answer, so
            // "Built-in" appears in DispMonitor.
            var info = Reply("SystemGetPlatformInfo", "{\"AppFolder\":\"/tmp\",\"LocalizedGB\":\"GB\",\"LocalizedMB\":\"MB\",\"LocalizedDisplayName\":\"Built-in\",\"LocalizedMHz\":\"MHz\"}");
            Assert.NotEmpty((string)info["OSName"]);
            Assert.NotEmpty((string)info["SysProcessor"]);
            // The processor maker must equal the text after the colon on the vendor_id line of
            // /proc/cpuinfo.
            Assert.Equal(File.ReadLines("/proc/cpuinfo").First(l => l.StartsWith("vendor_id")).Split(':')[1].Trim(), (string)info["SysProcessorMfgr"]);
            Assert.Contains("Built-in", (string)info["DispMonitor"]);
            Assert.True((bool)info["HasIntelAdapter"]);
            Assert.True((bool)Reply("SystemGetPublisher")["_displayPayloadCollection"]["DisplayAvailable"]);
        }

        [Fact]
        public void Power_SetsAreReadBackByTheFeatures()
        {
            // One payload holds every section, and the same string is sent to all nine requests
            // below, each of which must succeed.
            const string settings = "{\"PSR\":{\"Enabled\":false},\"PowerDPST\":{\"Enabled\":false},\"PowerPlan\":{\"planType\":1},\"ActivePowerPlan\":{\"planType\":2}," +
                "\"DPSTLevel\":{\"Level\":4},\"EPSM\":{\"Enabled\":true},\"BatteryCharge\":{\"ChargeType\":0},\"EBLG\":{\"Enabled\":true}," +
                "\"DRRS\":{\"Enabled\":true},\"DRRSLevel\":{\"Level\":40},\"AdaptiveBrightness\":{\"Enabled\":true}}";
            foreach (var request in new[] { "Power_Set_DRRS", "Power_Set_DRRS_Level", "Power_Panel_Self_Refresh", "Power_Set_EBLG", "Power_Select_Plan",
                "Power_DPST", "Power_DPST_Level", "Power_DPST_EPSM", "Power_AdaptiveBrightness" })
            {
                Assert.True((bool)Reply(request, settings)["Success"], request);
            }
            // LACE is a feature of later parts than this Gen9 adapter.
            Assert.False((bool)Reply("Power_Set_Lace", "{\"Enabled\":true}")["Success"]);
            // An empty payload: the handler catches it and answers nothing.
            Assert.False(_tray.Send("Power_Select_Plan", "{}").Message.ContainsKey("response"));

            // Reads back what the sets stored; enabledDCFeatures groups the battery-side features
            // by plan number.
            var features = Reply("Power_InitializationFeatures");
            // Plan "1" holds the PSR, DPST, EPSM and DPST-level values set above; dcActivePlan 2
            // comes from ActivePowerPlan.
            var balancedOnBattery = features["enabledDCFeatures"]["1"];
            Assert.Equal(2, (int)features["dcActivePlan"]);
            Assert.False((bool)balancedOnBattery["PSR"]);
            Assert.False((bool)balancedOnBattery["DPST"]);
            Assert.True((bool)balancedOnBattery["EPSM"]);
            Assert.Equal(4, (int)balancedOnBattery["DPSTLevel"]);
            // DRRS names no plan: the driver keeps it under plan 0.
            Assert.Equal(40, (int)features["enabledDCFeatures"]["0"]["DPSPARAMS"]["BaseLowRefreshRate"]);

            // The machine goes on battery: the tray tells the app.
            WinapiSetPowerSource(1);
            // The null-conditional makes a missing push fail the assertion instead of throwing.
            Assert.Equal("PowerStatus", _tray.Push("IGEData", "PowerChange")?["Result"]);
            // Back on mains, so later tests run with the default power source.
            WinapiSetPowerSource(0);
        }

        [Fact]
        public void Video_SetsLandInTheRegistryModel()
        {
            // Sets every video feature in one request; SCC brightness 30 is stored as the float
            // bits of 30 in ProcAmpBrightness.
            Assert.True((bool)Reply("VideoAllSettingsSet", "{\"SCC\":{\"bEnabled\":true,\"Brightness\":30},\"TCC\":{\"Red\":90},\"Sharpness\":{},\"SkinTone\":{},\"NoiseReduction\":{}," +
                "\"ContrastEnhancement\":{},\"FilmModeDetection\":{},\"InputRange\":{\"Range\":0}}")["Status"]);
            Assert.Equal(30f, Float(SystemJobsTray.Registry(MediaKeys, "ProcAmpBrightness")));
            Assert.True((bool)Reply("Video_Set_SCC", "{\"bEnabled\":true,\"Brightness\":20,\"Contrast\":3,\"Hue\":10,\"Saturation\":2}")["Status"]);
            Assert.True((bool)Reply("Video_Set_TCC", "{\"Enabled\":true,\"Red\":100,\"Green\":110,\"Blue\":120,\"Cyan\":130,\"Magenta\":140,\"Yellow\":150}")["Status"]);
            Assert.True((bool)Reply("Video_Set_SkinToneEnhancement", "{\"Enabled\":true,\"Value\":5}")["Status"]);
            Assert.True((bool)Reply("Video_Set_ContrastEnhancement", "{\"Enabled\":true,\"Value\":6}")["Status"]);
            Assert.True((bool)Reply("Video_Set_InputRange", "{\"Range\":1}")["Status"]);
            // The same Enabled/Value payload is sent to four requests, each of which must report
            // Status true.
            foreach (var request in new[] { "Video_Set_Sharpness", "Video_Set_NoiseReduction", "Video_Set_FilmModeDetection", "Video_Set_SplitScreen" })
            {
                Assert.True((bool)Reply(request, "{\"Enabled\":true,\"Value\":12}")["Status"], request);
            }
            // An empty payload is not sent on.
            Assert.False(_tray.Send("Video_Set_SCC").Message.ContainsKey("response"));

            // The later SCC and TCC sets replaced the earlier ones. Brightness 20 and saturation 2
            // are kept as float bits, while the TCC factors stay plain integers, "100" and "130".
            Assert.Equal((20f, 2f, "100", "130"), (Float(SystemJobsTray.Registry(MediaKeys, "ProcAmpBrightness")), Float(SystemJobsTray.Registry(MediaKeys, "ProcAmpSaturation")), SystemJobsTray.Registry(MediaKeys, "SatFactorRed"), SystemJobsTray.Registry(MediaKeys, "SatFactorCyan")));
            // Disabling SCC sets ProcAmpApplyAlways to "0".
            Assert.True((bool)Reply("Video_Set_SCC", "{\"bEnabled\":false}")["Status"]);
            Assert.Equal("0", SystemJobsTray.Registry(MediaKeys, "ProcAmpApplyAlways"));
            // Skin tone 5, AceLevel 6 from contrast enhancement, input range 1 and SplitDemoPos 1
            // are all kept as plain integers.
            Assert.Equal(("5", "6", "1", "1"), (SystemJobsTray.Registry(MediaKeys, "SkinTone"), SystemJobsTray.Registry(MediaKeys, "AceLevel"), SystemJobsTray.Registry(MediaKeys, "InputYUVRange"), SystemJobsTray.Registry(MediaKeys, "SplitDemoPos")));
            Assert.True((bool)Reply("VideoAllSettings")["Status"]);
            Assert.True((bool)Reply("Video_GetAutoplayStatus")["Enabled"]);
            // This request answers a bare "false" rather than JSON, so the raw Reply is compared
            // without parsing.
            Assert.Equal("false", _tray.Reply("isAutomaticProcessingEnabled"));
        }

        [Fact]
        public void TelemetryAnd3DProfile_DriverStorePathAndAProgramProfileSetAndRemoved()
        {
            // The telemetry driver path is DriverStore under WINAPI_STATE_DIR, the folder set in
            // the fixture.
            Assert.Equal(Path.Combine(Environment.GetEnvironmentVariable("WINAPI_STATE_DIR"), "DriverStore"), (string)Reply("Get_Telemetry_Info")["DriverPath"]);
            // An empty object sent to Write_Telemetry_Data gets no response key.
            Assert.False(_tray.Send("Write_Telemetry_Data", "{}").Message.ContainsKey("response"));

            const string profile = "{\"ProfileName\":\"mygame.exe\",\"GameName\":\"My Game\",\"ExecutableLocation\":\"/tmp/games/mygame.exe\",\"AntiAliasing\":1,\"AntiAliasingType\":1,\"AnisotropicFiltering\":1,\"AnisotropicFilteringLevel\":4,\"VerticalSync\":1}";
            // The profile is stored under its ProfileName as a value of the 3d key, holding
            // base64-encoded bytes.
            Assert.True((bool)Reply("D3DSetGameProfile", profile)["Status"]);
            // MSAA chosen: the application's multisampling with CMAA enhancing it
            var settings = Convert.FromBase64String(SystemJobsTray.Registry("software/intel/display/igfxcui/3d", "mygame.exe"));
            // Reads two uint32 values, at byte offsets 8 and 12 of the decoded bytes, and expects
            // 0 and 2.
            Assert.Equal((0u, 2u), (BitConverter.ToUInt32(settings, 8), BitConverter.ToUInt32(settings, 12)));
            // Removing with the same payload deletes the value, so Registry returns null.
            Assert.True((bool)Reply("D3DRemoveGameProfile", profile)["Status"]);
            Assert.Null(SystemJobsTray.Registry("software/intel/display/igfxcui/3d", "mygame.exe"));
        }
    }
}
