/*
 * Declares, as abstract members, the display-driver operations the tray uses, and hands out one
 * shared implementation of them. GetEscapeInterface creates that implementation lazily under a
 * lock and runs DetectHardware on it once. It keeps the instance even when detection fails and
 * only logs the status. The D3D global settings are read and written through the abstract registry
 * binary calls, as the marshalled bytes of D3DGlobalSettings. Both directions use the same value
 * name, location and size.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MIVOVEX.ML.BackgroundSysTray.Display;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Power;

namespace MIVOVEX.ML.BackgroundSysTray
{
    /// <summary>
    /// The display driver's escape interface. GetEscapeInterface hands out the one instance, for the
    /// hardware generation the tray drives.
    /// </summary>
    public abstract class EscapeCall
    {
        /// <summary>
        /// Registry value, in the driver's 3D location, that holds the D3D global settings.
        /// </summary>
        private const string D3DGlobalSettingsValueName = "GlobalSettings";
        /// <summary>
        /// Guards creation of the shared instance so that concurrent first callers build only one.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// Null until the first GetEscapeInterface call; nothing in this class resets it
        /// afterwards.
        /// </summary>
        private static EscapeCall _escapeInterface;

        public static EscapeCall GetEscapeInterface()
        {
            // The check and the creation both run under the lock. Every call after the first only
            // takes the lock and returns the stored object.
            lock (_lock)
            {
                if (_escapeInterface == null)
                {
                    // EscapeCallGen9 is the only implementation created here, whatever hardware is
                    // present.
                    EscapeCall escapeInterface = new EscapeCallGen9();
                    NativeMethods.NTStatus status = escapeInterface.DetectHardware();
                    if (status != NativeMethods.NTStatus.Success)
                    {
                        LoggingServices.Instance.WriteLine<EscapeCall>("GetEscapeInterface. DetectHardware failed: " + status.ToString(), LogLevel.Error);
                    }
                    // Stored even when DetectHardware failed, so detection is not retried and
                    // every later call gets this same instance.
                    _escapeInterface = escapeInterface;
                }
                return _escapeInterface;
            }
        }

        /// <summary>
        /// Reads the D3D global settings the driver keeps; false when it holds none.
        /// </summary>
        public bool GetD3DGlobalSettings(ref D3DGlobalSettings globalSettings)
        {
            // Size tells the driver how many bytes to return: the marshalled size of
            // D3DGlobalSettings with Pack = 1, where each bool field takes 4 bytes.
            MIVOVEXRegAccess regAccess = new MIVOVEXRegAccess
            {
                ValueName = D3DGlobalSettingsValueName,
                Location = MIVOVEXRegLocation.CUI_ESC_D3D,
                Size = (uint)Marshal.SizeOf(typeof(D3DGlobalSettings))
            };
            byte[] value = null;
            // Either a failing status or a null buffer gives false. In both cases globalSettings
            // keeps the value the caller passed in.
            if (GetRegistryBinary(regAccess, ref value) != NativeMethods.NTStatus.Success || value == null)
            {
                return false;
            }
            // GetStructure reads from the start of value, so value must hold at least Size bytes;
            // extra bytes are ignored.
            globalSettings = DriverInterface<D3DGlobalSettings>.GetStructure(value);
            return true;
        }

        /// <summary>
        /// Writes under the same name, location and size that GetD3DGlobalSettings reads, and
        /// returns the status of SetRegistryBinary unchanged.
        /// </summary>
        public NativeMethods.NTStatus SetD3DGlobalSettings(D3DGlobalSettings globalSettings)
        {
            MIVOVEXRegAccess regAccess = new MIVOVEXRegAccess
            {
                ValueName = D3DGlobalSettingsValueName,
                Location = MIVOVEXRegLocation.CUI_ESC_D3D,
                Size = (uint)Marshal.SizeOf(typeof(D3DGlobalSettings))
            };
            // GetByteArray yields exactly Size bytes, because both use Marshal.SizeOf of the same
            // struct.
            return SetRegistryBinary(regAccess, DriverInterface<D3DGlobalSettings>.GetByteArray(globalSettings));
        }

        /// <summary>
        /// Called once by GetEscapeInterface before the instance is shared; there its status is
        /// only logged.
        /// </summary>
        public abstract NativeMethods.NTStatus DetectHardware();
        public abstract NativeMethods.NTStatus GetSystemInformation(ref MIVOVEXSystemInformation mivovexSystemInfo);
        public abstract NativeMethods.NTStatus GetRegistryDWORD(MIVOVEXRegAccess regDword, ref uint retValue);
        public abstract NativeMethods.NTStatus GetRegistryBinary(MIVOVEXRegAccess regBinary, ref byte[] retValue);
        public abstract NativeMethods.NTStatus SetRegistryDWORD(MIVOVEXRegAccess regDword, uint value);
        public abstract NativeMethods.NTStatus SetRegistryBinary(MIVOVEXRegAccess regBinary, byte[] value);
        public abstract NativeMethods.NTStatus GetEDID(int displayID, uint blockNum, ref byte[] edid);
        public abstract NativeMethods.NTStatus DetectDisplays(ref uint numDevice);
        public abstract NativeMethods.NTStatus QueryModeTable(ref DriverModeTable driverModeTable);

        public abstract NativeMethods.NTStatus SetCollageStatus(bool bEnable);
        public abstract bool IsCollageSupported();
        public abstract NativeMethods.NTStatus GetCollageStatus(ref bool bEnable);
        public abstract NativeMethods.NTStatus GetCollageTimings(CollageTopology topology, ref CollageModeTimingInfo[] targetModeTimings);

        public abstract DisplayColorFeatures GetDisplayColorsFeatures(int displayID);
        public abstract NativeMethods.NTStatus SetHueSaturation(DisplayColorData dispColorData);
        public abstract NativeMethods.NTStatus SetBrightnessContrast(DisplayColorData dispColorData);
        public abstract NativeMethods.NTStatus SetYCbCr(DisplayColorData dispColorData);
        public abstract bool GetYCbCr(int displayID);
        public abstract bool GetColorAccuracyValue(int displayID);
        public abstract NativeMethods.NTStatus SetColorAccuracyValue(DisplayColorData dispColorData);

        /// <summary>
        /// Unlike most members, the custom mode calls report a DispModeError or a count instead of
        /// an NTStatus.
        /// </summary>
        public abstract DispModeError AddCustomResolution(EscapeCustomMode escapeCustomMode);
        public abstract DispModeError RemoveDriverCustomResolution(int displayID, ushort width, ushort height);
        public abstract uint GetCustomModes(int displayID, ref EscapeCustomMode[] customModes);
        public abstract CustomScaling GetCustomScaling(int displayID);
        public abstract NativeMethods.NTStatus SetCustomScaling(CustomScaling scaling, ScalingOps scalingOps);

        public abstract NativeMethods.NTStatus GetHDMIConectorInfo(int displayID, ref ConnectorFeatures connector);

        /// <summary>
        /// Writes to the display's AVI info frame the one setting of connector that feature names.
        /// </summary>
        public abstract NativeMethods.NTStatus SetHDMIConectorInfo(int displayID, ConnectorFeatures connector, CUI_ESC_INFOFRAME_FLAG feature);

        public abstract bool AdaptiveSyncDisplayPresent(int uDisplayID = -1);
        public abstract NativeMethods.NTStatus GetAdaptiveSyncInfo(int displayID, ref AdaptiveSync vrrInfo);
        public abstract NativeMethods.NTStatus SetAdaptiveSync(int displayID, bool bEnable);
        public abstract NativeMethods.NTStatus SetAdaptiveSyncLowFPS(int displayID, bool bEnable);
        public abstract NativeMethods.NTStatus SetAdaptiveSyncHighFPS(int displayID, bool bEnable);

        public abstract NativeMethods.NTStatus GetPixelScaling(ref PixelScalingData pixelScalingData);
        public abstract NativeMethods.NTStatus SetPixelScaling(PixelScalingData pixelScalingData, ref bool bModeSetRequired);

        public abstract NativeMethods.NTStatus SetDRRS(bool value);
        public abstract NativeMethods.NTStatus SetDRRSLevel(uint value);
        public abstract NativeMethods.NTStatus SetLace(bool enable);
        public abstract bool IsLaceSupported();
        public abstract bool GetLace();
        public abstract bool GetConnectedStandbyStatus();
        public abstract Dictionary<Tuple<PowerCharge, PowerPlanTypes>, Power_Features> GetSupportedFeatures(PowerCharge chargeType);
        public abstract Dictionary<Tuple<PowerCharge, PowerPlanTypes>, Power_Features> GetEnabledFeatures(PowerCharge chargeType);
        public abstract NativeMethods.NTStatus SetDPSTLevel(int level, PowerPlanTypes powerPlan, PowerCharge chargeType);
        public abstract NativeMethods.NTStatus SetEPSM(bool enable, PowerPlanTypes powerPlan, PowerCharge chargeType);
        public abstract NativeMethods.NTStatus GetPowerData(ref PowerConservation powerConsData);
        public abstract NativeMethods.NTStatus SetPowerData(ref PowerConservation powerConsData);
        public abstract NativeMethods.NTStatus SetPanelSelfRefresh(bool enable, PowerPlanTypes powerPlan, PowerCharge chargeType);
        public abstract NativeMethods.NTStatus SetEBLG(bool enable);
        public abstract NativeMethods.NTStatus SetDPST(bool enable, PowerPlanTypes powerPlan, PowerCharge chargeType);
        public abstract NativeMethods.NTStatus SetActivePowerPlan(PowerPlanTypes powerPlan, PowerCharge chargeType);
        public abstract PowerPlanTypes GetActivePlan(PowerCharge chargeType);
    }
}
