/*
 * Drives a running tray the way the front end does: it sends named requests with JSON payloads
 * through Tray.Reply or Tray.Send and parses the JSON answers. RunningTray, used as an xUnit class
 * fixture, sets TMPDIR before Tray.Running starts the tray and deletes that folder on Dispose, so
 * all tests in the class share one tray. The tests cover screen recording started by request and
 * by hotkey, the captcha jobs and driver updates. Side effects are checked through files in
 * LocalState and preferences read back from the store there.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Support;
using MIVOVEX.DataAccessLibrary;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MIVOVEX.ML.BackgroundSysTray.Tests
{
    /// <summary>One tray started for the class, with a private temporary folder (where Mono puts its named pipes, DSAService's among them).</summary>
    public sealed class RunningTray : IDisposable
    {
        /// <summary>
        /// Static, so the folder is created once per process; its name uses the first 8 hex digits
        /// of a new GUID.
        /// </summary>
        private static readonly string Temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "t-" + Guid.NewGuid().ToString("N").Substring(0, 8))).FullName;
        /// <summary>
        /// Running Started from the field initializer sets TMPDIR before the tray is started.
        /// </summary>
        internal readonly Tray Tray = Started();

        private static Tray Started()
        {
            Environment.SetEnvironmentVariable("TMPDIR", Temp);
            return Tray.Running();
        }

        public void Dispose()
        {
            // The tray is disposed before its temporary folder is deleted.
            Tray.Dispose();
            Environment.SetEnvironmentVariable("TMPDIR", null);
            Directory.Delete(Temp, true);
        }
    }

    /// <summary>The capture, support and driver-update jobs as the front end asks the tray for them.</summary>
    public class CaptureSupportJobsTests : IClassFixture<RunningTray>
    {
        private readonly Tray _tray;
        /// <summary>
        /// Built from XDG_DATA_HOME when the test class is created; MIVOVEX/LocalState under it is
        /// where the tray's store and output files are looked for.
        /// </summary>
        private readonly string _local = Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "MIVOVEX", "LocalState");

        public CaptureSupportJobsTests(RunningTray running) => _tray = running.Tray;

        [Fact]
        public void TitanSdk_RecordsToThePayloadsPath_WhileEnableScreenRecordingIsSet()
        {
            // Forward slashes are turned into backslashes, so the tray receives a Windows-style
            // path to the DLL.
            var dll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Libs", "TitanSDK", "RTGrab.dll").Replace('/', '\\');
            var file = Path.Combine(_local, "clip.mp4");
            // Command 1 starts a recording and Command 0 stops it. The 1280x720 size and 30 fps
            // asked for here must show up in the written file.
            var start = JObject.Parse(_tray.Reply("TitanSDK_Start_Recording", new JObject { ["Command"] = 1, ["DllPath"] = dll, ["LocalFilePath"] = file,
                ["CaptureType"] = 1, ["OutWidth"] = 1280, ["OutHeight"] = 720, ["FPS"] = 30 }.ToString()));

            Assert.True((bool)start["Status"]);
            // While recording, the EnableScreenRecording preference reads "True"; the stop sets it
            // back to "False".
            Assert.Equal("True", Preference("EnableScreenRecording"));
            Assert.True((bool)JObject.Parse(_tray.Reply("TitanSDK_Start_Recording", "{\"Command\":0}"))["Status"]);
            Assert.Equal("False", Preference("EnableScreenRecording"));
            // The output is read as text and must contain the requested size and fps and a frames=
            // entry.
            Assert.Contains("size=1280x720 fps=30", File.ReadAllText(file));
            Assert.Contains("frames=", File.ReadAllText(file));

            // An empty DllPath makes the start fail with ErrorCode 1.
            var noDll = JObject.Parse(_tray.Reply("TitanSDK_Start_Recording", "{\"Command\":1,\"DllPath\":\"\"}"));
            Assert.Equal(1, (int)noDll["ErrorCode"]);

            // The capture hotkey (Ctrl+Alt+F5) records with the active capture profile; Ctrl+Alt+F6 stops.
            var data = new DataAccess();
            // The profile with IsActive 1 is the one the hotkey recording uses. Its FolderPath and
            // FileName are expected to yield hotkey.mp4 in LocalState. Wait blocks because the
            // test is synchronous.
            data.SaveCaptureSettingsAsync(new CaptureSettingsTable { Name = "Hotkey", IsActive = 1, Width = 640, Height = 480, Bitrate = 4000, EnableScreenCapture = 1,
                FolderPath = _local, FileName = "hotkey", Format = 1 }).Wait();
            // EnableHotKeys is turned on first so that the key press below is acted on.
            data.SavePreferencesAsync(new PreferencesTable { Name = "EnableHotKeys", Value = "True" }).Wait();
            var clip = Path.Combine(_local, "hotkey.mp4");
            // The press must return 1. Recording runs inside the tray, so the test polls for up to
            // 10000 ms until the file exists.
            Assert.Equal(1, WinapiPressHotKey(3, 0x74));
            Assert.True(SpinWait.SpinUntil(() => File.Exists(clip), 10000));
            Assert.Equal(1, WinapiPressHotKey(3, 0x75));
            // Stopping is seen through the preference, which is polled the same way.
            Assert.True(SpinWait.SpinUntil(() => Preference("EnableScreenRecording") == "False", 10000));
            Assert.Contains("size=640x480", File.ReadAllText(clip));
        }

        /// <summary>
        /// Native helper loaded by P/Invoke; the modifier mask and virtual key are passed as ints.
        /// </summary>
        [DllImport("libwinapi.so")]
        private static extern int WinapiPressHotKey(int modifiers, int vk);

        [Fact]
        public void Captcha_GeneratedIntoStaging_Spoken_NoAlphabetGivesNoCode()
        {
            // Alphabet limits the characters of the code, and the result must be six of them.
            var code = (string)JObject.Parse(_tray.Reply("Support_GenerateCaptcha", "{\"Alphabet\":\"ABC123\"}"))["Code"];

            // One call in fifty answers a phrase of the easter eggs, alphabet or none.
            Assert.True(System.Text.RegularExpressions.Regex.IsMatch(code, "^[ABC123]{6}$") || SupportConstants.CaptchaEasterEggs.Contains(code), code);
            // The captcha image is written as captcha.bmp in LocalState/Staging.
            Assert.True(File.Exists(Path.Combine(_local, "Staging", "captcha.bmp")));
            // Speaking the code must answer exactly {"Status":true}.
            Assert.Equal("{\"Status\":true}", _tray.Reply("Support_SpeakCaptcha", "{\"Code\":\"" + code + "\"}"));
            // Send returns the raw message. With no Alphabet it normally has no response key, and
            // the only answer allowed is one of the easter eggs.
            var noAlphabet = _tray.Send("Support_GenerateCaptcha", "{}").Message;
            Assert.True(!noAlphabet.ContainsKey("response") || SupportConstants.CaptchaEasterEggs.Contains((string)JObject.Parse((string)noAlphabet["response"])["Code"]));
        }

        [Fact]
        public void DriverUpdates_NoDsaWithoutTheAssistant_ScanThenInstallInItsSession()
        {
            // Before the assistant process runs, the tray answers with NoDSA true.
            Assert.True((bool)JObject.Parse(_tray.Reply("DriverDownloadInformation", "{}"))["NoDSA"]);

            using (var dsa = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DriverUpdateAssistant.exe"))
                { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // ReadLine blocks until the assistant writes its first line, so the scan is
                // requested only after it has started.
                dsa.StandardOutput.ReadLine();
                var scan = JObject.Parse(_tray.Reply("DriverDownloadInformation", "{\"Language\":\"en\",\"Country\":\"US\"}"));
                // Takes the Id of the first device whose AvailableUpdate has child values, so the
                // install below targets a device that has an update.
                var update = (int)scan["Devices"].First(device => device["AvailableUpdate"].HasValues)["Id"];

                Assert.NotEmpty(scan["SystemInventories"]);
                Assert.True((int)scan["UpdateCount"] > 0);
                // Under the scan's SessionId, installing Id 99 fails and installing the device id
                // taken from the scan succeeds.
                Assert.False((bool)JObject.Parse(_tray.Reply("DriverInstallation", $"{{\"SessionId\":{scan["SessionId"]},\"Id\":99}}"))["Success"]);
                Assert.True((bool)JObject.Parse(_tray.Reply("DriverInstallation", $"{{\"SessionId\":{scan["SessionId"]},\"Id\":{update}}}"))["Success"]);
                // The assistant is killed before the using block disposes its process object.
                dsa.Kill();
            }
        }

        /// <summary>
        /// Reads a preference from LocalState/MIVOVEXApp.db and blocks on the async call, since the
        /// tests are synchronous.
        /// </summary>
        private string Preference(string name) =>
            new DataAccess().GetPreferencesSettingAsync(name, Path.Combine(_local, "MIVOVEXApp.db")).GetAwaiter().GetResult().Value;
    }
}
