namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// The validation faults
    /// </summary>
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public class ValidationFault : Fault
    {
        /// <summary>
        /// Initializes a new instance of the ValidationFault class
        /// </summary>
        /// <param name="validationException">The validation exception</param>
        public ValidationFault(ValidationException validationException)
        {
            if (validationException == null)
                throw new ArgumentNullException("validationException");

            this.Message = validationException.Message;
            this.Key = validationException.Key;
            if (validationException.InnerException != null)
            {
                this.InnerError = new GeneralFault(validationException.InnerException);
            }
            // A null Details array is sent as an empty list, so clients can always enumerate
            // Details without a null check.
            if (validationException.Details != null)
            {
                this.Details = new List<string>(validationException.Details.Length);
                // The entries are copied, not the array itself, so the fault does not share state
                // with the exception. A null entry is kept as null.
                foreach (string s in validationException.Details)
                {
                    this.Details.Add(s);
                }
            }
            else
            {
                this.Details = new List<string>(0);
            }
        }

        /// <summary>
        /// Gets the resource key for the exception message
        /// </summary>
        [DataMemberAttribute]
        public string Key { get; private set; }

        /// <summary>
        /// Gets the details, for example the affected server property name
        /// </summary>
        [DataMemberAttribute]
        public IList<string> Details { get; private set; }

        /// <summary>
        /// Gets the inner error occurred
        /// </summary>
        [DataMemberAttribute]
        public GeneralFault InnerError { get; private set; }
    }
}
