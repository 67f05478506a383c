/*
 * Serializable payloads that the front end and the tray exchange for screen capture, telemetry,
 * the tray icon, the display lock, power plans and display data reads. They hold properties only,
 * with no checks on their values.
 */
using System;
using ML.CommonLibrary.Model.Power;

namespace ML.CommonLibrary.Model.Bridge
{
    /// <summary>
    /// The capture settings the front end sends to start or stop a recording.
    /// </summary>
    [Serializable]
    public class TitanSDKRequestPayload
    {
        /// <summary>
        /// When left out it defaults to TITAN_CMDID_INVALID, which is 0, and so asks for a stop.
        /// </summary>
        public CaptureSDKCommand Command { get; set; }

        public string DllPath { get; set; }

        public string LocalFilePath { get; set; }

        public string StreamingURL { get; set; }

        /// <summary>
        /// 1 streams to StreamingURL, anything else records to LocalFilePath.
        /// </summary>
        public uint StreamingType { get; set; }

        public uint CaptureType { get; set; }

        public uint DisplayId { get; set; }

        /// <summary>
        /// A ushort, unlike the uint fields around it, so it holds only 0 to 65535.
        /// </summary>
        public ushort PresetId { get; set; }

        public uint OutWidth { get; set; }

        public uint OutHeight { get; set; }

        public uint FPS { get; set; }

        public uint Bitrate { get; set; }

        public uint EnableMouse { get; set; }

        public uint EnableAudio { get; set; }

        public uint AudioBitrate { get; set; }
    }

    /// <summary>
    /// The outcome of a capture command, with the command named in sdkCommand.
    /// </summary>
    [Serializable]
    public class TitanSDKPayload
    {
        public CaptureSDKCommand sdkCommand { get; set; }

        public bool Status { get; set; }

        public int ErrorCode { get; set; }

        public string ErrorDescription { get; set; }
    }

    [Serializable]
    public class TelemetryPayload
    {
        public string DriverPath { get; set; }
    }

    /// <summary>
    /// This class and TelemetryReturnPayload have no members, so each serializes as {}.
    /// </summary>
    [Serializable]
    public class TelemetryData
    {
    }

    [Serializable]
    public class TelemetryReturnPayload
    {
    }

    [Serializable]
    public class TrayIconPayload
    {
        public bool Value { get; set; }
    }

    /// <summary>
    /// Built on AppStatus. The bool constructor passes its status to AppStatus, and the empty one
    /// lets a serializer create the object before setting its properties.
    /// </summary>
    [Serializable]
    public class TrayIconReturnPayload : AppStatus
    {
        public TrayIconReturnPayload()
        {
        }

        public TrayIconReturnPayload(bool status) : base(status)
        {
        }
    }

    [Serializable]
    public class LockDisplayResultPayload
    {
        public bool Supported { get; set; }

        public bool Enabled { get; set; }

        public bool Success { get; set; }
    }

    [Serializable]
    public class PowerPlanPayload
    {
        public PowerPlanTypes PowerPlanTypes { get; set; }

        public PowerCharge PowerCharge { get; set; }
    }

    [Serializable]
    public class PowerResultPayload
    {
        public bool Success { get; set; }
    }

    /// <summary>
    /// Asks for the display data to be read again rather than taken from what the tray holds.
    /// </summary>
    [Serializable]
    public class OverwritePayload
    {
        public bool Overwrite { get; set; }
    }
}
