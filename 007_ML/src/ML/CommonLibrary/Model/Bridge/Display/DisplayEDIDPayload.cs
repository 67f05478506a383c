using System;
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Bridge.Display
{
    /// <summary>
    /// The EDID payloads; callers import the nested types with "using static".
    /// </summary>
    public static class DisplayEDIDPayload
    {
        [Serializable]
        public class DisplayEDIDPayloadCollection
        {
        }
    }
}
