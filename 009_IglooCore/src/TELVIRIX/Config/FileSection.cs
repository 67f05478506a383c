using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Igloo.Core.TELVIRIX.Config
{
    /// <summary>
    /// Holds a section name, a Regex for the section, and required and optional parameter Regex
    /// lists, which both start empty.
    /// </summary>
    public class FileSection
    {
        public string SectionName { get; set; }
        public Regex Regex { get; set; }
        public List<Regex> Parameters { get; set; } = new List<Regex>();
        public List<Regex> OptionalParameters { get; set; } = new List<Regex>();
    }
}
