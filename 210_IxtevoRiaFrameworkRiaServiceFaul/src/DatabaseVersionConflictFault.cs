namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// The database version conflict faults
    /// </summary>
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public class DatabaseVersionConflictFault : Fault
    {
        /// <summary>
        /// Initializes a new instance of the DatabaseVersionConflictFault class
        /// </summary>
        /// <param name="exception">DatabaseVersionConflictException</param>
        public DatabaseVersionConflictFault(DatabaseVersionConflictException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            // Only the message and inner chain reach the client. No version numbers are carried in
            // this fault.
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
