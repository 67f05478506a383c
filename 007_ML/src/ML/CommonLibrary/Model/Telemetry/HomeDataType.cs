namespace ML.CommonLibrary.Model.Telemetry
{
    public static class HomeDataType
    {
        // Example: homepage_Games_Tab_Clicked = number of user clicks on games tab on the home page 
        public const string Home_Games_Tab_Clicked = nameof(Home_Games_Tab_Clicked);
        /// <summary>
        /// Renaming a constant changes its recorded name, because values come from nameof.
        /// </summary>
        public const string Home_Programs_Tab_Clicked = nameof(Home_Programs_Tab_Clicked);
        public const string Home_Capture_Tab_Clicked = nameof(Home_Capture_Tab_Clicked);
    }
}
