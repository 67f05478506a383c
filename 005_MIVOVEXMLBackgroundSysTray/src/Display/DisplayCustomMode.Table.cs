/*
 * Turns the driver's custom modes for a display into DisplayMode values. QueryCustomMode fills the
 * MIVOVEXCustomMode that a DriverModeTable carries. IsCustomMode and AddCustomModeToModeTable both
 * read that table through GetCustomModes, which converts each escape entry lazily, so
 * QueryCustomMode must have filled it first or they see no modes.
 */
using System.Collections.Generic;
using System.Linq;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;

namespace MIVOVEX.ML.BackgroundSysTray.Display
{
    /// <summary>
    /// The custom modes the driver holds for a display, and their place in the display's mode table.
    /// </summary>
    public static partial class DisplayCustomMode
    {
        public static void QueryCustomMode(int displayID, ref MIVOVEXCustomMode customModes)
        {
            EscapeCustomMode[] modes = new EscapeCustomMode[0];
            // GetCustomModes replaces the empty array through the reference; its return value is
            // kept as the count.
            customModes.numCustomModes = EscapeCall.GetEscapeInterface().GetCustomModes(displayID, ref modes);
            customModes.customModes = modes;
        }

        public static bool IsCustomMode(DriverModeTable driverModes, int width, int height, int refreshRate)
        {
            // Interlacing is not compared here, so a progressive and an interlaced custom mode of
            // one size and rate both match.
            return GetCustomModes(driverModes).Any(mode => mode.Width == width && mode.Height == height && mode.RefreshRate == refreshRate);
        }

        /// <summary>
        /// Adds each custom mode the table does not hold yet, marked as custom.
        /// </summary>
        public static void AddCustomModeToModeTable(string deviceName, int displayUID, DriverModeTable driverModes, ref List<DisplayMode> modeTable)
        {
            foreach (DisplayMode customMode in GetCustomModes(driverModes))
            {
                // This match includes interlacing: a custom 1920x1080 at 60 Hz interlaced is added
                // even when the table holds the progressive one.
                if (!modeTable.Any(x => x.Width == customMode.Width && x.Height == customMode.Height &&
                                        x.RefreshRate == customMode.RefreshRate && x.Interlaced == customMode.Interlaced))
                {
                    // GetCustomModes builds a new mode on every step, so setting DeviceName and
                    // DisplayUID here changes no other entry.
                    DisplayMode newMode = customMode;
                    newMode.DeviceName = deviceName;
                    newMode.DisplayUID = displayUID;
                    modeTable.Add(newMode);
                }
            }
        }

        /// <summary>
        /// The custom modes as display modes. A detailed mode's refresh rate is its vertical scan
        /// rate divided by 100.
        /// </summary>
        private static IEnumerable<DisplayMode> GetCustomModes(DriverModeTable driverModes)
        {
            // A table with no queried array yields an empty sequence for both callers.
            if (driverModes.customModes.customModes == null)
            {
                yield break;
            }

            foreach (EscapeCustomMode customMode in driverModes.customModes.customModes)
            {
                DisplayMode mode = new DisplayMode
                {
                    BitsPerPixel = 32,
                    FixedOutput = DisplayFixedOutput.Default,
                    Scaling = DCScaling.NATIVE,
                    Orientation = DCRotation.Rotate0,
                    SupportedScaling = ScalingType.ADJSCALE | ScalingType.NOSCALE | ScalingType.TDSCALE,
                    IsCustom = true
                };

                // Any type other than the basic one is read as an advanced mode.
                if (customMode.modeType == CustomModeType.Gen9_BasicCustomMode)
                {
                    mode.Width = customMode.gen9BasicMode.usXRes;
                    mode.Height = customMode.gen9BasicMode.usYRes;
                    mode.RefreshRate = customMode.gen9BasicMode.ucRRValue;
                    mode.Interlaced = customMode.gen9BasicMode.bInterlaced != 0;
                }
                else
                {
                    mode.Width = customMode.gen9AdvancedMode.usHActive;
                    mode.Height = customMode.gen9AdvancedMode.usVActive;
                    // Integer division truncates: a scan rate of 5994 gives 59.
                    mode.RefreshRate = customMode.gen9AdvancedMode.usVScanRate / 100;
                    mode.Interlaced = customMode.gen9AdvancedMode.bInterlaced != 0;
                }
                yield return mode;
            }
        }
    }
}
