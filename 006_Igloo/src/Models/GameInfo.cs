/*
 * Holds one game's title, detection and optimization state, built either from explicit values or
 * from a dynamic record read by string keys, and renders a short display label.
 */
namespace Igloo.Models
{
    public class GameInfo
    {
        public int TitleId { get; set; }
        public string TitleName { get; set; }
        public bool Detected { get; set; }
        public string ExecutableLocation { get; set; }
        public bool Optimizable { get; set; }
        public bool Optimized { get; set; }
        public int? AppliedProfile { get; set; }

        public GameInfo() { }

        /// <summary>
        /// The nested detection and status objects are optional; when the status object is null,
        /// Optimized is false and AppliedProfile stays null.
        /// </summary>
        internal GameInfo(dynamic game)
        {
            TitleId = game["TitleId"];
            TitleName = game["TitleName"];
            Detected = game["Detected"];
            // True only when the status value equals 0.
            Optimizable = game["TelvirixStatus"] == 0;
            if (game["TelvirixGameDetectionStatus"] != null)
            {
                ExecutableLocation = game["TelvirixGameDetectionStatus"]["ExecutableLocation"];
            }
            if (game["TelvirixGameStatus"] != null)
            {
                // Only a status value of 1 counts as optimized.
                Optimized = game["TelvirixGameStatus"]["GameOptimizationStatus"] == 1;
                AppliedProfile = game["TelvirixGameStatus"]["ProfileUsed"];
            }
            else
            {
                Optimized = false;
            }
        }

        /// <summary>
        /// ExecutableLocation is not set here, so it stays null.
        /// </summary>
        public GameInfo(int titleId, string titleName, bool detected,
            bool optimizable, bool optimized, int? appliedProfile = null)
        {
            TitleId = titleId;
            TitleName = titleName;
            Detected = detected;
            Optimizable = optimizable;
            Optimized = optimized;
            AppliedProfile = appliedProfile;
        }

        /// <summary>
        /// A title named Chess with id 7 renders as "Chess [7]".
        /// </summary>
        public override string ToString()
            => $"{TitleName} [{TitleId}]";
    }
}
