namespace OneApp.ZALSAREL.CoreLibrary.SystemInformation.Model {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SystemInfoData.PlatformInfo", Namespace="http://schemas.datacontract.org/2004/07/OneApp.ZALSAREL.CoreLibrary.SystemInformation.Model")]
    public class SystemInfoDataPlatformInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string BoardManufacturerField;
        
        private string BoardProductInfoField;
        
        private string BoardSerialNumberField;
        
        private OneApp.ZALSAREL.CoreLibrary.SystemInformation.Model.CoreFamily CoreFamilyField;
        
        private string DispMonitorField;
        
        private string DrvChipsetSKUNameField;
        
        private string DrvGraphicsFamilyField;
        
        private bool DrvIsMobileField;
        
        private string DrvPlatformTypeField;
        
        private string DrvProcessorTypeField;
        
        private string GfxDeviceIDField;
        
        private string GfxDirectXVersionField;
        
        private string GfxDriverDateField;
        
        private string GfxDriverVersionField;
        
        private string GfxGOPVersionField;
        
        private string GfxMemorySizeField;
        
        private string GfxMhzFreqField;
        
        private string GfxNameField;
        
        private string GfxOpenCLVersionField;
        
        private string GfxOpenGLVersionField;
        
        private string GfxRevisionIDField;
        
        private string GfxShaderVersionField;
        
        private string GfxVendorIDField;
        
        private string GfxVideoBIOSField;
        
        private string GfxVulkanVersionField;
        
        private bool HasIntelAdapterField;
        
        private string OSCurrentLanguageField;
        
        private string OSNameField;
        
        private string OSVersionField;
        
        private uint SupportedVideoFeaturesField;
        
        private string SysHardDiskField;
        
        private bool SysIsMobileField;
        
        private string SysMemoryField;
        
        private string SysProcessorField;
        
        private string SysProcessorCoreCountField;
        
        private string SysProcessorMfgrField;
        
        private string SysProcessorSpeedField;
        
        private string SysTypeField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BoardManufacturer {
            get {
                return this.BoardManufacturerField;
            }
            set {
                this.BoardManufacturerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BoardProductInfo {
            get {
                return this.BoardProductInfoField;
            }
            set {
                this.BoardProductInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BoardSerialNumber {
            get {
                return this.BoardSerialNumberField;
            }
            set {
                this.BoardSerialNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OneApp.ZALSAREL.CoreLibrary.SystemInformation.Model.CoreFamily CoreFamily {
            get {
                return this.CoreFamilyField;
            }
            set {
                this.CoreFamilyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DispMonitor {
            get {
                return this.DispMonitorField;
            }
            set {
                this.DispMonitorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DrvChipsetSKUName {
            get {
                return this.DrvChipsetSKUNameField;
            }
            set {
                this.DrvChipsetSKUNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DrvGraphicsFamily {
            get {
                return this.DrvGraphicsFamilyField;
            }
            set {
                this.DrvGraphicsFamilyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DrvIsMobile {
            get {
                return this.DrvIsMobileField;
            }
            set {
                this.DrvIsMobileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DrvPlatformType {
            get {
                return this.DrvPlatformTypeField;
            }
            set {
                this.DrvPlatformTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DrvProcessorType {
            get {
                return this.DrvProcessorTypeField;
            }
            set {
                this.DrvProcessorTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxDeviceID {
            get {
                return this.GfxDeviceIDField;
            }
            set {
                this.GfxDeviceIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxDirectXVersion {
            get {
                return this.GfxDirectXVersionField;
            }
            set {
                this.GfxDirectXVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxDriverDate {
            get {
                return this.GfxDriverDateField;
            }
            set {
                this.GfxDriverDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxDriverVersion {
            get {
                return this.GfxDriverVersionField;
            }
            set {
                this.GfxDriverVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxGOPVersion {
            get {
                return this.GfxGOPVersionField;
            }
            set {
                this.GfxGOPVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxMemorySize {
            get {
                return this.GfxMemorySizeField;
            }
            set {
                this.GfxMemorySizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxMhzFreq {
            get {
                return this.GfxMhzFreqField;
            }
            set {
                this.GfxMhzFreqField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxName {
            get {
                return this.GfxNameField;
            }
            set {
                this.GfxNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxOpenCLVersion {
            get {
                return this.GfxOpenCLVersionField;
            }
            set {
                this.GfxOpenCLVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxOpenGLVersion {
            get {
                return this.GfxOpenGLVersionField;
            }
            set {
                this.GfxOpenGLVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxRevisionID {
            get {
                return this.GfxRevisionIDField;
            }
            set {
                this.GfxRevisionIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxShaderVersion {
            get {
                return this.GfxShaderVersionField;
            }
            set {
                this.GfxShaderVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxVendorID {
            get {
                return this.GfxVendorIDField;
            }
            set {
                this.GfxVendorIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxVideoBIOS {
            get {
                return this.GfxVideoBIOSField;
            }
            set {
                this.GfxVideoBIOSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GfxVulkanVersion {
            get {
                return this.GfxVulkanVersionField;
            }
            set {
                this.GfxVulkanVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasIntelAdapter {
            get {
                return this.HasIntelAdapterField;
            }
            set {
                this.HasIntelAdapterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OSCurrentLanguage {
            get {
                return this.OSCurrentLanguageField;
            }
            set {
                this.OSCurrentLanguageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OSName {
            get {
                return this.OSNameField;
            }
            set {
                this.OSNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OSVersion {
            get {
                return this.OSVersionField;
            }
            set {
                this.OSVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public uint SupportedVideoFeatures {
            get {
                return this.SupportedVideoFeaturesField;
            }
            set {
                this.SupportedVideoFeaturesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SysHardDisk {
            get {
                return this.SysHardDiskField;
            }
            set {
                this.SysHardDiskField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SysIsMobile {
            get {
                return this.SysIsMobileField;
            }
            set {
                this.SysIsMobileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SysMemory {
            get {
                return this.SysMemoryField;
            }
            set {
                this.SysMemoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SysProcessor {
            get {
                return this.SysProcessorField;
            }
            set {
                this.SysProcessorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SysProcessorCoreCount {
            get {
                return this.SysProcessorCoreCountField;
            }
            set {
                this.SysProcessorCoreCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SysProcessorMfgr {
            get {
                return this.SysProcessorMfgrField;
            }
            set {
                this.SysProcessorMfgrField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SysProcessorSpeed {
            get {
                return this.SysProcessorSpeedField;
            }
            set {
                this.SysProcessorSpeedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SysType {
            get {
                return this.SysTypeField;
            }
            set {
                this.SysTypeField = value;
            }
        }
    }
}
