/*
 * Shows GPU performance. Initialization takes the GPU usage item from the performance service and
 * wraps it as Performance, then loads graphics-hardware system items from the system information
 * service into Items. Within this class, only initialization assigns either value.
 */
using MIVOVEX.Core.Service.Localization;
using MIVOVEX.Core.Service.Performance;
using MIVOVEX.Core.Service.SystemInfomation;
using Nito.Mvvm;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace MIVOVEX.Core.ViewModel.System
{
    public class GPUPerformanceViewModel : AsyncBaseViewModel
    {
        private PerformanceItemViewModel _gpuPerf;
        private IList<SystemItemViewModel> _items;
 
        public GPUPerformanceViewModel() : base()
        {
            _items = new List<SystemItemViewModel>();
        }

        public TranslatedText Title
        {
            get { return TranslatedText.FromId(TranslationId.System_Tab_Title_GPUPerformance); }
        }

        public PerformanceItemViewModel Performance
        {
            get { return _gpuPerf; }
            // Compares by reference, so assigning the same instance raises no PropertyChanged.
            private set {
                if (_gpuPerf != value)
                {
                    _gpuPerf = value;
                    SafeRaisePropertyChanged("Performance");
                }
            }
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

        protected override async Task OnInitializeViewModelAsync()
        {
            PerformanceItem gpu = GetService<IPerformanceService>().GetPerformanceItem(PerformanceItemType.GPU_USAGE);
            Performance = new PerformanceItemViewModel(gpu);
            var systemInfoService = GetService<ISystemInformationService>();
            // Each returned item becomes one SystemItemViewModel in the same order. Items is
            // replaced in a single assignment, so bindings see one change.
            var temp = await systemInfoService.GetAvailableSystemItemsAsync(SystemItemCategoryFlags.GraphicsHardware);
            var availItems = new List<SystemItemViewModel>();
            foreach (var item in temp)
            {
                availItems.Add(new SystemItemViewModel(item));
            }
            Items = availItems;
        }
    }
}
