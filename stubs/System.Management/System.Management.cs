// Stand-in for WMI's System.Management on machines without WMI. It holds only the members that
// ComputerInfo calls and answers its two queries from the processor topology that Linux exposes
// under /sys/devices/system/cpu.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    /// <summary>
    /// Runs a WMI query. Win32_ComputerSystem gives one row with NumberOfProcessors, the count of
    /// physical packages; Win32_Processor gives one row per package with its NumberOfCores.
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string _queryString;

        public ManagementObjectSearcher(string queryString)
        {
            _queryString = queryString;
        }

        public ManagementObjectCollection Get()
        {
            // Package id to its distinct core ids, one topology folder per logical processor.
            var coresByPackage = Directory.GetDirectories("/sys/devices/system/cpu", "cpu*")
                .Select(cpu => Path.Combine(cpu, "topology"))
                .Where(Directory.Exists)
                .GroupBy(topology => File.ReadAllText(Path.Combine(topology, "physical_package_id")).Trim())
                .ToDictionary(package => package.Key,
                              package => package.Select(topology => File.ReadAllText(Path.Combine(topology, "core_id")).Trim()).Distinct().Count());

            string className = _queryString.Split(' ').Last();
            var rows = new List<ManagementBaseObject>();
            if (className == "Win32_ComputerSystem")
            {
                rows.Add(new ManagementBaseObject("NumberOfProcessors", (uint)coresByPackage.Count));
            }
            else if (className == "Win32_Processor")
            {
                rows.AddRange(coresByPackage.Values.Select(cores => new ManagementBaseObject("NumberOfCores", (uint)cores)));
            }
            else
            {
                throw new NotSupportedException("Invalid class " + className);
            }

            return new ManagementObjectCollection(rows);
        }

        /// <summary>
        /// Nothing is held between queries, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The rows of a query.
    /// </summary>
    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>, IDisposable
    {
        private readonly IList<ManagementBaseObject> _rows;

        internal ManagementObjectCollection(IList<ManagementBaseObject> rows)
        {
            _rows = rows;
        }

        public IEnumerator<ManagementBaseObject> GetEnumerator()
        {
            return _rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One row, read by property name.
    /// </summary>
    public class ManagementBaseObject
    {
        private readonly string _propertyName;
        private readonly object _value;

        internal ManagementBaseObject(string propertyName, object value)
        {
            _propertyName = propertyName;
            _value = value;
        }

        public object this[string propertyName]
        {
            get
            {
                if (propertyName != _propertyName)
                {
                    throw new ArgumentException("Not found: " + propertyName, "propertyName");
                }
                return _value;
            }
        }
    }
}
