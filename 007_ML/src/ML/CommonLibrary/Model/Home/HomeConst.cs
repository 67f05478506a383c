/*
 * Home tab indexes; Games and Display are aliases sharing the values of GamesPrograms (0) and
 * Capture (1).
 */
namespace ML.CommonLibrary.Model.Home
{
    public class HomeConst
    {
        public enum HomeTabIndex
        {
            GamesPrograms,
            Capture,
            Games = GamesPrograms,
            Display = Capture
        }
    }
}
