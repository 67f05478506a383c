/*
 * Holds the machine's manufacturer and model, shown as "Manufacturer - Model" by ToString.
 */
namespace Igloo.Core.WIN32
{
    public class ComputerSystem
    {
        public string Manufacturer { get; set; }
        public string Model { get; set; }

        public override string ToString()
        {
            return $"{Manufacturer} - {Model}";
        }
    }
}
