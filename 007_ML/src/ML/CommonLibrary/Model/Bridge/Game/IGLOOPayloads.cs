using System;
using System.Collections.Generic;
using ML.CommonLibrary.Model.Game;

namespace ML.CommonLibrary.Model.Bridge.Game
{
    /// <summary>
    /// A request the front end sends to the game optimiser through the tray.
    /// </summary>
    [Serializable]
    public class IGLOORequestPayload
    {
        public TELVIRIX_IGLOO_BridgeType BridgeType { get; set; }

        public IGLOOGameInfo GameInfo { get; set; }

        public TELVIRIX_OfflineReturnType OfflineInfo { get; set; }
    }

    /// <summary>
    /// One game as the optimiser reports it.
    /// </summary>
    [Serializable]
    public class IGLOOGameInfo
    {
        public int TitleId { get; set; }

        public string GameName { get; set; }

        public string EXEPath { get; set; }

        public bool Detected { get; set; }

        public bool Optimizable { get; set; }

        public bool Optimized { get; set; }

        /// <summary>
        /// -1 when no profile is applied.
        /// </summary>
        public int AppliedProfile { get; set; }
    }

    [Serializable]
    public class IGLOOReturnStatus
    {
        public bool Success { get; set; }

        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }
    }

    [Serializable]
    public class IGLOODetectReturnStatus : IGLOOReturnStatus
    {
        public List<IGLOOGameInfo> DetectedGameLists { get; set; }
    }

    [Serializable]
    public class IGLOOBridgeReturnPayload : IGLOODetectReturnStatus
    {
    }
}
