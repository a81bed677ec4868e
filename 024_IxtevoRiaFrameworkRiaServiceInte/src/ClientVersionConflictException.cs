/*
 * Exception for a conflict between client and server product versions that carries the server's
 * Version for whoever catches it. The two-argument constructor forwards to the three-argument one
 * with a null inner exception, and the parameterless one leaves the version null.
 */
using System;
using System.Runtime.Serialization;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    [Serializable]
    public class ClientVersionConflictException : Exception
    {
        public Version ServerProductVersion { get; private set; }

        public ClientVersionConflictException() : base()
        {
            ServerProductVersion = null;
        }

        public ClientVersionConflictException(string message, Version serverProductVersion) : this(message, null, serverProductVersion)
        {
        }

        public ClientVersionConflictException(string message, Exception innerException, Version serverProductVersion)
            : base(message, innerException)
        {
            ServerProductVersion = serverProductVersion;
        }

        /// <summary>
        /// Restores only the base Exception state, so ServerProductVersion is null on a
        /// deserialized instance.
        /// </summary>
        protected ClientVersionConflictException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
