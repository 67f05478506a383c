/*
 * Describes one memory module; gigabytes use decimal division and truncate, so 8589934592 bytes
 * gives 8.
 */
using System;

namespace Igloo.Core.WIN32
{
    public class RAM
    {
        public ulong Capacity { get; set; }
        public int CapacityGigabytes => Convert.ToInt32(Capacity / 1000000000);

        public int Speed { get; set; }

        public override string ToString()
        {
            return $"{CapacityGigabytes}GB @ {Speed}MHz";
        }
    }
}
