/*
 * Builds the driver tab's list of graphics driver groups from the system information service and
 * rebuilds it whenever a SystemHardwareChangedMessage arrives. The constructor registers the
 * message handler. Both initialization and each message go through RefreshViewAsync, which turns
 * each group the service returns into a DriversItemViewModel holding SystemItemViewModels. The
 * message path asks the service to refresh driver updates before rebuilding, and each rebuild ends
 * with another refresh request. A command opens the driver version history dialog.
 */
using GalaSoft.MvvmLight.Messaging;
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.SystemInfomation;
using MIVOVEX.Core.ViewModel;
using MIVOVEX.Core.ViewModel.System;
using ML.CommonLibrary.Logging;
using Nito.Mvvm;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.UI.Xaml.Media;


namespace MIVOVEX.Core.ViewModel.System
{
    public class DriversViewModel : AsyncBaseViewModel
    {
        public CustomUISettings CustomSettings;
        private IList<SystemItemViewModel> _items;
        private IList<DriversItemViewModel> _graphicsItems;

        public DriversViewModel() : base()
        {
            _items = new List<SystemItemViewModel>();
            CustomSettings = CustomUISettings.Instance;
            _graphicsItems = new List<DriversItemViewModel>();
            ShowVersionHistoryCommand = new AsyncCommand(ShowVersionHistoryAsync);
            // Registration ties this instance to the messenger's hardware-change broadcasts, so
            // every such message from then on triggers a driver refresh and a rebuild of
            // GraphicsItems.
            GetService<IMessenger>().Register<SystemHardwareChangedMessage>(this, OnNotifySystemHardwareChangedMessage);
        }

        public Windows.UI.Xaml.Media.FontFamily FontFamily
        {
            get { return CustomUISettings.Instance.FontFamily; }
        }

        public Windows.UI.Xaml.Media.SolidColorBrush TextColor
        {
            get { return CustomSettings.ListTextColor; }
        }

        public ICommand ShowVersionHistoryCommand { get; }

        public TranslatedText Title
        {
            get { return TranslatedText.FromId(TranslationId.System_Tab_Title_Driver); }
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

        public IList<DriversItemViewModel> GraphicsItems
        {
            get { return _graphicsItems; }
            // Unlike Items, this setter raises PropertyChanged on every assignment, even when the
            // same list is assigned again.
            set
            {
                _graphicsItems = value;
                SafeRaisePropertyChanged("GraphicsItems");
            }
        }

        protected override async Task OnInitializeViewModelAsync()
        {
            await RefreshViewAsync();
        }

        /// <summary>
        /// Runs on each hardware-change message. Driver update data is refreshed in the service
        /// before the view is rebuilt, so the rebuild reads current data. Because the method is
        /// async void, the messenger does not wait for it to finish.
        /// </summary>
        private async void OnNotifySystemHardwareChangedMessage(SystemHardwareChangedMessage obj)
        {
            ISystemInformationService systemInfoService = GetService<ISystemInformationService>();
            await systemInfoService.RefreshDriverUpdate();
            await RefreshViewAsync();
        }


        private async Task RefreshViewAsync()
        {
            ISystemInformationService service = GetService<ISystemInformationService>();
            // Each returned entry pairs a group name (Key) with its items (Value). Only the
            // Software category is requested.
            var graphicsItems = await service.GetAvailableGraphicsSystemItemsAsync(SystemItemCategoryFlags.Software);

            // Empties the list that is currently bound before the replacement is built; the new
            // list is then assigned as a whole below.
            GraphicsItems.Clear();
            var availItems = new List<DriversItemViewModel>();
            // A null or empty result is logged as an error and produces an empty GraphicsItems
            // list rather than an exception. Example: two entries with three and one items give
            // two DriversItemViewModels holding three and one SystemItemViewModels.
            if (graphicsItems != null && graphicsItems.Count > 0)
            {
                foreach (var gitem in graphicsItems)
                {
                    var vm = new DriversItemViewModel();
                    var availitems = new List<SystemItemViewModel>();
                    foreach (var citem in gitem.Value)
                    {
                        availitems.Add(new SystemItemViewModel(citem));
                    }
                    vm.Items = availitems;
                    vm.Name = gitem.Key;
                    availItems.Add(vm);
                }
            }
            else
            {
                LoggingServices.Instance.WriteLine<DriversViewModel>("RefreshViewAsync. Exception:Error Getting Graphics Items", LogLevel.Error);
            }
            GraphicsItems = availItems;
            // This is requested after GraphicsItems has been replaced, so the UI shows the groups
            // without waiting for this call.
            await service.RefreshDriverUpdate();
        }

        private async Task ShowVersionHistoryAsync()
        {
            await Dialogs.ShowDriverHistoryDialogAsync();
        }
    }
}
