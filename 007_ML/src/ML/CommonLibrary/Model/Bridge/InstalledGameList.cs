/*
 * InstalledGamesPayload carries a list of InstalledGameInfo records. Each record names a game with
 * its paths, a URL string, and a TELVIRIX id and version. The list may be null or empty.
 */
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Bridge
{
    [global::System.Serializable]
    public class InstalledGamesPayload : BaseBridgeModel
    {
        public List<InstalledGameInfo> gameInfos { get; set; }
    }

    [global::System.Serializable]
    public class InstalledGameInfo
    {
        public string Name { get; set; }
        public string FullPath { get; set; }
        public string ImagePath { get; set; }
        public string URLInfo { get; set; }
        public string TELVIRIXGameId { get; set; }
        public string TELVIRIXVersion { get; set; }
    }
}
