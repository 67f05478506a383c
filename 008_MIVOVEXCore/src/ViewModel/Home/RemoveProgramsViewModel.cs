using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.Service.Localization;
using System.Collections.Generic;

namespace MIVOVEX.Core.ViewModel.Home
{
    /// <summary>
    /// A list of programs intended for user-selection in the UI for the "Remove Programs" dialog.
    /// </summary>
    public class RemoveProgramsViewModel : SelectProgramsViewModel
    {
        /// <summary>
        /// Creates a new RemoveProgramsViewModel
        /// </summary>
        /// <param name="programs">A sequence of <see cref="IProgramMetadata"/> for all selectable programs.</param>
        public RemoveProgramsViewModel(IEnumerable<IProgramMetadata> programs) : base(programs)
        {
            // The title and description are picked once, from whatever CorporateUser holds at this
            // point. Corporate users get the PGM texts and others get the standard ones.
            TitleText = CorporateUser ? TranslatedText.FromId(TranslationId.RemoveProgram_PGM_Title).Text : TranslatedText.FromId(TranslationId.RemoveProgram_Title).Text;
            DescriptionText = CorporateUser ? TranslatedText.FromId(TranslationId.RemoveProgram_PGM_Description).Text : TranslatedText.FromId(TranslationId.RemoveProgram_Description).Text;
            ConfirmActionText = TranslatedText.FromId(TranslationId.RemoveProgram_Button_Confirm).Text;
            // This is set before any select command can run, so SelectNone and SelectAll write the
            // Remove telemetry names.
            SelectDialogType = SelectDialogType.Remove;
            // The internal variant starts the list with nothing selected and writes no telemetry
            // event.
            SelectNoneInternal();
        }
    }
}
