/*
 * Plain data holders for display state: a mutable DisplayMode value describing one mode's size,
 * refresh, orientation, position and scaling, plus serializable containers for an adapter list,
 * brightness and contrast values, and lock-display status flags.
 */
using ML.CommonLibrary.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MIVOVEX.ML.BackgroundSysTray.Display
{

    /// <summary>
    /// Being a struct, a DisplayMode is copied on assignment, so setting a property on a copy
    /// leaves the original unchanged.
    /// </summary>
    public struct DisplayMode
    {
        public string DeviceName { get; set; }
        public Int32 DisplayUID { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int RefreshRate { get; set; }
        public bool Interlaced { get; set; }
        public global::ML.CommonLibrary.Model.Settings.Display.DCRotation Orientation { get; set; }
        public int BitsPerPixel { get; set; }
        public int xPosition { get; set; }
        public int yPosition { get; set; }
        public DisplayFixedOutput FixedOutput { get; set; }
        public global::ML.CommonLibrary.Model.Settings.Display.DCScaling Scaling { get; set; }
        public global::ML.CommonLibrary.Model.Settings.Display.ScalingType SupportedScaling { get; set; }
        public bool IsCustom { get; set; }
        public bool PortraitMode { get; set; }

        /// <summary>
        /// Produces only the size, e.g. Width 1920 and Height 1080 give "1920 x 1080"; invariant
        /// culture keeps the digits unaffected by the current locale.
        /// </summary>
        public override string ToString()
        {
            return Width.ToString(CultureInfo.InvariantCulture) + " x " + Height.ToString(CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class DisplayAdpaterList
    {
        public List<DisplayAdapter> DisplayAdapters { get; set; }
    }

    [Serializable]
    public class DisplayBrightnessContrast
    {
        public global::ML.CommonLibrary.Model.Display.DisplayColorElements Brightness { get; set; }

        public global::ML.CommonLibrary.Model.Display.DisplayColorElements Contrast { get; set; }
    }

    [Serializable]
    public class LockDisplayData
    {
        public bool Supported { get; set; }
        public bool Enabled { get; set; }
        public bool Success { get; set; }
    }
}
