/*
 * Wraps one PerformanceItem for display: it picks a title and icon from the item's type and turns
 * the model's value into a percentage of its min–max range. On construction it subscribes to the
 * performance service's PerformanceChanged event and keeps only events for this item's type. It
 * samples them every half second and, on the dispatcher scheduler, recomputes the percentage and
 * raises property changes. The event only triggers the update; the numbers are read from the model
 * itself.
 */
using MIVOVEX.Core.Model;
using MIVOVEX.Core.Service.Performance;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;

namespace MIVOVEX.Core.ViewModel.System
{
    public class PerformanceItemViewModel : BaseViewModel
    {
        private readonly PerformanceItem _model;

        public PerformanceItemViewModel(PerformanceItem model)
        {
            _model = model;

            SubscribeToUpdates();
        }

        /// <summary>
        /// Each type has a fixed English label, and a type not listed falls back to "Metric".
        /// </summary>
        public string Title
        {
            get
            {
                switch (_model.Type)
                {
                    case PerformanceItemType.CPU_USAGE:
                        return "Processor (CPU)";
                    case PerformanceItemType.GPU_USAGE:
                        return "Graphics (GPU)";
                    case PerformanceItemType.GPU_MEMORY:
                        return "GPU Memory";
                    case PerformanceItemType.SYSTEM_MEMORY:
                        return "System Memory";
                    case PerformanceItemType.NETWORK_BANDWIDTH:
                        return "Network";
                    case PerformanceItemType.DISPLAY_FPS:
                        return "Display";
                }
                return "Metric";
            }
        }

        /// <summary>
        /// Both memory types share the RAM icon, and any other type shows the CPU icon.
        /// </summary>
        public IconType IconType
        {
            get
            {
                switch (_model.Type)
                {
                    case PerformanceItemType.CPU_USAGE:
                        return IconType.CPU;
                    case PerformanceItemType.GPU_USAGE:
                        return IconType.GPU;
                    case PerformanceItemType.GPU_MEMORY:
                        return IconType.RAM;
                    case PerformanceItemType.SYSTEM_MEMORY:
                        return IconType.RAM;
                    case PerformanceItemType.NETWORK_BANDWIDTH:
                        return IconType.Network;
                    case PerformanceItemType.DISPLAY_FPS:
                        return IconType.Display;
                    default:
                        return IconType.CPU;
                }
            }
        }

        public string Details => _model.Details;

        public double Value => _model.Value;

        public double LastValue => _model.LastValue;

        public double MinValue => _model.MinValue;

        public double MaxValue => _model.MaxValue;

        public double ValuePercentage { get; private set; }

        public string ValuePercentageText { get; private set; } = null;

        /// <summary>
        /// Clamps Value into the MinValue–MaxValue range, scales it to 0–100 rounded to two
        /// decimals, and truncates it for the text. For example, with Min 0 and Max 200, Value 150
        /// gives 0.75, 75 and "75%", while Value 250 is clamped to 200 and gives "100%". With Min 0
        /// and Max 100, Value 33.337 gives 33.34 and "33%".
        /// </summary>
        private void OnValueUpdate()
        {
            double current = Math.Min(MaxValue, Math.Max(MinValue, Value));
            double currentPercentage = ((current - MinValue) / (MaxValue - MinValue));
            ValuePercentage = Math.Round(currentPercentage * 100.0f, 2);
            ValuePercentageText = Math.Floor(ValuePercentage).ToString() + "%";

            RaisePropertyChanged(nameof(Value));
            RaisePropertyChanged(nameof(ValuePercentage));
            RaisePropertyChanged(nameof(ValuePercentageText));
            RaisePropertyChanged(nameof(LastValue));
        }

        private void SubscribeToUpdates()
        {
            IPerformanceService performanceService = GetService<IPerformanceService>();

            // Sample emits only the latest matching event in each half-second window, so bursts
            // collapse into one update. ObserveOn raises the property changes on the dispatcher,
            // and the cast requires the registered dispatcher helper to be an IScheduler,
            // otherwise the constructor throws.
            Observable
                .FromEventPattern<PerformanceArgs>(performanceService, "PerformanceChanged")
                .Where(x => x.EventArgs.Item.Type == _model.Type)
                .Sample(TimeSpan.FromSeconds(0.5))
                .ObserveOn((IScheduler)GetService<Util.IDispatcherHelper>())
                .Subscribe((x) =>
                {
                    OnValueUpdate();
                });
        }
    }
}
