/*
 * Lists hardware system items for the hardware tab and reloads them whenever a
 * SystemHardwareChangedMessage is received. The constructor registers the handler with the
 * messenger, and initialization calls the same handler with a new message, so the first load and
 * later reloads follow one path. The handler fetches the Hardware category from the system
 * information service and replaces Items in one assignment. Font and text color come from the
 * shared CustomUISettings instance.
 */
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.SystemInfomation;
using MIVOVEX.Core.ViewModel;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml.Media;

namespace MIVOVEX.Core.ViewModel.System
{
    public class HardwareViewModel : AsyncBaseViewModel
    {
        public CustomUISettings CustomSettings;
        private IList<SystemItemViewModel> _items;
        private IList<CapabilityItemViewModel> _capabilityItems;

        public HardwareViewModel() : base()
        {
            _items = new List<SystemItemViewModel>();
            CustomSettings = CustomUISettings.Instance;
            _capabilityItems = new List<CapabilityItemViewModel>();
            // From this point on, each hardware-change message reloads Items.
            GetService<IMessenger>().Register<SystemHardwareChangedMessage>(this, OnNotifyHardwareChanged);
        }

        public TranslatedText Title
        {
            get { return TranslatedText.FromId(TranslationId.System_Tab_Title_Hardware); }
        }


        public IList<SystemItemViewModel> Items
        {
            get { return _items; }
            private set
            {
                if (_items != value)
                {
                    _items = value;
                    SafeRaisePropertyChanged("Items");
                }
            }
        }

        public Windows.UI.Xaml.Media.FontFamily FontFamily
        {
            get { return CustomUISettings.Instance.FontFamily; }
        }

        public Windows.UI.Xaml.Media.SolidColorBrush TextColor
        {
            get { return CustomSettings.ListTextColor; }
        }

        public IList<CapabilityItemViewModel> CapabilityItems
        {
            get { return _capabilityItems; }
            // Assigning the same list reference is ignored and raises nothing.
            private set
            {
                if (_capabilityItems != value)
                {
                    _capabilityItems = value;
                    SafeRaisePropertyChanged("CapabilityItems");
                }
            }
        }

        protected override async Task OnInitializeViewModelAsync()
        {
            // The handler is async void, so initialization finishes as soon as the handler reaches
            // its first await. Items is filled later and announced through PropertyChanged. The
            // handler does not read the message argument.
            OnNotifyHardwareChanged(new SystemHardwareChangedMessage());
        }

        private async void OnNotifyHardwareChanged(SystemHardwareChangedMessage msg)
        {
            ISystemInformationService service = GetService<ISystemInformationService>();
            var temp = await service.GetAvailableSystemItemsAsync(SystemItemCategoryFlags.Hardware);
            var availItems = new List<SystemItemViewModel>();
            foreach (var item in temp)
            {
                availItems.Add(new SystemItemViewModel(item));
            }
            Items = availItems;
        }
    }
}
