namespace Igloo.Core.TELVIRIX.Startup
{
    /// <summary>
    /// Starter kinds are numbered from 0, so DefaultGameStarter is 0 and Discord is 6.
    /// </summary>
    public enum StarterNames
    {
        DefaultGameStarter,
        SteamGameStarter,
        OriginGameStarter,
        UplayGameStarter,
        BattleNetGameStarter,
        EpicLauncher,
        Discord
    }
}
