/*
 * Snapshot of one display's identity, names, operating mode and collage state, filled entirely
 * through the constructor. Only DisplayNumber has a setter; every other property is fixed once
 * constructed.
 */
namespace MIVOVEX.Core.Service.Display
{
    public class DisplayInformation
    {
        public DisplayInformation(int displayIdentifier, int number, string name, string osName, string monitorName, string opMode, bool collageEnabled, bool collageAvailable, bool isIntelAdapter)
        {
            Identifier = displayIdentifier;
            DisplayNumber = number;
            DisplayName = name;
            // osName is stored as UniqueDisplayID, while monitorName goes to OSMonitorName, so the
            // parameter and property names do not line up.
            UniqueDisplayID = osName;
            OSMonitorName = monitorName;
            OpMode = opMode;
            CollageEnabled = collageEnabled;
            IsIntelAdapter = isIntelAdapter;
            CollageAvailable = collageAvailable;
        }

        public int Identifier { get; }

        public int DisplayNumber { get; set; }

        public string DisplayName { get; }

        public string UniqueDisplayID { get; }

        public string OSMonitorName { get; }

        public string OpMode { get; }

        public bool CollageEnabled { get; }

        public bool IsIntelAdapter { get; }

        public bool CollageAvailable { get; }
    }
}
