/*
 * Holds one capture profile as an ISettingContainer: video size and frame rate, output folder,
 * file name and format, screen choice, streaming and audio options.
 */
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.Capture;

namespace MIVOVEX.Core.Service.Home
{
    public interface ICaptureSettings : ISettingContainer
    {
        CaptureEnumConverter<FPSEnum> FPS { get; set; }

        /// <summary>
        /// Height and Width can be set directly, independently of VideoResolution.
        /// </summary>
        int Height { get; set; }

        int Width { get; set; }

        bool EnableMouse { get; set; }

        int Bitrate { get; set; }

        CaptureEnumConverter<VideoResolutionEnum> VideoResolution { get; set; }

        bool EnableStreaming { get; set; }

        string StreamURL { get; set; }

        TypeofCapture CaptureType { get; set; }

        string FolderPath { get; set; }

        string FileName { get; set; }

        CaptureEnumConverter<VideoFileTypeEnum> SaveFileFormat { get; set; }

        bool EnableScreenCapture { get; set; }

        int DesktopToCapture { get; set; }

        bool EnableAudioCapture { get; set; }

        string AudioDeviceName { get; set; }

        int AudioBitrate { get; set; }

        void UpdateHeightAndWidthFromRes();
    }
}
