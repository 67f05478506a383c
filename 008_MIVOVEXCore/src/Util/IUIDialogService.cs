using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.ViewModel.EasterEggs;
using MIVOVEX.Core.ViewModel.Home;
using MIVOVEX.Core.ViewModel.Landing;
using MIVOVEX.Core.ViewModel.Support;
using MIVOVEX.Core.ViewModel.Update;
using ML.CommonLibrary.Util;
using Windows.Foundation.Metadata;

namespace MIVOVEX.Core.Util
{
    /// <summary>
    /// All modal dialogs go through here, so view models need no UI reference.
    /// </summary>
    public interface IUIDialogService
    {
        /// <summary>
        /// Show a message box.
        /// </summary>
        /// <param name="message">The text of the message.</param>
        /// <param name="title">The title of the message box.</param>
        /// <returns>The task to manage waiting for the result.</returns>
        /// <remarks>
        /// Should be fairly forwards compatible with the standard ContentDialog API,
        /// which means titles should be optional so that we can put the body into
        /// the message and have the helper wrap it in the same way as the other
        /// dialogs for UWP-like apps.
        /// </remarks>
        Task ShowMessage(TranslatedText message, TranslatedText title);

        /// <summary>
        /// Show a message box.
        /// </summary>
        /// <param name="err">Exception containg the data</param>
        /// <param name="title">The title of the message.</param>
        /// <param name="buttonText">The button text</param>
        /// /// <param name="afterHideCallback">call back with the dialog returns an answer</param>
        /// <remarks>Uses the ShowMessage(message, title) function to display to the user</remarks>
        Task ShowError(Exception err, TranslatedText title, TranslatedText buttonText, Action afterHideCallback);

        /// <summary>
        /// Show a messagebox.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <param name="buttonText"></param>
        /// <param name="afterHideCallback"></param>
        /// <returns></returns>
        Task ShowMessage(TranslatedText message, TranslatedText title, TranslatedText buttonText, Action afterHideCallback = null);


        /// <summary>
        /// Show a messagebox.
        /// </summary>
        /// <param name="message">The message to display to the end user</param>
        /// <param name="title">The title of the dialog window to show</param>
        /// <param name="buttonConfirmText">The confirmation text to display</param>
        /// <param name="buttonCancelText">The cancel text to display</param>
        /// <param name="isRedDialog">is this a red dialog or redo dialog if true</param>
        /// /// <param name="afterHideCallbackWithResponse">call back with the dialog returns an answer</param>
        /// <returns>A task object to know when the dialog is shown to the user</returns>
        Task<bool> ShowMessageAsync(
            TranslatedText message,
            TranslatedText title,
            TranslatedText buttonConfirmText,
            TranslatedText buttonCancelText,
            bool isRedDialog = false,
            Action<bool> afterHideCallbackWithResponse = null);

        /// <summary>
        /// Reads the answer from the last dialog, as a string.
        /// </summary>
        string GetResult();

        /// <summary>
        /// dialogTime sets how long the dialog stays open.
        /// </summary>
        Task CreateNewDialog(TranslatedText title, TranslatedText description, TranslatedText primaryBtnTxt, TranslatedText secondaryBtnText, int dialogTime);

        /// <summary>
        /// Kept only for tests and placeholders; real text goes through the TranslatedText
        /// overloads.
        /// </summary>
        [Deprecated("Use the version that support TranslatedText. for testing and placeholders only", DeprecationType.Deprecate, 0)]
        Task ShowMessage(string message, string title);


        Task<bool> ShowLegalDialogAsync(LandingLegalViewModel viewModel);

        Task<bool> AddProgramsDialogAsync(AddProgramsViewModel viewModel);

        Task<bool> AddProgramsModeSelectionDialogAsync(AddProgramsModeViewModel viewModel);

        Task<bool> RemoveProgramsDialogAsync(RemoveProgramsViewModel viewModel);

        /// <summary>
        /// The programs view model supplies the progress the waiting dialog shows.
        /// </summary>
        Task<bool> ShowWaitingDialog(ProgramsTabViewModel viewModel);

        Task<bool> GameOverlayDialogAsync();

        Task<bool> ShowEasterEggDialogAsync(EasterEggViewModel viewModel);

        Task ShowUpdateNotifactionsPanelAsync();

        Task ShowRecommendedActionsPanelAsync();
        
        Task ShowSearchDialogAsync();

        /// <summary>
        /// Edits a copy of the given container's settings.
        /// </summary>
        Task ShowCustomSettingDialog(ISettingContainer container);

        Task ShowEditGameDetailsDialog(IProgramMetadata data);

        Task ShowDriverHistoryDialogAsync();

        Task ShowUpdateDetailsDialogAsync(UpdateItemViewModel updateItem);

        Task ShowSendReportDialogAsync();

        Task ShowStaticSidePanelDialog();

        /// <summary>
        /// deviceID picks the display whose scaling is set.
        /// </summary>
        Task ShowCustomScalingDialog(string deviceID);

        Task ShowSettingsHelpDialogAsync(ViewModel.Common.HelpViewModel viewModel);
        /// <summary>
        /// count is how many programs match; the pair returns the user's choice and a second flag.
        /// </summary>
        Task<CustomTuple<bool, bool>> ShowReplaceProgramDialog(IProgramMetadata meta, int count);
        /// <summary>
        /// Lists the games whose data changed in the last rescan.
        /// </summary>
        Task ShowRescanForUpdateDetails(List<IProgramMetadata> updatedGames);
    }
}
