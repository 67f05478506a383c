namespace ML.CommonLibrary.Model.Game
{
    /// <summary>
    /// Different actions and commands that can be performed by our bridge with the game
    /// </summary>
    public enum TELVIRIX_IGLOO_BridgeType
    {
        /// <summary>
        /// These values travel to the bridge, so renumbering would break callers that store or send
        /// them.
        /// </summary>
        Detect = 0,
        DetectOffline = 1,
        ApplySettings = 2,
        RestoreSettings = 3,
        OptimizationActive = 4,
        StartGame = 5,
        RunExecutable = 6,
        ReScan = 7,
        // Names the tray uses.
        GetGames = Detect,
        ApplySetting = ApplySettings,
        RestoreSetting = RestoreSettings,
        ProfileActive = OptimizationActive,
        GameStart = StartGame,
        RunExternalExe = RunExecutable,
        GetGamesForRescan = ReScan
    }
}
