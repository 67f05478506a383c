using MIVOVEX.Core.Service.Program;
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows.Input;

namespace MIVOVEX.Core.ViewModel.Home
{
    /// <summary>
    /// Represents a program metadata model intended for inclusion within a list of programs to remove.
    /// </summary>
    public class SelectProgramMetadataViewModel : BaseViewModel
    {
        /// <summary>
        /// Items start unselected. The owning list decides any other initial state.
        /// </summary>
        private bool _selected;

        /// <summary>
        /// Creates a new <see cref="SelectProgramMetadataViewModel"/> instance.
        /// </summary>
        /// <param name="model">The wrapped model.</param>
        public SelectProgramMetadataViewModel(IProgramMetadata model)
        {
            this.Model = model;
            // The toggle goes through the IsSelected setter so the change notification fires. The
            // command has no CanExecute, so it is always enabled.
            this.ToggleIsSelectedCommand = new RelayCommand(() => this.IsSelected = !this.IsSelected);
        }

        /// <summary>
        /// Gets the wrapped model instance.
        /// </summary>
        public IProgramMetadata Model { get; }

        /// <summary>
        /// Gets a command that can be bound to an action to toggle this instance's <see cref="IsSelected"/> value.
        /// </summary>
        public ICommand ToggleIsSelectedCommand { get; }

        /// <summary>
        /// Gets or sets whether this program should be a member of the set of selected programs to pass to the program removal handler.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _selected;
            }

            set
            {
                // Notification is raised only when the value really changes, so bulk select and
                // deselect raise events only for items whose state flips.
                if (_selected != value)
                {
                    _selected = value;
                    this.SafeRaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <inheritdoc cref="IProgramMetadata.Identifier" />
        public int Identifier => this.Model.Identifier;

        /// <inheritdoc cref="IProgramMetadata.Name"/>
        public string Title => this.Model.Name;

        /// <inheritdoc cref="IProgramMetadata.IconSourcePath"/>
        public string IconSourcePath => this.Model.IconSourcePath;

        /// <inheritdoc cref="IProgramMetadata.IconSourceUri"/>
        public Uri IconSourceUri => this.Model.IconSourceUri;
    }
}
