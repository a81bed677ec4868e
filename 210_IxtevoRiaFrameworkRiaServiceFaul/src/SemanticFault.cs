namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// The semantic faults, for example "record not found" faults
    /// </summary>
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public class SemanticFault : Fault
    {
        /// <summary>
        /// Initializes a new instance of the SemanticFault class
        /// </summary>
        /// <param name="semanticException">The semantic exception</param>
        public SemanticFault(SemanticException semanticException)
        {
            if (semanticException == null)
                throw new ArgumentNullException("semanticException");

            this.Message = semanticException.Message;
            // Key is carried so the client can look up a localized message instead of relying on
            // Message.
            this.Key = semanticException.Key;
            // Details must not be null here, unlike in ValidationFault; a null array throws
            // NullReferenceException. Each entry is flattened with ToString, so a null entry also
            // throws.
            this.Details = new List<string>(semanticException.Details.Length);
            foreach (object o in semanticException.Details)
            {
                this.Details.Add(o.ToString());
            }
            if (semanticException.InnerException != null)
            {
                this.InnerError = new GeneralFault(semanticException.InnerException);
            }
        }

        /// <summary>
        /// Gets the resource key for the exception message
        /// </summary>
        [DataMemberAttribute]
        public string Key { get; private set; }

        /// <summary>
        /// Gets the details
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
