/*
 * Distinguishes adding from removing for a selection dialog.
 */
namespace MIVOVEX.Core.ViewModel.Home
{
    public enum SelectDialogType
    {
        Add,
        Remove
    }
}
