/*
 * Builds a telemetry payload whose driver path is read from the registry, and declares cdecl
 * delegate types that match native function signatures so a native function pointer can be called
 * from managed code.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Win32;
using ML.CommonLibrary.Model.Bridge;

namespace MIVOVEX.ML.BackgroundSysTray.RequestHandlers
{
    public class TelemetryHandler
    {
        public async Task<TelemetryPayload> GetTelemetryInfo()
        {
            var telemetryPayload = new TelemetryPayload
            {
                DriverPath = RegistryService.GetRegDriverInfo<string>("DriverStorePathForMDF", Microsoft.Win32.RegistryValueKind.String)
            };

            // The payload is already built, so the returned task is complete by the time the
            // method returns.
            return await Task.FromResult(telemetryPayload);

        }

        /// <summary>
        /// Cdecl means the caller cleans the stack, so the native function must be exported with
        /// that same convention.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void GfxInfo_Params(byte ver, ushort compId, uint tmtryID, byte num_of_triples, string strParam1, int strParam2, [MarshalAs(UnmanagedType.LPStr)] string strParam3);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void GfxInfo_Varargs(byte ver, ushort compId, uint tmtryID, byte num_of_triples);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void GfxInfo_RTErr(byte ver, ushort compId, ushort FtrId, uint ErrorCode);

        private GfxInfo_Params _gfxInfo_ParamsFunc;

        private IntPtr pfnGfxInfo_Params = IntPtr.Zero;

        public async Task<TelemetryReturnPayload> WriteTelemetryData(TelemetryData data)
        {
            return null;

        }
    }
}
