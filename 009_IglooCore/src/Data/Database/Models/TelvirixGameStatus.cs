/*
 * Per-game status: an optimization status, the profile in use, and an optional version.
 */
using System;

namespace Igloo.Core.Data.Database.Models
{
    internal class TelvirixGameStatus
    {
        public int GameOptimizationStatus { get; set; }

        /// <summary>
        /// A null value makes GetActiveProfileId return GAME_PROFILE_NOT_SET.
        /// </summary>
        public int? ProfileUsed { get; set; }

        public int? Version { get; set; }
    }
}
