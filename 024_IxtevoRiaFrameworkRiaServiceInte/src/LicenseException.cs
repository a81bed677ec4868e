/*
 * Serializable exception for licensing failures that adds no state; each constructor forwards to
 * the matching Exception constructor, and the message-only one passes a null inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [Serializable]
    public class LicenseException : Exception
    {
        public LicenseException() : base()
        {
        }

        public LicenseException(string message) : this(message, null)
        {
        }

        public LicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected LicenseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
