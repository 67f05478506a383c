/*
 * Bundles the display, EDID, power, media, platform and global-settings payloads into one object
 * so that a single transfer carries them all. Each part is a separate reference and may be null on
 * its own, and the Log flag comes from BaseBridgeModel.
 */
using ML.CommonLibrary.Model.Bridge.Display;
using static ML.CommonLibrary.Model.Bridge.Display.DisplayEDIDPayload;
using System;

namespace ML.CommonLibrary.Model.Bridge
{
    [Serializable]
    public sealed class AllPayload : BaseBridgeModel
    {
        public DisplayPayloadCollection _displayPayloadCollection { get; set; }
        public DisplayEDIDPayloadCollection _displayEDIDPayloadCollection { get; set; }
        public PowerFeatureSettings _powerFeatureSettings { get; set; }
        public MediaFeaturesPayload _videoSettings { get; set; }
        public PlatformInfo _platformInfo { get; set; }
        public GlobalSettingsPayload _globalSettingsPayload { get; set; }
    }
}
