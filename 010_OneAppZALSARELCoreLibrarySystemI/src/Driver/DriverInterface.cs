// The OneApp driver-interface calls the tray makes (JSON out), over the tray's own EscapeCall:
// the lock-display setting is a DWORD the driver keeps in its registry (the registry escape);
// the driver layer the tray holds has no HDCP query, so HDCP is answered as not read.
using ML.CommonLibrary.Model.Display;
using MIVOVEX.ML.BackgroundSysTray;
using MIVOVEX.ML.BackgroundSysTray.Display;
using Newtonsoft.Json;

namespace OneApp.ZALSAREL.CoreLibrary.Driver
{
    public static class DriverInterface
    {
        public class EscapeCall
        {
            private static readonly MIVOVEXRegAccess LockDisplay = new MIVOVEXRegAccess { Location = MIVOVEXRegLocation.CUI_ESC_D3D, ValueName = "LockDisplayConfig", Size = sizeof(uint) };
            private static readonly EscapeCall _instance = new EscapeCall();

            public static EscapeCall GetEscapeInterface() => _instance;

            public string GetLockDisplayConfigData()
            {
                uint value = 0;
                bool read = MIVOVEX.ML.BackgroundSysTray.EscapeCall.GetEscapeInterface().GetRegistryDWORD(LockDisplay, ref value) == NativeMethods.NTStatus.Success;
                return JsonConvert.SerializeObject(new LockDisplayData { Supported = read, Enabled = value != 0, Success = read });
            }

            public string SetLockDisplayConfigData(string json)
            {
                var input = JsonConvert.DeserializeObject<LockDisplayData>(json);
                bool written = MIVOVEX.ML.BackgroundSysTray.EscapeCall.GetEscapeInterface().SetRegistryDWORD(LockDisplay, input.Enabled ? 1u : 0u) == NativeMethods.NTStatus.Success;
                return JsonConvert.SerializeObject(new LockDisplayData { Supported = written, Enabled = input.Enabled, Success = written });
            }

            public string GetDisplayHDCPInfo(uint displayId)
            {
                return JsonConvert.SerializeObject(new HDCPData { Success = false });
            }
        }
    }
}
