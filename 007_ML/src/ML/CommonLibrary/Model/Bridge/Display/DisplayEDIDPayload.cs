/*
 * EDID data types, nested in one static class: the per-display GeneralInformation list the tray
 * returns, the request that can force the displays to be read again, and the adaptive sync,
 * supported mode and display type parts of each entry. DisplayHandlerCore deserializes the request
 * and serializes the collection with Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;
using ML.CommonLibrary.Model.Display;
using ML.CommonLibrary.Model.Settings.Display;

namespace ML.CommonLibrary.Model.Bridge.Display
{
    /// <summary>
    /// The EDID payloads; callers import the nested types with "using static".
    /// </summary>
    public static class DisplayEDIDPayload
    {
        /// <summary>
        /// What the display's EDID tells, one per display.
        /// </summary>
        [Serializable]
        public class DisplayEDIDPayloadCollection
        {
            public List<GeneralInformation> DisplayInformation { get; set; }
        }

        [Serializable]
        public class DisplayEDIDRequestPayload
        {
            /// <summary>
            /// Reads the displays again instead of using what the tray holds.
            /// </summary>
            public bool ForceEnumeration { get; set; }
        }

        /// <summary>
        /// Values follow position: DisplayType_AnalogSync is 0 and DisplayType_DPortSync is 1.
        /// </summary>
        public enum DisplayType
        {
            DisplayType_AnalogSync,
            DisplayType_DPortSync
        }

        [Serializable]
        public class AdaptiveSyncInfo
        {
            public bool Supported { get; set; }

            public int MinRefreshRate { get; set; }

            public int MaxRefreshRate { get; set; }
        }

        [Serializable]
        public class SupportedMode
        {
            public int Width { get; set; }

            public int Height { get; set; }

            public int RefreshRate { get; set; }

            /// <summary>
            /// Holds a SCAN_LINE_ORDER value, not a bool, despite the b prefix.
            /// </summary>
            public SCAN_LINE_ORDER bInterlaced { get; set; }
        }

        [Serializable]
        public class GeneralInformation
        {
            /// <summary>
            /// DisplayHandlerCore fills one entry per adapter, in the order of
            /// DisplayManager.DisplayAdaptersList.
            /// </summary>
            public int DisplayId { get; set; }

            public string DisplayName { get; set; }

            public bool IntelAdapter { get; set; }

            public DCVideoOutputTechnology ConnectorType { get; set; }

            public DisplayType DisplayType { get; set; }

            /// <summary>
            /// The whole EDID, held as a single string.
            /// </summary>
            public string FullEDID { get; set; }

            public string SerialNo { get; set; }

            public bool DDC2Protocol { get; set; }

            public double Gamma { get; set; }

            /// <summary>
            /// In inches.
            /// </summary>
            public double HorizontalSize { get; set; }

            public double VerticalSize { get; set; }

            public bool DPMSStandby_Supported { get; set; }

            public bool DPMSSuspend_Supported { get; set; }

            public bool DPMSActiveOff_Supported { get; set; }

            /// <summary>
            /// An HDCPConstants value, not a bool, despite the name.
            /// </summary>
            public HDCPConstants HDCPEnabled { get; set; }

            public AdaptiveSyncInfo AdaptiveSyncInfo { get; set; }

            /// <summary>
            /// Each mode pairs a width, height and refresh rate with its scan line order.
            /// </summary>
            public List<SupportedMode> SupportedModes { get; set; }
        }
    }
}
