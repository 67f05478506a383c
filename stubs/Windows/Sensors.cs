// Stand-in for Windows.Devices.Sensors.LightSensor (WinRT): the ambient light sensor of this
// machine, an industrial-I/O device with an illuminance channel under /sys/bus/iio/devices.
using System.IO;
using System.Linq;

namespace Windows.Devices.Sensors
{
    public sealed class LightSensor
    {
        private LightSensor()
        {
        }

        /// <summary>The machine's light sensor; null when it has none.</summary>
        public static LightSensor GetDefault()
        {
            const string devices = "/sys/bus/iio/devices";
            var found = Directory.Exists(devices) && Directory.EnumerateDirectories(devices)
                .Any(d => Directory.EnumerateFiles(d, "in_illuminance*").Any());
            return found ? new LightSensor() : null;
        }
    }
}
