/*
 * Exception type that adds no state; its constructors forward the message and inner exception to
 * Exception, and the message-only one passes null.
 */
using System;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    public class NoResponseExeption : Exception
    {
        public NoResponseExeption() : base()
        {
        }

        public NoResponseExeption(string message)
            : this(message, null)
        {
        }

        public NoResponseExeption(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
