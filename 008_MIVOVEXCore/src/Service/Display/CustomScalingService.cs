/*
 * Caches the custom horizontal and vertical scaling of one display as last read from the tray, and
 * sends new scale values to it. RefreshCustomScaleSettings must succeed once before the getters
 * return anything other than the values of a new CustomScaling and before Initialized reports
 * true. SetScaleValue does not update the cache, so reading the new values back needs another
 * refresh. The generic setting container members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.DesktopBridge;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;

namespace MIVOVEX.Core.Service.Display
{
    /// <summary>
    /// The custom scaling of one display (the tray's Display_Get_Custom_Scaling and
    /// Display_Set_Custom_Scaling): the horizontal and vertical scale read for the display chosen
    /// and set as the custom scaling view changes them.
    /// </summary>
    public class CustomScalingService : ICustomScalingService
    {
        private CustomScaling _scaling = new CustomScaling();
        private bool _initialized;

        public int GetXScaleValue() => (int)_scaling.customScalingX;

        public int GetYScaleValue() => (int)_scaling.customScalingY;

        public async Task SetScaleValue(string deviceID, int xVal, int yVal)
        {
            // The ints are cast to uint unchecked, so callers must keep them non-negative (-1
            // would become 4294967295); the reply is only logged, not returned.
            var reply = await DesktopBridgeUtil.Call<object>(BridgeCommand.Display_Set_Custom_Scaling,
                new DisplayCustomScalingPayload { DeviceName = deviceID, XValue = (uint)xVal, YValue = (uint)yVal });
            LoggingServices.Instance.WriteLine<CustomScalingService>("SetScaleValue. " + deviceID + " " + xVal + "x" + yVal + ": " + reply.IsSuccess, LogLevel.Debug);
        }

        /// <summary>
        /// Becomes true after the first successful refresh and is never set back to false in this
        /// class.
        /// </summary>
        public Task<bool> Initialized() => Task.FromResult(_initialized);

        public async Task RefreshCustomScaleSettings(string deviceID)
        {
            var reply = await DesktopBridgeUtil.Call<CustomScaling>(BridgeCommand.Display_Get_Custom_Scaling, new DisplayCustomScalingPayload { DeviceName = deviceID });
            // A failed call or an empty payload keeps the earlier cached values and the earlier
            // initialized flag.
            if (reply.IsSuccess && reply.HasPayload)
            {
                _scaling = reply.Payload;
                _initialized = true;
            }
        }

        public Task<IEnumerable<int>> GetAvailableSettingsAsync() => throw new NotSupportedException();

        public Task<ISettingContainer> GetSettingsAsync(int settingContainerIdentifier) => throw new NotSupportedException();

        public Task<bool> ApplySettingsAsync(ISettingContainer container, IEnumerable<ISetting> targetSettings = null) => throw new NotSupportedException();

        public Task<IEnumerable<IOptionValue>> GetSettingOptionsAsync(ISetting setting) => throw new NotSupportedException();

        public Task<int> CalculateSettingGPUUsageAsync(ISetting setting) => throw new NotSupportedException();

        public void InitializeComponent()
        {
        }
    }
}
