/*
 * Reports processor, core and logical-processor counts and the machine name. The first two come
 * from WMI queries, which need Windows; the last two come from Environment.
 */
using System;
using System.Management;

namespace Brimerel.MIP.Platform.Common
{
    public class ComputerInfo
    {
        /// <summary>
        /// Takes NumberOfProcessors from the first Win32_ComputerSystem result and returns 0 if the
        /// query yields none.
        /// </summary>
        public static int ProcessorCount()
        {
            using (var searcher = new ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
            using (var items = searcher.Get())
            {
                foreach (var item in items)
                {
                    return int.Parse(item["NumberOfProcessors"].ToString());
                }
            }

            return 0;
        }

        /// <summary>
        /// Sums NumberOfCores over every Win32_Processor instance, so two sockets with 8 cores each
        /// give 16.
        /// </summary>
        public static int CoreCount()
        {
            int cores = 0;
            using (var searcher = new ManagementObjectSearcher("Select * from Win32_Processor"))
            using (var items = searcher.Get())
            {
                foreach (var item in items)
                {
                    cores += int.Parse(item["NumberOfCores"].ToString());
                }
            }

            return cores;
        }

        public static int LogicalProcessors()
        {
            return Environment.ProcessorCount;
        }

        public static string ComputerName()
        {
            return Environment.MachineName;
        }
    }
}
