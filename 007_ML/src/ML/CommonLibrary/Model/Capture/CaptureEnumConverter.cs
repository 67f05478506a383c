/*
 * Pairs a capture enum value with the concrete setting it maps to: frame rate, frame size, file
 * extension or audio bitrate. The constructor chooses the mapping by the enum's type name and
 * stores the result in Value as an object. Callers cast Value to uint, CustomTuple<int, int> or
 * string depending on the enum type. Equality looks only at Key, because Value follows from it.
 */
using ML.CommonLibrary.Util;

namespace ML.CommonLibrary.Model.Capture
{
    public class CaptureEnumConverter<T1>
    {
        /// <summary>
        /// enumKey must not be null, because GetType is called on it. Value is computed once here
        /// and has only a private setter.
        /// </summary>
        public CaptureEnumConverter(T1 enumKey)
        {
            Key = enumKey;
            Value = GetValueFromKey(enumKey.GetType().Name);
        }

        public T1 Key { get; private set; }

        public object Value { get; private set; }

        /// <summary>
        /// obj has to be a CaptureEnumConverter&lt;T1&gt;, because the cast below throws for any
        /// other type instead of returning false. Two converters with equal keys are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            CaptureEnumConverter<T1> other = (CaptureEnumConverter<T1>)obj;
            if (!other.Key.Equals(Key))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Matches on the simple type name only. An enum of any other type leaves Value null.
        /// </summary>
        private object GetValueFromKey(string enumType)
        {
            switch (enumType)
            {
                case nameof(FPSEnum):
                    return GetFPS();
                case nameof(VideoResolutionEnum):
                    return GetVideoResolution();
                case nameof(VideoFileTypeEnum):
                    return GetVideoFileType();
                case nameof(AudioBitrateEnum):
                    return GetAudioBitrate();
            }
            return null;
        }

        private uint GetFPS()
        {
            // Casting through object boxes Key and unboxes it as FPSEnum, which an unconstrained
            // T1 needs. This works because the type name has already matched. Members without a
            // case give 30.
            switch ((FPSEnum)(object)Key)
            {
                case FPSEnum.e30:
                    return 30;
                case FPSEnum.e60:
                    return 60;
                case FPSEnum.e100:
                    return 100;
                case FPSEnum.e144:
                    return 144;
                default: return 30;
            }
        }

        /// <summary>
        /// Returns width and height, so e1080 gives 1920 and 1080. Members without a case fall back
        /// to DefaultWidth and DefaultHeight, which is 1280 by 720, the same as e720.
        /// </summary>
        private CustomTuple<int, int> GetVideoResolution()
        {
            switch ((VideoResolutionEnum)(object)Key)
            {
                case VideoResolutionEnum.e720:
                    return new CustomTuple<int, int>(CaptureConstants.DefaultWidth, CaptureConstants.DefaultHeight);
                case VideoResolutionEnum.e1080:
                    return new CustomTuple<int, int>(1920, 1080);
                case VideoResolutionEnum.e1440:
                    return new CustomTuple<int, int>(2560, 1440);
                case VideoResolutionEnum.e2160:
                    return new CustomTuple<int, int>(3840, 2160);
            }
            return new CustomTuple<int, int>(CaptureConstants.DefaultWidth, CaptureConstants.DefaultHeight);
        }

        /// <summary>
        /// Members without a case give ".flv", the same result as FLV.
        /// </summary>
        private string GetVideoFileType()
        {
            switch ((VideoFileTypeEnum)(object)Key)
            {
                case VideoFileTypeEnum.FLV:
                    return ".flv";
                case VideoFileTypeEnum.MP4:
                    return ".mp4";
            }
            return ".flv";
        }

        /// <summary>
        /// Each result is the number in the member's name times 1000, so e192 gives 192000. Members
        /// without a case give 128000, the same as e128.
        /// </summary>
        private uint GetAudioBitrate()
        {
            switch ((AudioBitrateEnum)(object)Key)
            {
                case AudioBitrateEnum.e64:
                    return 64000;
                case AudioBitrateEnum.e96:
                    return 96000;
                case AudioBitrateEnum.e120:
                    return 120000;
                case AudioBitrateEnum.e128:
                    return 128000;
                case AudioBitrateEnum.e192:
                    return 192000;
                case AudioBitrateEnum.e224:
                    return 224000;
                case AudioBitrateEnum.e256:
                    return 256000;
                case AudioBitrateEnum.e288:
                    return 288000;
                case AudioBitrateEnum.e320:
                    return 320000;
            }
            return 128000;
        }
    }
}
