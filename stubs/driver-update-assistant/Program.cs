// Stand-in for the driver update assistant, the program whose service the tray's DriverUpdateHandler
// reaches over the local pipe "DSAService" (one JSON line {"Method", "Args"} in, one JSON line out).
// "Scan" lists this machine's inventory (read through the WMI stand-in) and, per device, the update
// that the offers file (offers.json beside the program, or the path given on the command line)
// offers for its category when its version differs; each scan opens a new session. "Install"
// installs an update that a scan gave in that session (the device then reads the new version);
// another session or id fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Management;
using ML.CommonLibrary.Model.Bridge;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DriverUpdateAssistant
{
    /// <summary>
    /// Serves one pipe connection at a time on "DSAService", reading a single JSON line and writing
    /// a single JSON reply; a Method of "Scan" rereads the offers file and builds devices from the
    /// WMI inventory, taking for each the first offer of its category whose version differs, and
    /// any other Method is handled as Install. Scan stores its device list under a new session
    /// number. Install records the offered version in Installed, which later scans report in place
    /// of the inventory's version. Sessions and Installed are held in process memory only.
    /// </summary>
    internal static class Program
    {
        private class Offer
        {
            public string Category, Name, Version, ReleaseDate, Description, LongDescription;
        }

        private static readonly Dictionary<ulong, List<Device>> Sessions = new Dictionary<ulong, List<Device>>();
        private static readonly Dictionary<string, string> Installed = new Dictionary<string, string>();
        private static ulong _lastSession = (ulong)DateTime.UtcNow.Ticks;

        private static void Main(string[] args)
        {
            var offersFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "offers.json");
            while (true)
            {
                using (var pipe = new NamedPipeServerStream("DSAService", PipeDirection.InOut))
                {
                    Console.WriteLine("DSAService: waiting");
                    pipe.WaitForConnection();
                    var call = JObject.Parse(new StreamReader(pipe).ReadLine() ?? "{}");
                    var callArgs = (JArray)call["Args"] ?? new JArray();
                    object reply = (string)call["Method"] == "Scan"
                        ? Scan(JsonConvert.DeserializeObject<List<Offer>>(File.ReadAllText(offersFile)))
                        : Install((ulong?)callArgs.ElementAtOrDefault(0) ?? 0, (int?)callArgs.ElementAtOrDefault(1) ?? 0);
                    new StreamWriter(pipe) { AutoFlush = true }.WriteLine(JsonConvert.SerializeObject(reply));
                    Console.WriteLine($"DSAService: {call["Method"]} {callArgs.ToString(Formatting.None)}");
                }
            }
        }

        private static DriverUpdateInfo Scan(List<Offer> offers)
        {
            var inventory = Inventory("Win32_VideoController", "Graphics", "Name", "DriverVersion", "DriverDate")
                .Concat(Inventory("Win32_Processor", "Processor", "Name", null, null))
                .Concat(Inventory("Win32_BIOS", "BIOS", "Manufacturer", "Version", null))
                .Concat(Inventory("Win32_DiskDrive", "Storage", "Caption", null, null)).ToList();
            var devices = inventory.Select((item, i) =>
            {
                var version = Installed.TryGetValue(item.Category + "/" + item.Name, out var installed) ? installed : item.DriverVersion;
                var offer = offers.FirstOrDefault(o => o.Category == item.Category && o.Version != version);
                return new Device
                {
                    Id = i + 1, Name = item.Name, Category = item.Category, CurrentDriverVersion = version,
                    AvailableUpdate = offer == null ? null : new AvailableUpdate
                    {
                        Id = i + 1, Name = offer.Name, Version = offer.Version, ReleaseDate = offer.ReleaseDate,
                        Description = offer.Description, LongDescription = offer.LongDescription, IsUpdate = version != null
                    }
                };
            }).ToList();
            var session = ++_lastSession;
            Sessions[session] = devices;
            return new DriverUpdateInfo
            {
                SessionId = session, SystemInventories = inventory, Devices = devices,
                UpdateCount = devices.Count(d => d.AvailableUpdate != null), LogDirectory = Path.GetTempPath()
            };
        }

        private static DriverUpdateResult Install(ulong session, int id)
        {
            var device = Sessions.TryGetValue(session, out var devices) ? devices.FirstOrDefault(d => d.Id == id && d.AvailableUpdate != null) : null;
            if (device == null)
            {
                return new DriverUpdateResult { Success = false, Error = $"No update {id} in session {session}" };
            }
            Installed[device.Category + "/" + device.Name] = device.AvailableUpdate.Version;
            return new DriverUpdateResult { Success = true };
        }

        private static IEnumerable<SystemInventory> Inventory(string wmiClass, string category, string name, string version, string date)
        {
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM " + wmiClass))
            {
                return searcher.Get().Cast<ManagementObject>().Select(o => new SystemInventory
                {
                    Category = category, Name = o[name]?.ToString()?.Trim(), ShortDescription = wmiClass,
                    DriverVersion = version == null ? null : o[version]?.ToString(), DriverDate = date == null ? null : o[date]?.ToString()
                }).Where(item => !string.IsNullOrEmpty(item.Name)).ToList();
            }
        }
    }
}
