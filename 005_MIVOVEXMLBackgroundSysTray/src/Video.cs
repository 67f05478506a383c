using System;
using System.Runtime.ExceptionServices;
using MIVOVEX.DataAccessLibrary.Model;
using ML.CommonLibrary.Util;
using MLLogging = ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Settings;
using ML.CommonLibrary.Model.Game;
using Microsoft.Win32;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// Default video settings.
    /// </summary>
    public class ColorSettings
    {
        /// <summary>
        /// Value for given setting.
        /// </summary>
        public float Value;

        /// <summary>
        /// Default value.
        /// </summary>
        public float Default;

        /// <summary>
        /// Minimum value.
        /// </summary>
        public float Min;

        /// <summary>
        /// Maximum value.
        /// </summary>
        public float Max;

        /// <summary>
        /// Step increment.
        /// </summary>
        public float Steps;
    }

    /// <summary>
    /// Color data storage for video device.
    /// </summary>
    public class ColorData
    {
        /// <summary>
        /// Color setting.
        /// </summary>
        private ColorSettings _colorSetting = new ColorSettings();

        /// <summary>
        /// Registry key name for color.
        /// </summary>
        private string _regKeyName = string.Empty;

        /// <summary>
        /// Should color convert to hex for DWORD.
        /// </summary>
        private bool _float2hex;

        /// <summary>
        /// Default color value storage.
        /// </summary>
        /// <param name="curData">Current value</param>
        /// <param name="defData">Default value</param>
        /// <param name="minData">Device supported min value</param>
        /// <param name="maxData">Device supported max value</param>
        /// <param name="stepsData">Device supported step increment</param>
        public ColorData(float curData, float defData, float minData, float maxData, float stepsData, string regString, bool convert2Hex = false)
        {
            _colorSetting.Value = curData;
            _colorSetting.Default = defData;
            _colorSetting.Min = minData;
            _colorSetting.Max = maxData;
            _colorSetting.Steps = stepsData;
            _regKeyName = regString;
            _float2hex = convert2Hex;
            // The registry overrides curData at construction; an absent value sets Value to the
            // supplied default.
            ReadReg();
        }

        /// <summary>
        /// Set the given color value.
        /// </summary>
        /// <param name="colorVal">Value to set</param>
        public void Set(float colorVal)
        {
            // Out-of-range input is dropped without logging or error, leaving the old value and
            // registry untouched.
            if (colorVal >= _colorSetting.Min && colorVal <= _colorSetting.Max)
            {
                _colorSetting.Value = colorVal;
                try
                {
                    if (!string.IsNullOrEmpty(_regKeyName))
                    {
                        // Without hex conversion the value is truncated toward zero, so 160.7 is
                        // stored as 160.
                        var uVal = (int)colorVal;
                        if (_float2hex)
                        {
                            // Float-typed settings keep their fraction by storing the float's bit
                            // pattern in the DWORD; ReadReg reverses this with Hex2Float.
                            uVal = colorVal.Float2Hex();
                        }
                        // Value is updated in memory before the write, so a failed write leaves
                        // memory and registry out of step.
                        RegistryService.WriteHKLM("MediaKeys", _regKeyName, uVal, RegistryValueKind.DWord, true);
                    }
                }
                catch (Exception e)
                {
                    MLLogging.LoggingServices.Instance.WriteLine<ColorData>("Set. Exception:" + e.Message + e.InnerException, MLLogging.LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// Return the saved value.
        /// </summary>
        public float Get()
        {
            return _colorSetting.Value;
        }

        /// <summary>
        /// Read registry for available key.
        /// </summary>
        public float ReadReg()
        {
            try
            {
                var regVal = RegistryService.ReadHKLM("MediaKeys", _regKeyName, true);
                if (regVal != null)
                {
                    if (_float2hex)
                    {
                        // The DWORD holds raw float bits and must be converted back, not cast, or
                        // a stored 1.0 would read as a huge integer.
                        regVal = ((int)regVal).Hex2Float();
                        _colorSetting.Value = (float)regVal;
                    }
                    else
                    {
                        // Assumes the stored value is a DWORD; any other kind throws and is only
                        // logged, keeping the previous Value.
                        _colorSetting.Value = (int)regVal;
                    }
                }
                else
                {
                    _colorSetting.Value = _colorSetting.Default;
                }
            }
            catch (Exception e)
            {
                MLLogging.LoggingServices.Instance.WriteLine<ColorData>("ReadReg. Exception:" + e.Message + e.InnerException, MLLogging.LogLevel.Error);
            }

            return _colorSetting.Value;
        }

        /// <summary>
        /// Get the data values.
        /// </summary>
        public ColorSettings GetData()
        {
            // Returns the live instance, so callers mutating it change this setting's stored range
            // and value.
            return _colorSetting;
        }
    }

    /// <summary>
    /// Video Color class.
    /// </summary>
    public class VideoColor
    {
        /// <summary>
        /// Hue 
        /// </summary>
        public ColorData Hue = new ColorData(0f, 0f, -180f, 180f,
            0.1f, "ProcAmpHue", true);

        /// <summary>
        /// Saturation
        /// </summary>
        public ColorData Saturation = new ColorData(1f, 1f, 0f, 10f,
            0.01f, "ProcAmpSaturation", true);

        /// <summary>
        /// Contrast
        /// </summary>
        public ColorData Contrast = new ColorData(1f, 1f, 0f, 10f,
            0.01f, "ProcAmpContrast", true);

        /// <summary>
        /// Brightness
        /// </summary>
        public ColorData Brightness = new ColorData(0f, 0f, -100f, 100f,
            0.1f, "ProcAmpBrightness", true);

        /// <summary>
        /// Red color correction
        /// </summary>
        public ColorData Red = new ColorData(160f, 160f, 0f,
            255f, 1f, "SatFactorRed");

        /// <summary>
        /// Green color correction
        /// </summary>
        public ColorData Green = new ColorData(160f, 160f, 0f,
            255f, 1f, "SatFactorGreen");

        /// <summary>
        /// Blue color correction
        /// </summary>
        public ColorData Blue = new ColorData(160f, 160f, 0f,
            255f, 1f, "SatFactorBlue");

        /// <summary>
        /// Yellow color correction
        /// </summary>
        public ColorData Yellow = new ColorData(160f, 160f, 0f,
            255f, 1f, "SatFactorYellow");

        /// <summary>
        /// Cyan color correction
        /// </summary>
        public ColorData Cyan = new ColorData(160f, 160f, 0f,
            255f, 1f, "SatFactorCyan");

        /// <summary>
        /// Magenta color correction
        /// </summary>
        public ColorData Magenta = new ColorData(160f, 160f, 0f,
            255f, 1f, "SatFactorMagenta");

        /// <summary>
        /// Sharpness
        /// </summary>
        public ColorData Sharpness = new ColorData(44f, 44f, 0f, 64f, 
            1f, "SharpnessFactor", true);

        /// <summary>
        /// Skin Tone
        /// </summary>
        public ColorData SkinTone = new ColorData(3f, 3f, 0f, 9f,
            1f, "SkinTone");

        /// <summary>
        /// Noise Reduction
        /// </summary>
        public ColorData NoiseReduction = new ColorData(0f, 0f, 0f, 64f,
            1f, "NoiseReductionFactor", true);

        /// <summary>
        /// Contrast Enhancement
        /// </summary>
        public ColorData ContrastEnhancement = new ColorData(5f, 5f, 0f,
            9f, 1f, "AceLevel");
    }

    /// <summary>
    /// Video features Values.
    /// </summary>
    public class VideoFeatures
    {
        /// <summary>
        /// Default video features value.
        /// </summary>
        private const uint DefaultVideoFeatures = 780u;

        /// <summary>
        /// Input Range.
        /// </summary>
        private VideoInputRangeEnum _inputRangeValue = VideoInputRangeEnum.InputRangeVideo;

        /// <summary>
        /// Supported video feature by platfrom.
        /// </summary>
        private uint _featureSupported;

        /// <summary>
        ///  Constructor
        /// </summary>
        public VideoFeatures()
        {
            try
            {
                // A new instance always starts at 0, so this check always passes here.
                if (_featureSupported == 0)
                {
                    _featureSupported = SystemInformationHandler.PlatformCapability.GetSupportedVideoFeatures();
                }
            }
            catch (Exception e)
            {
                MLLogging.LoggingServices.Instance.WriteLine<VideoFeatures>("VideoFeatures. Video feature issue:" + e.Message + e.InnerException, MLLogging.LogLevel.Error);
            }

            // Zero, from either failure or a platform reporting nothing, is replaced by a fixed
            // default mask.
            if (_featureSupported == 0)
            {
                _featureSupported = DefaultVideoFeatures;
            }
        }

        /// <summary>
        /// Set/Get the  procamp supported
        /// </summary>
        public bool ProcampSupported
        {
            get
            {
                // Bit 16 of the mask marks standard colour correction (procamp).
                return (_featureSupported & 16u) != 0;
            }

            set
            {
                if (value)
                {
                    _featureSupported |= 16u;
                }
                else
                {
                    _featureSupported &= ~16u;
                }

                // Setting the flag persists immediately; clearing a bit writes 0 to the registry,
                // not just in memory.
                Save("ProcAmpApplyAlways", value);
            }
        }

        /// <summary>
        /// Set/Get Input video range
        /// </summary>
        public VideoInputRangeEnum InputRangeValue
        {
            get
            {
                return _inputRangeValue;
            }

            set
            {
                _inputRangeValue = value;
                // PC range only turns off the apply-always flag and leaves any previous
                // InputYUVRange value in place.
                if (value == VideoInputRangeEnum.InputRangePC)
                {
                    Save("InputYUVRangeApplyAlways", false);
                }
                else
                {
                    Save("InputYUVRangeApplyAlways", true);
                    // The enum's integer value is stored directly, so renumbering
                    // VideoInputRangeEnum changes what the driver reads.
                    Save("InputYUVRange", (int)_inputRangeValue);
                }
            }
        }

        /// <summary>
        /// Set/Get total color correction support.
        /// </summary>
        public bool TCCSupported
        {
            get
            {
                // Bit 128 marks total colour correction.
                return (_featureSupported & 128u) != 0;
            }

            set
            {
                if (value)
                {
                    _featureSupported |= 128u;
                }
                else
                {
                    _featureSupported &= ~128u;
                }

                Save("EnableTCC", value);
            }
        }

        /// <summary>
        /// Set/Get Sharpness support
        /// </summary>
        public bool SharpnessSupported
        {
            get
            {
                // Bit 64 marks sharpness.
                return (_featureSupported & 64u) != 0;
            }

            set
            {
                if (value)
                {
                    _featureSupported |= 64u;
                }
                else
                {
                    _featureSupported &= ~64u;
                }

                Save("SharpnessEnabledAlways", value);
            }
        }

        /// <summary>
        /// Set/Get skin tone enhancemnet support
        /// </summary>
        public bool STESupported
        {
            get
            {
                // Bit 256 marks skin tone enhancement.
                return (_featureSupported & 256u) != 0;
            }

            set
            {
                if (value)
                {
                    _featureSupported |= 256u;
                }
                else
                {
                    _featureSupported &= ~256u;
                }

                Save("EnableSTE", value);
            }
        }

        /// <summary>
        /// Set/Get noise reduction support
        /// </summary>
        public bool NoiseReductionSupported
        {
            get
            {
                // Bit 8 marks noise reduction.
                return (_featureSupported & 8u) != 0;
            }

            set
            {
                if (value)
                {
                    _featureSupported |= 8u;
                }
                else
                {
                    _featureSupported &= ~8u;
                }

                Save("NoiseReductionEnabledAlways", value);
            }
        }

        /// <summary>
        /// Set/Get contrast enhancement support
        /// </summary>
        public bool ACESupported
        {
            get
            {
                // Bit 512 marks adaptive contrast enhancement.
                return (_featureSupported & 512u) != 0;
            }

            set
            {
                if (value)
                {
                    _featureSupported |= 512u;
                }
                else
                {
                    _featureSupported &= ~512u;
                }

                Save("EnableACE", value);
            }
        }

        /// <summary>
        /// Set/Get flim mode detection support
        /// </summary>
        public bool FMDSupported
        {
            get
            {
                // Bit 4 marks film mode detection.
                return (_featureSupported & 4u) != 0;
            }

            set
            {
                if (value)
                {
                    _featureSupported |= 4u;
                }
                else
                {
                    _featureSupported &= ~4u;
                }

                Save("EnableFMD", value);
            }
        }

        /// <summary>
        /// Save color to registry.
        /// </summary>
        /// <param name="regKeyName">Registry key name</param>
        /// <param name="enable">Enabled status</param>
        private void Save(string regKeyName, bool enable)
        {
            // Booleans are stored as DWORD 1 or 0.
            RegistryService.WriteHKLM("MediaKeys", regKeyName, enable ? 1 : 0, RegistryValueKind.DWord, true);
        }

        /// <summary>
        /// Save value to registry.
        /// </summary>
        /// <param name="regKeyName">Registry key name</param>
        /// <param name="uRegVal">value</param>
        private void Save(string regKeyName, int uRegVal)
        {
            RegistryService.WriteHKLM("MediaKeys", regKeyName, uRegVal, RegistryValueKind.DWord, true);
        }
    }

    /// <summary>
    /// Interface to Video device.
    /// </summary>
    public class VideoInterface
    {
        /// <summary>
        /// Video color
        /// </summary>
        private static VideoColor _videoColor = new VideoColor();

        /// <summary>
        /// Supported video features by platforms.
        /// </summary>
        private static VideoFeatures _videoFeatures = new VideoFeatures();

        /// <summary>
        /// Get/Set standard color correction.
        /// </summary>
        public bool StandardColorCorrectionSupported
        {
            get
            {
                return _videoFeatures.ProcampSupported;
            }

            set
            {
                _videoFeatures.ProcampSupported = value;
            }
        }


        /// <summary>
        /// Get the brightness data values.
        /// </summary>
        public ColorSettings BrighnessData
        {
            get
            {
                return _videoColor.Brightness.GetData();
            }
        }

        /// <summary>
        /// Get the contrast data values.
        /// </summary>
        public ColorSettings ContrastData
        {
            get
            {
                return _videoColor.Contrast.GetData();
            }
        }

        /// <summary>
        /// Get the Hue data values.
        /// </summary>
        public ColorSettings HueData
        {
            get
            {
                return _videoColor.Hue.GetData();
            }
        }

        /// <summary>
        /// Get the Satruation data values.
        /// </summary>
        public ColorSettings SaturationData
        {
            get
            {
                return _videoColor.Saturation.GetData();
            }
        }

        /// <summary>
        /// Get/Set the saved Brightness from driver.
        /// </summary>
        public float Brightness
        {
            get
            {
                return _videoColor.Brightness.Get();
            }

            set
            {
                _videoColor.Brightness.Set(value);
            }
        }

        /// <summary>
        /// Get/Set the saved Contrast from driver.
        /// </summary>
        public float Contrast
        {
            get
            {
                return _videoColor.Contrast.Get();
            }

            set
            {
                _videoColor.Contrast.Set(value);
            }
        }

        /// <summary>
        /// Get/Set the saved Hue from driver.
        /// </summary>
        public float Hue
        {
            get
            {
                return _videoColor.Hue.Get();
            }

            set
            {
                _videoColor.Hue.Set(value);
            }
        }

        /// <summary>
        /// Get/Set the value saved for saturation from driver.
        /// </summary>
        public float Saturation
        {
            get
            {
                return _videoColor.Saturation.Get();
            }

            set
            {
                _videoColor.Saturation.Set(value);
            }
        }

        /// <summary>
        /// Get/ Set the video input range values.
        /// </summary>
        public VideoInputRangeEnum InputRangeValue
        {
            get
            {
                return _videoFeatures.InputRangeValue;
            }

            set
            {
                _videoFeatures.InputRangeValue = value;
            }
        }

        /// <summary>
        /// Get/Set to total color correction supported.
        /// </summary>
        public bool TotalColorCorrectionSupported
        {
            get
            {
                return _videoFeatures.TCCSupported;
            }

            set
            {
                _videoFeatures.TCCSupported = value;
            }
        }

        /// <summary>
        /// Get/Set the red color correction value.
        /// </summary>
        public float Red
        {
            get
            {
                return _videoColor.Red.Get();
            }

            set
            {
                _videoColor.Red.Set(value);
            }
        }

        /// <summary>
        /// Get/Set the Cyan color correction value.
        /// </summary>
        public float Cyan
        {
            get
            {
                return _videoColor.Cyan.Get();
            }

            set
            {
                _videoColor.Cyan.Set(value);
            }
        }

        /// <summary>
        /// Get/Set the Magenta color correction value.
        /// </summary>
        public float Magenta
        {
            get
            {
                return _videoColor.Magenta.Get();
            }

            set
            {
                _videoColor.Magenta.Set(value);
            }
        }

        /// <summary>
        /// Get/Set the Yellow color correction value.
        /// </summary>
        /// <returns>Value for given setting.</returns>
        public float Yellow
        {
            get
            {
                return _videoColor.Yellow.Get();
            }
            set
            {
                _videoColor.Yellow.Set(value);
            }
        }

        /// <summary>
        /// GeT/Set the blue color correction value.
        /// </summary>
        public float Blue
        {
            get
            {
                return _videoColor.Blue.Get();
            }

            set
            {
                _videoColor.Blue.Set(value);
            }
        }

        /// <summary>
        /// Get/Set the Green color correction value.
        /// </summary>
        public float Green
        {
            get
            {
                return _videoColor.Green.Get();
            }

            set
            {
                _videoColor.Green.Set(value);
            }
        }

        /// <summary>
        /// Get the red channel data.
        /// </summary>
        public ColorSettings RedData
        {
            get
            {
                return _videoColor.Red.GetData();
            }
        }

        /// <summary>
        /// Get the cyan channel data.
        /// </summary>
        public ColorSettings CyanData
        {
            get
            {
                return _videoColor.Cyan.GetData();
            }
        }

        /// <summary>
        /// Get the magenta channel data.
        /// </summary>
        public ColorSettings MagentaData
        {
            get
            {
                return _videoColor.Magenta.GetData();
            }
        }

        /// <summary>
        /// Get the yellow channel data.
        /// </summary>
        public ColorSettings YellowData
        {
            get
            {
                return _videoColor.Yellow.GetData();
            }
        }

        /// <summary>
        /// Get the blue channel data.
        /// </summary>
        public ColorSettings BlueData
        {
            get
            {
                return _videoColor.Blue.GetData();
            }
        }

        /// <summary>
        /// Get the green channel data.
        /// </summary>
        public ColorSettings GreenData
        {
            get
            {
                return _videoColor.Green.GetData();
            }
        }

        /// <summary>
        /// Get/Set the sharpnes supported by platforms.
        /// </summary>
        public bool SharpnessSupported
        {
            get
            {
                return _videoFeatures.SharpnessSupported;
            }

            set
            {
                _videoFeatures.SharpnessSupported = value;
            }
        }

        /// <summary>
        /// Get the Sharpnes default settings.
        /// </summary>
        public ColorSettings SharpnessData
        {
            get
            {
                return _videoColor.Sharpness.GetData();
            }
        }

        /// <summary>
        /// Get/Set the Sharpness.
        /// </summary>
        public float Sharpness
        {
            get
            {
                return _videoColor.Sharpness.Get();
            }

            set
            {
                _videoColor.Sharpness.Set(value);
            }
        }

        /// <summary>
        /// Get/Set the skin tone enhancement platform support.
        /// </summary>
        public bool SkinToneEnhancementSupported
        {
            get
            {
                return _videoFeatures.STESupported;
            }

            set
            {
                _videoFeatures.STESupported = value;
            }
        }

        /// <summary>
        /// Get/Set the skin tone enhancement values.
        /// </summary>
        public float SkinToneEnhancement
        {
            get
            {
                return _videoColor.SkinTone.Get();
            }

            set
            {
                _videoColor.SkinTone.Set(value);
            }
        }

        /// <summary>
        /// Get the skin tone enhancement default settings.
        /// </summary>
        public ColorSettings SkinToneEnhancementData
        {
            get
            {
                return _videoColor.SkinTone.GetData();
            }
        }

        /// <summary>
        /// Get/Set the noise reduction platform support access.
        /// </summary>
        public bool NoiseReductionSupported
        {
            get
            {
                return _videoFeatures.NoiseReductionSupported;
            }
            set
            {
                _videoFeatures.NoiseReductionSupported = value;
            }
        }

        /// <summary>
        /// Get/Set the noise reduction values.
        /// </summary>
        public float NoiseReduction
        {
            get
            {
                return _videoColor.NoiseReduction.Get();
            }

            set
            {
                _videoColor.NoiseReduction.Set(value);
            }
        }

        /// <summary>
        /// Get the noise reduction default settings.
        /// </summary>
        public ColorSettings NoiseReductionData
        {
            get
            {
                return _videoColor.NoiseReduction.GetData();
            }
        }

        /// <summary>
        /// Get/Set the contrast enhancement platform support.
        /// </summary>
        public bool ContrastEnhancementSupported
        {
            get
            {
                return _videoFeatures.ACESupported;
            }

            set
            {
                _videoFeatures.ACESupported = value;
            }
        }

        /// <summary>
        /// Get/Set the contrast enhancement values.
        /// </summary>
        public float ContrastEnhancement
        {
            get
            {
                return _videoColor.ContrastEnhancement.Get();
            }

            set
            {
                _videoColor.ContrastEnhancement.Set(value);
            }
        }

        /// <summary>
        /// Get the contrast enhancement default settings.
        /// </summary>
        public ColorSettings ContrastEnhancementData
        {
            get
            {
                return _videoColor.ContrastEnhancement.GetData();
            }
        }

        /// <summary>
        /// Get/Set the flim mode detection platform support.
        /// </summary>
        public bool FilmModeDetectionSupported
        {
            get
            {
                return _videoFeatures.FMDSupported;
            }

            set
            {
                _videoFeatures.FMDSupported = value;
            }
        }

        /// <summary>
        /// Set the SCC.
        /// </summary>
        /// <param name="setSCC">SCC to set</param>
        public void SetSCC(VideoStandardColorCorrectionPayload setSCC)
        {
            if (setSCC == null)
            {
                MLLogging.LoggingServices.Instance.WriteLine<VideoStandardColorCorrectionPayload>("SetSCC. Null", MLLogging.LogLevel.Error);
                throw new ArgumentNullException(nameof(setSCC));
            }

            // When disabled, the payload's colour values skip range checking.
            if (setSCC.bEnabled)
            {
                StandardColorCorrectionSupported = setSCC.bEnabled;
                Brightness = setSCC.Brightness;
                Contrast = setSCC.Contrast;
                Hue = setSCC.Hue;
                Saturation = setSCC.Saturation;
            }
            else
            {
                // Disabled payloads still have their colour values written below.
                StandardColorCorrectionSupported = false;
            }

            // These writes repeat the ones done by the setters, with the float-to-hex encoding
            // that ColorData uses for the same keys, but they are not range checked.
            RegistryService.WriteHKLM("MediaKeys", "ProcAmpApplyAlways", StandardColorCorrectionSupported, RegistryValueKind.DWord, true);
            RegistryService.WriteHKLM("MediaKeys", "ProcAmpBrightness", ((float)setSCC.Brightness).Float2Hex(), RegistryValueKind.DWord, true);
            RegistryService.WriteHKLM("MediaKeys", "ProcAmpContrast", ((float)setSCC.Contrast).Float2Hex(), RegistryValueKind.DWord, true);
            RegistryService.WriteHKLM("MediaKeys", "ProcAmpHue", ((float)setSCC.Hue).Float2Hex(), RegistryValueKind.DWord, true);
            RegistryService.WriteHKLM("MediaKeys", "ProcAmpSaturation", ((float)setSCC.Saturation).Float2Hex(), RegistryValueKind.DWord, true);
        }

        /// <summary>
        /// Split screen preview.
        /// </summary>
        /// <param name="bEnable">Split screen preview state</param>
        public void SplitScreenPreview(bool bEnable)
        {
            // Disabling writes 0 to both split-demo values; enabling writes the fixed pair 32 and
            // 1.
            uint demoPara = 0;
            uint demoPos = 0;
            if (bEnable)
            {
                demoPara = 32u;
                demoPos = 1;
            }
            RegistryService.WriteHKLM("MediaKeys", "SplitDemoPara", demoPara, RegistryValueKind.DWord, true);
            RegistryService.WriteHKLM("MediaKeys", "SplitDemoPos", demoPos, RegistryValueKind.DWord, true);
        }
    }
}
