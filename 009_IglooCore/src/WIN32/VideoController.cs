/*
 * Describes one graphics adapter as reported by WMI, with a parsed driver date and memory sizes in
 * megabytes and gigabytes.
 */
using System;
using System.Globalization;

namespace Igloo.Core.WIN32
{
    public class VideoController
    {
        public string Name { get; set; }
        public string DriverVersion { get; set; }
        public DateTime? DriverDate
        {
            get
            {
                try
                {
                    // Takes the first eight characters as yyyyMMdd in the invariant culture. A
                    // null string, one shorter than eight characters, or an invalid date lands in
                    // the catch and yields null.
                    return DateTime.ParseExact(DriverDateString.Substring(0, 8), "yyyyMMdd",
                        CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public string DriverDateString { get; set; }
        public uint AdapterRAM { get; set; }
        /// <summary>
        /// Megabytes round while gigabytes truncate: 2147483648 bytes gives 2147 MB but 2 GB.
        /// </summary>
        public int AdapterRAMMegabytes => Convert.ToInt32(Math.Round(AdapterRAM / 1000000.0));
        public int AdapterRAMGigabytes => Convert.ToInt32(AdapterRAM / 1000000000);

        public override string ToString()
        {
            return $"{Name} - {AdapterRAMGigabytes}GB ({DriverVersion})";
        }
    }
}
