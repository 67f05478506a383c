/*
 * Holds operating system caption, architecture, version string and build number; ToString joins
 * only caption and architecture.
 */
namespace Igloo.Core.WIN32
{
    public class OS
    {
        public string Caption { get; set; }
        public string OSArchitecture { get; set; }
        public string Version { get; set; }
        public int Build { get; set; }

        public override string ToString()
        {
            return $"{Caption} {OSArchitecture}";
        }
    }
}
