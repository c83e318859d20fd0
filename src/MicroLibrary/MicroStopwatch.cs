/*
 * Extends Stopwatch to report elapsed time in microseconds by scaling raw ticks with the counter
 * frequency; construction throws without a high-resolution counter.
 */
using System;
using System.Diagnostics;

namespace MicroLibrary
{
    public class MicroStopwatch : Stopwatch
    {
        /// <summary>
        /// For example, a 10 MHz counter gives 0.1 microseconds per tick.
        /// </summary>
        readonly double _microSecPerTick = 1000000D / Frequency;

        public MicroStopwatch()
        {
            if (!IsHighResolution)
            {
                throw new Exception("On this system the high-resolution performance counter is not available");
            }
        }

        public long ElapsedMicroseconds
        {
            get
            {
                return (long)(ElapsedTicks * _microSecPerTick);
            }
        }
    }
}
