using System.Collections.Generic;

namespace Igloo.Core.TELVIRIX.Config
{
    /// <summary>
    /// Pairs a file name and a resolution flag with its sections; FileSections stays null until
    /// assigned.
    /// </summary>
    public class SettingsFile
    {
        public string FileName { get; set; }
        public bool ContainsResolution { get; set; }
        public List<FileSection> FileSections { get; set; }
    }
}
