/*
 * Holds the icon and icon size choices that XAML can refer to. Neither enum gives explicit values,
 * so each member's number is its position from zero in the declaration. Inserting or reordering
 * members therefore shifts the numbers of the ones after it wherever those numbers are stored or
 * compared.
 */
namespace MIVOVEX.Core.Model
{
    public enum IconSize
    {
        Small,
        Medium,
        Large
    }

    /// <summary>
    /// Provides predefined list of Icon and size that Xaml can use
    /// </summary>
    public enum IconType
    {
        Cross,
        Plus,
        Search,
        Forward,
        Back,
        Circle,
        MoreMenu,
        Up,
        Down,
        WedgeUp,
        WedgeDown,
        Checkmark,
        Bell,
        Globe,
        Lock,
        Package,
        Refresh,
        Restore,
        Settings,
        Trash,
        Filter,
        List,
        Grid,
        Bolt,
        ExternalLink,
        Optimized,
        Optimized_On,
        Overwolf,
        Speaker,
        Star,
        No,
        GreenCheckmark,
        RedExclamationMark,
        Capabilities,
        Capabilities_NA,

        /// <summary>
        /// The blank lines only group members; numbering carries on across them.
        /// </summary>
        CPU,
        Display,
        Energy,
        GPU,
        HDD,
        Network,
        RAM,
        QuestionMark,

        KnowledgeBase,
        DriverDownload,
        ContactIntelSupport,
        IntelCommunity,
        ReportBug
    }
}
