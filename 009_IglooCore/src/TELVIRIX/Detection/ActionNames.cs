namespace Igloo.Core.TELVIRIX.Detection
{
    /// <summary>
    /// Action kinds are numbered from 1, so ProgramsAndFeatures is 1, Steam 2, and so on to Discord
    /// at 12.
    /// </summary>
    public enum ActionNames
    {
        ProgramsAndFeatures = 1,
        Steam,
        Origin,
        RegkeyPath,
        Uplay,
        ProgramsAndFeaturesSearch,
        Battlenet,
        Epic,
        Wargaming,
        WindowsGameMode,
        DefaultInstallPath,
        Discord
    }
}
