/*
 * Drives a form where the user enters a first name, last name and email address, then submits them
 * as a support case through the system information service. SendData builds the case, runs the
 * send under the shared task tracker, and hands the results to GetAllFailed. GetAllFailed turns
 * each result into one message, using GetTranslatedError to extend failures. SendData then shows
 * either a success dialog or the messages of the failed cases.
 */
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.SystemInfomation;
using ML.CommonLibrary.Util;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Main;

using ML.CommonLibrary.Model.Support;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.ViewModel.EasterEggs
{
    public class EasterEggViewModel : AsyncBaseViewModel
    {
        /// <summary>
        /// Labels are read from the translation table once, so they reflect the language at
        /// construction. EasterEggClaimed is likewise a snapshot of the service's status at that
        /// moment.
        /// </summary>
        public EasterEggViewModel()
        {
            PrimaryButtonText = TranslatedText.FromId(TranslationId.MessageBox_Button_Send).Text;
            EasterEggHeader = TranslatedText.FromId(TranslationId.EasterEgg_Header_Text).Text;
            FirstNameText = TranslatedText.FromId(TranslationId.EasterEgg_FirstName_Text).Text;
            EasterEggDescriptionText = TranslatedText.FromId(TranslationId.EasterEgg_Header_Description_Text).Text;
            LastNameText = TranslatedText.FromId(TranslationId.EasterEgg_LastName_Text).Text;
            EmailAddressQuestionText = TranslatedText.FromId(TranslationId.EasterEgg_EmailAddress_Question_Text).Text;
            EasterEggClaimedText = TranslatedText.FromId(TranslationId.EasterEgg_Claimed_Text).Text;
            ISystemInformationService service = ServiceLocator.GetService<ISystemInformationService>();
            this.EasterEggClaimed = service.GetEasterEggClaimedStatus();
        }

        public string EasterEgg_OfficialRules_Button_Text => TranslatedText.FromId(TranslationId.EasterEgg_OfficialRules_Button_Text).Text;

        public string PrimaryButtonText
        {
            get; set;
        }
        public string EasterEggClaimedText
        {
            get;
            set;
        }
        public bool EasterEggClaimed
        {
            get;
            set;
        }   
        public string EmailAddressQuestionText
        {
            get;
            set;
        }
        public string EasterEggHeader
        {
            get;set;
        }
        public string FirstNameText
        {
            get; set;
        }
        public string LastNameText
        {
            get; set;
        }
        public string EasterEggDescriptionText
        {
            get; set;
        }
        /// <summary>
        /// Any exception thrown inside the try block, whether from sending, awaiting or showing a
        /// result dialog, ends in the generic failure dialog.
        /// </summary>
        public async void SendData(string firstName, string LastName, string emailID)
        {
            ITasksViewModel tasksViewModel = ServiceLocator.GetService<ITasksViewModel>();
            ISystemInformationService systemService = ServiceLocator.GetService<ISystemInformationService>();
            // The case always has diagnostics turned off and carries the same fixed subject and
            // message text, so only the name and email vary.
            SupportCaseCreationDetails model = new SupportCaseCreationDetails
            {
                FirstName = firstName,
                LastName = LastName,
                Email = emailID,
                IncludeDiagnosticReport = false,
                Message = "IGCCEasterEgg Case",
                Subject = "IGCCEasterEgg Case"
            };
            try
            {
            Task<SupportCaseReturnCollection> sendInfoTask = systemService.SendIssueReportAsync(model);
            // The send task is passed to BeginTask with a sending status, so the shared task
            // tracker can show progress while it runs.
            await tasksViewModel.BeginTask(
                sendInfoTask,
                TranslatedText.FromId(TranslationId.TaskStatus_Sending),
                TaskType.Searching);

            // GetResult reads the outcome of the same send task; if that task faulted, its
            // exception surfaces here and is handled by the catch below.
            SupportCaseReturnCollection collection = sendInfoTask.GetAwaiter().GetResult();

            // A null collection, a null result list or an empty one all fall through to the
            // generic failure dialog.
            if (collection != null && collection.SupportCaseReturnModels != null && collection.SupportCaseReturnModels.Count > 0)
            {
                CustomTuple<List<String>, List<Int32>> failedErrorMessages = GetAllFailed(collection);
                Int32 numberOfFailedCases = failedErrorMessages.FailedIndices.Count;

                // A count cannot be negative, so this branch runs only when every result
                // succeeded.
                if (numberOfFailedCases <= 0)
                {
                    // The claim is recorded only after a fully successful send, and before the
                    // confirmation is shown.
                    await systemService.UpdateEasterEggDatabase();
                    // With no failures, element 0 is the first result's SuccessMessage. The list
                    // is non-empty because the collection check above passed.
                    await Dialogs.ShowMessage((string)TranslatedText.FromId(TranslationId.SendReportDialog_ReportSent_Message) + Environment.NewLine + failedErrorMessages.Messages.ToArray()[0], (string)TranslatedText.FromId(TranslationId.SendReportDialog_ReportSent_Title));
                }
                else
                {
                    string failureMessages = String.Empty;
                    int index = 0;
                    // Only messages at failed indices are joined, one per line, with no leading
                    // line break. For results [success, failure, failure], indices 1 and 2 give
                    // message 1, a newline, then message 2.
                    foreach (int failedCaseIndex in failedErrorMessages.FailedIndices)
                    {
                        if (index > 0)
                        {
                            failureMessages += Environment.NewLine;
                        }

                        failureMessages += failedErrorMessages.Messages[failedCaseIndex];
                        index++;
                    }
                    await Dialogs.ShowMessage((string)TranslatedText.FromId(TranslationId.SendReportDialog_ReportFailed_MessageCause) + Environment.NewLine + failureMessages, (string)TranslatedText.FromId(TranslationId.SendReportDialog_ReportFailed_Title));
                }
            }
            else
            {
                await Dialogs.ShowMessage(TranslatedText.FromId(TranslationId.SendReportDialog_ReportFailed_Message), TranslatedText.FromId(TranslationId.SendReportDialog_ReportFailed_Title));
            }
            }
            catch (Exception)
            {
                await Dialogs.ShowMessage(TranslatedText.FromId(TranslationId.SendReportDialog_ReportFailed_Message), TranslatedText.FromId(TranslationId.SendReportDialog_ReportFailed_Title));
            }
        }
        /// <summary>
        /// Walks the results in order and keeps the lists aligned: messages gets one entry per
        /// result, whether success or failure, while failed records the failure positions. A failed
        /// index can therefore look up its message directly.
        /// </summary>
        private CustomTuple<List<String>, List<int>> GetAllFailed(SupportCaseReturnCollection collection)
        {
            int index = 0;
            List<int> failed = new List<int>();
            List<string> messages = new List<string>();

            foreach (SupportCaseReturnModel result in collection.SupportCaseReturnModels)
            {
                if (!result.IsSuccess)
                {
                    failed.Add(index);
                    // An empty translation leaves the raw ErrorMessage alone; otherwise the
                    // localized text follows it after a space, so a 9003 failure shows its
                    // ErrorMessage, then the 9003 text.
                    string customMessage = GetTranslatedError((int)result.GetErrorCode());

                    if (String.IsNullOrEmpty(customMessage))
                    {
                        messages.Add(result.ErrorMessage);
                    }
                    else
                    {
                        messages.Add(result.ErrorMessage + " " + customMessage);
                    }
                }
                else
                {
                    messages.Add(result.SuccessMessage);
                }

                index++;
            }

            return new CustomTuple<List<string>, List<int>>(messages, failed);
        }

        /// <summary>
        /// Maps a numeric error code to localized explanation text, with a separate entry for each
        /// listed code.
        /// </summary>
        private string GetTranslatedError(int errorCode)
        {
            switch (errorCode)
            {
                case 9002:
                    {
                        return TranslatedText.FromId(TranslationId.SendReportDialog_Error_9002).Text;
                    }
                case 9003:
                    {
                        return TranslatedText.FromId(TranslationId.SendReportDialog_Error_9003).Text;
                    }
                case 9004:
                    {
                        return TranslatedText.FromId(TranslationId.SendReportDialog_Error_9004).Text;
                    }
                case 9005:
                    {
                        return TranslatedText.FromId(TranslationId.SendReportDialog_Error_9005).Text;
                    }
                case 9009:
                    {
                        return TranslatedText.FromId(TranslationId.SendReportDialog_Error_9009).Text;
                    }
                // An empty string here makes GetAllFailed show only the service's own error
                // message.
                case -2:
                    {
                        return string.Empty;
                    }
                // Every other code, including zero, gets the generic unknown-error text appended.
                default:
                    {
                        return TranslatedText.FromId(TranslationId.SendReportDialog_Error_Unknown).Text;
                    }
            }
        }
    }
}
