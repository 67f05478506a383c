/*
 * View model for a screen offering two ways to add programs, automatic detection or manual
 * selection, and exposing localized headings and descriptions for a view to bind. Both mode flags
 * start false and are left for the view to set. The corporate flag is fixed at construction and
 * only changes which manual-selection description is returned.
 */
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Program;
using MIVOVEX.Core.Util;
using MIVOVEX.Core.ViewModel.Common;
using Nito.Mvvm;

namespace MIVOVEX.Core.ViewModel.Home
{
    public class AddProgramsModeViewModel : BaseViewModel
    {
        /// <summary>
        /// Assigned from whatever CustomUISettings.Instance returns when the constructor runs.
        /// </summary>
        public CustomUISettings CustomSettings;

        public AddProgramsModeViewModel(bool corporateUser)
        {
            IsAutoScanMode = false;
            IsManualMode = false;
            this.CustomSettings = CustomUISettings.Instance;
            this.CorporateUser = corporateUser;
        }

        public bool IsAutoScanMode { get; set; }

        public bool IsManualMode { get; set; }

        public bool CorporateUser { get; }

        /// <summary>
        /// Each text property looks up its translation on every read, so no text is cached here.
        /// </summary>
        public string AddProgram_Mode_Title => TranslatedText.FromId(TranslationId.AddProgram_Mode_Title).Text;

        public string Home_AutoDetect_Title => TranslatedText.FromId(TranslationId.Home_AutoDetect_Title).Text;

        public string Home_AutoDetect_Description => TranslatedText.FromId(TranslationId.Home_AutoDetect_Description).Text;

        public string Home_ManualSelect_Title => TranslatedText.FromId(TranslationId.Home_ManualSelect_Title).Text;

        public string Home_ManualSelect_Description
        {
            get
            {
                return this.CorporateUser ? TranslatedText.FromId(TranslationId.Home_ManualSelect_Program_Description).Text : TranslatedText.FromId(TranslationId.Home_ManualSelect_Description).Text;
            }
        }
    }
}
