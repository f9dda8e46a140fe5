// Stand-in for System.Management (WMI), which Mono does not implement (every call throws).
// Only the types and members that WinServiceApiHelper (BRIVEVEL.Utility.WinForm.Library) calls. The instances are read from
// this machine by LocalMachine (network interfaces, /sys/block, /proc/mounts, DriveInfo, /proc/cpuinfo).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class PropertyData
    {
        public object Value { get; set; }
    }

    public class ManagementObject
    {
        /// <summary>
        /// Properties by name; WMI names are case-insensitive.
        /// </summary>
        public Dictionary<string, PropertyData> Properties { get; } = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Associated instances by class name (disk to partitions, partition to logical disks).
        /// </summary>
        internal Dictionary<string, List<ManagementObject>> Related { get; } = new Dictionary<string, List<ManagementObject>>(StringComparer.OrdinalIgnoreCase);

        public object this[string name]
        {
            get { return Properties[name].Value; }
            set { Properties[name] = new PropertyData { Value = value }; }
        }

        public ManagementObjectCollection GetRelated(string relatedClass)
        {
            List<ManagementObject> list;
            return new ManagementObjectCollection(Related.TryGetValue(relatedClass, out list) ? list : new List<ManagementObject>());
        }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementObject>, IDisposable
    {
        private readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public IEnumerator<ManagementObject> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementClass : IDisposable
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(LocalMachine.Instances(className));
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string className;

        /// <summary>
        /// Only "SELECT * FROM ClassName" is understood.
        /// </summary>
        public ManagementObjectSearcher(string queryString)
        {
            className = Regex.Match(queryString, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(LocalMachine.Instances(className));
        }

        public void Dispose()
        {
        }
    }
}
