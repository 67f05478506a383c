/*
 * Stored game record keyed by TitleId, which holds its status, detection data, startup arguments,
 * profiles and restore files in one document.
 */
using System.Collections.Generic;
using LiteDB;

namespace Igloo.Core.Data.Database.Models
{
    internal class Game
    {
        [BsonId]
        public int TitleId { get; set; }
        public string TitleName { get; set; }
        public int TelvirixStatus { get; set; }
        /// <summary>
        /// Computed from the detection status, so it is false when that status is missing or its
        /// State is anything but 1.
        /// </summary>
        public bool Detected => TelvirixGameDetectionStatus?.State != null && TelvirixGameDetectionStatus.State == 1;
        public TelvirixGameStatus TelvirixGameStatus { get; set; }
        public TelvirixGameDetectionStatus TelvirixGameDetectionStatus { get; set; }
        public List<TelvirixGameDetection> TelvirixGameDetectionActions { get; set; }
        public List<TelvirixGameStartupArgument> TelvirixGameStartupArguments { get; set; }
        public List<TelvirixGameAvailableProfile> TelvirixGameAvailableProfiles { get; set; }
        public List<TelvirixGameRestoreFile> TelvirixGameRestoreFiles { get; set; }
    }
}
