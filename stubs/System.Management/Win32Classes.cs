// Stand-in for Windows' WMI provider of the Win32_* classes: answers each class that the project
// queries from this machine (/proc, /sys, /etc/os-release, /lib/modules). A property the machine
// does not expose is null, as in WMI; numbers carry the CIM types that WMI gives them.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace System.Management
{
    internal static class Win32Classes
    {
        private const string Dmi = "/sys/class/dmi/id/";

        // Win32_PhysicalMemory.MemoryType for each SMBIOS memory type code (0 is unknown).
        private static readonly ushort[] MemoryTypes = { 0, 1, 0, 2, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 0, 0, 0, 24, 25, 26 };

        /// <summary>
        /// Only eight class names are answered, matched without regard to case, and any other class
        /// throws ManagementException, whereas WMI on Windows serves many more Win32_* classes.
        /// </summary>
        internal static IEnumerable<Dictionary<string, object>> GetInstances(string className)
        {
            switch (className.ToLowerInvariant())
            {
                case "win32_processor":
                    return Processors();
                case "win32_operatingsystem":
                    return new[] { OperatingSystem() };
                case "win32_computersystem":
                    byte[] fadt = ReadBytes("/sys/firmware/acpi/tables/FACP");
                    return new[] { Instance(("Name", Environment.MachineName), ("Manufacturer", Read(Dmi + "sys_vendor")), ("Model", Read(Dmi + "product_name")),
                        // The FADT's Preferred_PM_Profile, which Windows reports as PCSystemType.
                        ("PCSystemType", fadt != null && fadt.Length > 45 ? (ushort?)fadt[45] : null)) };
                case "win32_baseboard":
                    return new[] { Instance(("Manufacturer", Read(Dmi + "board_vendor")), ("Product", Read(Dmi + "board_name")), ("SerialNumber", Read(Dmi + "board_serial"))) };
                case "win32_bios":
                    return new[] { Instance(("Name", Read(Dmi + "bios_version")), ("Version", Read(Dmi + "bios_version")), ("Manufacturer", Read(Dmi + "bios_vendor"))) };
                case "win32_videocontroller":
                    return VideoControllers();
                case "win32_diskdrive":
                    return DiskDrives();
                case "win32_physicalmemory":
                    return PhysicalMemory();
                default:
                    throw new ManagementException("Invalid class");
            }
        }

        private static List<Dictionary<string, object>> Processors()
        {
            // /proc/cpuinfo holds a block per logical processor; WMI gives an instance per socket.
            var logical = File.ReadAllText("/proc/cpuinfo").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(block => Fields(block.Split('\n'), ':')).Where(fields => fields.ContainsKey("processor"));
            return logical.GroupBy(fields => Field(fields, "physical id") ?? "0").Select(socket =>
            {
                var first = socket.First();
                int cores = socket.Select(fields => Field(fields, "core id")).Where(id => id != null).Distinct().Count();
                return Instance(
                    ("DeviceID", "CPU" + socket.Key),
                    ("Name", Field(first, "model name")),
                    ("Manufacturer", Field(first, "vendor_id")),
                    ("SystemName", Environment.MachineName),
                    ("Architecture", Architecture()),
                    ("CurrentClockSpeed", (uint?)Number(Field(first, "cpu MHz"))),
                    // Without cpufreq (e.g. in a virtual machine) the rate /proc/cpuinfo gives.
                    ("MaxClockSpeed", (uint?)(Number(Read($"/sys/devices/system/cpu/cpu{Field(first, "processor")}/cpufreq/cpuinfo_max_freq")) / 1000 ?? Number(Field(first, "cpu MHz")))),
                    ("NumberOfCores", (uint?)Number(Field(first, "cpu cores"))),
                    ("NumberOfEnabledCore", cores > 0 ? (uint?)cores : null),
                    ("NumberOfLogicalProcessors", (uint)socket.Count()));
            }).ToList();
        }

        private static ushort? Architecture()
        {
            switch (RuntimeInformation.OSArchitecture)
            {
                case System.Runtime.InteropServices.Architecture.X86: return 0;
                case System.Runtime.InteropServices.Architecture.Arm: return 5;
                case System.Runtime.InteropServices.Architecture.X64: return 9;
                case System.Runtime.InteropServices.Architecture.Arm64: return 12;
                default: return null;
            }
        }

        private static Dictionary<string, object> OperatingSystem()
        {
            var osRelease = Fields(ReadLines("/etc/os-release"), '=');
            return Instance(
                ("Caption", Field(osRelease, "PRETTY_NAME")?.Trim('"')),
                ("Version", Read("/proc/sys/kernel/osrelease")),
                // The kernel's build count: "#1 SMP ..." gives 1.
                ("BuildNumber", Group(Read("/proc/sys/kernel/version"), @"^#(\d+)")),
                ("OSArchitecture", Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit"),
                ("TotalVisibleMemorySize", Number(Group(Read("/proc/meminfo"), @"MemTotal:\s*(\d+) kB"))),
                ("FreePhysicalMemory", Number(Group(Read("/proc/meminfo"), @"MemAvailable:\s*(\d+) kB"))));
        }

        private static List<Dictionary<string, object>> VideoControllers()
        {
            if (!Directory.Exists("/sys/class/drm"))
                return new List<Dictionary<string, object>>();
            return Directory.GetFileSystemEntries("/sys/class/drm").Where(card => Regex.IsMatch(Path.GetFileName(card), @"^card\d+$"))
                .OrderBy(card => int.Parse(Path.GetFileName(card).Substring(4), CultureInfo.InvariantCulture)).Select(card =>
                {
                    var uevent = Fields(ReadLines(card + "/device/uevent"), '=');
                    string driver = Field(uevent, "DRIVER");
                    ulong? vram = Number(Read(card + "/device/mem_info_vram_total"));
                    return Instance(
                        ("Name", PciName(Field(uevent, "PCI_ID")) ?? driver),
                        // An in-tree driver carries the kernel's release as its version.
                        ("DriverVersion", driver == null ? null : Read($"/sys/module/{driver.Replace('-', '_')}/version") ?? Read("/proc/sys/kernel/osrelease")),
                        ("DriverDate", ModuleDate(driver)),
                        // A uint32 in WMI, so larger memories show as 4 GB.
                        ("AdapterRAM", vram == null ? null : (uint?)Math.Min(vram.Value, uint.MaxValue)));
                }).ToList();
        }

        /// <summary>
        /// The vendor and device names that pci.ids gives a "VVVV:DDDD" id; null without pci.ids.
        /// </summary>
        private static string PciName(string pciId)
        {
            string path = new[] { "/usr/share/misc/pci.ids", "/usr/share/hwdata/pci.ids" }.FirstOrDefault(File.Exists);
            if (pciId == null || path == null)
                return null;
            string[] ids = pciId.ToLowerInvariant().Split(':');
            string vendor = null;
            foreach (string line in File.ReadLines(path))
            {
                if (vendor == null && line.StartsWith(ids[0] + "  ", StringComparison.Ordinal))
                    vendor = line.Substring(6);
                else if (vendor != null && line.StartsWith("\t" + ids[1] + "  ", StringComparison.Ordinal))
                    return vendor + " " + line.Substring(7);
                else if (vendor != null && !line.StartsWith("\t", StringComparison.Ordinal) && !line.StartsWith("#", StringComparison.Ordinal))
                    break;
            }
            return vendor;
        }

        /// <summary>
        /// The date of the driver's module file under /lib/modules; null for a driver built into the kernel.
        /// </summary>
        private static string ModuleDate(string driver)
        {
            string folder = "/lib/modules/" + Read("/proc/sys/kernel/osrelease") + "/";
            string pattern = driver == null ? null : "(^|/)" + Regex.Replace(Regex.Escape(driver), "[-_]", "[-_]") + @"\.ko(\.\w+)?$";
            string module = pattern == null ? null : ReadLines(folder + "modules.dep").Select(line => line.Split(':')[0]).FirstOrDefault(file => Regex.IsMatch(file, pattern));
            return module == null ? null : ManagementDateTimeConverter.ToDmtfDateTime(File.GetLastWriteTimeUtc(folder + module));
        }

        /// <summary>
        /// Name is the Linux device path, such as /dev/sda, whereas Windows names a disk drive in
        /// the form \\.\PHYSICALDRIVE0.
        /// </summary>
        private static List<Dictionary<string, object>> DiskDrives()
        {
            // Block devices that sit on a device (not loop, zram, dm or md); WMI lists the optical
            // drives (sr*) under another class.
            return Directory.GetFileSystemEntries("/sys/block").Select(Path.GetFileName)
                .Where(name => Directory.Exists($"/sys/block/{name}/device") && !name.StartsWith("sr", StringComparison.Ordinal)).OrderBy(name => name, StringComparer.Ordinal)
                .Select(name => Instance(
                    ("Name", "/dev/" + name),
                    ("Caption", Read($"/sys/block/{name}/device/model")),
                    // The size file counts 512-byte sectors.
                    ("Size", Number(Read($"/sys/block/{name}/size")) * 512))).ToList();
        }

        private static List<Dictionary<string, object>> PhysicalMemory()
        {
            // The SMBIOS "Memory Device" structures (type 17), one a slot.
            var modules = new List<Dictionary<string, object>>();
            if (!Directory.Exists("/sys/firmware/dmi/entries"))
                return modules;
            foreach (string entry in Directory.GetFileSystemEntries("/sys/firmware/dmi/entries", "17-*").OrderBy(entry => entry, StringComparer.Ordinal))
            {
                byte[] raw = ReadBytes(entry + "/raw");
                if (raw == null || raw.Length < 0x15)
                    continue;
                // Megabytes, or kilobytes with bit 15 set; 0x7FFF points at the extended size in
                // megabytes; 0 is an empty slot and 0xFFFF an unknown size.
                int size = BitConverter.ToUInt16(raw, 0x0C);
                if (size == 0)
                    continue;
                ulong? capacity = size == 0xFFFF ? null
                    : size == 0x7FFF && raw[1] >= 0x20 ? BitConverter.ToUInt32(raw, 0x1C) * 1048576UL
                    : (size & 0x8000) != 0 ? (ulong)(size & 0x7FFF) * 1024 : (ulong)size * 1048576;
                int type = raw[0x12];
                int speed = raw[1] >= 0x17 ? BitConverter.ToUInt16(raw, 0x15) : 0;
                modules.Add(Instance(
                    ("Capacity", capacity),
                    ("MemoryType", type < MemoryTypes.Length ? MemoryTypes[type] : (ushort)0),
                    ("SMBIOSMemoryType", (uint)type),
                    ("Speed", speed == 0 ? null : (uint?)speed)));
            }
            return modules;
        }

        private static Dictionary<string, object> Instance(params (string Name, object Value)[] properties)
        {
            var instance = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var property in properties)
                instance[property.Name] = property.Value;
            return instance;
        }

        private static Dictionary<string, string> Fields(IEnumerable<string> lines, char separator)
        {
            var fields = new Dictionary<string, string>();
            foreach (string line in lines)
            {
                int at = line.IndexOf(separator);
                if (at > 0 && !fields.ContainsKey(line.Substring(0, at).Trim()))
                    fields[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
            }
            return fields;
        }

        private static string Field(Dictionary<string, string> fields, string key)
        {
            return fields.TryGetValue(key, out string value) ? value : null;
        }

        private static string Group(string text, string pattern)
        {
            Match match = Regex.Match(text ?? string.Empty, pattern, RegexOptions.Multiline);
            return match.Success ? match.Groups[1].Value : null;
        }

        private static ulong? Number(string text)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? (ulong?)Math.Round(number) : null;
        }

        private static string Read(string path)
        {
            try
            {
                return File.ReadAllText(path).Trim();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }

        private static string[] ReadLines(string path)
        {
            return Read(path)?.Split('\n') ?? new string[0];
        }

        /// <summary>
        /// Reads to the end, since sysfs may report a binary file's length as 0.
        /// </summary>
        private static byte[] ReadBytes(string path)
        {
            try
            {
                using (var file = File.OpenRead(path))
                using (var bytes = new MemoryStream())
                {
                    file.CopyTo(bytes);
                    return bytes.ToArray();
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
