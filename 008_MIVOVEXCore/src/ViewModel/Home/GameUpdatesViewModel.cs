/*
 * Shows the games listed in UpdatedGames as ProgramMetadataViewModel wrappers, alongside
 * translated title, message and button text. Every read of Programs rebuilds the same collection
 * instance by clearing it and wrapping each UpdatedGames entry again. UpdatedGames must be set
 * before Programs is read, because a null list makes the loop throw.
 */
using MIVOVEX.Core.Service.Localization;
using System;
using System.Collections.Generic;
using MIVOVEX.Core.ViewModel.Common;
using MIVOVEX.Core.Service.Program;

namespace MIVOVEX.Core.ViewModel.Home
{
    public class GameUpdatesViewModel : AsyncBaseViewModel
    {
        private readonly CustomObservableCollection<ProgramMetadataViewModel> _programs;

        public GameUpdatesViewModel()
        {
            CustomSettings = CustomUISettings.Instance;
            _programs = new CustomObservableCollection<ProgramMetadataViewModel>();
        }

        public CustomUISettings CustomSettings { get; set; }

        public CustomObservableCollection<ProgramMetadataViewModel> Programs
        {
            get
            {
                RefreshList();
                return _programs;
            }
        }
        #region String Values

        public string ConfirmActionText => TranslatedText.FromId(TranslationId.GameUpdates_Found_Button);
        #endregion

        public string GameUpdates_Found_Title => TranslatedText.FromId(TranslationId.GameUpdates_Found_Title).Text;

        public string GameUpdates_Found_Message => TranslatedText.FromId(TranslationId.GameUpdates_Found_Message).Text;

        public List<IProgramMetadata> UpdatedGames { get; set; }

        public void RefreshList()
        {
            _programs.Clear();
            // The wrappers keep the order of UpdatedGames, and each read creates new wrapper
            // objects.
            foreach (var item in UpdatedGames)
            {
                _programs.Add(new ProgramMetadataViewModel(item));
            }
        }
    }
}
