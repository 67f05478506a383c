namespace ML.CommonLibrary.Model
{
    /// <summary>
    /// The achievements a stored TrophyTable row names; no achievement is named anywhere yet.
    /// </summary>
    public static class Trophy
    {
        public enum Trophies
        {
        }
    }
}
