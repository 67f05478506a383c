/*
 * Abstract base for home list entries, requiring each one to supply a title, a large tile image
 * and an action command.
 */
using System.Windows.Input;

using MIVOVEX.Core.ViewModel.Common;

namespace MIVOVEX.Core.ViewModel.Home
{
    public abstract class BaseListItemViewModel
        : BaseViewModel
    {
        public abstract string Title { get; }
        public abstract FeatureImageViewModel LargeTileImage { get; }
        
        public abstract ICommand PerformActionCommand { get; }
    }
}
