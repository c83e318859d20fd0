/*
 * Checks ComputerInfo against Environment. The package count must lie between 1 and the logical
 * processor count, and the core count between the package count and that same limit. Logical
 * processors and the machine name must equal Environment's values.
 */
using System;
using Xunit;

namespace Brimerel.MIP.Platform.Common.Tests
{
    public class ComputerInfoTests
    {
        [Fact]
        public void CountsThisMachinesProcessorsAndCores()
        {
            int packages = ComputerInfo.ProcessorCount();
            int cores = ComputerInfo.CoreCount();

            Assert.InRange(packages, 1, Environment.ProcessorCount);
            Assert.InRange(cores, packages, Environment.ProcessorCount);
            Assert.Equal(Environment.ProcessorCount, ComputerInfo.LogicalProcessors());
            Assert.Equal(Environment.MachineName, ComputerInfo.ComputerName());
        }
    }
}
