using System;

namespace Detection.Database
{
    /// <summary>
    /// Parses "TELVIRIX_DB_Loc=&lt;db file&gt;;TELVIRIX_DB_Key=&lt;password&gt;[;SIMULATION=True]", the
    /// string that Igloo.Core and the tray hand to SetConfigurationParameters. Parsed is true when
    /// both the location and the key are given.
    /// </summary>
    internal class ConnectionParameters
    {
        internal string Location { get; }
        internal string Key { get; }
        internal bool Simulation { get; }
        internal bool Parsed { get; }

        internal ConnectionParameters(string parameters)
        {
            if (string.IsNullOrWhiteSpace(parameters))
                return;
            foreach (var part in parameters.Split(';'))
            {
                var pair = part.Split(new[] { '=' }, 2);
                if (pair.Length != 2)
                    continue;
                switch (pair[0].Trim())
                {
                    case "TELVIRIX_DB_Loc":
                        Location = pair[1].Trim();
                        break;
                    case "TELVIRIX_DB_Key":
                        Key = pair[1];
                        break;
                    case "SIMULATION":
                        Simulation = bool.TryParse(pair[1].Trim(), out var simulation) && simulation;
                        break;
                }
            }
            Parsed = !string.IsNullOrWhiteSpace(Location) && !string.IsNullOrEmpty(Key);
        }
    }
}
