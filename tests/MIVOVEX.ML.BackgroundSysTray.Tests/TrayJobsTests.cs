using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MIVOVEX.ML.BackgroundSysTray.Tests
{
    /// <summary>Each job as the front end asks the tray for it, through the tray's Program.Main.</summary>
    public class TrayJobsTests
    {
        private const string Success = "{\"Success\":true}";
        private const string HotKeySuccess = "{\"Error\":null,\"Success\":true}";

        [Fact]
        public void Start_OneInstanceRuns_ASecondStartMakesItReconnectAndExits()
        {
            using (var tray = new Tray())
            {
                // Started before the front end listens: the connection fails to open.
                tray.Start();
                for (var i = 0; i < 300 && !tray.LogText().Contains("ConnectionStatus AppServiceUnavailable"); i++) Thread.Sleep(200);
                tray.Listen();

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

                Assert.Equal(7, keys.Count);
                Assert.Equal("F1", (string)keys[0]["HotKeyStrValue"]);
            }
        }

        [Fact]
        public void SetHotKey_StoresTheKey()
        {
            using (var tray = Tray.Running())
            {
                Assert.Equal(HotKeySuccess, tray.Reply("SetHotKey", "{\"HotKeyAction\":1,\"HotKeyEnum\":3,\"HotKeyIntValue\":65}"));

                var keys = JObject.Parse(tray.Reply("GetHotKeys"))["HotKeyPayloads"];
                Assert.Equal("A", (string)keys[1]["HotKeyStrValue"]);
            }
        }

        [Fact]
        public void ToggleHotKeys_TellsTheAppTheHotKeysChanged()
        {
            using (var tray = Tray.Running())
            {
                Assert.Equal(HotKeySuccess, tray.Reply("ToggleHotKeys", "{\"Enable\":false}"));

                Assert.NotNull(tray.Push("IGEData", "HotKeyActivated"));
            }
        }

        [Fact]
        public void RestoreDefaultHotKeys_PutsTheDefaultKeysBack()
        {
            using (var tray = Tray.Running())
            {
                tray.Reply("SetHotKey", "{\"HotKeyAction\":1,\"HotKeyEnum\":3,\"HotKeyIntValue\":65}");

                var keys = JObject.Parse(tray.Reply("RestoreDefaultHotKeys"))["HotKeyPayloads"];

                Assert.Equal("Up", (string)keys[1]["HotKeyStrValue"]);
            }
        }

        [Fact]
        public void TerminateApp_TellsTheAppAndExits()
        {
            using (var tray = Tray.Running())
            {
                tray.Send("TerminateApp");

                Assert.NotNull(tray.Push("IGEQuit"));
                Assert.True(tray.First.WaitForExit(30000));
            }
        }

        [Fact]
        public void UnknownRequest_AnswersFailed()
        {
            using (var tray = Tray.Running())
            {
                var message = tray.Send("NoSuchCommand").Message;

                Assert.Equal("Failed", message["Status"]);
                Assert.False(message.ContainsKey("response"));
            }
        }
    }
}
