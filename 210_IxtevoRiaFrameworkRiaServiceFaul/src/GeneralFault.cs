namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The general fault, all "unspecified" faults
    /// </summary>
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public class GeneralFault : Fault
    {
        /// <summary>
        /// Initializes a new instance of the GeneralFault class
        /// </summary>
        /// <param name="exception">the exception</param>
        public GeneralFault(Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            // Detail is never assigned here, so it is always sent as null.
            this.Message = exception.Message;
            if (exception.InnerException != null)
            {
                // Recurses down the whole InnerException chain, building one nested GeneralFault
                // per level. Only messages survive, not stack traces.
                this.InnerError = new GeneralFault(exception.InnerException);
            }
        }

        /// <summary>
        /// Gets the details
        /// </summary>
        [DataMemberAttribute]
        public string Detail { get; private set; }

        /// <summary>
        /// Gets the inner error occurred
        /// </summary>
        [DataMemberAttribute]
        public GeneralFault InnerError { get; private set; }
    }
}
