/*
 * Checks CaptureEnumConverter, which turns a capture enum member into its setting, held as object:
 * a frame rate or bitrate as uint, a file extension as string, a resolution as CustomTuple<int,
 * int>. Out-of-range members fall back to defaults, an enum type with no mapping gives null, and
 * converters built from two different members can compare equal.
 */
using ML.CommonLibrary.Model.Capture;
using ML.CommonLibrary.Util;
using Xunit;

namespace ML.CommonLibrary.Tests
{
    public class CaptureEnumConverterTests
    {
        [Fact]
        public void ConvertsEachCaptureEnumToItsSetting()
        {
            Assert.Equal(144u, new CaptureEnumConverter<FPSEnum>(FPSEnum.FPS_144).Value);
            Assert.Equal(64000u, new CaptureEnumConverter<AudioBitrateEnum>(AudioBitrateEnum.e64).Value);
            Assert.Equal(".mp4", new CaptureEnumConverter<VideoFileTypeEnum>(VideoFileTypeEnum.MP4).Value);

            // Value is object, so the resolution must be cast; e1440 gives 2560 by 1440.
            var resolution = (CustomTuple<int, int>)new CaptureEnumConverter<VideoResolutionEnum>(VideoResolutionEnum.e1440).Value;
            Assert.Equal(2560, resolution.Width);
            Assert.Equal(1440, resolution.Height);
        }

        [Fact]
        public void UnknownValuesFallBackAndOtherEnumsGiveNull()
        {
            // The value 99 lies outside each enum and falls back to 30, 128000, ".flv" and a width
            // of CaptureConstants.DefaultWidth.
            Assert.Equal(30u, new CaptureEnumConverter<FPSEnum>((FPSEnum)99).Value);
            Assert.Equal(128000u, new CaptureEnumConverter<AudioBitrateEnum>((AudioBitrateEnum)99).Value);
            Assert.Equal(".flv", new CaptureEnumConverter<VideoFileTypeEnum>((VideoFileTypeEnum)99).Value);
            var resolution = (CustomTuple<int, int>)new CaptureEnumConverter<VideoResolutionEnum>((VideoResolutionEnum)99).Value;
            Assert.Equal(CaptureConstants.DefaultWidth, resolution.Width);
            Assert.Null(new CaptureEnumConverter<TypeofStream>(TypeofStream.RTMP).Value);
        }

        [Fact]
        public void ConvertersWithEqualKeysAreEqual()
        {
            // e60 and FPS_60 give equal converters, while e30 does not.
            Assert.Equal(new CaptureEnumConverter<FPSEnum>(FPSEnum.e60), new CaptureEnumConverter<FPSEnum>(FPSEnum.FPS_60));
            Assert.NotEqual(new CaptureEnumConverter<FPSEnum>(FPSEnum.e60), new CaptureEnumConverter<FPSEnum>(FPSEnum.e30));
        }
    }
}
