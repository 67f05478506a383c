/*
 * Keeps one PerformanceItem for each PerformanceItemType except MAX, all made in the constructor.
 * After StartMonitor, a thread-pool timer samples the processor counter and the WMI memory figures
 * every second. Each sample overwrites the matching item and raises PerformanceChanged for it, so
 * handlers run on that timer thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Threading;
using ML.CommonLibrary.Logging;

namespace MIVOVEX.Core.Service.Performance
{
    /// <summary>
    /// Live readouts of this machine, sampled each second once StartMonitor is called: the
    /// processor's load (its "% Processor Time" counter) and the memory in use (WMI's
    /// Win32_OperatingSystem, in GB). A readout the machine does not give (graphics, network,
    /// display rate) keeps no value and raises no change.
    /// </summary>
    public class PerformanceService : IPerformanceService
    {
        private readonly Dictionary<PerformanceItemType, PerformanceItem> _items;
        private PerformanceCounter _processor;
        private Timer _timer;

        public PerformanceService()
        {
            // MAX is left out, so asking GetPerformanceItem for it throws KeyNotFoundException.
            _items = Enum.GetValues(typeof(PerformanceItemType)).Cast<PerformanceItemType>().Where(t => t != PerformanceItemType.MAX)
                .ToDictionary(t => t, t => new PerformanceItem(t));
        }

        public event EventHandler<EventArgs> ItemsChanged;
        public event EventHandler<PerformanceArgs> PerformanceChanged;

        public IList<PerformanceItem> GetPerformanceItems() => _items.Values.ToList();

        public PerformanceItem GetPerformanceItem(PerformanceItemType type) => _items[type];

        public void StartMonitor()
        {
            // A second call returns here, so there is a single timer.
            if (_timer != null)
                return;
            try
            {
                _processor = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                // A rate counter's first NextValue returns 0 because it needs two readings;
                // reading it once here makes the first timed sample a real load.
                _processor.NextValue();
            }
            catch (Exception e)
            {
                // Without the counter the timer still starts and memory is still sampled; only the
                // CPU item stays unchanged.
                LoggingServices.Instance.WriteLine<PerformanceService>("StartMonitor. no processor counter: " + e.Message, LogLevel.Error);
            }
            _timer = new Timer(_ => Sample(), null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
        }

        private void Sample()
        {
            if (_processor != null)
            {
                Update(PerformanceItemType.CPU_USAGE, _processor.NextValue(), 100, null);
            }
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT TotalVisibleMemorySize, FreePhysicalMemory FROM Win32_OperatingSystem"))
                {
                    foreach (ManagementObject os in searcher.Get())
                    {
                        // Both in KB.
                        var total = Convert.ToDouble(os["TotalVisibleMemorySize"]) / 1048576;
                        // Dividing kilobytes by 1,048,576 (1024 × 1024) gives gigabytes. A total
                        // of 16,777,216 KB is 16.0 GB; with 4,194,304 KB free, used is 12.0 GB,
                        // shown as "12.0 / 16.0 GB".
                        var used = total - Convert.ToDouble(os["FreePhysicalMemory"]) / 1048576;
                        Update(PerformanceItemType.SYSTEM_MEMORY, used, total, $"{used:0.0} / {total:0.0} GB");
                    }
                }
            }
            catch (Exception e)
            {
                LoggingServices.Instance.WriteLine<PerformanceService>("Sample. memory: " + e.Message, LogLevel.Error);
            }
        }

        private void Update(PerformanceItemType type, double value, double max, string details)
        {
            var item = _items[type];
            // The previous reading moves to LastValue before it is replaced, so both readings are
            // available to handlers.
            item.LastValue = item.Value;
            item.Value = value;
            item.MaxValue = max;
            // Without details, the value is shown rounded as a percent: 37.6 becomes "38%".
            item.Details = details ?? $"{value:0}%";
            PerformanceChanged?.Invoke(this, new PerformanceArgs(item));
        }
    }
}
