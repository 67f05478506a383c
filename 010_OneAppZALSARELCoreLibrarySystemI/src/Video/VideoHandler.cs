// The OneApp video API the tray's request handler and video startup call (JSON in and out): a
// thin adapter over the tray's VideoInterface (Video.cs).
using System.Threading.Tasks;
using MIVOVEX.ML.BackgroundSysTray;
using MIVOVEX.ML.BackgroundSysTray.SystemInformationHandler;
using ML.CommonLibrary.Model.Bridge;
using Newtonsoft.Json;

namespace OneApp.ZALSAREL.CoreLibrary.Video
{
    public static class VideoHandler
    {
        public static Task<string> SetAllVideoSettings(string settings)
        {
            var all = JsonConvert.DeserializeObject<AllVideoSettings>(settings);
            var video = new VideoInterface();
            video.SetSCC(all.SCC);
            SetTCC(video, all.TCC);
            video.SharpnessSupported = all.Sharpness.Enabled;
            video.Sharpness = all.Sharpness.Value;
            video.SkinToneEnhancementSupported = all.SkinTone.Enabled;
            video.SkinToneEnhancement = all.SkinTone.Value;
            video.NoiseReductionSupported = all.NoiseReduction.Enabled;
            video.NoiseReduction = all.NoiseReduction.Value;
            video.ContrastEnhancementSupported = all.ContrastEnhancement.Enabled;
            video.ContrastEnhancement = all.ContrastEnhancement.Value;
            video.FilmModeDetectionSupported = all.FilmModeDetection.Enabled;
            video.InputRangeValue = all.InputRange.Range;
            return Done();
        }

        public static Task<string> SetSCCAsync(string settings)
        {
            new VideoInterface().SetSCC(JsonConvert.DeserializeObject<VideoStandardColorCorrectionPayload>(settings));
            return Done();
        }

        public static Task<string> SetTCCAsync(string settings)
        {
            SetTCC(new VideoInterface(), JsonConvert.DeserializeObject<VideoTotalColorCorrectionPayload>(settings));
            return Done();
        }

        public static Task<string> SetSharpnessAsync(string settings)
        {
            var level = JsonConvert.DeserializeObject<VideoSharpnessPayload>(settings);
            var video = new VideoInterface();
            video.SharpnessSupported = level.Enabled;
            video.Sharpness = level.Value;
            return Done();
        }

        public static Task<string> SetSkinToneEnhancementAsync(string settings)
        {
            var level = JsonConvert.DeserializeObject<VideoSkinToneEnhancementPayload>(settings);
            var video = new VideoInterface();
            video.SkinToneEnhancementSupported = level.Enabled;
            video.SkinToneEnhancement = level.Value;
            return Done();
        }

        public static Task<string> SetNoiseReductionAsync(string settings)
        {
            var level = JsonConvert.DeserializeObject<VideoNoiseReductionPayload>(settings);
            var video = new VideoInterface();
            video.NoiseReductionSupported = level.Enabled;
            video.NoiseReduction = level.Value;
            return Done();
        }

        public static Task<string> SetContrastEnhancementAsync(string settings)
        {
            var level = JsonConvert.DeserializeObject<VideoContrastEnhancementPayload>(settings);
            var video = new VideoInterface();
            video.ContrastEnhancementSupported = level.Enabled;
            video.ContrastEnhancement = level.Value;
            return Done();
        }

        public static Task<string> SetFilmModeDetectionAsync(string settings)
        {
            new VideoInterface().FilmModeDetectionSupported = JsonConvert.DeserializeObject<VideoFilmModeDetectionPayload>(settings).Enabled;
            return Done();
        }

        public static Task<string> SetInputRangeAsync(string settings)
        {
            new VideoInterface().InputRangeValue = JsonConvert.DeserializeObject<VideoInputRangePayload>(settings).Range;
            return Done();
        }

        public static Task<string> SetSplitScreen(bool enable)
        {
            new VideoInterface().SplitScreenPreview(enable);
            return Done();
        }

        /// <summary>
        /// Video playback settings apply when the machine has one of the maker's adapters (enumerated
        /// first when none are known yet).
        /// </summary>
        public static Task<string> GetVideoAdapterStatusAsync()
        {
            if (MIVOVEX.ML.BackgroundSysTray.Display.DisplayManager.DisplayAdaptersList.Count == 0)
            {
                MIVOVEX.ML.BackgroundSysTray.Display.DisplayManager.EnumDisplayDevicesAsync(true);
            }
            var status = new VideoAutoplayPayload { Enabled = PlatformCapability.IsIntelAdapterPresent() };
            return Task.FromResult(JsonConvert.SerializeObject(status));
        }

        private static void SetTCC(VideoInterface video, VideoTotalColorCorrectionPayload tcc)
        {
            video.TotalColorCorrectionSupported = tcc.Enabled;
            video.Red = tcc.Red;
            video.Green = tcc.Green;
            video.Blue = tcc.Blue;
            video.Cyan = tcc.Cyan;
            video.Magenta = tcc.Magenta;
            video.Yellow = tcc.Yellow;
        }

        private static Task<string> Done()
        {
            return Task.FromResult(JsonConvert.SerializeObject(new VideoSettingsReturnPayload { Status = true }));
        }
    }
}
