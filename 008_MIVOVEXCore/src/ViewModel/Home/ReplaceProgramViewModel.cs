using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Program;
using System;
using Windows.UI.Xaml;

namespace MIVOVEX.Core.ViewModel.Home
{
    /// <summary>
    /// A viewmodel for the program replacement dialog.
    /// </summary>
    public class ReplaceProgramViewModel : BaseViewModel
    {
        /// <summary>
        /// This must be non-null, because ReplaceProgram_Program reads its Name without a check.
        /// </summary>
        private readonly IProgramMetadata _meta;
        /// <summary>
        /// This value only drives ApplyVisibility. A count of 0 or 1 collapses the apply-to-all
        /// option and 2 or more shows it, since with one program there is no later prompt to skip.
        /// </summary>
        private readonly int _count;
        /// <summary>
        /// This starts false, so every program prompts until the user ticks apply-to-all.
        /// </summary>
        private bool _applyToAll;

        /// <summary>
        /// Creates a new view model.
        /// </summary>
        /// <param name="meta">the program that requires the user to confirm program replacement.</param>
        /// <param name="count">the total number of programs that require program replacement confirmation.</param>
        public ReplaceProgramViewModel(IProgramMetadata meta, int count)
        {
            this._meta = meta;
            this._count = count;
        }

        /// <summary>
        /// Gets the localized title of the confirmation text for program replacement.
        /// </summary>
        public String ReplaceProgram_Title => (String)TranslatedText.FromId(TranslationId.ReplaceProgram_Title);

        /// <summary>
        /// Gets the localized body text of the confirmation text for program replacement.
        /// </summary>
        public String ReplaceProgram_Body => (String)TranslatedText.FromId(TranslationId.ReplaceProgram_Body);

        /// <summary>
        /// Gets the localized text for the "do not replace" action.
        /// </summary>
        public String ReplaceProgram_DontReplace => (String)TranslatedText.FromId(TranslationId.ReplaceProgram_DontReplace);

        /// <summary>
        /// Gets the localized text for the "replace" action.
        /// </summary>
        public String ReplaceProgram_Replace => (String)TranslatedText.FromId(TranslationId.ReplaceProgram_Replace);

        /// <summary>
        /// Gets the title of the current (replaceable) program.
        /// </summary>
        public String ReplaceProgram_Program => _meta.Name;

        /// <summary>
        /// Gets the localized text for the "apply to all" action.
        /// </summary>
        public String ReplaceProgram_ApplyToAll => (String)TranslatedText.FromId(TranslationId.ReplaceProgram_ApplyToAll);

        /// <summary>
        /// Gets or sets a value indicating whether applying the action should apply to all programs that contain
        /// replaceable settings. If this is true, users will no longer be prompted for confirmation on the following
        /// program that requires confirmation.
        /// </summary>
        public bool ApplyToAll
        {
            get { return _applyToAll; }
            set
            {
                // The value goes through Set so that the bound checkbox is notified of the change.
                Set(nameof(ApplyToAll), ref _applyToAll, value);
            }
        }

        /// <summary>
        /// Gets whether to display the "apply to all" action, depending on the total number of programs to replace
        /// confirmation on.
        /// </summary>
        public Visibility ApplyVisibility => _count > 1 ? Visibility.Visible : Visibility.Collapsed;
    }
}
