/*
 * Tests the tray's display manager against a simulated machine, with each test given its own
 * temporary home, data, registry and machine state folders through environment variables. The
 * first test enumerates adapters, sets a mode on the HDMI display, enumerates again and reads the
 * mode back. The second builds a master mode list for a display whose driver supplies no modes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MIVOVEX.ML.BackgroundSysTray.Display;
using ML.CommonLibrary.Model.Settings.Display;
using Xunit;

namespace MIVOVEX.ML.BackgroundSysTray.Tests
{
    /// <summary>
    /// The tray's display code on stubs/winapi's virtual machine, each test in a private home and
    /// machine state.
    /// </summary>
    public class DisplayTests
    {
        public DisplayTests()
        {
            // xUnit creates a new instance for each test, so each test gets a fresh root folder.
            string root = Path.Combine(Path.GetTempPath(), "tray-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", Path.Combine(root, "home"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
            Environment.SetEnvironmentVariable("WINAPI_STATE_DIR", Path.Combine(root, "machine"));
        }

        [Fact]
        public void ModeSetThroughDisplayManagerIsReadBack()
        {
            DisplayManager.EnumDisplayDevicesAsync(false);
            // Single fails unless enumeration found exactly one HDMI adapter.
            int hdmi = DisplayManager.DisplayAdaptersList.Single(a => a.monitorType == DCVideoOutputTechnology.HDMI).displayUID;

            Assert.Equal(DispModeError.SUCCESS, DisplayManager.SetMode(hdmi.ToString(), 1280, 720));

            // Enumerating again makes CurrentMode reflect the mode the machine now holds.
            DisplayManager.EnumDisplayDevicesAsync(false);
            var mode = DisplayManager.GetDisplayAdapter(hdmi).CurrentMode;
            Assert.Equal((1280, 720), (mode.Width, mode.Height));
        }

        [Fact]
        public void ModeListOfADisplayWhoseDriverListsNoModesHoldsItsPreferredMode()
        {
            var adapter = new DisplayAdapter { OptimalMode = new DisplayMode { Width = 1920, Height = 1080 } };
            var osModes = new[] { (1920, 1080), (1280, 720) }.Select(m => new DisplayMode { Width = m.Item1, Height = m.Item2, RefreshRate = 60 }).ToList();

            // The driver mode list is empty, so the 1920x1080 preferred mode must come from the OS
            // modes, the optimal mode or the fourth list, which holds only that mode.
            var modes = DisplayManager.CreateMasterModeList(adapter, osModes, new List<DisplayMode>(), osModes.Take(1).ToList());
            Assert.Contains(modes, m => m.Width == 1920 && m.Height == 1080);
        }
    }
}
