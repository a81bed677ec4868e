namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// The ClientVersionConflictFault
    /// </summary>
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public class ClientVersionConflictFault : Fault
    {
        /// <summary>
        /// Initializes a new instance of the ClientVersionConflictFault class
        /// </summary>
        /// <param name="exception">ClientVersionConflictException</param>
        public ClientVersionConflictFault(ClientVersionConflictException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            // ServerProductVersion is copied so the client can compare it with its own version and
            // react. It may be null if the exception carries none.
            this.ServerProductVersion = exception.ServerProductVersion;

            // Message is set after the version. The order has no effect since the two are
            // independent.
            this.Message = exception.Message;
            if (exception.InnerException != null)
            {
                this.InnerError = new GeneralFault(exception.InnerException);
            }
        }

        /// <summary>
        /// Gets the version of the server part of the Platform
        /// </summary>
        [DataMemberAttribute]
        public Version ServerProductVersion { get; private set; }

        /// <summary>
        /// Gets the inner error occurred
        /// </summary>
        [DataMemberAttribute]
        public GeneralFault InnerError { get; private set; }
    }
}
