/*
 * Holds the string keys that name navigation targets. A nested page key is its parent key, a slash
 * and its own name, so Games becomes "Home/Games".
 */
namespace MIVOVEX.Navigation
{
    public static class NavigationKeys
    {
        public const string Home = nameof(Home);
        public const string Games = "Home/" + nameof(Games);
        public const string Programs = "Home/" + nameof(Programs);
        public const string GlobalSettings = "Home/" + nameof(GlobalSettings);
        /// <summary>
        /// Uses the same GlobalSettings name as the key above but under the Preferences prefix,
        /// giving "Preferences/GlobalSettings", so the two keys stay distinct.
        /// </summary>
        public const string PreferencesGlobalSettings = "Preferences/" + nameof(GlobalSettings);
        /// <summary>
        /// Display is declared on the next line; a const may refer to a later const, and this one
        /// evaluates to "Display/Swatch".
        /// </summary>
        public const string DisplaySwatch = nameof(Display) + "/Swatch";
        public const string Display = nameof(Display);
        public const string Video = nameof(Video);
        public const string System = nameof(System);
        public const string Support = nameof(Support);
        public const string Preferences = nameof(Preferences);

        public const string ProgramDetails = "ProgramDetails";
    }
}
