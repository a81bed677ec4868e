namespace Ixtevo.RiaFramework.RiaServiceFaults
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The multi user fault types
    /// </summary>
    [DataContractAttribute(Name = "MultiUserFaultType")]
    public enum MultiUserFaultType
    {
        /// <summary>
        /// The entity has been deleted
        /// </summary>
        [EnumMember]
        EntityDeleted,

        /// <summary>
        /// The parent entity has been deleted
        /// </summary>
        [EnumMember]
        ParentDeleted,

        /// <summary>
        /// The entity version conflict    
        /// </summary>
        [EnumMember]
        EntityVersionConflict,

        /// <summary>
        /// The element has been locked by another user
        /// </summary>
        [EnumMember]
        ElementLockByAnotherUser
    }

    /// <summary>
    /// The multi user fault (multitasking)
    /// </summary>
    [DataContractAttribute(Namespace = "http://ixtevo.de/RiaServiceFaults")]
    public class MultiUserFault : Fault
    {
        /// <summary>
        /// Initializes a new instance of the MultiUserFault class
        /// </summary>
        /// <param name="multiUserFaultType">the multi user fault type</param>
        /// <param name="exception">The relevant exception</param>
        public MultiUserFault(MultiUserFaultType multiUserFaultType, Exception exception)
        {
            // Unlike the other faults there is no null check, so a null exception throws
            // NullReferenceException here rather than ArgumentNullException.
            this.FaultType = multiUserFaultType;
            this.Message = exception.Message;
            if (exception.InnerException != null)
            {
                // Only the first inner exception is typed. Everything beneath it becomes plain
                // GeneralFault.
                this.InnerError = new GeneralFault(exception.InnerException);
            }
        }

        /// <summary>
        /// Gets the fault type
        /// </summary>
        [DataMemberAttribute]
        public MultiUserFaultType FaultType { get; private set; }

        /// <summary>
        /// Gets the inner error occurred
        /// </summary>
        [DataMemberAttribute]
        public GeneralFault InnerError { get; private set; }
    }
}
