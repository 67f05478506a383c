/*
 * Reads a display's EDID through a driver escape interface and turns it into a GeneralInformation
 * record with physical size, gamma, power-management flags, serial number, a hex dump and a sorted
 * list of supported modes. GetDisplayInformation is the entry point: it resets the shared static
 * fields, stores block 0 in Data and, when the extension flag is nonzero, block 1 in Data2, then
 * fills fields through ReadByte and ReadBit and builds the mode list through GetBaseModes and
 * GetCEAExtendedModes. All helpers read and write these static fields, so Data and EdidVersion
 * must be set before any helper runs, and overlapping calls are not kept apart. Most parsing
 * methods catch, log and swallow their own exceptions, so a failure in one stage leaves the fields
 * gathered so far in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.Display;
using static ML.CommonLibrary.Model.Bridge.Display.DisplayEDIDPayload;
using OneApp.ZALSAREL.CoreLibrary.Driver;
using Newtonsoft.Json;

namespace MIVOVEX.ML.BackgroundSysTray.Display.EDID
{
    /// <summary>
    /// Holds all parse state in static members, so every getter and helper reflects the most recent
    /// GetDisplayInformation call.
    /// </summary>
    public static class DisplayEDID
    {
        #region Private Variables

        /// <summary>
        /// Set from the two version bytes of block 0 read as one Int16; on a little-endian host,
        /// version 1 revision 4 gives 1 + 4 * 256 = 1025.
        /// </summary>
        public static int VersionEdid = 0;
        #region const
        /// <summary>
        /// The established-timings bitmap spans three bytes and is scanned most significant bit
        /// first.
        /// </summary>
        public const int NUMESTABLISHEDRATES = 3;
        public const int NUMBITSINBYTE = 8;
        public const int NUMSTDRATES = 8;
        public const int MAX_EDID_MODES = 30;
        /// <summary>
        /// Always 1, used throughout as a loop step, a next-byte offset and the adjustment from a
        /// one-based code to a zero-based table index.
        /// </summary>
        public const int UNUSED_CODE = 1;
        /// <summary>
        /// The low six bits of a standard timing's second byte hold refresh minus 60; for example
        /// 0x00 decodes to 60 Hz and 0x0F to 75 Hz.
        /// </summary>
        public const int MASKTODECODESREFRESHRATE = 63;
        public const int REFRESHRATEOFFSET = 60;
        /// <summary>
        /// Shifting the same byte right by 6 leaves the top two bits as an aspect code from 0 to 3.
        /// </summary>
        public const int ASPECTRATIOOFFSET = 6;
        /// <summary>
        /// Standard-timing width is (byte + 31) * 8; the same value 31 is reused as the 0x1F mask
        /// for CEA data-block lengths.
        /// </summary>
        public const int PIXELOFFSET = 31;
        public const int PIXELINCREMENTS = 8;
        public const double ASPECT_RATIO3_4 = 0.75;
        public const double ASPECT_RATIO4_5 = 0.8;
        public const double ASPECT_RATIO9_16 = 0.5625;
        public const double ASPECT_RATIO10_16 = 0.625;
        /// <summary>
        /// Each standard timing occupies two bytes, so the index advances by this much per entry.
        /// </summary>
        public const int NEXTRATEOFFSET = 2;
        /// <summary>
        /// Short video codes are masked with MODEMASK - 1, that is 0x7F, which drops bit 7 before
        /// the table lookup.
        /// </summary>
        public const byte MODEMASK = 128;
        /// <summary>
        /// The value 2 serves three roles: the extension tag accepted as CEA, the base of the
        /// revision test (revision must be at least 3), and the height multiplier for interlaced
        /// detailed timings.
        /// </summary>
        public const int Header_Check = 2;
        /// <summary>
        /// Upper bound for codes looked up in EDIDVIDEOMODES; this value plus 3, that is 110, also
        /// bounds where the last 18-byte detailed timing in block 1 may start.
        /// </summary>
        public const int MAX_EDID_VIDEO_MODES = 107;
        /// <summary>
        /// CEA data blocks begin right after a four-byte extension header.
        /// </summary>
        public const int CEA_EDID_HEADER_SIZE = 4;
        public const byte CEA_DATABLOCK_LENGTH_MASK = 0x1F;
        public const byte CEA_DATABLOCK_TAG_MASK = 0xE0;
        public const byte CEA_VENDOR_DATABLOCK = 0x03;
        public const int CEA_HDMI_IEEE_REG_ID = 0x0C03;
        #endregion
        public static GeneralInformation generalInformation;
        public static Version EdidVersion;

        /// <summary>
        /// The same five-byte pattern that GetSerialNo compares inline at the start of each
        /// descriptor.
        /// </summary>
        private static readonly byte[] MonitorSerialHeader = new byte[] { 0x00, 0x00, 0x00, 0xFF, 0x00 };

        /// <summary>
        /// Block 0 mapped onto the structure; its ExtensionFlag decides whether block 1 is fetched,
        /// parsed and dumped.
        /// </summary>
        public static EDID_VERSION1_STRUCTURE oEDID_VERSION1_STRUCTURE_BLOCK1;
        /// <summary>
        /// Block 1 mapped onto the same base-block layout as block 0.
        /// </summary>
        public static EDID_VERSION1_STRUCTURE oEDID_VERSION1_STRUCTURE_BLOCK2;
        /// <summary>
        /// Block 1 seen as a flat byte array, ucEDID_Extendedblock, which the CEA parsers index
        /// directly by byte offset.
        /// </summary>
        public static EDID_VERSION1_STRUCTURE_BLOCK2 oEDID_VERSION1_BLOCK2;

        /// <summary>
        /// Accumulator that AddSupportedMode fills during one GetDisplayInformation call; it is
        /// recreated at the start of each call and copied out in sorted order at the end.
        /// </summary>
        public static List<SupportedMode> SupportedModes;

        #endregion

        #region Public Methods
        /// <summary>
        /// When the adapter is not flagged as Intel and isNotIntelAdapter is true, the result
        /// carries only DisplayId and IntelAdapter; passing false parses the EDID on any adapter. A
        /// failed block-0 read returns the same partial record, and an exception partway through
        /// returns whatever fields were already set.
        /// </summary>
        public static GeneralInformation GetDisplayInformation(int displayId, bool isNotIntelAdapter = true)
        {

            try
            {

                // Every shared field is reset first so modes and structures from a previously
                // queried display do not leak into this result.
                SupportedModes = new List<SupportedMode>();
                generalInformation = new GeneralInformation();
                oEDID_VERSION1_STRUCTURE_BLOCK1 = new EDID_VERSION1_STRUCTURE();
                oEDID_VERSION1_STRUCTURE_BLOCK2 = new EDID_VERSION1_STRUCTURE();
                oEDID_VERSION1_BLOCK2 = new EDID_VERSION1_STRUCTURE_BLOCK2();
                generalInformation.DisplayId = displayId;

                var adapterInfo = DisplayManager.GetDisplayAdapter(displayId);
                generalInformation.IntelAdapter = adapterInfo.intelAdapter;
                if (!adapterInfo.intelAdapter && isNotIntelAdapter)
                {
                    return generalInformation;
                }
                generalInformation.ConnectorType = adapterInfo.monitorType;
                // One EDID block is 128 bytes; block 0 is read into this buffer and block 1 into
                // its own buffer.
                byte[] edidData = new byte[128];

                var escapeCall = EscapeCall.GetEscapeInterface();

                if (escapeCall != null)
                {
                    var status = escapeCall.GetEDID(displayId, 0, ref edidData);

                    if (status == NativeMethods.NTStatus.Success)
                    {
                        // Data must be assigned before the ReadByte, ReadBit and GetEdidRawData
                        // calls below, because all of them read this property.
                        Data = edidData;
                        oEDID_VERSION1_STRUCTURE_BLOCK1 = DriverInterface<EDID_VERSION1_STRUCTURE>.GetStructure(edidData);
                        VersionEdid = BitConverter.ToInt16(oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_EDIDVersion, 0);
                        byte[] extendedBlockData = new byte[128];
                        // A nonzero extension count triggers exactly one more read, of block 1; if
                        // that read fails, the block-1 structures stay as freshly constructed
                        // above.
                        if (oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_ExtensionFlag != 0)
                        {
                            status = escapeCall.GetEDID(displayId, 1, ref extendedBlockData);
                            if (status == NativeMethods.NTStatus.Success)
                            {
                                Data2 = extendedBlockData;
                                oEDID_VERSION1_STRUCTURE_BLOCK2 = DriverInterface<EDID_VERSION1_STRUCTURE>.GetStructure(extendedBlockData);
                                oEDID_VERSION1_BLOCK2 = DriverInterface<EDID_VERSION1_STRUCTURE_BLOCK2>.GetStructure(extendedBlockData);
                            }
                        }
                        generalInformation.FullEDID = GetEdidRawData();

                        // The serial number comes from the first descriptor in block 0 that
                        // carries the serial tag.
                        generalInformation.SerialNo = GetSerialNo(oEDID_VERSION1_STRUCTURE_BLOCK1);

                        // Bit 7 of byte 20, the video input definition, selects the type: clear
                        // gives DisplayType_AnalogSync and set gives DisplayType_DPortSync.
                        generalInformation.DisplayType = !ReadBit(20, 7) ? DisplayType.DisplayType_AnalogSync : DisplayType.DisplayType_DPortSync;

                        generalInformation.DDC2Protocol = true;
                        byte featureByte = ReadByte(24);
                        byte[] chromacitiesCoordinates = ReadBytes(72, 17);
                        // Byte 23 stores gamma times 100 minus 100; for example, a stored 120
                        // gives (120 + 100) / 100 = 2.2.
                        generalInformation.Gamma = (Convert.ToInt32(ReadByte(23)) + 100) / 100.0;
                        ulong cieDEFXYsupportedBySink = ReadInt(20, 0, 4);
                        // Bytes 21 and 22 give the screen size in centimetres, converted to inches
                        // and rounded to two places; for example, 53 cm gives 20.87.
                        generalInformation.HorizontalSize = Math.Round(ReadByte(21) * 0.393701, 2);
                        generalInformation.VerticalSize = Math.Round(ReadByte(22) * 0.393701, 2);

                        // Bits 7, 6 and 5 of feature byte 24 flag standby, suspend and active-off
                        // support in that order.
                        generalInformation.DPMSStandby_Supported = ReadBit(24, 7);
                        generalInformation.DPMSSuspend_Supported = ReadBit(24, 6);
                        generalInformation.DPMSActiveOff_Supported = ReadBit(24, 5);
                        generalInformation.DisplayName = adapterInfo.moitorName;

                        ConnectorFeatures connectorFeatures = new ConnectorFeatures();
                        // The adaptive-sync range comes from a connector query rather than from
                        // the EDID bytes, and the minimum and maximum are copied only when
                        // Supported is true.
                        DisplayConnector.GetAdaptiveSyncInfo(displayId, ref connectorFeatures.adaptiveSync);

                        generalInformation.AdaptiveSyncInfo = new AdaptiveSyncInfo();
                        generalInformation.AdaptiveSyncInfo.Supported = connectorFeatures.adaptiveSync.Supported;
                        if (generalInformation.AdaptiveSyncInfo.Supported)
                        {
                            generalInformation.AdaptiveSyncInfo.MaxRefreshRate = (int)connectorFeatures.adaptiveSync.MaxRefreshRate;
                            generalInformation.AdaptiveSyncInfo.MinRefreshRate = (int)connectorFeatures.adaptiveSync.MinRefreshRate;
                        }
                        // Bytes 18 and 19 hold the version and revision; this must happen before
                        // the mode parsers, which do nothing unless Major is 1.
                        EdidVersion = new Version(ReadByte(18), ReadByte(19));
                        GetBaseModes();
                        // CEA modes are gathered only when block 0 announces an extension block.
                        if (oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_ExtensionFlag != 0)
                        {
                            GetCEAExtendedModes();
                        }

                        generalInformation.SupportedModes = new List<SupportedMode>();
                        // Sorted by width, then height, then refresh; for example 1280x720@60
                        // comes before 1280x1024@60, which comes before 1920x1080@50.
                        generalInformation.SupportedModes = SupportedModes.OrderBy(order => order.Width).ThenBy(order => order.Height).ThenBy(order => order.RefreshRate).ToList();

                        DriverInterface.EscapeCall ecall = DriverInterface.EscapeCall.GetEscapeInterface();
                        // HDCP data arrives from the driver as JSON, and HDCPEnabled is set only
                        // when the decoded Success flag is true.
                        string jsonString = ecall.GetDisplayHDCPInfo((uint)displayId);
                        var temp = JsonConvert.DeserializeObject<HDCPData>(jsonString);
                        if (temp.Success)
                        {
                            generalInformation.HDCPEnabled = temp.HDCPConstants;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetDisplayInformation. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error, null);
            }
            return generalInformation;
        }
        /// <summary>
        /// Reads one EDID block for a display addressed by its UID string. ntStatus starts as
        /// Success, so it reflects a driver result only when IsDisplayIDValid returns an ID other
        /// than -1; otherwise edid comes back untouched.
        /// </summary>
        public static NativeMethods.NTStatus GetEDID(string displayUID, uint blockNum, ref byte[] edid)
        {
            NativeMethods.NTStatus ntStatus = NativeMethods.NTStatus.Success;
            try
            {
                EscapeCall escapeCall = EscapeCall.GetEscapeInterface();
                int disaplyId = DisplayManager.IsDisplayIDValid(displayUID);
                if (disaplyId != -1)
                {
                    ntStatus = escapeCall.GetEDID(disaplyId, blockNum, ref edid);
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetEDID. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error, null);
            }
            return ntStatus;
        }

        #region public Utitlity function

        /// <summary>
        /// Reads only from block 0 (Data); offsets are absolute EDID byte positions and must be
        /// below Data's length.
        /// </summary>
        public static byte ReadByte(int bytesOffset)
        {
            return Data[bytesOffset];
        }

        /// <summary>
        /// Extracts bitCounts bits starting bitsOffset bits into byte bytesOffset, treating the
        /// bytes as little-endian. It copies ceil(bitCounts / 8) bytes, assembles them into a
        /// ulong, shifts right by bitsOffset and clears everything above the field. For example,
        /// ReadInt(24, 5, 1) on the byte 0xE0 reads one byte, computes 0xE0 &gt;&gt; 5 = 7 and
        /// keeps the low bit, giving 1.
        /// </summary>
        public static ulong ReadInt(int bytesOffset, int bitsOffset, int bitCounts)
        {
            // Bit offsets of 8 or more are folded into the byte offset; for example (20, 11)
            // becomes (21, 3).
            if (bitsOffset >= 8)
            {
                bytesOffset += bitsOffset / 8;
                bitsOffset %= 8;
            }
            byte[] value = ReadBytes(bytesOffset, (int)Math.Ceiling((double)bitCounts / (double)8));
            // Padding the copy with zero bytes up to eight lets the ulong assembly below index
            // value[0] through value[7] without reading past the array.
            Array.Resize<byte>(ref value, 8);

            uint low = (uint)(value[0] | (value[1] << 8) | (value[2] << 16) | (value[3] << 24));
            uint high = (uint)(value[4] | (value[5] << 8) | (value[6] << 16) | (value[7] << 24));

            ulong ret = ((ulong)high << 32) | (ulong)low;

            if (bitsOffset > 0)
                ret = ret >> bitsOffset;

            // Shifting left by 64 - bitCounts and back again drops all bits above the field, so
            // bitCounts must be between 1 and 64.
            bitCounts = 64 - bitCounts;
            ret = (ret << bitCounts) >> bitCounts;

            return ret;

        }

        /// <summary>
        /// Block 0 bytes exactly as the driver returned them; assigned by GetDisplayInformation and
        /// read by ReadByte, ReadBytes, ReadInt and GetEdidRawData.
        /// </summary>
        public static byte[] Data { get; set; }
        /// <summary>
        /// Block 1 bytes, assigned only when the block-1 read succeeds; GetEdidRawData is its only
        /// reader.
        /// </summary>
        public static byte[] Data2 { get; set; }

        /// <summary>
        /// Array.Copy throws when bytesOffset + bytesCount exceeds Data's length.
        /// </summary>
        public static byte[] ReadBytes(int bytesOffset, int bytesCount)
        {
            byte[] result = new byte[bytesCount];

            Array.Copy(Data, bytesOffset, result, 0, bytesCount);

            return result;
        }

        /// <summary>
        /// True only when that single bit is set; for example, ReadBit(20, 7) tests the top bit of
        /// byte 20.
        /// </summary>
        public static bool ReadBit(int bytesOffset, int bitsOffset)
        {
            return ReadInt(bytesOffset, bitsOffset, 1) == 1;
        }

        #endregion

        #endregion
        #region private method
        #region Display information

        /// <summary>
        /// Tests offsets 18, 36 and 54 of the detailed-timing area, the starts of the second, third
        /// and fourth 18-byte descriptors, for the bytes 00 00 00 FF 00, and returns the 13 text
        /// bytes that follow the first match. If no descriptor matches, the result is an empty
        /// string.
        /// </summary>
        private static string GetSerialNo(EDID_VERSION1_STRUCTURE edidInfo)
        {
            StringBuilder strMonitorSNo = new StringBuilder();
            if (((edidInfo.ucEDID_DetailedRates[18] == 0x00) &&
                  (edidInfo.ucEDID_DetailedRates[19] == 0x00) &&
                  (edidInfo.ucEDID_DetailedRates[20] == 0x00) &&
                  (edidInfo.ucEDID_DetailedRates[21] == 0xFF) &&
                  (edidInfo.ucEDID_DetailedRates[22] == 0x00)))
            {
                for (int i = 23; i < 36; i++)
                {
                    char c = Convert.ToChar(edidInfo.ucEDID_DetailedRates[i]);
                    // Line feeds and byte values of 128 or above are dropped; padding spaces and
                    // all other ASCII characters are kept.
                    if (c != '\n' && c < 128)
                    {
                        strMonitorSNo.Append(c);
                    }
                }
            }
            else if (((edidInfo.ucEDID_DetailedRates[36] == 0x00) &&
                       (edidInfo.ucEDID_DetailedRates[37] == 0x00) &&
                       (edidInfo.ucEDID_DetailedRates[38] == 0x00) &&
                       (edidInfo.ucEDID_DetailedRates[39] == 0xFF) &&
                       (edidInfo.ucEDID_DetailedRates[40] == 0x00)))
            {
                for (int i = 41; i < 54; i++)
                {
                    char c = Convert.ToChar(edidInfo.ucEDID_DetailedRates[i]);
                    if (c != '\n' && c < 128)
                    {
                        strMonitorSNo.Append(c);
                    }
                }
            }
            else if ((edidInfo.ucEDID_DetailedRates[54] == 0x00) &&
                       (edidInfo.ucEDID_DetailedRates[55] == 0x00) &&
                       (edidInfo.ucEDID_DetailedRates[56] == 0x00) &&
                       (edidInfo.ucEDID_DetailedRates[57] == 0xFF) &&
                       (edidInfo.ucEDID_DetailedRates[58] == 0x00))
            {
                for (int i = 59; i < 72; i++)
                {
                    char c = Convert.ToChar(edidInfo.ucEDID_DetailedRates[i]);
                    if (c != '\n' && c < 128)
                    {
                        strMonitorSNo.Append(c);
                    }
                }
            }

            return strMonitorSNo.ToString();
        }

        /// <summary>
        /// Rejects a mode with a zero width, height or refresh, a mode whose scan order is
        /// UNSPECIFIED, and a mode whose width, height, refresh and scan order all match an
        /// existing entry, so a timing listed in several EDID sections appears only once.
        /// </summary>
        private static void AddSupportedMode(SupportedMode mode)
        {
            var isValidRR = mode.Height != 0 && mode.Width != 0 && mode.RefreshRate != 0;

            var isExists = SupportedModes.Exists(x => ((x.Height == mode.Height) && (x.Width == mode.Width) && (x.RefreshRate == mode.RefreshRate) && (x.bInterlaced == mode.bInterlaced)));
            if (!isExists && isValidRR && mode.bInterlaced != SCAN_LINE_ORDER.UNSPECIFIED)
            {
                SupportedModes.Add(mode);
            }

        }

        /// <summary>
        /// Collects modes from block 0 in three passes: established-timing bits mapped through
        /// EDID_MODES, standard timings decoded arithmetically, and detailed timing descriptors
        /// decoded by GetModeFromDTDMode. Nothing is added unless EdidVersion.Major is 1.
        /// </summary>
        private static void GetBaseModes()
        {
            try
            {
                int timingIndex = 0;
                if (EdidVersion.Major == 1)
                {
                    DisplayEDIDConstants.EDID_MODE mode = new DisplayEDIDConstants.EDID_MODE();
                    int i = 0;
                    int j = 0;
                    int availabelModes = 0;

                    // Bits are walked from bit 7 down, so bit 7 of the first byte maps to
                    // EDID_MODES[0] and bit 0 of the second byte maps to EDID_MODES[15].
                    for (i = 0; i < NUMESTABLISHEDRATES; i = i + UNUSED_CODE)
                    {
                        byte aByte = 0x80;
                        int STD_FREQ_SHIFT = 0;

                        STD_FREQ_SHIFT = i * NUMBITSINBYTE;

                        for (j = 0; j < NUMBITSINBYTE; j = j + UNUSED_CODE)
                        {
                            if ((oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_EstablishedRates[i] & aByte) != 0)
                            {
                                // Indices reach at most 16 here, which stays below MAX_EDID_MODES.
                                if (j + STD_FREQ_SHIFT < MAX_EDID_MODES)
                                {
                                    mode = DisplayEDIDConstants.EDID_MODES[j + STD_FREQ_SHIFT];
                                }
                                SupportedMode supportMode = new SupportedMode()
                                {
                                    Height = mode.Height,
                                    Width = mode.Width,
                                    RefreshRate = mode.RefreshRate
                                };
                                if (mode.InterlacedFlag == 1)
                                {
                                    supportMode.bInterlaced = SCAN_LINE_ORDER.INTERLACED;
                                }
                                else
                                {
                                    supportMode.bInterlaced = SCAN_LINE_ORDER.PROGRESSIVE;
                                }
                                AddSupportedMode(supportMode);
                                availabelModes = availabelModes + UNUSED_CODE;
                            }

                            aByte = (byte)(aByte >> UNUSED_CODE);
                            // In the third byte, j is forced to 8 after the first bit, so only
                            // that byte's top bit (index 16) is examined.
                            if (i == NUMESTABLISHEDRATES - 1)
                            {
                                j = NUMBITSINBYTE;
                            }
                        }
                    }
                    //
                    // Setting up indices to Target Timing
                    //
                    timingIndex = 0;
                    i = 0;
                    // The same i drives both the eight two-byte standard timings and the detailed
                    // descriptors at i * MODE_LENGTH, so one loop handles both kinds.
                    for (i = 0; i < NUMSTDRATES; i = i + UNUSED_CODE)
                    {
                        // A first byte of 0x01 marks an unused standard-timing entry, and that
                        // entry is skipped.
                        if (oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_StandardRates[timingIndex] != 0x01)
                        {
                            // For example, the pair 0x81, 0x00 gives a width of (129 + 31) * 8 =
                            // 1280, aspect code 0 and a refresh of 0 + 60 = 60.
                            mode.RefreshRate = (short)((oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_StandardRates[timingIndex + UNUSED_CODE] & MASKTODECODESREFRESHRATE) + REFRESHRATEOFFSET);

                            int aRatio = (oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_StandardRates[timingIndex + UNUSED_CODE] >> ASPECTRATIOOFFSET);
                            mode.Width = (short)((oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_StandardRates[timingIndex] + PIXELOFFSET) * PIXELINCREMENTS);

                            switch (aRatio)
                            {
                                case 0:
                                    {
                                        // Before revision 3, code 0 sets the height equal to the
                                        // width; from revision 3 on it scales by 10/16, so a width
                                        // of 1280 gives 1280 or 800.
                                        if (oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_EDIDVersion[1] < 3)
                                        {
                                            mode.Height = mode.Width;
                                        }
                                        else
                                        {
                                            mode.Height = (short)(mode.Width * ASPECT_RATIO10_16);
                                        }
                                        break;
                                    }
                                // Codes 1, 2 and 3 scale the width by 3/4, 4/5 and 9/16; for
                                // example, 1920 with code 3 gives a height of 1080.
                                case 1:
                                    {
                                        mode.Height = (short)(mode.Width * ASPECT_RATIO3_4);
                                        break;
                                    }
                                case 2:
                                    {
                                        mode.Height = (short)(mode.Width * ASPECT_RATIO4_5);
                                        break;
                                    }
                                case 3:
                                    {
                                        mode.Height = (short)(mode.Width * ASPECT_RATIO9_16);
                                        break;
                                    }
                                default: break;
                            }
                            if ((mode.Width != 0) && (mode.Height != 0) && (mode.RefreshRate != 0))
                            {
                                SupportedMode supportMode = new SupportedMode()
                                {
                                    Height = mode.Height,
                                    Width = mode.Width,
                                    RefreshRate = mode.RefreshRate
                                };
                                if (mode.InterlacedFlag == 1)
                                {
                                    supportMode.bInterlaced = SCAN_LINE_ORDER.INTERLACED;
                                }
                                else
                                {
                                    supportMode.bInterlaced = SCAN_LINE_ORDER.PROGRESSIVE;
                                }
                                AddSupportedMode(supportMode);


                                availabelModes = availabelModes + UNUSED_CODE;
                            }
                            timingIndex = timingIndex + NEXTRATEOFFSET;
                        }

                        var count2 = oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_DetailedRates.Length;
                        var byte2 = 1;
                        // count2 / byte2 is simply the length of the descriptor area, and a
                        // descriptor is parsed only if its start offset i * MODE_LENGTH falls
                        // inside it.
                        if ((count2 / byte2) > (i * (MonitorDetail.MODE_LENGTH)))
                        {

                            // A descriptor whose first two bytes, the pixel clock, are both zero
                            // is a display descriptor such as the serial string rather than a
                            // timing, so it is skipped.
                            if ((oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_DetailedRates[i * MonitorDetail.MODE_LENGTH] != 0x00) || (oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_DetailedRates[i * MonitorDetail.MODE_LENGTH + UNUSED_CODE] != 0x00))
                            {
                                DisplayEDIDConstants.EDID_MODE ourMode = new DisplayEDIDConstants.EDID_MODE();

                                byte[] detailedModebytes = new byte[18];
                                for (int k = 0; k < MonitorDetail.MODE_LENGTH; k = k + UNUSED_CODE)
                                {
                                    detailedModebytes[k] = oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_DetailedRates[i * MonitorDetail.MODE_LENGTH + k];
                                }
                                byte[] resBytes = new byte[2];
                                resBytes[0] = oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_DetailedRates[i];
                                resBytes[1] = oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_DetailedRates[i + UNUSED_CODE];
                                // The 18 bytes are mapped onto DTDMODE_STRUCTURE before they are
                                // decoded.
                                DTDMODE_STRUCTURE dtdMode = DriverInterface<DTDMODE_STRUCTURE>.GetStructure(detailedModebytes);

                                ourMode = GetModeFromDTDMode(dtdMode);
                                // A timing with real dimensions but a refresh of zero or less
                                // falls back to 60 Hz.
                                if (ourMode.Height != 0 && ourMode.Width != 0 && ourMode.RefreshRate <= 0)
                                {
                                    ourMode.RefreshRate = REFRESHRATEOFFSET;
                                }
                                SupportedMode supportMode = new SupportedMode()
                                {
                                    Height = ourMode.Height,
                                    Width = ourMode.Width,
                                    RefreshRate = ourMode.RefreshRate
                                };
                                if (ourMode.InterlacedFlag == 1)
                                {
                                    supportMode.bInterlaced = SCAN_LINE_ORDER.INTERLACED;
                                }
                                else
                                {
                                    supportMode.bInterlaced = SCAN_LINE_ORDER.PROGRESSIVE;
                                }
                                AddSupportedMode(supportMode);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetBaseModes. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error, null);
            }
        }
        /// <summary>
        /// Parses block 1 only when it carries tag 2. For revision 3 or later it walks the data
        /// blocks between offset 4 and the offset stored in byte 2, sending each video data block
        /// to GetModeFromShortVideoDescriptor, and then it decodes 18-byte detailed timings from
        /// that offset onward. It ends by calling GetCEAExtendedModes4K2K, which runs even when
        /// Major is not 1.
        /// </summary>
        private static void GetCEAExtendedModes()
        {
            try
            {
                int start = 0;
                if (EdidVersion.Major == 1)
                {
                    if (oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[0] == Header_Check)
                    {
                        // Byte 2 gives the offset where detailed timings start and therefore where
                        // data blocks end; for example, 0x1C means the data blocks occupy bytes 4
                        // to 27.
                        start = oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[2];

                        if (oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[1] >= Header_Check + 1)
                        {
                            int i;
                            for (i = CEA_EDID_HEADER_SIZE; i < start; i++)
                            {
                                // Tag bits 7 to 5 equal to 0x40 mean tag code 2, a video data
                                // block; the block length is in the low five bits.
                                if ((oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[i] & CEA_DATABLOCK_TAG_MASK) == 0x40)
                                {
                                    int length = (byte)(oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[i] & PIXELOFFSET);
                                    GetModeFromShortVideoDescriptor(i, length);
                                    // Adding length and then the loop's i++ moves i to the next
                                    // block header; for example, header 0x43 at offset 4 covers
                                    // bytes 5 to 7, and the next header is at 8.
                                    i = i + length;
                                }
                                else
                                {
                                    i = i + (byte)(oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[i] & PIXELOFFSET);
                                }
                            }
                        }
                        // Descriptors are decoded while start is below 110, so the last one read
                        // can end at byte 126; slots filled with zeros decode to a zero width, and
                        // AddSupportedMode drops them.
                        while (start < MAX_EDID_VIDEO_MODES + 3)
                        {
                            DisplayEDIDConstants.EDID_MODE mode = new DisplayEDIDConstants.EDID_MODE();

                            byte[] detailedModebytes = new byte[18];
                            int i;
                            for (i = 0; i < MonitorDetail.MODE_LENGTH; i++)
                            {
                                detailedModebytes[i] = oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[start + i];
                            }
                            DTDMODE_STRUCTURE dtdMode = DriverInterface<DTDMODE_STRUCTURE>.GetStructure(detailedModebytes);
                            mode = GetModeFromDTDMode(dtdMode);
                            // A zero refresh with a nonzero size becomes 60 Hz, as in the block-0
                            // path.
                            if (mode.Height != 0 && mode.Width != 0 && mode.RefreshRate == 0)
                            {
                                mode.RefreshRate = REFRESHRATEOFFSET;
                            }

                            SupportedMode supportMode = new SupportedMode()
                            {
                                Height = mode.Height,
                                Width = mode.Width,
                                RefreshRate = mode.RefreshRate,
                                bInterlaced = mode.InterlacedFlag == 1 ? SCAN_LINE_ORDER.INTERLACED : SCAN_LINE_ORDER.PROGRESSIVE
                            };

                            AddSupportedMode(supportMode);


                            start = start + MonitorDetail.MODE_LENGTH;
                        }
                    }
                }
                GetCEAExtendedModes4K2K();
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetCEAExtendedModes. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error, null);
            }
        }
        /// <summary>
        /// Each 12-bit active or blanking count combines a low byte with one nibble of a shared
        /// high byte, the totals add blanking to active, and refresh is the pixel clock (in 10 kHz
        /// units) divided by the total pixels per frame. For example, clock 14850 with 1920 + 280
        /// horizontal and 1080 + 45 vertical gives 148,500,000 / (2200 * 1125) = 60 Hz.
        /// </summary>
        private static DisplayEDIDConstants.EDID_MODE GetModeFromDTDMode(DTDMODE_STRUCTURE dtdMode)
        {
            DisplayEDIDConstants.EDID_MODE mode = new DisplayEDIDConstants.EDID_MODE();
            try
            {
                // Active counts use the upper nibble of the high byte and blanking counts the
                // lower nibble; for example, high 0x71 with low bytes 0x80 and 0x18 gives an
                // active count of 0x780 = 1920 and a blanking count of 0x118 = 280.
                int Width = ((dtdMode.ucHAHBL_high >> 4) << 8) | dtdMode.ucHA_low;
                int Height = ((dtdMode.ucVAVBL_high >> 4) << 8) | dtdMode.ucVA_low;
                int HorizontalTotalCount = ((dtdMode.ucHAHBL_high & 0xF) << 8 | dtdMode.ucHBL_low) + Width;
                int VirticalTotalCount = ((dtdMode.ucVAVBL_high & 0xF) << 8 | dtdMode.ucVBL_low) + Height;

                // The division is floating point, so zero totals produce Infinity or NaN instead
                // of an exception; the check below keeps such values out of RefreshRate.
                var refreshRate = (dtdMode.wPixelClock * 10000.00) / (HorizontalTotalCount * VirticalTotalCount);

                mode.Width = (short)Width;
                mode.Height = (short)Height;
                // Bit 7 of the flags byte marks interlacing; an interlaced timing stores the lines
                // of one field, so the height is doubled, turning 540 into 1080.
                mode.InterlacedFlag = (dtdMode.ucFlags & 0x80) >> 7;
                if (mode.InterlacedFlag == 1)
                {
                    mode.Height = (short)(mode.Height * Header_Check);
                }
                if (HorizontalTotalCount != 0 && VirticalTotalCount != 0 && refreshRate != 0.00)
                {
                    // Fractions above one half round up and all others truncate, so 59.94 gives
                    // 60, 50.3 gives 50 and exactly 59.5 gives 59.
                    if (refreshRate - (short)refreshRate > 0.5)
                    {
                        refreshRate = (short)refreshRate + 1;
                    }
                    mode.RefreshRate = (short)refreshRate;
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetModeFromDTDMode. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error, null);
            }
            return mode;
        }
        /// <summary>
        /// index points at the data-block header, so the pre-increment reads the length bytes after
        /// it, one code per byte. Each code is masked to seven bits, checked against the range 1 to
        /// 107 and looked up zero-based through GetPRMaskModes, and every mode that lookup yields
        /// goes straight to AddSupportedMode.
        /// </summary>
        private static DisplayEDIDConstants.EDID_MODE GetModeFromShortVideoDescriptor(int index, int length)
        {
            DisplayEDIDConstants.EDID_MODE mode = new DisplayEDIDConstants.EDID_MODE();
            try
            {
                while (length-- > 0)
                {
                    index++;
                    short vic = oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[index];
                    // For example, 0x90 masks to 16, which is then looked up at table index 15.
                    vic &= MODEMASK - 1;

                    if (vic > 0 && vic <= MAX_EDID_VIDEO_MODES)
                    {
                        List<DisplayEDIDConstants.EDID_MODE> mode1s = GetPRMaskModes(vic - UNUSED_CODE);
                        foreach (DisplayEDIDConstants.EDID_MODE m in mode1s)
                        {
                            SupportedMode supportMode = new SupportedMode()
                            {
                                Height = m.Height,
                                Width = m.Width,
                                RefreshRate = m.RefreshRate,
                                bInterlaced = m.InterlacedFlag == 1 ? SCAN_LINE_ORDER.INTERLACED : SCAN_LINE_ORDER.PROGRESSIVE
                            };
                            AddSupportedMode(supportMode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetModeFromShortVideoDescriptor. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error, null);
            }
            return mode;
        }
        /// <summary>
        /// Scans block 1's data blocks for a vendor-specific block whose three-byte little-endian
        /// IEEE ID equals CEA_HDMI_IEEE_REG_ID, then reads that block's list of extended video
        /// codes and maps each code through Get_4Kx2KModes. count holds the data-block bytes still
        /// to visit, starting at the byte-2 offset minus the four-byte header.
        /// </summary>
        private static void GetCEAExtendedModes4K2K()
        {
            try
            {
                int count;
                int tempLen;
                int ieee_reg_id = 0;
                long hdmi_4k_vdblock_len = 0;
                long HdmiVdblockOffset = 0;
                byte mode_byte_start = 0;
                EDID_VERSION1_STRUCTURE_BLOCK2 edid_buffer = new EDID_VERSION1_STRUCTURE_BLOCK2();
                edid_buffer = oEDID_VERSION1_BLOCK2;

                // Byte 2 of block 1, the offset at which the data blocks end.
                int extensions = oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[2];
                if (extensions > CEA_EDID_HEADER_SIZE)
                {
                    count = extensions - CEA_EDID_HEADER_SIZE;
                    // Start of CEA-861 Data Blocks
                    int start = 4;

                    while (count > 0)
                    {
                        tempLen = (oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[start] & 0x1F);

                        // Tag bits 7 to 5 are shifted down to a code, where 3 is a vendor-specific
                        // data block.
                        if ((oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[start] & CEA_DATABLOCK_TAG_MASK) >> 5 == CEA_VENDOR_DATABLOCK)
                        {
                            start = start + 1;

                            // The ID bytes follow the header least significant first; for example,
                            // 03 0C 00 gives 0x000C03.
                            ieee_reg_id = (oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[start + 2] << 16);
                            ieee_reg_id |= (oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[start + 1] << 8);
                            ieee_reg_id |= (oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[start]);

                            if (ieee_reg_id == CEA_HDMI_IEEE_REG_ID)
                            {
                                // The block needs at least eight payload bytes so that the flags
                                // octet at payload position 7 exists.
                                bool bDataSizeisWithinRange = (tempLen > 7);

                                //byte index for 1st hdmi vsdb octet refer CEA-861-E spec
                                byte HdmiVSDBoctet = oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[start + 7];
                                // Bit 5 of that octet must be set before the code list is read.
                                // Bits 7 and 6 each insert two bytes ahead of the list, moving the
                                // length byte from payload offset 9 to 11 or 13 and the first code
                                // from 10 to 12 or 14; bit 6 counts only when bit 7 is set.
                                if (bDataSizeisWithinRange && (HdmiVSDBoctet & 0x20) != 0)
                                {
                                    if ((HdmiVSDBoctet & 0x80) != 0)
                                    {
                                        if ((HdmiVSDBoctet & 0x40) != 0)
                                        {
                                            // The length is the top three bits of the byte, so at
                                            // most seven codes follow.
                                            hdmi_4k_vdblock_len = (oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[(start + 13)] & 0xE0) >> 5;
                                            HdmiVdblockOffset = mode_byte_start = 14;
                                        }
                                        else
                                        {
                                            hdmi_4k_vdblock_len = (oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[start + 11] & 0xE0) >> 5;
                                            HdmiVdblockOffset = mode_byte_start = 12;
                                        }
                                    }
                                    else
                                    {
                                        hdmi_4k_vdblock_len = (oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[start + 9] & 0xE0) >> 5;
                                        HdmiVdblockOffset = mode_byte_start = 10;
                                    }
                                    for (int i = 0; i < hdmi_4k_vdblock_len; i++)
                                    {
                                        // Each code byte is looked up, and a result with zero
                                        // width means no table entry matched, so it is skipped.
                                        DisplayEDIDConstants.EDIDVIDEOMODE EDIDSupported4Kx2kMode = Get_4Kx2KModes((byte)oEDID_VERSION1_BLOCK2.ucEDID_Extendedblock[start + mode_byte_start + i]);
                                        if (EDIDSupported4Kx2kMode.TimingInfo.Width > 0)
                                        {
                                            DisplayEDIDConstants.EDID_MODE mode = new DisplayEDIDConstants.EDID_MODE()
                                            {
                                                Width = (short)EDIDSupported4Kx2kMode.TimingInfo.Width,
                                                Height = (short)EDIDSupported4Kx2kMode.TimingInfo.Height,
                                                RefreshRate = (short)EDIDSupported4Kx2kMode.TimingInfo.RefreshRate,
                                                InterlacedFlag = EDIDSupported4Kx2kMode.TimingInfo.InterlacedFlag
                                            };
                                            SupportedMode supportMode = new SupportedMode()
                                            {
                                                Height = mode.Height,
                                                Width = mode.Width,
                                                RefreshRate = mode.RefreshRate,
                                                bInterlaced = EDIDSupported4Kx2kMode.TimingInfo.InterlacedFlag == 1 ? SCAN_LINE_ORDER.INTERLACED : SCAN_LINE_ORDER.PROGRESSIVE
                                            };
                                            AddSupportedMode(supportMode);

                                        }

                                    }
                                }

                            }
                        }
                        // count falls by the whole block size, the header plus tempLen, and the
                        // loop ends once count reaches zero or below.
                        count = count - (tempLen + 1);
                        start = start + (tempLen + 1);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetCEAExtendedModes4K2K. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error, null);
            }
        }
        /// <summary>
        /// Linearly searches the first four EDIDV1VideoModes4K entries for an indexTable equal to
        /// the code. Without a match TimingInfo stays as constructed, and the caller filters such
        /// results by requiring a width above zero.
        /// </summary>
        private static DisplayEDIDConstants.EDIDVIDEOMODE Get_4Kx2KModes(long ulVICIndex)
        {
            DisplayEDIDConstants.EDIDVIDEOMODE EDIDSupported4Kx2KMode = new DisplayEDIDConstants.EDIDVIDEOMODE();
            try
            {
                for (int i = 0; i < 4; i++)
                {
                    if (DisplayEDIDConstants.EDIDV1VideoModes4K[i].indexTable == ulVICIndex)
                    {
                        EDIDSupported4Kx2KMode.TimingInfo = DisplayEDIDConstants.EDIDV1VideoModes4K[i].TimingInfo;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("Get_4Kx2KModes. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error, null);
            }
            return EDIDSupported4Kx2KMode;
        }

        /// <summary>
        /// Expands one EDIDVIDEOMODES entry, indexed zero-based, into one to three modes according
        /// to its prMask: 0xC adds full and half width, 0x8 adds full, half and quarter width, 0x2
        /// adds half width only, and 0x1, 0xA or any other value adds the table mode unchanged. For
        /// example, a width of 2880 with mask 0x8 yields 2880, 1440 and 720. Height, refresh and
        /// interlace always come from the table.
        /// </summary>
        private static List<DisplayEDIDConstants.EDID_MODE> GetPRMaskModes(int mode)
        {
            List<DisplayEDIDConstants.EDID_MODE> modes = new List<DisplayEDIDConstants.EDID_MODE>();
            try
            {
                // An out-of-range index throws here, and the exception is logged and an empty list
                // is returned.
                uint tempPRMask = DisplayEDIDConstants.EDIDVIDEOMODES[mode].prMask;

                switch (tempPRMask)
                {
                    case 0x1:
                        DisplayEDIDConstants.EDID_MODE mode1 = new DisplayEDIDConstants.EDID_MODE()
                        {
                            Height = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Height,
                            Width = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Width,
                            RefreshRate = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.RefreshRate,
                            InterlacedFlag = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.InterlacedFlag
                        };
                        modes.Add(mode1);
                        break;
                    case 0xC:
                        DisplayEDIDConstants.EDID_MODE mode2 = new DisplayEDIDConstants.EDID_MODE()
                        {
                            Height = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Height,
                            Width = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Width,
                            RefreshRate = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.RefreshRate,
                            InterlacedFlag = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.InterlacedFlag
                        };

                        modes.Add(mode2);

                        DisplayEDIDConstants.EDID_MODE mode3 = new DisplayEDIDConstants.EDID_MODE()
                        {
                            Height = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Height,
                            Width = (short)(DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Width / 2),
                            RefreshRate = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.RefreshRate,
                            InterlacedFlag = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.InterlacedFlag
                        };
                        modes.Add(mode3);
                        break;
                    case 0x8:
                        DisplayEDIDConstants.EDID_MODE mode4 = new DisplayEDIDConstants.EDID_MODE()
                        {
                            Height = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Height,
                            Width = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Width,
                            RefreshRate = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.RefreshRate,
                            InterlacedFlag = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.InterlacedFlag
                        };
                        modes.Add(mode4);

                        DisplayEDIDConstants.EDID_MODE mode5 = new DisplayEDIDConstants.EDID_MODE()
                        {
                            Height = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Height,
                            Width = (short)(DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Width / 2),
                            RefreshRate = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.RefreshRate,
                            InterlacedFlag = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.InterlacedFlag
                        };
                        modes.Add(mode5);

                        DisplayEDIDConstants.EDID_MODE mode6 = new DisplayEDIDConstants.EDID_MODE()
                        {
                            Height = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Height,
                            Width = (short)(DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Width / 4),
                            RefreshRate = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.RefreshRate,
                            InterlacedFlag = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.InterlacedFlag
                        };
                        modes.Add(mode6);
                        break;
                    case 0xA:
                        DisplayEDIDConstants.EDID_MODE mode7 = new DisplayEDIDConstants.EDID_MODE()
                        {
                            Height = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Height,
                            Width = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Width,
                            RefreshRate = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.RefreshRate,
                            InterlacedFlag = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.InterlacedFlag
                        };
                        modes.Add(mode7);
                        break;
                    case 0x2:
                        DisplayEDIDConstants.EDID_MODE mode8 = new DisplayEDIDConstants.EDID_MODE()
                        {
                            Height = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Height,
                            Width = (short)(DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Width / 2),
                            RefreshRate = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.RefreshRate,
                            InterlacedFlag = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.InterlacedFlag
                        };
                        modes.Add(mode8);
                        break;
                    default:
                        DisplayEDIDConstants.EDID_MODE mode9 = new DisplayEDIDConstants.EDID_MODE()
                        {
                            Height = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Height,
                            Width = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.Width,
                            RefreshRate = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.RefreshRate,
                            InterlacedFlag = DisplayEDIDConstants.EDIDVIDEOMODES[mode].TimingInfo.InterlacedFlag
                        };
                        modes.Add(mode9);
                        break;

                }

            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetPRMaskModes. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error, null);
            }
            return modes;
        }
        #endregion Display information
        /// <summary>
        /// Formats block 0 as eight lines of sixteen uppercase two-digit hex bytes, each byte
        /// followed by a space. When the extension flag is nonzero, it adds a blank line and then
        /// Data2 in the same layout.
        /// </summary>
        private static string GetEdidRawData()
        {
            StringBuilder result = new StringBuilder();
            try
            {
                uint j = 0;
                // j takes the values 0, 16 and so on up to 112, so j + 15 reaches 127 and all 128
                // bytes are printed; a shorter array throws, and the text built so far is
                // returned.
                for (j = 0; j < 126; j += 16)
                {
                    // The en-US culture is fixed for formatting, and X2 turns the value 10 into
                    // 0A.
                    result.Append(Data[j].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 1].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 2].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 3].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 4].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 5].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 6].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 7].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 8].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 9].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 10].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 11].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 12].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 13].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 14].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                        + Data[j + 15].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " ");
                    result.AppendLine();
                }
                if (oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_ExtensionFlag != 0)
                {
                    result.AppendLine();
                    for (int i = 1; i <= oEDID_VERSION1_STRUCTURE_BLOCK1.ucEDID_ExtensionFlag; i++)
                    {
                        for (j = 0; j < 126; j += 16)
                        {
                            result.Append(Data2[j].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 1].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 2].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 3].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 4].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 5].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 6].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 7].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 8].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 9].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 10].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 11].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 12].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 13].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 14].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " "
                                + Data2[j + 15].ToString("X2", CultureInfo.CreateSpecificCulture("en-US")) + " ");
                            result.AppendLine();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LoggingServices.Instance.WriteLine<SystrayAppContext>("GetEdidRawData. Exception:" + ex.Message + ex.InnerException?.ToString(), LogLevel.Error, null);
            }
            return result.ToString();
        }
        #endregion
    }
}
