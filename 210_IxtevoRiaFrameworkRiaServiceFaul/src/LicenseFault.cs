namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// The license faults
    /// </summary>
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public class LicenseFault : Fault
    {
        /// <summary>
        /// Initializes a new instance of the LicenseFault class
        /// </summary>
        /// <param name="exception">The license exception</param>
        public LicenseFault(LicenseException exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            // Only the message and inner chain are sent. LicenseException carries nothing else
            // into the fault.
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
