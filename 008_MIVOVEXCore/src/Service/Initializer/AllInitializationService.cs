/*
 * Fetches, one after the other, the bridge's component payload and the processor's core family,
 * and keeps each for the getters that follow. Until RefreshAsync has run, the getters return the
 * fields' initial values. Initialized tells whether the last refresh got both replies, and
 * SetInitialization sets that flag directly.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MIVOVEX.Core.Service.DesktopBridge;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.System;

namespace MIVOVEX.Core.Service.Initializer
{
    /// <summary>
    /// What the tray gathers from every component at once (SystemGetPublisher: displays, power
    /// features, video, global 3D settings) and the processor's core family (SystemGetCoreFamily),
    /// read when the front end starts and again on RefreshAsync.
    /// </summary>
    public class AllInitializationService : IAllInitializationService
    {
        private AllPayload _all;
        private CoreFamily _coreFamily;
        private bool _initialized;

        public async Task RefreshAsync()
        {
            var all = await DesktopBridgeUtil.Call<AllPayload>(BridgeCommand.SystemGetPublisher);
            var family = await DesktopBridgeUtil.Call<CoreFamilyInfo>(BridgeCommand.SystemGetCoreFamily);
            // A failed reply keeps the value from an earlier refresh, so one part can be fresh
            // while the other is stale.
            if (all.IsSuccess)
                _all = all.Payload;
            if (family.IsSuccess)
                _coreFamily = family.Payload.CoreFamily;
            _initialized = all.IsSuccess && family.IsSuccess;
            if (!_initialized)
                LoggingServices.Instance.WriteLine<AllInitializationService>($"RefreshAsync. SystemGetPublisher {all.IsSuccess}, SystemGetCoreFamily {family.IsSuccess}", LogLevel.Error);
        }

        public bool Initialized() => _initialized;

        public void SetInitialization(bool value) => _initialized = value;

        public AllPayload GetAllPayload() => _all;

        public CoreFamily GetCoreFamily() => _coreFamily;

        /// <summary>
        /// Builds a new dictionary on each call, holding the power entry only; that entry is null
        /// while no payload has been read.
        /// </summary>
        public Dictionary<AllComponents, object> GetAllSettings() => new Dictionary<AllComponents, object> { { AllComponents.POWER, _all?._powerFeatureSettings } };

        /// <summary>
        /// Any component other than POWER is not a key and throws KeyNotFoundException.
        /// </summary>
        public object GetAllSettingsByComponent(AllComponents component) => GetAllSettings()[component];

        public bool IsALSSensorAvailable() => throw new NotSupportedException();
    }
}
