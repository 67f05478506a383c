/*
 * Adds nothing to AsyncBaseViewModel; page view models derive from it.
 */
namespace MIVOVEX.Core.ViewModel
{ 
    public class BasePageViewModel : AsyncBaseViewModel
    {

    }
}
