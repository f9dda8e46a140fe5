// Stand-in for System.Management (WMI): the instances of the WMI classes WinServiceApiHelper
// queries, read from this (Linux) machine each time they are asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace System.Management
{
    internal static class LocalMachine
    {
        /// <summary>
        /// CPUID(1) EDX feature bits, in bit order, as /proc/cpuinfo names them.
        /// </summary>
        private static readonly string[] EdxFlags = "fpu vme de pse tsc msr pae mce cx8 apic - sep mtrr pge mca cmov pat pse36 pn clflush - dts acpi mmx fxsr sse sse2 ss ht tm ia64 pbe".Split(' ');

        public static List<ManagementObject> Instances(string className)
        {
            switch (className.ToLowerInvariant())
            {
                case "win32_networkadapterconfiguration":
                    return Adapters();
                case "win32_diskdrive":
                    return Disks();
                case "win32_diskpartition":
                    return Partitions();
                case "win32_logicaldisk":
                    return LogicalDisks();
                case "win32_logicaldisktopartition":
                    return (from p in Partitions()
                            from l in p.Related["Win32_LogicalDisk"]
                            select Make("Antecedent", ObjectPath("Win32_DiskPartition", p["DeviceID"]), "Dependent", ObjectPath("Win32_LogicalDisk", l["DeviceID"]))).ToList();
                case "win32_baseboard":
                    return new List<ManagementObject> { Make("SerialNumber", Read("/sys/class/dmi/id/board_serial")) };
                case "win32_processor":
                    return new List<ManagementObject> { Make("ProcessorId", ProcessorId()) };
                default:
                    // An unknown class throws ArgumentException in this stub, unlike
                    // System.Management, which throws ManagementException ("Invalid class").
                    throw new ArgumentException("Invalid class " + className);
            }
        }

        /// <summary>
        /// One per network interface except loopback. MacAddress as Windows writes it (AA:BB:CC:DD:EE:FF).
        /// </summary>
        private static List<ManagementObject> Adapters()
        {
            var list = new List<ManagementObject>();
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                string[] ips = nic.GetIPProperties().UnicastAddresses
                    .OrderBy(a => a.Address.AddressFamily == AddressFamily.InterNetwork ? 0 : 1)
                    .Select(a => a.Address.ToString()).ToArray();
                bool enabled = nic.OperationalStatus != OperationalStatus.Down && ips.Length > 0;
                byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
                list.Add(Make("IPEnabled", enabled,
                    "MacAddress", mac.Length == 0 ? null : string.Join(":", mac.Select(b => b.ToString("X2"))),
                    "IpAddress", enabled ? ips : null));
            }
            return list;
        }

        /// <summary>
        /// Block devices with a device behind them (no loop, ram or zram). A disk is
        /// "External hard disk media" only when /sys marks it removable. A disk without a
        /// partition table counts as one partition of itself.
        /// </summary>
        private static List<ManagementObject> Disks()
        {
            var disks = new List<ManagementObject>();
            if (!Directory.Exists("/sys/block"))
            {
                return disks;
            }
            var logicalDisks = LogicalDisks();
            var mountDevices = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines("/proc/mounts"))
            {
                var fields = line.Split(' ');
                mountDevices[fields[1]] = Path.GetFileName(fields[0]);
            }
            foreach (var dir in Directory.GetDirectories("/sys/block").OrderBy(d => d))
            {
                if (!Directory.Exists(dir + "/device"))
                {
                    continue;
                }
                string name = Path.GetFileName(dir);
                int index = disks.Count;
                var disk = Make("Index", index,
                    "DeviceID", @"\\.\PHYSICALDRIVE" + index,
                    "MediaType", Read(dir + "/removable") == "1" ? "External hard disk media" : "Fixed hard disk media",
                    "PNPDeviceID", @"BLOCK\" + name.ToUpperInvariant() + @"\" + (Read(dir + "/serial") ?? Read(dir + "/device/serial") ?? name));
                var partNames = Directory.GetDirectories(dir).Where(p => File.Exists(p + "/partition"))
                    .OrderBy(p => int.Parse(Read(p + "/partition"))).Select(Path.GetFileName).ToList();
                if (partNames.Count == 0)
                {
                    partNames.Add(name);
                }
                var partitions = new List<ManagementObject>();
                foreach (var part in partNames)
                {
                    string id = "Disk #" + index + ", Partition #" + partitions.Count;
                    var partition = Make("DeviceID", id, "Name", id, "DiskIndex", index, "Index", partitions.Count);
                    partition.Related["Win32_LogicalDisk"] = logicalDisks.Where(l =>
                    {
                        string device;
                        return mountDevices.TryGetValue((string)l["Name"], out device) && device == part;
                    }).ToList();
                    partitions.Add(partition);
                }
                disk.Related["Win32_DiskPartition"] = partitions;
                disks.Add(disk);
            }
            return disks;
        }

        private static List<ManagementObject> Partitions()
        {
            return Disks().SelectMany(d => d.Related["Win32_DiskPartition"]).ToList();
        }

        /// <summary>
        /// One per mounted drive; Name and DeviceID are the DriveInfo name (the mount point).
        /// </summary>
        private static List<ManagementObject> LogicalDisks()
        {
            // DeviceID and Name are mount points such as "/" in this stub, where Windows gives
            // drive letters such as "C:".
            return DriveInfo.GetDrives().Select(d => Make("DeviceID", d.Name, "Name", d.Name)).ToList();
        }

        /// <summary>
        /// x86: CPUID(1) EDX then EAX in hex, as Windows reports it, from /proc/cpuinfo.
        /// ARM: the MIDR register from /sys. Otherwise null.
        /// </summary>
        private static string ProcessorId()
        {
            string midr = Read("/sys/devices/system/cpu/cpu0/regs/identification/midr_el1");
            if (midr != null)
            {
                return midr.Substring(2).ToUpperInvariant();
            }
            var info = (Read("/proc/cpuinfo") ?? "").Split('\n').TakeWhile(l => l.Trim().Length > 0)
                .Where(l => l.Contains(":")).ToDictionary(l => l.Split(':')[0].Trim(), l => l.Substring(l.IndexOf(':') + 1).Trim());
            if (!info.ContainsKey("cpu family") || !info.ContainsKey("flags"))
            {
                return null;
            }
            int family = int.Parse(info["cpu family"]), model = int.Parse(info["model"]), stepping = int.Parse(info["stepping"]);
            int eax = stepping | (model & 0xF) << 4 | Math.Min(family, 15) << 8 | (model >> 4) << 16 | Math.Max(family - 15, 0) << 20;
            var flags = info["flags"].Split(' ');
            uint edx = 0;
            for (int i = 0; i < 32; i++)
            {
                if (flags.Contains(EdxFlags[i]))
                {
                    edx |= 1u << i;
                }
            }
            return edx.ToString("X8") + eax.ToString("X8");
        }

        private static string ObjectPath(string className, object deviceId)
        {
            return @"\\" + Environment.MachineName + @"\root\cimv2:" + className + ".DeviceID=\"" + deviceId + "\"";
        }

        private static ManagementObject Make(params object[] nameValues)
        {
            var mo = new ManagementObject();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                mo[(string)nameValues[i]] = nameValues[i + 1];
            }
            return mo;
        }

        /// <summary>
        /// The trimmed content of a file, or null when it is missing or unreadable.
        /// </summary>
        private static string Read(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
            }
            catch
            {
                return null;
            }
        }
    }
}
