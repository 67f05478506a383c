/*
 * Labels the kind of busy task being shown: searching, activating or saving.
 */
namespace MIVOVEX.Core.ViewModel.Main
{
    public enum TaskType
    {
        Searching,
        Activating,
        Saving
    }
}
