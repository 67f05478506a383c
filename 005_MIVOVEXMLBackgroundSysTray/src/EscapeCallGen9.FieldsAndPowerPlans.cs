/*
 * Reads and changes the graphics driver's display power-saving settings through power-conservation
 * escapes, and reads and writes the graphics power-plan index of the active OS power scheme. Most
 * driver changes are a read-modify-write. SetPowerPlan records the target plan and power source in
 * _currentPlan and _currentPowerSrc. GetFeatureSettingsPowerCons then fetches the settings for
 * that pair and records the result in _featureSettingsGetStatus, and the setter edits one field or
 * feature bit of the same buffer and sends it back as a SET. GetSupportedFeatures and
 * GetEnabledFeatures query each plan for one power source and fill shared dictionaries keyed by
 * source and plan; the cached supportedFeatures flags are refreshed as a side effect of those
 * reads and of SetPowerPlan.
 */
using ML.CommonLibrary;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Power;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MIVOVEX.ML.BackgroundSysTray
{   
    public partial class EscapeCallGen9 : EscapeCall
    {
        #region Variable
        // 2.2 Query Escape Version 
        private CUI_ESC_GET_VERSION_ARGS m_escapeVersion = new CUI_ESC_GET_VERSION_ARGS
        {
            EscapeVersion = 0xFFFF,
            FileVersion = 1
        };
        /// <summary>
        /// Intended to match the older display control panel escape's COM_NO_ERROR
        /// value of 00000001 where older driver A0-A3 map unhandled escapes to status
        /// success while newer escapes architecture provide a value for non handled
        /// escapes of 0x80000000 or CUI_ESC_STATUS_SUCCESS.
        /// </summary>
        private readonly uint COM_NO_ERROR = 0x00000001;
        // The following 2 dimensional array contains the coefficients for RGB to YUV conversion using the ITU-R BT.709, HDTV standard
        private float[,] RGB_To_YUV_709 = new float[3, 3]
        {
            { 0.2126f,  0.7152f,  0.0722f },
            { -0.1146f, -0.3854f, 0.5f    },
            { 0.5f,     -0.4542f, -0.0458f}
        };
        // The following 2 dimensional array contains the coefficients for YUV to RGB conversion using ITU-R BT.709, HDTV standard
        private float[,] YUV_To_RGB_709 = new float[3, 3]
        {
            { 1f,   0.0f,    1.5748f},
            { 1f,   -0.1873f, -0.4681f},
            { 1f,   1.8556f,  0.0f   }
        };
        // The following 2 dimensional array contains the coefficients for YUV to RGB conversion using ITU-R BT.601
        private float[,] YUV_To_RGB_601 = new float[3, 3]
        {
            { 1f,        0.0f,       1.402f},
            { 1f,       -0.3441f,    -0.7141f},
            { 1f,        1.772f,     0.0f}
        };

        // This 2-dimensional array contains the constants required for conversion of sRGB to CIEXYZ
        private float[,] XYZ_709SOURCEGAMUT = new float[,]
        {
            { 0.4124f, 0.3576f, 0.1805f},
            { 0.2126f, 0.7152f, 0.0722f},
            { 0.0193f, 0.1192f, 0.9502f}
        };
        #region Lace 
       
        //Unique Guid used for CUI_ESC_HDMI_PARAMATERS
        private Guid CUI_ESC_HDMI_PARAMETERS_GUID = new Guid("6FD3BE0E-80F9-4206-86B7-3714FA439634");

        /// <summary>
        /// GUID for an AVI Infowframe. 
        /// {DFCB113B-E54F-49a2-B5E3-78D0C6B4F4CB}
        /// </summary>
        private Guid CUI_ESC_AVI_INFOFRAME_GUID = new Guid("DFCB113B-E54F-49A2-B5E3-78D0C6B4F4CB");

        /// <summary>
        /// Parameter to display the GET_CONNECTOR info for the target display 
        /// </summary>
        private Guid CUI_ESC_INTEL_GETCONNECTOR_INFO_GUID = new Guid("E79CF31D-8E4D-4a91-BD49-CCCDD76693F7");

        /// <summary>
        /// Keeps the low 16 bits of a packed AVI infoframe value; for a raw 0x00020005, value &amp;
        /// 0x0000FFFF gives 0x0005.
        /// </summary>
        private uint CUI_ESC_AVIFRAMEINFO_CURRENT_VALUE_MASK = 0x0000FFFF;
        /// <summary>
        /// Keeps bits 16 and 17 of the same packed value; for 0x00020005 the AND gives 0x00020000,
        /// so these bits are read apart from the current value held in the low half.
        /// </summary>
        private uint CUI_ESC_AVIFRAME_INFO_PAR_SUPPORTED_VALUES = 0x00030000;

        #endregion //LACE SUPPORT 
        /// <summary>
        /// Rebuilt by GetEnabledFeatures on every call and returned by reference, so a caller
        /// holding an earlier result sees its contents cleared and refilled; keys pair the power
        /// source with the plan.
        /// </summary>
        Dictionary<Tuple<PowerCharge, PowerPlanTypes>, Power_Features> _enabledFeatures = new Dictionary<Tuple<PowerCharge, PowerPlanTypes>, Power_Features>();

        /// <summary>
        /// Same lifetime as _enabledFeatures but filled by GetSupportedFeatures; it is a different
        /// field from supportedFeatures, the parsed PowerFeatures flags that the driver reads and
        /// SetPowerPlan overwrite.
        /// </summary>
        Dictionary<Tuple<PowerCharge, PowerPlanTypes>, Power_Features> _supportedFeatures = new Dictionary<Tuple<PowerCharge, PowerPlanTypes>, Power_Features>();

        /// <summary>
        /// Plan that GetFeatureSettingsPowerCons asks the driver about; set by SetPowerPlan and
        /// stays at best power savings until SetPowerPlan first runs.
        /// </summary>
        PWRCONS_USER_POWER_PLAN _currentPlan = PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_BEST_POWER_SAVINGS;
        /// <summary>
        /// Power source for the same request; starts as DC, so a setter run before any SetPowerPlan
        /// targets the battery settings.
        /// </summary>
        PWRCONS_PWR_SRC _currentPowerSrc = PWRCONS_PWR_SRC.PWRCONS_PWR_DC;

        /// <summary>
        /// Result of the last feature-settings GET made by GetFeatureSettingsPowerCons.
        /// </summary>
        NativeMethods.NTStatus _featureSettingsGetStatus = NativeMethods.NTStatus.Unsuccessful;

        #endregion //Variable

        #region PowerFeatures

        /// <summary>
        /// Asks the driver for one plan's feature settings on one power source and returns either
        /// the enabled or the supported set. Both bitmasks arrive in one GET; returnEnabledFeatures
        /// only picks which one is converted and whether EPSM comes from IsEPSMEnabled or
        /// IsEPSMSupported. On a failed escape or an exception the freshly constructed
        /// Power_Features is returned as is, so callers cannot tell failure from a plan with
        /// nothing set.
        /// </summary>
        private Power_Features GetFeaturesFromDriver(PowerCharge powerSrc, PWRCONS_USER_POWER_PLAN planType, bool returnEnabledFeatures)
        {
            Power_Features features = new Power_Features();
            // This local shadows the supportedFeatures field, which is why the field is written
            // through this. below; it holds the raw supported mask first and the enabled mask
            // later.
            int supportedFeatures = 0;
            NativeMethods.NTStatus status = NativeMethods.NTStatus.Unsuccessful;
            try
            {
                PWRCONS_OP_FEATURE_SETTINGS_PARAM param = new PWRCONS_OP_FEATURE_SETTINGS_PARAM();
                COM_ESC_POWER_CONSERVATION_ARGS outBuff = new COM_ESC_POWER_CONSERVATION_ARGS
                {
                    OldVersion = 0x00,
                    OpType = PWRCONS_OPERATION_TYPE.PWRCONS_OPTYPE_GET,
                    Operation = PWRCONS_OPERATION.PWRCONS_OP_FEATURE_SETTINGS,                    
                    PwrSrcType = PWR_SRC_FLAG.PWR_AC,
                };
                // AC is the default for both the outer flag and the inner parameter; the DC branch
                // changes both so the two agree.
                outBuff.OpParameters.FeatureSettingsParam.PwrSrcType = PWRCONS_PWR_SRC.PWRCONS_PWR_AC;
                if (powerSrc == PowerCharge.DC)
                {
                    outBuff.PwrSrcType = PWR_SRC_FLAG.PWR_DC;
                    outBuff.OpParameters.FeatureSettingsParam.PwrSrcType = PWRCONS_PWR_SRC.PWRCONS_PWR_DC;
                }
                outBuff.OpParameters.FeatureSettingsParam.PowerPlan = planType;
                // The escape fills outBuff in place, so every value read below comes from the
                // driver's reply.
                status = GetPowerConservationData(ref outBuff);
                if (status == NativeMethods.NTStatus.Success)
                {
                    param = outBuff.OpParameters.FeatureSettingsParam;
                    supportedFeatures = param.Policy.Supported.PowerFeatures;
                    // Each successful read overwrites the cached supportedFeatures flags, so after
                    // several calls they hold the last plan queried.
                    this.supportedFeatures = ParsePowerFeatures(supportedFeatures);
                    // DPS counts as supported only when the driver also reports static DRRS
                    // support, whatever the bitmask says.
                    if (!outBuff.OpParameters.FeatureSettingsParam.DpsParams.IsSupportForStaticDRRS)
                    {
                        this.supportedFeatures.DPS = false;
                    }
                    supportedFeatures = param.Policy.Enabled.PowerFeatures;
                    PowerFeatures fea = ParsePowerFeatures(supportedFeatures);                    
                    if (returnEnabledFeatures)
                    {
                        features = ConvertPowerFeaturesStructure(fea);
                        // Only a byte equal to 1 counts as enabled; 0 or any other value gives
                        // false.
                        features.EPSM = outBuff.OpParameters.FeatureSettingsParam.DpstParams.IsEPSMEnabled == 1 ? true : false;
                    }
                    else
                    {
                        features = ConvertPowerFeaturesStructure(this.supportedFeatures);
                        features.EPSM = outBuff.OpParameters.FeatureSettingsParam.DpstParams.IsEPSMSupported == 1 ? true : false;
                    }
                    // These are filled whichever set was chosen above, so a supported-features
                    // result also carries the current DPST level and DPS parameters.
                    features.DPSTLevel = (int)outBuff.OpParameters.FeatureSettingsParam.DpstParams.UserMaximumAggrLevel;
                    features.NumDPSTLevels = (int)outBuff.OpParameters.FeatureSettingsParam.DpstParams.NumOfAvailableAggrLevel;
                    features.DPSPARAMS = GetDPSParams(outBuff.OpParameters.FeatureSettingsParam.DpsParams);
                }
                else
                {
                    LoggingServices.Instance.WriteLine<EscapeCallGen9>("GetFeaturesFromDriver. Driver Escape Failed.", LogLevel.Error);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("GetFeaturesFromDriver" + ex.Message + ex.InnerException, LogLevel.Error);
            }
            return features;
        }

        /// <summary>
        /// Copies the sixteen flags one by one from the parsed PowerFeatures into the
        /// Power_Features shape that callers return. EPSM, the DPST values and DPS parameters are
        /// not part of this copy; GetFeaturesFromDriver sets them afterwards. A flag added to
        /// either type must be added here too or it stays at its default.
        /// </summary>
        private Power_Features ConvertPowerFeaturesStructure(PowerFeatures features)
        {
            Power_Features fea = new Power_Features
            {
                ADT = features.ADT,
                CXSR = features.CXSR,
                DCC = features.DCC,
                DFPS = features.DFPS,
                DPS = features.DPS,
                DPST = features.DPST,
                FBC = features.FBC,
                GSV = features.GSV,
                IPS = features.IPS,
                LACE = features.LACE,
                PSR = features.PSR,
                PVQC = features.PVQC,
                Reserved = features.Reserved,
                RS = features.RS,
                SLPM = features.SLPM,
                SS = features.SS               
            };

            return fea;
        }

        /// <summary>
        /// Clears and refills _supportedFeatures for chargeType only; entries for the other power
        /// source do not survive, since the dictionary is cleared first.
        /// </summary>
        public override Dictionary<Tuple<PowerCharge, PowerPlanTypes>, Power_Features> GetSupportedFeatures(PowerCharge chargeType)
        {
           _supportedFeatures.Clear();                        

            try
            {
                // Outside connected standby each of the three driver plans is queried with its own
                // escape, mapping best savings to Maximum, better to Medium and disable to Modest.
                if (!GetConnectedStandbyStatus())
                {
                    Power_Features bestPowerSav = GetFeaturesFromDriver(chargeType, PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_BEST_POWER_SAVINGS, false);
                    Power_Features betterPowerSav = GetFeaturesFromDriver(chargeType, PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_BETTER_POWER_SAVINGS, false);
                    Power_Features disablePowerSav = GetFeaturesFromDriver(chargeType, PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_DISABLE_POWER_SAVINGS, false);
                    _supportedFeatures[new Tuple<PowerCharge, PowerPlanTypes>(chargeType, PowerPlanTypes.Maximum)] = bestPowerSav;

                    _supportedFeatures[new Tuple<PowerCharge, PowerPlanTypes>(chargeType, PowerPlanTypes.Medium)] = betterPowerSav;

                    _supportedFeatures[new Tuple<PowerCharge, PowerPlanTypes>(chargeType, PowerPlanTypes.Modest)] = disablePowerSav;
                }
                else 
                {
                    // In CS System we have single value for all power plan. Hence just setting one.
                    Power_Features powerFe = GetFeaturesFromDriver(chargeType, PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_BETTER_POWER_SAVINGS, false);
                    // In connected standby only the Medium key exists, so callers looking up
                    // Maximum or Modest must handle a missing key.
                    _supportedFeatures[new Tuple<PowerCharge, PowerPlanTypes>(chargeType, PowerPlanTypes.Medium)] = powerFe;
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("GetSupportedFeatures." + ex.Message + ex.InnerException, LogLevel.Error);
            }
            // If an exception stops the work part way through the three queries, the entries added
            // so far are still returned.
            return _supportedFeatures;
        }

        /// <summary>
        /// Same flow as GetSupportedFeatures but with returnEnabledFeatures true, filling
        /// _enabledFeatures; these reads still overwrite the cached supportedFeatures flags as a
        /// side effect.
        /// </summary>
        public override Dictionary<Tuple<PowerCharge, PowerPlanTypes>, Power_Features> GetEnabledFeatures(PowerCharge chargeType)
        {
         _enabledFeatures.Clear();
            try
            {
                if (!GetConnectedStandbyStatus())
                {
                    Power_Features bestPowerSav = GetFeaturesFromDriver(chargeType, PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_BEST_POWER_SAVINGS, true);
                    Power_Features betterPowerSav = GetFeaturesFromDriver(chargeType, PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_BETTER_POWER_SAVINGS, true);
                    Power_Features disablePowerSav = GetFeaturesFromDriver(chargeType, PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_DISABLE_POWER_SAVINGS, true);
                    _enabledFeatures[new Tuple<PowerCharge, PowerPlanTypes>(chargeType, PowerPlanTypes.Maximum)] = bestPowerSav;

                    _enabledFeatures[new Tuple<PowerCharge, PowerPlanTypes>(chargeType, PowerPlanTypes.Medium)] = betterPowerSav;

                    _enabledFeatures[new Tuple<PowerCharge, PowerPlanTypes>(chargeType, PowerPlanTypes.Modest)] = disablePowerSav;
                }
                else
                {
                    // In CS System we have single value for all power plan. Hence just setting one.
                    Power_Features powerFe = GetFeaturesFromDriver(chargeType, PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_BETTER_POWER_SAVINGS, true);
                    _enabledFeatures[new Tuple<PowerCharge, PowerPlanTypes>(chargeType, PowerPlanTypes.Medium)] = powerFe;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("GetEnabledFeatures." + ex.Message + ex.InnerException, LogLevel.Error);
            }
            return _enabledFeatures;
        }

        /// <summary>
        /// Turns one feature bit on or off for the plan and source last chosen by SetPowerPlan. The
        /// current settings are fetched, the enabled mask is rebuilt with only the named feature
        /// changed, and the whole buffer goes back as a SET, so plan, source and DPST values are
        /// resent as they were read.
        /// </summary>
        private NativeMethods.NTStatus SetPowerFeatureSettings(PowerFeatures powerFeatures, bool turnOn, PowerFeatureTypes powerFeatureTypes)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.Success;
            try
            {                
                COM_ESC_POWER_CONSERVATION_ARGS inBuff = new COM_ESC_POWER_CONSERVATION_ARGS();
                inBuff = GetFeatureSettingsPowerCons();                
                // _featureSettingsGetStatus must be read right after GetFeatureSettingsPowerCons,
                // since that call resets and sets it; on failure the GET status is returned and
                // nothing is sent.
                if (_featureSettingsGetStatus != NativeMethods.NTStatus.Success)
                {
                    LoggingServices.Instance.WriteLine<EscapeCallGen9>("SetPowerFeatureSettings. Driver Escape Failed.", LogLevel.Error);
                    return _featureSettingsGetStatus;
                }
                // The incoming powerFeatures value is replaced by the driver's current enabled
                // bits, so the caller's other flags do not reach the driver; only the feature
                // named by powerFeatureTypes follows turnOn.
                powerFeatures = ParsePowerFeatures((int)inBuff.OpParameters.FeatureSettingsParam.Policy.Enabled.PowerFeatures);                               
                inBuff.OpParameters.FeatureSettingsParam.Policy.Enabled.PowerFeatures = SetBitPowerFeatures(powerFeatures, turnOn, powerFeatureTypes);
                // Switching OpType on the same buffer turns the fetched GET reply into the SET
                // request.
                inBuff.OpType = PWRCONS_OPERATION_TYPE.PWRCONS_OPTYPE_SET;
                status = SetPowerConservationData(ref inBuff);
                if (status != NativeMethods.NTStatus.Success)
                { 
                    LoggingServices.Instance.WriteLine<EscapeCallGen9>("SetPowerFeatureSettings. Driver Escape Failed.", LogLevel.Error);
                }
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("SetPowerFeatureSettings " + ex.Message + ex.InnerException, LogLevel.Error);
            }
            return status;
        }

        /// <summary>
        /// Answers from the cached supportedFeatures flags, so it is only as current as the last
        /// driver read or SetPowerPlan call.
        /// </summary>
        public bool LACESupported()
        {            
            return supportedFeatures.LACE;
        }

        public void SetDisplayLace(uint LaceValue, bool bEnable)
        {
            if (LACESupported())
            {
                PowerFeatures Features = new PowerFeatures();
                Features.LACE = false;
                if (bEnable)
                    Features.LACE = true;
            }
        }
        #endregion //PowerFeatures

        #region GenericPowerConservationCalls

        /// <summary>
        /// Reads the feature settings for _currentPlan and _currentPowerSrc and records the escape
        /// result in _featureSettingsGetStatus. The buffer is returned even when the GET fails or
        /// throws, so callers must check that field before using the buffer.
        /// </summary>
        private EscapeCallGen9.COM_ESC_POWER_CONSERVATION_ARGS GetFeatureSettingsPowerCons()
        {
            COM_ESC_POWER_CONSERVATION_ARGS inBuff = new COM_ESC_POWER_CONSERVATION_ARGS();
            PWRCONS_OP_FEATURE_SETTINGS_PARAM param = new PWRCONS_OP_FEATURE_SETTINGS_PARAM();
            // Reset before the request so a thrown exception leaves the status at Unsuccessful
            // rather than at an earlier call's Success.
            _featureSettingsGetStatus = NativeMethods.NTStatus.Unsuccessful;
            try
            {
                inBuff.OldVersion = 0x00;
                inBuff.OpParameters.FeatureSettingsParam.PwrSrcType = _currentPowerSrc;
                inBuff.OpType = PWRCONS_OPERATION_TYPE.PWRCONS_OPTYPE_GET;
                inBuff.Operation = PWRCONS_OPERATION.PWRCONS_OP_FEATURE_SETTINGS;
                inBuff.PwrSrcType = PWR_SRC_FLAG.PWR_AC;
                // The outer flag mirrors the inner source: DC only when _currentPowerSrc is DC, AC
                // for any other value.
                if (_currentPowerSrc == PWRCONS_PWR_SRC.PWRCONS_PWR_DC)
                {
                    inBuff.PwrSrcType = PWR_SRC_FLAG.PWR_DC;
                }


                param.PwrSrcType = _currentPowerSrc;
                param.PowerPlan = _currentPlan;

                inBuff.OpParameters.FeatureSettingsParam.PowerPlan = _currentPlan;

                // The GET status is recorded so that callers skip the SET when it fails.
                NativeMethods.NTStatus status = GetPowerConservationData(ref inBuff);
                _featureSettingsGetStatus = status;
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("GetFeatureSettingsPowerCons " + ex.Message + ex.InnerException, LogLevel.Error);
            }
            return inBuff;
        }

        /// <summary>
        /// Same request shape as GetFeatureSettingsPowerCons but for the power-plan-settings
        /// operation. No status is recorded for this GET, so the returned buffer gives no sign of
        /// whether the driver filled it.
        /// </summary>
        private EscapeCallGen9.COM_ESC_POWER_CONSERVATION_ARGS GetPowerPlanSettingsPowerCons()
        {
            COM_ESC_POWER_CONSERVATION_ARGS inBuff = new COM_ESC_POWER_CONSERVATION_ARGS();

            try
            {
                inBuff.OldVersion = 0x00;
                inBuff.OpParameters.FeatureSettingsParam.PwrSrcType = _currentPowerSrc;
                inBuff.OpType = PWRCONS_OPERATION_TYPE.PWRCONS_OPTYPE_GET;
                inBuff.Operation = PWRCONS_OPERATION.PWRCONS_OP_POWER_PLAN_SETTINGS;
                inBuff.PwrSrcType = PWR_SRC_FLAG.PWR_AC;
                if (_currentPowerSrc == PWRCONS_PWR_SRC.PWRCONS_PWR_DC)
                {
                    inBuff.PwrSrcType = PWR_SRC_FLAG.PWR_DC;
                }

                NativeMethods.NTStatus status = GetPowerConservationData(ref inBuff);

            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("GetFeatureSettingsPowerCons " + ex.Message + ex.InnerException, LogLevel.Error);
            }
            return inBuff;
        }
        #endregion

        #region PowerPlan

        /// <summary>
        /// Sets the driver's maximum DPST aggressiveness level for a plan and source. SetPowerPlan
        /// runs first so the GET and SET below target that pair; it does its own GET as well, so
        /// two reads come before the write.
        /// </summary>
        public override NativeMethods.NTStatus SetDPSTLevel(int level, PowerPlanTypes powerPlan, PowerCharge chargeType)
        {
            SetPowerPlan(powerPlan, chargeType);
            NativeMethods.NTStatus status = NativeMethods.NTStatus.Unsuccessful;            
            try
            {
                COM_ESC_POWER_CONSERVATION_ARGS inBuff = new COM_ESC_POWER_CONSERVATION_ARGS();
                inBuff = GetFeatureSettingsPowerCons();
                if (_featureSettingsGetStatus != NativeMethods.NTStatus.Success)
                {
                    return _featureSettingsGetStatus;
                }
                // The int is cast to uint; in the default unchecked context -1 becomes 4294967295.
                inBuff.OpParameters.FeatureSettingsParam.DpstParams.UserMaximumAggrLevel = (uint)level;
                inBuff.OpType = PWRCONS_OPERATION_TYPE.PWRCONS_OPTYPE_SET;                
                status = SetPowerConservationData(ref inBuff);
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("SetDPSTLevel " + ex.Message + ex.InnerException, LogLevel.Error);
            }
            return status;
        }

        /// <summary>
        /// Same read-modify-write as SetDPSTLevel, setting the EPSM byte to 1 or 0; here
        /// SetPowerPlan runs inside the try, so its exceptions are logged.
        /// </summary>
        public override NativeMethods.NTStatus SetEPSM(bool enable, PowerPlanTypes powerPlan, PowerCharge chargeType)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.Unsuccessful;            
            try
            {                
                SetPowerPlan(powerPlan, chargeType);
                COM_ESC_POWER_CONSERVATION_ARGS inBuff = new COM_ESC_POWER_CONSERVATION_ARGS();
                inBuff = GetFeatureSettingsPowerCons();
                if (_featureSettingsGetStatus != NativeMethods.NTStatus.Success)
                {
                    return _featureSettingsGetStatus;
                }
                inBuff.OpParameters.FeatureSettingsParam.DpstParams.IsEPSMEnabled = enable ? (byte)0x01 : (byte)0x00;
                inBuff.OpType = PWRCONS_OPERATION_TYPE.PWRCONS_OPTYPE_SET;
                status = SetPowerConservationData(ref inBuff);
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("SetEPSM " + ex.Message + ex.InnerException, LogLevel.Error);
            }
            return status;
        }
        #endregion //PowerPlan
        /// <summary>
        /// Leaves powerConsData untouched and always reports NotImplemented; SetPowerData below
        /// does the same.
        /// </summary>
        public override NativeMethods.NTStatus GetPowerData(ref PowerConservation powerConsData)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.NotImplemented;

            return status;
        }
        public override NativeMethods.NTStatus SetPowerData(ref PowerConservation powerConsData)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.NotImplemented;
            return status;
        }

        /// <summary>
        /// Toggles the PSR bit through SetPowerFeatureSettings after selecting the plan and source.
        /// The assignment to supportedFeatures.PSR changes the cached flags, but the SET mask is
        /// rebuilt from the driver's current bits. If an exception reaches the catch here,
        /// NotImplemented is returned.
        /// </summary>
        public override NativeMethods.NTStatus SetPanelSelfRefresh(bool enable, PowerPlanTypes powerPlan, PowerCharge chargeType)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.NotImplemented;
            try
            {
                SetPowerPlan(powerPlan, chargeType);
                supportedFeatures.PSR = enable;
                status = SetPowerFeatureSettings(supportedFeatures, enable, PowerFeatureTypes.PSR);
            }
            catch(Exception ex)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("SetPanelSelfRefresh " + ex.Message + ex.InnerException, LogLevel.Error);
            }
            return status;
        }
        /// <summary>
        /// Toggles the DFPS bit without calling SetPowerPlan: the GET sets only the outer source
        /// flag to DC and leaves the inner plan and source at their defaults, so it does not follow
        /// _currentPlan or _currentPowerSrc.
        /// </summary>
        public override NativeMethods.NTStatus SetEBLG(bool enable)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.NotImplemented;
            try
            {
                COM_ESC_POWER_CONSERVATION_ARGS inBuff = new COM_ESC_POWER_CONSERVATION_ARGS
                {
                    OldVersion = 0x00,
                    Operation = PWRCONS_OPERATION.PWRCONS_OP_FEATURE_SETTINGS,
                    OpType = PWRCONS_OPERATION_TYPE.PWRCONS_OPTYPE_GET,
                    PwrSrcType = PWR_SRC_FLAG.PWR_DC
                };
                // The SET below runs only when the GET succeeds.
                status = GetPowerConservationData(ref inBuff);
                if (status != NativeMethods.NTStatus.Success)
                {
                    LoggingServices.Instance.WriteLine<EscapeCallGen9>("SetEBLG. Driver Escape Failed.", LogLevel.Error);
                    return status;
                }
                PowerFeatures features = ParsePowerFeatures((int)inBuff.OpParameters.FeatureSettingsParam.Policy.Enabled.PowerFeatures);
                // The parsed flag and the SetBitPowerFeatures arguments both carry enable, so the
                // rebuilt mask differs from the read one only in DFPS.
                features.DFPS = enable;
                inBuff.OpParameters.FeatureSettingsParam.Policy.Enabled.PowerFeatures = SetBitPowerFeatures(features, enable, PowerFeatureTypes.DFPS);
                inBuff.OpType = PWRCONS_OPERATION_TYPE.PWRCONS_OPTYPE_SET;
                status = SetPowerConservationData(ref inBuff);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("SetEBLG " + ex.Message + ex.InnerException, LogLevel.Error);
            }
            return status;
        }
        /// <summary>
        /// Same flow as SetPanelSelfRefresh for the DPST bit, except that an exception caught here
        /// returns Unsuccessful instead of NotImplemented.
        /// </summary>
        public override NativeMethods.NTStatus SetDPST(bool enable, PowerPlanTypes powerPlan, PowerCharge chargeType)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.Unsuccessful;
            try
            {
                SetPowerPlan(powerPlan, chargeType);
                supportedFeatures.DPST = (enable);
                status = SetPowerFeatureSettings(supportedFeatures, enable, PowerFeatureTypes.DPST);
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("SetDPST " + ex.Message + ex.InnerException, LogLevel.Error);
            }
            return status;
        }

        #region SetEscape
        /// <summary>
        /// Writes the graphics power-plan index into the active OS power scheme for AC or DC, not
        /// into the driver. The index is the enum value of the opposite plan: Maximum stores
        /// (uint)Modest, Modest stores (uint)Maximum and anything else stores (uint)Medium.
        /// GetActivePlan decodes 0 as Maximum, 1 as Medium and 2 as Modest, so the two agree only
        /// while Modest, Medium and Maximum are 0, 1 and 2.
        /// </summary>
        public override NativeMethods.NTStatus SetActivePowerPlan(PowerPlanTypes powerPlan, PowerCharge chargeType)
        {
            Guid GUID_ACTIVE_SCHEME;
            GUID_ACTIVE_SCHEME = GetActiveGuid();
            uint value = (uint)PowerPlanTypes.Medium; //1
            if (powerPlan == PowerPlanTypes.Maximum)
            {
                value = (uint)PowerPlanTypes.Modest; //0 Modes OS power plan best power 
            }
            else if (powerPlan == PowerPlanTypes.Modest)
            {
                value = (uint)PowerPlanTypes.Maximum; //2 OS max power saving
            }
            uint ret = 0;
            if (chargeType == PowerCharge.AC)
            {
                ret = NativeMethods.PowerWriteACValueIndex(IntPtr.Zero, ref GUID_ACTIVE_SCHEME, ref GUID_SUBGROUP_GFX_SETTINGS, ref GUID_POWERPLAN, value);
            }
            else
            {
                ret = NativeMethods.PowerWriteDCValueIndex(IntPtr.Zero, ref GUID_ACTIVE_SCHEME, ref GUID_SUBGROUP_GFX_SETTINGS, ref GUID_POWERPLAN, value);
            }
            // The power write functions return 0 (ERROR_SUCCESS) on success; every other Win32
            // error code becomes Unsuccessful.
            if (ret == 0)
            {
                return NativeMethods.NTStatus.Success;
            }
            return NativeMethods.NTStatus.Unsuccessful;
        }

        /// <summary>
        /// Records the target plan and power source for later GET and SET requests, then refreshes
        /// the cached supportedFeatures flags. A value outside the handled cases leaves the
        /// previous plan or source in place. The returned status is Success unless the mapping
        /// throws; it does not reflect the GET.
        /// </summary>
        public NativeMethods.NTStatus SetPowerPlan(PowerPlanTypes powerPlan, PowerCharge chargeType)
        {
            NativeMethods.NTStatus status = NativeMethods.NTStatus.Success;
            try
            {
                switch (powerPlan)
                {
                    case PowerPlanTypes.Modest:
                        _currentPlan = PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_DISABLE_POWER_SAVINGS;
                        break;
                    case PowerPlanTypes.Medium:
                        _currentPlan = PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_BETTER_POWER_SAVINGS;
                        break;
                    case PowerPlanTypes.Maximum:
                        _currentPlan = PWRCONS_USER_POWER_PLAN.PWRCONS_PLAN_BEST_POWER_SAVINGS;
                        break;
                }

                switch (chargeType)
                {
                    case PowerCharge.DC:
                        _currentPowerSrc = PWRCONS_PWR_SRC.PWRCONS_PWR_DC;
                        break;
                    case PowerCharge.AC:
                        _currentPowerSrc = PWRCONS_PWR_SRC.PWRCONS_PWR_AC;
                        break;
                }
            }
            catch(Exception ex)
            {
                status = NativeMethods.NTStatus.NotImplemented;
                LoggingServices.Instance.WriteLine<EscapeCallGen9>("SetPowerPlan " + ex.Message + ex.InnerException, LogLevel.Error);
            }
            // This GET runs even after an exception above; the cached supportedFeatures flags are
            // then taken from the Enabled mask, not the Supported one, of whatever the buffer
            // holds.
            COM_ESC_POWER_CONSERVATION_ARGS inBuff = new COM_ESC_POWER_CONSERVATION_ARGS();
            inBuff = GetFeatureSettingsPowerCons();
            supportedFeatures = ParsePowerFeatures((int)inBuff.OpParameters.FeatureSettingsParam.Policy.Enabled.PowerFeatures);
            return status;
        }
#endregion

        /// <summary>
        /// Reads the graphics power-plan index of the active OS scheme for the given source. value
        /// starts at 0, which maps to Maximum; any index other than 0, 1 or 2 falls back to Medium.
        /// </summary>
        public override PowerPlanTypes GetActivePlan(PowerCharge chargeType)
        {
            Guid GUID_ACTIVE_SCHEME;
            GUID_ACTIVE_SCHEME = GetActiveGuid();
            uint value = 0;
            if (chargeType == PowerCharge.DC)
            {
                NativeMethods.PowerReadDCValueIndex(IntPtr.Zero, ref GUID_ACTIVE_SCHEME, ref GUID_SUBGROUP_GFX_SETTINGS, ref GUID_POWERPLAN, ref value);

            }
            else
            {
                NativeMethods.PowerReadACValueIndex(IntPtr.Zero, ref GUID_ACTIVE_SCHEME, ref GUID_SUBGROUP_GFX_SETTINGS, ref GUID_POWERPLAN, ref value);
            }

            switch (value)
            {
                case 0:
                    return PowerPlanTypes.Maximum;
                case 1:
                    return PowerPlanTypes.Medium;
                case 2:
                    return PowerPlanTypes.Modest;
                default:
                    return PowerPlanTypes.Medium;
            }
        }


        /// <summary>
        /// Queries the pixel scaling mode on target adapter and target display for 
        /// which the Original Source mode is requested.
        /// </summary>
        /// <param name="pixelScalingData">Pixel scaling data to fill.</param>
        /// <returns>NativeMethods.NTStatus</returns>
        public override NativeMethods.NTStatus GetPixelScaling(ref PixelScalingData pixelScalingData)
        {
            // A null argument is logged and returns CommandFailed; otherwise the data is marked
            // unsupported with no scaling mode and NotSupported is returned, so callers can tell a
            // bad argument from a missing feature.
            if (pixelScalingData == null)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetPixelScaling: pixel scaling data is Null", LogLevel.Error);
                return NativeMethods.NTStatus.CommandFailed;
            }
            
            pixelScalingData.Supported = false;
            pixelScalingData.ScalingMode = PixelScalingMode.None;
            return NativeMethods.NTStatus.NotSupported;
        }

        /// <summary>
        /// Sets the pixel scaling mode on target adapter and target display for 
        /// which the Original Source mode is requested.
        /// </summary>
        /// <param name="pixelScalingData">Pixel scaling data to set.</param>
        /// <param name="bModeSetRequired">Whether a mode set is required afterwards.</param>
        /// <returns>
        /// NativeMethods.NTStatus
        /// </returns>
        public override NativeMethods.NTStatus SetPixelScaling(PixelScalingData pixelScalingData, ref bool bModeSetRequired)
        {
            // The flag is cleared first so callers never start a mode set; the call always returns
            // NotSupported.
            bModeSetRequired = false;
            return NativeMethods.NTStatus.NotSupported;
        }

    }
}
