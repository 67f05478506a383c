// Stand-in for System.Management.ManagementObjectSearcher: runs a WQL query of the form
// "SELECT * | prop, prop FROM class [WHERE prop = value [AND ...]]" against the Win32_* classes
// that Win32Classes answers from this machine.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private static readonly Regex SelectQuery = new Regex(@"^\s*select\s+(?<props>.+?)\s+from\s+(?<cls>\w+)(\s+where\s+(?<where>.+?))?\s*$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Only prop = value conditions joined by AND are accepted, and anything else fails as an
        /// invalid query, whereas WQL on Windows also takes OR, LIKE, comparison operators and
        /// more.
        /// </summary>
        private static readonly Regex Condition = new Regex(@"^\s*(?<prop>\w+)\s*=\s*(?:'(?<value>[^']*)'|""(?<value>[^""]*)""|(?<value>\S+))\s*$");

        private readonly string _queryString;

        public ManagementObjectSearcher(string queryString)
        {
            _queryString = queryString;
        }

        /// <summary>
        /// Reads the machine anew on every call.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match query = SelectQuery.Match(_queryString ?? string.Empty);
            if (!query.Success)
                throw new ManagementException("Invalid query");

            string props = query.Groups["props"].Value.Trim();
            string[] selected = props == "*" ? null : props.Split(',').Select(p => p.Trim()).ToArray();
            var conditions = new List<Match>();
            if (query.Groups["where"].Success)
            {
                foreach (string part in Regex.Split(query.Groups["where"].Value, @"\s+and\s+", RegexOptions.IgnoreCase))
                {
                    Match condition = Condition.Match(part);
                    if (!condition.Success)
                        throw new ManagementException("Invalid query");
                    conditions.Add(condition);
                }
            }

            var objects = new List<ManagementBaseObject>();
            foreach (Dictionary<string, object> instance in Win32Classes.GetInstances(query.Groups["cls"].Value))
            {
                if ((selected ?? new string[0]).Concat(conditions.Select(c => c.Groups["prop"].Value)).Any(p => !instance.ContainsKey(p)))
                    throw new ManagementException("Invalid query");
                // WQL compares strings without regard to case.
                if (!conditions.All(c => string.Equals(Convert.ToString(instance[c.Groups["prop"].Value], CultureInfo.InvariantCulture), c.Groups["value"].Value, StringComparison.OrdinalIgnoreCase)))
                    continue;
                objects.Add(new ManagementObject(selected == null ? instance : selected.ToDictionary(p => p, p => instance[p], StringComparer.OrdinalIgnoreCase)));
            }
            return new ManagementObjectCollection(objects);
        }

        public void Dispose()
        {
        }
    }
}
