/*
 * Result of detecting a game: the action that found it, a state, the executable path, startup
 * arguments and the game version.
 */
using System;
using System.Collections.Generic;

namespace Igloo.Core.Data.Database.Models
{
    internal class TelvirixGameDetectionStatus
    {
        public TelvirixGameDetection DetectedByAction { get; set; }

        /// <summary>
        /// Game.Detected is true only when this equals 1.
        /// </summary>
        public int? State { get; set; }

        public String ExecutableLocation { get; set; }

        public List<TelvirixGameStartupArgument> StartupArguments { get; set; }

        public String GameVersion { get; set; }
    }
}
