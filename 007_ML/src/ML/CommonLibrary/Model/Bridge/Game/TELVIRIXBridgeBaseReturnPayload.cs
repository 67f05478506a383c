/*
 * A general bridge result: a Success flag, an ErrorCode and ErrorMessage, and any returned content
 * as a Data string.
 */
using System;

namespace ML.CommonLibrary.Model.Bridge.Game
{
    [Serializable]
    public class TELVIRIXBridgeBaseReturnPayload
    {
        public bool Success { get; set; }

        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public string Data { get; set; }
    }
}
