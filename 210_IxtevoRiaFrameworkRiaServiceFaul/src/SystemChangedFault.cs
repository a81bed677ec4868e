namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A special case, which happens when an ongoing server call has been stopped, 
    /// because the user has chosen to save the data in another currently open, version incompatible system
    /// </summary>
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public class SystemChangedFault : Fault
    {
        /// <summary>
        /// Initializes a new instance of the SystemChangedFault class
        /// </summary>
        /// <param name="currentSystemName">The name of the database where data will be saved</param>
        public SystemChangedFault(string currentSystemName)
        {
            // No validation, so a null or empty name is passed through to the client as is.
            this.CurrentSystemName = currentSystemName;
        }

        /// <summary>
        /// Gets the name of the database where data will be saved
        /// </summary>
        [DataMemberAttribute]
        public string CurrentSystemName { get; private set; }
    }
}
