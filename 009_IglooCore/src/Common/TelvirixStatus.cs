namespace Igloo.Core.Common
{
    /// <summary>
    /// Game.TelvirixStatus values; 0 is what GetAllOptimizable and 006 GameInfo read as optimizable.
    /// </summary>
    public enum TelvirixStatus
    {
        Optimizable = 0,
        NotOptimizable = 1
    }
}
