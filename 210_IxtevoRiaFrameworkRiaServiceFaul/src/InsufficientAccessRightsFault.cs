namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// Indicates insufficient access rights for the operation
    /// </summary>
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public class InsufficientAccessRightsFault : Fault
    {
        /// <summary>
        /// Initializes a new instance of the InsufficientAccessRightsFault class
        /// </summary>
        /// <param name="exception">The Insufficient Access Rights Exception</param>
        public InsufficientAccessRightsFault(InsufficientAccessRightsException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            // Both access kinds are sent so the client can show what was required against what the
            // user has. For example, one value for required access and one for the user's existing
            // access.
            this.RequiredAccessKind = exception.RequiredAccessKind;
            this.ExistingAccessKind = exception.ExistingAccessKind;

            this.Message = exception.Message;
            if (exception.InnerException != null)
            {
                this.InnerError = new GeneralFault(exception.InnerException);
            }
        }

        /// <summary>
        /// Gets the required access kind
        /// </summary>
        [DataMemberAttribute]
        public AccessKind RequiredAccessKind { get; private set; }

        /// <summary>
        /// Gets the existing access kind of the user
        /// </summary>
        [DataMemberAttribute]
        public AccessKind ExistingAccessKind { get; private set; }

        /// <summary>
        /// Gets the inner error occurred
        /// </summary>
        [DataMemberAttribute]
        public GeneralFault InnerError { get; private set; }
    }
}
