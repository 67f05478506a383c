/*
 * Holds processor details read from WMI and derives a compact platform identifier from the
 * processor name.
 */
using System.Text.RegularExpressions;

namespace Igloo.Core.WIN32
{
    public class Processor
    {
        /// <summary>
        /// Re-evaluated on each read. For example, "Example CPU X5-1234H @ 2.40GHz" matches
        /// "X5-1234H" and yields "X51234H"; no match gives an empty string.
        /// </summary>
        public string ApiPlatformId => new Regex(@"\w\d*-*\d[\d\w]\d{1,2}\w*").Match(Name).Value.Replace("-", string.Empty);

        public string Name { get; set; }
        public int Architecture { get; set; }
        public int CurrentClockSpeed { get; set; }
        public int MaxClockSpeed { get; set; }
        public int NumberOfCores { get; set; }
        public int NumberOfEnabledCores { get; set; }
        public int NumberOfLogicalProcessors { get; set; }

        public override string ToString()
        {
            return $"{Name} - {NumberOfCores}/{NumberOfLogicalProcessors} Cores";
        }
    }
}
