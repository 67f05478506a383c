/*
 * Wraps a program's metadata as a selectable entry in a multi-select list. The toggle command
 * flips IsSelected, which raises a change notification only when the value differs. Identifier,
 * title and icon path are read through to the metadata on every get.
 */
using System.Windows.Input;
using MIVOVEX.Core.Service.Program;
using GalaSoft.MvvmLight.Command;

namespace MIVOVEX.Core.ViewModel.Home
{
    public class SelectProgamMetadataViewModel : BaseViewModel
    {
        private bool _selected;

        public SelectProgamMetadataViewModel(IProgramMetadata model)
        {
            Model = model;

            // Each execution inverts the current value, and since the result always differs, every
            // toggle raises IsSelected.
            ToggleIsSelectedCommand = new RelayCommand(() => { IsSelected = !IsSelected; });
        }

        public IProgramMetadata Model { get; }

        public ICommand ToggleIsSelectedCommand { get; }

        public bool IsSelected
        {
            get { return _selected; }
            set
            {
                if (_selected != value)
                {
                    _selected = value;

                    SafeRaisePropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// These read through to the wrapped metadata on each get, so they show whatever it
        /// currently holds.
        /// </summary>
        public int Identifier { get { return Model.Identifier; } }
        public string Title { get { return Model.Name; } }
        public string IconSourcePath { get { return Model.IconSourcePath; } }
    }
}
