using System;

namespace Brimerel.MIP.Platform.Common
{
    /// <summary>
    /// Represents errors that occur during service exception
    /// (i.e. there is not initial or some other error was encountered
    /// (i.e. static methods, etc.).
    /// </summary>
    public class NotConnectedException : Exception
    {
        /// <summary>
        /// This type adds only a message constructor; there is no inner-exception overload.
        /// </summary>
        public NotConnectedException(string message) : base(message) { }
    }
}
