/*
 * Shows the app's dialogs. ShowMessage and ShowError use a MessageDialog with one button, and
 * every other request goes through Show, which builds a ContentDialog from a title, content and
 * button texts and reports true only when the primary button closed it. Many requests pass their
 * own method name as the title and their view model or data as the content. Both paths store the
 * last answer in _result, which GetResult returns; each dialog overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.ViewModel.EasterEggs;
using MIVOVEX.Core.ViewModel.Home;
using MIVOVEX.Core.ViewModel.Landing;
using MIVOVEX.Core.ViewModel.Support;
using MIVOVEX.Core.ViewModel.Update;
using ML.CommonLibrary.Util;
using Windows.UI.Popups;
using Windows.UI.Xaml.Controls;

namespace MIVOVEX.Core.Util
{
    /// <summary>
    /// Messages go to a MessageDialog, every other dialog to a ContentDialog whose primary button
    /// is the confirming answer; the last answer is kept for GetResult.
    /// </summary>
    public class UIDialogService : IUIDialogService
    {
        /// <summary>
        /// Holds the label of the clicked MessageDialog button or the ContentDialogResult name,
        /// such as Primary.
        /// </summary>
        private string _result = string.Empty;

        public Task ShowMessage(TranslatedText message, TranslatedText title) => ShowMessage(message?.Text, title?.Text);

        /// <summary>
        /// Shows err.Message, so a null err throws before any dialog appears.
        /// </summary>
        public Task ShowError(Exception err, TranslatedText title, TranslatedText buttonText, Action afterHideCallback) =>
            ShowMessage(err.Message, title?.Text, buttonText?.Text, afterHideCallback);

        public Task ShowMessage(TranslatedText message, TranslatedText title, TranslatedText buttonText, Action afterHideCallback = null) =>
            ShowMessage(message?.Text, title?.Text, buttonText?.Text, afterHideCallback);

        private async Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
        {
            var dialog = new MessageDialog(message) { Title = title };
            dialog.Commands.Add(new UICommand { Label = buttonText });
            // The label is null when no command comes back; the callback runs only after the
            // dialog has closed.
            _result = (await dialog.ShowAsync())?.Label;
            afterHideCallback?.Invoke();
        }

        public async Task<bool> ShowMessageAsync(TranslatedText message, TranslatedText title, TranslatedText buttonConfirmText, TranslatedText buttonCancelText,
            bool isRedDialog = false, Action<bool> afterHideCallbackWithResponse = null)
        {
            // The title goes to Show first and the message second, as content; the callback gets
            // the same answer that is returned.
            var confirmed = await Show(title?.Text, message?.Text, buttonConfirmText?.Text, buttonCancelText?.Text);
            afterHideCallbackWithResponse?.Invoke(confirmed);
            return confirmed;
        }

        public string GetResult() => _result;

        public Task CreateNewDialog(TranslatedText title, TranslatedText description, TranslatedText primaryBtnTxt, TranslatedText secondaryBtnText, int dialogTime) =>
            Show(title?.Text, description?.Text, primaryBtnTxt?.Text, secondaryBtnText?.Text);

        /// <summary>
        /// Uses OK as the only button, with no callback.
        /// </summary>
        public Task ShowMessage(string message, string title) => ShowMessage(message, title, "OK", null);

        public Task<bool> ShowLegalDialogAsync(LandingLegalViewModel viewModel) =>
            Show(viewModel.Title, viewModel.Description, viewModel.ConfirmActionText, viewModel.DeclineActionText);

        /// <summary>
        /// The method name becomes the title and the view model the content.
        /// </summary>
        public Task<bool> AddProgramsDialogAsync(AddProgramsViewModel viewModel) => Show(nameof(AddProgramsDialogAsync), viewModel);

        public Task<bool> AddProgramsModeSelectionDialogAsync(AddProgramsModeViewModel viewModel) => Show(nameof(AddProgramsModeSelectionDialogAsync), viewModel);

        public Task<bool> RemoveProgramsDialogAsync(RemoveProgramsViewModel viewModel) => Show(nameof(RemoveProgramsDialogAsync), viewModel);

        /// <summary>The waiting dialog shows while the scan runs and hands its finds to the tab.</summary>
        public async Task<bool> ShowWaitingDialog(ProgramsTabViewModel viewModel)
        {
            // The awaited scan result is stored on the tab before the dialog is shown.
            viewModel.ScanTask = await ServiceLocator.GetService<IProgramService>().ScanForProgramsAsync(false);
            return await Show(nameof(ShowWaitingDialog));
        }

        public Task<bool> GameOverlayDialogAsync() => Show(nameof(GameOverlayDialogAsync));

        /// <summary>
        /// The explicit null leaves the easter egg dialog with a single button.
        /// </summary>
        public Task<bool> ShowEasterEggDialogAsync(EasterEggViewModel viewModel) => Show(viewModel.EasterEggHeader, viewModel.EasterEggDescriptionText, viewModel.PrimaryButtonText, null);

        public Task ShowUpdateNotifactionsPanelAsync() => Show(nameof(ShowUpdateNotifactionsPanelAsync));

        public Task ShowRecommendedActionsPanelAsync() => Show(nameof(ShowRecommendedActionsPanelAsync));

        public Task ShowSearchDialogAsync() => Show(nameof(ShowSearchDialogAsync));

        public Task ShowCustomSettingDialog(ISettingContainer container) => Show(nameof(ShowCustomSettingDialog), container);

        public Task ShowEditGameDetailsDialog(IProgramMetadata data) => Show(nameof(ShowEditGameDetailsDialog), data);

        public Task ShowDriverHistoryDialogAsync() => Show(nameof(ShowDriverHistoryDialogAsync));

        /// <summary>
        /// The install text becomes the primary button, and there is no secondary button.
        /// </summary>
        public Task ShowUpdateDetailsDialogAsync(UpdateItemViewModel updateItem) => Show(nameof(ShowUpdateDetailsDialogAsync), updateItem, updateItem.UpdatesDialog_Install_Button, null);

        public Task ShowSendReportDialogAsync() =>
            Show(TranslatedText.FromId(TranslationId.SendReportDialog_Title).Text, null, TranslatedText.FromId(TranslationId.SendReportDialog_Send_Button).Text, null);

        public Task ShowStaticSidePanelDialog() => Show(nameof(ShowStaticSidePanelDialog));

        public Task ShowCustomScalingDialog(string deviceID) => Show(nameof(ShowCustomScalingDialog), deviceID);

        /// <summary>
        /// string.Join writes a null part as an empty string, so missing descriptions leave blank
        /// lines rather than throwing.
        /// </summary>
        public Task ShowSettingsHelpDialogAsync(ViewModel.Common.HelpViewModel viewModel) =>
            Show(viewModel.Name, string.Join(Environment.NewLine, viewModel.Description, viewModel.WhatDescription, viewModel.WhyDescription));

        /// <summary>Replace the program the library holds? With several, the answer may apply to all.</summary>
        public async Task<CustomTuple<bool, bool>> ShowReplaceProgramDialog(IProgramMetadata meta, int count)
        {
            var viewModel = new ReplaceProgramViewModel(meta, count);
            // Only the program part of the view model is shown; ApplyToAll is read after the
            // dialog closes and returned as the second value.
            var replace = await Show(nameof(ShowReplaceProgramDialog), viewModel.ReplaceProgram_Program);
            return new CustomTuple<bool, bool>(replace, viewModel.ApplyToAll);
        }

        public Task ShowRescanForUpdateDetails(List<IProgramMetadata> updatedGames)
        {
            var viewModel = new GameUpdatesViewModel { UpdatedGames = updatedGames };
            // The content is the program titles joined with commas, for example A, B.
            return Show(viewModel.GameUpdates_Found_Title, string.Join(", ", viewModel.Programs.Select(x => x.Title)), viewModel.ConfirmActionText);
        }

        private async Task<bool> Show(string title, object content = null, string primary = "OK", string secondary = null)
        {
            // A null SecondaryButtonText leaves only the primary button on screen.
            var dialog = new ContentDialog { Title = title, Content = content, PrimaryButtonText = primary, SecondaryButtonText = secondary };
            var answer = await dialog.ShowAsync();
            // Closing with the secondary button or with no button gives false, and _result then
            // reads Secondary or None.
            _result = answer.ToString();
            return answer == ContentDialogResult.Primary;
        }
    }
}
