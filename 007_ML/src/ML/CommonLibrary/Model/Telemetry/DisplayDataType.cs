/*
 * Holds string keys for display page actions: gear menu actions on the canvas, General tab
 * settings such as resolution, refresh rate, scaling and rotation, Color tab adjustments per
 * channel, and tab clicks. Most values are literals spelled like the constant name; two use
 * nameof, which gives the same spelling but follows a rename. Public const values are copied into
 * referencing assemblies at build time, so changing one needs those rebuilt.
 */
namespace ML.CommonLibrary.Model.Telemetry
{
    public static class DisplayDataType
    {
        public const string Display_Canvas_Gear_Make_Primary = "Display_Canvas_Gear_Make_Primary";
        /// <summary>
        /// nameof yields the identifier text, so renaming this constant changes the emitted string.
        /// </summary>
        public const string Display_Canvas_Gear_MirrorPrimary = nameof(Display_Canvas_Gear_MirrorPrimary);
        /// <summary>
        /// The value here, Display_Canvas_Gear_Enable_Disable, differs from the constant name;
        /// anything matching on the string must use the value.
        /// </summary>
        public const string Display_Canvas_Gear_Disable = "Display_Canvas_Gear_Enable_Disable";
        public const string Display_Canvas_Gear_DisableInClone = "Display_Canvas_Gear_DisableInClone";
        /// <summary>
        /// Enable has its own key, separate from the combined Enable_Disable value above.
        /// </summary>
        public const string Display_Canvas_Gear_Enable = "Display_Canvas_Gear_Enable";
        public const string Display_Canvas_Gear_Extend = nameof(Display_Canvas_Gear_Extend);
        public const string Display_Canvas_Gear_Identify = "Display_Canvas_Gear_Identify";
        public const string Display_Canvas_Gear_Detect = "Display_Canvas_Gear_Detect";
        public const string Display_Canvas_Gear_Apply = "Display_Canvas_Gear_Apply";
        public const string Display_Canvas_Gear_RestoreColorSettings = "Display_Canvas_Gear_RestoreColorSettings";
        public const string Display_Canvas_Gear_Swatch = "Display_Canvas_Gear_Swatch";

        // General
        public const string Display_General_Resolution = "Display_General_Resolution";
        public const string Display_General_CustomResolution = "Display_General_CustomResolution";
        public const string Display_General_RefreshRate = "Display_General_RefreshRate";
        /// <summary>
        /// One scale key for each DCScaling mode: Centered, Stretched, Identity,
        /// AspectRatioCenteredMax, Custom and Preferred.
        /// </summary>
        public const string Display_General_Scale_Centered = "Display_General_Scale_Centered";
        public const string Display_General_Scale_Stretched = "Display_General_Scale_Stretched";
        public const string Display_General_Scale_Identity = "Display_General_Scale_Identity";
        public const string Display_General_Scale_AspectRatioCenteredMax = "Display_General_Scale_AspectRatioCenteredMax";
        public const string Display_General_Scale_Custom = "Display_General_Scale_Custom";
        public const string Display_General_Scale_Preferred = "Display_General_Scale_Preferred";
        /// <summary>
        /// Four rotation keys, one per orientation name.
        /// </summary>
        public const string Display_General_Rotation_Landscape = "Display_General_Rotation_Landscape";
        public const string Display_General_Rotation_Portrait = "Display_General_Rotation_Portrait";
        public const string Display_General_Rotation_LandscapeFlipped = "Display_General_Rotation_LandscapeFlipped";
        public const string Display_General_Rotation_PortraitFlipped = "Display_General_Rotation_PortraitFlipped";
        public const string Display_General_Adaptive_Sync = "Display_General_Adaptive_Sync";
        public const string Display_General_Display_Processing = "Display_General_Display_Processing";
        public const string Display_General_Aspect_Ratio = "Display_General_Aspect_Ratio";
        public const string Display_General_Collage_Mode = "Display_General_Collage_Mode";
        public const string Display_General_OpenMicrosoftSetting = "Display_General_OpenMicrosoftSetting";
        // Color
        public const string Display_Color_Brightness_Toggle = "Display_Color_Brightness_Toggle";
        /// <summary>
        /// Brightness and contrast each have a toggle key, an all-channel key and one key for each
        /// of red, green and blue.
        /// </summary>
        public const string Display_Color_Brightness_AllColor = "Display_Color_Brightness_AllColor";
        public const string Display_Color_Brightness_Red = "Display_Color_Brightness_Red";
        public const string Display_Color_Brightness_Green = "Display_Color_Brightness_Green";
        public const string Display_Color_Brightness_Blue = "Display_Color_Brightness_Blue";
        public const string Display_Color_Contrast_Toggle = "Display_Color_Contrast_Toggle";
        public const string Display_Color_Contrast_AllColor = "Display_Color_Contrast_AllColor";
        public const string Display_Color_Contrast_Red = "Display_Color_Contrast_Red";
        public const string Display_Color_Contrast_Green = "Display_Color_Contrast_Green";
        public const string Display_Color_Contrast_Blue = "Display_Color_Contrast_Blue";
        /// <summary>
        /// Hue and saturation have one key each, with no per-channel split.
        /// </summary>
        public const string Display_Color_Hue = "Display_Color_Hue";
        public const string Display_Color_Saturation = "Display_Color_Saturation";

        /// <summary>
        /// Tab click keys, one for each display tab: General, Color and Information.
        /// </summary>
        public const string Display_General_Tab_Clicked = "Display_General_Tab_Clicked";

        public const string Display_Color_Tab_Clicked = "Display_Color_Tab_Clicked";

        public const string Display_Information_Tab_Clicked = "Display_Information_Tab_Clicked";
    }
}
