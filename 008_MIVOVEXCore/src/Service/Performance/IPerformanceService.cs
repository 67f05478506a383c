/*
 * Declares a performance monitor that returns per-metric items, looked up by PerformanceItemType,
 * and raises events when the item list or the readings change.
 */
using System;
using System.Collections.Generic;

namespace MIVOVEX.Core.Service.Performance
{
    public interface IPerformanceService
    {
        event EventHandler<EventArgs> ItemsChanged;
        event EventHandler<PerformanceArgs> PerformanceChanged;

        IList<PerformanceItem> GetPerformanceItems();
        PerformanceItem GetPerformanceItem(PerformanceItemType type);
        void StartMonitor();
    }

    public enum PerformanceItemType
    {
        CPU_USAGE,
        SYSTEM_MEMORY,
        GPU_USAGE,
        GPU_MEMORY,
        NETWORK_BANDWIDTH,
        DISPLAY_FPS,
        /// <summary>
        /// MAX has the value 6, one past DISPLAY_FPS, which equals the number of members declared
        /// before it.
        /// </summary>
        MAX
    }
}
