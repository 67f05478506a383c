/*
 * Represents one named group of system items for a list: the group name, its child item view
 * models, the shared font and list text colour, and a command that opens the driver version
 * history dialog. Name and Items raise change notifications when set, and Title reads Name.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading.Tasks;
using MIVOVEX.Core.Service;
using MIVOVEX.Core.Service.Localization;
using Nito.Mvvm;
using Windows.UI.Xaml.Media;


namespace MIVOVEX.Core.ViewModel.System
{
    /// <seealso cref="MIVOVEX.Core.ViewModel.Interfaces.AsyncBaseViewModel" />
    public class DriversItemViewModel : AsyncBaseViewModel
    {
        public CustomUISettings CustomSettings;

        public DriversItemViewModel()
        {
            _items = new List<SystemItemViewModel>();
            CustomSettings = CustomUISettings.Instance;
            // The command runs ShowVersionHistoryAsync and ignores any parameter passed from the
            // binding.
            ShowVersionHistoryCommand = new AsyncCommand(ShowVersionHistoryAsync);
        }
        
        /// <value>The text font family.</value>
        public FontFamily FontFamily => CustomUISettings.Instance.FontFamily;

        /// <value>The color of the text.</value>
        public SolidColorBrush TextColor => CustomSettings.ListTextColor;

        public ICommand ShowVersionHistoryCommand { get; }

        public string Title => Name;

        /// <value>The name.</value>
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                SafeRaisePropertyChanged(nameof(Name));
            }
        }

        /// <value>The items.</value>
        public IList<SystemItemViewModel> Items
        {
            get => _items;
            set
            {
                // Raises a notification only when a different list instance is assigned; changes
                // inside the same list are not reported here.
                if (_items != value)
                {
                    _items = value;
                    SafeRaisePropertyChanged(nameof(Items));
                }
            }
        }

        private async Task ShowVersionHistoryAsync()
        {
            await Dialogs.ShowDriverHistoryDialogAsync();
        }

        private IList<SystemItemViewModel> _items;
        /// <summary>
        /// Starts empty rather than null, so Name and Title bind to an empty string until a name is
        /// set.
        /// </summary>
        private string _name = string.Empty;
    }
}
