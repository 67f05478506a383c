/*
 * Declares TranslationId, the closed set of keys for the program's text resources: short labels,
 * messages, long help and legal texts, and a few values that are not prose, such as web addresses,
 * font-path strings and a character set. Each member carries a TranslationInfo attribute with
 * three string arguments. The first is a group label shared by neighbouring members, the second is
 * the English text, and the third is a free-form note that is often empty and is sometimes a
 * second long text. No member sets an explicit value, so each number is the member's position
 * counted from zero: Missing is 0, Empty 1, Space 2. Inserting, removing or reordering a member
 * therefore shifts the number of every member after it. The attribute data lives in metadata and
 * can be read only by reflecting over the enum's fields, while the member name is what ToString,
 * Enum.Parse and Enum.GetName work with.
 */
using System.ComponentModel;
namespace MIVOVEX.Core.Service.Localization
{
    /// <summary>
    /// No underlying type is given, so it is int. Any int converts to this type by cast:
    /// (TranslationId)99999 is a valid value that names no member, Enum.IsDefined returns false for
    /// it, and its ToString gives the digits. Related members sit in unbroken runs below, such as
    /// bitrates, frame rates, rotations and intensity levels, so each one lies at a fixed offset
    /// from the first of its run. The comments work those offsets out, and they hold only while
    /// each run stays contiguous and in the order written.
    /// </summary>
    public enum TranslationId
    {
        /// <summary>
        /// Value 0, which is also default(TranslationId). An unassigned field of this type, a fresh
        /// array element, and the out value of a failed Enum.TryParse all equal Missing. Its
        /// English text is three dots, so anything that resolves such a value gets a visible
        /// placeholder rather than nothing.
        /// </summary>
        [TranslationInfo("Missing","...", "")]
        Missing,
        /// <summary>
        /// Value 1. It shares the group label "Empty" with Space just below, so grouping members by
        /// the first attribute argument puts the two together.
        /// </summary>
        [TranslationInfo("Empty","", "")]
        Empty,
        /// <summary>
        /// Value 2, a single space character under the group label "Empty". string.IsNullOrEmpty is
        /// false for it, but string.IsNullOrWhiteSpace is true and Trim reduces it to a zero-length
        /// string. Code that trims or tests for white space therefore cannot tell it apart from
        /// Empty.
        /// </summary>
        [TranslationInfo("Empty"," ", "")]
        Space,
        /// <summary>
        /// Value 3. The text has the XAML FontFamily form: a font-file path, then '#' and the
        /// family name inside that file, then a comma and a fallback family. In that form the
        /// fallback is used for characters or cases the first family cannot supply. Placing the
        /// path under a text key means it is looked up like any other text rather than fixed in
        /// markup.
        /// </summary>
        [TranslationInfo("Font", "/Assets/Fonts/IntelClear_Rg.ttf#Intel Clear, Segoe UI", "")]
        FontFamily_Regular,
        /// <summary>
        /// Value 4. It has the same form as the regular font entry and differs only in the file
        /// named before '#'; the family name and fallback after it are identical. Both sit under
        /// the group label "Font" with empty notes.
        /// </summary>
        [TranslationInfo("Font", "/Assets/Fonts/IntelClear_Bd.ttf#Intel Clear, Segoe UI", "")]
        FontFamily_Bold,
        /// <summary>
        /// Accept and Decline are values 5 and 6 under the "Landing" group. Each note is the text
        /// followed by "desc".
        /// </summary>
        [TranslationInfo("Landing", "Accept", "Accept desc")]
        Landing_Page_Accept_Button_Text,
        [TranslationInfo("Landing", "Decline", "Decline desc")]
        Landing_Page_Decline_Button_Text,

        /// <summary>
        /// Eight navigation titles run without a break from value 7 (Home) to value 14 (Power). A
        /// title is therefore 7 plus its position in this run: Video, the third, is 9. Each note
        /// repeats the text followed by "menu item title".
        /// </summary>
        [TranslationInfo("Navigation", "Home", "Home menu item title")]
        Navigation_Menu_Title_Home,
        [TranslationInfo("Navigation", "Display", "Display menu item title")]
        Navigation_Menu_Title_Display,
        /// <summary>
        /// Video is 9 and System is 10 among the navigation titles. The word "Video" also appears
        /// as the group label of the video-profile members further down, but the group label and
        /// this text are separate strings.
        /// </summary>
        [TranslationInfo("Navigation", "Video", "Video menu item title")]
        Navigation_Menu_Title_Video,
        [TranslationInfo("Navigation", "System", "System menu item title")]
        Navigation_Menu_Title_System,
        [TranslationInfo("Navigation", "Support", "Support menu item title")]
        Navigation_Menu_Title_Support,
        [TranslationInfo("Navigation", "Preferences", "Preferences menu item title")]
        Navigation_Menu_Title_Preferences,
        /// <summary>
        /// Updates is value 13. Its text matches the title text of the Updates Dialog group, which
        /// is a separate member, so changing one leaves the other as it was.
        /// </summary>
        [TranslationInfo("Navigation", "Updates", "Updates menu item title")]
        Navigation_Menu_Title_Updates,
        [TranslationInfo("Navigation", "Power", "Power menu item title")]
        Navigation_Menu_Title_Power,

        /// <summary>
        /// Values 15 to 17. The English texts are written in capitals in the source; no member here
        /// converts case, so each translation has to supply its own casing. "GPU USAGE" also
        /// appears word for word at ProgramSettings_Profile_GPU_Usage.
        /// </summary>
        [TranslationInfo("General", "SETTINGS", "Column header for settings")]
        General_Column_Heading_Settings,
        [TranslationInfo("General", "VALUE", "Column header for setting value")]
        General_Column_Heading_Value,
        [TranslationInfo("General", "GPU USAGE", "Column header for gpu usage")]
        General_Column_Heading_GPU_Usage,

        /// <summary>
        /// Value 18, the first of the Custom Resolution run. That run continues without a break to
        /// CustomResolution_Minus at value 72, so any member inserted inside it shifts everything
        /// from there down to the end of the enum.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Custom", "CustomTitle")]
        CustomResolution_CustomText,

        /// <summary>
        /// Advanced Settings (19) and Advanced Custom Resolution (20) head the timing block that
        /// follows. Each timing term in that block gets a label and a description, and most also
        /// get Horizontal and Vertical variants.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Advanced Settings", "Advanced Settings desc")]
        CustomResolution_AdvancedSettings,

        [TranslationInfo("Custom Resolution", "Advanced Custom Resolution", "Advanced Custom Resolution desc")]
        CustomResolution_AdvancedResolution,

        /// <summary>
        /// Pixel Clock is 21 and its description is 22, the only timing term without Horizontal and
        /// Vertical variants. As the description puts it, the clock must fit a whole frame into one
        /// refresh cycle: total pixels per line × total lines × refresh rate. For 2200 × 1125 at 60
        /// Hz that is 148,500,000 pixels per second, or 148.5 MHz.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Pixel Clock", "Pixel Clock for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_PixelClock,
        /// <summary>
        /// A regular string literal split across source lines only at the attribute arguments, so
        /// the text itself has no line break. The label above and this description share the same
        /// note, so the note alone cannot tell them apart.
        /// </summary>
        [TranslationInfo("Custom Resolution",
            "Pixel clock is the speed (in MHz) at which the pixels are transmitted, so a full frame of pixels fits within one refresh cycle. It is mainly dependent on the horizontal and vertical resolutions (width and height) as well as the refresh rate.", "Pixel Clock for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_PixelClock_Description,

        /// <summary>
        /// Front Porch holds values 23 to 26: label, description, Horizontal, Vertical. Along a
        /// line the four timing parts add up to the total: active + front porch + sync width + back
        /// porch. With 1920 + 88 + 44 + 148 that gives 2200, the line total used in the pixel-clock
        /// example.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Front Porch", "Front Porch for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_FrontPorch,
        /// <summary>
        /// The \" escapes put literal double quotes around "front porch" in the text. The Back
        /// Porch, Sync Polarity and Retro Scaling texts use the same escape, and removing the
        /// backslash would end the literal early and fail to compile.
        /// </summary>
        [TranslationInfo("Custom Resolution",
            "The \"front porch\" is the dead space that typically is hidden behind your monitor frame (horizontal = left,  vertical = top), or a break before/after the horizontal sync. Start at 1.5 and play with your settings.", "Front Porch for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_FrontPorch_Description,

        /// <summary>
        /// The Horizontal and Vertical variants reuse the label's note unchanged. Across the block,
        /// each term's variants come right after its description, Horizontal first, which places
        /// Horizontal at description + 1 and Vertical at description + 2.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Front Porch Horizontal", "Front Porch for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_FrontPorch_Horizontal,
        [TranslationInfo("Custom Resolution", "Front Porch Vertical", "Front Porch for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_FrontPorch_Vertical,

        /// <summary>
        /// Back Porch holds values 27 to 30. On the vertical axis the same sum runs in lines: 1080
        /// active + 4 front porch + 5 sync + 36 back porch = 1125 total lines. That is the 1125
        /// used in the pixel-clock example.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Back Porch", "Back Porch for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_BackPorch,
        /// <summary>
        /// Its wording parallels the Front Porch description, with the sides swapped (right and
        /// bottom instead of left and top) and a different starting figure; both are single-line
        /// regular literals with \" escapes.
        /// </summary>
        [TranslationInfo("Custom Resolution",
            "The \"back porch\" is the dead space that is typically hidden behind your monitor frame (horizontal = right, vertical = bottom), or a break before/after the horizontal sync. Start at 4.7 and play with your settings.", "Back Porch for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_BackPorch_Description,

        [TranslationInfo("Custom Resolution", "Back Porch Horizontal", "Back Porch for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_BackPorch_Horizontal,
        [TranslationInfo("Custom Resolution", "Back Porch Vertical", "Back Porch for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_BackPorch_Vertical,

        /// <summary>
        /// Sync Width holds values 31 to 34. In the 1920-wide example the horizontal sync takes 44
        /// pixel clocks; at 148.5 MHz each clock lasts about 6.73 ns, so the pulse lasts about 0.30
        /// µs (44 / 148,500,000).
        /// </summary>
        [TranslationInfo("Custom Resolution", "Sync Width", "Sync Width for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_SyncWidth,
        /// <summary>
        /// The attribute's three arguments span several source lines, but each argument is one
        /// literal, so neither the text nor the note contains a line break.
        /// </summary>
        [TranslationInfo("Custom Resolution",
            "When your monitor is finished sending each line to your display, it needs to tell it to start over again at the top. The Sync Width is the time (in hundredths of a second) it takes to perform this.",
            "Sync Width for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_SyncWidth_Description,

        [TranslationInfo("Custom Resolution", "Sync Width Horizontal", "Sync Width for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_SyncWidth_Horizontal,
        [TranslationInfo("Custom Resolution", "Sync Width Vertical", "Sync Width for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_SyncWidth_Vertical,

        /// <summary>
        /// Active holds values 35 to 38. In the worked timing, active is 1920 of the 2200 pixels on
        /// a line, so 280 pixels, about 12.7 %, of each line fall in the front porch, sync and back
        /// porch.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Active", "Active for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_Active,
        /// <summary>
        /// The description mentions a 6-pixel overscan border. Nothing in this enum uses that
        /// figure; it exists only inside the text.
        /// </summary>
        [TranslationInfo("Custom Resolution",
            "Active area is the viewable area added with 6 overscan border pixels. In some other VGA timing tables those border pixels are included in back and front porch.",
            "Active for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_Active_Description,

        [TranslationInfo("Custom Resolution", "Active Horizontal", "Active for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_Active_Horizontal,
        [TranslationInfo("Custom Resolution", "Active Vertical", "Active for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_Active_Vertical,

        /// <summary>
        /// Sync Polarity holds values 39 to 42. Its description wraps "correct" in \" escapes, so
        /// the text shows the word in double quotes.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Sync Polarity", "Sync Polarity for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_SyncPolarity,
        [TranslationInfo("Custom Resolution",
            "Sync polarity is a video signal sync property setting. There is no \"correct\" setting on this, so check your user manual for the proper settings.",
            "Sync Polarity for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_SyncPolarity_Description,

        [TranslationInfo("Custom Resolution", "Sync Polarity Horizontal", "Sync Polarity for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_SyncPolarity_Horizontal,
        [TranslationInfo("Custom Resolution", "Sync Polarity Vertical", "Sync Polarity for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_SyncPolarity_Vertical,

        /// <summary>
        /// Scan Rate holds values 43 to 46. The horizontal rate is the pixel clock divided by the
        /// line total: 148,500,000 / 2200 = 67,500 lines per second, or 67.5 kHz. The vertical rate
        /// is that divided by the line count: 67,500 / 1125 = 60 Hz.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Scan Rate", "Scan Rate for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_ScanRate,
        /// <summary>
        /// The description names both kHz and Hz because the horizontal and vertical rates usually
        /// differ by three orders of magnitude, as in 67.5 kHz against 60 Hz in the worked timing.
        /// </summary>
        [TranslationInfo("Custom Resolution",
            "Scan rate is how quickly a display is able to redraw. The higher the scan rate, the more steady the image appears. Scan rate is commonly displayed in kHz or Hz. Horizontal Scan rate refers to the number of pixels in each line and Vertical Scan Rate refers to the number of times the screen is refreshed each second.",
            "Scan Rate for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_ScanRate_Description,

        [TranslationInfo("Custom Resolution", "Scan Rate Horizontal", "Scan Rate for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_ScanRate_Horizontal,
        [TranslationInfo("Custom Resolution", "Scan Rate Vertical", "Scan Rate for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_ScanRate_Vertical,

        /// <summary>
        /// Total holds values 47 to 50. The pixels per frame are the product of the two totals:
        /// 2200 × 1125 = 2,475,000. Multiplied by 60 frames a second, that gives back the 148.5 MHz
        /// pixel clock, which ties the whole block's worked figures together.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Total", "Total for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_Total,
        /// <summary>
        /// Value 48. Like the other timing descriptions it shares its note with the label and the
        /// two variants around it.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Total Frame Time is the total horizontal and vertical pixel counts.", "Total for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_Total_Desciption,

        [TranslationInfo("Custom Resolution", "Total Frame Time Horizontal", "Total for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_Total_Horizontal,
        [TranslationInfo("Custom Resolution", "Total Frame Time Vertical", "Total for Advanced Custom Resolution")]
        CustomResolution_AdvancedResolution_Total_Vertical,

        /// <summary>
        /// Basic Settings is value 51 and Timing Standard is 52. Its description follows at 53, and
        /// the four standard names come later, at 64 to 67.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Basic Settings", "Basic Settings Text")]
        CustomResolution_BasicSettings,
        [TranslationInfo("Custom Resolution", "Timing Standard", "Timing Standard desc")]
        CustomResolution_TimingStandard,
        /// <summary>
        /// The \n escapes split the text into an opening paragraph and four lines, each starting
        /// with "- " and naming one timing standard. The order is GTF, CVT, CVT-RB, CEA, the same
        /// order as the four short labels at 64 to 67. Two spaces sit before the first \n and
        /// remain part of the text.
        /// </summary>
        [TranslationInfo("Custom Resolution",
            "When a picture is translated from the graphics card to the display, it is done one pixel at a time, scanning each line from left to right. Each pixel needs some time for transmission, but there is some additional time needed at the beginning and end of each line (horizontal front porch and sync), and at the beginning and end of each frame (vertical front porch and sync).  \n- GTF (Generalized Timing Formula) is an industry-standard timing for most displays; generally this is older technology.\n- CVT (Coordinated Video Timings) is a newer standard for display timings.\n- CVT-RB (Coordinated Video Timing - Reduced Blanking) allows for reduced blanking periods and higher frame rate.\n- CEA (Consumer Electronics Association) 861 is the most modern display driver, supporting Ultra HD and widescreen video formats.", "Timing Standard desc")]
        CustomResolution_TimingStandard_Description,
        /// <summary>
        /// Width (54, description 55) and Height (56, description 57) follow the
        /// label-then-description pattern. Both descriptions give pixels as the unit.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Width", "Width for Custom")]
        CustomResolution_Width,
        [TranslationInfo("Custom Resolution", "Total width of the screen (in pixels)", "Width for Custom")]
        CustomResolution_Width_Description,
        [TranslationInfo("Custom Resolution", "Height", "Height for Custom")]
        CustomResolution_Height,
        [TranslationInfo("Custom Resolution", "Total height of the screen (in pixels)", "Height for Custom")]
        CustomResolution_Height_Description,
        /// <summary>
        /// Interlaced is value 58 and its description is 59; the description is a regular literal
        /// on one line.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Interlaced", "Interlaced for Custom")]
        CustomResolution_Interlaced,
        [TranslationInfo("Custom Resolution",
            "The frequency (in Hertz) a screen is refreshed every second. Older (less expensive) displays tend to be 60 Hertz, while newer displays are 120 or 240 Hertz.",
            "Interlaced for Custom")]
        CustomResolution_Interlaced_Description,
        /// <summary>
        /// Refresh Rate is 60 and its description is 61. A rate R gives a frame period of 1/R
        /// seconds: about 16.7 ms at 60 Hz, 8.3 ms at 120 Hz and 4.2 ms at 240 Hz, the three
        /// figures the description mentions.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Refresh Rate", "Refresh Rate for Custom")]
        CustomResolution_RefreshRate,
        [TranslationInfo("Custom Resolution",
            "The frequency (in Hertz) a screen is refreshed every second. Older (less expensive) displays tend to be 60 Hertz, while newer displays are 120 or 240 Hertz.",
            "Refresh Rate for Custom")]
        CustomResolution_RefreshRate_Description,
        /// <summary>
        /// Underscan is 62 and its description is 63. The percent sign belongs to the label text
        /// itself, not to any number placed beside it.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Underscan %", "Underscan for Custom")]
        CustomResolution_Underscan,
        [TranslationInfo("Custom Resolution",
            "Underscans are the black bars that appear on the sides of your screen. They are there because video was probably filmed in a different aspect ratio than your monitor. Adjust these percentages to remove the black bars.",
            "Underscan for Custom")]
        CustomResolution_Underscan_Description,

        /// <summary>
        /// The four timing-standard labels are values 64 to 67, at offsets 0 to 3 from
        /// CustomResolution_TimingStandard_GTF. The order matches the bullet lines in the Timing
        /// Standard description. Each note expands the label only slightly.
        /// </summary>
        [TranslationInfo("Custom Resolution", "GTF", "GTF Timing Standard")]
        CustomResolution_TimingStandard_GTF,
        [TranslationInfo("Custom Resolution", "CVT", "CVT Timing Standard")]
        CustomResolution_TimingStandard_CVT,
        [TranslationInfo("Custom Resolution", "CVT-RB", "CVT-RB Timing Standard")]
        CustomResolution_TimingStandard_CVTRB,
        [TranslationInfo("Custom Resolution", "CEA-861", "CEA 861 Timing Standard")]
        CustomResolution_TimingStandard_CEA861,
        /// <summary>
        /// Custom Resolution text (68), Horizontal (69) and Vertical (70) are general words in this
        /// group. They are separate from the _Horizontal and _Vertical variants of each timing term
        /// above.
        /// </summary>
        [TranslationInfo("Custom Resolution", "Custom Resolution", "Custom Resolution Text")]
        CustomResolution_Text,
        [TranslationInfo("Custom Resolution", "Horizontal", "Horizontal Text")]
        CustomResolution_Horizontal,
        [TranslationInfo("Custom Resolution", "Vertical", "Vertical Text")]
        CustomResolution_Vertical,
        /// <summary>
        /// Plus (71) and Minus (72) each hold one ASCII character and end the Custom Resolution
        /// run. As keys they resolve like any other member, rather than as characters written into
        /// markup.
        /// </summary>
        [TranslationInfo("Custom Resolution", "+", "Plus Sign")]
        CustomResolution_Plus,
        [TranslationInfo("Custom Resolution", "-", "Minus Sign")]
        CustomResolution_Minus,

        /// <summary>
        /// The Custom Scaling Dialog group covers values 73 to 76, all with empty notes. The
        /// horizontal and vertical scale labels are separate from the Horizontal and Vertical words
        /// at 69 and 70.
        /// </summary>
        [TranslationInfo("Custom Scaling Dialog", "Custom Scaling", "")]
        CustomScaling_Title,
        [TranslationInfo("Custom Scaling Dialog", "Horizontal Scale", "")]
        CustomScaling_HorizontalScale,
        [TranslationInfo("Custom Scaling Dialog", "Vertical Scale", "")]
        CustomScaling_VerticalScale,
        [TranslationInfo("Custom Scaling Dialog", "Edit", "")]
        CustomScaling_EditText,

        /// <summary>
        /// Home_Left_Button (77) and Home_Right_Button (78) describe direction in their names,
        /// while the texts describe sequence as "Previous item" and "Next item". Both have empty
        /// notes.
        /// </summary>
        [TranslationInfo("Home Page", "Previous item", "")]
        Home_Left_Button,
        [TranslationInfo("Home Page", "Next item", "")]
        Home_Right_Button,

        /// <summary>
        /// Value 79, the first of the Home Page tabs. The tab titles are not contiguous: the link
        /// and link-text members sit between Games and Programs.
        /// </summary>
        [TranslationInfo("Home Page", "Games", "Game Tab Title")]
        Home_Tab_Title_Games,

        /// <summary>
        /// The text is a web address, not prose, kept under the Home Page group. The note marks it
        /// as the English-language link, so another locale's copy of this member can carry a
        /// different address. Nothing in the enum checks that the string is a well-formed URI.
        /// </summary>
        [TranslationInfo("Home Page", "https://gameplay.intel.example/en-us", "English Link for Intel Gameplay")]
        Home_Intel_GamePlay_Link,

        [TranslationInfo("Home Page", "Intel Gameplay", "Intel Gameplay Text")]
        Home_Intel_GamePlay_Text,

        /// <summary>
        /// The Programs, Capture and Capture Profile tab titles follow here. The global-settings
        /// tab title comes further down, after the view and sort members.
        /// </summary>
        [TranslationInfo("Home Page", "Programs", "Program Tab Title")]
        Home_Tab_Title_Programs,

        [TranslationInfo("Home Page", "Capture", "Capture Tab Title")]
        Home_Tab_Title_Capture,

        [TranslationInfo("Home Page", "Capture Profile", "Capture Profile")]
        Home_Tab_Title_Capture_Profile,

        /// <summary>
        /// List View and Grid View are a pair whose notes both mention games, although the texts
        /// say nothing about games.
        /// </summary>
        [TranslationInfo("Home Page", "List View", "List View for Games")]
        Home_List_View,

        [TranslationInfo("Home Page", "Grid View", "Grid View for Games")]
        Home_Grid_View,

        /// <summary>
        /// Home_Sort_Games and Home_Add_Games carry full phrases, while Home_Button_Sort and
        /// Home_Button_Add further down carry the single words "Sort" and "Add". They are four
        /// independent members.
        /// </summary>
        [TranslationInfo("Home Page", "Sort Games", "Sorting the games")]
        Home_Sort_Games,

        [TranslationInfo("Home Page", "Add Games", "Adding the games")]
        Home_Add_Games,

        /// <summary>
        /// The member name says Extra while the text says "More Options". The note is the text
        /// followed by "desc", the same pattern used by the landing-page buttons.
        /// </summary>
        [TranslationInfo("Home Page", "More Options", "More Options desc")]
        Home_Extra_Options,

        [TranslationInfo("Home Page", "Global Settings", "Global Settings Title")]
        Home_Tab_Title_Global,

        /// <summary>
        /// Games and programs come as parallel pairs in the Home Page group. These two group
        /// titles, the two empty-state descriptions and the two manual-select descriptions each
        /// have a game version and a program version. A wording change to one does not carry over
        /// to its counterpart.
        /// </summary>
        [TranslationInfo("Home Page", "My Games", "Title of games items group")]
        Home_Group_Title_Games,
        [TranslationInfo("Home Page", "My Programs", "Title of programs items group")]
        Home_Group_Title_Programs,
        /// <summary>
        /// RECENT and FEATURED are capitals in the source. Home_Menu_SortByRecent further down
        /// holds "Recent" in mixed case as a separate member.
        /// </summary>
        [TranslationInfo("Home Page", "RECENT", "Title recent items")]
        Home_Title_Recent,
        [TranslationInfo("Home Page", "FEATURED", "Title featured items")]
        Home_Title_Featured,
        [TranslationInfo("Home Page", "Sort", "Title of sort button")]
        Home_Button_Sort,
        [TranslationInfo("Home Page", "Add", "Title of add button")]
        Home_Button_Add,

        /// <summary>
        /// There is one empty-state title but two descriptions after it, one for games and one for
        /// programs. The title text reads the same in both modes while the description changes.
        /// </summary>
        [TranslationInfo("Home Page", "The Perfect Experience Awaits You", "Title for on-boarding empty list state")]
        Home_EmptyState_Title,
        [TranslationInfo("Home Page", "Link all your games in a few quick steps to unlock powerful optimization options for your games.", "description for on-boarding empty list state")]
        Home_EmptyState_Description,

        /// <summary>
        /// The program wording of the empty-state description sits after the game one, not next to
        /// Home_Group_Title_Programs; the two _Program_ members here follow their game
        /// counterparts.
        /// </summary>
        [TranslationInfo("Home Page", "Link all your programs in a few quick steps to unlock powerful optimization options for your programs.", "description for on-boarding empty list state")]
        Home_EmptyState_Program_Description,

        /// <summary>
        /// The auto-detect mode has a single description, worded for games, while manual selection
        /// further down has both a game and a program description.
        /// </summary>
        [TranslationInfo("Home Page", "Auto Detect", "Title for scanning for programs mode")]
        Home_AutoDetect_Title,
        [TranslationInfo("Home Page", "We will scan for all supported games and allow you to select which ones you want to add.", "description for scanning for games mode")]
        Home_AutoDetect_Description,
        [TranslationInfo("Home Page", "Manually Select", "Title for manual game selection mode")]
        Home_ManualSelect_Title,
        [TranslationInfo("Home Page", "Select a game to add to your library.", "description for manual game selection mode")]
        Home_ManualSelect_Description,
        [TranslationInfo("Home Page", "Select a program to add to your library.", "description for manual program selection mode")]
        Home_ManualSelect_Program_Description,

        /// <summary>
        /// "Optimization" here matches ProgramSettings_ActiveOptimization_Title word for word. The
        /// last-opened titles differ only in case: "Last opened" here against "Last Opened" in
        /// Program Settings.
        /// </summary>
        [TranslationInfo("Home Page", "Optimization", "Title for active setting optimization profile")]
        Home_SelectedItem_ActiveOptimization_Title,
        [TranslationInfo("Home Page", "Last opened", "Title for last opened value")]
        Home_SelectedItem_LastOpened_Title,

        /// <summary>
        /// "Learn More" also appears at HelpInfo_Popup_Learn_Button; the two are separate members
        /// with different notes.
        /// </summary>
        [TranslationInfo("Home Page", "Learn More", "Title for featured item action button")]
        Home_FeatureItem_Button_More,

        /// <summary>
        /// Optimize All heads the Home menu labels. SettingInfo_OptimizeAllPrograms further down
        /// names the matching setting with different text.
        /// </summary>
        [TranslationInfo("Home Page", "Optimize All", "Optimize All Menu Option")]
        Home_Menu_OptimizeAll,
        /// <summary>
        /// The text ends in the single ellipsis character U+2026, not three full stops, as does its
        /// _PGM counterpart. The source file must be saved in an encoding that keeps that
        /// character, or the text changes. The _PGM suffix marks the program wording of a
        /// game-worded member.
        /// </summary>
        [TranslationInfo("Home Page", "Remove Games…", "Edit-Remove Programs menu label")]
        Home_Menu_EditPrograms,
        [TranslationInfo("Home Page", "Remove Programs…", "Edit-Remove Programs menu label")]
        Home_Menu_EditPrograms_PGM,
        [TranslationInfo("Home Page", "Re-Scan for Updates", "Re-Scan For Optimization label")]
        Home_Menu_RescanPrograms,
        /// <summary>
        /// Sort by Name and Sort by Recent carry only the words "Name" and "Recent"; the "Sort"
        /// wording comes from Home_Button_Sort.
        /// </summary>
        [TranslationInfo("Home Page", "Name", "Sort by Name menu label")]
        Home_Menu_SortByName,
        [TranslationInfo("Home Page", "Recent", "Sort by Recent menu label")]
        Home_Menu_SortByRecent,
        /// <summary>
        /// The last three Home menu labels have close twins in Program Settings. "Change Location"
        /// corresponds to ProgramSettings_Menu_ChangeLocation ("Change Program Location"), and
        /// "Remove from Library" matches ProgramSettings_Menu_Remove word for word.
        /// </summary>
        [TranslationInfo("Home Page", "Edit Settings", "Edit program settings menu label")]
        Home_Menu_EditSettings,
        [TranslationInfo("Home Page", "Change Location", "Change program location menu label")]
        Home_Menu_ChangeLocation,
        [TranslationInfo("Home Page", "Remove from Library", "Remove program menu label")]
        Home_Menu_Remove,

        /// <summary>
        /// "Default" is also the text of Video_Profile_Default_Video; these are two members with
        /// the same English text under different groups.
        /// </summary>
        [TranslationInfo("Capture", "Default", "Default Capture Profile")]
        Capture_Profile_Default_Video,

        /// <summary>
        /// The note reads "Desktop" while the text reads "Save to Local Disk". Capture_Stream is
        /// its counterpart, with note and text both "Stream".
        /// </summary>
        [TranslationInfo("Capture", "Save to Local Disk", "Desktop")]
        Capture_Desktop,
        [TranslationInfo("Capture", "Stream", "Stream")]
        Capture_Stream,

        [TranslationInfo("Capture", "Browse", "Browse button")]
        Capture_BrowseButton,
        /// <summary>
        /// Mbps and Kbps hold only unit names. With decimal prefixes, 1 Mbps is 1000 Kbps, so a
        /// video bitrate of 8 Mbps equals 8000 Kbps.
        /// </summary>
        [TranslationInfo("Capture", "Mbps", "Mbps desc")]
        Capture_MbpsDesc,
        [TranslationInfo("Capture", "Kbps", "Kbps desc")]
        Capture_KbpsDesc,

        /// <summary>
        /// Ten audio bitrates form one unbroken run, at offsets 0 to 9 from
        /// Capture_AudioBitrate_64: offset 3 is _128 and offset 9 is _384. Each member's text and
        /// note are identical. The unit is written inside each text, unlike the bare unit held by
        /// Capture_KbpsDesc.
        /// </summary>
        [TranslationInfo("Capture", "64 kbps", "64 kbps")]
        Capture_AudioBitrate_64,
        [TranslationInfo("Capture", "96 kbps", "96 kbps")]
        Capture_AudioBitrate_96,
        [TranslationInfo("Capture", "120 kbps", "120 kbps")]
        Capture_AudioBitrate_120,
        /// <summary>
        /// Offset 3 of the bitrate run. The run is ascending, so comparing two of these members by
        /// numeric value orders them the same way as their bitrates: _128 &lt; _192 because 3 &lt;
        /// 4.
        /// </summary>
        [TranslationInfo("Capture", "128 kbps", "128 kbps")]
        Capture_AudioBitrate_128,
        [TranslationInfo("Capture", "192 kbps", "192 kbps")]
        Capture_AudioBitrate_192,
        [TranslationInfo("Capture", "224 kbps", "224 kbps")]
        Capture_AudioBitrate_224,
        [TranslationInfo("Capture", "256 kbps", "256 kbps")]
        Capture_AudioBitrate_256,
        [TranslationInfo("Capture", "288 kbps", "288 kbps")]
        Capture_AudioBitrate_288,
        [TranslationInfo("Capture", "320 kbps", "320 kbps")]
        Capture_AudioBitrate_320,
        /// <summary>
        /// _384 is the last bitrate, at offset 9 from _64. A new bitrate placed between existing
        /// ones keeps ascending order but moves every later member's value by one.
        /// </summary>
        [TranslationInfo("Capture", "384 kbps", "384 kbps")]
        Capture_AudioBitrate_384,

        /// <summary>
        /// Seven frame-rate members form one run from _25 (offset 0) to _144 (offset 6). The text
        /// is only the number, while the note appends "FPS". Frame time is 1000 / rate ms: 40 ms at
        /// 25, about 16.7 ms at 60, about 6.9 ms at 144.
        /// </summary>
        [TranslationInfo("Capture", "25", "25FPS")]
        Capture_FPS_25,
        [TranslationInfo("Capture", "30", "30FPS")]
        Capture_FPS_30,
        [TranslationInfo("Capture", "48", "48FPS")]
        Capture_FPS_48,
        [TranslationInfo("Capture", "50", "50FPS")]
        Capture_FPS_50,
        /// <summary>
        /// _60 is offset 4 in the frame-rate run. Like its neighbours its text is a plain number,
        /// so formatting it as a rate needs the unit from SettingInfo_Capture_FPS or elsewhere.
        /// </summary>
        [TranslationInfo("Capture", "60", "60FPS")]
        Capture_FPS_60,
        [TranslationInfo("Capture", "100", "100FPS")]
        Capture_FPS_100,
        [TranslationInfo("Capture", "144", "144FPS")]
        Capture_FPS_144,

        /// <summary>
        /// Four resolutions form one run, at offsets 0 to 3 from _720. The suffix of each name
        /// equals the line count in the text: _1080 is "1080p". At 16:9 these are commonly 1280 ×
        /// 720 = 921,600 and 1920 × 1080 = 2,073,600 pixels.
        /// </summary>
        [TranslationInfo("Capture", "720p", "720p")]
        Capture_VideoResolution_720,
        [TranslationInfo("Capture", "1080p", "1080p")]
        Capture_VideoResolution_1080,
        [TranslationInfo("Capture", "1440p", "1440p")]
        Capture_VideoResolution_1440,
        /// <summary>
        /// 2160p at 16:9 is 3840 × 2160 = 8,294,400 pixels, four times the 1080p count, the same
        /// factor the 4K description in Display General Info states.
        /// </summary>
        [TranslationInfo("Capture", "2160p", "2160p")]
        Capture_VideoResolution_2160,

        /// <summary>
        /// Both extensions keep their leading dot, the same form Path.GetExtension returns. That
        /// method keeps the file name's case, so "clip.MP4" gives ".MP4", which an ordinal
        /// comparison does not treat as equal to ".mp4". StringComparison.OrdinalIgnoreCase does.
        /// </summary>
        [TranslationInfo("Capture", ".flv", ".flv")]
        Capture_VideoFileTypes_FLV,
        [TranslationInfo("Capture", ".mp4", ".mp4")]
        Capture_VideoFileTypes_MP4,

        /// <summary>
        /// A recording-error title whose detail text comes a few members later, after the
        /// audio-not-found pair. The audio pair forms its own title and detail.
        /// </summary>
        [TranslationInfo("Capture", "Can't Start Recording", "recording error label")]
        CaptureError_Recording,
        [TranslationInfo("Capture", "Error finding Audio", "recording error label")]
        CaptureError_AudioNotFound_Error_Recording,
        /// <summary>
        /// The detail for the audio title above. Its second sentence depends on audio capture being
        /// enabled, a setting named by SettingInfo_Capture_EnableAudioCapture further down.
        /// </summary>
        [TranslationInfo("Capture", "Looks like we were not able to find any Audio Renderer on this device. Recording might not work if audio capture is enabled.", "recording error detail")]
        CaptureError_AudioNotFound_Error_Detail,
        [TranslationInfo("Capture", "Something went wrong when trying to start recording. Make sure all settings are correct and try again.", "recording error detail")]
        CaptureError_Recording_Detail,
        /// <summary>
        /// The SettingInfo_Capture_ members sit under the group label "Capture", not "Setting
        /// Info". The first argument follows the section the text belongs to, not the member-name
        /// prefix.
        /// </summary>
        [TranslationInfo("Capture", "Video Bitrate", "Bitrate label")]
        SettingInfo_Capture_Bitrate,
        [TranslationInfo("Capture", "Amount of video data transferred per second. A smaller bitrate means a smaller file size.", "Bitrate detail")]
        SettingInfo_Capture_Bitrate_Detail,

        /// <summary>
        /// InvalidFileName belongs to the CaptureError_TitanReturn_ family but sits apart from the
        /// main run of those errors further down.
        /// </summary>
        [TranslationInfo("Capture", "Please change the file name.", "unknown error desc")]
        CaptureError_TitanReturn_InvalidFileName,

        /// <summary>
        /// Filed under "Message Box" although it sits among capture members. Position in the enum
        /// and the group label are independent, so moving it elsewhere in the file would change its
        /// number but not its group.
        /// </summary>
        [TranslationInfo("Message Box", "You cannot rename this profile.", "message")]
        MessageBox_VideoProfile_Rename_Readonly_Details,

        /// <summary>
        /// Show Cursor and its detail form a label/detail pair, the pattern every capture setting
        /// below follows: a label member, then the same name with _Detail.
        /// </summary>
        [TranslationInfo("Capture", "Show Cursor", "Enable Mouse Capture label")]
        SettingInfo_Capture_EnableMouse,
        [TranslationInfo("Capture", "Allow mouse to be visible in captured video.", "Enable Mouse Capture desc")]
        SettingInfo_Capture_EnableMouse_Detail,

        [TranslationInfo("Capture", "Resolution", "Resolution label")]
        SettingInfo_Capture_Resolution,
        [TranslationInfo("Capture", "Video quality of replay files", "Resolution desc")]
        SettingInfo_Capture_Resolution_Detail,

        /// <summary>
        /// When streaming is off, the detail says capture goes to a file. The file-related settings
        /// (File Location, Output File Name, File Format) appear further down in this group.
        /// </summary>
        [TranslationInfo("Capture", "Enable Streaming", "Enable Streaming label")]
        SettingInfo_Capture_EnableStreaming,
        [TranslationInfo("Capture", "Stream to a URL. If disabled, the capture will be saved to a file instead.", "Enable Streaming desc")]
        SettingInfo_Capture_EnableStreaming_Detail,

        /// <summary>
        /// Note that _StreamToLocation_Detail reuses the label's note, and so do the three
        /// destination options that follow a few members below.
        /// </summary>
        [TranslationInfo("Capture", "Stream to Location", "stream to location label")]
        SettingInfo_Capture_StreamToLocation,
        [TranslationInfo("Capture", "Save or stream your captured footage", "stream to location label")]
        SettingInfo_Capture_StreamToLocation_Detail,

        /// <summary>
        /// Output File Name is a label whose detail sits later, after File Location's detail, so
        /// the label and detail of this setting are not adjacent.
        /// </summary>
        [TranslationInfo("Capture", "Output File Name", "filename label")]
        SettingInfo_Capture_FileName,

        /// <summary>
        /// Three destination options in one run: local file, streaming provider, local network.
        /// Each text names examples in parentheses, and all three share one note.
        /// </summary>
        [TranslationInfo("Capture", "Local File (Hard Drive, SSD)", "stream to location label")]
        SettingInfo_Capture_StreamToLocation_Local,
        [TranslationInfo("Capture", "Streaming Provider (YouTube, Twitch, etc.)", "stream to location label")]
        SettingInfo_Capture_StreamToLocation_StreamingProvider,
        [TranslationInfo("Capture", "Local Network (Alexa, Smart TV, etc.)", "stream to location label")]
        SettingInfo_Capture_StreamToLocation_LocalNetwork,

        /// <summary>
        /// Streaming URL has a label, detail and placeholder text followed by four notifications,
        /// all under "Capture".
        /// </summary>
        [TranslationInfo("Capture", "Streaming URL", "Stream URL label")]
        SettingInfo_Capture_StreamURL,
        [TranslationInfo("Capture", "Public location for in-game streaming", "Stream URL desc")]
        SettingInfo_Capture_StreamURL_Detail,
        /// <summary>
        /// The braces around STREAM KEY are literal characters. string.Format reads '{' as the
        /// start of a format item and STREAM KEY is not a valid index, so passing this text through
        /// string.Format throws FormatException. A composite format string has to write literal
        /// braces doubled, as "{{" and "}}".
        /// </summary>
        [TranslationInfo("Capture", "rtmp://live.twitch.tv/app/{STREAM KEY}", "Stream URL placeholder")]
        SettingInfo_Capture_StreamURL_PlaceHolder,
        /// <summary>
        /// Four notifications share one note. Their order is Streaming Started, Recording Started,
        /// Streaming Stopped, Recording Stopped, so start and stop for the same activity are two
        /// members apart: Streaming Started plus 2 is Streaming Stopped.
        /// </summary>
        [TranslationInfo("Capture", "Streaming Started", "Stream URL desc")]
        SettingInfo_Capture_StartStreaming_Notification,
        [TranslationInfo("Capture", "Recording Started", "Stream URL desc")]
        SettingInfo_Capture_StartRecording_Notification,
        [TranslationInfo("Capture", "Streaming Stopped", "Stream URL desc")]
        SettingInfo_Capture_StopStreaming_Notification,
        [TranslationInfo("Capture", "Recording Stopped", "Stream URL desc")]
        SettingInfo_Capture_StopRecording_Notification,

        /// <summary>
        /// File Location's label and detail pair, followed by the detail of Output File Name. The
        /// two details share the note "Folder desc".
        /// </summary>
        [TranslationInfo("Capture", "File Location", "Folder label")]
        SettingInfo_Capture_FolderLocation,
        [TranslationInfo("Capture", "Location on your hard drive to store files", "Folder desc")]
        SettingInfo_Capture_FolderLocation_Detail,
        [TranslationInfo("Capture", "The name of the video file captured, which is then stored in capture folder.", "Folder desc")]
        SettingInfo_Capture_FileName_Detail,

        /// <summary>
        /// File Format's label and detail. The choices themselves are the two extension members,
        /// Capture_VideoFileTypes_FLV and _MP4.
        /// </summary>
        [TranslationInfo("Capture", "File Format", "Format label")]
        SettingInfo_Capture_FileType,
        [TranslationInfo("Capture", "What format to use when saving local capture", "Format desc")]
        SettingInfo_Capture_FileType_Detail,

        /// <summary>
        /// FPS's label and detail. The values offered are the Capture_FPS_ run above, whose texts
        /// are bare numbers.
        /// </summary>
        [TranslationInfo("Capture", "FPS", "FPS label")]
        SettingInfo_Capture_FPS,
        [TranslationInfo("Capture", "Smaller FPS = smaller file size", "FPS desc")]
        SettingInfo_Capture_FPS_Detail,

        /// <summary>
        /// Capture Content's detail is phrased as a question ending with "?", unlike the
        /// statement-form details around it.
        /// </summary>
        [TranslationInfo("Capture", "Capture Content", "Display label")]
        SettingInfo_Capture_CaptureContent,
        [TranslationInfo("Capture", "How much of your screen do you want to capture?", "Display desc")]
        SettingInfo_Capture_CaptureContent_Detail,

        /// <summary>
        /// Audio Capture's label and detail come first, then Audio Bitrate's. Audio Bitrate's
        /// detail reuses the note "Enable Audio desc".
        /// </summary>
        [TranslationInfo("Capture", "Audio Capture", "Enable Audio label")]
        SettingInfo_Capture_EnableAudioCapture,
        [TranslationInfo("Capture", "Allow audio to be captured with video.", "Enable Audio desc")]
        SettingInfo_Capture_EnableAudioCapture_Detail,

        [TranslationInfo("Capture", "Audio Bitrate", "Audio Bitrate label")]
        SettingInfo_Capture_AudioBitrate,
        [TranslationInfo("Capture", "Amount of audio data transferred per second. Audio quality generally increases with a higher bitrate.", "Enable Audio desc")]
        SettingInfo_Capture_AudioBitrate_Detail,
        /// <summary>
        /// The main run of CaptureError_TitanReturn_ texts starts here: eleven members from
        /// ErrorLoadLibrary to UnkownError, then InvalidFolder and StartRecordingTitle. Each text
        /// is a short sentence without a closing full stop. Only the notes differ in style, and two
        /// of them read "unkown error desc".
        /// </summary>
        [TranslationInfo("Capture", "Loading of modules related to TitanSDK failed", "load lib error desc")]
        CaptureError_TitanReturn_ErrorLoadLibrary,
        [TranslationInfo("Capture", "Export of TitanSDK function failed", "export error desc")]
        CaptureError_TitanReturn_ErrorExportFunction,
        [TranslationInfo("Capture", "Used modules are not properly initialized", "not init error desc")]
        CaptureError_TitanReturn_ErrorNotInitialized,
        [TranslationInfo("Capture", "Parameters are invalid", "invalid param desc")]
        CaptureError_TitanReturn_ErrorInvalidParams,
        /// <summary>
        /// The member name says UndefinedBehavior while the text reads "Undefined Behavior" with a
        /// space. Only the name is visible to Enum.Parse, and only the text to anything that reads
        /// the attribute.
        /// </summary>
        [TranslationInfo("Capture", "Undefined Behavior", "unexpected error desc")]
        CaptureError_TitanReturn_ErrorUndefinedBehavior,
        [TranslationInfo("Capture", "Could not find game to stream", "game not found desc")]
        CaptureError_TitanReturn_ErrorGameNotFound,
        [TranslationInfo("Capture", "Unable to capture game", "game hook desc")]
        CaptureError_TitanReturn_ErrorUnableToHookGame,
        [TranslationInfo("Capture", "Video parameters are invalid", "video error desc")]
        CaptureError_TitanReturn_ErrorInvalidVideoParam,
        [TranslationInfo("Capture", "Unsupported features requested", "unsupported feature desc")]
        CaptureError_TitanReturn_ErrorUnsupportedParams,
        [TranslationInfo("Capture", "Couldn't find audio device", "audio error desc")]
        CaptureError_TitanReturn_ErrorAudioDeviceNotFound,
        /// <summary>
        /// The name is spelled UnkownError as it stands, and Enum.Parse compares names exactly, so
        /// the name written "UnknownError" does not resolve to this member.
        /// </summary>
        [TranslationInfo("Capture", "Unknown error", "unkown error desc")]
        CaptureError_TitanReturn_UnkownError,
        [TranslationInfo("Capture", "Couldn't find file location specified", "unkown error desc")]
        CaptureError_TitanReturn_InvalidFolder,
        /// <summary>
        /// "Could Not Start Recording" closely matches CaptureError_Recording ("Can't Start
        /// Recording"). They are separate members, so each context can keep its own wording.
        /// </summary>
        [TranslationInfo("Capture", "Could Not Start Recording", "start recording error desc")]
        CaptureError_TitanReturn_StartRecordingTitle,
        /// <summary>
        /// Two provider choices (named and other) followed by two stream-type choices (default
        /// server and custom RTMP URL). The notes describe each choice.
        /// </summary>
        [TranslationInfo("Capture", "Twitch", "twitch is stream provider")]
        Capture_Provider_Twitch,
        [TranslationInfo("Capture", "Other Provider", "stream provider is unlisted")]
        Capture_Provider_Other,
        [TranslationInfo("Capture", "Default Server", "stream to default server")]
        Capture_StreamType_DefaultServer,
        [TranslationInfo("Capture", "Custom RTMP URL", "stream to custom server")]
        Capture_StreamType_CustomServer,
        /// <summary>
        /// Start and Stop Streaming buttons, in that order. Their texts match the streaming
        /// notifications only in the verb.
        /// </summary>
        [TranslationInfo("Capture", "Start Streaming", "start streaming button")]
        Capture_StartStreaming_Button,
        [TranslationInfo("Capture", "Stop Streaming", "stop streaming button")]
        Capture_StopStreaming_Button,

        /// <summary>
        /// "Custom" here is the same word as ProgramSettings_Button_CreateCustomProfile and
        /// Video_Profile_Create_Button. All three are independent members, so a locale can word
        /// each one differently.
        /// </summary>
        [TranslationInfo("Program Settings", "Optimized for Intel", "Intel Optimized label")]
        ProgramSettings_Intel_Optimized_Label,
        [TranslationInfo("Program Settings", "Custom", "Custom label")]
        ProgramSettings_Custom_Label,

        /// <summary>
        /// "Back Home" also appears at GlobalSettings_Button_Back with the same note; two members
        /// with identical attributes but different numbers.
        /// </summary>
        [TranslationInfo("Program Settings", "Back Home", "Navigate back to home page label")]
        ProgramSettings_Button_Back,

        /// <summary>
        /// The recommended title and details bracket four error texts in this order: single-game
        /// detail, all-games detail, single-game title, all-games title. Each detail therefore sits
        /// two members before its title.
        /// </summary>
        [TranslationInfo("Program Settings", "Intel Optimization", "Title for intel recommended optimization")]
        ProgramSettings_Recommended_Title,
        /// <summary>
        /// The detail texts carry the condition in full, with a closing full stop, while the titles
        /// below have none.
        /// </summary>
        [TranslationInfo("Program Settings", "The game needs to be played at least once before settings can be applied.", "Label for error description")]
        ProgramSettings_Optimization_Apply_Error_Details,
        [TranslationInfo("Program Settings", "To apply optimization, the game needs to be played at least once.", "Label for error description")]
        ProgramSettings_Optimization_All_Apply_Error_Details,
        [TranslationInfo("Program Settings", "Couldn't Apply Optimization", "Label for error title")]
        ProgramSettings_Optimization_Apply_Error_Title,
        [TranslationInfo("Program Settings", "Couldn't apply optimization for all games", "Label for error title")]
        ProgramSettings_Optimization_All_Apply_Error_Title,
        [TranslationInfo("Program Settings", "Intel-recommended settings for your computer", "recommended settings description")]
        ProgramSettings_Recommended_Details,

        /// <summary>
        /// The profile-selector title. Its individual menu actions (Activate, Duplicate, Rename,
        /// Remove) come as a run of four further down.
        /// </summary>
        [TranslationInfo("Program Settings", "Custom Settings Optimizations", "Title for settings profile selector")]
        ProgramSettings_Profiles_Title,

        /// <summary>
        /// Launch is followed by three menu labels: Change Program Location, Remove from Library,
        /// and Restore to Original Settings. "Restore to Original Settings" is also the text of
        /// Video_Profile_Restore_To_Original_Settings, HotKey_Settings_Restore_To_Original_Settings
        /// and Display_System_Restore_To_Default.
        /// </summary>
        [TranslationInfo("Program Settings", "Launch", "Title for launch")]
        ProgramSettings_Launch_Button,
        [TranslationInfo("Program Settings", "Change Program Location", "Change program location menu label")]
        ProgramSettings_Menu_ChangeLocation,
        [TranslationInfo("Program Settings", "Remove from Library", "Remove Program from library menu label")]
        ProgramSettings_Menu_Remove,
        [TranslationInfo("Program Settings", "Restore to Original Settings", "Reset program settings menu label")]
        ProgramSettings_Menu_ResetSettings,
        /// <summary>
        /// Three menu labels whose texts are proper names or a short phrase. The two proper-name
        /// texts are identical to their member-name suffixes.
        /// </summary>
        [TranslationInfo("Program Settings", "Overwolf", "Overwolf button label")]
        ProgramSettings_Menu_Overwolf,
        [TranslationInfo("Program Settings", "TitanSDK", "TitanSDK button label")]
        ProgramSettings_Menu_TitanSDK,
        [TranslationInfo("Program Settings", "Game Overlay", "Program overlays button label")]
        ProgramSettings_Menu_GameOverlay,

        /// <summary>
        /// "Optimization" and "Last Opened" repeat the Home Page's selected-item titles, apart from
        /// the capital O in "Opened". The two sets are separate members.
        /// </summary>
        [TranslationInfo("Program Settings", "Optimization", "Program Active Optimization title")]
        ProgramSettings_ActiveOptimization_Title,
        [TranslationInfo("Program Settings", "Last Opened", "Program last opened title")]
        ProgramSettings_LastOpened_Title,
        /// <summary>
        /// The button names a website in its text but holds no address. The address member for that
        /// site is Home_Intel_GamePlay_Link in the Home Page group.
        /// </summary>
        [TranslationInfo("Program Settings", "View settings on Intel Gameplay", "view gameplay intel website button label")]
        ProgramSettings_Button_ViewGamePlaySettings,
        [TranslationInfo("Program Settings", "Create a custom profile using these settings", "create profile info label")]
        ProgramSettings_CreateCustomProfile_Title,
        [TranslationInfo("Program Settings", "Custom", "Create Custom Profile button label")]
        ProgramSettings_Button_CreateCustomProfile,
        /// <summary>
        /// Four profile menu actions in one run: Activate, Duplicate, Rename, Remove. The
        /// video-profile menu further down has Duplicate, Rename and Remove in the same order but
        /// no Activate.
        /// </summary>
        [TranslationInfo("Program Settings", "Activate", "Activate Program profile menu label")]
        ProgramSettings_Profile_Menu_Active,
        [TranslationInfo("Program Settings", "Duplicate", "Duplicate Program profile menu label")]
        ProgramSettings_Profile_Menu_Duplicate,
        [TranslationInfo("Program Settings", "Rename", "Rename Program profile menu label")]
        ProgramSettings_Profile_Menu_Rename,
        [TranslationInfo("Program Settings", "Remove", "Remove Program profile menu label")]
        ProgramSettings_Profile_Menu_Remove,

        /// <summary>
        /// ACTIVE is in capitals here and in Video_Profile_Active_Tag. The GPU USAGE label repeats
        /// General_Column_Heading_GPU_Usage.
        /// </summary>
        [TranslationInfo("Program Settings", "ACTIVE", "Active program profile tag")]
        ProgramSettings_Profile_Active_Title,
        [TranslationInfo("Program Settings", "GPU USAGE", "Program profile gpu usage label")]
        ProgramSettings_Profile_GPU_Usage,
        [TranslationInfo("Program Settings", "ADVANCED SETTINGS", "Program advanced settings title heading")]
        ProgramSettings_AdvancedSettings_Title,

        /// <summary>
        /// A tooltip reused when intel-recommended settings are active.
        /// SettingInfo_Default_Profile_Tooltip holds the other locked-settings reason further down.
        /// </summary>
        [TranslationInfo("Program Settings", "Intel Optimization Is Active", "tooltip for settings when intel optimization is active")]
        ProgramSettings_Intel_Optimization_Active_Tooltip,

        /// <summary>
        /// Save, Save As, Keep Changes, Undo Changes and a confirmation message make one save
        /// prompt. The message ends with a question, so the button texts are the answers to it.
        /// </summary>
        [TranslationInfo("Program Settings", "Save", "Profile confirm save button label")]
        ProgramSettings_Save_Confirm_Button,
        [TranslationInfo("Program Settings", "Save As", "Profile confirm save button label")]
        ProgramSettings_Save_As_Confirm_Button,
        [TranslationInfo("Program Settings", "Keep Changes", "Profile save title")]
        ProgramSettings_Save_Title,
        [TranslationInfo("Program Settings", "Undo Changes", "Profile cancel changes button label")]
        ProgramSettings_Save_Cancel_Button,
        /// <summary>
        /// A regular literal with one sentence and one question, no line breaks, under the note
        /// "Profile confirm save details".
        /// </summary>
        [TranslationInfo("Program Settings", "It looks like you made some changes to the profile. Would you like to save the changes?", "Profile confirm save details")]
        ProgramSettings_Save_Confirm_Message,

        /// <summary>
        /// The default profile name, "Custom Settings", with an empty note like every member from
        /// here to JustNow.
        /// </summary>
        [TranslationInfo("Program Settings", "Custom Settings", "")]
        ProgramSettings_Profile_DefaultName,
        /// <summary>
        /// Twelve relative-time texts form one run: Year, Years, Month, Months, Day, Days, Hour,
        /// Hours, Minute, Minutes, Seconds, JustNow. The first ten each hold one composite format
        /// item, {0}. string.Format on the Days text with 3 gives "3 days ago", and on the Day text
        /// with 1 gives "1 day ago". Choosing singular or plural is left to whoever formats them.
        /// </summary>
        [TranslationInfo("Program Settings", "{0} year ago", "")]
        ProgramSettings_Profile_Year,
        [TranslationInfo("Program Settings", "{0} years ago", "")]
        ProgramSettings_Profile_Years,
        /// <summary>
        /// For all five singular/plural pairs the plural follows its singular directly, so the
        /// plural's value is the singular's value plus one. Month + 1 is Months, for example.
        /// </summary>
        [TranslationInfo("Program Settings", "{0} month ago", "")]
        ProgramSettings_Profile_Month,
        [TranslationInfo("Program Settings", "{0} months ago", "")]
        ProgramSettings_Profile_Months,
        [TranslationInfo("Program Settings", "{0} day ago", "")]
        ProgramSettings_Profile_Day,
        [TranslationInfo("Program Settings", "{0} days ago", "")]
        ProgramSettings_Profile_Days,
        /// <summary>
        /// string.Format with an int argument uses the current culture, so large counts may get
        /// group separators, such as "1,000 hours ago" under an English culture.
        /// </summary>
        [TranslationInfo("Program Settings", "{0} hour ago", "")]
        ProgramSettings_Profile_Hour,
        [TranslationInfo("Program Settings", "{0} hours ago", "")]
        ProgramSettings_Profile_Hours,
        [TranslationInfo("Program Settings", "{0} minute ago", "")]
        ProgramSettings_Profile_Minute,
        [TranslationInfo("Program Settings", "{0} minutes ago", "")]
        ProgramSettings_Profile_Minutes,
        /// <summary>
        /// Seconds has only a plural form. JustNow has no format item, so string.Format returns it
        /// unchanged whatever arguments are passed.
        /// </summary>
        [TranslationInfo("Program Settings", "{0} seconds ago", "")]
        ProgramSettings_Profile_Seconds,
        [TranslationInfo("Program Settings", "just now", "")]
        ProgramSettings_Profile_JustNow,

        /// <summary>
        /// Seven members under "Message Box": header, claimed notice, description, first name,
        /// email question, last name, rules button. The header and description contain the
        /// registered sign ®, a non-ASCII character that the source encoding must preserve. The
        /// email question sits between the two name fields.
        /// </summary>
        [TranslationInfo("Message Box", "Intel® Graphics Command Center Easter Egg", "")]
        EasterEgg_Header_Text,
        [TranslationInfo("Message Box", "Easter Egg Already Claimed", "")]
        EasterEgg_Claimed_Text,
        /// <summary>
        /// The description mentions a count of 100. That figure exists only inside this text; no
        /// member or value here depends on it.
        /// </summary>
        [TranslationInfo("Message Box", "Congratulations! You've found the Intel® Graphics Command Center Easter Egg. The first 100 respondents to email us will receive instructions on how to download a game from a variety of game bundles.", "")]
        EasterEgg_Header_Description_Text,
        [TranslationInfo("Message Box", "First Name", "")]
        EasterEgg_FirstName_Text,
        [TranslationInfo("Message Box", "What is your Email Address?", "")]
        EasterEgg_EmailAddress_Question_Text,
        [TranslationInfo("Message Box", "Last Name", "")]
        EasterEgg_LastName_Text,
        /// <summary>
        /// The rules button's long text is Support_Legal_EasterEgg_Rules_Text in the Support group
        /// further down.
        /// </summary>
        [TranslationInfo("Message Box", "Official Rules", "")]
        EasterEgg_OfficialRules_Button_Text,

        /// <summary>
        /// Global Settings: a back button, a clone-mode notice, On/Off words, a restore button, and
        /// three titles. "On" and "Off" here are mixed case, while HelpInfo_ON_Text and
        /// HelpInfo_OFF_Text hold the upper-case forms.
        /// </summary>
        [TranslationInfo("Global Settings", "Back Home", "Navigate back to home page label")]
        GlobalSettings_Button_Back,
        [TranslationInfo("Global Settings", "Option disabled in Clone Mode", "label")]
        GlobalSettings_Clone_Error_List,
        [TranslationInfo("Global Settings", "On", "On Text")]
        GlobalSettings_On,
        [TranslationInfo("Global Settings", "Off", "Off Text")]
        GlobalSettings_Off,
        /// <summary>
        /// "Restore All Settings" differs from the per-area "Restore to Original Settings" wording
        /// used elsewhere; the note describes it as restoring all global settings.
        /// </summary>
        [TranslationInfo("Global Settings", "Restore All Settings", "Restore all golbal settings label")]
        GlobalSettings_Button_RestoreSettings,

        /// <summary>
        /// Global Settings and Global Advanced Settings titles, then TOTAL GPU USAGE in capitals
        /// like the other GPU usage headings.
        /// </summary>
        [TranslationInfo("Global Settings", "Global Settings", "Global settings title")]
        GlobalSettings_Title,
        [TranslationInfo("Global Settings", "Global Advanced Settings", "Global Advanced settings title")]
        GlobalSettings_Advanced_Title,
        [TranslationInfo("Global Settings", "TOTAL GPU USAGE", "Global settings total gpu usage label")]
        GlobalSettings_TotalGPU_Title,

        /// <summary>
        /// The two Support tab titles. The diagnostic tab's buttons come later in the group, after
        /// the link entries.
        /// </summary>
        [TranslationInfo("Support", "Online Resources", "Title for links tab")]
        Support_Tab_Title_Links,
        [TranslationInfo("Support", "System Diagnostic", "Title for diagnostic tab")]
        Support_Tab_Title_Diagnostic,

        /// <summary>
        /// A verbatim literal (@"..."). Line breaks inside it become part of the text, carrying
        /// whatever line endings the source file is saved with, and each doubled quote "" yields
        /// one quote character, as in the "as is" clause. The heading carries the five characters
        /// &amp;amp; as written, an XML entity, and the text includes curly quotes. Its note is
        /// short, unlike the two licence members below, whose third argument is itself a long text.
        /// </summary>
        [TranslationInfo("Support",
            @"INTEL GRAPHICS COMMAND CENTER “EASTER EGG” TERMS &amp; CONDITIONS

1. NO PURCHASE NECESSARY.  VOID WHERE PROHIBITED. A PAYMENT OR PURCHASE WILL NOT INCREASE YOUR CHANCES OF WINNING

2. Sponsor: Intel Corporation, 1 Example Plaza. Exampleville, CA 00000 USA

3. Acceptance of Official Rules and Intel Privacy Policy

4. Eligibility Requirements:

Open only to legal residents of the fifty (50) United States and the District of Columbia who are at least eighteen (18) years old at the time of entry.  Employees of Intel Corporation (“Sponsor”), its promotional partners, ASUS Computer International, Hewlett-Packard Company, Merkle, Inc. (“Administrator”), and their parent and affiliate companies as well as the immediate family (spouse, parents, siblings and children) and household members of each such employee are not eligible. The Sweepstakes is subject to all applicable federal, state, and local laws and regulations and is void where prohibited.

5. Entry Periods:

 • This contest begins February 15, 2020, 12:00 PST and will run until August 1, 2020.
 • Administrator's computer will be the official time-keeping device

6. Intel's privacy policy will apply to any collection of personal information from entrants. 

7. How to Enter:

Entrants will need to enter by finding the hidden form found inside the Intel Graphics Command Center, providing name and email address to Intel. One (1) game code is allowed per licensed entrant. Entries become the property of Intel Corporation and will not be returned.

8. Selection and Notification of Winners:

 • Entrants will be selected on a first-come, first served basis; the first 100 respondents will receive a game code, where user can choose from a variety of games available. 
 • Winners will be notified within 30 days of Intel receiving the form; winners will be notified via email with instructions and game code to redeem game. 
 • Odds of winning depends on the number of entries received.
 • Winner list will be available at end of contest period. To obtain a list of winners, please contact Intel at https://www.intel.example/content/www/us/en/support/contact-support.html for a full list of winners.

 9.  Prizes:

 • The first 100 respondents will receive a game code for a free game download, valued at ARV $37.70 USD. Total ARV of all prizes is $3,770.00 USD.
 • Prizes are not transferable, and no cash alternative or prize substitution is available. Sponsor reserves the right to substitute cash or a similar prize of equal or greater value should the prize be generally unavailable at sweepstakes end.

10. General Conditions: 

 • Entrants agree to be bound by the decisions of the Sponsor, which are final as to all matters.
 • Sponsor may disqualify any entrant suspected of tampering with the promotion, using robots, viruses, etc. and that any entrant involved in such action will indemnify the Sponsor for any damages.
 • All prizes are offered ""as is""

Sponsor reserves the right, in its sole discretion, to cancel or suspend this sweepstakes should a virus, bugs or other causes beyond the control of the Sponsor corrupt the administration, security or proper operation of the sweepstakes.

11.  Sponsor is not responsible for entries not received due to lost, failed, delayed or interrupted connections or miscommunications, or other electronic malfunctions, or due to lost, late, mutilated, illegible, incomplete, postage due or misdirected mailed entries. Sponsor not responsible for incorrect or inaccurate entry information, whether caused by persons entered at the web site or by any of the equipment or programming associated with or utilized in the sweepstakes or by any human error which may occur in the processing of the entries in this sweepstakes.", "Easter Egg Rules")]
        Support_Legal_EasterEgg_Rules_Text,

        /// <summary>
        /// Both the second and third arguments are verbatim literals. The second is an agreement in
        /// nineteen numbered sections. The third is a second agreement that starts with a bullet
        /// line and continues in headed parts. This second argument matches Support_Legal_Text's
        /// except for one extra paragraph between sections 15 and 16. Nothing ties the copies
        /// together, so a wording change to a shared paragraph has to be made in each.
        /// </summary>
        [TranslationInfo("Support", @"SOFTWARE LICENSE AGREEMENT

This SOFTWARE LICENSE AGREEMENT (""Agreement"") forms a legally binding contract between you, or the company or other legal entity (""Legal Entity"") for which you represent and warrant that you have the legal authority to bind that Legal Entity, (each, ""You"" or ""Your"") and Intel Corporation and its subsidiaries (collectively ""Intel"") regarding Your use of the Software. Intel and You are referred to herein individually as a ""Party"" or, together, as the ""Parties"".

By downloading, installing, copying or otherwise using the Software, You agree to be bound by the terms of this Agreement. If You do not agree to the terms of this Agreement, do not download, install, copy or otherwise use the Software. You affirm that You are 18 years old or older or, if not, Your parent, legal guardian or Legal Entity must agree and enter into this Agreement on your behalf.

The Parties, in consideration of the mutual covenants contained in this Agreement, and for other good and valuable consideration, the receipt and sufficiency of which they acknowledge, and intending to be legally bound, agree as follows:  

1. PURPOSE. You seek to obtain, and Intel desires to provide You, under the terms of this Agreement, Software solely for Your personal use or your internal business use. ""Software"" means the computer program as delivered by Intel to You, and any updated or improved version(s) of the program(s) that Intel provides to You under this Agreement, if any, but does not include third party programs (""Third Party Programs""). Third Party Programs, even if included with the distribution of the Software, are governed by separate license terms, including without limitation, third party license terms, other Intel software license terms, and open source software license terms. Such separate license terms (and not this Agreement) solely govern Your use of the Third Party Programs. 

2. LIMITED LICENSE. Conditioned on Your compliance with the terms and conditions of this Agreement, Intel grants to You a limited, nonexclusive, nontransferable, revocable, worldwide, fully paid-up license during the term of this Agreement, without the right to sublicense, under Intel’s copyrights to copy and use the Software solely for Your personal use or internal business use.

3. LICENSE RESTRICTIONS. You will not, and will not allow any third party to (i) use, copy or distribute the Software or related documentation; (ii) rent, lease, sell or offer to sell the Software or related documentation to any third party;  (iii) modify, adapt, enhance, disassemble, decompile, reverse engineer, change or create derivative works from the Software; (iv) use the Software to process the data of, or make the Software available online for the use of, third parties;  (v) subject the Software or related documentation, in whole or in part, to any license obligations associated with an open source license, including combining the Software or related documentation with open source software in a manner that subjects Intel, or any portion of the Software, to any license obligations of the open source software; or (vi) publish or provide any Software benchmark or comparison test results. 

You acknowledge that an essential basis of the bargain in this Agreement is that Intel grants You no licenses or other rights including, but not limited to, patent, copyright, trade secret, trademark, trade name, service mark or other intellectual property licenses or rights with respect to the Software and related documentation, by implication, estoppel or otherwise, except for the licenses expressly granted above. You acknowledge there are significant uses of the Software in its original, unmodified and uncombined form.

4. CONSENT. You agree that Intel, its subsidiaries or suppliers may collect and use technical and related information, including but not limited to the Software serial number, technical information about Your computer, system and application software, and peripherals, that is gathered periodically to facilitate the provision of Software updates, product support and other services to You (if any) related to the Software, and to verify compliance with the terms of this Agreement. Intel may use this information, as long as it is in a form that does not personally identify You, to improve our products or to develop and provide services or technologies.

5. LICENSE TO FEEDBACK. To the extent You provide Intel with Feedback, You grant to Intel and Intel accepts, a worldwide, non-exclusive, perpetual, irrevocable, royalty-free, transferable license, with the right to sublicense, under Your intellectual property rights to the Feedback to incorporate or otherwise use Feedback as provided by You to Intel in any manner Intel chooses, without reference to the source.  ""Feedback"" means Your requirements, inputs, comments, responses, opinions, feedback and errata, whether oral or written, concerning the Software and documentation and Your technical system requirements for Intel to include in the Software definition, design or validation.

6. OWNERSHIP. Intel and its licensors owns all right, title, and interest in and to the Software. The Software is protected by intellectual property rights, including without limitation, United States copyright laws and international treaty provisions.  You will not remove any copyright or other proprietary notice from the Software. You agree to prevent any unauthorized copying of the Software.

7. NO OBLIGATION; NO AGENCY. Intel may make changes to the Software, or items referenced therein, at any time without notice. Intel is not obligated to support, update, provide training for, or develop any further version of the Software or to grant any license thereto. No agency, franchise, partnership, joint-venture, or employee-employer relationship is intended or created by this Agreement.

8. EXCLUSION OF WARRANTIES. Disclaimer. The Software and Documentation are provided ""as is"" with no warranties of any kind, whether written, oral, implied or statutory, including warranties of merchantability or fitness for a particular purpose, non-infringement or arising from course of dealing or usage in trade.

9. LIMITATION OF LIABILITY. The Software is being licensed to You for free, and use of the software is at Your own risk.  In no event will Intel be liable for any direct indirect, incidental, consequential, special or other losses or damages arising out of or related to this Agreement or Your use of the Software, including without limitation, any of the following losses or damages (whether such losses or damages were foreseen, foreseeable, known or otherwise): (i) loss of revenue; (ii) loss of actual or anticipated profits; (iii) loss of the use of money; (iv) loss of anticipated savings; (v) loss of business; (vi) loss of opportunity; (vii) loss of goodwill; (viii) loss of use of the Software; (ix) loss of reputation; (x) loss of, damage to, or corruption of data; or (xi) any indirect, incidental, special or consequential loss or damage however caused (including loss or damage of the type specified in this Section 9).

10. SAFETY, CRITICAL, AND LIFESAVING APPLICATIONS. Safety is Your responsibility. To the extent You use the Software in safety-critical applications designed to comply with functional safety standards or requirements (""Safety-Critical Applications""), it is Your responsibility to design, manage and assure system-level safeguards to anticipate, monitor and control system failures, and You agree that You are solely responsible for all applicable regulatory standards and safety-related requirements concerning Your use of the Software in Safety Critical Applications. The Software is also not designed, intended, or authorized for use in any type of a system or application in which the failure of the Software could create a situation where personal injury or death may occur (e.g., medical systems, life sustaining or lifesaving systems) (""Lifesaving Applications""). Should You use the Software for Safety-Critical Applications or Life-saving Applications, You agree to indemnify, defend, and hold Intel and its representatives harmless against all claims, costs, damages, and expenses, including reasonable attorney fees arising in any way out of Your use of the Software in Safety-Critical Applications and claims of product liability, personal injury or death associated with Lifesaving Applications; even if, for either type of application, such claims alleges that Intel was negligent regarding the design or manufacture of the Software. 

11. TERMINATION AND SURVIVAL. Intel may terminate this Agreement for any reason with thirty (30) days’ notice or immediately if You or someone acting on Your behalf or at Your behest violates any of its terms or conditions. Upon termination, You will immediately destroy and ensure the destruction of the Software or return all copies of the Software to Intel (including providing certification of such destruction or return back to Intel). Upon termination of this Agreement, all licenses granted to You hereunder terminate immediately. All Sections of this Agreement, except Sections 1, 2, and 3, will survive termination. 

12. GOVERNING LAW AND JURISDICTION. This Agreement and any dispute arising out of or relating to it will be governed by the laws of the U.S.A. and Delaware, without regard to conflict of laws principles. The Parties exclude the application of the United Nations Convention on Contracts for the International Sale of Goods (1980). The state and federal courts sitting in Delaware, U.S.A. will have exclusive jurisdiction over any dispute arising out of or relating to this Agreement. The Parties consent to personal jurisdiction and venue in those courts. A Party that obtains a judgment against the other Party in the courts identified in this section may enforce that judgment in any court that has jurisdiction over the Parties. 

13. EXPORT REGULATIONS/EXPORT CONTROL. You acknowledge that the Software and all related technical information and documentation are subject to export controls under the laws and regulations of the United States and any other applicable governments. You agree to comply with these laws and regulations governing export, re-export, import, transfer, distribution, and use of the Software, technical information, and documentation. In particular, but without limitation, the Software, technical information, and documentation may not be exported or re-exported (a) into any U.S. embargoed countries, or (b) to any person or entity listed on a denial order published by the U.S. government or any other applicable governments. By using the Software, technical information, and documentation, You represent and warrant that You are not located in any embargoed country or listed on any denial order. You also agree that You will not use the Software, technical information, and documentation for any purposes prohibited by the U.S. government or other applicable governments, including, without limitation, for the development, design, manufacture, or production of nuclear, missile, chemical, or biological weapons. You confirm that the Software, technical information, and documentation will not be re-exported or sold to a third party who is known or suspected to be involved in prohibited activities including, without limitation, the development, design, manufacture, or production of nuclear, missile, chemical, or biological weapons.

14. ENTIRE AGREEMENT. This Agreement contains the complete and exclusive agreement and understanding between the parties concerning the subject matter of this Agreement, and supersede all prior and contemporaneous proposals, agreements, understandings, negotiations, representations, warranties, conditions, and communications, oral or written, between the parties relating to the same subject matter. Each Party acknowledges and agrees that in entering into this Agreement it has not relied on, and will not be entitled to rely on, any oral or written representations, warranties, conditions, understandings, or communications between the parties that are not expressly set forth in this Agreement. The express provisions of this Agreement control over any course of performance, course of dealing, or usage of the trade inconsistent with any of the provisions of this Agreement. No modification or amendment to this Agreement will be effective unless in writing and signed by authorized representatives of each party.   

15. GOVERNMENT RESTRICTED RIGHTS. The Software is a commercial item (as defined in 48 C.F.R. 2.101) consisting of commercial computer software and commercial computer software documentation (as those terms are used in 48 C.F.R. 12.212). Consistent with 48 C.F.R. 12.212 and 48 C.F.R 227.7202-1 through 227.7202-4, You will not provide the Software to the U.S. Government. Contractor or Manufacturer is Intel Corporation, 1 Example Plaza, Exampleville, CA 00000. 

SPECIAL CONSIDERATION. A consideration in form of free game download may be awarded to the first 100 authorized licensees to actually read this section of the EULA and contact Intel via this link. This offer can be withdrawn by Intel Corporation at any time. NO PURCHASE NECESSARY. Open to 50 U.S. (D.C.) 18 +. Ends [08/01/2020]. See Official Rules for all details, including odds and prizes. Void where prohibited.

16. ASSIGNMENT. You may not delegate, assign or transfer this Agreement, the license(s) granted or any of Your rights or duties hereunder, expressly, by implication, by operation of law, or otherwise and any attempt to do so, without Intel’s express prior written consent, will be null and void. Intel may assign, delegate and transfer this Agreement, and its rights and obligations hereunder, in its sole discretion. 

17. WAIVER AND SEVERABILITY. A party’s failure or delay in enforcing any provision of this Agreement will not operate as a waiver of the right to enforce that provision or any other provision of this Agreement at any time. No waiver of any provision of this Agreement will be valid unless in writing, specifying the provision to be waived, and signed by the party agreeing to the waiver.

The parties intend that if a court holds that any provision or part of this Agreement is invalid or unenforceable under applicable law, the court will modify the provision or part to the minimum extent necessary to make it valid and enforceable, or if it cannot be made valid and enforceable, the parties intend that the court will sever and delete the provision or part from this Agreement. Any change to or deletion of a provision or part of this Agreement under this Section will not affect the validity or enforceability of the remainder of this Agreement, which will continue in full force and effect.

The failure of a Party to require performance by the other Party of any provision hereof will not affect the full right to require such performance at any time thereafter; nor will waiver by a Party of a breach of any provision hereof constitute a waiver of the provision itself. 

18. PRIVACY.  YOUR PRIVACY RIGHTS ARE SET FORTH IN INTEL’S PRIVACY NOTICE, WHICH FORMS A PART OF THIS AGREEMENT. PLEASE REVIEW THE PRIVACY NOTICE AT HTTP://WWW.INTEL.EXAMPLE/PRIVACY TO LEARN HOW INTEL COLLECTS, USES AND SHARES INFORMATION ABOUT YOU.

19. THIRD PARTIES. This software uses libraries from the FFmpeg project under the LGPLv2.1.", @"
• If the Software contains ""final"" or ""production"" code, the Software may be subject to the terms of a license agreement delivered with such Software. In such case, the terms of the license agreement delivered with the Software will control.

LICENSE.
Intel hereby grants you a limited, nontransferable, non-sublicenseable, nonexclusive, royalty-free, fully-paid license under Intel’s copyrights to use the Software on your organization’s computers solely for your organization’s internal evaluation and testing, and you may make a reasonable number of back-up copies of the Software, subject to these conditions:

1. You may not copy, modify, rent, sell, distribute, externally display, externally perform or transfer any part of the Software except as provided in this Agreement, and you agree to prevent unauthorized copying of the Software.
2. You may not reverse engineer, decompile, or disassemble the Software.
3. You may not sublicense the Software.
4. The Software may include portions offered on terms in addition to those set out here, as set out in a license accompanying those portions.
5. You may not subject the Software, in whole or in part, to any license obligations of Open Source Software including without limitation combining or distributing the Software with Open Source Software in a manner that subjects the Software or any portion of the Software provided by Intel hereunder to any license obligations of such Open Source Software. ""Open Source Software"" means any software that requires as a condition of use, modification and/or distribution of such software that such software or other software incorporated into, derived from or distributed with such software (a) be disclosed or distributed in source code form; or (b) be licensed by the user to third parties for the purpose of making and/or distributing derivative works; or (c) be redistributable at no charge. Open Source Software includes, without limitation, software licensed or distributed under any of the following licenses or distribution models, or licenses or distribution models substantially similar to any of the following: (a) GNU’s General Public License (GPL) or Lesser/Library GPL (LGPL), (b) the Artistic License (e.g., PERL), (c) the Mozilla Public License, (d) the Netscape Public License, (e) the Sun Community Source License (SCSL), (f) the Sun Industry Source License (SISL), (g) the Apache Software license and (h) the Common Public License (CPL).

OWNERSHIP OF SOFTWARE AND COPYRIGHTS.
Title to all copies of the Software remains with Intel or its suppliers. The Software is copyrighted and protected by the laws of the United States and other countries, and international treaty provisions. You may not remove any copyright notices from the Software. Intel may make changes to the Software, or to items referenced therein, at any time without notice, but is not obligated to support, update or provide training for the Software. Except as otherwise expressly provided, Intel grants no express or implied right under Intel patents, copyrights, trademarks, or other intellectual property rights.

LIMITED MEDIA WARRANTY.
If the Software has been delivered by Intel on physical media, Intel warrants the media to be free from material physical defects for a period of ninety days after delivery by Intel. If such a defect is found, return the media to Intel for replacement or alternate delivery of the Software as Intel may select.

EXCLUSION OF OTHER WARRANTIES.
EXCEPT AS PROVIDED ABOVE, THE SOFTWARE IS PROVIDED ""AS IS"" WITHOUT ANY EXPRESS OR IMPLIED WARRANTY OF ANY KIND INCLUDING WARRANTIES OF MERCHANTABILITY, NONINFRINGEMENT, OR FITNESS FOR A PARTICULAR PURPOSE. Intel does not warrant or assume responsibility for the accuracy or completeness of any information, text, graphics, links or other items contained within the Software.

LIMITATION OF LIABILITY.
IN NO EVENT SHALL INTEL OR ITS SUPPLIERS BE LIABLE FOR ANY DAMAGES WHATSOEVER (INCLUDING, WITHOUT LIMITATION, LOST PROFITS, BUSINESS INTERRUPTION OR LOST INFORMATION) ARISING OUT OF THE USE OF OR INABILITY TO USE THE SOFTWARE, EVEN IF INTEL HAS BEEN ADVISED OF THE POSSIBILITY OF SUCH DAMAGES. SOME JURISDICTIONS PROHIBIT EXCLUSION OR LIMITATION OF LIABILITY FOR IMPLIED WARRANTIES OR CONSEQUENTIAL OR INCIDENTAL DAMAGES, SO THE ABOVE LIMITATION MAY NOT APPLY TO YOU. YOU MAY ALSO HAVE OTHER LEGAL RIGHTS THAT VARY FROM JURISDICTION TO JURISDICTION. THE SOFTWARE LICENSED HEREUNDER IS NOT DESIGNED OR INTENDED FOR USE IN ANY MEDICAL, LIFE SAVING OR LIFE SUSTAINING SYSTEMS, TRANSPORTATION SYSTEMS, NUCLEAR SYSTEMS, OR FOR ANY OTHER MISSION CRITICAL APPLICATION IN WHICH THE FAILURE OF THE SOFTWARE COULD LEAD TO PERSONAL INJURY OR DEATH. YOU SHALL INDEMNIFY AND HOLD INTEL AND THE INTEL PARTIES HARMLESS AGAINST ALL CLAIMS, COSTS, DAMAGES, AND EXPENSES, AND REASONABLE ATTORNEY FEES ARISING OUT OF, DIRECTLY OR INDIRECTLY, THE DISTRIBUTION OF THE SOFTWARE AND ANY CLAIM OF PRODUCT LIABILITY, PERSONAL INJURY OR DEATH ASSOCIATED WITH ANY UNINTENDED USE, EVEN IF SUCH CLAIM ALLEGES THAT AN INTEL PARTY WAS NEGLIGENT REGARDING THE DESIGN OR MANUFACTURE OF THE SOFTWARE. THE LIMITED REMEDIES, WARRANTY DISCLAIMER AND LIMITED LIABILITY ARE FUNDAMENTAL ELEMENTS OF THE BASIS OF THE BARGAIN BETWEEN INTEL AND YOU. INTEL WOULD NOT BE ABLE TO PROVIDE THE SOFTWARE WITHOUT SUCH LIMITATIONS. TERMINATION OF THIS AGREEMENT. Intel may terminate this Agreement at any time if you violate its terms. Upon termination, you will immediately destroy the Software or return all copies of the Software to Intel (including providing certification of such destruction back to Intel). In the event of termination of this Agreement, all licenses granted to you hereunder shall immediately terminate.

APPLICABLE LAWS.
Claims arising under this Agreement shall be governed by the laws of Delaware, excluding its principles of conflict of laws and the United Nations Convention on Contracts for the Sale of Goods. You may not export the Software in violation of applicable export laws and regulations.

GOVERNMENT RESTRICTED RIGHTS.
The Software is provided with ""RESTRICTED RIGHTS."" Use, duplication or disclosure by the government is subject to restrictions as set forth in FAR52.227-14 and DFAR252.227-7013 et seq. or its successor. Use of the Software by the government constitutes acknowledgment of Intel's proprietary rights therein. Contractor or Manufacturer is Intel Corporation, 1 Example Plaza, Exampleville, CA 00000.CONFIDENTIALITY.
You shall not disclose the terms or existence of this Agreement or use Intel's name in any publications, advertisements, or other announcements without Intel's prior written consent. You do not have any rights to use any Intel trademarks or logos.

ASSIGNMENT.
You may not delegate, assign or transfer this Agreement, the license(s) granted or any of your rights or duties hereunder, expressly, by implication, by operation of law, by way of merger (regardless of whether you are the surviving entity) or acquisition, or otherwise and any attempt to do so, without Intel’s express prior written consent, shall be null and void. Intel may assign this Agreement, and its rights and obligations hereunder, in its sole discretion.

ENTIRE AGREEMENT.
The terms and conditions of this Agreement constitutes the entire agreement between the parties with respect to the subject matter hereof, and merges and supersedes all prior, contemporaneous agreements, understandings, negotiations and discussions. Neither of the parties hereto shall be bound by any conditions, definitions, warranties, understandings or representations with respect to the subject matter hereof other than as expressly provided for herein. Intel is not obligated under any other agreements unless they are in writing and signed by an authorized representative of Intel.

NO AGENCY.
Nothing contained herein shall be construed as creating any agency, employment relationship, partnership, principal-agent or other form of joint enterprise between the parties.

SEVERABILITY.
In the event that any provision of this Agreement shall be unenforceable or invalid under any applicable law or be so held by an applicable court decision, such unenforceability or invalidity shall not render this Agreement unenforceable or invalid as a whole, and, in such event, such provision shall be changed and interpreted so as to best accomplish the objectives of such unenforceable or invalid provision within the limits of applicable law or applicable court decisions.

WAIVER.
The failure of either party to require performance by the other party of any provision hereof shall not affect the full right to require such performance at any time thereafter; nor shall the waiver by either party of a breach of any provision hereof be taken or held to be a waiver of the provision itself.")]
        Support_Legal_EasterEgg_Text,
        /// <summary>
        /// A short text whose note refers to the hidden feature, sitting right after the long texts
        /// above. It holds no address itself.
        /// </summary>
        [TranslationInfo("Support", "Contact Intel via this link", "Easter Egg Text")]
        Support_EasterEgg_Text,

        /// <summary>
        /// Title and description for driver updates. The description contains the &amp;amp; entity
        /// as literal characters, the registered sign and a curly apostrophe, so it depends on the
        /// source encoding being kept.
        /// </summary>
        [TranslationInfo("Support", "Get Driver Updates!", "")]
        Support_Tab_Driver_Update_Title_Text,
        [TranslationInfo("Support", "To get the latest drivers, please install the Intel® Driver &amp; Support Assistant (Intel® DSA) tool. We’ll notify you here when they become available.", "")]
        Support_Tab_Driver_Update_Description_Text,

        /// <summary>
        /// Six link entries, each a title followed by its description: FAQ, KnowledgeBase,
        /// DownloadDriver, Contact, Community, ReportIssue. The first five line up in the same
        /// order with the first five address members further down, from SupportFAQURL to
        /// SupportIntelCommunityURL.
        /// </summary>
        [TranslationInfo("Support", "Self-Help Support for Intel® Graphics Drivers", "Support Link Title FAQ")]
        Support_Link_FAQ_Title,
        [TranslationInfo("Support", "Visit the Intel® Customer Support Website to find answers to your questions.", "Support Link Description FAQ")]
        Support_Link_FAQ_Description,

        /// <summary>
        /// Knowledge Base's title and description. The matching address member is
        /// SupportGraphicsKnowledgeBaseURL, second in the address run just as this is second among
        /// the titles.
        /// </summary>
        [TranslationInfo("Support", "Knowledge Base", "Support Link Title Knowledge base")]
        Support_Link_KnowledgeBase_Title,
        [TranslationInfo("Support", "Browse the Intel® Graphics Driver Knowledge Base.", "Support Link Description Knowledge base")]
        Support_Link_KnowledgeBase_Description,

        [TranslationInfo("Support", "Download Graphics Driver", "Support Link Title Driver download")]
        Support_Link_DownloadDriver_Title,
        [TranslationInfo("Support", "Download the Latest Intel® Graphics Driver.", "Support Link For Driver download")]
        Support_Link_DownloadDriver_Description,

        /// <summary>
        /// The Contact entry, fourth among the titles, pairs with SupportContactIntelSupportURL,
        /// fourth among the addresses.
        /// </summary>
        [TranslationInfo("Support", "Contact Intel® Support", "Support Link Title Contact Support")]
        Support_Link_Contact_Title,
        [TranslationInfo("Support", "Contact the Intel® Graphics Driver Support Team.", "Support Link Description Contact Support")]
        Support_Link_Contact_Description,

        [TranslationInfo("Support", "Join Our Community", "Support Link Title Community")]
        Support_Link_Community_Title,
        [TranslationInfo("Support", "Get in touch with others to ask questions or get help.", "Support Link Description Community")]
        Support_Link_Community_Description,

        /// <summary>
        /// Report a Bug or Issue uses the same wording as SendReportDialog_Title, which belongs to
        /// the dialog rather than the link list.
        /// </summary>
        [TranslationInfo("Support", "Report a Bug or Issue", "Support Link Title Report Issue")]
        Support_Link_ReportIssue_Title,
        [TranslationInfo("Support", "Is something wrong? Tell us.", "Support Link Description Report Issue")]
        Support_Link_ReportIssue_Description,

        /// <summary>
        /// Three Support buttons. "Open System Settings" here matches Video_System_Settings_Button
        /// and Display_System_Settings_Button word for word.
        /// </summary>
        [TranslationInfo("Support", "Send Diagnostic Report", "")]
        Support_Send_Report_Button,
        [TranslationInfo("Support", "Open System Settings", "")]
        Support_System_Settings_Button,
        [TranslationInfo("Support", "Generate Report", "")]
        Support_System_GenerateReport_Button,
        /// <summary>
        /// Two diagnostic outcomes, old driver and current driver, written as complete sentences.
        /// The member names use lower-case "old_driver" and "current_driver", and those exact names
        /// are what Enum.Parse matches.
        /// </summary>
        [TranslationInfo("Support", "You're using an old driver. Update driver.", "")]
        Support_System_Diagnostic_old_driver,
        [TranslationInfo("Support", "You're using the most current driver.", "")]
        Support_System_Diagnostic_current_driver,

        /// <summary>
        /// Six address members with empty notes, named with a URL suffix instead of the Support_
        /// prefix of their neighbours. Their order follows the link entries above, ending with
        /// SupportIntelPrivacyURL, which pairs with no link entry.
        /// </summary>
        [TranslationInfo("Support", "http://www.intel.example/support/go/gfx/wb.htm?=IGCC", "")]
        SupportFAQURL,
        [TranslationInfo("Support", "http://www.intel.example/support/go/gfx/kb.htm?=IGCC", "")]
        SupportGraphicsKnowledgeBaseURL,
        [TranslationInfo("Support", "http://www.intel.example/support/go/gfx/dl.htm?=IGCC", "")]
        SupportDriverDownloadURL,
        [TranslationInfo("Support", "http://www.intel.example/support/go/gfx/em.htm?=IGCC", "")]
        SupportContactIntelSupportURL,
        [TranslationInfo("Support", "http://www.intel.example/support/go/gfx/sc.htm?=IGCC", "")]
        SupportIntelCommunityURL,
        /// <summary>
        /// The privacy address is also written in capitals inside section 18 of both licence texts;
        /// that copy is plain text and does not change when this member changes.
        /// </summary>
        [TranslationInfo("Support", "http://www.intel.example/privacy", "")]
        SupportIntelPrivacyURL,
        /// <summary>
        /// The heading "License" for the legal section. SendReportDialog_Terms_Label further down
        /// reads "License Agreement".
        /// </summary>
        [TranslationInfo("Support", "License", "")]
        Support_Legal_Heading_Text,

        /// <summary>
        /// The same two-part shape as Support_Legal_EasterEgg_Text: an agreement in nineteen
        /// numbered sections as the text and a second agreement as the note, both verbatim
        /// literals. Trailing spaces at the ends of some source lines inside the literal, such as
        /// after "agree as follows:", are part of the text. Reformatting the file can therefore
        /// change it.
        /// </summary>
        [TranslationInfo("Support", @"SOFTWARE LICENSE AGREEMENT

This SOFTWARE LICENSE AGREEMENT (""Agreement"") forms a legally binding contract between you, or the company or other legal entity (""Legal Entity"") for which you represent and warrant that you have the legal authority to bind that Legal Entity, (each, ""You"" or ""Your"") and Intel Corporation and its subsidiaries (collectively ""Intel"") regarding Your use of the Software. Intel and You are referred to herein individually as a ""Party"" or, together, as the ""Parties"".

By downloading, installing, copying or otherwise using the Software, You agree to be bound by the terms of this Agreement. If You do not agree to the terms of this Agreement, do not download, install, copy or otherwise use the Software. You affirm that You are 18 years old or older or, if not, Your parent, legal guardian or Legal Entity must agree and enter into this Agreement on your behalf.

The Parties, in consideration of the mutual covenants contained in this Agreement, and for other good and valuable consideration, the receipt and sufficiency of which they acknowledge, and intending to be legally bound, agree as follows:  

1. PURPOSE. You seek to obtain, and Intel desires to provide You, under the terms of this Agreement, Software solely for Your personal use or your internal business use. ""Software"" means the computer program as delivered by Intel to You, and any updated or improved version(s) of the program(s) that Intel provides to You under this Agreement, if any, but does not include third party programs (""Third Party Programs""). Third Party Programs, even if included with the distribution of the Software, are governed by separate license terms, including without limitation, third party license terms, other Intel software license terms, and open source software license terms. Such separate license terms (and not this Agreement) solely govern Your use of the Third Party Programs. 

2. LIMITED LICENSE. Conditioned on Your compliance with the terms and conditions of this Agreement, Intel grants to You a limited, nonexclusive, nontransferable, revocable, worldwide, fully paid-up license during the term of this Agreement, without the right to sublicense, under Intel’s copyrights to copy and use the Software solely for Your personal use or internal business use.

3. LICENSE RESTRICTIONS. You will not, and will not allow any third party to (i) use, copy or distribute the Software or related documentation; (ii) rent, lease, sell or offer to sell the Software or related documentation to any third party;  (iii) modify, adapt, enhance, disassemble, decompile, reverse engineer, change or create derivative works from the Software; (iv) use the Software to process the data of, or make the Software available online for the use of, third parties;  (v) subject the Software or related documentation, in whole or in part, to any license obligations associated with an open source license, including combining the Software or related documentation with open source software in a manner that subjects Intel, or any portion of the Software, to any license obligations of the open source software; or (vi) publish or provide any Software benchmark or comparison test results. 

You acknowledge that an essential basis of the bargain in this Agreement is that Intel grants You no licenses or other rights including, but not limited to, patent, copyright, trade secret, trademark, trade name, service mark or other intellectual property licenses or rights with respect to the Software and related documentation, by implication, estoppel or otherwise, except for the licenses expressly granted above. You acknowledge there are significant uses of the Software in its original, unmodified and uncombined form.

4. CONSENT. You agree that Intel, its subsidiaries or suppliers may collect and use technical and related information, including but not limited to the Software serial number, technical information about Your computer, system and application software, and peripherals, that is gathered periodically to facilitate the provision of Software updates, product support and other services to You (if any) related to the Software, and to verify compliance with the terms of this Agreement. Intel may use this information, as long as it is in a form that does not personally identify You, to improve our products or to develop and provide services or technologies.

5. LICENSE TO FEEDBACK. To the extent You provide Intel with Feedback, You grant to Intel and Intel accepts, a worldwide, non-exclusive, perpetual, irrevocable, royalty-free, transferable license, with the right to sublicense, under Your intellectual property rights to the Feedback to incorporate or otherwise use Feedback as provided by You to Intel in any manner Intel chooses, without reference to the source.  ""Feedback"" means Your requirements, inputs, comments, responses, opinions, feedback and errata, whether oral or written, concerning the Software and documentation and Your technical system requirements for Intel to include in the Software definition, design or validation.

6. OWNERSHIP. Intel and its licensors owns all right, title, and interest in and to the Software. The Software is protected by intellectual property rights, including without limitation, United States copyright laws and international treaty provisions.  You will not remove any copyright or other proprietary notice from the Software. You agree to prevent any unauthorized copying of the Software.

7. NO OBLIGATION; NO AGENCY. Intel may make changes to the Software, or items referenced therein, at any time without notice. Intel is not obligated to support, update, provide training for, or develop any further version of the Software or to grant any license thereto. No agency, franchise, partnership, joint-venture, or employee-employer relationship is intended or created by this Agreement.

8. EXCLUSION OF WARRANTIES. Disclaimer. The Software and Documentation are provided ""as is"" with no warranties of any kind, whether written, oral, implied or statutory, including warranties of merchantability or fitness for a particular purpose, non-infringement or arising from course of dealing or usage in trade.

9. LIMITATION OF LIABILITY. The Software is being licensed to You for free, and use of the software is at Your own risk.  In no event will Intel be liable for any direct indirect, incidental, consequential, special or other losses or damages arising out of or related to this Agreement or Your use of the Software, including without limitation, any of the following losses or damages (whether such losses or damages were foreseen, foreseeable, known or otherwise): (i) loss of revenue; (ii) loss of actual or anticipated profits; (iii) loss of the use of money; (iv) loss of anticipated savings; (v) loss of business; (vi) loss of opportunity; (vii) loss of goodwill; (viii) loss of use of the Software; (ix) loss of reputation; (x) loss of, damage to, or corruption of data; or (xi) any indirect, incidental, special or consequential loss or damage however caused (including loss or damage of the type specified in this Section 9).

10. SAFETY, CRITICAL, AND LIFESAVING APPLICATIONS. Safety is Your responsibility. To the extent You use the Software in safety-critical applications designed to comply with functional safety standards or requirements (""Safety-Critical Applications""), it is Your responsibility to design, manage and assure system-level safeguards to anticipate, monitor and control system failures, and You agree that You are solely responsible for all applicable regulatory standards and safety-related requirements concerning Your use of the Software in Safety Critical Applications. The Software is also not designed, intended, or authorized for use in any type of a system or application in which the failure of the Software could create a situation where personal injury or death may occur (e.g., medical systems, life sustaining or lifesaving systems) (""Lifesaving Applications""). Should You use the Software for Safety-Critical Applications or Life-saving Applications, You agree to indemnify, defend, and hold Intel and its representatives harmless against all claims, costs, damages, and expenses, including reasonable attorney fees arising in any way out of Your use of the Software in Safety-Critical Applications and claims of product liability, personal injury or death associated with Lifesaving Applications; even if, for either type of application, such claims alleges that Intel was negligent regarding the design or manufacture of the Software. 

11. TERMINATION AND SURVIVAL. Intel may terminate this Agreement for any reason with thirty (30) days’ notice or immediately if You or someone acting on Your behalf or at Your behest violates any of its terms or conditions. Upon termination, You will immediately destroy and ensure the destruction of the Software or return all copies of the Software to Intel (including providing certification of such destruction or return back to Intel). Upon termination of this Agreement, all licenses granted to You hereunder terminate immediately. All Sections of this Agreement, except Sections 1, 2, and 3, will survive termination. 

12. GOVERNING LAW AND JURISDICTION. This Agreement and any dispute arising out of or relating to it will be governed by the laws of the U.S.A. and Delaware, without regard to conflict of laws principles. The Parties exclude the application of the United Nations Convention on Contracts for the International Sale of Goods (1980). The state and federal courts sitting in Delaware, U.S.A. will have exclusive jurisdiction over any dispute arising out of or relating to this Agreement. The Parties consent to personal jurisdiction and venue in those courts. A Party that obtains a judgment against the other Party in the courts identified in this section may enforce that judgment in any court that has jurisdiction over the Parties. 

13. EXPORT REGULATIONS/EXPORT CONTROL. You acknowledge that the Software and all related technical information and documentation are subject to export controls under the laws and regulations of the United States and any other applicable governments. You agree to comply with these laws and regulations governing export, re-export, import, transfer, distribution, and use of the Software, technical information, and documentation. In particular, but without limitation, the Software, technical information, and documentation may not be exported or re-exported (a) into any U.S. embargoed countries, or (b) to any person or entity listed on a denial order published by the U.S. government or any other applicable governments. By using the Software, technical information, and documentation, You represent and warrant that You are not located in any embargoed country or listed on any denial order. You also agree that You will not use the Software, technical information, and documentation for any purposes prohibited by the U.S. government or other applicable governments, including, without limitation, for the development, design, manufacture, or production of nuclear, missile, chemical, or biological weapons. You confirm that the Software, technical information, and documentation will not be re-exported or sold to a third party who is known or suspected to be involved in prohibited activities including, without limitation, the development, design, manufacture, or production of nuclear, missile, chemical, or biological weapons.

14. ENTIRE AGREEMENT. This Agreement contains the complete and exclusive agreement and understanding between the parties concerning the subject matter of this Agreement, and supersede all prior and contemporaneous proposals, agreements, understandings, negotiations, representations, warranties, conditions, and communications, oral or written, between the parties relating to the same subject matter. Each Party acknowledges and agrees that in entering into this Agreement it has not relied on, and will not be entitled to rely on, any oral or written representations, warranties, conditions, understandings, or communications between the parties that are not expressly set forth in this Agreement. The express provisions of this Agreement control over any course of performance, course of dealing, or usage of the trade inconsistent with any of the provisions of this Agreement. No modification or amendment to this Agreement will be effective unless in writing and signed by authorized representatives of each party.   

15. GOVERNMENT RESTRICTED RIGHTS. The Software is a commercial item (as defined in 48 C.F.R. 2.101) consisting of commercial computer software and commercial computer software documentation (as those terms are used in 48 C.F.R. 12.212). Consistent with 48 C.F.R. 12.212 and 48 C.F.R 227.7202-1 through 227.7202-4, You will not provide the Software to the U.S. Government. Contractor or Manufacturer is Intel Corporation, 1 Example Plaza, Exampleville, CA 00000. 

16. ASSIGNMENT. You may not delegate, assign or transfer this Agreement, the license(s) granted or any of Your rights or duties hereunder, expressly, by implication, by operation of law, or otherwise and any attempt to do so, without Intel’s express prior written consent, will be null and void. Intel may assign, delegate and transfer this Agreement, and its rights and obligations hereunder, in its sole discretion. 

17. WAIVER AND SEVERABILITY. A party’s failure or delay in enforcing any provision of this Agreement will not operate as a waiver of the right to enforce that provision or any other provision of this Agreement at any time. No waiver of any provision of this Agreement will be valid unless in writing, specifying the provision to be waived, and signed by the party agreeing to the waiver.

The parties intend that if a court holds that any provision or part of this Agreement is invalid or unenforceable under applicable law, the court will modify the provision or part to the minimum extent necessary to make it valid and enforceable, or if it cannot be made valid and enforceable, the parties intend that the court will sever and delete the provision or part from this Agreement. Any change to or deletion of a provision or part of this Agreement under this Section will not affect the validity or enforceability of the remainder of this Agreement, which will continue in full force and effect.

The failure of a Party to require performance by the other Party of any provision hereof will not affect the full right to require such performance at any time thereafter; nor will waiver by a Party of a breach of any provision hereof constitute a waiver of the provision itself. 

18. PRIVACY.  YOUR PRIVACY RIGHTS ARE SET FORTH IN INTEL’S PRIVACY NOTICE, WHICH FORMS A PART OF THIS AGREEMENT. PLEASE REVIEW THE PRIVACY NOTICE AT HTTP://WWW.INTEL.EXAMPLE/PRIVACY TO LEARN HOW INTEL COLLECTS, USES AND SHARES INFORMATION ABOUT YOU.

19. THIRD PARTIES. This software uses libraries from the FFmpeg project under the LGPLv2.1.", @"
• If the Software contains ""final"" or ""production"" code, the Software may be subject to the terms of a license agreement delivered with such Software. In such case, the terms of the license agreement delivered with the Software will control.

LICENSE.
Intel hereby grants you a limited, nontransferable, non-sublicenseable, nonexclusive, royalty-free, fully-paid license under Intel’s copyrights to use the Software on your organization’s computers solely for your organization’s internal evaluation and testing, and you may make a reasonable number of back-up copies of the Software, subject to these conditions:

1. You may not copy, modify, rent, sell, distribute, externally display, externally perform or transfer any part of the Software except as provided in this Agreement, and you agree to prevent unauthorized copying of the Software.
2. You may not reverse engineer, decompile, or disassemble the Software.
3. You may not sublicense the Software.
4. The Software may include portions offered on terms in addition to those set out here, as set out in a license accompanying those portions.
5. You may not subject the Software, in whole or in part, to any license obligations of Open Source Software including without limitation combining or distributing the Software with Open Source Software in a manner that subjects the Software or any portion of the Software provided by Intel hereunder to any license obligations of such Open Source Software. ""Open Source Software"" means any software that requires as a condition of use, modification and/or distribution of such software that such software or other software incorporated into, derived from or distributed with such software (a) be disclosed or distributed in source code form; or (b) be licensed by the user to third parties for the purpose of making and/or distributing derivative works; or (c) be redistributable at no charge. Open Source Software includes, without limitation, software licensed or distributed under any of the following licenses or distribution models, or licenses or distribution models substantially similar to any of the following: (a) GNU’s General Public License (GPL) or Lesser/Library GPL (LGPL), (b) the Artistic License (e.g., PERL), (c) the Mozilla Public License, (d) the Netscape Public License, (e) the Sun Community Source License (SCSL), (f) the Sun Industry Source License (SISL), (g) the Apache Software license and (h) the Common Public License (CPL).

OWNERSHIP OF SOFTWARE AND COPYRIGHTS.
Title to all copies of the Software remains with Intel or its suppliers. The Software is copyrighted and protected by the laws of the United States and other countries, and international treaty provisions. You may not remove any copyright notices from the Software. Intel may make changes to the Software, or to items referenced therein, at any time without notice, but is not obligated to support, update or provide training for the Software. Except as otherwise expressly provided, Intel grants no express or implied right under Intel patents, copyrights, trademarks, or other intellectual property rights.

LIMITED MEDIA WARRANTY.
If the Software has been delivered by Intel on physical media, Intel warrants the media to be free from material physical defects for a period of ninety days after delivery by Intel. If such a defect is found, return the media to Intel for replacement or alternate delivery of the Software as Intel may select.

EXCLUSION OF OTHER WARRANTIES.
EXCEPT AS PROVIDED ABOVE, THE SOFTWARE IS PROVIDED ""AS IS"" WITHOUT ANY EXPRESS OR IMPLIED WARRANTY OF ANY KIND INCLUDING WARRANTIES OF MERCHANTABILITY, NONINFRINGEMENT, OR FITNESS FOR A PARTICULAR PURPOSE. Intel does not warrant or assume responsibility for the accuracy or completeness of any information, text, graphics, links or other items contained within the Software.

LIMITATION OF LIABILITY.
IN NO EVENT SHALL INTEL OR ITS SUPPLIERS BE LIABLE FOR ANY DAMAGES WHATSOEVER (INCLUDING, WITHOUT LIMITATION, LOST PROFITS, BUSINESS INTERRUPTION OR LOST INFORMATION) ARISING OUT OF THE USE OF OR INABILITY TO USE THE SOFTWARE, EVEN IF INTEL HAS BEEN ADVISED OF THE POSSIBILITY OF SUCH DAMAGES. SOME JURISDICTIONS PROHIBIT EXCLUSION OR LIMITATION OF LIABILITY FOR IMPLIED WARRANTIES OR CONSEQUENTIAL OR INCIDENTAL DAMAGES, SO THE ABOVE LIMITATION MAY NOT APPLY TO YOU. YOU MAY ALSO HAVE OTHER LEGAL RIGHTS THAT VARY FROM JURISDICTION TO JURISDICTION. THE SOFTWARE LICENSED HEREUNDER IS NOT DESIGNED OR INTENDED FOR USE IN ANY MEDICAL, LIFE SAVING OR LIFE SUSTAINING SYSTEMS, TRANSPORTATION SYSTEMS, NUCLEAR SYSTEMS, OR FOR ANY OTHER MISSION CRITICAL APPLICATION IN WHICH THE FAILURE OF THE SOFTWARE COULD LEAD TO PERSONAL INJURY OR DEATH. YOU SHALL INDEMNIFY AND HOLD INTEL AND THE INTEL PARTIES HARMLESS AGAINST ALL CLAIMS, COSTS, DAMAGES, AND EXPENSES, AND REASONABLE ATTORNEY FEES ARISING OUT OF, DIRECTLY OR INDIRECTLY, THE DISTRIBUTION OF THE SOFTWARE AND ANY CLAIM OF PRODUCT LIABILITY, PERSONAL INJURY OR DEATH ASSOCIATED WITH ANY UNINTENDED USE, EVEN IF SUCH CLAIM ALLEGES THAT AN INTEL PARTY WAS NEGLIGENT REGARDING THE DESIGN OR MANUFACTURE OF THE SOFTWARE. THE LIMITED REMEDIES, WARRANTY DISCLAIMER AND LIMITED LIABILITY ARE FUNDAMENTAL ELEMENTS OF THE BASIS OF THE BARGAIN BETWEEN INTEL AND YOU. INTEL WOULD NOT BE ABLE TO PROVIDE THE SOFTWARE WITHOUT SUCH LIMITATIONS. TERMINATION OF THIS AGREEMENT. Intel may terminate this Agreement at any time if you violate its terms. Upon termination, you will immediately destroy the Software or return all copies of the Software to Intel (including providing certification of such destruction back to Intel). In the event of termination of this Agreement, all licenses granted to you hereunder shall immediately terminate.

APPLICABLE LAWS.
Claims arising under this Agreement shall be governed by the laws of Delaware, excluding its principles of conflict of laws and the United Nations Convention on Contracts for the Sale of Goods. You may not export the Software in violation of applicable export laws and regulations.

GOVERNMENT RESTRICTED RIGHTS.
The Software is provided with ""RESTRICTED RIGHTS."" Use, duplication or disclosure by the government is subject to restrictions as set forth in FAR52.227-14 and DFAR252.227-7013 et seq. or its successor. Use of the Software by the government constitutes acknowledgment of Intel's proprietary rights therein. Contractor or Manufacturer is Intel Corporation, 1 Example Plaza, Exampleville, CA 00000.CONFIDENTIALITY.
You shall not disclose the terms or existence of this Agreement or use Intel's name in any publications, advertisements, or other announcements without Intel's prior written consent. You do not have any rights to use any Intel trademarks or logos.

ASSIGNMENT.
You may not delegate, assign or transfer this Agreement, the license(s) granted or any of your rights or duties hereunder, expressly, by implication, by operation of law, by way of merger (regardless of whether you are the surviving entity) or acquisition, or otherwise and any attempt to do so, without Intel’s express prior written consent, shall be null and void. Intel may assign this Agreement, and its rights and obligations hereunder, in its sole discretion.

ENTIRE AGREEMENT.
The terms and conditions of this Agreement constitutes the entire agreement between the parties with respect to the subject matter hereof, and merges and supersedes all prior, contemporaneous agreements, understandings, negotiations and discussions. Neither of the parties hereto shall be bound by any conditions, definitions, warranties, understandings or representations with respect to the subject matter hereof other than as expressly provided for herein. Intel is not obligated under any other agreements unless they are in writing and signed by an authorized representative of Intel.

NO AGENCY.
Nothing contained herein shall be construed as creating any agency, employment relationship, partnership, principal-agent or other form of joint enterprise between the parties.

SEVERABILITY.
In the event that any provision of this Agreement shall be unenforceable or invalid under any applicable law or be so held by an applicable court decision, such unenforceability or invalidity shall not render this Agreement unenforceable or invalid as a whole, and, in such event, such provision shall be changed and interpreted so as to best accomplish the objectives of such unenforceable or invalid provision within the limits of applicable law or applicable court decisions.

WAIVER.
The failure of either party to require performance by the other party of any provision hereof shall not affect the full right to require such performance at any time thereafter; nor shall the waiver by either party of a breach of any provision hereof be taken or held to be a waiver of the provision itself.")]
        Support_Legal_Text,

        /// <summary>
        /// The consent sentence is a full statement, and its checkbox label follows as a short
        /// title. Both are under Support with empty notes.
        /// </summary>
        [TranslationInfo("Support", "I consent to share basic app usage data with Intel to help make Graphics Command Center better in the future (No personal information is collected).", "")]
        Support_Legal_TelemetryConsent_Text,
        [TranslationInfo("Support", "Basic Data Collection", "")]
        Support_Legal_TelemetryCheckbox,

        /// <summary>
        /// The Video group opens with the real-time preview side panel. The step text ends with a
        /// colon and is followed by a detail line and a "System Settings" button label.
        /// </summary>
        [TranslationInfo("Video", "Real-Time Preview", "Real-Time Preview")]
        Video_SidePanel_VideoPreview_Title,
        [TranslationInfo("Video", "If your OS supports it, you may be able to preview your video. To preview video changes, open Windows System Settings and turn this setting on:", "label")]
        Video_SidePanel_VideoPreview_Step,
        [TranslationInfo("Video", "Automatically process video to enhance it.", "label")]
        Video_SidePanel_VideoPreview_Detail,
        [TranslationInfo("Video", "System Settings", "label")]
        Video_SidePanel_VideoPreview_Button_Text,
        /// <summary>
        /// The HDR note stands alone with the generic note "label", like most members in this side
        /// panel.
        /// </summary>
        [TranslationInfo("Video", "For HDR videos, HDR Codec needs to be installed else changes to video settings may not work correctly.", "label")]
        Video_SidePanel_VideoPreview_HDR_Text,
        /// <summary>
        /// Sits in the Video group without a Video_ prefix. Its wording ("Don't show this again")
        /// is close to Recommended_Actions_CUI_DoNotShowThisAgain ("Do not show this again"), but
        /// the two are independent members.
        /// </summary>
        [TranslationInfo("Video", "Don't show this again", "label")]
        Enable_Popup_Text,
        /// <summary>
        /// Three built-in video profile names in one run: Brighten, Darken, Default. "Default" also
        /// appears at Capture_Profile_Default_Video.
        /// </summary>
        [TranslationInfo("Video", "Brighten Video", "Brighten Video Profile")]
        Video_Profile_Brighten_Video,

        [TranslationInfo("Video", "Darken Video", "Darken Video Profile")]
        Video_Profile_Darken_Video,

        [TranslationInfo("Video", "Default", "Default Video Profile")]
        Video_Profile_Default_Video,

        /// <summary>
        /// "Video Modes" is the title of the profile list, and Profile Options labels its
        /// more-menu. Add Video follows under a note about adding a new video.
        /// </summary>
        [TranslationInfo("Video", "Video Modes", "video profiles title")]
        Video_Profile_Title,

        [TranslationInfo("Video", "Profile Options", "")]
        Video_Profile_MoreMenu,

        [TranslationInfo("Video", "Add Video", "Adding new video")]
        Add_Video_Title,
        /// <summary>
        /// Restore, Custom and ACTIVE repeat texts used for program profiles.
        /// Video_Profile_Readonly_Tooltip has no program-profile counterpart in this enum.
        /// </summary>
        [TranslationInfo("Video", "Restore to Original Settings", "Restore to Original Settings")]
        Video_Profile_Restore_To_Original_Settings,
        [TranslationInfo("Video", "Custom", "video profile create button label")]
        Video_Profile_Create_Button,
        [TranslationInfo("Video", "ACTIVE", "video profile active label")]
        Video_Profile_Active_Tag,
        [TranslationInfo("Video", "Read-Only Video Profile Is Active", "readonly video profile tooltip message")]
        Video_Profile_Readonly_Tooltip,

        [TranslationInfo("Video", "Open System Settings", "os system settings button label")]
        Video_System_Settings_Button,

        /// <summary>
        /// Duplicate, Rename and Remove match the program-profile menu texts in the same order.
        /// Video_Media_Add_CustomPreview_Menu follows as a fourth item.
        /// </summary>
        [TranslationInfo("Video", "Duplicate", "duplicate video profile menu item")]
        Video_Profile_Duplicate_Menu,
        [TranslationInfo("Video", "Rename", "rename video profile menu item")]
        Video_Profile_Rename_Menu,
        [TranslationInfo("Video", "Remove", "remove video profile menu item")]
        Video_Profile_Remove_Menu,
        [TranslationInfo("Video", "Add Custom Video Preview", "Add Custom Video Preview item")]
        Video_Media_Add_CustomPreview_Menu,

        /// <summary>
        /// Display_Display_Label ends in a space, so concatenating a number gives "Display 2".
        /// Trimming the text would yield "Display2". The Monitor label has no trailing space.
        /// </summary>
        [TranslationInfo("Display", "Monitor", "Monitor label")]
        Display_Monitor_Label,
        [TranslationInfo("Display", "Display ", "Monitor label")]
        Display_Display_Label,
        [TranslationInfo("Display", "Open System Settings", "os system settings button label")]
        Display_System_Settings_Button,
        /// <summary>
        /// Connected Displays, Swatch, two restore texts and five page tabs (Identify, Detect,
        /// Apply, Help, General) precede Color and Information. All of them have empty notes.
        /// </summary>
        [TranslationInfo("Display", "Connected Displays", "")]
        Display_System_Connected_Displays,
        [TranslationInfo("Display", "Swatch", "")]
        Display_System_Page_Swatch,
        [TranslationInfo("Display", "Restore to Original Settings", "")]
        Display_System_Restore_To_Default,
        [TranslationInfo("Display", "Restore to Original Colors", "")]
        Display_System_Restore_To_Original_Colors,
        [TranslationInfo("Display", "Identify", "")]
        Display_System_Page_Identify,
        [TranslationInfo("Display", "Detect", "")]
        Display_System_Page_Detect,
        [TranslationInfo("Display", "Apply", "")]
        Display_System_Page_Apply,
        [TranslationInfo("Display", "Help", "")]
        Display_System_Page_Help,
        [TranslationInfo("Display", "General", "")]
        Display_System_Page_General,
        [TranslationInfo("Display", "Color", "")]
        Display_System_Page_Color,
        [TranslationInfo("Display", "Information", "")]
        Display_System_Page_Info,
        /// <summary>
        /// "Combine Desktop" is the text used for the feature whose member names say Collage. This
        /// notice and Display_Information_NotAvailable_Collage below both refer to it.
        /// </summary>
        [TranslationInfo("Display", "Display information not available in Combine Desktop mode.", "")]
        Display_System_Page_Info_NotAvailable,

        /// <summary>
        /// Five colour channel members in one run: Color_All, RGB, Color_Red, Color_Green,
        /// Color_Blue. Red, Green and Blue sit at offsets 2, 3 and 4 from Color_All.
        /// </summary>
        [TranslationInfo("Display", "All Colors", "")]
        Display_System_Page_Color_All,
        [TranslationInfo("Display", "RGB", "")]
        Display_System_Page_RGB,
        [TranslationInfo("Display", "Red", "")]
        Display_System_Page_Color_Red,
        [TranslationInfo("Display", "Green", "")]
        Display_System_Page_Color_Green,
        [TranslationInfo("Display", "Blue", "")]
        Display_System_Page_Color_Blue,

        /// <summary>
        /// "Change Photo" applies to the swatch page, named by Display_System_Page_Swatch above.
        /// </summary>
        [TranslationInfo("Display", "Change Photo", "")]
        Display_System_Page_Swatch_ChangePhoto,

        /// <summary>
        /// Six scaling members in one run, at offsets 0 to 5 from Scaling_Identity: Identity,
        /// Centered, Stretched, Aspectratiocenteredmax, Custom, Preferred. A second set of four
        /// scaling texts appears under Setting Info as SettingInfo_Display_Scaling_*.
        /// </summary>
        [TranslationInfo("Display", "Maintain Display Scaling", "")]
        Display_System_Page_Scaling_Identity,
        [TranslationInfo("Display", "Centered", "Maintain Display Scaling")]
        Display_System_Page_Scaling_Centered,
        [TranslationInfo("Display", "Stretched", "")]
        Display_System_Page_Scaling_Stretched,
        [TranslationInfo("Display", "Maintain Aspect Ratio", "")]
        Display_System_Page_Scaling_Aspectratiocenteredmax,
        [TranslationInfo("Display", "Custom", "Maintain Aspect Ratio")]
        Display_System_Page_Scaling_Custom,
        [TranslationInfo("Display", "Preferred", "")]
        Display_System_Page_Scaling_Preferred,
        /// <summary>
        /// "No other display has been detected." is the text tied to the Detect tab's outcome when
        /// it finds nothing. Its note is a shorter title-case form.
        /// </summary>
        [TranslationInfo("Display", "No other display has been detected.", "No Displays Detected")]
        Display_Detect_Failure,
        /// <summary>
        /// Two limit notices about adapters and display count. Their member names start with
        /// Monitor_, not Display_.
        /// </summary>
        [TranslationInfo("Display", "Some features are not supported on non-Intel adapters.", "Some features are not supported on non-intel adapter.")]
        Monitor_Connected_To_Not_Supported_Device,
        [TranslationInfo("Display", "Maximum display capacity exceeded.", "max display error")]
        Monitor_MaxSupported_Exceeded,

        /// <summary>
        /// Display panel buttons, with names that use Collage where the texts say Combine. Extend
        /// All, Extend, Mirror All and Mirror come first, and each "All" form sits directly before
        /// its single form.
        /// </summary>
        [TranslationInfo("Display", "Extend All", "Extend all desc")]
        Display_Monitor_ExtendAll_Button,
        [TranslationInfo("Display", "Extend", "Extend desc")]
        Display_Monitor_Extend_Button,
        [TranslationInfo("Display", "Mirror All", "Mirror all desc")]
        Display_Monitor_MirrorAll_Button,
        [TranslationInfo("Display", "Mirror", "Mirror desc")]
        Display_Monitor_Mirror_Button,
        [TranslationInfo("Display", "Combine Displays", "Collage desc")]
        Display_Monitor_Collage_Flyout_Button,
        [TranslationInfo("Display", "Uncombine All Displays", "Collage desc")]
        Display_Monitor_UnCollageAll_Flyout_Button,
        [TranslationInfo("Display", "Enable", "Enable desc")]
        Display_Monitor_Enable_Button,
        [TranslationInfo("Display", "Disable", "Disable desc")]
        Display_Monitor_Disable_Button,
        /// <summary>
        /// A disabled-state label tied to Combine Desktop. The same rule appears as a paragraph in
        /// SettingInfo_Display_Collage_Mode_What_Description.
        /// </summary>
        [TranslationInfo("Display", "Cannot enable with Combine Desktop active.", "disabled label desc")]
        Display_Monitor_Disabled_Label,
        [TranslationInfo("Display", "Primary Monitor", "Primary desc")]
        Display_Monitor_Primary_Button,
        [TranslationInfo("Display", "Combine Desktop", "Collage desc")]
        Display_Monitor_Collage_Button,
        [TranslationInfo("Display", "Wireless", "Wireless desc")]
        Display_Monitor_Wireless_Button,
        /// <summary>
        /// "Make Display Primary" and "Primary Monitor" are two separate texts for the
        /// primary-display action and its button.
        /// </summary>
        [TranslationInfo("Display", "Make Display Primary", "Make Display Primary desc")]
        Display_Monitor_Make_Primary_Button,

        /// <summary>
        /// The text is in capitals and in parentheses. It is a marker added beside a monitor name,
        /// not a rotation name; the rotation names are SettingInfo_Display_Rotation_*.
        /// </summary>
        [TranslationInfo("Display", "(FLIPPED)", "tells user monitor is in a flipped rotation")]
        Display_Monitor_FlippedDisplay,
        /// <summary>
        /// The text starts with a space, so appending it directly to "1920 x 1080" gives "1920 x
        /// 1080 (Recommended)". Trimming it would run the two together.
        /// </summary>
        [TranslationInfo("Display", " (Recommended)", "recommended desc")]
        Display_Resolution_Recommended,

        /// <summary>
        /// The name used for a built-in panel; its note is the text followed by "desc".
        /// </summary>
        [TranslationInfo("Display", "Built-In Display", "Built-In Display desc")]
        Display_Built_In_MonitorName,

        /// <summary>
        /// Three not-available explanations: colour on non-Intel adapters, information in Combine
        /// Desktop mode, and information on non-Intel adapters. Each ends with how to make the
        /// feature available.
        /// </summary>
        [TranslationInfo("Display", "Individual display color settings are not available for non-Intel adapters. To fix this, plug this display into an Intel adapter on the back of your computer, or change the settings in the graphics software provided by your other graphics card.", "")]
        Display_Color_NotAvailable_NonIntel,

        [TranslationInfo("Display", "Individual display information is not available while Combine Desktop mode is active. To see this display's information, disable Combine Desktop mode.", "")]
        Display_Information_NotAvailable_Collage,

        [TranslationInfo("Display", "Individual display information is not available for non-Intel adapters. To see this display's information, plug this display into an Intel adapter on the back of your computer.", "")]
        Display_Information_NotAvailable_NonIntel,

        /// <summary>
        /// "Are you sure?" is the text of five reset titles in this enum: display colour here,
        /// hotkeys, video profiles, program profiles and capture profiles. Each is its own member.
        /// </summary>
        [TranslationInfo("Message Box", "Are you sure?", "reset display color title")]
        MessageBox_Display_Color_Profile_Reset_Title,
        [TranslationInfo("Message Box", "This action will remove all personalized color settings and revert to default settings!", "reset display color confirm message")]
        MessageBox_Display_Color_Reset_Confirm_Details,

        /// <summary>
        /// The LACE/Contrast Enhancement conflict has one title and two details that mirror each
        /// other. Turning on either feature disables the other, and which detail applies depends on
        /// which feature was turned on.
        /// </summary>
        [TranslationInfo("Message Box", "Conflicting Contrast Settings", "reset display color confirm message")]
        MessageBox_Display_LACE_CE_Conflict_Title,
        [TranslationInfo("Message Box", "Turning on Local Adaptive Contrast Enhancement is incompatible with Contrast Enhancement in video settings. The latter has been disabled while LACE is enabled.", "disabled contrast enhancement message")]
        MessageBox_Display_LACE_Conflict_Details,
        [TranslationInfo("Message Box", "Turning on Contrast Enhancement is incompatible with Local Adaptive Contrast Enhancement in display settings. The latter has been disabled while Contrast Enhancement is enabled.", "disabled LACE message")]
        MessageBox_Display_CE_Conflict_Details,

        /// <summary>
        /// Display General Info: each capability has a title and a description, beginning with HDCP
        /// and HDR.
        /// </summary>
        [TranslationInfo("Display General Info", "HDCP Compatible", "HDCP Compatible title")]
        Display_GeneralInfo_HDCP_Title,
        [TranslationInfo("Display General Info", "Your display is compatible with High-bandwidth Digital Content Protection.", "HDCP Compatible desc")]
        Display_GeneralInfo_HDCP_Desc,

        [TranslationInfo("Display General Info", "High Dynamic Range (HDR)", "HDR Compatible title")]
        Display_GeneralInfo_HDR_Title,
        [TranslationInfo("Display General Info", "HDR brings out a wider range of colors with deeper lighting effects.", "HDR Compatible desc")]
        Display_GeneralInfo_HDR_Desc,

        /// <summary>
        /// 3840 × 2160 = 8,294,400 pixels, exactly four times 1920 × 1080 = 2,073,600, which is the
        /// "4x" the text states. Only the 4K entry also has an _Unavailable description for a
        /// display that lacks the capability.
        /// </summary>
        [TranslationInfo("Display General Info", "4K Display", "4k Resolution")]
        Display_GeneralInfo_4K_Title,
        [TranslationInfo("Display General Info", "Your display is a 4K-capable high definition display (4x more pixels than HD).", "4K Compatible desc")]
        Display_GeneralInfo_4k_Desc,
        [TranslationInfo("Display General Info", "Your display is not a 4K-capable high definition display (4x more pixels than HD).", "4K not Compatible desc")]
        Display_GeneralInfo_4k_Desc_Unavailable,

        /// <summary>
        /// 5K, 8K and 16K each have a title and one description, and the multiplier written in each
        /// description matches the number in the member name.
        /// </summary>
        [TranslationInfo("Display General Info", "5K Display", "5k Resolution")]
        Display_GeneralInfo_5K_Title,
        [TranslationInfo("Display General Info", "Your display is a 5K-capable high definition display (5x more pixels than HD).", "5K Compatible desc")]
        Display_GeneralInfo_5k_Desc,

        [TranslationInfo("Display General Info", "8K Display", "8k Resolution")]
        Display_GeneralInfo_8K_Title,
        [TranslationInfo("Display General Info", "Your display is an 8K-capable high definition display (8x more pixels than HD).", "8K Compatible desc")]
        Display_GeneralInfo_8k_Desc,

        [TranslationInfo("Display General Info", "16K Display", "16k Resolution")]
        Display_GeneralInfo_16K_Title,
        [TranslationInfo("Display General Info", "Your display is a 16K-capable high definition display (16x more pixels than HD).", "16K Compatible desc")]
        Display_GeneralInfo_16k_Desc,

        /// <summary>
        /// Display Type title with two values, Digital and Analog. Each value is its own member
        /// rather than a formatted string.
        /// </summary>
        [TranslationInfo("Display General Info", "Display Type", "Display Type desc")]
        Display_GeneralInfo_DisplayType_Title,
        [TranslationInfo("Display General Info", "Digital", "Digital desc")]
        Display_GeneralInfo_DisplayType_Digital,
        [TranslationInfo("Display General Info", "Analog", "Analog desc")]
        Display_GeneralInfo_DisplayType_Analog,

        /// <summary>
        /// DDC2 Protocol with Supported and Unsupported values. The names use "Supported" and
        /// "UnSupported" with a capital S, and those exact names are what Enum.Parse matches.
        /// </summary>
        [TranslationInfo("Display General Info", "DDC2 Protocol", "DDC2 desc")]
        Display_GeneralInfo_DDC2Protocol_Title,
        [TranslationInfo("Display General Info", "Supported", "Supported desc")]
        Display_GeneralInfo_Supported_Title,
        [TranslationInfo("Display General Info", "Unsupported", "")]
        Display_GeneralInfo_UnSupported_Title,

        [TranslationInfo("Display General Info", "Gamma", "")]
        Display_GeneralInfo_Gamma_Title,
        [TranslationInfo("Display General Info", "Connector Type", "")]
        Display_GeneralInfo_ConnectorType_Title,
        /// <summary>
        /// A title and two composite format strings. string.Format on the horizontal text with 23.5
        /// gives "Horizontal - 23.5 inches". The decimal separator comes from the current culture
        /// unless a format provider is passed, so a German culture gives "23,5".
        /// </summary>
        [TranslationInfo("Display General Info", "Maximum Image Size", "")]
        Display_GeneralInfo_MaximumImageSize_Title,
        [TranslationInfo("Display General Info", "Horizontal - {0} inches", "")]
        Display_GeneralInfo_MaximumImageSizeHorizontal_Title,
        [TranslationInfo("Display General Info", "Vertical - {0} inches", "")]
        Display_GeneralInfo_MaximumImageSizeVertical_Title,
        /// <summary>
        /// Power Management title and three mode lines (standby, suspend, active off). Each line
        /// states "Supported" in its own text, separate from Display_GeneralInfo_Supported_Title.
        /// </summary>
        [TranslationInfo("Display General Info", "Power Management", "")]
        Display_GeneralInfo_PowerManagement_Title,
        [TranslationInfo("Display General Info", "Standby Mode Supported", "")]
        Display_GeneralInfo_StandbyMode_Title,
        [TranslationInfo("Display General Info", "Suspend Mode Supported", "")]
        Display_GeneralInfo_SuspendMode_Title,
        [TranslationInfo("Display General Info", "Active Off Mode Supported", "")]
        Display_GeneralInfo_ActiveOffMode_Title,
        [TranslationInfo("Display General Info", "Serial Number", "")]
        Display_GeneralInfo_SerialNumber_Title,
        [TranslationInfo("Display General Info", "Display Name", "")]
        Display_GeneralInfo_DisplayName_Title,
        /// <summary>
        /// Supported Modes title and the unit "Hz" as a separate member, so a mode line is built
        /// from parts rather than from one format string.
        /// </summary>
        [TranslationInfo("Display General Info", "Supported Modes", "")]
        Display_GeneralInfo_SupportedModes_Title,
        [TranslationInfo("Display General Info", "Hz", "")]
        Display_GeneralInfo_Hz,
        /// <summary>
        /// Adaptive Sync title with two format strings. string.Format with 144 gives "Maximum
        /// Refresh Rate - 144 Hz", and with 48 "Minimum Refresh Rate - 48 Hz". A panel rated 48 to
        /// 144 Hz thus shows both lines.
        /// </summary>
        [TranslationInfo("Display General Info", "Adaptive Sync", "")]
        Display_GeneralInfo_AdaptiveSync_Title,
        [TranslationInfo("Display General Info", "Maximum Refresh Rate - {0} Hz", "")]
        Display_GeneralInfo_AdaptiveSync_Max_Title,
        [TranslationInfo("Display General Info", "Minimum Refresh Rate - {0} Hz", "")]
        Display_GeneralInfo_AdaptiveSync_Min_Title,

        /// <summary>
        /// Six connector names in one run: DVI, DP, Video, HDMI, Miracast, Unknown. Unknown is
        /// last, at offset 5 from Display_ConnectorType_DVI.
        /// </summary>
        [TranslationInfo("Display Connector Type", "DVI", "")]
        Display_ConnectorType_DVI,
        [TranslationInfo("Display Connector Type", "DisplayPort", "")]
        Display_ConnectorType_DP,
        [TranslationInfo("Display Connector Type", "Video", "")]
        Display_ConnectorType_Video,
        [TranslationInfo("Display Connector Type", "HDMI", "")]
        Display_ConnectorType_HDMI,
        [TranslationInfo("Display Connector Type", "Miracast", "")]
        Display_ConnectorType_Miracast,
        [TranslationInfo("Display Connector Type", "Unknown", "")]
        Display_ConnectorType_Unknown,

        /// <summary>
        /// Seven System tab titles: Performance, GPU, Overlays, HotKeys, Drivers, Power, Hardware.
        /// The Power tab's note repeats the driver tab's note.
        /// </summary>
        [TranslationInfo("System", "Performance", "Title for performance tab")]
        System_Tab_Title_Performance,

        [TranslationInfo("System", "GPU", "Title for system gpu tab")]
        System_Tab_Title_GPUPerformance,

        [TranslationInfo("System", "Overlays", "Title for system overlays tab")]
        System_Tab_Title_Overlays,

        [TranslationInfo("System", "HotKeys", "Title for system hotkeys tab")]
        System_Tab_Title_HotKeys,
        [TranslationInfo("System", "Drivers", "Title for system driver tab")]
        System_Tab_Title_Driver,
        [TranslationInfo("System", "Power", "Title for system driver tab")]
        System_Tab_Title_Power,
        [TranslationInfo("System", "Hardware", "Title for system hardware tab")]
        System_Tab_Title_Hardware,

        /// <summary>
        /// Three single modifier names, three combinations written with " + ", and WinKey. The
        /// combinations are separate texts, not built from the single names, so changing "Ctrl"
        /// does not change "Ctrl + Alt".
        /// </summary>
        [TranslationInfo("HotKeys", "Ctrl", "CTRL HotKey")]
        HotKey_CTRL,
        [TranslationInfo("HotKeys", "Alt", "ALT HotKey")]
        HotKey_ALT,
        [TranslationInfo("HotKeys", "Shift", "Shift HotKey")]
        HotKey_Shift,
        [TranslationInfo("HotKeys", "Ctrl + Alt", "CTRL HotKey")]
        HotKey_CTRL_ALT,
        [TranslationInfo("HotKeys", "Ctrl + Shift", "CTRL HotKey")]
        HotKey_CTRL_Shift,
        [TranslationInfo("HotKeys", "Shift + Alt", "Shift HotKey")]
        HotKey_Shift_ALT,
        [TranslationInfo("HotKeys", "WinKey", "Winkey HotKey")]
        HotKey_Winkey,

        /// <summary>
        /// The hotkey reset title and its confirmation. The confirmation uses the same "remove all
        /// personalized ... and revert to default settings!" form as the display colour reset.
        /// </summary>
        [TranslationInfo("Message Box", "Are you sure?", "reset hotkey profile title")]
        MessageBox_HotKey_Reset_Title,
        [TranslationInfo("Message Box", "This action will remove all personalized hotkeys and revert to default settings!", "reset hotkey profile confirm message")]
        MessageBox_HotKey_Reset_Confirm_Details,

        /// <summary>
        /// Titles for hardware and software rows. Units come separately as System_Item_GB, _MB and
        /// _MHz, so a value such as 2048 MB becomes 2 GB only when the value is converted, at 1024
        /// MB per GB.
        /// </summary>
        [TranslationInfo("System Items", "Processor (CPU)", "Title cpu processor")]
        System_Item_Title_Processor,
        [TranslationInfo("System Items", "CPU Clock Rate", "Title cpu clock speed")]
        System_Item_Title_ProcessorClockSpeed,
        [TranslationInfo("System Items", "Graphics Processor (GPU)", "Title gpu processor")]
        System_Item_Title_GraphicsProcessor,
        [TranslationInfo("System Items", "Graphics Memory", "Title graphics memory")]
        System_Item_Title_GraphicsMemory,
        [TranslationInfo("System Items", "GPU Clock Speed", "Title gpu clock speed")]
        System_Item_Title_GraphicsClockSpeed,
        [TranslationInfo("System Items", "System Memory", "Title system memory")]
        System_Item_Title_SystemMemory,
        [TranslationInfo("System Items", "Storage", "Title storage drive")]
        System_Item_Title_StorageDrive,
        [TranslationInfo("System Items", "Monitor", "Title monitor")]
        System_Item_Title_Monitor,
        /// <summary>
        /// Two product titles, one with the registered sign and one shorter. The Beta Items group
        /// at the end of the enum repeats the pair with "(Beta)" appended.
        /// </summary>
        [TranslationInfo("System Items", "Intel® Graphics Command Center", "Title graphics control panel version")]
        System_Item_Title_IntelGraphicsControlPanel,
        [TranslationInfo("System Items", "Graphics Command Center", "Title graphics control panel version")]
        System_Item_Title_IntelGraphicsControlPanel_Title,
        [TranslationInfo("System Items", "Graphics Driver", "Title graphics driver version")]
        System_Item_Title_GraphicsDriver,
        [TranslationInfo("System Items", "Operating System", "Title operating system version")]
        System_Item_Title_OperatingSystem,
        /// <summary>
        /// Version titles for graphics APIs and runtimes. The OpenCL title includes the trademark
        /// sign ™, a non-ASCII character. "Not Installed" follows as the shared value for a missing
        /// component.
        /// </summary>
        [TranslationInfo("System Items", "Microsoft DirectX", "Title direct x version")]
        System_Item_Title_DirectX,
        [TranslationInfo("System Items", "Shader Version", "Title shaders version")]
        System_Item_Title_Shaders,
        [TranslationInfo("System Items", "OpenGL Version", "Title open gl version")]
        System_Item_Title_OpenGL,
        [TranslationInfo("System Items", "OpenCL™ Runtime Version", "Title open cl version")]
        System_Item_Title_OpenCL,
        [TranslationInfo("System Items", "Vulkan", "Title vulkan version")]
        System_Item_Title_Vulkan,
        [TranslationInfo("System Items", "Not Installed", "Not Installed")]
        System_Item_Not_Installed,

        /// <summary>
        /// Device identity titles: Vendor ID, Device ID, Device Revision, GOP version, Video BIOS,
        /// and Maximum Supported Monitors. The last one's name says Pipes while its text says
        /// Monitors.
        /// </summary>
        [TranslationInfo("System Items", "Vendor ID", "Vendor ID version")]
        System_Item_Title_VendorID,
        [TranslationInfo("System Items", "Device ID", "Device ID version")]
        System_Item_Title_DeviceID,
        [TranslationInfo("System Items", "Device Revision", "Device Revision version")]
        System_Item_Title_DeviceRevision,
        [TranslationInfo("System Items", "Graphics Output Protocol (GOP) Version", "Device Revision version")]
        System_Item_Title_GOPVersion,
        [TranslationInfo("System Items", "Video BIOS", "Device Revision version")]
        System_Item_Title_VideoBIOS,
        [TranslationInfo("System Items", "Maximum Supported Monitors", "maximum supported monitors")]
        System_Item_Title_MaxSupportedPipes,

        /// <summary>
        /// Three unit names. With decimal prefixes, a GPU clock of 1100 MHz is 1.1 GHz, but no GHz
        /// member exists here, so such a value stays in MHz.
        /// </summary>
        [TranslationInfo("System Items", "GB", "GB desc")]
        System_Item_GB,
        [TranslationInfo("System Items", "MB", "MB desc")]
        System_Item_MB,
        [TranslationInfo("System Items", "MHz", "MHz desc")]
        System_Item_MHz,

        /// <summary>
        /// The two system-tray labels sit under "System Items". Their names use lower-case
        /// "menuitem", and Enum.Parse compares that exactly unless ignoreCase is true.
        /// </summary>
        [TranslationInfo("System Items", "Open App", "open app desc")]
        Systray_menuitem_OpenApp,
        [TranslationInfo("System Items", "Exit", "exit app desc")]
        Systray_menuitem_ExitApp,

        /// <summary>
        /// Select Program: a filter placeholder, a "Select" title, and All/None buttons. All and
        /// None are adjacent, All first.
        /// </summary>
        [TranslationInfo("Select Program", "Find by name", "find program filter placeholder text")]
        SelectProgram_Filter_Placeholder,
        [TranslationInfo("Select Program", "Select", "select option label")]
        SelectProgram_Select_Title,
        [TranslationInfo("Select Program", "All", "select all button label")]
        SelectProgram_Button_Select_All,
        [TranslationInfo("Select Program", "None", "select none button label")]
        SelectProgram_Button_Select_None,

        /// <summary>
        /// The Add Program dialog title and mode-selection title share the text "Add to your
        /// library" but are separate members. The descriptions come in game and program forms.
        /// </summary>
        [TranslationInfo("Add Program", "Add to your library", "Add programs dialog title")]
        AddProgram_Title,
        [TranslationInfo("Add Program", "Select the games you want to add:", "Add programs dialog description")]
        AddProgram_Description,
        [TranslationInfo("Add Program", "Select programs you want to add", "Add programs dialog description")]
        AddProgram_Program_Description,
        [TranslationInfo("Add Program", "Add to library", "label")]
        AddProgram_Button_Confirm,
        [TranslationInfo("Add Program", "Add to your library", "Add program mode selection dialog title")]
        AddProgram_Mode_Title,

        /// <summary>
        /// A composite format string with one item. string.Format(text, "Solitaire") gives
        /// "Graphics for Solitaire have been optimized for your machine." The removal message below
        /// follows the same form with "un-optimized".
        /// </summary>
        [TranslationInfo("Add Program", "Graphics for {0} have been optimized for your machine.", "optimized message")]
        Program_Add_Optimization_Message,

        [TranslationInfo("Add Program", "Graphics for {0} have been un-optimized for your machine.", "un-optimized message")]
        Program_Remove_Optimization_Message,

        /// <summary>
        /// Remove Program has game and program forms for the title and the description. The _PGM
        /// suffix marks the program forms, the same suffix used by Home_Menu_EditPrograms_PGM.
        /// </summary>
        [TranslationInfo("Remove Program", "Remove games from your library", "Remove programs dialog title")]
        RemoveProgram_Title,
        [TranslationInfo("Remove Program", "Remove programs from your library", "Remove programs dialog title")]
        RemoveProgram_PGM_Title,
        [TranslationInfo("Remove Program", "Select the games you want to remove:", "Remove programs dialog description")]
        RemoveProgram_Description,
        [TranslationInfo("Remove Program", "Select the program you want to remove:", "Remove programs dialog description")]
        RemoveProgram_PGM_Description,
        [TranslationInfo("Remove Program", "Remove from Library", "Remove programs dialog confirm button label")]
        RemoveProgram_Button_Confirm,

        /// <summary>
        /// Replace Program: a body ending in a colon, two choices, and an option to apply the
        /// choice to all remaining programs. The choices are a pair, Replace first.
        /// </summary>
        [TranslationInfo("Replace Program", "Replace Program", "")]
        ReplaceProgram_Title,
        [TranslationInfo("Replace Program", "It looks like you've already added this program. Adding it again will reset your current settings and profiles for:", "")]
        ReplaceProgram_Body,
        [TranslationInfo("Replace Program", "Replace my settings", "")]
        ReplaceProgram_Replace,
        [TranslationInfo("Replace Program", "Keep my settings", "")]
        ReplaceProgram_DontReplace,
        [TranslationInfo("Replace Program", "Apply my choice to all remaining programs", "")]
        ReplaceProgram_ApplyToAll,

        /// <summary>
        /// Edit Program Details. The image constraint gives 370 × 370 = 136,900 pixels, a square
        /// image, and the second constraint warns that larger images may look blurry.
        /// </summary>
        [TranslationInfo("Edit Program", "Edit Program Details", "")]
        EditGameDetails_Title,
        [TranslationInfo("Edit Program", "Title", "")]
        EditGameDetails_Title_Label,
        [TranslationInfo("Edit Program", "Art", "")]
        EditGameDetails_Image_Label,
        [TranslationInfo("Edit Program", "Preferred size: 370 x 370 pixels, .png file", "")]
        EditGameDetails_Image_Constraints1,
        [TranslationInfo("Edit Program", "Larger images may appear blurry as a thumbnail", "")]
        EditGameDetails_Image_Constraints2,
        [TranslationInfo("Edit Program", "Save changes", "")]
        EditGameDetails_Save,
        /// <summary>
        /// Three failure texts and a generic title. _Rename_Empty covers a zero-length name, while
        /// _Rename covers other rename failures, and _Unknown covers updates that fail for other
        /// reasons.
        /// </summary>
        [TranslationInfo("Edit Program", "Failed to rename the program.", "")]
        EditGameDetails_FailedTo_Rename,
        [TranslationInfo("Edit Program", "Failed to rename the program. The new name must have at least one character.", "")]
        EditGameDetails_FailedTo_Rename_Empty,
        [TranslationInfo("Edit Program", "Failed to save the custom artwork.", "")]
        EditGameDetails_FailedTo_SaveArt,
        [TranslationInfo("Edit Program", "Something went wrong", "")]
        EditGameDetails_FailedTo_Title,
        [TranslationInfo("Edit Program", "Something went wrong updating the program. Please try again.", "")]
        EditGameDetails_FailedTo_Unknown,
        /// <summary>
        /// Success title and message for program edits. The message asks for a restart if changes
        /// do not appear.
        /// </summary>
        [TranslationInfo("Edit Program", "Successfully changed program details", "")]
        EditGameDetails_Success_Title,
        [TranslationInfo("Edit Program", "Please restart the app if changes do not appear immediately.", "")]
        EditGameDetails_Success_Message,
        [TranslationInfo("Edit Program", "Upload Custom Art", "")]
        EditGameDetails_UploadArt,

        /// <summary>
        /// Game Updates: found title, message, OK button, and a not-found title and message.
        /// "You're up to date!" here matches SettingInfo_Driver_UpToDate word for word.
        /// </summary>
        [TranslationInfo("Game Updates", "Updates Found", "game updates dialog title")]
        GameUpdates_Found_Title,
        [TranslationInfo("Game Updates", "Looks like we found some updates for the following games:", "game updates dialog message")]
        GameUpdates_Found_Message,
        [TranslationInfo("Game Updates", "Okay", "game updates dialog button")]
        GameUpdates_Found_Button,
        [TranslationInfo("Game Updates", "No Updates Available", "game updates dialog title, no games found")]
        GameUpdates_NotFound_Title,
        [TranslationInfo("Game Updates", "You're up to date!", "game updates dialog message, no games found")]
        GameUpdates_NotFound_Message,

        /// <summary>
        /// The report dialog's fields come as label/placeholder pairs. First and last name have
        /// identical label and placeholder texts, while email and message have different
        /// placeholders.
        /// </summary>
        [TranslationInfo("Send Report Dialog", "Report a Bug or Issue", "")]
        SendReportDialog_Title,

        [TranslationInfo("Send Report Dialog", "First Name", "")]
        SendReportDialog_FirstName_Label,
        [TranslationInfo("Send Report Dialog", "Last Name", "")]
        SendReportDialog_LastName_Label,
        [TranslationInfo("Send Report Dialog", "First Name", "")]
        SendReportDialog_FirstName_Placeholder,
        [TranslationInfo("Send Report Dialog", "Last Name", "")]
        SendReportDialog_LastName_Placeholder,
        [TranslationInfo("Send Report Dialog", "Email address", "")]
        SendReportDialog_Email_Label,
        [TranslationInfo("Send Report Dialog", "Contact email address", "")]
        SendReportDialog_Email_Placeholder,
        [TranslationInfo("Send Report Dialog", "Country", "")]
        SendReportDialog_Country_Label,
        [TranslationInfo("Send Report Dialog", "Country", "")]
        SendReportDialog_Country_Placeholder,
        [TranslationInfo("Send Report Dialog", "Message", "")]
        SendReportDialog_Message_Label,
        [TranslationInfo("Send Report Dialog", "What problem are you running into?", "")]
        SendReportDialog_Message_Placeholder,
        /// <summary>
        /// Captcha texts: label, placeholder, error message then error title, verify, regenerate,
        /// listen, mismatch and match. The error message sits before its title, the reverse of the
        /// order used for most message pairs.
        /// </summary>
        [TranslationInfo("Send Report Dialog", "Captcha", "")]
        SendReportDialog_Captcha_Label,
        [TranslationInfo("Send Report Dialog", "Verify the Captcha", "")]
        SendReportDialog_Captcha_Placeholder,
        [TranslationInfo("Send Report Dialog", "Something went wrong in getting the Captcha. Please close the dialog window and try again", "")]
        SendReportDialog_CaptchaError_Message,
        [TranslationInfo("Send Report Dialog", "Captcha Error", "")]
        SendReportDialog_CaptchaError_Title,
        [TranslationInfo("Send Report Dialog", "Verify", "")]
        SendReportDialog_Captcha_Verify,
        [TranslationInfo("Send Report Dialog", "Regenerate Captcha", "")]
        SendReportDialog_RegenerateCaptcha,
        [TranslationInfo("Send Report Dialog", "Listen to Captcha", "")]
        SendReportDialog_ListenToCaptcha,
        [TranslationInfo("Send Report Dialog", "Captcha is incorrect.", "")]
        SendReportDialog_CaptchaDoesNotMatch,
        [TranslationInfo("Send Report Dialog", "You're good to go!", "")]
        SendReportDialog_CaptchaMatch,
        /// <summary>
        /// Include-report label and detail, the privacy label, the consent lead-in and the terms
        /// label. The lead-in ends with a colon and a trailing space, so appending "License
        /// Agreement" directly gives "By sending this you consent to: License Agreement".
        /// </summary>
        [TranslationInfo("Send Report Dialog", "Include diagnostic report", "")]
        SendReportDialog_Include_Report_Label,
        [TranslationInfo("Send Report Dialog", "This helps Intel teams speed up the support process.", "")]
        SendReportDialog_Include_Report_Details,
        [TranslationInfo("Send Report Dialog", "Intel Privacy Policy", "")]
        SendReportDialog_PrivacyPolicy_Label,
        [TranslationInfo("Send Report Dialog", "By sending this you consent to: ", "")]
        SendReportDialog_Legal_Details,
        [TranslationInfo("Send Report Dialog", "License Agreement", "")]
        SendReportDialog_Terms_Label,
        /// <summary>
        /// The Send button, then success and failure texts. The success message uses \n\n to leave
        /// a blank line before "Your case number is:", which ends with a colon and no number.
        /// </summary>
        [TranslationInfo("Send Report Dialog", "Send", "")]
        SendReportDialog_Send_Button,
        [TranslationInfo("Send Report Dialog", "Case Processed", "")]
        SendReportDialog_ReportSent_Title,
        [TranslationInfo("Send Report Dialog", "Your case was successfully sent to our team. Please check your email for verification. \n\nYour case number is:", "")]
        SendReportDialog_ReportSent_Message,
        [TranslationInfo("Send Report Dialog", "Problem Submitting Report", "")]
        SendReportDialog_ReportFailed_Title,
        [TranslationInfo("Send Report Dialog", "Something went wrong when we tried to submit the report. Please try again in a few minutes.", "")]
        SendReportDialog_ReportFailed_Message,
        /// <summary>
        /// Ends with a colon, so the cause is expected to follow; the plain failure message above
        /// it is a complete sentence.
        /// </summary>
        [TranslationInfo("Send Report Dialog", "Something went wrong when we tried to submit the report:", "")]
        SendReportDialog_ReportFailed_MessageCause,
        /// <summary>
        /// Report file texts: a short name, a saved confirmation, and the file type label "Plain
        /// Text". The name is spelled FilName as it stands.
        /// </summary>
        [TranslationInfo("Send Report Dialog", "Report", "")]
        SendReportDialog_Report_FilName,
        [TranslationInfo("Send Report Dialog", "Report saved successfully.", "")]
        SendReportDialog_Report_FilName_Saved,
        [TranslationInfo("Send Report Dialog", "Plain Text", "")]
        SendReportDialog_Report_FileType_Desc,

        /// <summary>
        /// Four error texts for the report flow: no connection, case creation, diagnostic upload
        /// and log upload. Each is one sentence.
        /// </summary>
        [TranslationInfo("Send Report Dialog", "Could not connect to server. You may not be connected to the internet or our server may be down. Please check your connection and try again.", "")]
        SendReportDialog_Error_NoConnection,
        [TranslationInfo("Send Report Dialog", "Could not create bug report.", "")]
        SendReportDialog_Error_CaseCreation,
        [TranslationInfo("Send Report Dialog", "Could not send diagnostic report.", "")]
        SendReportDialog_Error_Diagnostic,
        [TranslationInfo("Send Report Dialog", "Could not send program logs.", "")]
        SendReportDialog_Error_Log,
        /// <summary>
        /// Five server error texts. The number in each member name equals the code in its text:
        /// SendReportDialog_Error_9004 reads "... Error code: 9004". That suffix is not the
        /// member's value, which comes from its position. A code with no matching member has only
        /// SendReportDialog_Error_Unknown in this enum.
        /// </summary>
        [TranslationInfo("Send Report Dialog", "RequiredFieldException. Error code: 9002", "")]
        SendReportDialog_Error_9002,
        [TranslationInfo("Send Report Dialog", "NoAccessException. Error code: 9003", "")]
        SendReportDialog_Error_9003,
        [TranslationInfo("Send Report Dialog", "InvalidUserException. Error code: 9004", "")]
        SendReportDialog_Error_9004,
        [TranslationInfo("Send Report Dialog", "InvalidCaseException. Error code: 9005", "")]
        SendReportDialog_Error_9005,
        [TranslationInfo("Send Report Dialog", "InvalidCaseStatusException. Error code: 9009", "")]
        SendReportDialog_Error_9009,
        [TranslationInfo("Send Report Dialog", "Unknown error code.", "")]
        SendReportDialog_Error_Unknown,
        /// <summary>
        /// The text is a character set, not prose: 36 characters, ten digits and 26 lower-case
        /// letters. That keeps within the note's two limits, one letter case and at most 40
        /// characters. Over 36 symbols, a 6-character string has 36^6 = 2,176,782,336 possible
        /// values. A translated copy must keep to both limits, since its content is a set of
        /// symbols rather than wording.
        /// </summary>
        [TranslationInfo("Send Report Dialog", "0123456789abcdefghijklmnopqrstuvwxyz", "This string should only contain characters that should appear in the Captcha. Strongly recommend only using one case (upper/lower), and no more than 40 characters")]
        SendReportDialog_Captcha_AlphabetCharacters,
        /// <summary>
        /// A contact question with Yes and No answers. These answers are separate from
        /// MessageBox_Button_Yes and MessageBox_Button_No.
        /// </summary>
        [TranslationInfo("Send Report Dialog", "Do you want us to contact you?", "Ask a user if he can be contacted")]
        SendReportDialog_ContactYou_Label,
        [TranslationInfo("Send Report Dialog", "Yes", "User can be contacted")]
        SendReportDialog_Yes,
        [TranslationInfo("Send Report Dialog", "No", "User can not be contacted")]
        SendReportDialog_No,

        /// <summary>
        /// Updates Dialog: title, a link text containing the &amp;amp; entity as written, What's
        /// New, More/Less Detail, Download and Details. The member for "Download" is named
        /// Install_Button.
        /// </summary>
        [TranslationInfo("Updates Dialog", "Updates", "updates dialog title")]
        UpdatesDialog_Title,
        [TranslationInfo("Updates Dialog", "Intel Driver &amp; Support Assistant", "dsa link desc.")]
        UpdatesDialog_IDSA_Link,
        [TranslationInfo("Updates Dialog", "What's New", "update details title")]
        UpdatesDialog_WhatsNew_Title,
        [TranslationInfo("Updates Dialog", "More Detail", "show more details button label")]
        UpdatesDialog_More_Button,
        [TranslationInfo("Updates Dialog", "Less Detail", "show less details button label")]
        UpdatesDialog_Less_Button,
        [TranslationInfo("Updates Dialog", "Download", "download button label")]
        UpdatesDialog_Install_Button,
        [TranslationInfo("Updates Dialog", "Details", "details button label")]
        UpdatesDialog_Details_Button,

        /// <summary>
        /// Past Updates label and three survey texts. All three survey members share the note
        /// "survey title".
        /// </summary>
        [TranslationInfo("Updates Dialog", "Past Updates", "Past Updates label")]
        UpdatesDialog_PastUpdates_Label,
        [TranslationInfo("Updates Dialog", "Please Take Our Survey!", "survey title")]
        UpdatesDialog_Survey_Title,
        [TranslationInfo("Updates Dialog", "Let us know how we're doing! Please take our survey to help us identify ways we can improve (and what we're doing right)!", "survey title")]
        UpdatesDialog_Survey_Detail,
        [TranslationInfo("Updates Dialog", "Take it now", "survey title")]
        UpdatesDialog_Survey_Button,

        /// <summary>
        /// Task Status texts, each a verb in -ing form without a trailing ellipsis. Saving has a
        /// _Delay variant with a parenthesised note, and Activating and Scanning have _Extended
        /// variants.
        /// </summary>
        [TranslationInfo("Task Status", "Initializing", "Initializing status label")]
        TaskStatus_Initializing,
        [TranslationInfo("Task Status", "Saving", "saving status label")]
        TaskStatus_Saving,
        [TranslationInfo("Task Status", "Saving Capture (This may take a moment)", "saving status label")]
        TaskStatus_Saving_Delay,
        [TranslationInfo("Task Status", "Sending", "sending status label")]
        TaskStatus_Sending,
        [TranslationInfo("Task Status", "Activating", "activating status label")]
        TaskStatus_Activating,
        /// <summary>
        /// The \n splits the text into two lines, "Activating." and "This may take some time." The
        /// _Extended scanning text below is instead a single line.
        /// </summary>
        [TranslationInfo("Task Status", "Activating.\nThis may take some time.", "activating status label")]
        TaskStatus_Activating_Extended,
        [TranslationInfo("Task Status", "Deactivating", "deactivating status label")]
        TaskStatus_Deactivating,
        [TranslationInfo("Task Status", "Removing", "removing status label")]
        TaskStatus_Removing,
        [TranslationInfo("Task Status", "Adding", "adding status label")]
        TaskStatus_Adding,
        [TranslationInfo("Task Status", "Adding to your library", "adding to library label")]
        TaskStatus_AddingToLibrary,
        [TranslationInfo("Task Status", "Scanning", "scanning status label")]
        TaskStatus_Scanning,
        [TranslationInfo("Task Status", "Please wait. This may take some time.", "extended scanning status label")]
        TaskStatus_Scanning_Extended,
        [TranslationInfo("Task Status", "Refreshing", "refreshing status label")]
        TaskStatus_Refreshing,

        /// <summary>
        /// Twelve message-box button labels in one run, from OK (offset 0) to Discard (offset 11).
        /// Yes is at offset 4 and No at offset 6, with Add between them, so the two are not
        /// adjacent.
        /// </summary>
        [TranslationInfo("Message Box", "OK", "accept button label")]
        MessageBox_Button_OK,
        [TranslationInfo("Message Box", "Cancel", "Cancel button label")]
        MessageBox_Button_Cancel,
        [TranslationInfo("Message Box", "Clear", "clear button label")]
        MessageBox_Button_Clear,
        [TranslationInfo("Message Box", "Send", "accept button label")]
        MessageBox_Button_Send,
        [TranslationInfo("Message Box", "Yes", "confirm button label")]
        MessageBox_Button_Yes,
        [TranslationInfo("Message Box", "Add", "add button label")]
        MessageBox_Button_Add,
        [TranslationInfo("Message Box", "No", "cancel button label")]
        MessageBox_Button_No,
        [TranslationInfo("Message Box", "Reset", "Reset button label")]
        MessageBox_Button_Reset,
        [TranslationInfo("Message Box", "Remove", "Remove button label")]
        MessageBox_Button_Remove,
        [TranslationInfo("Message Box", "Revert", "Revert button label")]
        MessageBox_Button_Revert,
        [TranslationInfo("Message Box", "Keep", "Keep button label")]
        MessageBox_Button_Keep,
        [TranslationInfo("Message Box", "Discard", "Discard changes button label")]
        MessageBox_Button_Discard,
        /// <summary>
        /// Video profile removal: a title and four details covering read-only, active, failed and
        /// confirm. The capture-profile messages further down repeat the read-only, active and
        /// confirm texts word for word.
        /// </summary>
        [TranslationInfo("Message Box", "Remove Profile", "Remove video profile title")]
        MessageBox_VideoProfile_Remove_Title,
        [TranslationInfo("Message Box", "You cannot remove this profile.", "message")]
        MessageBox_VideoProfile_Remove_Readonly_Details,
        [TranslationInfo("Message Box", "You cannot remove the active profile.", "message")]
        MessageBox_VideoProfile_Remove_Active_Details,
        /// <summary>
        /// The note is written as a verbatim literal (@"..."). It has no quotes or backslashes, so
        /// it yields the same characters a regular literal would.
        /// </summary>
        [TranslationInfo("Message Box", "The profile could not be removed. Please try again.", @"Remove video profile failed message")]
        MessageBox_VideoProfile_Remove_Failed_Details,
        [TranslationInfo("Message Box", "Are you sure you want to remove this profile?", "Remove video profile confirm message")]
        MessageBox_VideoProfile_Remove_Confirm_Details,
        /// <summary>
        /// Video reset title and confirmation. The confirmation text is identical to
        /// MessageBox_Capture_Profile_Reset_Confirm_Details.
        /// </summary>
        [TranslationInfo("Message Box", "Are you sure?", "reset video profile title")]
        MessageBox_Program_Video_Reset_Title,
        [TranslationInfo("Message Box", "This action will remove all profiles and revert to default settings!", "reset program profile confirm message")]
        MessageBox_Video_Profile_Reset_Confirm_Details,

        /// <summary>
        /// Rename validation for video profiles: a title, then one text for an empty name and one
        /// for a name already in use. The program-profile rename block further down has only the
        /// empty-name text.
        /// </summary>
        [TranslationInfo("Message Box", "Rename", "rename video profile title")]
        MessageBox_VideoProfile_Rename_Title,
        [TranslationInfo("Message Box", "The profile name cannot be empty.", "message")]
        MessageBox_VideoProfile_Rename_NotEmpty_Details,
        [TranslationInfo("Message Box", "The profile name is already in use.", "message")]
        MessageBox_VideoProfile_Rename_NotDuplicate_Details,

        /// <summary>
        /// Program add and scan messages. The auto-scan title and the demo-games title both read
        /// "Scanning", and MessageBox_Program_Remove_Title closes the block.
        /// </summary>
        [TranslationInfo("Message Box", "Add", "add program title")]
        MessageBox_Program_Add_Title,
        [TranslationInfo("Message Box", "We couldn't add the program to your library.", "add program failed message")]
        MessageBox_Program_Add_Failed_Details,
        [TranslationInfo("Message Box", "Scanning", "scan for program title")]
        MessageBox_Program_AutoScan_Title,
        [TranslationInfo("Message Box", "We didn't find any programs that could be added to your library.", "programs not found message")]
        MessageBox_Program_AutoScan_Failed_Details,
        [TranslationInfo("Message Box", "Scanning", "scan for program title")]
        MessageBox_Program_AutoScan_DemoGames_Title,
        [TranslationInfo("Message Box", "Demo Games already added to library. Please remove all the demo games and then re-scan.", "Demo Games already added to Library message")]
        MessageBox_Program_AutoScan_DemoGames,
        [TranslationInfo("Message Box", "Remove Programs", "remove program title")]
        MessageBox_Program_Remove_Title,

        /// <summary>
        /// Keep Changes has its own Yes and No texts, separate from MessageBox_Button_Yes and _No,
        /// with the notes "Yes message" and "No message".
        /// </summary>
        [TranslationInfo("Message Box", "Keep Changes", "Keep Changes Title")]
        MessageBox_Keep_Changes_Title,
        [TranslationInfo("Message Box", "Are you sure you want to keep the changes?", "keep changes confirm message")]
        MessageBox_Keep_Changes_Confirm_Details,
        [TranslationInfo("Message Box", "Yes", "Yes message")]
        MessageBox_Keep_Changes_Yes,
        [TranslationInfo("Message Box", "No", "No message")]
        MessageBox_Keep_Changes_No,

        /// <summary>
        /// Single and multiple removal confirmations. Only the multiple form has a format item:
        /// string.Format(text, 4) gives "Are you sure you want to remove these 4 programs from your
        /// library?"
        /// </summary>
        [TranslationInfo("Message Box", "Are you sure you want to remove this program from your library?", "remove program confirm message")]
        MessageBox_Program_Remove_Confirm_Details,
        [TranslationInfo("Message Box", "Are you sure you want to remove these {0} programs from your library?", "remove multi program confirm message")]
        MessageBox_Program_Remove_Multiple_Confirm_Details,
        /// <summary>
        /// Launch title and failure detail. The detail refers to the executable, while the menu
        /// labels elsewhere refer to the program location.
        /// </summary>
        [TranslationInfo("Message Box", "Launch Program", "launch program title")]
        MessageBox_Program_Launch_Title,
        [TranslationInfo("Message Box", "The executable for the program could not be found.", "launch program failed message")]
        MessageBox_Program_Launch_Failed_Details,

        /// <summary>
        /// Profile creation title and the limit detail. The limit's number is not in the text; only
        /// the condition is stated.
        /// </summary>
        [TranslationInfo("Message Box", "Create Profile", "create program profile title")]
        MessageBox_Program_Profile_Create_Title,
        [TranslationInfo("Message Box", "You have reached the maximum number of profiles. Remove a profile or use an existing one.", "profile limit message")]
        MessageBox_Program_Profile_Create_Limit_Details,

        /// <summary>
        /// Four custom-settings confirmation members with upper-case names. The two Proceed members
        /// pair a title with a yes/no question, and the other two carry a single warning word and a
        /// stronger caution sentence.
        /// </summary>
        [TranslationInfo("Message Box", "WARNING", "Warning desc")]
        MessageBox_ADD_CUSTOM_SETTINGS,
        [TranslationInfo("Message Box", "Add Custom Resolution", "Do you want to Proceed desc")]
        MessageBox_Proceed_ADD_CUSTOM_SETTINGS_TITLE,
        [TranslationInfo("Message Box", "This will add the custom settings you entered. Do you want to proceed?", "custom setting enter desc")]
        MessageBox_Proceed_ADD_CUSTOM_SETTINGS,
        [TranslationInfo("Message Box", "Are you sure you want to proceed? This could cause serious damage to your system.", "DANGER desc")]
        MessageBox_ADD_CUSTOM_SETTINGS_TITLE,
        /// <summary>
        /// Program profile removal: a title, a confirmation and a failure text. The failure text
        /// matches MessageBox_VideoProfile_Remove_Failed_Details word for word.
        /// </summary>
        [TranslationInfo("Message Box", "Remove Profile", "Remove program profile title")]
        MessageBox_Program_Profile_Remove_Title,
        [TranslationInfo("Message Box", "Are you sure you want to remove the settings profile?", "Remove program profile confirm message")]
        MessageBox_Program_Profile_Remove_Confirm_Details,
        [TranslationInfo("Message Box", "The profile could not be removed. Please try again.", "Remove program profile failed message")]
        MessageBox_Program_Profile_Remove_Failed_Details,

        [TranslationInfo("Message Box", "Rename", "rename program profile title")]
        MessageBox_Program_Profile_Rename_Title,
        [TranslationInfo("Message Box", "The profile name cannot be empty.", "program profile name empty validation message")]
        MessageBox_Program_Profile_Rename_NotEmpty_Details,

        /// <summary>
        /// Program profile reset title and confirmation. This confirmation says "for this game",
        /// where the video and capture confirmations say only "all profiles".
        /// </summary>
        [TranslationInfo("Message Box", "Are you sure?", "reset program profile title")]
        MessageBox_Program_Profile_Reset_Title,
        [TranslationInfo("Message Box", "This action will remove all profiles for this game and revert to default settings!", "reset program profile confirm message")]
        MessageBox_Program_Profile_Reset_Confirm_Details,

        /// <summary>
        /// The tray-icon detail comes before its title, the reverse of the usual title-then-detail
        /// order.
        /// </summary>
        [TranslationInfo("Message Box", "Tray icon activated. Please restart your computer for full functionality.", "tray icon visible warning")]
        MessageBox_Toggle_TrayIcon_Details,
        [TranslationInfo("Message Box", "Tray icon activated", "Tray Icon warning title")]
        MessageBox_Toggle_TrayIcon_Title,

        /// <summary>
        /// Combine Desktop failure detail and title, detail first. The detail points to the help
        /// text, which is SettingInfo_Display_Collage_Mode_What_Description.
        /// </summary>
        [TranslationInfo("Message Box", "Could not apply Combine Desktop mode with the current configuration. Please refer to the help section next to Combine Desktop for more information on valid configurations.", "collage fail desc")]
        MessageBox_Display_Collage_Fail_Details,
        [TranslationInfo("Message Box", "Invalid Monitor Configuration", "collage fail title")]
        MessageBox_Display_Collage_Fail_Title,

        /// <summary>
        /// Capture profile reset and removal messages. Their texts repeat the video-profile ones,
        /// but as separate members they can differ per locale.
        /// </summary>
        [TranslationInfo("Message Box", "Are you sure?", "reset capture profile title")]
        MessageBox_Capture_Reset_Title,
        [TranslationInfo("Message Box", "This action will remove all profiles and revert to default settings!", "reset capture profile confirm message")]
        MessageBox_Capture_Profile_Reset_Confirm_Details,

        [TranslationInfo("Message Box", "Are you sure you want to remove this profile?", "Remove capture confirm message")]
        MessageBox_Capture_Remove_Confirm_Details,
        [TranslationInfo("Message Box", "You cannot remove this profile.", "readonly profile error")]
        MessageBox_Capture_Remove_Readonly_Details,
        [TranslationInfo("Message Box", "You cannot remove the active profile.", "active profile error")]
        MessageBox_Capture_Remove_Active_Details,

        /// <summary>
        /// Help Info: Learn, "?", ON and OFF in capitals, then the popup's Learn More button and
        /// the two section headings. "What is it?" heads the _What_Description texts and "Why use
        /// it?" heads the _Why_Description texts.
        /// </summary>
        [TranslationInfo("Help Info", "Learn", "learn more hover text")]
        HelpInfo_Learn_Label,
        [TranslationInfo("Help Info", "?", "")]
        HelpInfo_Learn_QuestionLabel,
        [TranslationInfo("Help Info", "ON", "ON text")]
        HelpInfo_ON_Text,
        [TranslationInfo("Help Info", "OFF", "Off text")]
        HelpInfo_OFF_Text,

        [TranslationInfo("Help Info", "Learn More", "learn more button text")]
        HelpInfo_Popup_Learn_Button,
        [TranslationInfo("Help Info", "What is it?", "what setting does help title")]
        HelpInfo_Popup_What_Title,
        [TranslationInfo("Help Info", "Why use it?", "why use setting help title")]
        HelpInfo_Popup_Why_Title,

        /// <summary>
        /// A format string whose item comes first: string.Format(text, "Vertical Sync") gives
        /// "Vertical Sync: The setting is inactive."
        /// </summary>
        [TranslationInfo("Setting Info", "{0}: The setting is inactive.", "")]
        SettingInfo_Is_Inactive,

        /// <summary>
        /// Three tooltips that explain why a setting cannot be changed: non-Intel adapter, fixed
        /// aspect ratio, and default profile. The default-profile text uses single quotes, which
        /// need no escaping in a regular literal.
        /// </summary>
        [TranslationInfo("Setting Info", "This setting is not modifiable through Intel® Graphics Command Center for non-Intel adapters.", "")]
        SettingInfo_Display_Not_Intel_Tooltip,

        [TranslationInfo("Setting Info", "This display has a fixed aspect ratio.", "")]
        SettingInfo_Display_AR_Tooltip,

        [TranslationInfo("Setting Info", "To edit settings, create a 'custom' profile", "")]
        SettingInfo_Default_Profile_Tooltip,

        /// <summary>
        /// The divider holds only the letter x, with no spaces. Joining "1920", the divider and
        /// "1080" without spacing gives "1920x1080", so any spacing has to come from the caller.
        /// </summary>
        [TranslationInfo("Setting Info", "x", "Differentiate between width and height")]
        SettingInfo_Resolution_Divider,

        /// <summary>
        /// Settings from here on mostly follow a five-member pattern: label, _Detail, _Description
        /// (note "short description shown in popup"), _What_Description and _Why_Description. Total
        /// Color Correction's What text names six anchor colours. The video colour-intensity
        /// members further down cover the same six.
        /// </summary>
        [TranslationInfo("Setting Info", "Total Color Correction", "")]
        SettingInfo_Total_Color_Correction,
        [TranslationInfo("Setting Info", "Adjust the saturation level of colors", "")]
        SettingInfo_Total_Color_Correction_Detail,
        [TranslationInfo("Setting Info",
            "Allows you to control the saturation level of each color for your images and videos.", "short description shown in popup")]
        SettingInfo_Total_Color_Correction_Description,
        /// <summary>
        /// A single-line regular literal. The six anchor colours it lists are the six whose
        /// intensity members appear under SettingInfo_Video_*_Intensity, in a different order
        /// there: Red, Cyan, Magenta, Yellow, Blue, Green.
        /// </summary>
        [TranslationInfo("Setting Info",
            "Total Color Correction allows you to adjust the color saturation or intensity level of the images or video based on six anchor colors (Red, Green, Blue, Magenta, Yellow and Cyan) where the adjustment level is dependent on the hue of the color. When enabled, you can use the slider to adjust the saturation/intensity of the corresponding color.", "description of what the setting does")]
        SettingInfo_Total_Color_Correction_What_Description,
        [TranslationInfo("Setting Info",
            "Turn on Total Color Correction when you need to enhance your color of interest (e.g. blue stretch).", "description of why you would want to use the setting")]
        SettingInfo_Total_Color_Correction_Why_Description,
        /// <summary>
        /// Standard Color Correction follows the five-member pattern. Its label and detail texts
        /// also appear at SettingInfo_Color_Correction and _Detail further down.
        /// </summary>
        [TranslationInfo("Setting Info", "Standard Color Correction", "")]
        SettingInfo_Standard_Color_Correction,
        [TranslationInfo("Setting Info", "Adjust the appearance of colors for your video content.", "")]
        SettingInfo_Standard_Color_Correction_Detail,
        [TranslationInfo("Setting Info",
            "Allows you to adjust color to match your preferred appearance for images or videos.", "short description shown in popup")]
        SettingInfo_Standard_Color_Correction_Description,
        [TranslationInfo("Setting Info",
            "Standard Color Correction allows you to adjust the color for your images or videos by either using the application default settings or select custom settings for brightness, contrast, hue and saturation.", "description of what the setting does")]
        SettingInfo_Standard_Color_Correction_What_Description,
        [TranslationInfo("Setting Info",
            "If colors on your desktop appear correctly but your images or videos appear too dull or too bright, turn on Standard Color Correction and adjust the settings.", "description of why you would want to use the setting")]
        SettingInfo_Standard_Color_Correction_Why_Description,

        /// <summary>
        /// Anti-Aliasing follows the five-member pattern. The What text uses \n\n for a paragraph
        /// break and a curly apostrophe in "won’t", which depends on the source encoding.
        /// </summary>
        [TranslationInfo("Setting Info", "Anti-Aliasing", "")]
        SettingInfo_AntiAliasing,
        [TranslationInfo("Setting Info", "Add realism by smoothing jagged edges.", "")]
        SettingInfo_AntiAliasing_Detail,
        [TranslationInfo("Setting Info",
            "Anti-Aliasing adds realism to images by smoothing jagged edges on curved lines and diagonals by blending the color of the edge with the pixels around it.", "short description shown in popup")]
        SettingInfo_AntiAliasing_Description,
        [TranslationInfo("Setting Info",
            "Aliasing happens when low-resolution images create jagged, pixelated lines or curves. Anti-Aliasing injects blocks of a similar color around the jagged lines to create a smooth line or curve. This effect improves the graphics quality, making the image feel more real.\n\nThe high-quality effect of Anti-Aliasing is really noticeable, especially with shapes like foliage or grass. Most Anti-Aliasing types won’t tax your GPU (Graphics Processing Unit) heavily unless you’re running your application at a high resolution. For the majority of your applications, we recommend CMAA. If you want the highest quality graphics at the cost of performance, we recommend MSAA.", "description of what the setting does")]
        SettingInfo_AntiAliasing_What_Description,
        [TranslationInfo("Setting Info",
            "Turn on Anti-Aliasing to add a deeper sense of realism to your game or application, especially when the environment is highly detailed like in an outdoor scene.", "description of why you would want to use the setting")]
        SettingInfo_AntiAliasing_Why_Description,
        /// <summary>
        /// The Anti-Aliasing Type texts recommend one method for performance and another for
        /// quality. The option labels come a few members down, in the MSAA and CMAA run.
        /// </summary>
        [TranslationInfo("Setting Info", "Anti-Aliasing Type", "")]
        SettingInfo_AntiAliasingType,
        [TranslationInfo("Setting Info", "Choose your balance of edge smoothness versus performance.", "")]
        SettingInfo_AntiAliasingType_Detail,
        [TranslationInfo("Setting Info", "To create more realism in your graphics, you must pick a type of Anti-Aliasing. Intel recommends CMAA for the best performance.", "short description shown in popup")]
        SettingInfo_AntiAliasingType_Description,
        /// <summary>
        /// Four paragraphs separated by \n\n. The text ties sampling level to GPU load, the
        /// relation worked out at the MSAA option members below.
        /// </summary>
        [TranslationInfo("Setting Info",
            "Anti-Aliasing injects blocks of similar color around jagged lines to create a smooth line or curve. This effect improves graphics quality, making the image feel more real. To create more realism in your graphics, you have to choose a type of Anti-Aliasing. \n\nConservative Morphological Anti-Aliasing (CMAA) uses much less processor power to create higher quality graphics, and is therefore a strong choice for a balance of performance and quality. \n\nMultisample Anti-Aliasing (MSAA) is a type of spatial anti-aliasing that increases graphics quality because it has higher sampling levels, however, it is slightly more taxing on performance. If you have a high performance graphics card, you may consider MSAA 8x as a good quality option. \n\nThe higher your sampling level, the more tax you will put on your Graphics Processing Unit (GPU), but the better the quality will be.", "description of what the setting does")]
        SettingInfo_AntiAliasingType_What_Description,
        [TranslationInfo("Setting Info", "To optimize graphics quality and performance, choose CMAA. To get the highest quality graphics at the cost of performance, choose MSAA.", "description of why you would want to use the setting")]
        SettingInfo_AntiAliasingType_Why_Description,
        /// <summary>
        /// Three option triples, AA, AT and VS, each ordered Always On, Always Off, Application
        /// Controlled. The option at offset k within one triple matches offset k in the others, so
        /// AT_AlwaysOn is AA_AlwaysOn + 3 and VS_AlwaysOn is AA_AlwaysOn + 6. Only the AA "Always
        /// On" text adds "(CMAA only)".
        /// </summary>
        [TranslationInfo("Setting Info", "Always On (CMAA only)", "")]
        SettingInfo_D3D_AA_AlwaysOn_Options,
        [TranslationInfo("Setting Info", "Always Off", "")]
        SettingInfo_D3D_AA_AlwaysOff_Options,
        [TranslationInfo("Setting Info", "Application Controlled", "")]
        SettingInfo_D3D_AA_ApplicationControlled_Options,
        [TranslationInfo("Setting Info", "Always On", "")]
        SettingInfo_D3D_AT_AlwaysOn_Options,
        [TranslationInfo("Setting Info", "Always Off", "")]
        SettingInfo_D3D_AT_AlwaysOff_Options,
        [TranslationInfo("Setting Info", "Application Controlled", "")]
        SettingInfo_D3D_AT_ApplicationControlled_Options,
        [TranslationInfo("Setting Info", "Always On", "")]
        SettingInfo_D3D_VS_AlwaysOn_Options,
        [TranslationInfo("Setting Info", "Always Off", "")]
        SettingInfo_D3D_VS_AlwaysOff_Options,
        [TranslationInfo("Setting Info", "Application Controlled", "")]
        SettingInfo_D3D_VS_ApplicationControlled_Options,
        /// <summary>
        /// Four MSAA levels and CMAA in one run. For the MSAA members the factor is 2^(offset + 1):
        /// offset 2 is 8x. At 4x a 1920 × 1080 frame holds 4 × 2,073,600 = 8,294,400 samples, which
        /// is why higher levels cost more.
        /// </summary>
        [TranslationInfo("Setting Info", "MSAA 2x", "")]
        SettingInfo_AntiAliasingType_Option_MSAAx2,
        [TranslationInfo("Setting Info", "MSAA 4x", "")]
        SettingInfo_AntiAliasingType_Option_MSAAx4,
        [TranslationInfo("Setting Info", "MSAA 8x", "")]
        SettingInfo_AntiAliasingType_Option_MSAAx8,
        [TranslationInfo("Setting Info", "MSAA 16x (Best Quality)", "")]
        SettingInfo_AntiAliasingType_Option_MSAAx16,
        /// <summary>
        /// CMAA is offset 4 after the four MSAA levels. Its text carries "(Recommended)" without a
        /// leading space, unlike Display_Resolution_Recommended.
        /// </summary>
        [TranslationInfo("Setting Info", "CMAA (Recommended)", "")]
        SettingInfo_AntiAliasingType_Option_CMAA,
        /// <summary>
        /// Four anisotropic levels in one run, with factor 2^(offset + 1) from _2X: offset 0 is 2x
        /// and offset 3 is 16x. The texts hold only the factor, while the level's label is
        /// SettingInfo_AnisotropicFilteringLevel.
        /// </summary>
        [TranslationInfo("Setting Info", "2x", "")]
        SettingInfo_AnisotropicFilterLevel_2X,
        [TranslationInfo("Setting Info", "4x", "")]
        SettingInfo_AnisotropicFilterLevel_4X,
        [TranslationInfo("Setting Info", "8x", "")]
        SettingInfo_AnisotropicFilterLevel_8X,
        [TranslationInfo("Setting Info", "16x", "")]
        SettingInfo_AnisotropicFilterLevel_16X,
        /// <summary>
        /// Anisotropic Filtering follows the five-member pattern. Its What text uses \n\n to split
        /// two paragraphs.
        /// </summary>
        [TranslationInfo("Setting Info", "Anisotropic Filtering", "")]
        SettingInfo_AnisotropicFiltering,
        [TranslationInfo("Setting Info", "Add clarity by sharpening the textures on surfaces.", "")]
        SettingInfo_AnisotropicFiltering_Detail,
        [TranslationInfo("Setting Info",
            "Anisotropic Filtering causes far-off surfaces to become much more detailed. To improve graphical realism in your environments, especially in the distance, turn on this setting.", "short description shown in popup")]
        SettingInfo_AnisotropicFiltering_Description,
        [TranslationInfo("Setting Info",
            "Anisotropic Filtering adds clarity to surface details that are distant and at an angle. One of the easiest ways to see the effect is to turn off the setting, look at the ground a few meters ahead, then compare it to the clarity of the ground close to you. \n\nAs you look farther away, the surfaces should become blurrier. The effect is more pronounced when the images are in motion. When you turn Anisotropic Filtering on, the far-off surfaces become much more detailed.", "description of what the setting does")]
        SettingInfo_AnisotropicFiltering_What_Description,
        [TranslationInfo("Setting Info",
            "To improve graphical realism in your environments, especially in the distance, turn on Anisotropic Filtering to add clarity to textured details on surfaces.", "description of why you would want to use the setting")]
        SettingInfo_AnisotropicFiltering_Why_Description,
        /// <summary>
        /// The level setting follows the five-member pattern. Its _Description and _Why_Description
        /// texts read the same.
        /// </summary>
        [TranslationInfo("Setting Info", "Anisotropic Filter Level", "")]
        SettingInfo_AnisotropicFilteringLevel,
        [TranslationInfo("Setting Info", "Increased levels improve image quality at the cost of performance.", "")]
        SettingInfo_AnisotropicFilteringLevel_Detail,
        [TranslationInfo("Setting Info",
            "To optimize graphics quality and performance, choose a lower Anisotropic Filter Level. To get the highest possible quality, choose a higher level.",
            "short description shown in popup")]
        SettingInfo_AnisotropicFilteringLevel_Description,
        [TranslationInfo("Setting Info",
            "Anisotropic Filtering causes far-off surfaces to become much more detailed. To improve graphical realism in your environments, especially in the distance, turn on this setting.\n\nWhen you raise your filter level, you will only moderately tax your Graphics Processing Unit (GPU) to get better quality. Increasing levels improve image quality at the cost of performance.", "description of what the setting does")]
        SettingInfo_AnisotropicFilteringLevel_What_Description,
        [TranslationInfo("Setting Info",
            "To optimize graphics quality and performance, choose a lower Anisotropic Filter Level. To get the highest possible quality, choose a higher level.", "description of why you would want to use the setting")]
        SettingInfo_AnisotropicFilteringLevel_Why_Description,
        /// <summary>
        /// The label text reads "Texture Quality" while the descriptions speak of Texture
        /// Filtering; the member names use TextureFiltering throughout.
        /// </summary>
        [TranslationInfo("Setting Info", "Texture Quality", "")]
        SettingInfo_TextureFiltering,
        [TranslationInfo("Setting Info", "Increase realism by enhancing details on surfaces.", "")]
        SettingInfo_TextureFiltering_Detail,
        [TranslationInfo("Setting Info",
            "Texture Filtering enhances the quality of the environment and objects by creating more detailed surfaces, leading to a more realistic experience overall.", "short description shown in popup")]
        SettingInfo_TextureFiltering_Description,
        [TranslationInfo("Setting Info",
            "Texture Filtering enhances the quality of the environment and objects by creating more detailed surfaces, leading to a more realistic experience overall. \n\nAdding Texture Filtering will tax your Graphics Processing Unit (GPU). If you notice a problem, balance a more immersive experience with a usable one by choosing a different setting.", "description of what the setting does")]
        SettingInfo_TextureFiltering_What_Description,
        [TranslationInfo("Setting Info",
            "To create a more immersive graphics experience, Texture Filtering optimizes clarity and detail across all objects and environments.", "description of why you would want to use the setting")]
        SettingInfo_TextureFiltering_Why_Description,
        /// <summary>
        /// The mode's detail is a short phrase, and its two options, Performance and Quality,
        /// follow directly, each an option member rather than a formatted string.
        /// </summary>
        [TranslationInfo("Setting Info", "Texture Filtering Mode", "")]
        SettingInfo_TextureFilteringMode,
        [TranslationInfo("Setting Info", "Texture Filter Priority", "")]
        SettingInfo_TextureFilteringMode_Detail,
        [TranslationInfo("Setting Info", "Performance", "")]
        SettingInfo_TextureFilteringMode_Option_Performance,
        [TranslationInfo("Setting Info", "Quality", "")]
        SettingInfo_TextureFilteringMode_Option_Quality,
        /// <summary>
        /// Three Retro Scaling options: Off, Scaled Width, Fixed Width. The member names describe
        /// the method (Disable, NearestNeighbor, IntegerScaling), while the texts describe the
        /// result.
        /// </summary>
        [TranslationInfo("Setting Info", "Off", "")]
        SettingInfo_PixelScaling_Option_Disable,
        [TranslationInfo("Setting Info", "Scaled Width", "")]
        SettingInfo_PixelScaling_Option_NearestNeighbor,
        [TranslationInfo("Setting Info", "Fixed Width", "")]
        SettingInfo_PixelScaling_Option_IntegerScaling,
        /// <summary>
        /// The Adaptive Tessellation label and detail come here, but its _Description, _What and
        /// _Why members sit after the Capped FPS block below, so the five-member set is split in
        /// two.
        /// </summary>
        [TranslationInfo("Setting Info", "Adaptive Tessellation", "")]
        SettingInfo_AdaptiveTessellation,
        [TranslationInfo("Setting Info", "Drops unnecessary triangles to improve performance.", "")]
        SettingInfo_AdaptiveTessellation_Detail,

        /// <summary>
        /// Capped FPS options in one run: Disable, Enable, Auto. Title, description, tooltip and
        /// the What/Why texts follow with empty notes.
        /// </summary>
        [TranslationInfo("Setting Info", "Disable", "")]
        SettingInfo_CFPS_Option_Disable,
        [TranslationInfo("Setting Info", "Enable", "")]
        SettingInfo_CFPS_Option_Enable,
        [TranslationInfo("Setting Info", "Auto", "")]
        SettingInfo_CFPS_Option_Auto,
        [TranslationInfo("Setting Info", "Capped FPS", "")]
        SettingInfo_Display_CFPS_Title,
        [TranslationInfo("Setting Info", "Dynamically control maximum frame rate to minimize stuttering or tearing during gameplay.", "")]
        SettingInfo_Display_CFPS_Desc,
        [TranslationInfo("Setting Info",
            "Enable this on non-VRR (Variable Refresh Rate) or non-Adaptive Sync displays to minimize stutter or tearing by dynamically limiting maximum frame rate to your current monitor refresh rate during gameplay.", "")]
        SettingInfo_Display_CFPS_ToolTip,
        /// <summary>
        /// Four paragraphs split by \n\n, in a literal whose arguments span source lines. Per the
        /// text, Auto enables the cap only on battery under two power plans, and the cap equals the
        /// monitor refresh rate. On a 60 Hz panel that caps at 60 fps, a frame time of about 16.7
        /// ms.
        /// </summary>
        [TranslationInfo("Setting Info",
            "This feature is particularly useful when gaming on a display that does not support Adaptive Sync or VRR (Variable Refresh Rate).\n\nWhen feature is enabled, it helps to reduce stutter when frame rate is below monitor refresh rate and to minimize tearing by dynamically limiting maximum frame rate to your current monitor refresh rate. In addition, it saves power when running on battery.\n\nDefault is Auto mode, where it will be enabled only when running on battery on power plans “Maximum Battery Life” and “Balanced”. You can choose to turn on this feature all the time whether plugged in or battery and for all power plans by choosing Enable.\n\nThis feature works when application is running in full screen or in a window either on external or built-in displays. Turning on Adaptive Sync will automatically turn off this feature. It is also not supported when in Combine Desktop mode.",
            "")]
        SettingInfo_Display_CFPS_What_Description,
        [TranslationInfo("Setting Info", "Turn on this feature when gaming to minimize stutter or tearing on non-VRR displays.", "")]
        SettingInfo_Display_CFPS_Why_Description,
        /// <summary>
        /// The rest of Adaptive Tessellation's five-member set, after the Capped FPS block; the
        /// label and detail are the members just before that block.
        /// </summary>
        [TranslationInfo("Setting Info", "Adaptive Tessellation reduces the complexity of surface patterns when better processing performance is needed in a game or application. Intel recommends enabling Adaptive Tessellation for the best experience/performance.", "short description shown in popup")]
        SettingInfo_AdaptiveTessellation_Description,
        [TranslationInfo("Setting Info",
            "Tessellation is a process by which model fidelity is increased. Adaptive Tessellation detects the case of too many triangles not improving image quality and stops processing those triangles to improve performance.\n\nEnabling tessellation in games and applications redefines the look and feel of 3D landscapes with clearer details and shapes on surfaces. However, tessellation is very taxing on your GPU (Graphics Processing Unit). By dividing complex patterns into simplified ones, Adaptive Tessellation quickly loads shapes and patterns for rendering when there is more action or activity in a game or application.", "description of what the setting does")]
        SettingInfo_AdaptiveTessellation_What_Description,
        [TranslationInfo("Setting Info",
            "Turn on Adaptive Tessellation when you need to prioritize frame rate over graphics quality. For example, if you’re in a fast-paced fight scene in a video game, Adaptive Tessellation reduces the clarity of shapes and textures in the environment to make sure you don’t miss a punch.", "description of why you would want to use the setting")]
        SettingInfo_AdaptiveTessellation_Why_Description,
        /// <summary>
        /// Retro Scaling on and off notifications. The "on" text contains the › separator, a
        /// non-ASCII character also used in other navigation paths in this file.
        /// </summary>
        [TranslationInfo("Setting Info", "Retro Scaling may impact applications and games, and can be turned off in Intel® Graphics Command Center › Global Settings.", "")]
        SettingInfo_Pixel_Scaling_On_Notification_Text,
        [TranslationInfo("Setting Info", "Retro Scaling has been turned off.", "")]
        SettingInfo_Pixel_Scaling_Off_Notification_Text,
        /// <summary>
        /// Retro Scaling's label, detail and _Description. The _Description uses \" escapes and
        /// curly quotes together, so the text mixes straight and curly quotation marks.
        /// </summary>
        [TranslationInfo("Setting Info", "Retro Scaling", "")]
        SettingInfo_Pixel_Scaling,
        [TranslationInfo("Setting Info", "Reduces blur in pixel-based games", "")]
        SettingInfo_Pixel_Scaling_Details,
        [TranslationInfo("Setting Info", "Retro Scaling is used for \"retro\" or pixel-based games to display a sharper image that is closer to the games' original format. We recommend switching to “Scaled Width” when playing pixel-based games.", "short description shown in popup")]
        SettingInfo_Pixel_Scaling_Description,
        [TranslationInfo("Setting Info",
            "Retro scaling is used for \"retro\" or pixel-based games to display a sharper and crisp image. Newer displays typically make pixel-based graphics appear \"fuzzy\" when trying to scale up older games to higher resolutions. With Retro Scaling, you will be able to view games closer to their original format.\n\nRetro Scaling won't work if the game has built-in scaling settings.", "description of what the setting does")]
        SettingInfo_Pixel_Scaling_What_Description,
        /// <summary>
        /// Per the text, Fixed Width uses the largest whole-number multiple and Scaled Width fills
        /// the screen height while keeping aspect. For a 320 × 200 game on 1920 × 1080, Fixed Width
        /// gives factor min(1920/320, 1080/200) rounded down = 5, so 1600 × 1000. Scaled Width
        /// gives 1080/200 = 5.4, so 1728 × 1080. Both leave black bars, as the text warns.
        /// </summary>
        [TranslationInfo("Setting Info",
            "Turn on Retro Scaling when you are playing pixel-based games on high-resolution monitors to preserve the original image sharpness without fuzziness or blur due to scaling. \n\nFixed Width (sometimes known as \"Integer Scaling\") will give you optimal sharpness, however on newer monitors, the width and height will be fixed to the largest possible multiple of the original game settings.  \n\nScaled Width, or “Non-integer Scaling”  is similar in quality and will scale to the maximum height of your screen while preserving the aspect ratio. \n\nTurning this feature on could leave black bars around the windows. To fix this, turn off Retro Scaling.\n\nFor a detailed explanation of Retro Scaling and Integer Scaling, please visit the Intel Developer Zone at https://software.intel.example/en-us/articles/integer-scaling-support-on-intel-graphics.",
            "description of why you would want to use the setting")]
        SettingInfo_Pixel_Scaling_Why_Description,
        /// <summary>
        /// A message-box text filed under "Setting Info", with the note "Message Box". It points to
        /// Display › Scale, using the same › separator.
        /// </summary>
        [TranslationInfo("Setting Info", "Screen scaling may have been changed. To fix this, turn off Retro Scaling, and adjust screen scaling under Display › Scale.", "Message Box")]
        SettingInfo_Pixel_Scaling_Message_Box_Text,
        /// <summary>
        /// Vertical Sync follows the five-member pattern. With VSync on at 60 Hz, a frame that
        /// takes 20 ms to render misses the 16.7 ms refresh and is shown at the next one, 33.3 ms.
        /// That is the stutter the What text sets against tearing.
        /// </summary>
        [TranslationInfo("Setting Info", "Vertical Sync", "")]
        SettingInfo_VerticalSync,
        [TranslationInfo("Setting Info", "Synchronize frame rate with your display to create a stable, clear image.", "")]
        SettingInfo_VerticalSync_Detail,
        [TranslationInfo("Setting Info",
            "Create stability by synchronizing your application’s image frame rate with the display monitor refresh rate.", "short description shown in popup")]
        SettingInfo_VerticalSync_Description,
        [TranslationInfo("Setting Info",
            "Vertical Sync (VSync) helps create stability by synchronizing the image frame rate of your game or application with your display monitor refresh rate. If it’s not synchronized, it can cause screen tearing, an effect that causes the image to look glitched or duplicated horizontally across the screen.\n\nWhen it’s on, you get perfectly aligned frames and no glitching. When it’s off, you get virtually unlimited Frames Per Second (FPS), but, depending on your setup, screen tearing, jerkiness, or stuttering is more likely.", "description of what the setting does")]
        SettingInfo_VerticalSync_What_Description,
        [TranslationInfo("Setting Info",
            "Use Vertical Sync if your application or game displays glitching in horizontal segments across your screen.", "description of why you would want to use the setting")]
        SettingInfo_VerticalSync_Why_Description,

        /// <summary>
        /// Frame Pacing and Optimize All Programs each have only a label and a detail, with no
        /// popup or What/Why members.
        /// </summary>
        [TranslationInfo("Setting Info", "Frame Pacing", "")]
        SettingInfo_FramePacing,
        [TranslationInfo("Setting Info", "Determine the FPS based on game action.", "")]
        SettingInfo_FramePacing_Detail,

        [TranslationInfo("Setting Info", "Optimize All Programs", "")]
        SettingInfo_OptimizeAllPrograms,
        [TranslationInfo("Setting Info", "Use Intel-recommended settings for all programs.", "")]
        SettingInfo_OptimizeAllPrograms_Detail,

        /// <summary>
        /// Eighteen colour-intensity members in one run, in triples of full name, single letter and
        /// "Color Intensity:". The order is Red, Cyan, Magenta, Yellow, Blue, Green, so colour i's
        /// full name sits at 3 × i from the Red member: Blue, i = 4, is offset 12.
        /// </summary>
        [TranslationInfo("Setting Info", "Red", "")]
        SettingInfo_Video_Red_Intensity,

        /// <summary>
        /// The single-letter form of Red, offset 1 in its triple. Every letter member is its full
        /// name's value plus one, and every "Color Intensity:" member is plus two.
        /// </summary>
        [TranslationInfo("Setting Info", "R", "One Word to identify Red")]
        SettingInfo_Video_Red_OneWord_Intensity,

        /// <summary>
        /// "Color Intensity:" ends in a colon with no trailing space. Appending a value directly
        /// gives "Color Intensity:50", so any spacing comes from the caller.
        /// </summary>
        [TranslationInfo("Setting Info", "Color Intensity:", "")]
        SettingInfo_Video_Red_Intensity_Detail,

        [TranslationInfo("Setting Info", "Cyan", "")]
        SettingInfo_Video_Cyan_Intensity,

        [TranslationInfo("Setting Info", "C", "One Word to identify Cyan")]
        SettingInfo_Video_Cyan_OneWord_Intensity,

        [TranslationInfo("Setting Info", "Color Intensity:", "")]
        SettingInfo_Video_Cyan_Intensity_Detail,

        [TranslationInfo("Setting Info", "Magenta", "")]
        SettingInfo_Video_Magenta_Intensity,

        [TranslationInfo("Setting Info", "M", "One Word to identify Magenta")]
        SettingInfo_Video_Magenta_OneWord_Intensity,

        [TranslationInfo("Setting Info", "Color Intensity:", "")]
        SettingInfo_Video_Magenta_Intensity_Detail,

        [TranslationInfo("Setting Info", "Yellow", "")]
        SettingInfo_Video_Yellow_Intensity,

        [TranslationInfo("Setting Info", "Y", "One Word to identify Yellow")]
        SettingInfo_Video_Yellow_OneWord_Intensity,

        [TranslationInfo("Setting Info", "Color Intensity:", "")]
        SettingInfo_Video_Yellow_Intensity_Detail,

        [TranslationInfo("Setting Info", "Blue", "")]
        SettingInfo_Video_Blue_Intensity,

        [TranslationInfo("Setting Info", "B", "One Word to identify Blue")]
        SettingInfo_Video_Blue_OneWord_Intensity,

        [TranslationInfo("Setting Info", "Color Intensity:", "")]
        SettingInfo_Video_Blue_Intensity_Detail,

        [TranslationInfo("Setting Info", "Green", "")]
        SettingInfo_Video_Green_Intensity,

        [TranslationInfo("Setting Info", "G", "One Word to identify Green")]
        SettingInfo_Video_Green_OneWord_Intensity,

        [TranslationInfo("Setting Info", "Color Intensity:", "")]
        SettingInfo_Video_Green_Intensity_Detail,

        /// <summary>
        /// Film Mode follows the five-member pattern. The usual telecine conversion turns each 4
        /// film frames into 10 fields (3 + 2 + 3 + 2), so 24 fps becomes 24 × 10 / 4 = 60 fields
        /// per second; reversing it recovers the 24 frames.
        /// </summary>
        [TranslationInfo("Setting Info", "Film Mode Detection", "")]
        SettingInfo_Video_FilmMode,
        [TranslationInfo("Setting Info", "Automatically improves picture quality of videos that are made from film.", "")]
        SettingInfo_Video_FilmMode_Detail,
        [TranslationInfo("Setting Info",
            "Automatically detects film cadence and recovers original film content to improve picture quality of your videos.", "short description shown in popup")]
        SettingInfo_Video_FilmMode_Description,
        [TranslationInfo("Setting Info",
            "Film Mode Detection identifies telecined frame rate conversion, reverses the process, and restores the video to its original frame rate for better progressive display and improved picture quality. The effect may not be displayed in the preview window, as this feature affects only videos that are made from film.", "description of what the setting does")]
        SettingInfo_Video_FilmMode_What_Description,
        [TranslationInfo("Setting Info",
            "Turn on Film Mode Detection to improve the picture quality for videos that are made from film.", "description of why you would want to use the setting")]
        SettingInfo_Video_FilmMode_Why_Description,
        /// <summary>
        /// Skin Tone follows the five-member pattern. Its range label comes two members after the
        /// Why text.
        /// </summary>
        [TranslationInfo("Setting Info", "Skin Tone Enhancement", "")]
        SettingInfo_Video_SkinTone,
        [TranslationInfo("Setting Info", "Adjusts color for natural appearance of skin tones.", "")]
        SettingInfo_Video_SkinTone_Detail,
        [TranslationInfo("Setting Info",
            "Allows you to adjust the skin tone enhancement to get more natural skin color tones in your videos.", "short description shown in popup")]
        SettingInfo_Video_SkinTone_Description,
        [TranslationInfo("Setting Info",
            "The main goal of Skin Tone Enhancement is to reproduce the skin colors in a way that looks more natural, and thereby increase the perceived picture quality. You can enable or disable this feature. When enabled, you can use the slider to adjust the saturation enhancement amount applied to the detected skin tone color on the media being played on your screen.", "description of what the setting does")]
        SettingInfo_Video_SkinTone_What_Description,
        [TranslationInfo("Setting Info",
            "Use Skin Tone Enhancement to get more natural skin color tones in your videos.", "description of why you would want to use the setting")]
        SettingInfo_Video_SkinTone_Why_Description,

        /// <summary>
        /// The range detail and the general blank description both hold empty text and empty notes.
        /// The noise, sharpness and contrast-enhancement range details below have the same shape.
        /// </summary>
        [TranslationInfo("Setting Info", "Skin Tone Enhancement Range", "")]
        SettingInfo_Video_SkinTone_Range,
        [TranslationInfo("Setting Info", "", "")]
        SettingInfo_Video_SkinTone_Range_Detail,

        [TranslationInfo("Setting Info", "", "")]
        SettingInfo_Blank_Description,

        /// <summary>
        /// Brightness's What and Why members are named with lower-case "brightness", while the
        /// label, detail and _Description use "Brightness". Enum.Parse compares names
        /// case-sensitively unless ignoreCase is true.
        /// </summary>
        [TranslationInfo("Setting Info", "Brightness", "")]
        SettingInfo_Video_Brightness,
        [TranslationInfo("Setting Info", "Ideal light intensity for your video content.", "")]
        SettingInfo_Video_Brightness_Detail,
        [TranslationInfo("Setting Info", "Adjust the brightness slider to choose the ideal light intensity for your images or videos.", "short description shown in popup")]
        SettingInfo_Video_Brightness_Description,
        [TranslationInfo("Setting Info", "Brightness is an attribute of visual perception in which a source appears to be radiating or reflecting light.", "description of what the setting does")]
        SettingInfo_Video_brightness_What_Description,
        [TranslationInfo("Setting Info", "Use the brightness slider to fine tune the brightness levels for a brighter or darker picture.", "description of why you would want to use the setting")]
        SettingInfo_Video_brightness_Why_Description,

        /// <summary>
        /// Contrast follows the five-member pattern with consistent capitalisation. Its two longer
        /// texts span source lines as single literals.
        /// </summary>
        [TranslationInfo("Setting Info", "Contrast", "")]
        SettingInfo_Video_Contrast,
        [TranslationInfo("Setting Info", "Ideal difference between dark and light tones for your video content.", "")]
        SettingInfo_Video_Contrast_Detail,
        [TranslationInfo("Setting Info", "Adjust the contrast slider to choose the ideal difference between dark and light tones for your images or videos.", "short description shown in popup")]
        SettingInfo_Video_Contrast_Description,
        [TranslationInfo("Setting Info",
            "Contrast is the difference that makes objects in images and videos distinguishable. It is often characterized by the range and variance of the luminance or brightness within the image.", "description of what the setting does")]
        SettingInfo_Video_Contrast_What_Description,
        [TranslationInfo("Setting Info",
            "Use the contrast slider to fine tune the amount of dark and light tones for your images and videos.", "description of why you would want to use the setting")]
        SettingInfo_Video_Contrast_Why_Description,

        /// <summary>
        /// Hue follows the five-member pattern. Per the text, the range runs from -180° to 180°, a
        /// 360° span, so -180° and 180° name the same hue angle.
        /// </summary>
        [TranslationInfo("Setting Info", "Hue", "")]
        SettingInfo_Video_Hue,
        [TranslationInfo("Setting Info", "Ideal color for your video content.", "")]
        SettingInfo_Video_Hue_Detail,
        [TranslationInfo("Setting Info", "Adjust the hue slider to choose the ideal color for your images or videos.", "short description shown in popup")]
        SettingInfo_Video_Hue_Description,
        [TranslationInfo("Setting Info",
            "Hue refers to the attribute of visual light which differentiates the various shades of color. Hue is a more technical definition of our color perception which can be used to communicate color ideas. It ranges from -180° to 180° when measured in degrees.", "description of what the setting does")]
        SettingInfo_Video_Hue_What_Description,
        [TranslationInfo("Setting Info",
            "Use the hue slider to fine tune the ideal color necessary for your images and videos.", "description of why you would want to use the setting")]
        SettingInfo_Video_Hue_Why_Description,

        /// <summary>
        /// Saturation follows the five-member pattern. Its What text wraps "intensive" in \"
        /// escapes.
        /// </summary>
        [TranslationInfo("Setting Info", "Saturation", "")]
        SettingInfo_Video_Saturation,
        [TranslationInfo("Setting Info", "Ideal vividness of colors for your video content.", "")]
        SettingInfo_Video_Saturation_Detail,
        [TranslationInfo("Setting Info", "Adjust the saturation slider to choose the ideal intensity or strength of colors for your images or videos.", "short description shown in popup")]
        SettingInfo_Video_Saturation_Description,
        [TranslationInfo("Setting Info",
            "Saturation defines the purity/intensity of the color. A saturated image looks \"intensive\" or colorful while a desaturated image looks less colorful or even washed out.", "description of what the setting does")]
        SettingInfo_Video_Saturation_What_Description,
        [TranslationInfo("Setting Info",
            "Use the saturation slider bar to fine tune the intensity of colors and get a more vivid or colorful picture.", "description of why you would want to use the setting")]
        SettingInfo_Video_Saturation_Why_Description,

        /// <summary>
        /// Noise Reduction: label, then Range and an empty Range_Detail, then the Detail and the
        /// popup texts, so the range members sit between the label and its detail. Sharpness and
        /// Contrast Enhancement below use the same layout.
        /// </summary>
        [TranslationInfo("Setting Info", "Noise Reduction", "")]
        SettingInfo_Video_Noise,

        [TranslationInfo("Setting Info", "Noise Range", "")]
        SettingInfo_Video_Noise_Range,

        [TranslationInfo("Setting Info", "", "")]
        SettingInfo_Video_Noise_Range_Detail,

        [TranslationInfo("Setting Info", "Improves picture quality by reducing random noise.", "")]
        SettingInfo_Video_Noise_Detail,
        [TranslationInfo("Setting Info",
            "Allows you to reduce the appearance of random noise in videos while accurately preserving fine details.", "short description shown in popup")]
        SettingInfo_Video_Noise_Description,
        [TranslationInfo("Setting Info",
            "Noise Reduction detects and reduces the appearance of random noise in videos for improved picture quality. Noise Reduction is content adaptive and can accurately preserve edges and fine details while reducing noise. You can enable or disable this feature. When enabled, you can use the slider to control the amount of Noise Reduction applied to media being played on your screen.", "description of what the setting does")]
        SettingInfo_Video_Noise_What_Description,
        [TranslationInfo("Setting Info",
            "Use Noise Reduction to get a cleaner picture if your image or video appears too noisy or grainy.", "description of why you would want to use the setting")]
        SettingInfo_Video_Noise_Why_Description,

        /// <summary>
        /// Sharpness uses the same layout as Noise Reduction: label, range label, empty range
        /// detail, detail, then the popup texts.
        /// </summary>
        [TranslationInfo("Setting Info", "Sharpness", "")]
        SettingInfo_Video_Sharpness,

        [TranslationInfo("Setting Info", "Sharpness Range", "")]
        SettingInfo_Video_Sharpness_Range,

        [TranslationInfo("Setting Info", "", "")]
        SettingInfo_Video_Sharpness_Range_Detail,

        [TranslationInfo("Setting Info", "Improves overall picture clarity and enhances details.", "")]
        SettingInfo_Video_Sharpness_Detail,
        [TranslationInfo("Setting Info",
            "Allows you to choose the ideal picture sharpness for clear and lifelike images and videos.", "short description shown in popup")]
        SettingInfo_Video_Sharpness_Description,
        [TranslationInfo("Setting Info",
            "Sharpness refers to a picture's overall clarity in terms of both focus and contrast. It is the visual attribute of the amount of detail an image holds. When the subject of an image is sharp, the image appears clear and lifelike, with detail, contrast and texture rendered in high detail. You can enable or disable this feature. When enabled, you can use the slider to control the amount of sharpness applied to media being played on your screen.", "description of what the setting does")]
        SettingInfo_Video_Sharpness_What_Description,
        [TranslationInfo("Setting Info",
            "Turn on Sharpness and use the feature when you need to improve the overall picture clarity for lifelike images with enhanced details.", "description of why you would want to use the setting")]
        SettingInfo_Video_Sharpness_Why_Description,

        /// <summary>
        /// A second Standard Color Correction label and detail under different names. The texts
        /// match SettingInfo_Standard_Color_Correction and its _Detail, and the Total form below
        /// differs from its earlier twin only by a closing full stop.
        /// </summary>
        [TranslationInfo("Setting Info", "Standard Color Correction", "")]
        SettingInfo_Color_Correction,
        [TranslationInfo("Setting Info", "Adjust the appearance of colors for your video content.", "")]
        SettingInfo_Color_Correction_Detail,

        [TranslationInfo("Setting Info", "Total Color Correction", "")]
        SettingInfo_Video_Total_Color_Correction,
        [TranslationInfo("Setting Info", "Adjust the saturation level of colors.", "")]
        SettingInfo_Video_Total_Color_Correction_Detail,

        /// <summary>
        /// Input Range follows the five-member pattern. Its three options come after Contrast
        /// Enhancement as SettingInfo_Video_input_Range_None, _Limited and _Full, with lower-case
        /// "input" in the names.
        /// </summary>
        [TranslationInfo("Setting Info", "Input Range", "")]
        SettingInfo_Video_Input_Range,
        [TranslationInfo("Setting Info", "Indicator of how the source content colors were encoded into the content's digital representation.", "")]
        SettingInfo_Video_Input_Range_Detail,
        [TranslationInfo("Setting Info",
            "Allows you to choose Input Range of Full, Limited, or None for your images and video.", "short description shown in popup")]
        SettingInfo_Video_Input_Range_Description,
        [TranslationInfo("Setting Info",
            "Input Range is an indicator of how the captured source content colors were encoded into the content's digital representation. Indicating the correct encoded range (Full, Limited, or None) ensures the fidelity of reproduced/displayed colors. Limited range is recommended by default for most video content.", "description of what the setting does")]
        SettingInfo_Video_Input_Range_What_Description,
        [TranslationInfo("Setting Info",
            "Use Input Range to choose between Full, Limited, or None for range of colors if the color of your image or video does not reflect the true colors of the captured source content.", "description of why you would want to use the setting")]
        SettingInfo_Video_Input_Range_Why_Description,

        /// <summary>
        /// Contrast Enhancement uses the noise/sharpness layout. It conflicts with LACE, as the
        /// MessageBox_Display_*_Conflict texts describe.
        /// </summary>
        [TranslationInfo("Setting Info", "Contrast Enhancement", "")]
        SettingInfo_Video_Contrast_Enhancement,

        [TranslationInfo("Setting Info", "Contrast Enhancement Range", "")]
        SettingInfo_Video_Contrast_Enhancement_Range,

        [TranslationInfo("Setting Info", "", "")]
        SettingInfo_Video_Contrast_Enhancement_Range_Detail,

        [TranslationInfo("Setting Info", "Improve the contrast between lights and darks.", "")]
        SettingInfo_Video_Contrast_Enhancement_Detail,
        [TranslationInfo("Setting Info", "Allows you to adjust the contrast enhancement and improve the contrast between light and dark regions for videos.", "short description shown in popup")]
        SettingInfo_Video_Contrast_Enhancement_Description,
        [TranslationInfo("Setting Info", "Contrast Enhancement allows you to improve contrast between light and dark areas for your video content to create a more vivid visual perception. You can enable or disable this feature. When enabled, you can fine tune the contrast enhancement to choose your ideal level of vividness for media being played on your screen.", "description of what the setting does")]
        SettingInfo_Video_Contrast_Enhancement_What_Description,
        [TranslationInfo("Setting Info", "Use Contrast Enhancement to improve your video's vividness when it looks too bright or too dull.", "description of why you would want to use the setting")]
        SettingInfo_Video_Contrast_Enhancement_Why_Description,

        /// <summary>
        /// Three Input Range options in one run: None, Limited, Full. The display quantization
        /// options further down run Default, Full, Limited, so Full and Limited are in the opposite
        /// order there.
        /// </summary>
        [TranslationInfo("Setting Info", "None", "")]
        SettingInfo_Video_input_Range_None,
        [TranslationInfo("Setting Info", "Limited", "")]
        SettingInfo_Video_input_Range_Limited,
        [TranslationInfo("Setting Info", "Full", "")]
        SettingInfo_Video_input_Range_Full,

        /// <summary>
        /// Desktop spanning texts: Extend, Span Vertically, Span Horizontally, then the Multiple
        /// Displays label and its detail.
        /// </summary>
        [TranslationInfo("Setting Info", "Extend Desktop", "")]
        SettingInfo_Display_Extend_Desktop,
        [TranslationInfo("Setting Info", "Span Vertically", "")]
        SettingInfo_Display_Span_Vertically,
        [TranslationInfo("Setting Info", "Span Horizontally", "")]
        SettingInfo_Display_Span_Horizontally,
        [TranslationInfo("Setting Info", "Multiple Displays", "")]
        SettingInfo_Display_Extend_Multiple_Display,
        [TranslationInfo("Setting Info", "Extend programs across one display or multiple displays.", "")]
        SettingInfo_Display_Extend_Multiple_Display_Detail,

        /// <summary>
        /// Four rotations in one run, where the name suffix is the offset from _0 times 90: _180
        /// sits two after _0, and 2 × 90 = 180. The hotkey rotation texts further down repeat these
        /// four in the same order.
        /// </summary>
        [TranslationInfo("Setting Info", "Landscape", "")]
        SettingInfo_Display_Rotation_0,
        [TranslationInfo("Setting Info", "Portrait", "")]
        SettingInfo_Display_Rotation_90,
        [TranslationInfo("Setting Info", "Landscape (flipped)", "")]
        SettingInfo_Display_Rotation_180,
        [TranslationInfo("Setting Info", "Portrait (flipped)", "")]
        SettingInfo_Display_Rotation_270,

        /// <summary>
        /// Quantization Range follows the five-member pattern with a ToolTip member in place of
        /// _Description. Per the text, Limited uses 16 to 235, which is 220 levels, while Full uses
        /// 0 to 255, which is 256. Mapping full to limited as 16 + v × 219 / 255 sends 0 to 16, 255
        /// to 235 and 128 to about 125.9.
        /// </summary>
        [TranslationInfo("Setting Info", "Quantization Range", "")]
        SettingInfo_Display_Display_Quantization_Range_Title,
        [TranslationInfo("Setting Info", "Tune the black and white levels for your screen content.", "")]
        SettingInfo_Display_Display_Quantization_Range_Desc,
        [TranslationInfo("Setting Info",
            "Allows you to control the black and white levels displayed on a consumer electronic (CE) display such as a display with HDMI.", "short description shown in popup")]
        SettingInfo_Display_Display_Quantization_Range_ToolTip,
        [TranslationInfo("Setting Info",
            "Turning your Quantization Range to Full allows for more accurate and deeper colors such as brighter whites and darker blacks. Depending on the display adapter you are using, your colors may look a little gray. To fix this, Quantization Range allows for deeper colors.  Instead of using a subset of the RGB color range (Limited), your display will use the entire range of 0-255 values for Red, Green, and Blue color channels. Limited range typically has a black level of 16 and a white level of 235 in 8-bit mode.", "description of what the setting does")]
        SettingInfo_Display_Display_Quantization_Range_What_Description,
        [TranslationInfo("Setting Info",
            "If you're using a television, we recommend you keep the Limited option, while with a monitor connected using an HDMI cable, you may use the Full option.", "description of why you would want to use the setting")]
        SettingInfo_Display_Display_Quantization_Range_Why_Description,

        /// <summary>
        /// The label text reads "Text Content" while the detail and tooltips describe the display's
        /// own processing. The What and Why texts span several source lines, each as one literal.
        /// </summary>
        [TranslationInfo("Setting Info", "Text Content", "")]
        SettingInfo_Display_Display_Processing_Title,
        [TranslationInfo("Setting Info", "Inbuilt processing by the display", "")]
        SettingInfo_Display_Display_Processing_Desc,
        [TranslationInfo("Setting Info",
            "When disabled, the display will use its own image processing algorithms for image quality enhancements. This works only for consumer electronic (CE) displays such as displays with HDMI.", "short description shown in popup")]
        SettingInfo_Display_Display_Processing_ToolTip,
        [TranslationInfo("Setting Info",
            "When enabled, your display will not apply any of its built-in algorithms to your content. When disabled, your display will use its own image processing algorithms for image quality enhancements. This works only for consumer electronic (CE) displays such as displays with HDMI. Supports content type profiles for gaming, movie, photo and text viewing modes.",
            "description of what the setting does")]
        SettingInfo_Display_Display_Processing_What_Description,
        [TranslationInfo("Setting Info",
            "Disable this to allow your display to choose automatic modes when gaming, watching movies, or viewing photos. If your display is capable, it will automatically select the correct viewing mode for the content and switches modes when a new content source is selected.",
            "description of why you would want to use the setting")]
        SettingInfo_Display_Display_Processing_Why_Description,

        /// <summary>
        /// Combine Desktop follows the five-member pattern with a ToolTip member. Its What text has
        /// seven paragraphs separated by \n\n. Per the text, 4K and 1080p together run at the 1080p
        /// settings.
        /// </summary>
        [TranslationInfo("Setting Info", "Combine Desktop", "")]
        SettingInfo_Display_Collage_Mode_Title,
        [TranslationInfo("Setting Info", "Merge all displays into one desktop.", "")]
        SettingInfo_Display_Collage_Mode_Desc,
        [TranslationInfo("Setting Info", "Merge your application display space so you can view applications on more than one screen.", "short description shown in popup")]
        SettingInfo_Display_Collage_Mode_ToolTip,
        [TranslationInfo("Setting Info",
            "Combine Desktop mode gives you the ability to extend your applications across multiple monitors or displays. Instead of having applications open on one screen at a time, you can expand them across all the displays you have connected.\n\nThis feature will use the lowest common settings for all displays - for example, if you have a 4K monitor and a 1080p monitor, it will use the 1080p settings for both.\n\nIntel® Graphics Command Center currently supports Combine Desktop mode only in horizontal and vertical arrangements.\n\nDisabled monitors cannot be enabled when Combine Desktop is active.\n\nMonitors are \"aligned\" with the top left corner, so monitors of a different size should be aligned along the top edge (horizontal layout) or left edge (vertical layout) to be considered a valid configuration.\n\nMonitors connected to non-Intel adapters are not supported by this feature, so displays plugged into external graphics adapters must be disabled before Combine Desktop can be turned on.\n\nStarting a game in full-screen mode with Combine Desktop may cause the displays to enter Mirrored mode instead.",
            "description of what the setting does")]
        SettingInfo_Display_Collage_Mode_What_Description,
        [TranslationInfo("Setting Info", "When you want multiple displays connected together into one unified workspace, turn this feature on.", "description of why you would want to use the setting")]
        SettingInfo_Display_Collage_Mode_Why_Description,

        /// <summary>
        /// Adaptive Sync follows the five-member pattern with a ToolTip member. HighFPS and LowFPS
        /// below cover frame rates above and below the panel's range. On a 48–144 Hz panel, above
        /// 144 fps is the HighFPS case and below 48 fps the LowFPS case.
        /// </summary>
        [TranslationInfo("Setting Info", "Adaptive Sync", "")]
        SettingInfo_Display_Adaptive_Sync_Title,
        [TranslationInfo("Setting Info", "VESA Adaptive Sync feature", "")]
        SettingInfo_Display_Adaptive_Sync_Desc,
        [TranslationInfo("Setting Info",
            "Enable Adaptive Sync to adapt the display’s refresh rate to the GPU frame rate. To get the best experience, it is recommended to set the maximum refresh rate for the display.", "short description shown in popup")]
        SettingInfo_Display_Adaptive_Sync_ToolTip,
        [TranslationInfo("Setting Info",
            "For a tear-free experience, applications typically will refresh or change picture content during the vertical retrace period of the monitor, commonly known as VSync or Vertical Sync. While this removes tearing issues on screen, the application needs to wait to present the new screen until the upcoming V-sync period. This causes stutter-like issues, which may be quite noticeable depending on the amount of movement of the picture content.  \n\nWhen enabled, the Adaptive Sync feature will adapt the display’s refresh rate to the GPU frame rate. This minimizes lag and prevents annoying image glitching.", "description of what the setting does")]
        SettingInfo_Display_Adaptive_Sync_What_Description,
        [TranslationInfo("Setting Info",
            "Use this for a better gaming experience if your monitor or laptop panel supports VESA Adaptive Sync capability.", "description of why you would want to use the setting")]
        SettingInfo_Display_Adaptive_Sync_Why_Description,

        /// <summary>
        /// The member names say HighFPS while the title reads "Unlock FPS". All five popup texts
        /// speak of going beyond the monitor's maximum refresh rate.
        /// </summary>
        [TranslationInfo("Setting Info", "Unlock FPS", "")]
        SettingInfo_Display_Adaptive_Sync_HighFPS_Title,
        [TranslationInfo("Setting Info", "Unlock FPS at the expense of tearing.", "")]
        SettingInfo_Display_Adaptive_Sync_HighFPS_Desc,
        [TranslationInfo("Setting Info",
            "Enable this to unlock FPS when the frame rate is more than the maximum refresh rate of the monitor at the expense of tearing.", "short description shown in popup")]
        SettingInfo_Display_Adaptive_Sync_HighFPS_ToolTip,
        [TranslationInfo("Setting Info",
            "When enabled, this will dynamically disable the Adaptive Sync feature and allow async (tearing) flips when the frame rate goes beyond the monitor’s maximum refresh rate. It will help unlock FPS for lower latency at the expense of tearing if the graphics card is producing frames faster than the monitor’s maximum refresh rate.", "description of what the setting does")]
        SettingInfo_Display_Adaptive_Sync_HighFPS_What_Description,
        [TranslationInfo("Setting Info",
            "When Adaptive Sync is enabled, use this to unlock FPS for your game beyond the monitor’s maximum refresh rate.", "description of why you would want to use the setting")]
        SettingInfo_Display_Adaptive_Sync_HighFPS_Why_Description,

        /// <summary>
        /// The member names say LowFPS while the title reads "Adaptive Sync Plus (ASP)". The What
        /// text has two paragraphs, the second a disclaimer.
        /// </summary>
        [TranslationInfo("Setting Info", "Adaptive Sync Plus (ASP)", "")]
        SettingInfo_Display_Adaptive_Sync_LowFPS_Title,
        [TranslationInfo("Setting Info", "Adaptive Sync support below the minimum supported refresh rate.", "")]
        SettingInfo_Display_Adaptive_Sync_LowFPS_Desc,
        [TranslationInfo("Setting Info",
            "Enable this to enhance frame smoothness when the frame rate drops below the minimum supported refresh rate of the monitor. Intel recommends keeping this enabled.", "short description shown in popup")]
        SettingInfo_Display_Adaptive_Sync_LowFPS_ToolTip,
        [TranslationInfo("Setting Info",
            "Monitors can only vary their refresh rates within a certain range, between monitor supported minimum and maximum refresh rates. Once the frame rate drops below the minimum refresh rate, the GPU’s render rate gets out of sync with the display refresh rate, leading to stutter issues. Adaptive Sync functionality is thus restricted by the monitor's refresh rate range. Adaptive Sync Plus ensures that Adaptive Sync functions at every frame rate from 0 FPS (frames per second) up to the maximum refresh rate supported by the display, effectively removing the constraint on minimum refresh rate.\n\nDisclaimer: Very low frame rates can cause stutter on its own even when ASP is working fine. ASP only aims at solving the judder caused due to mismatch between display refresh rate and GPU render rate.", "description of what the setting does")]
        SettingInfo_Display_Adaptive_Sync_LowFPS_What_Description,
        [TranslationInfo("Setting Info",
            "When Adaptive Sync is enabled, use this to enhance frame smoothness at low frame rates.", "description of why you would want to use the setting")]
        SettingInfo_Display_Adaptive_Sync_LowFPS_Why_Description,

        /// <summary>
        /// 4:3 and 16:9 as ratio texts with spaces around the colon. As numbers they are 1.333… and
        /// 1.777…: 1024 × 768 gives 1024 / 768 = 1.333…, and 1920 × 1080 gives 1.777….
        /// </summary>
        [TranslationInfo("Setting Info", "4 : 3", "")]
        SettingInfo_Display_AspectRatio_4By3,
        [TranslationInfo("Setting Info", "16 : 9", "")]
        SettingInfo_Display_AspectRatio_16By9,
        /// <summary>
        /// Quantization options Default, Full, Limited, then four scaling options. These
        /// SettingInfo scaling texts partly repeat the Display_System_Page_Scaling_* texts, as
        /// separate members.
        /// </summary>
        [TranslationInfo("Setting Info", "Default", "")]
        SettingInfo_Display_QRange_Default,
        [TranslationInfo("Setting Info", "Full", "")]
        SettingInfo_Display_QRange_Full,
        [TranslationInfo("Setting Info", "Limited", "")]
        SettingInfo_Display_QRange_Limited,
        [TranslationInfo("Setting Info", "Maintain Display Scaling", "")]
        SettingInfo_Display_Scaling_MaintainDisplayScaling,
        [TranslationInfo("Setting Info", "Maintain Aspect Ratio", "")]
        SettingInfo_Display_Scaling_MaintainAspectRatio,
        [TranslationInfo("Setting Info", "Center Image", "")]
        SettingInfo_Display_Scaling_CenterImage,
        [TranslationInfo("Setting Info", "Scale Full Screen", "")]
        SettingInfo_Display_Scaling_FullScreen,
        /// <summary>
        /// Refresh Rate follows the five-member pattern with a ToolTip member. The What text uses
        /// \n for a numbered list of three factors.
        /// </summary>
        [TranslationInfo("Setting Info", "Refresh Rate", "")]
        SettingInfo_Display_Refresh_Rate,
        [TranslationInfo("Setting Info", "Number of times the picture on your screen is updated every second.", "")]
        SettingInfo_Display_Refresh_Rate_Detail,
        [TranslationInfo("Setting Info", "Choose the maximum Refresh Rate (typically 60 Hz or more) to get a stable picture on your display.", "short description shown in popup")]
        SettingInfo_Display_Refresh_Rate_ToolTip,
        [TranslationInfo("Setting Info",
            "Computer monitors often have a maximum refresh rate listed in their technical specifications. This number, measured in Hertz (Hz), determines how many times the screen is redrawn each second. The higher the refresh rate, the less image flicker you will notice on the screen. Typically, a refresh rate of less than 60 Hz will produce noticeable flicker, meaning you can tell the screen is being redrawn instead of seeing a stable image. If the refresh rate is too slow, this flicker can be hard on your eyes and may cause them to tire quickly. To avoid flicker, you should set your monitor to use the maximum refresh rate possible. \n\nThe maximum refresh rate is determined by three factors: \n1) The rate your graphics card supports\n2) The rate your monitor supports \n3) The resolution your monitor is set to\nLower resolutions (e.g. 800 x 600) typically support higher refresh rates than higher resolutions (e.g. 1600 x 1200).", "description of what the setting does")]
        SettingInfo_Display_Refresh_Rate_What_Description,
        [TranslationInfo("Setting Info", "Use this to get a stable picture with reduced flickering on your screen. Higher refresh rates can improve your gaming experience as well.", "description of why you would want to use the setting")]
        SettingInfo_Display_Refresh_Rate_Why_Description,
        /// <summary>
        /// Resolution follows the five-member pattern. The tooltip's examples work out as 1920 ×
        /// 1080 = 2,073,600 pixels and 3840 × 2160 = 8,294,400, a factor of four.
        /// </summary>
        [TranslationInfo("Setting Info", "Resolution", "")]
        SettingInfo_Display_Resolution,
        [TranslationInfo("Setting Info", "Number of pixels that can be displayed on your screen.", "")]
        SettingInfo_Display_Resolution_Detail,
        [TranslationInfo("Setting Info", "Choose an optimum resolution such as 1920 x 1080 for 1080p or 3840 x 2160 for 4K.", "short description shown in popup")]
        SettingInfo_Display_Resolution_ToolTip,
        [TranslationInfo("Setting Info",
            "Screen resolution refers to the clarity of the text and images displayed on your screen. At higher resolutions, screen content appears sharper. Content also appear smaller, so more content fits on the screen. At low resolutions, displays tend to become blurry. Content also appears larger, so less content fits on the screen. Whether you can increase your screen resolution depends on the size and capability of your monitor and the type of graphics card you have.\n\nWhen you set your monitor to a screen resolution that it can't support, the screen will go black for a few seconds while the monitor reverts back to the original resolution. Terms like 1080p, 4K, etc. are used to denote some of the popular resolutions across the industry.", "description of what the setting does")]
        SettingInfo_Display_Resolution_What_Description,
        [TranslationInfo("Setting Info", "Improve clarity with the correct resolution for your screen.", "description of why you would want to use the setting")]
        SettingInfo_Display_Resolution_Why_Description,

        /// <summary>
        /// The Display Panel help comes in two versions. The Gen11 text is the Gen9 text plus two
        /// more paragraphs about Combine, so a change to a shared paragraph has to be made in both.
        /// </summary>
        [TranslationInfo("Setting Info", "Display Panel", "")]
        SettingInfo_Display_Panel,
        [TranslationInfo("Setting Info", "Identify - Show the monitor number at the top left of all displays. This is useful for aligning more than one monitor.\n\nDetect - Automatically register additional monitors which may not have been detected by the system.\n\nApply - Save layout of displays.\n\nMake Display Primary - Make the current monitor the main display.\n\nMirror - Choose another monitor to show the same content as the selected monitor.\n\nExtend - Choose a monitor to stop showing the same content as the selected (mirrored) monitor.\n\nEnable -  Turn on the display for an inactive monitor.\n\nDisable - Turn off the display for an active monitor.", "")]
        SettingInfo_Display_Panel_What_Description_Gen9,
        [TranslationInfo("Setting Info", "Identify - Show the monitor number at the top left of all displays. This is useful for aligning more than one monitor.\n\nDetect - Automatically register additional monitors which may not have been detected by the system.\n\nApply - Save layout of displays.\n\nMake Display Primary - Make the current monitor the main display.\n\nMirror - Choose another monitor to show the same content as the selected monitor.\n\nExtend - Choose a monitor to stop showing the same content as the selected (mirrored) monitor.\n\nEnable -  Turn on the display for an inactive monitor.\n\nDisable - Turn off the display for an active monitor.\n\nCombine - Merge two monitors into one. Selected monitors merged on the right side of the parent display. Scaling and rotation will be disabled for all displays when Combine Desktop is active.  Only available when attached monitors are exact make and model.\n\nStarting a game in full-screen mode with Combine Desktop may cause the displays to enter Mirrored mode instead.", "Gen 11 has slightly more info than gen9 for collage")]
        SettingInfo_Display_Panel_What_Description_Gen11,
        [TranslationInfo("Setting Info", "Use this an easy way to identify and manage monitor settings, with the ability to change the primary monitor, mirror and extend displays, enable and disable monitors, and combine selected displays on 11th Generation systems.", "")]
        SettingInfo_Display_Panel_Why_Description,

        /// <summary>
        /// Rotation follows the five-member pattern. Its four positions are the
        /// SettingInfo_Display_Rotation_0 to _270 run above.
        /// </summary>
        [TranslationInfo("Setting Info", "Rotation", "")]
        SettingInfo_Display_Rotation,
        [TranslationInfo("Setting Info", "Layout of your desktop for display configuration", "")]
        SettingInfo_Display_Rotation_Detail,
        [TranslationInfo("Setting Info", "Rotate your screen to match your setup.", "short description shown in popup")]
        SettingInfo_Display_Rotation_ToolTip,
        [TranslationInfo("Setting Info", "You can rotate your screen to horizontal, vertical, inverted horizontal or inverted vertical positions.", "description of what the setting does")]
        SettingInfo_Display_Rotation_What_Description,
        [TranslationInfo("Setting Info", "Use this to change the orientation of your screen to match your setup.", "description of why you would want to use the setting")]
        SettingInfo_Display_Rotation_Why_Description,

        /// <summary>
        /// Scale follows the five-member pattern. In the What text's 200 % example, content
        /// occupies twice the pixels in each dimension, so four times the area: a 100 × 100 element
        /// becomes 200 × 200 = 40,000 pixels.
        /// </summary>
        [TranslationInfo("Setting Info", "Scale", "")]
        SettingInfo_Display_Scale,
        [TranslationInfo("Setting Info", "The size at which the screen content is displayed.", "")]
        SettingInfo_Display_Scale_Detail,
        [TranslationInfo("Setting Info", "Choose the right type of scaling for your screen.", "short description shown in popup")]
        SettingInfo_Display_Scale_ToolTip,
        [TranslationInfo("Setting Info",
            "Scaling determines how much the screen content should be enlarged when measured in pixels. For example, at 50% scaling, things will still be the same size in pixels, but each pixel will be twice as large. With 200% scaling, pixels will be the same size, but things will occupy twice as many pixels in both dimensions.", "description of what the setting does")]
        SettingInfo_Display_Scale_What_Description,
        [TranslationInfo("Setting Info", "Use this to choose the amount of information you want displayed to better utilize the available physical size of the screen. One example would be to scale a 1920 x 1080 resolution to take up the entire screen of a 4K monitor/TV to get the feeling of 4K content.  Note that if you're in a recommended resolution, scaling will have little effect, and if you're in a less than recommended resolution, specific refresh rates may result in non-expected scaling results.", "description of why you would want to use the setting")]
        SettingInfo_Display_Scale_Why_Description,

        /// <summary>
        /// Aspect Ratio follows the five-member pattern. Its What text wraps "widescreen" in \"
        /// escapes, and the two ratio options are the 4By3 and 16By9 members above.
        /// </summary>
        [TranslationInfo("Setting Info", "Aspect Ratio", "")]
        SettingInfo_Display_Aspect_Ratio,
        [TranslationInfo("Setting Info", "Proportions of displayed content", "")]
        SettingInfo_Display_Aspect_Ratio_Detail,
        [TranslationInfo("Setting Info", "Choose your desired screen width-to-height ratio.", "short description shown in popup")]
        SettingInfo_Display_Aspect_Ratio_ToolTip,
        [TranslationInfo("Setting Info",
            "Aspect Ratio describes a display's width versus its height. The common aspect ratio employed in modern PC displays is 16:9, which is considered \"widescreen\". 16:9 has largely superseded the older 4:3 ratio, which was almost square.", "description of what the setting does")]
        SettingInfo_Display_Aspect_Ratio_What_Description,
        [TranslationInfo("Setting Info", "Use this to create a proportionate screen with the correct picture ratio.", "description of why you would want to use the setting")]
        SettingInfo_Display_Aspect_Ratio_Why_Description,

        /// <summary>
        /// The brightness and contrast toggles each have a label and a detail. Their level members,
        /// Brightness_Level and Contrast, both read "All Colors", as Display_System_Page_Color_All
        /// does.
        /// </summary>
        [TranslationInfo("Setting Info", "Brightness Enhancement", "")]
        SettingInfo_Display_Brightness_Level_Toggle,
        [TranslationInfo("Setting Info", "Adjust screen brightness for all colors or individual color.", "")]
        SettingInfo_Display_Brightness_Level_Toggle_Detail,
        [TranslationInfo("Setting Info", "Contrast Enhancement", "")]
        SettingInfo_Display_Contrast_Level_Toggle,
        [TranslationInfo("Setting Info", "Adjust screen contrast for all colors or individual color.", "")]
        SettingInfo_Display_Contrast_Level_Toggle_Detail,
        [TranslationInfo("Setting Info", "All Colors", "")]
        SettingInfo_Display_Brightness_Level,
        [TranslationInfo("Setting Info", "Overall lightness or darkness of the content on your screen.", "")]
        SettingInfo_Display_Brightness_Level_Detail,
        [TranslationInfo("Setting Info", "Adjust brightness of your screen content to a level comfortable to your eyes.", "short description shown in popup")]
        SettingInfo_Display_Brightness_Level_ToolTip,
        /// <summary>
        /// The What text uses a single \n before its last sentence. That sentence describes the All
        /// Colors option replacing the per-channel values.
        /// </summary>
        [TranslationInfo("Setting Info",
            "Brightness indicates the overall lightness or darkness of the content on your screen. You can adjust the brightness for all the colors on the screen or individually for Red, Green, and Blue. You will see the change instantly on the selected display screen irrespective of whether it is a laptop internal panel or an external panel connected via a display cable. This is different from the brightness control provided by the operating system which typically adjusts the backlight of the laptop panel.\nWhenever adjusting brightness for all the colors with the All Colors option, the individual brightness values for Red, Green, and Blue will be lost and they will all adopt red color values.", "description of what the setting does")]
        SettingInfo_Display_Brightness_Level_What_Description,
        [TranslationInfo("Setting Info", "Use this to choose the ideal level of brightness comfortable to your eyes. This is especially useful if you have an external monitor connected to your system via display cable and would like to choose a custom brightness suitable to your eyes instead of modifying the brightness of the monitor using its built-in screen controls.", "description of why you would want to use the setting")]
        SettingInfo_Display_Brightness_Level_Why_Description,
        [TranslationInfo("Setting Info", "All Colors", "")]
        SettingInfo_Display_Contrast,
        [TranslationInfo("Setting Info", "Difference between dark and light tones of the content on your screen", "")]
        SettingInfo_Display_Contrast_Detail,
        [TranslationInfo("Setting Info", "Adjust the screen contrast to choose your ideal balance of dark and light tones.", "short description shown in popup")]
        SettingInfo_Display_Contrast_ToolTip,
        [TranslationInfo("Setting Info",
            "Contrast indicates the difference between the darkest and lightest parts of your display screen. You can adjust the contrast for all colors on the screen or individually for Red, Green, and Blue. You will see the change instantly on the selected display screen. Whenever adjusting contrast for all the colors with the All Colors option, the individual contrast values for Red, Green and Blue will be lost and they will all adopt red color values.", "description of what the setting does")]
        SettingInfo_Display_Contrast_What_Description,
        [TranslationInfo("Setting Info", "Increasing contrast will make darker parts of your display screen even darker while making the brighter parts of the screen even brighter.", "description of why you would want to use the setting")]
        SettingInfo_Display_Contrast_Why_Description,

        /// <summary>
        /// Hue and Saturation for displays follow the pattern with ToolTip members. The hue What
        /// text repeats the video hue What text word for word.
        /// </summary>
        [TranslationInfo("Setting Info", "Hue", "")]
        SettingInfo_Display_Hue,
        [TranslationInfo("Setting Info", "Color of your screen content", "")]
        SettingInfo_Display_Hue_Detail,
        [TranslationInfo("Setting Info", "Adjust hue to choose the color for the content on your screen.", "")]
        SettingInfo_Display_Hue_ToolTip,
        [TranslationInfo("Setting Info",
            "Hue refers to the attribute of visual light which differentiates the various shades of color. Hue is a more technical definition of our color perception which can be used to communicate color ideas. It ranges from -180° to 180° when measured in degrees.", "description of why you would want to use the setting")]
        SettingInfo_Display_Hue_What_Description,
        [TranslationInfo("Setting Info",
            "Use it to choose the ideal color tone for your display, especially if your display cannot reproduce the intended color, which typically happens when using older projectors.", "description of why you would want to use the setting")]
        SettingInfo_Display_Hue_Why_Description,

        [TranslationInfo("Setting Info", "Saturation", "")]
        SettingInfo_Display_Saturation,
        [TranslationInfo("Setting Info", "Vividness of colors on your screen", "")]
        SettingInfo_Display_Saturation_Detail,
        [TranslationInfo("Setting Info", "Adjust saturation to choose the ideal richness of colors for the content on your screen.", "")]
        SettingInfo_Display_Saturation_ToolTip,
        [TranslationInfo("Setting Info",
            "Saturation defines the purity/intensity of the color. Increasing saturation enhances the richness of color for the content on your screen. Decreasing saturation makes the colors appear pale, and after a specific point it will just be a grey scale image.", "")]
        SettingInfo_Display_Saturation_What_Description,
        [TranslationInfo("Setting Info", "Use it to choose your ideal vividness of colors.", "")]
        SettingInfo_Display_Saturation_Why_Description,

        /// <summary>
        /// YCbCr follows the five-member pattern with a ToolTip member. Its What text wraps "YCbCr"
        /// in \" escapes and uses \n\n for two paragraphs.
        /// </summary>
        [TranslationInfo("Setting Info", "YCbCr", "")]
        SettingInfo_Display_YCbCr,
        [TranslationInfo("Setting Info", "Luminance-based Color Model", "")]
        SettingInfo_Display_YCbCr_Detail,
        [TranslationInfo("Setting Info", "Enable luminance-based color output on a display with HDMI support instead of the default RGB color output.", "")]
        SettingInfo_Display_YCbCr_ToolTip,
        [TranslationInfo("Setting Info",
            "YCbCr represents the digital version of YUV. YUV goes back to the beginnings of color television, when engineers wanted to add color to a black and white infrastructure. Luma (Y) was used for black and white, while U and V were used for color. \n\nYCbCr is not an acronym, but more of a color space like RGB. The name \"YCbCr\" comprises Luminance and 2 Chrominance components (Cb and Cr).", "")]
        SettingInfo_Display_YCbCr_What_Description,
        [TranslationInfo("Setting Info", "Use this to enable YUV display color output instead of RGB color output.", "")]
        SettingInfo_Display_YCbCr_Why_Description,

        /// <summary>
        /// Color Accuracy follows the five-member pattern with a ToolTip member, all with empty
        /// notes.
        /// </summary>
        [TranslationInfo("Setting Info", "Color Accuracy", "")]
        SettingInfo_Display_ColorAccuracy,
        [TranslationInfo("Setting Info", "Most accurate color for your screen content.", "")]
        SettingInfo_Display_ColorAccuracy_Detail,
        [TranslationInfo("Setting Info", "Allows you to choose the most accurate color for the content on your screen.", "")]
        SettingInfo_Display_ColorAccuracy_ToolTip,
        [TranslationInfo("Setting Info",
            "Different panels display the same visual content with varying color. Color accuracy brings uniformity and tries to match the real content color with the color that appears on the screen.", "")]
        SettingInfo_Display_ColorAccuracy_What_Description,
        [TranslationInfo("Setting Info",
            "Enable this feature to reproduce the most accurate content colors on your display panel.", "")]
        SettingInfo_Display_ColorAccuracy_Why_Description,

        /// <summary>
        /// LACE follows the five-member pattern, with its tooltip member named _Tooltip in lower
        /// case. The members around it use _ToolTip, and Enum.Parse treats the two spellings as
        /// different names unless ignoreCase is true.
        /// </summary>
        [TranslationInfo("Setting Info", "Local Adaptive Contrast Enhancement", "")]
        SettingInfo_Display_Color_LACE_Title,
        [TranslationInfo("Setting Info", "Automatically optimizes your screen contrast in bright ambient conditions.", "")]
        SettingInfo_Display_Color_LACE_Desc,
        [TranslationInfo("Setting Info",
            "Automatically enhances your screen contrast and enables better readability in bright conditions such as outdoors in sunlight.", "")]
        SettingInfo_Display_Color_LACE_Tooltip,
        [TranslationInfo("Setting Info",
            "When you are working outside or in a brightly lit ambient area, it may be difficult to read due to lot of reflections from the screen. Local Adaptive Contrast Enhancement also called LACE is very effective in such scenarios because it enables independent adjustment of bright and dark regions within screen.", "")]
        SettingInfo_Display_Color_LACE_What_Description,
        [TranslationInfo("Setting Info", "If you use your laptop or PC in bright ambient areas (such as outdoor areas), turning LACE ON will make it easier to see details on the screen.", "")]
        SettingInfo_Display_Color_LACE_Why_Description,

        /// <summary>
        /// Six GPU intensity texts in one run, ascending from None (offset 0) to VeryHigh (offset
        /// 5). A member's level is its value minus SettingInfo_GPUIntensity_None, so Medium is 3.
        /// </summary>
        [TranslationInfo("Setting Info", "Very little to no intensity", "")]
        SettingInfo_GPUIntensity_None,
        [TranslationInfo("Setting Info", "Very low intensity", "")]
        SettingInfo_GPUIntensity_VeryLow,
        [TranslationInfo("Setting Info", "Low intensity", "")]
        SettingInfo_GPUIntensity_Low,
        [TranslationInfo("Setting Info", "Medium intensity", "")]
        SettingInfo_GPUIntensity_Medium,
        [TranslationInfo("Setting Info", "High intensity", "")]
        SettingInfo_GPUIntensity_High,
        [TranslationInfo("Setting Info", "Very high intensity", "")]
        SettingInfo_GPUIntensity_VeryHigh,

        /// <summary>
        /// Power Plans follows the five-member pattern with a ToolTip member. The What text
        /// describes three plans in the order battery, performance, balanced, while the plan titles
        /// further down run MaxPerformance, MaxBatteryLife, BalancedMode.
        /// </summary>
        [TranslationInfo("Setting Info", "Power Plans", "")]
        SettingInfo_Power_PowerPlans,
        [TranslationInfo("Setting Info", "Controls power utilization for your system.", "")]
        SettingInfo_Power_PowerPlans_Detail,
        [TranslationInfo("Setting Info", "Choose a power plan to maximize battery life, maximize performance, or achieve a balance between power saving and performance to meet your needs.", "short description shown in popup")]
        SettingInfo_Power_PowerPlans_ToolTip,
        [TranslationInfo("Setting Info",
            "Allows you to choose between three power plans when running on battery or when connected to power source. \n\nMaximum Battery Life saves battery life while having minimal impact on the overall visual experience. Usage examples: Reviewing a large document or preparing a presentation in battery mode. \n\nMaximum Performance improves graphics performance but requires more power. This allows you to achieve the highest graphics performance levels and the best overall visual experience. Usage Examples: Playing 3D games or watching high definition movies in battery mode. \n\nBalanced Mode offers full graphics performance when it is needed and minimizes power consumption during periods of inactivity. Usage examples: Playing 2D and 3D games, listening to music, or running multiple applications like Word*, Excel*, Acrobat*, etc. at the same time in battery mode. \n\nThese power plans are mapped to graphics power plans under the OS Power Options page in Control Panel › Hardware and Sound › Power Options › (Select any power plan) › Edit power plan/Change plan settings › Change advanced power settings › Intel Graphics Settings › Intel Graphics Power Plan.", "description of what the setting does")]
        SettingInfo_Power_PowerPlans_What_Description,
        [TranslationInfo("Setting Info",
            "To extend the life of your laptop battery, switch to Maximum Battery Life and get the most time while unplugged from power.", "description of why you would want to use the setting")]
        SettingInfo_Power_PowerPlans_Why_Description,

        /// <summary>
        /// Panel Self Refresh follows the five-member pattern with a ToolTip member; each text
        /// names battery or idle as the case where it saves power.
        /// </summary>
        [TranslationInfo("Setting Info", "Panel Self Refresh", "")]
        SettingInfo_Power_PanelSelfRefresh,
        [TranslationInfo("Setting Info", "Saves power by allowing panel to refresh independently.", "")]
        SettingInfo_Power_PanelSelfRefresh_Detail,
        [TranslationInfo("Setting Info", "Allows display panel to refresh independently of refresh rate to reduce power consumption when your system is running on battery power.", "short description shown in popup")]
        SettingInfo_Power_PanelSelfRefresh_ToolTip,
        [TranslationInfo("Setting Info", "When enabled, Panel Self Refresh allows a display panel to refresh independently of refresh rate, thereby reducing power consumption during idle scenarios.", "description of what the setting does")]
        SettingInfo_Power_PanelSelfRefresh_What_Description,
        [TranslationInfo("Setting Info", "Turn on this feature to save power while running on battery.", "description of why you would want to use the setting")]
        SettingInfo_Power_PanelSelfRefresh_Why_Description,

        /// <summary>
        /// Display Power Savings follows the five-member pattern. Its What text wraps three option
        /// names in \" escapes and uses the registered sign ®.
        /// </summary>
        [TranslationInfo("Setting Info", "Display Power Savings", "")]
        SettingInfo_Power_DisplayPowerSaving,
        [TranslationInfo("Setting Info", "An Intel power saving feature to enhance image viewability in battery mode.", "")]
        SettingInfo_Power_DisplayPowerSaving_Detail,
        [TranslationInfo("Setting Info", "Saves power and extends battery life by decreasing backlight intensity while having minimal impact on display image quality.", "short description shown in popup")]
        SettingInfo_Power_DisplayPowerSaving_ToolTip,
        [TranslationInfo("Setting Info", "Intel® Display Power Saving Technology is a power saving feature that extends battery life by decreasing backlight intensity while having minimal impact on display quality. When enabled, it enhances the image while simultaneously decreasing the backlight brightness to save power. A slider can be adjusted to choose between \"Maximum Quality\" and \"Maximum Battery\". There is also an option to enable or disable \"Enhanced Power Saving Mode\". Enhanced Power Saving Mode increases power saving by applying extra dimming for bright images.", "description of what the setting does")]
        SettingInfo_Power_DisplayPowerSaving_What_Description,
        [TranslationInfo("Setting Info", "Turn on Intel® Display Power Saving Technology to save power with minimum impact to visual image quality while running on battery.", "description of why you would want to use the setting")]
        SettingInfo_Power_DisplayPowerSaving_Why_Description,

        /// <summary>
        /// Power Efficiency has only a label and a detail. Per the detail, a higher number means
        /// lower graphics quality.
        /// </summary>
        [TranslationInfo("Setting Info", "Power Efficiency", "")]
        SettingInfo_Power_PowerEfficiency,
        [TranslationInfo("Setting Info", "The higher the number, the lower the graphics quality.", "")]
        SettingInfo_Power_PowerEfficiency_Detail,

        /// <summary>
        /// Enhanced Power Saving has a label, a detail, a _Tooltip member in lower-case form and
        /// What/Why texts.
        /// </summary>
        [TranslationInfo("Setting Info", "Enhanced Power Saving", "")]
        SettingInfo_Power_EnhancedPowerSaving,
        [TranslationInfo("Setting Info", "Dims bright images for power savings.", "")]
        SettingInfo_Power_EnhancedPowerSaving_Detail,
        [TranslationInfo("Setting Info", "Increases power saving by applying extra dimming for bright images.", "")]
        SettingInfo_Power_EnhancedPowerSaving_Tooltip,
        [TranslationInfo("Setting Info", "Automatically reduces the brightness of the screen by decreasing backlight intensity while having minimal impact on display.", "")]
        SettingInfo_Power_EnhancedPowerSaving_What_Description,
        [TranslationInfo("Setting Info", "To extend the battery life of your laptop, turn this setting on and get the most time while unplugged from power.", "")]
        SettingInfo_Power_EnhancedPowerSaving_Why_Description,

        /// <summary>
        /// Three plan titles in one run: MaxPerformance, MaxBatteryLife, BalancedMode, at offsets 0
        /// to 2 from SettingInfo_Power_MaxPerformance_Title.
        /// </summary>
        [TranslationInfo("Setting Info", "Maximum Performance", "")]
        SettingInfo_Power_MaxPerformance_Title,
        [TranslationInfo("Setting Info", "Maximum Battery Life", "")]
        SettingInfo_Power_MaxBatteryLife_Title,
        [TranslationInfo("Setting Info", "Balanced Mode", "")]
        SettingInfo_Power_BalancedMode_Title,

        /// <summary>
        /// Per the What text, the frame cap is 60 fps on battery and 30 fps under the max-battery
        /// plan, frame times of about 16.7 ms and 33.3 ms. The text wraps the plan name in \"
        /// escapes.
        /// </summary>
        [TranslationInfo("Setting Info", "Extend Battery Life for Gaming", "")]
        SettingInfo_Power_ExtendLifeForGaming,
        [TranslationInfo("Setting Info", "Dynamically regulate frame rate during gameplay.", "")]
        SettingInfo_Power_ExtendLifeForGaming_Detail,
        [TranslationInfo("Setting Info", "Saves power and extends battery life through dynamic control of the frame rate in gaming scenarios.", "short description shown in popup")]
        SettingInfo_Power_ExtendLifeForGaming_ToolTip,
        [TranslationInfo("Setting Info", "When enabled, it helps extend battery life or save power through dynamic control of the frame rate in gaming scenarios. It limits the maximum frame rate to 60 frames per second when running on battery and 30 frames per second if the power plan has been set to \"Maximize Battery Life\" in battery mode.", "description of what the setting does")]
        SettingInfo_Power_ExtendLifeForGaming_What_Description,
        [TranslationInfo("Setting Info", "Turn on this feature to dynamically regulate the frame rate during gameplay and conserve battery power.", "description of why you would want to use the setting")]
        SettingInfo_Power_ExtendLifeForGaming_Why_Description,

        /// <summary>
        /// Adaptive Brightness follows the five-member pattern with a ToolTip member. The Why text
        /// calls the feature "Automatic Display Brightness", which differs from the label.
        /// </summary>
        [TranslationInfo("Setting Info", "Adaptive Brightness", "")]
        SettingInfo_Power_AdaptiveBrightness,
        [TranslationInfo("Setting Info", "Automatically adjusts the brightness of your screen.", "")]
        SettingInfo_Power_AdaptiveBrightness_Detail,
        [TranslationInfo("Setting Info", "Automatically adjusts brightness of your screen to conserve battery life when your system is running on battery power.", "short description shown in popup")]
        SettingInfo_Power_AdaptiveBrightness_ToolTip,
        [TranslationInfo("Setting Info", "Automatically adjusts display brightness by monitoring ambient light sensors to detect changes in ambient light. Saves power by lowering screen brightness in dimly lit environments and brightening the screen in bright environments.", "description of what the setting does")]
        SettingInfo_Power_AdaptiveBrightness_What_Description,
        [TranslationInfo("Setting Info", "Turn on Automatic Display Brightness when you need to conserve battery life.", "description of why you would want to use the setting")]
        SettingInfo_Power_AdaptiveBrightness_Why_Description,

        /// <summary>
        /// Dynamic Refresh Rate Switching follows the pattern, plus an options label. Per the What
        /// text, some panels need a lower rate chosen by hand.
        /// </summary>
        [TranslationInfo("Setting Info", "Dynamic Refresh Rate Switching", "")]
        SettingInfo_Power_DRRS,
        [TranslationInfo("Setting Info", "Dynamically lowers display refresh rate to save power.", "")]
        SettingInfo_Power_DRRS_Detail,
        [TranslationInfo("Setting Info", "Saves power and extends battery life for built-in displays that support multiple refresh rates by dynamically lowering refresh rate of the display", "short description shown in popup")]
        SettingInfo_Power_DRRS_ToolTip,
        [TranslationInfo("Setting Info", "Dynamic Refresh Rate Switching saves power and extends battery life for built-in displays that support multiple refresh rates by dynamically lowering refresh rate of the display. On some panels, you need to choose one of the lower refresh rate values when the feature is enabled. On other panels, it automatically chooses the lower refresh rate for switching.", "description of what the setting does")]
        SettingInfo_Power_DRRS_What_Description,
        [TranslationInfo("Setting Info", "Turn on this feature to dynamically lower display refresh rate and save power while running on battery", "description of why you would want to use the setting")]
        SettingInfo_Power_DRRS_Why_Description,
        [TranslationInfo("Setting Info", "Select Refresh Rate", "")]
        SettingInfo_Power_DRRS_Options,

        /// <summary>
        /// On Battery and Plugged In are the two power-source headings; their order matches the
        /// "running on battery or when connected" wording of the power plan What text.
        /// </summary>
        [TranslationInfo("Setting Info", "On Battery", "")]
        SettingInfo_Power_OnBattery_Title,
        [TranslationInfo("Setting Info", "Plugged In", "")]
        SettingInfo_Power_PluggedIn_Title,

        /// <summary>
        /// Battery fields. With capacities in one unit, remaining / full charge gives the charge
        /// level, for example 30,000 / 45,000 = 66.7 %. Full charge / design gives remaining
        /// capacity, for example 45,000 / 50,000 = 90 %.
        /// </summary>
        [TranslationInfo("Setting Info", "Laptop Battery", "")]
        Power_System_LaptopBattery_Title,
        [TranslationInfo("Setting Info", "Charge Rate", "")]
        Power_System_ChargeRate_Title,
        [TranslationInfo("Setting Info", "Design Capacity", "")]
        Power_System_Design_Capacity_Title,
        [TranslationInfo("Setting Info", "Full Charge Capacity", "")]
        Power_System_Full_Charge_Capacity_Title,
        [TranslationInfo("Setting Info", "Remaining Charge Capacity", "")]
        Power_System_Remaining_Charge_Capacity_Title,
        [TranslationInfo("Setting Info", "Battery Status", "")]
        Power_System_BatteryStatus_Title,
        [TranslationInfo("Setting Info", "Adapter", "")]
        Power_System_Adapater_Title,
        /// <summary>
        /// Four battery states in one run: Charging, NotPresent, Discharging, Idle, at offsets 0 to
        /// 3 from Power_System_BatteryStatus_Charging.
        /// </summary>
        [TranslationInfo("Setting Info", "Charging", "")]
        Power_System_BatteryStatus_Charging,
        [TranslationInfo("Setting Info", "Not Present", "")]
        Power_System_BatteryStatus_NotPresent,
        [TranslationInfo("Setting Info", "Discharging", "")]
        Power_System_BatteryStatus_Discharging,
        [TranslationInfo("Setting Info", "Idle", "")]
        Power_System_BatteryStatus_Idle,

        [TranslationInfo("Message Box", "Cannot remove the resolution because it is currently active.", "Cannot remove Resolution because it is selected")]
        MessageBox_Remove_Resolution_Error_Title,
        [TranslationInfo("Message Box", "Error Removing Resolution", "Error Removing Resolution")]
        MessageBox_Remove_Resolution_Error_Description,

        [TranslationInfo("Message Box", "Settings have been added", "Settings have been added")]
        MessageBox_Setting_Added_Title,
        [TranslationInfo("Message Box", "Settings Added", "Settings Added")]
        MessageBox_Setting_Added_Description,

        [TranslationInfo("Message Box", "You need to restart the machine for these settings to take effect.", "Need to restart machine for settings to take effect")]
        MessageBox_Error_Restart_Title,
        [TranslationInfo("Message Box", "Restart Machine", "Restart Machine")]
        MessageBox_Error_Restart_Description,

        /// <summary>
        /// Two generic failure descriptions and a title, then a high-contrast notice that uses \n
        /// twice to give three lines. Its path uses the › separator.
        /// </summary>
        [TranslationInfo("Message Box", "Unable to add settings.", "Settings failed to add")]
        MessageBox_Error_Failed_Description,
        [TranslationInfo("Message Box", "Failed to apply settings.", "Settings failed to apply")]
        MessageBox_Error_Failed_Apply_Description,
        [TranslationInfo("Message Box", "Error Occurred", "Error Occurred")]
        MessageBox_Error_Failed_Title,
        [TranslationInfo("Message Box", "High Contrast Mode Detected.\nIntel is working to enable Intel Graphics Command Center under the high contrast setting, but it currently is unavailable in this format.\nTo open Intel Graphics Command Center, go to Windows Settings › Ease of Access › High Contrast, and turn it off.", "Error Occurred.")]
        MessageBox_Error_Failed_HighContrast,

        /// <summary>
        /// Seven failure reasons, each writing out the full prefix "Unable to add settings.
        /// Reason:" and ending with a full stop. The prefix is repeated in every member rather than
        /// composed from parts.
        /// </summary>
        [TranslationInfo("Message Box", "Unable to add settings. Reason: Bad custom mode.", "Settings failed to add due to Bad Custom Mode")]
        MessageBox_Error_BadMode_Failed_Description,
        [TranslationInfo("Message Box", "Unable to add settings. Reason: Not updated.", "Settings failed. Mode table Not Updated")]
        MessageBox_Error_NotUpdated_Failed_Description,
        [TranslationInfo("Message Box", "Unable to add settings. Reason: Bad flags.", "Settings failed to add due to Bad Flags")]
        MessageBox_Error_BadFlags_Failed_Description,
        [TranslationInfo("Message Box", "Unable to add settings. Reason: Bad parameters.", "Settings failed to add due to Bad Parameters")]
        MessageBox_Error_BadParams_Failed_Description,
        [TranslationInfo("Message Box", "Unable to add settings. Reason: Bad dual view.", "Settings failed to add due to Bad Dual View")]
        MessageBox_Error_BadDualView_Failed_Description,
        [TranslationInfo("Message Box", "Unable to add settings. Reason: Mode already exists.", "Settings failed to add due to Mode Already Exists")]
        MessageBox_Error_ModeExists_Failed_Description,
        [TranslationInfo("Message Box", "Unable to add settings. Reason: Mode not supported.", "Settings failed to add due to Mode Not Supported")]
        MessageBox_Error_ModeNotSupported_Failed_Description,

        /// <summary>
        /// Theme label, and a detail with the &amp;amp; entity as literal characters. Seven theme
        /// titles follow in one run, at offsets 0 to 6 from Preferences_Nebula_Theme_Title (Nebula)
        /// to Waves.
        /// </summary>
        [TranslationInfo("Preferences", "Theme", "")]
        Preferences_Layout_Theme,
        [TranslationInfo("Preferences", "Change the style &amp; background image of the app.", "")]
        Preferences_Layout_Theme_Detail,
        [TranslationInfo("Preferences", "Nebula", "Nebula")]
        Preferences_Nebula_Theme_Title,
        [TranslationInfo("Preferences", "Acrylic", "Acrylic")]
        Preferences_Acrylic_Theme_Title,
        [TranslationInfo("Preferences", "Ice Lake", "IceLake")]
        Preferences_IceLake_Theme_Title,
        [TranslationInfo("Preferences", "Creator", "Creator")]
        Preferences_Creator_Theme_Title,
        [TranslationInfo("Preferences", "Outrun", "Outrun")]
        Preferences_Outrun_Theme_Title,
        [TranslationInfo("Preferences", "Gamer", "Gamer")]
        Preferences_Gamer_Theme_Title,
        [TranslationInfo("Preferences", "Waves", "Waves")]
        Preferences_Waves_Theme_Title,
        /// <summary>
        /// App Preferences, then four hotkey messages under "Message Box": a success title, an
        /// invalid-key error, a success message and an exists error. The member for the invalid-key
        /// error is spelled Invaild as it stands.
        /// </summary>
        [TranslationInfo("Preferences", "App Preferences", "")]
        Preferences_App_Preferences,

        [TranslationInfo("Message Box", "HotKey Added", "")]
        MessageBox_Success_Set_HotKey_Title,
        [TranslationInfo("Message Box", "Cannot set the character pressed as a hotkey.", "")]
        MessageBox_Error_Invaild_HotKey,
        [TranslationInfo("Message Box", "HotKey set successfully.", "")]
        MessageBox_Success_Set_HotKey,
        [TranslationInfo("Message Box", "Not able to set hotkey: It already exists.", "")]
        MessageBox_Error_Set_HotKey,
        /// <summary>
        /// Hotkey settings under "Setting Info": an enable toggle with a name, a description and a
        /// popup description, plus a restore label. All four share the note "desc".
        /// </summary>
        [TranslationInfo("Setting Info", "Enable System HotKeys", "desc")]
        HotKey_Settings_EnableDisable_Toggle_Name,
        [TranslationInfo("Setting Info", "Turn on if you want to use shortcuts.", "desc")]
        HotKey_Settings_EnableDisable_Toggle_Description,
        [TranslationInfo("Setting Info", "Turning this feature on will allow you to use hotkeys for things like capture and screen rotation.", "desc")]
        HotKey_Settings_EnableDisable_Toggle_Popup_Description,
        [TranslationInfo("Setting Info", "Restore to Original Settings", "desc")]
        HotKey_Settings_Restore_To_Original_Settings,

        /// <summary>
        /// Open-app hotkey label and popup description. Both texts contain the registered sign ®.
        /// </summary>
        [TranslationInfo("Setting Info", "Open Intel® Graphics Command Center", "open app")]
        SettingInfo_HotKey_Open_App,
        [TranslationInfo("Setting Info", "This gives users the option to open Intel® Graphics Command Center quickly without opening the Start Menu.", "open app")]
        SettingInfo_HotKey_Open_App_Popup_Description,

        /// <summary>
        /// Screen rotation hotkey label and popup description, then four rotation texts in the same
        /// order as SettingInfo_Display_Rotation_0 to _270. Offset k here matches offset k there.
        /// </summary>
        [TranslationInfo("Setting Info", "Screen Rotation", "app")]
        SettingInfo_HotKey_ScreenRotation,
        [TranslationInfo("Setting Info", "You can rotate your display to suit your needs. Common use cases include portrait mode, or if your display is upside-down.", "app")]
        SettingInfo_HotKey_ScreenRotation_Popup_Description,
        [TranslationInfo("Setting Info", "Landscape", "app")]
        SettingInfo_HotKey_Rotate_Display_Landscape,
        [TranslationInfo("Setting Info", "Portrait", "app")]
        SettingInfo_HotKey_Rotate_Display_Portrait,
        [TranslationInfo("Setting Info", "Landscape (flipped)", "app")]
        SettingInfo_HotKey_Rotate_Display_Landscape_Flipped,
        [TranslationInfo("Setting Info", "Portrait (flipped)", "app")]
        SettingInfo_HotKey_Rotate_Display_Portrait_Flipped,

        /// <summary>
        /// General shortcut title, instruction and a Save label for hotkey settings. The Save text
        /// matches ProgramSettings_Save_Confirm_Button.
        /// </summary>
        [TranslationInfo("Setting Info", "General Shortcuts", "app")]
        SettingInfo_HotKey_General_Shortcut_Title,
        [TranslationInfo("Setting Info", "Tap on a shortcut to replace it with a custom one.", "open app")]
        SettingInfo_HotKey_General_Shortcut_Description,
        [TranslationInfo("Setting Info", "Save", "Save hotkey setting")]
        SettingInfo_HotKey_General_Save_Setting,

        /// <summary>
        /// Capture &amp; Record label, where &amp;amp; is stored as literal entity characters. The
        /// detail "Save Location:" keeps three trailing spaces, so appending a folder gives "Save
        /// Location:   D:\Captures".
        /// </summary>
        [TranslationInfo("Setting Info", "Capture &amp; Record", "recording hotkeys label")]
        SettingInfo_HotKey_Capture,
        [TranslationInfo("Setting Info", "Record your gameplay for sharing or video editing. Settings can be found in Home › Capture.", "recording hotkeys label")]
        SettingInfo_HotKey_Capture_Popup_Description,
        [TranslationInfo("Setting Info", "Save Location:   ", "recording hotkeys detail")]
        SettingInfo_HotKey_Capture_Detail,
        [TranslationInfo("Setting Info", "Start Recording", "start recording hotkey setting")]
        SettingInfo_HotKey_Capture_StartRecording,
        [TranslationInfo("Setting Info", "Stop Recording", "stop recording hotkey setting")]
        SettingInfo_HotKey_Capture_StopRecording,

        /// <summary>
        /// Driver texts. "Version " ends in a space, so concatenating a number gives "Version 42".
        /// The update message is a format string: string.Format(text, 42) gives "A new driver
        /// update 42 is available."
        /// </summary>
        [TranslationInfo("Setting Info", "You're up to date!", "app")]
        SettingInfo_Driver_UpToDate,
        [TranslationInfo("Setting Info", "Version ", "app")]
        SettingInfo_Driver_Version,
        [TranslationInfo("Setting Info", "A new driver update {0} is available.", "new driver message")]
        SettingInfo_Driver_NewUpdateMessage,

        /// <summary>
        /// Preference titles. Promotions and Notifications end in a space, while System Tray, Show
        /// Games and Lock Display do not. Each title except Lock Display is paired with a detail.
        /// </summary>
        [TranslationInfo("Setting Info", "Promotions ", "promotions title")]
        SettingInfo_Preferences_Promotions_Title,
        [TranslationInfo("Setting Info", "Show offers from game developers", "promotions desc")]
        SettingInfo_Preferences_Promotions_Detail,
        [TranslationInfo("Setting Info", "Notifications ", "notification title")]
        SettingInfo_Preferences_Notification_Title,
        [TranslationInfo("Setting Info", "We will notify you when an update is available.", "notification desc")]
        SettingInfo_Preferences_Notification_Detail,
        [TranslationInfo("Setting Info", "System Tray", "tray icon title")]
        SettingInfo_Preferences_TrayIcon_Title,
        [TranslationInfo("Setting Info", "Leave open for faster loading", "tray icon desc")]
        SettingInfo_Preferences_TrayIcon_Detail,
        [TranslationInfo("Setting Info", "Show Games", "gaming title")]
        SettingInfo_Preferences_Gaming_Title,
        [TranslationInfo("Setting Info", "Turn off to hide this feature on work computers.", "gaming desc")]
        SettingInfo_Preferences_Gaming_Detail,
        [TranslationInfo("Setting Info", "Lock Display", "Lock display")]
        SettingInfo_Preferences_LockDisplay_Title,

        /// <summary>
        /// Two preference pivot titles, General Settings and Global Settings. "Global Settings"
        /// also appears at Home_Tab_Title_Global and GlobalSettings_Title as separate members.
        /// </summary>
        [TranslationInfo("Preferences", "General Settings", "")]
        Preferences_PivotItem_GeneralSettings,
        [TranslationInfo("Preferences", "Global Settings", "")]
        Preferences_PivotItem_GlobalGameSettings,

        /// <summary>
        /// Promotion title, description and a link member. The link member holds a web address as
        /// its text, like the Home Page link.
        /// </summary>
        [TranslationInfo("Promotion Info", "Intel Game Play", "")]
        Promotion_GamePlay_Title,
        [TranslationInfo("Promotion Info", "Better Environments. More Detailed Characters. More Exciting Effects.", "")]
        Promotion_GamePlay_Description,
        [TranslationInfo("Promotion Info", "https://gameplay.intel.example", "")]
        Promotion_GamePlay_Link,

        /// <summary>
        /// Recommended Actions dialog: a title, an uninstall title and description, and three
        /// controls (don't-show-again, Cancel, Uninstall). Cancel repeats
        /// MessageBox_Button_Cancel's text.
        /// </summary>
        [TranslationInfo("Recommended Actions dialog Info", "Recommended Actions", "")]
        Recommended_Actions_Dialog_Title,
        [TranslationInfo("Recommended Actions dialog Info", "Uninstall Intel Graphics Control Panel", "")]
        Recommended_Actions_Uninstall_CUI_Title,
        [TranslationInfo("Recommended Actions dialog Info", "Intel Graphics Command Center has replaced Intel Graphics Control Panel. If you have Intel Graphics Control Panel installed, we recommend uninstalling it to free up space and eliminate redundancy.", "")]
        Recommended_Actions_Uninstall_CUI_Desc,
        [TranslationInfo("Recommended Actions dialog Info", "Do not show this again", "")]
        Recommended_Actions_CUI_DoNotShowThisAgain,
        [TranslationInfo("Recommended Actions dialog Info", "Cancel", "")]
        Recommended_Actions_CUI_Cancel,
        [TranslationInfo("Recommended Actions dialog Info", "Uninstall", "")]
        Recommended_Actions_CUI_Uninstall,

        /// <summary>
        /// One generic Close label under "Dialogs". It is separate from the message-box button run,
        /// which has no Close.
        /// </summary>
        [TranslationInfo("Dialogs", "Close", "")]
        Dialogs_Close_Button,

        /// <summary>
        /// The Beta Items pair repeats the two product titles from System Items with "(Beta)"
        /// appended, one with the registered sign and one without.
        /// </summary>
        [TranslationInfo("Beta Items", "Intel® Graphics Command Center (Beta)", "")]
        System_Item_Title_IntelGraphicsControlPanel_Beta,
        /// <summary>
        /// The last member and so the highest value. A member appended after it takes that value
        /// plus one, and appending here is the only change that leaves every existing member's
        /// number as it was.
        /// </summary>
        [TranslationInfo("Beta Items", "Graphics Command Center (Beta)", "Title graphics control panel version")]
        System_Item_Title_IntelGraphicsControlPanelBeta_Title,
    }
}
