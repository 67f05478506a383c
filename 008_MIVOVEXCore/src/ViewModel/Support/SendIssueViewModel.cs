/*
 * Backs a support-report form: the user enters contact details and a message, solves a captcha
 * image fetched through the system information service, and submits a support case. Verification
 * runs one way. VerifyCaptcha compares the typed response with CaptchaKey, sets CorrectCheck, then
 * calls VerifyFields. VerifyFields turns on SendButtonEnabled only when the captcha matches and
 * either the full contact set is filled in or, with contact info switched off, a message is
 * present. SendAsync requests a new captcha, sends a SupportCaseCreationDetails through the tasks
 * view model, and turns the per-case results into one success or failure dialog using GetAllFailed
 * and GetTranslatedError. Each localized label property looks up its translation on every read.
 */
using ML.CommonLibrary.Model.Support;
using ML.CommonLibrary.Model.Bridge;
using MIVOVEX.Core.Util;
using System;
using System.IO;
using System.Windows.Input;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.BackgroundTasks;
using MIVOVEX.Core.Service.SystemInfomation;
using ML.CommonLibrary.Util;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.ViewModel.Landing;
using System.Collections.Generic;
using MIVOVEX.Core.ViewModel.Main;
using ML.CommonLibrary.Model.Telemetry;
using MIVOVEX.Core.Service.Telemetry;
using System.Threading.Tasks;

namespace MIVOVEX.Core.ViewModel.Support
{
    /// <summary>
    /// View Model for the Send Report dialog
    /// </summary>
    public class SendIssueViewModel : AsyncBaseViewModel
    {
        private string _contactFirstName;
        private string _contactLastName;
        private string _contactEmail;
        private string _contactCountry;
        private bool _validEmail;
        private string _contactMessage;
        private string _captchaResponse;
        /// <summary>
        /// Stays null until GenerateCaptcha finds the captcha bitmap on disk, and is reset to null
        /// at the start of each generation.
        /// </summary>
        private string _imageSource = null;
        private bool _captchaChecked;
        private bool _correctCheck;
        private bool _includeReport;
        private bool _sendButtonEnabled;
        /// <summary>
        /// True only until the first GenerateCaptcha succeeds as far as clearing the response. That
        /// first call skips VerifyCaptcha. Every later call re-verifies, so the match state follows
        /// the newly generated key.
        /// </summary>
        private bool _initGenerate = true;
        /// <summary>
        /// Starts true, so by default VerifyFields requires first name, last name, a valid email
        /// and a message.
        /// </summary>
        private bool _contactInfoEnabled = true;

        public SendIssueViewModel()
            : base()
        {
            // Seeds CaptchaKey with the decimal text of the current time's hash, so the key is
            // non-empty before any captcha exists. GenerateCaptcha replaces it only when the
            // payload carries a non-null code.
            this.CaptchaKey = string.Empty + DateTime.Now.GetHashCode();
            this.GenerateCaptchaCommand = new Nito.Mvvm.AsyncCommand(GenerateCaptcha);
            // The diagnostic report is included by default; SendAsync copies this flag into the
            // request.
            this.IncludeDiagnosticReport = true;
            this.SendCommand = new Nito.Mvvm.AsyncCommand(this.SendAsync);
            this.SpeakCaptchaCommand = new Nito.Mvvm.AsyncCommand(this.SpeakCaptcha);
            this.VerifyCommand = new Nito.Mvvm.AsyncCommand(this.VerifyFields);
            this.VerifyCaptchaCommand = new Nito.Mvvm.AsyncCommand(this.VerifyCaptcha);
            this.ViewTermsCommand = new Nito.Mvvm.AsyncCommand(this.ViewTerms);
            this.ViewPrivacyCommand = new Nito.Mvvm.AsyncCommand(this.ViewPrivacy);
        }

        public string SendReportDialog_Title
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Title).Text; }
        }

        public string SendReportDialog_FirstName_Label
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_FirstName_Label).Text; }
        }

        public string SendReportDialog_LastName_Label
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_LastName_Label).Text; }
        }
        public string SendReportDialog_FirstName_Placeholder
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_FirstName_Placeholder).Text; }
        }

        public string SendReportDialog_LastName_Placeholder
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_LastName_Placeholder).Text; }
        }

        public string SendReportDialog_Email_Label
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Email_Label).Text; }
        }

        public string SendReportDialog_Email_Placeholder
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Email_Placeholder).Text; }
        }

        public string SendReportDialog_Country_Label
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Country_Label).Text; }
        }

        public string SendReportDialog_Country_Placeholder
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Country_Placeholder).Text; }
        }

        public string SendReportDialog_Message_Label
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Message_Label).Text; }
        }

        public string SendReportDialog_Message_Placeholder
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Message_Placeholder).Text; }
        }

        public string SendReportDialog_Captcha_Label
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Captcha_Label).Text; }
        }

        public string SendReportDialog_Captcha_Placeholder
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Captcha_Placeholder).Text; }
        }

        public string SendReportDialog_Captcha_Verify
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Captcha_Verify).Text; }
        }
        public string SendReportDialog_RegenerateCaptcha
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_RegenerateCaptcha).Text; }
        }

        public string SendReportDialog_ListenToCaptcha
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_ListenToCaptcha).Text; }
        }

        /// <summary>
        /// Chooses between the match and no-match texts from CorrectCheck. The CorrectCheck setter
        /// raises the change notice for this property instead of for itself.
        /// </summary>
        public string SendReportDialog_CaptchaMatch
        {
            get
            {
                if (this.CorrectCheck)
                {
                    return TranslatedText.FromId(TranslationId.SendReportDialog_CaptchaMatch).Text;
                }

                return TranslatedText.FromId(TranslationId.SendReportDialog_CaptchaDoesNotMatch).Text;
            }
        }

        public bool CaptchaChecked
        {
            get => _captchaChecked;
            set
            {
                if (value != _captchaChecked)
                {
                    _captchaChecked = value;
                    this.SafeRaisePropertyChanged(nameof(CaptchaChecked));
                }
            }
        }

        public bool ContactInfoEnabled
        {
            get => _contactInfoEnabled;
            set
            {
                if (value != _contactInfoEnabled)
                {
                    _contactInfoEnabled = value;
                    // Re-evaluates the send button because toggling this flag changes which fields
                    // are required. Blocking on the result does not stall, because VerifyFields
                    // awaits only already-completed tasks and so finishes synchronously.
                    this.VerifyFields().GetAwaiter().GetResult();
                    this.SafeRaisePropertyChanged(nameof(ContactInfoEnabled));
                }
            }
        }

        public string SendReportDialog_ContactYou_Label
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_ContactYou_Label).Text ; }
        }

        public string SendReportDialog_Yes
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Yes).Text; }
        }

        public string SendReportDialog_No
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_No).Text; }
        }


        public string SendReportDialog_Include_Report_Label
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Include_Report_Label).Text; }
        }

        public string SendReportDialog_Include_Report_Details
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Include_Report_Details).Text; }
        }

        public string SendReportDialog_Legal_Details
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Legal_Details).Text; }
        }

        public string SendReportDialog_PrivacyPolicy_Label
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_PrivacyPolicy_Label).Text; }
        }

        public string SendReportDialog_Terms_Label
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Terms_Label).Text; }
        }

        public string SendReportDialog_Send_Button
        {
            get { return TranslatedText.FromId(TranslationId.SendReportDialog_Send_Button).Text; }
        }


        public string ContactFirstName
        {
            get => _contactFirstName;
            set => this.Set(nameof(ContactFirstName), ref _contactFirstName, value);
        }

        public string ContactLastName
        {
            get => _contactLastName;
            set => this.Set(nameof(ContactLastName), ref _contactLastName, value);
        }

        public string ContactEmail
        {
            get => _contactEmail;
            set => this.Set(nameof(ContactEmail), ref _contactEmail, value);
        }
        /// <summary>
        /// No code in this class sets this flag. VerifyFields only reads it as part of the full
        /// contact check.
        /// </summary>
        public bool ValidEmail
        {
            get => _validEmail;
            set => this.Set(nameof(ValidEmail), ref _validEmail, value);
        }

        public string ContactMessage
        {
            get => _contactMessage;
            set => this.Set(nameof(ContactMessage), ref _contactMessage, value);
        }

        public string ContactCountry
        {
            get => _contactCountry;
            set => this.Set(nameof(ContactCountry), ref _contactCountry, value);
        }

        /// <summary>
        /// Raises only its own change notice. Typing a response does not re-verify; that happens
        /// through VerifyCaptchaCommand or a later GenerateCaptcha.
        /// </summary>
        public string CaptchaResponse
        {
            get => _captchaResponse;
            set
            {
                if (this.CaptchaResponse != value)
                {
                    this._captchaResponse = value;
                    this.SafeRaisePropertyChanged(nameof(CaptchaResponse));
                }
            }
        }

        public string ImageSource
        {
            get => _imageSource;
            set => this.Set(nameof(ImageSource), ref _imageSource, value);
        }

        /// <summary>
        /// The notice goes to SendReportDialog_CaptchaMatch, the text derived from this flag, not
        /// to CorrectCheck itself.
        /// </summary>
        public bool CorrectCheck
        {
            get => _correctCheck;
            set
            {
                if (this.CorrectCheck != value)
                {
                    this._correctCheck = value;
                    this.SafeRaisePropertyChanged(nameof(SendReportDialog_CaptchaMatch));
                }
            }
        }

        public bool IncludeDiagnosticReport
        {
            get => _includeReport;
            set => this.Set(nameof(IncludeDiagnosticReport), ref _includeReport, value);
        }

        public bool SendButtonEnabled
        {
            get => _sendButtonEnabled;
            set => this.Set(nameof(SendButtonEnabled), ref _sendButtonEnabled, value);
        }

        public ICommand SendCommand { get; }

        public ICommand GenerateCaptchaCommand { get; }

        public ICommand VerifyCommand { get; }

        public ICommand VerifyCaptchaCommand { get; }

        public ICommand SpeakCaptchaCommand { get; }

        public ICommand ViewTermsCommand { get; }

        public ICommand ViewPrivacyCommand { get; }

        /// <summary>
        /// Holds the expected captcha answer. VerifyCaptcha compares against it and SpeakCaptcha
        /// reads it aloud.
        /// </summary>
        protected string CaptchaKey { get; private set; }

        public async Task<bool> ViewTerms(object arg)
        {
            await Dialogs.ShowLegalDialogAsync(new LandingLegalViewModel()).ConfigureAwait(true);
            return await Task.FromResult(true).ConfigureAwait(false);
        }

        public async Task<bool> ViewPrivacy(object arg)
        {
            // Opens the privacy address taken from the translation table, then logs a telemetry
            // event without waiting for it.
            await GetService<ILauncherHelper>().LaunchAsync((string)TranslatedText.FromId(TranslationId.SupportIntelPrivacyURL)).ConfigureAwait(false);
            GetService<ITelemetryService>().WriteEvent(TelemetryTypeID.GeneralInformation, "Support_Page_OnlineResources_ViewPrivacy_Link").Forget();
            return await Task.FromResult(true).ConfigureAwait(false);
        }

        public async Task<bool> GenerateCaptcha()
        {
            try
            {
                // Clearing first means that if generation fails, ImageSource stays null rather
                // than pointing at the previous bitmap.
                this.ImageSource = null;
                ISystemInformationService systemInformationService = this.GetService<ISystemInformationService>();
                CaptchaPayload captchaPayload = await systemInformationService.GenerateCaptcha().ConfigureAwait(true);
                if (captchaPayload != null && captchaPayload.Code != null)
                {
                    this.CaptchaKey = captchaPayload.Code;
                }

                // The image comes from a fixed captcha.bmp path under the app-data Staging folder.
                // Whether that file exists, not the payload, decides success, so a null payload
                // with an existing file still counts as generated, using the old key.
                string imagePath = Path.Combine(await ServiceLocator.GetService<IDownloadActivityTasks>().AppDataLocationAsync(), "Staging", "captcha.bmp");
                if (File.Exists(imagePath))
                {
                    this.ImageSource = imagePath;
                }
                else
                {
                    // Sends control to the catch block, which shows the captcha error dialog and
                    // returns false.
                    throw new Exception("Captcha file does not exist!");
                }

                this.CaptchaResponse = string.Empty;
                // After the first generation, verifying the cleared response against the new key
                // normally sets CorrectCheck to false, which also switches Send off.
                if (_initGenerate)
                {
                    _initGenerate = false;
                }
                else { await this.VerifyCaptcha(); }

                // Success here means only that CaptchaKey is non-empty.
                return await Task.FromResult((this.CaptchaKey != null) && (!string.IsNullOrEmpty(this.CaptchaKey)));
            }
            catch (Exception)
            {
                await Dialogs.ShowMessage(TranslatedText.FromId(TranslationId.SendReportDialog_CaptchaError_Message), TranslatedText.FromId(TranslationId.SendReportDialog_CaptchaError_Title)).ConfigureAwait(true);
                return await Task.FromResult(false);
            }
        }
        public async Task<bool> VerifyCaptcha()
        {
            // Marks that a check has taken place, whatever its outcome.
            this.CaptchaChecked = true;
            // The comparison ignores case. For example, key "Ab3x" with response "aB3X" matches,
            // but a leading or trailing space does not.
            if (string.Equals(this.CaptchaResponse, this.CaptchaKey, StringComparison.OrdinalIgnoreCase))
            {
                this.CorrectCheck = true;
            }
            else
            {
                this.CorrectCheck = false;
            }

            // Runs field validation so that the captcha result feeds straight into
            // SendButtonEnabled.
            await this.VerifyFields();
            return await Task.FromResult(this.CorrectCheck);
        }

        public async Task<bool> VerifyFields()
        {
            // The full contact path requires both names, the externally set ValidEmail flag and a
            // message. It is evaluated even when contact info is off, so filled-in fields also
            // satisfy the check in that state.
            bool customAllSet = !string.IsNullOrEmpty(this.ContactFirstName) && !string.IsNullOrEmpty(this.ContactLastName) && this.ValidEmail && !string.IsNullOrEmpty(this.ContactMessage);
            // The anonymous path requires only a message, and applies only while contact info is
            // disabled.
            bool contactInfoDisabledMessageAllSet = !this.ContactInfoEnabled && !string.IsNullOrEmpty(this.ContactMessage);
            // For example, CorrectCheck true, ContactInfoEnabled false, message "hi" and empty
            // names give a false full check but a true anonymous check, so Send is enabled. With
            // CorrectCheck false, Send is off regardless.
            if ((this.CorrectCheck) && (customAllSet || contactInfoDisabledMessageAllSet))
            {

                this.SendButtonEnabled = true;
                return await Task.FromResult(true);
            }

            this.SendButtonEnabled = false;
            return await Task.FromResult(false);
        }

        private async Task SendAsync()
        {
            // Starts a new captcha without awaiting it, so each send uses up the current captcha.
            // Because this is not the first generation, its VerifyCaptcha call with the cleared
            // response turns Send off again.
            this.GenerateCaptcha().Forget();
            ITasksViewModel tasksVM = this.GetService<ITasksViewModel>();
            ISystemInformationService informationService = this.GetService<ISystemInformationService>();
            // With contact info disabled, the case goes out with a placeholder name and an empty
            // email. The subject is fixed.
            var param = new SupportCaseCreationDetails()
            {
                FirstName = ContactInfoEnabled ? ContactFirstName : "Anonymous",
                LastName = ContactInfoEnabled ? ContactLastName : "User",
                Email = ContactInfoEnabled ? ContactEmail : string.Empty,
                Message = ContactMessage,
                IncludeDiagnosticReport = IncludeDiagnosticReport,
                Subject = "IGCC Case"
            };

            // The send task starts here, before BeginTask receives it for progress display.
            Task<SupportCaseReturnCollection> sendInfoTask = informationService.SendIssueReportAsync(param);
            await tasksVM.BeginTask(sendInfoTask, TranslatedText.FromId(TranslationId.TaskStatus_Sending), TaskType.Searching, TimeSpan.FromSeconds(0));
            // GetResult returns the finished result, blocking if BeginTask returned before the
            // send completed, and rethrows any exception from the send.
            SupportCaseReturnCollection sendResult = sendInfoTask.GetAwaiter().GetResult();

            // A null result, a null model list or an empty list all lead to the generic failure
            // dialog in the else branch.
            if ((sendResult != null) && (sendResult.SupportCaseReturnModels != null) && (sendResult.SupportCaseReturnModels.Count > 0))
            {
                CustomTuple<List<string>, List<int>> allErrors = this.GetAllFailed(sendResult);

                // No failed indices means every case succeeded. The name, email and message fields
                // are cleared and a success dialog is shown.
                if (allErrors.FailedIndices.Count <= 0)
                {
                    this.ContactFirstName = string.Empty;
                    this.ContactLastName = string.Empty;
                    this.ContactEmail = string.Empty;
                    this.ContactMessage = string.Empty;
                    // Messages[0] exists because the list is non-empty and GetAllFailed adds
                    // exactly one message per model. With all models successful, this is the first
                    // model's SuccessMessage.
                    await Dialogs.ShowMessage(TranslatedText.FromId(TranslationId.SendReportDialog_ReportSent_Message) + Environment.NewLine + allErrors.Messages.ToArray()[0], TranslatedText.FromId(TranslationId.SendReportDialog_ReportSent_Title));
                }
                else
                {
                    // Joins only the failed cases' messages, one per line. For example, results
                    // [ok, fail, fail] give indices [1, 2], so final is Messages[1] + newline +
                    // Messages[2]. The indices line up because messages are added in model order.
                    string final = string.Empty;
                    int counter = 0;
                    foreach (int i in allErrors.FailedIndices)
                    {
                        if (counter > 0)
                        {
                            final += Environment.NewLine;
                        }
                        final += allErrors.Messages[i];
                        counter++;
                    }

                    await Dialogs.ShowMessage(TranslatedText.FromId(TranslationId.SendReportDialog_ReportFailed_MessageCause) + Environment.NewLine + final, TranslatedText.FromId(TranslationId.SendReportDialog_ReportFailed_Title));
                }
            }
            else
            {
                await Dialogs.ShowMessage(TranslatedText.FromId(TranslationId.SendReportDialog_ReportFailed_Message), TranslatedText.FromId(TranslationId.SendReportDialog_ReportFailed_Title));
            }
        }

        /// <summary>
        /// Returns a message for every model and, separately, the positions of the failed models.
        /// Callers index Messages by those positions.
        /// </summary>
        private CustomTuple<List<string>, List<int>> GetAllFailed(SupportCaseReturnCollection collection)
        {
            int counter = 0;
            List<int> indices = new List<int>();
            List<string> messages = new List<string>();
            foreach(SupportCaseReturnModel model in collection.SupportCaseReturnModels)
            {
                if (!model.IsSuccess)
                {
                    indices.Add(counter);
                    // The raw error message is kept, and the translated text is appended after a
                    // space when the error code yields one.
                    string translatedError = this.GetTranslatedError(model.GetErrorCode());
                    if (string.IsNullOrEmpty(translatedError))
                    {
                        messages.Add(model.ErrorMessage);
                    }
                    else
                    {
                        messages.Add(model.ErrorMessage + " " + translatedError);
                    }
                }
                else
                {
                    // Successful models still contribute a message so that list positions keep
                    // matching model positions.
                    messages.Add(model.SuccessMessage);
                }

                counter++;
            }

            return new CustomTuple<List<string>, List<int>>(messages, indices);
        }

        /// <summary>
        /// Code -2 adds no translated text. Codes 9002 to 9005 and 9009 map to their own texts, and
        /// every other code, including 0, gets the unknown-error text.
        /// </summary>
        private string GetTranslatedError(int errorCode)
        {
            if (errorCode == -2)
            {
                return string.Empty;
            }

            switch (errorCode)
            {
                case 9002:
                    return TranslatedText.FromId(TranslationId.SendReportDialog_Error_9002).Text;
                case 9003:
                    return TranslatedText.FromId(TranslationId.SendReportDialog_Error_9003).Text;
                case 9004:
                    return TranslatedText.FromId(TranslationId.SendReportDialog_Error_9004).Text;
                case 9005:
                    return TranslatedText.FromId(TranslationId.SendReportDialog_Error_9005).Text;
                case 9009:
                    return TranslatedText.FromId(TranslationId.SendReportDialog_Error_9009).Text;
                default:
                    return TranslatedText.FromId(TranslationId.SendReportDialog_Error_Unknown).Text;
            }
        }

        private async Task SpeakCaptcha()
        {
            ISystemInformationService systemInformationService = this.GetService<ISystemInformationService>();
            // Passes the expected answer itself, so the speech reproduces CaptchaKey, including
            // the time-hash seed if no captcha was ever generated.
            await systemInformationService.SpeakCaptcha(this.CaptchaKey).ConfigureAwait(true);
        }
    }
}
