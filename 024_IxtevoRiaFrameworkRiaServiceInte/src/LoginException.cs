/*
 * Exception for the login process that can carry a login attempt id. Only the four-argument
 * constructor sets LoginAttemptId; the others leave it at 0, which cannot be told apart from an
 * explicit 0.
 */
using System;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    /// <summary>
    ///   an exception that may be thown in the login process
    /// </summary>
    public class LoginException : Exception
    {
        public long LoginAttemptId { get; private set; }

        public LoginException() : base()
        {
        }

        public LoginException(string message)
            : this(message, null)
        {
        }

        public LoginException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public LoginException(string message, Exception innerException, long loginAttemptId)
            : base(message, innerException)
        {
            LoginAttemptId = loginAttemptId;
        }
    }
}
