/*
 * Serializable exception for a database version conflict that adds no state; its constructors only
 * forward the message and inner exception to Exception, and the message-only one passes a null
 * inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [Serializable]
    public class DatabaseVersionConflictException : Exception
    {
        public DatabaseVersionConflictException() : base()
        {
        }

        public DatabaseVersionConflictException(string message) : this(message, null)
        {
        }

        public DatabaseVersionConflictException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected DatabaseVersionConflictException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
