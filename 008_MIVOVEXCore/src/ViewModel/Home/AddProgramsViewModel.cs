/*
 * Configures the shared program-selection view model for adding programs. It sets the title, the
 * confirm button text and the Add dialog type, and picks the description by the corporate flag. It
 * then calls SelectAllInternal last, on the programs passed to the base constructor.
 */
using System.Collections.Generic;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Common;
using Nito.Mvvm;

namespace MIVOVEX.Core.ViewModel.Home
{
    public class AddProgramsViewModel : SelectProgramsViewModel
    {
        public AddProgramsViewModel(IEnumerable<IProgramMetadata> programs, bool corporateUser)
            : base(programs)
        {
            this.TitleText = TranslatedText.FromId(TranslationId.AddProgram_Title).Text;
            DescriptionText = corporateUser ? TranslatedText.FromId(TranslationId.AddProgram_Program_Description).Text : TranslatedText.FromId(TranslationId.AddProgram_Description).Text;
            this.ConfirmActionText = TranslatedText.FromId(TranslationId.AddProgram_Button_Confirm).Text;
            SelectDialogType = SelectDialogType.Add;
            this.SelectAllInternal();
        }
    }
}
