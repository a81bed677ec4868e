namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System;
    using System.Security.Authentication;
    using System.Runtime.Serialization;

    /// <summary>
    /// The error fault for any authentication failures
    /// </summary>
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public class AuthenticationFault : Fault
    {
        /// <summary>
        /// Initializes a new instance of the AuthenticationFault class
        /// </summary>
        /// <param name="exception">the authentication exception</param>
        public AuthenticationFault(AuthenticationException exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            // Wraps the framework AuthenticationException, so any authentication error type
            // deriving from it ends up here when it reaches the converter.
            this.Message = exception.Message;
            if (exception.InnerException != null)
            {
                this.InnerError = new GeneralFault(exception.InnerException);
            }
        }

        /// <summary>
        /// Gets the inner error occurred
        /// </summary>
        [DataMemberAttribute]
        public GeneralFault InnerError { get; private set; }
    }
}
