// The display colour calls of the tray's display handler and platform capability (the OneApp
// form, JSON in and out), over the tray's EscapeCall colour escapes; displays are named by their
// UID as in DisplayManager.
using System;
using MIVOVEX.ML.BackgroundSysTray;
using ML.CommonLibrary.Model.Display;
using Newtonsoft.Json;

namespace MIVOVEX.ML.BackgroundSysTray.Display
{
    public static partial class DisplayColor
    {
        private const int GAMMA_ENTRIES = 1024;

        public static string GetDisplayColorFeatures(int displayID)
        {
            var colorData = new DisplayColorData
            {
                DisplayID = displayID,
                ColorFeatures = EscapeCall.GetEscapeInterface().GetDisplayColorsFeatures(displayID)
            };
            return JsonConvert.SerializeObject(colorData);
        }

        public static void SetHueSaturation(string displayUID, float hue, float saturation)
        {
            int displayID = DisplayManager.IsDisplayIDValid(displayUID);
            if (displayID != DisplayManager.InvalidDisplayID)
            {
                EscapeCall.GetEscapeInterface().SetHueSaturation(new DisplayColorData { DisplayID = displayID, Hue = hue, Saturation = saturation });
            }
        }

        public static void SetYCbCr(string displayUID, bool yCbCr)
        {
            int displayID = DisplayManager.IsDisplayIDValid(displayUID);
            if (displayID != DisplayManager.InvalidDisplayID)
            {
                EscapeCall.GetEscapeInterface().SetYCbCr(new DisplayColorData { DisplayID = displayID, YCbCrValue = yCbCr });
            }
        }

        public static void SetColorAccuracy(string displayUID, bool colorAccuracy)
        {
            int displayID = DisplayManager.IsDisplayIDValid(displayUID);
            if (displayID != DisplayManager.InvalidDisplayID)
            {
                EscapeCall.GetEscapeInterface().SetColorAccuracyValue(new DisplayColorData { DisplayID = displayID, ColorAccuracyValue = colorAccuracy });
            }
        }

        /// <summary>
        /// Turns the per-channel brightness and contrast (JSON of DisplayBrightnessContrast) into
        /// the gamma ramp the driver takes.
        /// </summary>
        public static void SetBrightnessContrast(string displayUID, string brightnessContrast)
        {
            int displayID = DisplayManager.IsDisplayIDValid(displayUID);
            if (displayID != DisplayManager.InvalidDisplayID)
            {
                var values = JsonConvert.DeserializeObject<DisplayBrightnessContrast>(brightnessContrast);
                var features = new DisplayColorFeatures();
                features.GammaData.usValidEntries = GAMMA_ENTRIES;
                features.GammaData.Red = GammaRamp(values.Brightness.lRed, values.Contrast.lRed);
                features.GammaData.Green = GammaRamp(values.Brightness.lGreen, values.Contrast.lGreen);
                features.GammaData.Blue = GammaRamp(values.Brightness.lBlue, values.Contrast.lBlue);
                EscapeCall.GetEscapeInterface().SetBrightnessContrast(new DisplayColorData { DisplayID = displayID, ColorFeatures = features });
            }
        }

        /// <summary>
        /// Contrast scales the ramp (the default 50 keeps it as it is) and brightness shifts it by
        /// a hundredth of full scale per step; entries are clamped to 0..65535.
        /// </summary>
        private static uint[] GammaRamp(int brightness, int contrast)
        {
            var ramp = new uint[GAMMA_ENTRIES];
            for (int i = 0; i < GAMMA_ENTRIES; i++)
            {
                double level = (double)i / (GAMMA_ENTRIES - 1) * contrast / DisplayConst.MAIN_CONTRAST_DEFAULT + brightness / 100.0;
                ramp[i] = (uint)Math.Round(Math.Max(0.0, Math.Min(1.0, level)) * ushort.MaxValue);
            }
            return ramp;
        }
    }
}
