namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// The login fault for any login failures
    /// </summary>
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public class LoginFault : Fault
    {
        /// <summary>
        /// Initializes a new instance of the LoginFault class
        /// </summary>
        /// <param name="exception">The login exception</param>
        public LoginFault(LoginException exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            this.Message = exception.Message;
            // LoginAttemptId is set here and serialized as a data member, so the client receives it.
            LoginAttemptId = exception.LoginAttemptId;

            // As with the other faults, the inner chain below this level is reduced to
            // GeneralFault messages.
            if (exception.InnerException != null)
            {
                this.InnerError = new GeneralFault(exception.InnerException);
            }
        }

        /// <summary>
        /// Gets the login attempt id of the corresponding login attempt
        /// </summary>
        [DataMemberAttribute]
        public long LoginAttemptId { get; private set; }

        /// <summary>
        /// Gets the inner error occurred
        /// </summary>
        [DataMemberAttribute]
        public GeneralFault InnerError { get; private set; }        
    }
}
