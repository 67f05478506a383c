/*
 * Defines fixed telemetry event names as string constants, grouped by screen or feature into
 * static classes, and an enum of numeric event categories in which many extra names alias existing
 * values. The string classes hold no state and have no methods. Most values repeat their member
 * name exactly, with a few exceptions noted below. Because the strings are const, their text is
 * copied into each calling assembly at compile time, so changing a value only takes effect once
 * those callers are rebuilt.
 */
namespace ML.CommonLibrary.Model.Telemetry
{
    public static class NavigationDataType
    {
        public const string Navigation_HomePage = "Navigation_HomePage";
        public const string Navigation_DisplayPage = "Navigation_DisplayPage";
        public const string Navigation_VideoPage = "Navigation_VideoPage";       
        public const string Navigation_SupportPage = "Navigation_SupportPage";
        public const string Navigation_SystemPage = "Navigation_SystemPage";
        public const string Navigation_PreferencesPage = "Navigation_PreferencesPage";
        /// <summary>
        /// The member is named HomeGames but its value is "Navigation_GamePage", so any code
        /// matching on the text has to use that value rather than the member name.
        /// </summary>
        public const string Navigation_HomeGames = "Navigation_GamePage";
        public const string Navigation_PowerPage = "Navigation_PowerPage";
    }

    /// <summary>
    /// Each toggle has one constant for On and another for Off, so the new state is carried in the
    /// event name itself rather than in a separate value.
    /// </summary>
    public static class PreferencesDataType
    {
        public const string Preferences_Page_General_Tab_Clicked = "Preferences_Page_General_Tab_Clicked";
        public const string Preferences_Page_Global_Tab_Clicked = "Preferences_Page_Global_Tab_Clicked";
        public const string Preferences_Promotion_Toggle_On = "Preferences_Promotion_Toggle_On";
        public const string Preferences_Promotion_Toggle_Off = "Preferences_Promotion_Toggle_Off";
        public const string Preferences_Notification_Toggle_On = "Preferences_Notification_Toggle_On";
        public const string Preferences_Notification_Toggle_Off = "Preferences_Notification_Toggle_Off";
        public const string Preferences_TrayIcon_Toggle_On = "Preferences_TrayIcon_Toggle_On";
        public const string Preferences_TrayIcon_Toggle_Off = "Preferences_TrayIcon_Toggle_Off";
        public const string Preferences_Theme_Acrylic = "Preferences_Theme_Acrylic";
        public const string Preferences_Theme_Nebula = "Preferences_Theme_Nebula";
        public const string Preferences_ShowGaming_Toggle_On = "Preferences_ShowGaming_Toggle_On";
        public const string Preferences_ShowGaming_Toggle_Off = "Preferences_ShowGaming_Toggle_Off";
        public const string Preferences_LockDisplay_Toggle_On = "Preferences_LockDisplay_Toggle_On";
        public const string Preferences_LockDisplay_Toggle_Off = "Preferences_LockDisplay_Toggle_Off";
    }

    public static class PromotionsDataType
    {
        /// <summary>
        /// The value ends in an underscore, so it works as a prefix: joining "7" after it gives
        /// "Promotions_ClickedID_7".
        /// </summary>
        public const string Promotions_ClickedID_ = "Promotions_ClickedID_";
    }
   
    public static class SupportPageDataType
    {
        public const string Support_Page_OnlineResources_Tab_Clicked = "Support_Page_OnlineResources_Tab_Clicked";
        public const string Support_Page_SystemDiagnostic_Tab_Clicked = "Support_Page_SystemDiagnostic_Tab_Clicked";
        public const string Support_Page_Legal_Tab_Clicked = "Support_Page_Legal_Tab_Clicked";
    }

    public static class SupportPageLicenseDataType
    {
        public const string Support_Page_License_Telemetry_On = "Support_Page_License_Telemetry_On";
        public const string Support_Page_License_Telemetry_Off = "Support_Page_License_Telemetry_Off";
    }

    /// <summary>
    /// There is one constant per link, and the survey link is split into separate Mainline and Beta
    /// names so the two can be told apart.
    /// </summary>
    public static class SupportPageOnlineResource
    {
        public const string Support_Page_OnlineResources_SelfHelp_Link = "Support_Page_OnlineResources_SelfHelp_Link";
        public const string Support_Page_OnlineResources_KnowledgeBase_Link = "Support_Page_OnlineResources_KnowledgeBase_Link";
        public const string Support_Page_OnlineResources_DownloadGraphicsDriver_Link = "Support_Page_OnlineResources_DownloadGraphicsDriver_Link";
        public const string Support_Page_OnlineResources_ContactIntelSupport_Link = "Support_Page_OnlineResources_ContactIntelSupport_Link";
        public const string Support_Page_OnlineResources_JoinOurCommunity_Link = "Support_Page_OnlineResources_JoinOurCommunity_Link";
        public const string Support_Page_OnlineResources_ViewPrivacy_Link = "Support_Page_OnlineResources_ViewPrivacy_Link";
        public const string Support_Page_OnlineResources_UXSurvey_Mainline_Link = "Support_Page_OnlineResources_UXSurvey_Mainline_Link";
        public const string Support_Page_OnlineResources_UXSurvey_Beta_Link = "Support_Page_OnlineResources_UXSurvey_Beta_Link";

    }

    public static class SystemDataType
    {
        public const string System_Page_HotKey_Tab_Clicked = "System_Page_HotKey_Tab_Clicked";
        public const string System_Page_Driver_Tab_Clicked = "System_Page_Driver_Tab_Clicked";
        public const string System_Page_Hardware_Tab_Clicked = "System_Page_Hardware_Tab_Clicked";
        public const string System_Page_Power_Tab_Clicked = "System_Page_Power_Tab_Clicked";
    }

    public static class SystemDiagnosticDataType
    {
        public const string SystemDiagnostic_Open_System_Settings = "SystemDiagnostic_Open_System_Settings";
    }
    /// <summary>
    /// These names share the "System_Power_" prefix with SystemGlobalPowerSettingsDataType, so the
    /// text alone does not show which of the two classes a value came from.
    /// </summary>
    public static class SystemPowerSettingsDataType
    {
        public const string System_Power_EnhancedPowerSaving_On = "System_Power_EnhancedPowerSaving_On";
        public const string System_Power_EnhancedPowerSaving_Off = "System_Power_EnhancedPowerSaving_Off";
        public const string System_Power_PowerPanelSelfRefresh_On = "System_Power_PowerPanelSelfRefresh_On";
        public const string System_Power_PowerPanelSelfRefresh_Off = "System_Power_PowerPanelSelfRefresh_Off";
        /// <summary>
        /// The member is named PowerEfficiency, but its value reads
        /// "System_Power_PowerPanelRefreshRate_". It ends in an underscore, so it acts as a prefix
        /// in the same way as the promotions name.
        /// </summary>
        public const string System_Power_PowerEfficiency = "System_Power_PowerPanelRefreshRate_";
        public const string System_Power_DisplayPowerSavings_On = "System_Power_DisplayPowerSavings_On";
        public const string System_Power_DisplayPowerSavings_Off = "System_Power_DisplayPowerSavings_Off";
        public const string System_Power_AdaptiveBrightness_On = "System_Power_AdaptiveBrightness_On";
        public const string System_Power_AdaptiveBrightness_Off = "System_Power_AdaptiveBrightness_Off";

    }

    public static class SystemGlobalPowerSettingsDataType
    {
        public const string System_Power_ExentedBatteryLifeForGaming_On = "System_Power_ExentedBatteryLifeForGaming_On";
        public const string System_Power_ExentedBatteryLifeForGaming_Off = "System_Power_ExentedBatteryLifeForGaming_Off";
        public const string System_Power_DynamicRefreshRateSwitching_On = "System_Power_DynamicRefreshRateSwitching_On";
        public const string System_Power_DynamicRefreshRateSwitching_Off = "System_Power_DynamicRefreshRateSwitching_Off";
        /// <summary>
        /// This is the only name in this class that ends in an underscore, which makes it a prefix
        /// for an option suffix; its neighbours are complete On/Off names.
        /// </summary>
        public const string System_Power_DynamicRefreshRateSwitching_Options = "System_Power_DynamicRefreshRateSwitching_Options_";
    }

    /// <summary>
    /// The primary members have explicit values with gaps between them, so unused numbers remain
    /// free. For example, Enum.IsDefined(typeof(TelemetryTypeID), 3) returns false, and so does any
    /// value from 21 to 29.
    /// </summary>
    public enum TelemetryTypeID
    {
        /// <summary>
        /// Because its value is 0, default(TelemetryTypeID) and an uninitialised field of this type
        /// both equal None.
        /// </summary>
        None = 0,
        Default = 1,
        Navigation = 2,
        Home_Page = 10,
        Game_Page = 15,
        Game_GlobalSettings = 16,
        Game_Optimization = 20,
        Game_AdvancedSettings = 30,
        Display_Canvas = 40,
        Display_General = 45,
        Display_Color = 50,
        Display_Information = 55,
        Video_General = 60,
        Video_Settings = 65,
        /// <summary>
        /// The System group runs from 70 to 75: the page itself, two power subcategories at 71 and
        /// 72, then HotKey at 75. The Support group follows the same pattern from 80 to 87.
        /// </summary>
        System_Page = 70,
        System_PowerSettings = 71,
        System_GlobalPowerSettings = 72,
        System_HotKey = 75,
        Support_Page = 80,
        Support_Page_Online_Resource = 85,
        Support_Page_System_Diagnostic = 86,
        Support_Page_License = 87,
        Updates = 90,
        Preferences = 95,
        Capture = 100,
        Promotions = 110,
        Help = 120,
        /// <summary>
        /// The error categories start at 500 and step by 5, so a check such as value &gt;= 500
        /// separates them from every non-error member here.
        /// </summary>
        Error_Games = 500,
        Error_Display = 505,
        Error_Display_Color = 510,
        Error_Video = 515,
        Error_Updates = 520,
        Error_HotKey = 525,
        Error_Preferences = 530,
        // Kinds of event the front end names.
        NAVIGATION = Navigation,
        /// <summary>
        /// Together with NAVIGATION on the line above, this name and Page and UI are aliases: each
        /// takes the numeric value of Navigation (2) and compares equal to it.
        /// </summary>
        NavigationEvents = Navigation,
        Page = Navigation,
        UI = Navigation,
        /// <summary>
        /// This name and every name through GeneralInformation equal Default (1). Enum.Parse on any
        /// of them yields 1, and calling ToString on the value 1 returns one of the names sharing
        /// it. .NET does not specify which one, so a logged name can differ from the name written
        /// in the source.
        /// </summary>
        INTERACTION = Default,
        ButtonClick = Default,
        ButtonClicked = Default,
        Click = Default,
        UserAction = Default,
        UserInterface = Default,
        Selector = Default,
        Dialog = Default,
        Event = Default,
        Events = Default,
        Hypothesis = Default,
        ControlPanelCustom = Default,
        InternalTelemetry = Default,
        GeneralInformation = Default,
        /// <summary>
        /// Aliases the display category values: this name equals Display_Canvas (40). Casting 40
        /// back to the enum gives a value equal to both names.
        /// </summary>
        Display_Canvas_Gear_RestoreColorSettings = Display_Canvas,
        /// <summary>
        /// Each *_Tab_Clicked alias here equals its base category: 45, 50 and 55 in turn.
        /// </summary>
        Display_General_Tab_Clicked = Display_General,
        Display_Color_Tab_Clicked = Display_Color,
        Display_Information_Tab_Clicked = Display_Information
    }

    public static class UpdateDataType
    {
        public const string DriverUpdate_Page_Open = "DriverUpdate_Page_Open";
        public const string DriverUpdate_Page_MoreDetail = "DriverUpdate_Page_MoreDetail";
        public const string DriverUpdate_Page_Download_Driver_Link = "DriverUpdate_Page_Download_Driver_Link";
        public const string DriverUpdate_Page_Download_IDSA_Link = "DriverUpdate_Page_Download_IDSA_Link";
        /// <summary>
        /// Unlike the other DriverUpdate names, this value has no "DriverUpdate_Page_" prefix and
        /// is just "UXSurvey_Page_Link".
        /// </summary>
        public const string DriverUpdate_Page_UXSurvey_Page_Link = "UXSurvey_Page_Link";
        /// <summary>
        /// The RecommendedActions names sit in this class but carry their own prefix, so their text
        /// never starts with "DriverUpdate".
        /// </summary>
        public const string RecommendedActions_Page_Cancel = "RecommendedActions_Page_Cancel";
        public const string RecommendedActions_Page_Uninstall = "RecommendedActions_Page_Uninstall";
        /// <summary>
        /// The checkbox state is carried by choosing between the Checked and Unchecked names.
        /// </summary>
        public const string RecommendedActions_Page_DoNotShowAgainChecked = "RecommendedActions_Page_DoNotShowAgainChecked";
        public const string RecommendedActions_Page_DoNotShowAgainUnchecked = "RecommendedActions_Page_DoNotShowAgainUnchecked";
    }

    /// <summary>
    /// Unlike the preferences names, each video toggle here has a single *_Toggle constant, and the
    /// range names carry no value, so any on/off state or slider level has to travel outside the
    /// event name.
    /// </summary>
    public static class VideoDataType
    {
        public const string Video_General_CreateProfile = "Video_General_CreateProfile";
        public const string Video_General_DefaultProfile = "Video_General_DefaultProfile";
        public const string Video_General_BrightenProfile = "Video_General_BrightenProfile";
        public const string Video_General_DarkenProfile = "Video_General_DarkenProfile";
        public const string Video_General_OpenMicrosoftSettings = "Video_General_OpenMicrosoftSettings";
        public const string Video_General_Add_CustomVideo = "Video_General_Add_CustomVideo";
        public const string Video_General_Restore_To_Defaults = "Video_General_Restore_To_Defaults";
        public const string Video_Settings_SCC_Toggle = "Video_Settings_SCC_Toggle";
        public const string Video_Settings_SCC_Brightness = "Video_Settings_SCC_Brightness";
        public const string Video_Settings_SCC_Contrast = "Video_Settings_SCC_Contrast";
        public const string Video_Settings_SCC_Hue = "Video_Settings_SCC_Hue";
        public const string Video_Settings_SCC_Saturation = "Video_Settings_SCC_Saturation";
        public const string Video_Settings_Sharpness_Toggle = "Video_Settings_Sharpness_Toggle";
        public const string Video_Settings_Sharpness_Range = "Video_Settings_Sharpness_Range";
        public const string Video_Settings_Noise_Reduction_Toggle = "Video_Settings_Noise_Reduction_Toggle";
        public const string Video_Settings_NoiseRange = "Video_Settings_NoiseRange";
        public const string Video_Settings_FilmModeDetection = "Video_Settings_FilmModeDetection";
        public const string Video_Settings_SkinToneEnhancement_Toggle = "Video_Settings_SkinToneEnhancement_Toggle";
        public const string Video_Settings_SkinToneEnhancement_Range = "Video_Settings_SkinToneEnhancement_Range";
        public const string Video_Settings_TCC_Toggle = "Video_Settings_TCC_Toggle";
        public const string Video_Settings_TCC_Red = "Video_Settings_TCC_Red";
        public const string Video_Settings_TCC_Green = "Video_Settings_TCC_Green";
        public const string Video_Settings_TCC_Blue = "Video_Settings_TCC_Blue";
        public const string Video_Settings_TCC_Cyan = "Video_Settings_TCC_Cyan";
        public const string Video_Settings_TCC_Magenta = "Video_Settings_TCC_Magenta";
        public const string Video_Settings_TCC_Yellow = "Video_Settings_TCC_Yellow";
        public const string Video_Settings_Contrast_Enhancement_Toggle = "Video_Settings_Contrast_Enhancement_Toggle";
        public const string Video_Settings_Contrast_Enhancement_Range = "Video_Settings_Contrast_Enhancement_Range";
        /// <summary>
        /// The three input range options are mutually exclusive choices, each with its own
        /// constant.
        /// </summary>
        public const string Video_Settings_InputRange_None = "Video_Settings_InputRange_None";
        public const string Video_Settings_InputRange_Limited = "Video_Settings_InputRange_Limited";
        public const string Video_Settings_InputRange_Full = "Video_Settings_InputRange_Full";


    }
}
