/*
 * Reports whether the current process is 32-bit, the inverse of Environment.Is64BitProcess.
 */
using System;

namespace Brimerel.MIP.Platform.Common
{
    public static class AssemblyTools
    {
        public static bool Isx86()
        {
            return !Environment.Is64BitProcess;
        }
    }
}
