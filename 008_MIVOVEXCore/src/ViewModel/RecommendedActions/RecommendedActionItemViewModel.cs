/*
 * Async view model with no members beyond an empty parameterless constructor.
 */
namespace MIVOVEX.Core.ViewModel.RecommendedActions
{
    public class RecommendedActionItemViewModel : AsyncBaseViewModel
    {
        public RecommendedActionItemViewModel()
        {
        }
    }
}
