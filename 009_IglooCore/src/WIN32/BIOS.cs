/*
 * Holds BIOS name, manufacturer and version; ToString shows only name and version.
 */
namespace Igloo.Core.WIN32
{
    public class BIOS
    {
        public string Name { get; set; }
        public string Manufacturer { get; set; }
        public string Version { get; set; }

        public override string ToString()
        {
            return $"{Name} - {Version}";
        }
    }
}
