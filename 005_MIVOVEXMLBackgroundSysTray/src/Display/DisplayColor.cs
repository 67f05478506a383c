using System.Collections.Generic;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;

namespace MIVOVEX.ML.BackgroundSysTray.Display
{
    /// <summary>
    /// The colour features of the displays, as the driver reports them.
    /// </summary>
    public static partial class DisplayColor
    {
        private static readonly Dictionary<int, DisplayColorFeatureData> _colorFeatures = new Dictionary<int, DisplayColorFeatureData>();

        /// <summary>
        /// The colour features of a display. They are read from the driver the first time and
        /// whenever overwrite is set; otherwise the last reading is returned. LACE applies to the
        /// built-in panel only.
        /// </summary>
        public static DisplayColorFeatureData InitDisplayColorFeatures(int displayUID, DCVideoOutputTechnology monitorType, bool overwrite)
        {
            lock (_colorFeatures)
            {
                DisplayColorFeatureData colorFeatureData;
                if (!overwrite && _colorFeatures.TryGetValue(displayUID, out colorFeatureData))
                {
                    return colorFeatureData;
                }

                EscapeCall escape = EscapeCall.GetEscapeInterface();
                DisplayColorFeatures colorFeatures = escape.GetDisplayColorsFeatures(displayUID);
                colorFeatureData = new DisplayColorFeatureData
                {
                    HueSaturationSupported = colorFeatures.HueSaturationSupported,
                    YCbCrSupport = colorFeatures.YCbCrSupport,
                    YCbCrEnablePreference = escape.GetYCbCr(displayUID),
                    ColorAccuracySupported = colorFeatures.NarrowGamutSupported,
                    LACESupported = monitorType == DCVideoOutputTechnology.INTERNAL && colorFeatures.DisplayLACESupported
                };
                colorFeatureData.LACEValue = colorFeatureData.LACESupported && escape.GetLace();

                _colorFeatures[displayUID] = colorFeatureData;
                return colorFeatureData;
            }
        }
    }
}
