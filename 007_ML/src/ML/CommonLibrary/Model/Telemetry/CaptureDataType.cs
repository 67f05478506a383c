/*
 * Holds string keys for capture events: settings keys prefixed Capture_Titan_, then success and
 * failure keys for starting and stopping recording and streaming, then profile and advanced panel
 * actions. Each value is a literal spelled like its constant name, so renaming a constant leaves
 * its value unchanged. Being public const, the values are copied into referencing assemblies at
 * build time, so a changed value needs those rebuilt.
 */
namespace ML.CommonLibrary.Model.Telemetry
{
    public static class CaptureDataType
    {
        /// <summary>
        /// Titan keys are sorted case-insensitively by suffix; keep that order when adding one.
        /// </summary>
        public const string Capture_Titan_AudioBitrate = "Capture_Titan_AudioBitrate";
        public const string Capture_Titan_AudioDevice = "Capture_Titan_AudioDevice";
        public const string Capture_Titan_Bitrate = "Capture_Titan_Bitrate";
        public const string Capture_Titan_EnableAudioCapture = "Capture_Titan_EnableAudioCapture";
        public const string Capture_Titan_EnableMouse = "Capture_Titan_EnableMouse";
        public const string Capture_Titan_EnableScreenCapture = "Capture_Titan_EnableScreenCapture";
        public const string Capture_Titan_EnableStreaming = "Capture_Titan_EnableStreaming";
        public const string Capture_Titan_FileName = "Capture_Titan_FileName";
        public const string Capture_Titan_FileType = "Capture_Titan_FileType";
        public const string Capture_Titan_FolderPath = "Capture_Titan_FolderPath";
        public const string Capture_Titan_FPS = "Capture_Titan_FPS";
        public const string Capture_Titan_Height = "Capture_Titan_Height";
        public const string Capture_Titan_ScreenToCapture = "Capture_Titan_ScreenToCapture";
        public const string Capture_Titan_StreamURL = "Capture_Titan_StreamURL";
        public const string Capture_Titan_TypeOfCapture = "Capture_Titan_TypeOfCapture";
        public const string Capture_Titan_VideoResolution = "Capture_Titan_VideoResolution";
        public const string Capture_Titan_Width = "Capture_Titan_Width";
        /// <summary>
        /// Outcome keys come in Success and Failed pairs for each start and stop action.
        /// </summary>
        public const string Capture_StartRecording_Success = "Capture_StartRecording_Success";
        public const string Capture_StartRecording_Failed = "Capture_StartRecording_Failed";
        public const string Capture_StopRecording_Success = "Capture_StopRecording_Success";
        public const string Capture_StopRecording_Failed = "Capture_StopRecording_Failed";
        public const string Capture_StartStreaming_Success = "Capture_StartStreaming_Success";
        public const string Capture_StartStreaming_Failed = "Capture_StartStreaming_Failed";
        public const string Capture_StopStreaming_Success = "Capture_StopStreaming_Success";
        public const string Capture_StopStreaming_Failed = "Capture_StopStreaming_Failed";
        /// <summary>
        /// The remaining keys name single actions rather than outcomes.
        /// </summary>
        public const string Capture_RestoreToDefaults = "Capture_RestoreToDefaults";
        public const string Capture_CreateProfile = "Capture_CreateProfile";
        public const string Capture_AdvancedSettings_Show = "Capture_AdvancedSettings_Show";
        public const string Capture_AdvancedSettings_Hide = "Capture_AdvancedSettings_Hide";
    }
}
