/*
 * Describes the machine for transfer. PlatformInfo holds OS, processor, memory, board, display and
 * driver-reported details, with per-adapter details in a string-keyed dictionary of
 * GraphicsPayloadInfo. CoreFamilyInfo carries only the CoreFamily value. Most hardware figures are
 * kept as preformatted strings rather than numbers, so any arithmetic or comparison needs parsing
 * first.
 */
using ML.CommonLibrary.Model.System;
using System.Collections.Generic;

namespace ML.CommonLibrary.Model.Bridge
{
    [global::System.Serializable]
    public sealed class PlatformInfo : BaseBridgeModel
    {
        public CoreFamily CoreFamily { get; set; }
        public string OSName { get; set; }
        public string OSVersion { get; set; }

        public string OSCurrentLanguage { get; set; }
        // System Information
        public string SysProcessor { get; set; }
        /// <summary>
        /// Speed and core count are strings, so comparing them compares text: "16" sorts before
        /// "8".
        /// </summary>
        public string SysProcessorSpeed { get; set; }
        public string SysProcessorCoreCount { get; set; }
      
        /// <summary>
        /// This is an int here but a string in GraphicsPayloadInfo.MaxSupportedPipes, so moving a
        /// value between the two needs an explicit conversion.
        /// </summary>
        public int MaxSupportedPipes { get; set; }
        public string SysProcessorMfgr { get; set; }
        public string SysMemory { get; set; }
        public string SysType { get; set; }
        public string SysHardDisk { get; set; }
        /// <summary>
        /// SysIsMobile and DrvIsMobile are separate flags, and nothing in this class keeps them
        /// equal.
        /// </summary>
        public bool SysIsMobile { get; set; }

        // Board Information
        public string BoardManufacturer { get; set; }
        public string BoardSerialNumber { get; set; }
        public string BoardProductInfo { get; set; }

        // Graphics Information
        public Dictionary<string, GraphicsPayloadInfo> GraphicsInfo { get; set; }

        /// <summary>
        /// The Drv fields sit beside the Sys fields of the same kind, such as processor type and
        /// mobile flag, and are stored independently of them.
        /// </summary>
        public string DrvPlatformType { get; set; }
        public string DrvChipsetSKUName { get; set; }
        public string DrvProcessorType { get; set; }
        public bool DrvIsMobile { get; set; }

        // Display information
        public string DispMonitor { get; set; }

        // Supported Video Features
        public uint SupportedVideoFeatures { get; set; }

        public bool HasIntelAdapter { get; set; }
    }

    [global::System.Serializable]
    public sealed class CoreFamilyInfo : BaseBridgeModel
    {
        public CoreFamily CoreFamily { get; set; }
    }

    [global::System.Serializable]
    public sealed class GraphicsPayloadInfo : BaseBridgeModel
    {
        /// <summary>
        /// Every graphics field is a string, including vendor, device and revision ids, so their
        /// format depends on whoever fills them. Numeric checks need parsing first.
        /// </summary>
        public string GfxName { get; set; }
        public string GfxVideoBIOS { get; set; }
        public string GfxVendorID { get; set; }
        public string GfxDeviceID { get; set; }
        public string GfxRevisionID { get; set; }
        public string GfxGOPVersion { get; set; }
        public string GfxDriverVersion { get; set; }
        public string GfxDriverDate { get; set; }
        public string GfxDirectXVersion { get; set; }
        public string GfxShaderVersion { get; set; }
        public string GfxOpenGLVersion { get; set; }
        public string GfxOpenCLVersion { get; set; }
        public string GfxVulkanVersion { get; set; }
        public string GfxMemorySize { get; set; }
        public string GfxMhzFreq { get; set; }

        public string DrvGraphicsFamily { get; set; }
        public string MaxSupportedPipes { get; set; }
    }
}
