/*
 * Supplies the performance tab with one item view model for each entry reported by the performance
 * service. The items are filled in when the view model is initialized.
 */
namespace MIVOVEX.Core.ViewModel.System
{
    using Core.Service.Localization;
    using Core.Service.Performance;
    using Core.ViewModel.Common;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;
    using global::System.Threading.Tasks;

    public class PerformanceViewModel : AsyncBaseViewModel
    {
        private readonly CustomObservableCollection<PerformanceItemViewModel> _performanceItems;

        public PerformanceViewModel()
        {
            _performanceItems = new CustomObservableCollection<PerformanceItemViewModel>();
        }

        public TranslatedText Title
        {
            get { return TranslatedText.FromId(TranslationId.System_Tab_Title_Performance); }
        }

        public ObservableCollection<PerformanceItemViewModel> PerformanceItems
        {
            get { return _performanceItems; }
        }

        protected override async Task OnInitializeViewModelAsync()
        {
            // Starts the service's monitor and then reads its items. Each run of this method does
            // both again.
            this.GetService<IPerformanceService>().StartMonitor();
            var items = new List<PerformanceItemViewModel>();
            var performanceItems = this.GetService<IPerformanceService>().GetPerformanceItems();
            foreach (var performanceItem in performanceItems)
            {
                items.Add(new PerformanceItemViewModel(performanceItem));
            }

            // The new items are built in a separate list first, and then the bound collection is
            // cleared and refilled. Repeated initialization therefore replaces the entries instead
            // of appending duplicates.
            _performanceItems.Clear();
            _performanceItems.AddRange(items);
            await Task.CompletedTask;
        }
    }
}
