namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The base class of all faults
    /// </summary>
    [KnownType(typeof(GeneralFault))]
    [KnownType(typeof(MultiUserFault))]
    [KnownType(typeof(SemanticFault))]
    [KnownType(typeof(SystemChangedFault))]
    [KnownType(typeof(ValidationFault))]
    [KnownType(typeof(LoginFault))]
    [KnownType(typeof(LicenseFault))]
    [KnownType(typeof(AuthenticationFault))]
    [KnownType(typeof(InsufficientAccessRightsFault))]
    [KnownType(typeof(AggregateFault))]
    [KnownType(typeof(DatabaseVersionConflictFault))]
    [KnownType(typeof(ClientVersionConflictFault))]
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public abstract class Fault
    {
        /// <summary>
        /// Gets the message which describes the fault
        /// </summary>
        [DataMemberAttribute]
        public string Message { get; protected set; }
    }
}
