/*
 * Selects how the program list is ordered: by name or by recent use.
 */
namespace MIVOVEX.Core.ViewModel.Home
{
    public enum ProgramSortMode
    {
        Name,
        Recent
    }
}
