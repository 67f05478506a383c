/*
 * Declares queries for hardware and software system information, filtered by category flags and
 * addressed by SystemItemId. It also covers sending support reports, generating display reports
 * and captcha handling. Where a forceRefresh parameter appears, it defaults to false.
 */
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Report;
using ML.CommonLibrary.Model.Support;
using ML.CommonLibrary.Model.System;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.SystemInfomation
{
    public interface ISystemInformationService
    {
        Task<IEnumerable<SystemInformationItem>> GetAvailableSystemItemsAsync(SystemItemCategoryFlags filterCategory, bool forceRefresh = false);

        /// <summary>
        /// Graphics items come back as an ordered list of string-keyed groups instead of a
        /// dictionary, so the order of groups is kept.
        /// </summary>
        Task<List<KeyValuePair<string, List<SystemInformationItem>>>> GetAvailableGraphicsSystemItemsAsync(SystemItemCategoryFlags filterCategory, bool forceRefresh = false);
        Task RefreshDriverUpdate();
        Task RefreshAsync();
        Task<CaptchaPayload> GenerateCaptcha();
        Task SpeakCaptcha(string key);
        Task UpdateEasterEggDatabase();
        bool GetEasterEggClaimedStatus();
        /// <summary>
        /// index defaults to 1, not 0, and waitForData defaults to true.
        /// </summary>
        Task<SystemInformationItem> GetSystemItemAsync(SystemItemId itemId, int index = 1, bool waitForData = true);
        Task<SupportCaseReturnCollection> SendIssueReportAsync(SupportCaseCreationDetails caseDetails);
        Task<Dictionary<SystemItemId, SystemInformationItem>> GetSystemInformationAsync();
        Task<ReportFileInfo> GenerateDisplayReport(bool bPromptWindow = false);
        bool IsMobile();
        bool IntelAdapterPresent();
        Task<int> GetMaxSupportedPipes();
        void InitializeComponent();
    }

    /// <summary>
    /// None is 0x01, not zero, so it is a real bit that combines with the others. All is 0xff and
    /// sets every bit, including all five named ones. For example, GraphicsHardware |
    /// GraphicsSoftware is 0x06.
    /// </summary>
    [Flags]
    public enum SystemItemCategoryFlags : byte
    {
        None = 0x01,
        GraphicsHardware = 0x02,
        GraphicsSoftware = 0x04,
        Hardware = 0x08,
        Software = 0x10,
        All = 0xff
    }

    /// <summary>
    /// Members take implicit values from 0 in declaration order, with Processor as 0; inserting a
    /// member shifts every later value.
    /// </summary>
    public enum SystemItemId
    {
        // Hardware
        Processor,
        ProcessorSpeed,
        SystemMemory,

        // Graphics Hardware
        GraphicsProcessor,
        GraphicsMemory,        
        GraphicsClockSpeed,

        // Storage Drive
        StorageDrive,

        // Display
        Monitor,

        // Graphics Software
        SoftwareIntelGraphicsControlPanel,
        SoftwareIntelGraphicsDriver,

        // Software
        SoftwareOperatingSystem,
        SoftwareDirectX,
        SoftwareShaders,
        SoftwareOpenGL,
        SoftwareOpenCL,
        SoftwareVulkan,

        VendorID,
        DeviceID,        
        DeviceRevision,

        GOPRevision,
        VideoBios,
        ProcessorGraphics,
        MaxSupportedPipes,
    }
}
