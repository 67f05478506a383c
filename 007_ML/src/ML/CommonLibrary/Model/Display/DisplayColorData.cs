using System;

namespace ML.CommonLibrary.Model.Display
{
    /// <summary>
    /// The colour settings of one display, as the tray hands them to the driver calls.
    /// </summary>
    [Serializable]
    public class DisplayColorData
    {
        public int DisplayID { get; set; }

        public DisplayColorFeatures ColorFeatures { get; set; }

        public float Hue { get; set; }

        public float Saturation { get; set; }

        public bool YCbCrValue { get; set; }

        public bool ColorAccuracyValue { get; set; }
    }

    /// <summary>
    /// What the driver reports for a display's colour; a struct whose fields the driver query fills.
    /// </summary>
    [Serializable]
    public struct DisplayColorFeatures
    {
        public MIVOVEX_Gamma GammaData;
        public bool HueSaturationSupported;
        public bool HueSaturationConfigRGB;
        public bool WideGamutSuported;
        public bool NarrowGamutSupported;
        public bool NarrowGamutEnabled;
        public bool WideGamutEnabled;
        public bool CustomCSC;
        public bool GamutExpansionSupported;
        public bool ColorSpaceSupported;
        public bool xvYCCSupport;
        public bool YCbCrSupport;
        public bool DisplayLACESupported;
    }

    /// <summary>
    /// Variable refresh rate of a display.
    /// </summary>
    [Serializable]
    public struct AdaptiveSync
    {
        public bool Supported;
        public bool VRREnable;
        public uint MinRefreshRate;
        public uint MaxRefreshRate;
    }

    /// <summary>
    /// Picture aspect ratios as the driver's AVI info frame bits.
    /// </summary>
    [Flags]
    public enum AspectRatioFlags : uint
    {
    }

    /// <summary>
    /// Which colour channel a setting is for (the settings' _All, _Red, _Green and _Blue values).
    /// </summary>
    public enum DisplayColorElementsEnums
    {
        All,
        Red,
        Green,
        Blue
    }
}
