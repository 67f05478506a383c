using MIVOVEX.Core.Service.BackgroundTasks;
using MIVOVEX.Core.Service.Database;
using MIVOVEX.Core.Service.DesktopBridge;
using MIVOVEX.Core.Service.Localization;
using ML.CommonLibrary.Constants;
using ML.CommonLibrary.Logging;
using ML.CommonLibrary.Model.Bridge;
using ML.CommonLibrary.Model.Bridge.Display;
using ML.CommonLibrary.Model.DataAccess;
using ML.CommonLibrary.Model.Report;
using ML.CommonLibrary.Model.Support;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage;

namespace MIVOVEX.Core.Service.SystemInfomation
{
    /// <summary>
    /// The support part of the system information service: the captcha (drawn and spoken by the
    /// tray), the support case sent to the support-case server, the display report, and the
    /// easter egg's claimed status (a preference in the store). The server's address is the local
    /// setting "SupportCaseServer" (base address, e.g. http://127.0.0.1:8732/api/).
    /// </summary>
    public partial class SystemInformationService : ISystemInformationService
    {
        private const string SupportCaseServerKey = "SupportCaseServer";
        private const string DefaultSupportCaseServer = "https://supportcase.example/api/";
        // Letters and digits that cannot be taken for one another.
        private const string CaptchaAlphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        public async Task<CaptchaPayload> GenerateCaptcha()
        {
            var response = await DesktopBridgeUtil.Call<CaptchaPayload>(BridgeCommand.Support_GenerateCaptcha, new CaptchaPayload { Alphabet = CaptchaAlphabet });
            return response.Payload;
        }

        public async Task SpeakCaptcha(string key)
        {
            var response = await DesktopBridgeUtil.Call<CaptchaReturnPayload>(BridgeCommand.Support_SpeakCaptcha, new CaptchaPayload { Code = key });
            if (response.Payload == null || !response.Payload.Status)
            {
                LoggingServices.Instance.WriteLine<SystemInformationService>("SpeakCaptcha. the captcha was not spoken", LogLevel.Error);
            }
        }

        public Task UpdateEasterEggDatabase() =>
            ServiceLocator.GetService<IDatabaseService>().Database.SavePreferencesAsync(new PreferencesTable { Name = DBConstants.PreferencesEasterEggRecieved, Value = bool.TrueString });

        public bool GetEasterEggClaimedStatus()
        {
            PreferencesTable claimed = Task.Run(() => ServiceLocator.GetService<IDatabaseService>().Database.GetPreferencesSettingAsync(DBConstants.PreferencesEasterEggRecieved)).GetAwaiter().GetResult();
            return claimed != null && bool.TryParse(claimed.Value, out bool value) && value;
        }

        /// <summary>
        /// One result for the case, and one for its diagnostic report when it is included and the
        /// case was taken; a server that cannot be reached is one failed result.
        /// </summary>
        public async Task<SupportCaseReturnCollection> SendIssueReportAsync(SupportCaseCreationDetails caseDetails)
        {
            var results = new List<SupportCaseReturnModel>();
            SupportCaseReturnModel created = await PostAsync("cases", JsonConvert.SerializeObject(caseDetails));
            results.Add(created);
            if (created.IsSuccess && caseDetails.IncludeDiagnosticReport)
            {
                string report = await CreateReportAsync();
                results.Add(report == null
                    ? new SupportCaseReturnModel { IsSuccess = false, ErrorMessage = TranslatedText.FromId(TranslationId.SendReportDialog_Error_Diagnostic).Text, ErrorCode = -2 }
                    : await PostAsync($"cases/{created.SuccessMessage}/report", report));
            }
            return new SupportCaseReturnCollection { SupportCaseReturnModels = results };
        }

        /// <summary>
        /// Writes the display report to Report.txt in the app's data folder.
        /// </summary>
        public async Task<ReportFileInfo> GenerateDisplayReport(bool bPromptWindow = false)
        {
            var info = new ReportFileInfo();
            try
            {
                string folder = await ServiceLocator.GetService<IDownloadActivityTasks>().AppDataLocationAsync();
                string path = Path.Combine(folder, TranslatedText.FromId(TranslationId.SendReportDialog_Report_FilName).Text + ".txt");
                string report = await CreateReportAsync();
                if (report != null)
                {
                    File.WriteAllText(path, report);
                    info.FileCreated = true;
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<SystemInformationService>("GenerateDisplayReport. Exception: " + e.Message, LogLevel.Error);
            }
            return info;
        }

        /// <summary>
        /// The display report: the displays as the tray reads them (Display_Info), as JSON; null
        /// when the tray does not answer.
        /// </summary>
        private static async Task<string> CreateReportAsync()
        {
            var displays = await DesktopBridgeUtil.Call<DisplayPayloadCollection>(BridgeCommand.Display_Info, new OverwritePayload { Overwrite = false });
            return displays.Payload == null ? null : JsonConvert.SerializeObject(displays.Payload, Formatting.Indented);
        }

        private static async Task<SupportCaseReturnModel> PostAsync(string path, string body)
        {
            string server = ApplicationData.Current.LocalSettings.Values.TryGetValue(SupportCaseServerKey, out object value) ? value.ToString() : DefaultSupportCaseServer;
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers[HttpRequestHeader.ContentType] = path == "cases" ? "application/json" : "text/plain";
                    string answer = await client.UploadStringTaskAsync(new Uri(new Uri(server), path), "POST", body);
                    return JsonConvert.DeserializeObject<SupportCaseReturnModel>(answer);
                }
            }
            catch (WebException e)
            {
                LoggingServices.Instance.WriteLine<SystemInformationService>($"SendIssueReportAsync. {server}{path}: {e.Message}", LogLevel.Error);
                return new SupportCaseReturnModel { IsSuccess = false, ErrorMessage = TranslatedText.FromId(TranslationId.SendReportDialog_Error_NoConnection).Text, ErrorCode = -2 };
            }
        }
    }
}
