using System;

namespace ML.CommonLibrary.Model.Settings.Display
{
    [Flags]
    public enum ScalingType : int
    {
        /// <summary>
        /// The values 1, 2, 4, 8 and 64 are distinct bits, so several supported types can be
        /// combined.
        /// </summary>
        NotSupported = 0,
        CenterImage = 1,
        ScaleFullScreen = 2,
        MaintainAspectRatio = 4,
        CustomizeAspectRatio = 8,

        //This is used by a workaround in ESCTL for the case where frame buffer mismatches with Desired timing
        MaintainDisplayScaling = 64,
        // The driver's compensation names, as the tray pairs them with DCScaling (CENTER, STRETCH,
        // ASPECTSCALE, CUSTOM, NATIVE).
        ADJSCALE = CenterImage,
        NOSCALE = ScaleFullScreen,
        TDSCALE = MaintainAspectRatio,
        UISCALE = CustomizeAspectRatio,
        OVRCLK = MaintainDisplayScaling
    };
}
