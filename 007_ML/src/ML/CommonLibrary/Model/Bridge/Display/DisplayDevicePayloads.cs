/*
 * Serializable requests about display devices: naming a device, cloning or extending onto another
 * display, moving displays, showing their numbers, custom scaling, and adding or deleting custom
 * resolutions. Most name their display by a DeviceName string; the rest use Destination,
 * DisplayName or TargetID.
 */
using System;
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Bridge.Display
{
    [Serializable]
    public class GenericDeviceNamePayload
    {
        public string DeviceName { get; set; }
    }

    /// <summary>
    /// Mirrors DeviceName onto Destination.
    /// </summary>
    [Serializable]
    public class CloneMonitorDeviceNamePayload : GenericDeviceNamePayload
    {
        public string Destination { get; set; }
    }

    /// <summary>
    /// Unlike CloneMonitorDeviceNamePayload, it does not derive from GenericDeviceNamePayload, so
    /// it carries Destination alone.
    /// </summary>
    [Serializable]
    public class ExtendMonitorDeviceNamePayload
    {
        public string Destination { get; set; }
    }

    [Serializable]
    public class DisplaySetNewPosition
    {
        public string DisplayName { get; set; }

        public int XPos { get; set; }

        public int YPos { get; set; }
    }

    [Serializable]
    public class DisplaySetNewPositionPayload
    {
        /// <summary>
        /// One entry per display to move; each entry names the display and gives its new X and Y.
        /// </summary>
        public List<DisplaySetNewPosition> NewPositions { get; set; }
    }

    /// <summary>
    /// Shows each display's number on that display.
    /// </summary>
    [Serializable]
    public class IdentifyDisplaysPayload
    {
        public List<IdentifyDisplaysItem> IdentifyPayloadItems { get; set; }
    }

    /// <summary>
    /// IdentifyMonitors looks up TargetID with DisplayManager.IsDisplayIDValid and skips items it
    /// cannot match. MonitorNum is shown exactly as given, so any text works.
    /// </summary>
    [Serializable]
    public class IdentifyDisplaysItem
    {
        public string TargetID { get; set; }

        public string MonitorNum { get; set; }
    }

    [Serializable]
    public class DisplayCustomScalingPayload
    {
        public string DeviceName { get; set; }

        public uint XValue { get; set; }

        public uint YValue { get; set; }
    }

    [Serializable]
    public class BasicCustomDisplayPayload
    {
        public string DeviceName { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int RefreshRate { get; set; }

        public int Underscan { get; set; }

        public int TimingStandard { get; set; }

        /// <summary>
        /// Spelled InterLaced here but Interlaced in AdvancedCustomDisplayPayload, so the two
        /// serialize under different JSON names.
        /// </summary>
        public bool InterLaced { get; set; }
    }

    [Serializable]
    public class AdvancedCustomDisplayPayload
    {
        public string DeviceName { get; set; }

        public int HActive { get; set; }

        public int HFrontPorch { get; set; }

        public int HBackPorch { get; set; }

        public int HSyncWidth { get; set; }

        public int HSyncPolarity { get; set; }

        public int HScanrate { get; set; }

        public int VActive { get; set; }

        public int VFrontPorch { get; set; }

        public int VBackPorch { get; set; }

        public int VSyncWidth { get; set; }

        public int VSyncPolarity { get; set; }

        public int VScanrate { get; set; }

        public bool Interlaced { get; set; }
    }

    /// <summary>
    /// Names the mode to remove by width and height only, with no refresh rate.
    /// </summary>
    [Serializable]
    public class DeleteCustomResolutionPayLoad
    {
        public string DeviceName { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
