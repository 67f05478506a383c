/*
 * Holds fixed lookup data for display timings found in EDID data, with no logic beyond two struct
 * constructors. EDID_MODE describes one timing, and EDIDVIDEOMODE adds a code number plus
 * aspect-ratio and pixel-repetition tags taken from the uint constants. Three static readonly
 * arrays hold the data: EDID_MODES has 17 unnumbered VESA and Apple timings, EDIDVIDEOMODES has
 * CEA-861 codes 1 to 107, and EDIDV1VideoModes4K has four 4K timings numbered 1 to 4. Callers
 * match a parsed code or timing against these arrays. Readonly fixes only each array reference, so
 * the element values are shared by every caller and can be written by any of them.
 */
namespace ML.CommonLibrary.Model.Display
{
    /// <summary>
    /// In EDIDVIDEOMODES, entry i has indexTable i + 1 for all 107 entries with no gaps, so a code
    /// can be read as EDIDVIDEOMODES[vic - 1]. For example, code 16 gives index 15, which is
    /// 1920x1080 at 60 with PAR_16_9. Codes 0 or above 107 must be rejected first, or the access
    /// throws IndexOutOfRangeException, and inserting or reordering entries breaks this direct
    /// lookup. A search by fields instead returns the first match, and codes 20 and 39 have
    /// identical aspect, repetition and timing, so such a search returns 20.
    /// </summary>
    public class DisplayEDIDConstants
    {
        /// <summary>
        /// One timing, stored as a value type. It has no == operator, so a match needs Equals,
        /// which compares all four fields, or field-by-field checks. The constructor takes width
        /// before height even though Height is declared first: new EDID_MODE(720,400,70,0) sets
        /// Width 720 and Height 400.
        /// </summary>
        public struct EDID_MODE
        {
            /// <summary>
            /// Short fields hold values up to 32767; the largest table values, width 4096 and
            /// refresh 240, fit easily.
            /// </summary>
            public short Height;
            public short Width;
            /// <summary>
            /// Stored in whole hertz, so no table entry can carry a fractional rate.
            /// </summary>
            public short RefreshRate; // vfreq is refresh rate and Hfrequency is the PixelClock
            /// <summary>
            /// Part of a timing's identity: codes 20 and 31 are both 1920x1080 at 50 and differ
            /// only here, 1 against 0.
            /// </summary>
            public int InterlacedFlag; // 0 indicates progressive, 1 indicates interlace
            public EDID_MODE(short width, short height, short refreshRate, int interlaced)
            {
                Height = height;
                Width = width;
                RefreshRate = refreshRate;
                InterlacedFlag = interlaced;
            }
        }
        /// <summary>
        /// Ties a timing to its code number and tags. A timing alone does not pick out one code:
        /// codes 2 and 3 share 720x480 at 60, and codes 93 and 103 share 3840x2160 at 24. Each pair
        /// differs only in aspectRatio, so a reverse lookup must compare aspectRatio too, or it
        /// returns the lower code.
        /// </summary>
        public struct EDIDVIDEOMODE
        {
            /// <summary>
            /// The code number is local to its array: 1 is 640x480 at 60 in EDIDVIDEOMODES but
            /// 3840x2160 at 30 in EDIDV1VideoModes4K. Matching the four 4K entries to
            /// EDIDVIDEOMODES by TimingInfo alone, taking the first hit, gives 1 to 95, 2 to 94, 3
            /// to 93 and 4 to 98. Adding aspectRatio to the match leaves 4 unmatched, since code 98
            /// has PAR_256_135 while the 4K entry has PAR_16_9.
            /// </summary>
            public short indexTable;
            /// <summary>
            /// Holds one of the PAR_ constants; every table entry uses PAR_4_3, PAR_16_9, PAR_64_27
            /// or PAR_256_135.
            /// </summary>
            public uint aspectRatio;
            /// <summary>
            /// Holds one of the PR_ constants. These are tags, not ordered amounts: PR_1X_2X is 12
            /// but PR_1X_TO_10X is 10, so &lt; or &gt; says nothing about range width; compare them
            /// only for equality.
            /// </summary>
            public uint prMask;
            /// <summary>
            /// Widths are stored exactly as listed and are not divided by any repetition factor:
            /// code 6 has 1440 with PR_2X, and code 10 has 2880 with PR_1X_TO_10X.
            /// </summary>
            public EDID_MODE TimingInfo;
            /// <summary>
            /// Arguments follow the field order, unlike the EDID_MODE constructor.
            /// </summary>
            public EDIDVIDEOMODE(short indxTable, uint aspctRatio, uint prMsk, EDID_MODE mode)
            {
                indexTable = indxTable;
                aspectRatio = aspctRatio;
                prMask = prMsk;
                TimingInfo = mode;
            }
        }

        /*
            This table contains equivalent RGB sub-table 
        W3C SPECIFICATION FOR DETAILED MONITOR DESCRIPTOR (IF DESCRIPTOR PRESENTS)
        http://www.microsoft.com/whdc/resources/edid.mspx
        http://www.microsoft.com/whdc/resources/edid.mspx#EDIDC_7
    */

        public const uint PR_1X = 1;
        /// <summary>
        /// Aspect-ratio tags, used only as distinct values to store and compare; no code here does
        /// arithmetic on them.
        /// </summary>
        public const uint PAR_4_3 = 12;
        public const uint PAR_16_9 = 144;
        /// <summary>
        /// PAR_64_27 marks codes 65 to 92 and 103 to 107, and PAR_256_135 marks only codes 98 to
        /// 102.
        /// </summary>
        public const uint PAR_64_27 = 1728;
        public const uint PAR_256_135 = 34560;
        /// <summary>
        /// Every code tagged PR_2X has width 1440, for example codes 6 to 9 and 21 to 24.
        /// </summary>
        public const uint PR_2X = 2;
        /// <summary>
        /// Used by codes 10 to 13 and 25 to 28, all 2880 wide.
        /// </summary>
        public const uint PR_1X_TO_10X = 10;
        /// <summary>
        /// Equals PAR_4_3, so a bare 12 does not show its family; only the field it sits in,
        /// aspectRatio or prMask, does.
        /// </summary>
        public const uint PR_1X_2X = 12; //1 to 2 included
        /// <summary>
        /// Used only by codes 35 to 38, all 2880 wide.
        /// </summary>
        public const uint PR_1X_2X_4X = 8; //1 to 4 included


        /// <summary>
        /// Entries have no number, so each one's position is its meaning. The order follows the
        /// EDID established timings bits: the first byte from bit 7 down, then the second byte,
        /// then bit 7 of the third. So position 0 is 720x400 at 70, and position 16 is 1152x870 at
        /// 75. A parser that walks those bits in that order can index this array with a running
        /// counter from 0 to 16.
        /// </summary>
        public static readonly EDID_MODE[] EDID_MODES =
        {
            new EDID_MODE(720,400,70,0),//VESA MODE
            new EDID_MODE(720,400,88,0),//VESA MODE
            new EDID_MODE(640,480,60,0),//VESA MODE
            new EDID_MODE(640,480,67,0),//Apple Macintosh II
            new EDID_MODE(640,480,72,0),//VESA MODE
            new EDID_MODE(640,480,75,0),//VESA MODE
            new EDID_MODE(800,600,56,0),//VESA MODE
            new EDID_MODE(800,600,60,0),//VESA MODE
            new EDID_MODE(800,600,72,0),//VESA MODE
            new EDID_MODE(800,600,75,0),//VESA MODE
            new EDID_MODE(832,624,75,0),//Apple Macintosh II
            new EDID_MODE(1024,768,87,0),//VESA MODE,interlaced
            new EDID_MODE(1024,768,60,0),//VESA MODE
            new EDID_MODE(1024,768,70,0),//VESA MODE
            new EDID_MODE(1024,768,75,0),//VESA MODE
            new EDID_MODE(1280,1024,75,0),//VESA MODE
            new EDID_MODE(1152,870,75,0),//Apple Macintosh II
        };



        /*
             Video Modes defined in CEA-861-D or earlier (VIC 1-64), with exceptions noted
         */
        public static readonly EDIDVIDEOMODE[] EDIDVIDEOMODES=
        {
            new EDIDVIDEOMODE(1,DisplayEDIDConstants.PAR_4_3,PR_1X,new EDID_MODE(640,480,60,0 )),//#1
            new EDIDVIDEOMODE(2,DisplayEDIDConstants.PAR_4_3,PR_1X,new EDID_MODE(720,480,60,0)),
            new EDIDVIDEOMODE(3,PAR_16_9,PR_1X,new EDID_MODE(720,480,60,0)),
            new EDIDVIDEOMODE(4,PAR_16_9,PR_1X,new EDID_MODE(1280,720,60,0)),
            new EDIDVIDEOMODE(5,PAR_16_9,PR_1X,new EDID_MODE(1920,1080,60,1)),//#5
            new EDIDVIDEOMODE(6,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,480,60,1)),
            new EDIDVIDEOMODE(7,PAR_16_9,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,480,60,1)),
            new EDIDVIDEOMODE(8,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,240,60,0)),
            new EDIDVIDEOMODE(9,PAR_16_9,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,240,60,0)),//#9
            new EDIDVIDEOMODE(10,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_1X_TO_10X,new EDID_MODE(2880,480,60,1)),
            new EDIDVIDEOMODE(11,PAR_16_9,DisplayEDIDConstants.PR_1X_TO_10X,new EDID_MODE(2880,480,60,1)),
            new EDIDVIDEOMODE(12,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_1X_TO_10X,new EDID_MODE(2880,240,60,0)),
            new EDIDVIDEOMODE(13,PAR_16_9,DisplayEDIDConstants.PR_1X_TO_10X,new EDID_MODE(2880,240,60,0)),
            new EDIDVIDEOMODE(14,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_1X_2X,new EDID_MODE(1440,480,60,0)),//#14
            new EDIDVIDEOMODE(15,PAR_16_9,DisplayEDIDConstants.PR_1X_2X,new EDID_MODE(1440,480,60,0)),
            new EDIDVIDEOMODE(16,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(1920,1080,60,0)),
            new EDIDVIDEOMODE(17,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_1X,new EDID_MODE(720,576,50,0)),
            new EDIDVIDEOMODE(18,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(720,576,50,0)),
            new EDIDVIDEOMODE(19,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(1280,720,50,0)),//#19
            new EDIDVIDEOMODE(20,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(1920,1080,50,1)),
            new EDIDVIDEOMODE(21,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,576,50,1)),
            new EDIDVIDEOMODE(22,PAR_16_9,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,576,50,1)),
            new EDIDVIDEOMODE(23,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,288,50,0)),
            new EDIDVIDEOMODE(24,PAR_16_9,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,288,50,0)),//#24
            new EDIDVIDEOMODE(25,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_1X_TO_10X,new EDID_MODE(2880,576,50,1)),
            new EDIDVIDEOMODE(26,PAR_16_9,DisplayEDIDConstants.PR_1X_TO_10X,new EDID_MODE(2880,576,50,1)),
            new EDIDVIDEOMODE(27,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_1X_TO_10X,new EDID_MODE(2880,288,50,0)),
            new EDIDVIDEOMODE(28,PAR_16_9,DisplayEDIDConstants.PR_1X_TO_10X,new EDID_MODE(2880,288,50,0)),
            new EDIDVIDEOMODE(29,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_1X_2X,new EDID_MODE(1440,576,50,0)),//#29
            new EDIDVIDEOMODE(30,PAR_16_9,DisplayEDIDConstants.PR_1X_2X,new EDID_MODE(1440,576,50,0)),
            new EDIDVIDEOMODE(31,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(1920,1080,50,0)),
            new EDIDVIDEOMODE(32,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(1920,1080,24,0)),//#32
            new EDIDVIDEOMODE(33,PAR_16_9,PR_1X,new EDID_MODE(1920,1080,25,0)),
            new EDIDVIDEOMODE(34,PAR_16_9,PR_1X,new EDID_MODE(1920,1080,30,0)),
            new EDIDVIDEOMODE(35,DisplayEDIDConstants.PAR_4_3,PR_1X_2X_4X,new EDID_MODE(2880,480,60,0)),
            new EDIDVIDEOMODE(36,PAR_16_9,PR_1X_2X_4X,new EDID_MODE(2880,480,60,0)),//#36
            new EDIDVIDEOMODE(37,DisplayEDIDConstants.PAR_4_3,PR_1X_2X_4X,new EDID_MODE(2880,576,50,0)),
            new EDIDVIDEOMODE(38,PAR_16_9,PR_1X_2X_4X,new EDID_MODE(2880,576,50,0)),
            new EDIDVIDEOMODE(39,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(1920,1080,50,1)),
            new EDIDVIDEOMODE(40,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(1920,1080,100,1)),
            new EDIDVIDEOMODE(41,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(1280,720,100,0)),//#41
            new EDIDVIDEOMODE(42,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_1X,new EDID_MODE(720,576,100,0)),
            new EDIDVIDEOMODE(43,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(720,576,100,0)),
            new EDIDVIDEOMODE(44,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,576,100,1)),
            new EDIDVIDEOMODE(45,PAR_16_9,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,576,100,1)),
            new EDIDVIDEOMODE(46,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(1920,1080,120,1)),//#46
            new EDIDVIDEOMODE(47,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(1280,720,120,0)),
            new EDIDVIDEOMODE(48,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_1X,new EDID_MODE(720,480,120,0)),
            new EDIDVIDEOMODE(49,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(720,480,120,0)),
            new EDIDVIDEOMODE(50,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,480,120,1)),
            new EDIDVIDEOMODE(51,PAR_16_9,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,480,120,1)),//#51
            new EDIDVIDEOMODE(52,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_1X,new EDID_MODE(720,576,200,0)),
            new EDIDVIDEOMODE(53,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(720,576,200,0)),
            new EDIDVIDEOMODE(54,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,576,200,1)),
            new EDIDVIDEOMODE(55,PAR_16_9,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,576,200,1)),
            new EDIDVIDEOMODE(56,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_1X,new EDID_MODE(720,480,240,0)),//#56
            new EDIDVIDEOMODE(57,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(720,480,240,0)),
            new EDIDVIDEOMODE(58,DisplayEDIDConstants.PAR_4_3,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,480,240,1)),
            new EDIDVIDEOMODE(59,PAR_16_9,DisplayEDIDConstants.PR_2X,new EDID_MODE(1440,480,240,1)),
            new EDIDVIDEOMODE(60,PAR_16_9,DisplayEDIDConstants.PR_1X,new EDID_MODE(1280,720,24,0)),//#60
            new EDIDVIDEOMODE(61,PAR_16_9,PR_1X,new EDID_MODE(1280,720,25,0)),
            new EDIDVIDEOMODE(62,PAR_16_9,PR_1X,new EDID_MODE(1280,720,30,0)),
            new EDIDVIDEOMODE(63,PAR_16_9,PR_1X,new EDID_MODE(1920,1080,120,0)),
            new EDIDVIDEOMODE(64,PAR_16_9,PR_1X,new EDID_MODE(1920,1080,100,0)),

            /*
                Video Modes added in CEA-861-E (VIC 65-127)
            */
            new EDIDVIDEOMODE(65,PAR_64_27,DisplayEDIDConstants.PR_1X,   new EDID_MODE(1280,720,24,0)),//#65
            new EDIDVIDEOMODE(66,DisplayEDIDConstants.PAR_64_27,PR_1X,   new EDID_MODE(1280,720,25,0)),
            new EDIDVIDEOMODE(67,DisplayEDIDConstants.PAR_64_27,PR_1X,   new EDID_MODE(1280,720,30,0)),
            new EDIDVIDEOMODE(68,DisplayEDIDConstants.PAR_64_27,PR_1X,   new EDID_MODE(1280,720,50,0)),
            new EDIDVIDEOMODE(69,DisplayEDIDConstants.PAR_64_27,PR_1X,   new EDID_MODE(1280,720,60,0)),
            new EDIDVIDEOMODE(70,DisplayEDIDConstants.PAR_64_27,DisplayEDIDConstants.PR_1X,   new EDID_MODE(1280,720,100,0)),//#70
            new EDIDVIDEOMODE(71,PAR_64_27,DisplayEDIDConstants.PR_1X,   new EDID_MODE(1280,720,120,0)),
            new EDIDVIDEOMODE(72,PAR_64_27,PR_1X,new EDID_MODE(1920,1080,24,0)),
            new EDIDVIDEOMODE(73,PAR_64_27,DisplayEDIDConstants.PR_1X,   new EDID_MODE(1920,1080,25,0)),
            new EDIDVIDEOMODE(74,PAR_64_27,DisplayEDIDConstants.PR_1X,   new EDID_MODE(1920,1080,30,0)),
            new EDIDVIDEOMODE(75,PAR_64_27,PR_1X,new EDID_MODE(1920,1080,50,0)),//#75
            new EDIDVIDEOMODE(76,PAR_64_27,PR_1X,new EDID_MODE(1920,1080,60,0)),
            new EDIDVIDEOMODE(77,PAR_64_27,PR_1X,new EDID_MODE(1920,1080,100,0)),
            new EDIDVIDEOMODE(78,PAR_64_27,PR_1X,new EDID_MODE(1920,1080,120,0)),
            new EDIDVIDEOMODE(79,PAR_64_27,DisplayEDIDConstants.PR_1X,   new EDID_MODE(1680,720,24,0)),
            new EDIDVIDEOMODE(80,PAR_64_27,PR_1X,new EDID_MODE(1680,720,25,0)),//#80
            new EDIDVIDEOMODE(81,PAR_64_27,PR_1X, new EDID_MODE(1680,720,30,0)),
            new EDIDVIDEOMODE(82,PAR_64_27,PR_1X, new EDID_MODE(1680,720,50,0)),
            new EDIDVIDEOMODE(83,PAR_64_27,PR_1X, new EDID_MODE(1680,720,60,0)),
            new EDIDVIDEOMODE(84,PAR_64_27,PR_1X, new EDID_MODE(1680,720,100,0)),
            new EDIDVIDEOMODE(85,PAR_64_27,PR_1X, new EDID_MODE(1680,720,120,0)),//#85
            new EDIDVIDEOMODE(86,PAR_64_27,PR_1X, new EDID_MODE(2560,1080,24,0)),
            new EDIDVIDEOMODE(87,PAR_64_27,PR_1X, new EDID_MODE(2560,1080,25,0)),
            new EDIDVIDEOMODE(88,PAR_64_27,PR_1X, new EDID_MODE(2560,1080,30,0)),
            new EDIDVIDEOMODE(89,PAR_64_27,PR_1X, new EDID_MODE(2560,1080,50,0)),
            new EDIDVIDEOMODE(90,PAR_64_27,PR_1X, new EDID_MODE(2560,1080,60,0)),//#90
            new EDIDVIDEOMODE(91,PAR_64_27,PR_1X, new EDID_MODE(2560,1080,100,0)),
            new EDIDVIDEOMODE(92,PAR_64_27,PR_1X, new EDID_MODE(2560,1080,120,0)),
            new EDIDVIDEOMODE(93,DisplayEDIDConstants.PAR_16_9,PR_1X, new EDID_MODE(3840,2160,24,0)),
            new EDIDVIDEOMODE(94,DisplayEDIDConstants.PAR_16_9,PR_1X, new EDID_MODE(3840,2160,25,0)),
            new EDIDVIDEOMODE(95,PAR_16_9,PR_1X, new EDID_MODE(3840,2160,30,0)),//#95
            new EDIDVIDEOMODE(96,PAR_16_9,PR_1X, new EDID_MODE(3840,2160,50,0)),
            new EDIDVIDEOMODE(97,PAR_16_9,PR_1X, new EDID_MODE(3840,2160,60,0)),
            new EDIDVIDEOMODE(98,PAR_256_135,PR_1X, new EDID_MODE(4096,2160,24,0)),
            new EDIDVIDEOMODE(99,PAR_256_135,PR_1X, new EDID_MODE(4096,2160,25,0)),
            new EDIDVIDEOMODE(100,PAR_256_135,PR_1X, new EDID_MODE(4096,2160,30,0)),//#100
            new EDIDVIDEOMODE(101,PAR_256_135,PR_1X, new EDID_MODE(4096,2160,50,0)),
            new EDIDVIDEOMODE(102,PAR_256_135,PR_1X, new EDID_MODE(4096,2160,60,0)),
            new EDIDVIDEOMODE(103,DisplayEDIDConstants.PAR_64_27, PR_1X, new EDID_MODE(3840,2160,24,0)),
            new EDIDVIDEOMODE(104,DisplayEDIDConstants.PAR_64_27, PR_1X, new EDID_MODE(3840,2160,25,0)),
            new EDIDVIDEOMODE(105,DisplayEDIDConstants.PAR_64_27, PR_1X, new EDID_MODE(3840,2160,30,0)),//#105
            new EDIDVIDEOMODE(106,DisplayEDIDConstants.PAR_64_27, PR_1X, new EDID_MODE(3840,2160,50,0)),
            new EDIDVIDEOMODE(107,DisplayEDIDConstants.PAR_64_27, PR_1X, new EDID_MODE(3840,2160,60,0))
        };

        /*
            Video Modes added in CEA-861-F: Unity EDIDs do not have any of these VIC
            considering it a backward compatibility EDIDC does not have CEA861F
            so using V1VIC_2_V3VIC table we would not able to find any of the VIC
            and Since reduced blanking is not supported, we ignore the reserved value in this table.
        */

        // Adding support for v1 VID <-> v3 VID  (Refer Appendix-M HDMI2.0 Spec)
        public static readonly EDIDVIDEOMODE[] EDIDV1VideoModes4K =
        {
            new EDIDVIDEOMODE(1,PAR_16_9, PR_1X, new EDID_MODE(3840, 2160, 30,0)),
            new EDIDVIDEOMODE(2,PAR_16_9, PR_1X, new EDID_MODE(3840, 2160, 25,0)),
            new EDIDVIDEOMODE(3,PAR_16_9, PR_1X, new EDID_MODE(3840, 2160, 24,0)),
            new EDIDVIDEOMODE(4,PAR_16_9, PR_1X, new EDID_MODE(4096, 2160, 24,0)),
        };
    }
}
