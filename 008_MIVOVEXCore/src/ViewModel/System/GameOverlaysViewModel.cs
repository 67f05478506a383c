/*
 * Overlays tab view model whose only member supplies the tab's translated title.
 */
using MIVOVEX.Core.Service.Localization;


namespace MIVOVEX.Core.ViewModel.System
{
    public class GameOverlaysViewModel : AsyncBaseViewModel
    {
        public TranslatedText Title
        {
            get { return TranslatedText.FromId(TranslationId.System_Tab_Title_Overlays); }
        }
    }
}
