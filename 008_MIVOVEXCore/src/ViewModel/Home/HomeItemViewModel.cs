/*
 * Abstract base for the home page items, each of which must supply a translated Title.
 */
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Program;

namespace MIVOVEX.Core.ViewModel.Home
{
    public abstract class HomeItemViewModel : AsyncBaseViewModel
    {
        public abstract TranslatedText Title { get; }
    }
}
