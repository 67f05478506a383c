using System;
using System.Collections.Generic;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;
using ML.CommonLibrary.Model.System;
using MIVOVEX.ML.BackgroundSysTray.Display;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// Result of a display operation; SUCCESS is 0, as the front end reads it.
    /// </summary>
    public enum DispModeError
    {
        SUCCESS = 0,
        FAILURE,
        INVALID_PARAMETERS,
        MODE_NOT_FOUND,
        ESC_ERROR_UNKNOWN,
        ESC_RESOLUTION_EXIST,
        ESC_UNSUPPORTED_TIMING,
        ESC_OPERATION_FAILED,
        ESC_BAD_PARAMETER,
        NO_ERROR = SUCCESS,
        ESC_NO_ERROR = SUCCESS,
        FAIL = FAILURE,
        GenericError = FAILURE,
        InvalidParam = INVALID_PARAMETERS,
    }

    public enum DisplayOperationMode
    {
        Unknown,
        Single,
        Clone,
        Extended,
    }

    [Flags]
    public enum ModeValidationType
    {
        CheckMinMaxSize = 0x1,
        CheckCustomMode = 0x2,
        CheckRefreshRateSupport = 0x4,
    }

    public static class MonitorDetail
    {
        /// <summary>
        /// Length of one EDID detailed timing descriptor.
        /// </summary>
        public const int MODE_LENGTH = 18;
    }

    /// <summary>
    /// IT content of the AVI info frame: whether it is on, and the content types.
    /// </summary>
    [Flags]
    public enum ITContent
    {
        Enable = 0x01,
        Disable = 0x02,
        Graphics = 0x04,
        Photo = 0x08,
        Cinema = 0x10,
        Game = 0x20,
    }

    [Serializable]
    public struct DisplayProcessingInfo
    {
        public bool Supported;
        public ITContent CurrentITContent;
        public ITContent SupportedITContent;
    }

    [Serializable]
    public struct QuantizationRangeInfo
    {
        public bool Supported;
        public QRange CurrentQRange;
    }

    [Serializable]
    public struct AspectRatioInfo
    {
        public bool Supported;
        public AspectRatioFlags CurrentRatio;
        public AspectRatioFlags SupportedRatios;
    }

    /// <summary>
    /// What a display's connector offers: adaptive sync and the AVI info frame settings.
    /// </summary>
    [Serializable]
    public struct ConnectorFeatures
    {
        public AdaptiveSync adaptiveSync;
        public DisplayProcessingInfo displayProcessing;
        public QuantizationRangeInfo quantizationRange;
        public AspectRatioInfo aspectRatio;
    }

    /// <summary>
    /// The custom modes the driver holds for a display.
    /// </summary>
    [Serializable]
    public struct MIVOVEXCustomMode
    {
        public uint numCustomModes;
        public EscapeCustomMode[] customModes;
    }

    [Serializable]
    public struct DriverModeTable
    {
        public int displayID;
        public bool validModes;
        public List<DriverModeInfo> ModeTable;
        public MIVOVEXCustomMode customModes;
    }

    /// <summary>
    /// One display as the tray keeps it; its fields are passed by reference.
    /// </summary>
    [Serializable]
    public struct DisplayAdapter
    {
        public int displayUID;
        public int targetID;
        public uint deviceIndex;
        public bool intelAdapter;
        public CoreFamily GenCore;
        public DCPathInfo pathInfo;
        public DCVideoOutputTechnology monitorType;
        public string moitorName;
        public bool Miracast;
        public string HWVendorID;
        public string HWDeviceID;
        public string HWRevisionID;
        public string OSDeviceName;
        public int priorityOrder;
        public bool Removable;
        public bool Primary;
        public bool Active;
        public bool disableRotation;
        public int xPos;
        public int yPos;
        public DisplayOperationMode OpMode;
        public DisplayMode OptimalMode;
        public DisplayMode CurrentMode;
        public List<DisplayMode> ModeTable;
        public DriverModeTable driverModes;
        public DisplayColorFeatureData displayColor;
        public ConnectorFeatures monitorFeatures;
        public CollageModePayload collageMode;
    }

    public struct CollageChildInfo
    {
        public int TargetID;
        public int HTileLocation;
        public int VTileLocation;
    }

    /// <summary>
    /// Tiles of a collage: one row (horizontal tiles) or one column (vertical tiles).
    /// </summary>
    public struct CollageTopology
    {
        public int TotalNumberOfHTiles;
        public int TotalNumberOfVTiles;
        public CollageChildInfo[] CollageChildInfo;
    }

    public struct CollageSourceMode
    {
        public uint Width;
        public uint Height;
    }

    public struct CollageModeTimingInfo
    {
        public uint SourceID;
        public uint TargetID;
        public DCVideoSignalInfo TargetTimingInfo;
        public CollageSourceMode SourceModeInfo;
    }
}

namespace MIVOVEX.ML.BackgroundSysTray.Display
{
    /// <summary>
    /// One mode of the driver's mode table.
    /// </summary>
    [Serializable]
    public struct DriverModeInfo
    {
        public ushort usSourceX;
        public ushort usSourceY;
        public ushort usRefreshRate;
        public ushort usCompensation;
        public bool bInterlaced;
        public bool bHasTimingInfo;
        public DCVideoSignalInfo timingInfo;
    }
}
