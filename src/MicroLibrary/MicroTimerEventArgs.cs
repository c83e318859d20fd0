/*
 * Event arguments carrying four values, an int timer count and three long timings, all fixed by
 * the constructor; the private setters keep handlers from changing them.
 */
using System;

namespace MicroLibrary
{
    public class MicroTimerEventArgs : EventArgs
    {
        public MicroTimerEventArgs(
            int timerCount, long elapsedMicroseconds,
            long timerLateBy, long callbackFunctionExecutionTime)
        {
            TimerCount = timerCount;
            ElapsedMicroseconds = elapsedMicroseconds;
            TimerLateBy = timerLateBy;
            CallbackFunctionExecutionTime = callbackFunctionExecutionTime;
        }
        public int TimerCount { get; private set; }
        public long ElapsedMicroseconds { get; private set; }
        public long TimerLateBy { get; private set; }
        public long CallbackFunctionExecutionTime { get; private set; }
    }
}
