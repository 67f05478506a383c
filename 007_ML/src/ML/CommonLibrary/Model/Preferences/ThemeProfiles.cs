namespace ML.CommonLibrary.Model.Preferences
{
    public enum ThemeProfiles
    {
        /// <summary>
        /// The order fixes the numbers 0 to 6, so append new themes at the end.
        /// </summary>
        Nebula, Acrylic, IceLake,
        Gamer, Creator, Waves, Outrun,
        // The front end's starting theme.
        DefaultTheme = Nebula
    }
}
