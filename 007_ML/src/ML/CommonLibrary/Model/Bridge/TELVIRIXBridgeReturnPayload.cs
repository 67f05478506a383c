/*
 * Extends TELVIRIXBridgeBaseReturnPayload with a list of DetectionGameItem results, the same item
 * type used by the request's DetectionGameLists.
 */
using ML.CommonLibrary.Model.Bridge.Game;
using ML.CommonLibrary.Model.Game;
using System;
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Bridge
{
    [Serializable]
    public class TELVIRIXBridgeReturnPayload : TELVIRIXBridgeBaseReturnPayload
    {
        public List<DetectionGameItem> DetectedGameLists { get; set; }
    }
}
