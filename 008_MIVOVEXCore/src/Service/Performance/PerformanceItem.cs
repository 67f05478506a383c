using System;

namespace MIVOVEX.Core.Service.Performance
{
    /// <summary>
    /// One live performance readout: its latest and previous value and the range seen.
    /// </summary>
    public class PerformanceItem
    {
        public PerformanceItem(PerformanceItemType type)
        {
            Type = type;
        }

        public PerformanceItemType Type { get; }

        public string Details { get; set; }

        public double Value { get; set; }

        public double LastValue { get; set; }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }
    }

    /// <summary>
    /// Names the item whose value changed.
    /// </summary>
    public class PerformanceArgs : EventArgs
    {
        public PerformanceArgs(PerformanceItem item)
        {
            Item = item;
        }

        public PerformanceItem Item { get; }
    }
}
