/*
 * Checks two contracts between the front end and the tray. Each BridgeCommand name must parse back
 * to its own value with Enum.TryParse, and display and video payloads must keep their type and
 * values through a Newtonsoft.Json serialize and deserialize. The number of command names is
 * pinned too, so adding or removing a command fails the test until the count is updated.
 */
using System;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings;
using ML.CommonLibrary.Model.Settings.Display;
using Newtonsoft.Json;
using Xunit;

namespace ML.CommonLibrary.Tests
{
    public class BridgePayloadTests
    {
        [Fact]
        public void EveryBridgeCommandNameParsesBackToItself()
        {
            // The front end sends the command's name and the tray parses it; two names with one
            // value would send one command and serve another.
            foreach (BridgeCommand command in Enum.GetValues(typeof(BridgeCommand)))
            {
                // Parsing the name ToString gives must yield the same value again.
                Assert.True(Enum.TryParse(command.ToString(), out BridgeCommand parsed));
                Assert.Equal(command, parsed);
            }
            Assert.Equal(98, Enum.GetNames(typeof(BridgeCommand)).Length);
        }

        [Fact]
        public void DisplaySetPayloadsKeepTypeAndValuesThroughJson()
        {
            // The tray reads a request payload with JsonConvert and picks the driver call by Type.
            var color = new DisplaySetColorPayload(DiplayPayloadType.Contrast, @"\\.\DISPLAY1", new DisplayColorElementsCollection
            {
                BrightnessDisplayColorElements = new DisplayColorElements { lRed = 1, lGreen = 2, lBlue = 3 },
                ContrastDisplayColorElements = new DisplayColorElements { lRed = 4, lGreen = 5, lBlue = 6 }
            });
            // Deserialized as the concrete class and then read through IDisplayPayload: Type must
            // come back as Contrast, and the nested colour elements keep their fields, e.g.
            // ContrastDisplayColorElements.lBlue stays 6.
            IDisplayPayload read = JsonConvert.DeserializeObject<DisplaySetColorPayload>(JsonConvert.SerializeObject(color));
            var colorRead = (DisplaySetColorPayload)read;
            Assert.Equal(DiplayPayloadType.Contrast, read.Type);
            Assert.Equal(@"\\.\DISPLAY1", colorRead.DeviceName);
            Assert.Equal(6, colorRead.Element.ContrastDisplayColorElements.lBlue);

            // The constructor's 30 and true come back as RefreshRate and Interlaced, and Type
            // reads RefreshRate even though no type was passed in.
            var mode = JsonConvert.DeserializeObject<DisplaySetModeRefreshRatePayload>(
                JsonConvert.SerializeObject(new DisplaySetModeRefreshRatePayload("2", 30, true)));
            Assert.Equal(DiplayPayloadType.RefreshRate, mode.Type);
            Assert.Equal(30, mode.RefreshRate);
            Assert.True(mode.Interlaced);

            // Payloads nested in AllVideoSettings survive as well, including the negative Hue of
            // -30.
            var video = JsonConvert.DeserializeObject<AllVideoSettings>(JsonConvert.SerializeObject(new AllVideoSettings
            {
                SCC = new VideoStandardColorCorrectionPayload(true, 10, 20, -30, 40),
                InputRange = new VideoInputRangePayload(VideoInputRangeEnum.FullBlackAndWhite)
            }));
            Assert.True(video.SCC.bEnabled);
            Assert.Equal(-30, video.SCC.Hue);
            Assert.Equal(VideoInputRangeEnum.FullBlackAndWhite, video.InputRange.Range);
        }
    }
}
