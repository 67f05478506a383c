/*
 * Describes one TELVIRIX download: a URL, a credentials string array, a storage path and a
 * TELVIRIXDownloadType, plus an ExecuteURL flag.
 */
using ML.CommonLibrary.Model.Game;
using System;

namespace ML.CommonLibrary.Model.Bridge
{
    [Serializable]
    public class TELVIRIXBridgeURLPayload
    {
        //only for debug
        public bool ExecuteURL { get; set; }
        //only for debug
        public string URL { get; set; }
        public string[] Credentials { get; set; }
        public string PathToStore { get; set; }
        public TELVIRIXDownloadType Type { get; set; }
    }

}
