/*
 * Four operation kinds 0 to 3, with two tray alias names.
 */
namespace ML.CommonLibrary.Model.Game
{
    public enum OperationType
    {
        Detect = 0,
        Wrapper,
        LaunchGame,
        LaunchExe,
        // Names the tray uses.
        Detection = Detect,
        GameLaunch = LaunchGame
    }
}
