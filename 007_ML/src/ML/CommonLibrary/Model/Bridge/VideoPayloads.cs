/*
 * Serializable payloads for the video settings. AllVideoSettings gathers one payload per setting.
 * The two colour corrections carry several integer levels each. Four settings share
 * VideoLevelPayload's on/off flag and single value. Film mode detection and input range carry only
 * a flag or an enum. The setting payloads have a parameterless constructor, for serializers that
 * create an object and then set its properties, and a constructor that takes every value at once.
 * The return, autoplay and split-screen payloads hold a single flag each.
 */
using System;
using ML.CommonLibrary.Model.Settings;

namespace ML.CommonLibrary.Model.Bridge
{
    /// <summary>
    /// Every video setting, sent to the driver side in one piece at start-up and on request.
    /// </summary>
    [Serializable]
    public class AllVideoSettings
    {
        /// <summary>
        /// Nothing here initialises these properties, so each one stays null until a sender sets
        /// it.
        /// </summary>
        public VideoStandardColorCorrectionPayload SCC { get; set; }

        public VideoTotalColorCorrectionPayload TCC { get; set; }

        public VideoSharpnessPayload Sharpness { get; set; }

        public VideoSkinToneEnhancementPayload SkinTone { get; set; }

        public VideoNoiseReductionPayload NoiseReduction { get; set; }

        public VideoContrastEnhancementPayload ContrastEnhancement { get; set; }

        public VideoFilmModeDetectionPayload FilmModeDetection { get; set; }

        public VideoInputRangePayload InputRange { get; set; }
    }

    [Serializable]
    public class VideoSettingsReturnPayload
    {
        public bool Status { get; set; }
    }

    [Serializable]
    public class VideoAutoplayPayload
    {
        public bool Enabled { get; set; }
    }

    [Serializable]
    public class VideoSplitScreenPayload
    {
        public bool Enabled { get; set; }
    }

    [Serializable]
    public class VideoStandardColorCorrectionPayload
    {
        public VideoStandardColorCorrectionPayload()
        {
        }

        /// <summary>
        /// Arguments map in order. For example, (true, 10, 20, 30, 40) gives bEnabled true,
        /// Brightness 10, Contrast 20, Hue 30 and Saturation 40.
        /// </summary>
        public VideoStandardColorCorrectionPayload(bool enabled, int brightness, int contrast, int hue, int saturation)
        {
            bEnabled = enabled;
            Brightness = brightness;
            Contrast = contrast;
            Hue = hue;
            Saturation = saturation;
        }

        /// <summary>
        /// This flag is named bEnabled, unlike the Enabled of the other payloads, so a serializer
        /// that writes property names emits bEnabled for this setting.
        /// </summary>
        public bool bEnabled { get; set; }

        public int Brightness { get; set; }

        public int Contrast { get; set; }

        public int Hue { get; set; }

        public int Saturation { get; set; }
    }

    [Serializable]
    public class VideoTotalColorCorrectionPayload
    {
        public VideoTotalColorCorrectionPayload()
        {
        }

        /// <summary>
        /// Six channel levels follow the flag: red, green and blue first, then cyan, magenta and
        /// yellow.
        /// </summary>
        public VideoTotalColorCorrectionPayload(bool enabled, int red, int green, int blue, int cyan, int magenta, int yellow)
        {
            Enabled = enabled;
            Red = red;
            Green = green;
            Blue = blue;
            Cyan = cyan;
            Magenta = magenta;
            Yellow = yellow;
        }

        public bool Enabled { get; set; }

        public int Red { get; set; }

        public int Green { get; set; }

        public int Blue { get; set; }

        public int Cyan { get; set; }

        public int Magenta { get; set; }

        public int Yellow { get; set; }
    }

    /// <summary>
    /// A video setting that is switched on or off and has one level.
    /// </summary>
    [Serializable]
    public abstract class VideoLevelPayload
    {
        /// <summary>
        /// Protected, so only derived payloads can call it; it leaves Enabled false and Value 0.
        /// </summary>
        protected VideoLevelPayload()
        {
        }

        /// <summary>
        /// Each derived class's two-argument constructor passes its arguments straight through to
        /// this one.
        /// </summary>
        protected VideoLevelPayload(bool enabled, int value)
        {
            Enabled = enabled;
            Value = value;
        }

        public bool Enabled { get; set; }

        public int Value { get; set; }
    }

    [Serializable]
    public class VideoSharpnessPayload : VideoLevelPayload
    {
        public VideoSharpnessPayload()
        {
        }

        public VideoSharpnessPayload(bool enabled, int value) : base(enabled, value)
        {
        }
    }

    [Serializable]
    public class VideoSkinToneEnhancementPayload : VideoLevelPayload
    {
        public VideoSkinToneEnhancementPayload()
        {
        }

        public VideoSkinToneEnhancementPayload(bool enabled, int value) : base(enabled, value)
        {
        }
    }

    [Serializable]
    public class VideoNoiseReductionPayload : VideoLevelPayload
    {
        public VideoNoiseReductionPayload()
        {
        }

        public VideoNoiseReductionPayload(bool enabled, int value) : base(enabled, value)
        {
        }
    }

    [Serializable]
    public class VideoContrastEnhancementPayload : VideoLevelPayload
    {
        public VideoContrastEnhancementPayload()
        {
        }

        public VideoContrastEnhancementPayload(bool enabled, int value) : base(enabled, value)
        {
        }
    }

    /// <summary>
    /// This is a bare switch with no level, so it does not derive from VideoLevelPayload.
    /// </summary>
    [Serializable]
    public class VideoFilmModeDetectionPayload
    {
        public VideoFilmModeDetectionPayload()
        {
        }

        public VideoFilmModeDetectionPayload(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; set; }
    }

    [Serializable]
    public class VideoInputRangePayload
    {
        public VideoInputRangePayload()
        {
        }

        public VideoInputRangePayload(VideoInputRangeEnum range)
        {
            Range = range;
        }

        public VideoInputRangeEnum Range { get; set; }
    }
}
