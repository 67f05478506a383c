/*
 * A detection step as it arrives in a title's JSON: ActionID picks the detector, Arguments is
 * handed to that detector's constructor unparsed, and Priority orders the steps, highest first.
 */
namespace Detection
{
    internal class DetectionAction
    {
        public enum ActionNames
        {
            ProgramsAndFeatures = 1,
            Steam = 2,
            Origin = 3,
            RegkeyPath = 4,
            Uplay = 5,
            ProgramsAndFeaturesSearch = 6,
            Battlenet = 7,
            Epic = 8,
            Wargaming = 9,
            WindowsGameMode = 10,
            DefaultInstallPath = 11,
            Discord = 12
        }

        public int ActionID { get; set; }
        /// <summary>
        /// Plain cast: IDs outside 1 to 12 produce unnamed values, which the detector factory
        /// rejects.
        /// </summary>
        public ActionNames ActionName => (ActionNames)ActionID;
        public string Arguments { get; set; }

        public int Priority { get; set; }
    }
}
