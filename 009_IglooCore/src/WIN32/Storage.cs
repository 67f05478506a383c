/*
 * Describes one disk drive; SizeGigabytes divides by 10^9 and truncates, so 500107862016 bytes
 * shows as 500GB.
 */
using System;

namespace Igloo.Core.WIN32
{
    public class Storage
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public ulong Size { get; set; }
        public uint SizeGigabytes => Convert.ToUInt32(Size / 1000000000);

        public override string ToString()
        {
            return $"{Caption} - {SizeGigabytes}GB";
        }
    }
}
