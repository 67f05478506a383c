/*
 * Collects a snapshot of the hardware and operating system through WMI. The constructor runs one
 * query per component in sequence and stores each result. Each static Get method issues a single
 * WQL select and copies chosen properties into the matching model class. The single-instance ones
 * (OS, processor, BIOS, computer system) take only the first result and return null when there is
 * none. The multi-instance ones build a list that is empty when nothing matches. Any exception
 * from a query or a property read propagates and aborts construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Igloo.Core.WIN32
{
    internal class SystemInfo
    {
        internal OS OS { get; set; }
        internal Processor Processor { get; set; }
        internal List<VideoController> VideoControllers { get; set; }
        internal List<RAM> RAMs { get; set; }
        /// <summary>
        /// Sums each module's already truncated gigabytes, so two 8589934592-byte modules give 8 +
        /// 8 = 16, not 17.
        /// </summary>
        public int RAMTotalCapacityGigabytes => RAMs.Sum(s => s.CapacityGigabytes);
        internal List<Storage> Storages { get; set; }
        internal BIOS BIOS { get; set; }
        internal ComputerSystem ComputerSystem { get; set; }
        internal List<Display> Displays { get; set; }
        internal Power Power { get; set; }

        internal SystemInfo()
        {
            // Queries run one after another in this order and nothing is cached, so each new
            // SystemInfo queries WMI again.
            OS = GetOSData();
            Processor = GetProcessorData();
            VideoControllers = GetVideoControllersData();
            RAMs = GetRAMsData();
            Storages = GetStoragesData();
            BIOS = GetBIOSData();
            ComputerSystem = GetComputerSystemData();
        }

        internal static OS GetOSData()
        {
            var managementObjectSearcher = new ManagementObjectSearcher("select * from Win32_OperatingSystem");
            // OfType filters the collection to ManagementObject before FirstOrDefault, so an empty
            // result set yields null instead of throwing.
            var managementObject = managementObjectSearcher.Get().OfType<ManagementObject>().FirstOrDefault();
            if (managementObject == null)
                return null;

            // Caption, OSArchitecture and Version must be non-null, since ToString is called on
            // them directly. BuildNumber is a string property that Convert.ToInt32 parses, and a
            // null value becomes 0.
            var instance = new OS()
            {
                Caption = managementObject["Caption"].ToString(),
                OSArchitecture = managementObject["OSArchitecture"].ToString(),
                Build = Convert.ToInt32(managementObject["BuildNumber"]),
                Version = managementObject["Version"].ToString()
            };

            return instance;
        }

        internal static Processor GetProcessorData()
        {
            var managementObjectSearcher = new ManagementObjectSearcher("select * from Win32_Processor");
            // When several processor instances exist, only the first is read, so the core counts
            // describe a single socket.
            var managementObject = managementObjectSearcher.Get().OfType<ManagementObject>().FirstOrDefault();
            if (managementObject == null)
                return null;

            // Numeric properties pass through Convert.ToInt32, which turns a null value into 0;
            // Name must be present.
            var instance = new Processor()
            {
                Name = managementObject["Name"].ToString(),
                Architecture = Convert.ToInt32(managementObject["Architecture"]),
                CurrentClockSpeed = Convert.ToInt32(managementObject["CurrentClockSpeed"]),
                MaxClockSpeed = Convert.ToInt32(managementObject["MaxClockSpeed"]),
                NumberOfCores = Convert.ToInt32(managementObject["NumberOfCores"]),
                NumberOfEnabledCores = Convert.ToInt32(managementObject["NumberOfEnabledCore"]),
                NumberOfLogicalProcessors = Convert.ToInt32(managementObject["NumberOfLogicalProcessors"])
            };

            return instance;
        }

        internal static List<VideoController> GetVideoControllersData()
        {
            var managementObjectSearcher = new ManagementObjectSearcher("select * from Win32_VideoController");
            // The collection is enumerated directly, so each adapter instance WMI returns becomes
            // one entry, in enumeration order.
            var managementObjectCollection = managementObjectSearcher.Get();
            var instances = new List<VideoController>();

            foreach (var managementObject in managementObjectCollection)
            {
                // A null property (for example AdapterRAM on some virtual adapters) is kept as null,
                // or as 0 for AdapterRAM.
                var instance = new VideoController()
                {
                    Name = managementObject["Name"]?.ToString(),
                    DriverVersion = managementObject["DriverVersion"]?.ToString(),
                    DriverDateString = managementObject["DriverDate"]?.ToString(),
                    AdapterRAM = Convert.ToUInt32(managementObject["AdapterRAM"]?.ToString())
                };
                instances.Add(instance);
            }

            return instances;
        }

        /// <summary>
        /// Win32_PhysicalMemory returns one instance per installed module, so the list holds one
        /// RAM per module.
        /// </summary>
        internal static List<RAM> GetRAMsData()
        {
            var managementObjectSearcher = new ManagementObjectSearcher("select * from Win32_PhysicalMemory");
            var managementObjectCollection = managementObjectSearcher.Get();
            var instances = new List<RAM>();

            foreach (var managementObject in managementObjectCollection)
            {
                // Capacity and Speed go through Convert, so a missing value becomes 0 instead of
                // throwing.
                var instance = new RAM()
                {
                    Capacity = Convert.ToUInt64(managementObject["Capacity"]),
                    Speed = Convert.ToInt32(managementObject["Speed"])
                };
                instances.Add(instance);
            }

            return instances;
        }

        internal static List<Storage> GetStoragesData()
        {
            var managementObjectSearcher = new ManagementObjectSearcher("select * from Win32_DiskDrive");
            var managementObjectCollection = managementObjectSearcher.Get();
            var instances = new List<Storage>();

            foreach (var managementObject in managementObjectCollection)
            {
                // Name and Caption must be non-null, while a null Size becomes 0 through
                // Convert.ToUInt64.
                var instance = new Storage()
                {
                    Name = managementObject["Name"].ToString(),
                    Caption = managementObject["Caption"].ToString(),
                    Size = Convert.ToUInt64(managementObject["Size"])
                };
                instances.Add(instance);
            }

            return instances;
        }

        internal static BIOS GetBIOSData()
        {
            var managementObjectSearcher = new ManagementObjectSearcher("select * from Win32_BIOS");
            var managementObject = managementObjectSearcher.Get().OfType<ManagementObject>().FirstOrDefault();
            if (managementObject == null)
                return null;

            // All three properties are read with a direct ToString, so each must be present.
            var instance = new BIOS()
            {
                Name = managementObject["Name"].ToString(),
                Version = managementObject["Version"].ToString(),
                Manufacturer = managementObject["Manufacturer"].ToString()
            };

            return instance;
        }

        internal static ComputerSystem GetComputerSystemData()
        {
            var managementObjectSearcher = new ManagementObjectSearcher("select * from Win32_ComputerSystem");
            var managementObject = managementObjectSearcher.Get().OfType<ManagementObject>().FirstOrDefault();
            if (managementObject == null)
                return null;

            // Manufacturer and Model likewise require non-null values.
            var instance = new ComputerSystem
            {
                Manufacturer = managementObject["Manufacturer"].ToString(),
                Model = managementObject["Model"].ToString()
            };

            return instance;
        }
    }
}
