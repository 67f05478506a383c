/*
 * Carries what one TELVIRIX bridge call uses: feature flags; paths to the app, library, detection
 * data, database and cache; the target game; a method name with string arguments; an
 * OperationType; an int Status; a Token; and a list of games to detect.
 */
using ML.CommonLibrary.Model.Game;
using System;
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Bridge
{
    [Serializable]
    public class TELVIRIXBridgePayload
    {
        public bool TELVIRIX20Enabled { get; set; }

        public bool Optimize { get; set; }
        public string AppFolder { get; set; }
        public string DllPath { get; set; }
        public string OfflineDetectionPath { get; set; }
        public string DBPath { get; set; }
        /// <summary>
        /// Fullpath to game executable file.
        /// </summary>
        public string GameEXEPath { get; set; }
        /// <summary>
        /// Any string representation of game id.
        /// </summary>
        public string GameID { get; set; }
        /// <summary>
        /// The operation is named by a string, and MethodStrArguments supplies its arguments as
        /// strings in list order.
        /// </summary>
        public string MethodToCall { get; set; }
        public List<string> MethodStrArguments { get; set; }
        public OperationType OperationType { get; set; }

        public int Status { get; set; }

        public string CachePath { get; set; }

        public string Token { get; set; }

        /// <summary>
        /// Uses the same DetectionGameItem type as DetectedGameLists on
        /// TELVIRIXBridgeReturnPayload.
        /// </summary>
        public List<DetectionGameItem> DetectionGameLists { get; set; }

        /// <summary>
        /// For debug only.
        /// </summary>
        public bool SimulationEnabled { get; set; }
    }
}
