/*
 * Pins the ordering and numeric values of shared common library enums, and the shape of the
 * capture bitrate tables, with xUnit facts. Ordering checks guard code that compares CoreFamily
 * values against thresholds. Value checks guard numbers passed outside the program. The facts
 * share no state and can run in any order.
 */
using System.Linq;
using ML.CommonLibrary.Model.HotKey;
using ML.CommonLibrary.Model.Power;
using ML.CommonLibrary.Model.Settings.Display;
using ML.CommonLibrary.Model.System;
using ML.CommonLibrary.Util;
using Xunit;

namespace ML.CommonLibrary.Tests
{
    public class CommonEnumTests
    {
        [Fact]
        public void CoreFamilyOrderMatchesTheGenerationComparisons()
        {
            // The tray reads the pipe count from Gen9 on; the front end uses the newer display
            // profile from Yangra on.
            Assert.True(CoreFamily.GenerationSeven < CoreFamily.GenerationEightZeroAndFive);
            Assert.True(CoreFamily.GenerationEightZeroAndFive < CoreFamily.GenerationNineAndAbove);
            // Unknown must sort below the Gen9 threshold, so any comparison of Unknown against
            // GenerationNineAndAbove falls on the older side.
            Assert.True(CoreFamily.Unknown < CoreFamily.GenerationNineAndAbove);
            Assert.True(CoreFamily.Gen10 >= CoreFamily.GenerationNineAndAbove);
            // Gen10 has to sit between both thresholds: at or above GenerationNineAndAbove, below
            // Yangra.
            Assert.True(CoreFamily.Gen10 < CoreFamily.Yangra);
            Assert.True(CoreFamily.GenerationNextAndAbove >= CoreFamily.Yangra);
            Assert.True(new[] { CoreFamily.Celeron, CoreFamily.Desktop, CoreFamily.Mobile }.All(f => f < CoreFamily.GenerationNineAndAbove));
        }

        [Fact]
        public void ValuesThatWindowsAndTheDriverReadStay()
        {
            // RegisterHotKey modifier masks, and the tray's hot key ids 0 to MaxActionID - 1.
            Assert.Equal(3, (int)(KeyboardModifier.MOD_CONTROL | KeyboardModifier.MOD_ALT));
            // CtrlAltKey and CtrlAlt must hold the same value.
            Assert.Equal(KeyboardModifier.CtrlAltKey, KeyboardModifier.CtrlAlt);
            var actions = new[] { HotKeyActionID.OpenMIVOVEX, HotKeyActionID.RotateUp, HotKeyActionID.RotateRight, HotKeyActionID.RotateDown,
                HotKeyActionID.RotateLeft, HotKeyActionID.Capture, HotKeyActionID.Stream };
            // This compares whole sequences, so the ids must run 0 to 6 in exactly this listed
            // order, and MaxActionID must equal their count, 7.
            Assert.Equal(Enumerable.Range(0, (int)HotKeyActionID.MaxActionID), actions.Select(a => (int)a));

            // The power plan index the tray writes: 0 saves least power, 2 most.
            Assert.Equal(0, (int)PowerPlanTypes.Modest);
            Assert.Equal(1, (int)PowerPlanTypes.Medium);
            Assert.Equal(2, (int)PowerPlanTypes.Maximum);
            // BEST_POWER_SAVINGS must share the value 2 with Maximum.
            Assert.Equal(PowerPlanTypes.BEST_POWER_SAVINGS, PowerPlanTypes.Maximum);

            // DISPLAYCONFIG values.
            Assert.Equal(1u, (uint)DCRotation.Rotate0);
            Assert.Equal(1u, (uint)DCScaling.NATIVE);
            Assert.Equal(4u, (uint)DCScaling.ASPECTSCALE);
            Assert.Equal(128u, (uint)DCScaling.PREFERRED);
        }

        [Fact]
        public void CaptureBitrateGrowsWithSizeAndFrameRateWithinItsList()
        {
            // Starting at 0 means the first size, 1280x720, only needs a positive default at 30
            // fps.
            uint last = 0;
            foreach (var size in new[] { (1280u, 720u), (1920u, 1080u), (2560u, 1440u), (3840u, 2160u) })
            {
                BitrateValues at30 = CaptureBitrate.GetBitrateValues(size.Item1, size.Item2, 30);
                BitrateValues at60 = CaptureBitrate.GetBitrateValues(size.Item1, size.Item2, 60);
                Assert.True(at60.defaultBitrate > at30.defaultBitrate);
                // Sizes are listed in ascending order, so each default at 30 fps must be strictly
                // above the previous size's, for example 1920x1080 above 1280x720.
                Assert.True(at30.defaultBitrate > last);
                Assert.Contains(at60.defaultBitrate, CaptureBitrate.GetBitrateList(at60));
                // InRange is inclusive, so the list may contain minBitrate and maxBitrate
                // themselves.
                Assert.All(CaptureBitrate.GetBitrateList(at30), b => Assert.InRange(b, at30.minBitrate, at30.maxBitrate));
                last = at30.defaultBitrate;
            }
        }
    }
}
