/*
 * Carries six of the ICaptureSettings properties, with the same names and types, as a separate
 * ISettingContainer.
 */
using MIVOVEX.Core.Model;
using ML.CommonLibrary.Model.Capture;

namespace MIVOVEX.Core.Service.Home
{
    public interface IAdvancedCaptureSettings : ISettingContainer
    {
        CaptureEnumConverter<FPSEnum> FPS { get; set; }

        bool EnableMouse { get; set; }

        int Bitrate { get; set; }

        bool EnableAudioCapture { get; set; }

        string AudioDeviceName { get; set; }

        int AudioBitrate { get; set; }
    }
}
