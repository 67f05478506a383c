/*
 * Starts a fresh tray for each test, mostly through Tray.Running, and checks each job by sending a
 * request, comparing the JSON reply text exactly and, where a job reaches back to the front end,
 * waiting for a push through Tray.Push. Hotkey tests go through Press: it turns the hotkeys'
 * switch on in the preferences store, has a native helper press a key combination, and waits for
 * the tray's HotKeyDown push. Each tray is disposed by its using block, which kills the started
 * processes and removes the private home.
 */
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using MIVOVEX.DataAccessLibrary;
using ML.CommonLibrary.Model.DataAccess;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MIVOVEX.ML.BackgroundSysTray.Tests
{
    /// <summary>Each job as the front end asks the tray for it, through the tray's Program.Main.</summary>
    public class TrayJobsTests
    {
        /// <summary>
        /// Compared as whole strings, so the property order and spacing of the tray's reply are
        /// part of what is checked.
        /// </summary>
        private const string Success = "{\"Success\":true}";
        private const string HotKeySuccess = "{\"Error\":null,\"Success\":true}";

        [DllImport("libwinapi.so")]
        private static extern int WinapiPressHotKey(int modifiers, int vk);

        /// <summary>A key pressed with the front end's hotkeys' switch on; true when the tray reports the action done.</summary>
        private static bool Press(Tray tray, int modifiers, int vk)
        {
            // The hotkeys' switch is saved as a preference before the key is pressed, matching the
            // front end's state in which hotkeys act.
            new DataAccess().SavePreferencesAsync(new PreferencesTable { Name = "EnableHotKeys", Value = "True" }).Wait();
            // The native helper must report 1; otherwise the test fails here instead of timing out
            // while it waits for the push.
            Assert.Equal(1, WinapiPressHotKey(modifiers, vk));
            // Waits up to Push's default ten seconds for an IGEData push whose value is
            // HotKeyDown.
            return tray.Push("IGEData", "HotKeyDown") != null;
        }

        [Fact]
        public void Start_OneInstanceRuns_ASecondStartMakesItReconnectAndExits()
        {
            // Built without Running, so the tray can be started before the app service exists.
            using (var tray = new Tray())
            {
                // Started before the front end listens: the connection fails to open.
                tray.Start();
                // Polls up to 300 times at 200 ms, about a minute, for the log line showing the
                // first instance failed to connect; only then is the provider registered.
                for (var i = 0; i < 300 && !tray.LogText().Contains("ConnectionStatus AppServiceUnavailable"); i++) Thread.Sleep(200);
                tray.Listen();

                // The second instance must exit within 30 s while the first stays up and opens the
                // connection that NextConnection takes.
                var second = tray.Start();

                Assert.True(second.WaitForExit(30000));
                tray.Connection = tray.NextConnection();
                Assert.Equal(Success, tray.Reply("UI_RESUMED"));
                Assert.False(tray.First.HasExited);
            }
        }

        [Fact]
        public void UiSuspended_NoPushWhileTheAppIsSuspended_UiResumed()
        {
            using (var tray = Tray.Running())
            {
                // The suspended flag is set in local settings before the request, as the front end
                // does; a hotkeys toggle that would otherwise push HotKeyActivated then brings
                // nothing within 3 s.
                Tray.Settings["AppSuspendedKey"] = "True";
                Assert.Equal(Success, tray.Reply("UI_SUSPENDED"));
                tray.Reply("ToggleHotKeys", "{\"Enable\":true}");
                Assert.Null(tray.Push("IGEData", "HotKeyActivated", 3000));

                Tray.Settings["AppSuspendedKey"] = "False";
                Assert.Equal(Success, tray.Reply("UI_RESUMED"));
            }
        }

        [Fact]
        public void InitializeLocalization_SetsTheTrayTexts()
        {
            using (var tray = Tray.Running())
            {
                Assert.Equal(Success, tray.Reply("InitializeLocalization",
                    "{\"LocalizedAppName\":\"Grafik\",\"RightToLeft\":true,\"MenuItemOpenApp\":\"Öffnen\",\"MenuItemExit\":\"Beenden\"}"));
            }
        }

        [Fact]
        public void TrayIcon_HidesAndShowsTheIcon()
        {
            using (var tray = Tray.Running())
            {
                Assert.Equal(Success, tray.Reply("TrayIcon", "{\"Value\":false}"));
                Assert.Equal(Success, tray.Reply("TrayIcon", "{\"Value\":true}"));
            }
        }

        [Fact]
        public void GetHotKeys_ListsTheDefaultKeys()
        {
            using (var tray = Tray.Running())
            {
                var keys = (JArray)JObject.Parse(tray.Reply("GetHotKeys"))["HotKeyPayloads"];

                // Seven default hotkeys, the first bound to F1.
                Assert.Equal(7, keys.Count);
                Assert.Equal("F1", (string)keys[0]["HotKeyStrValue"]);
            }
        }

        [Fact]
        public void SetHotKey_StoresTheKeyThatWorksAtOnce()
        {
            using (var tray = Tray.Running())
            {
                // Rebinds the entry at index 1 to key code 65 with modifier value 6; the list then
                // shows "A" there and the new combination fires without a restart.
                Assert.Equal(HotKeySuccess, tray.Reply("SetHotKey", "{\"HotKeyAction\":1,\"HotKeyEnum\":6,\"HotKeyIntValue\":65}"));

                var keys = JObject.Parse(tray.Reply("GetHotKeys"))["HotKeyPayloads"];
                Assert.Equal("A", (string)keys[1]["HotKeyStrValue"]);
                Assert.True(Press(tray, 6, 65)); // Ctrl+Shift+A
            }
        }

        [Fact]
        public void RotateHotKey_TheFirstPressAfterTheStartTurnsTheDisplay()
        {
            using (var tray = Tray.Running())
            {
                // The default rotate binding, pressed once; the primary display's orientation then
                // reads 3.
                Assert.True(Press(tray, 3, 40)); // Ctrl+Alt+Down

                var displays = JObject.Parse(tray.Reply("Display_Info", "{\"Overwrite\":true}"))["DisplayPayloads"];
                Assert.Equal(3, (int)displays.Single(d => (bool)d["Primary"])["CurrentDisplayMode"]["Orientation"]);
            }
        }

        [Fact]
        public void ToggleHotKeys_TellsTheAppTheHotKeysChanged()
        {
            using (var tray = Tray.Running())
            {
                // Turning hotkeys off is answered and is also pushed to the app as
                // HotKeyActivated.
                Assert.Equal(HotKeySuccess, tray.Reply("ToggleHotKeys", "{\"Enable\":false}"));

                Assert.NotNull(tray.Push("IGEData", "HotKeyActivated"));
            }
        }

        [Fact]
        public void RestoreDefaultHotKeys_PutsTheDefaultKeysBack()
        {
            using (var tray = Tray.Running())
            {
                // Changes a binding first, so that restoring has something to undo.
                tray.Reply("SetHotKey", "{\"HotKeyAction\":1,\"HotKeyEnum\":3,\"HotKeyIntValue\":65}");

                var keys = JObject.Parse(tray.Reply("RestoreDefaultHotKeys"))["HotKeyPayloads"];

                Assert.Equal(("Up", 3), ((string)keys[1]["HotKeyStrValue"], (int)keys[1]["HotKeyEnum"]));
                Assert.True(Press(tray, 3, 38)); // Ctrl+Alt+Up, as at the first start
            }
        }

        [Fact]
        public void TerminateApp_TellsTheAppAndExits()
        {
            using (var tray = Tray.Running())
            {
                // Send, not Reply, because the answer's status is not checked; the push and the
                // process exit are.
                tray.Send("TerminateApp");

                Assert.NotNull(tray.Push("IGEQuit"));
                Assert.True(tray.First.WaitForExit(30000));
            }
        }

        [Fact]
        public void UnknownRequest_AndOneWhoseHandlerThrows_AnswerFailed()
        {
            using (var tray = Tray.Running())
            {
                // An unknown name is answered Failed, with no "response" key.
                var message = tray.Send("NoSuchCommand").Message;

                Assert.Equal("Failed", message["Status"]);
                Assert.False(message.ContainsKey("response"));
                // Without a payload the handler throws, and the exception's message comes back as
                // the response.
                message = tray.Send("InitializeLocalization").Message;
                Assert.Equal(("Failed", "Object reference not set to an instance of an object"), (message["Status"], message["response"]));
            }
        }
    }
}
