/*
 * Holds one user property value in several typed slots side by side: text, nullable bool, nullable
 * long, and a display name plus an EntityId for references and for enum values. No code here links
 * the slots or checks that only one is filled.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessStateMachineComponent/ProcessStateMachineViewDatas")]
    public class DialogUserPropertyViewData : ViewData
    {
        [DataMember]
        public string ValueAsString
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so an unset value (null) stays distinct from false; ValueAsLong keeps null
        /// apart from 0 in the same way.
        /// </summary>
        [DataMember]
        public bool? ValueAsBool
        {
            get;
            set;
        }

        [DataMember]
        public long? ValueAsLong
        {
            get;
            set;
        }

        [DataMember]
        public string ValueAsReferenceName
        {
            get;
            set;
        }

        [DataMember]
        public string ValueAsEnumValueName
        {
            get;
            set;
        }

        /// <summary>
        /// The reference and enum slots each come as a name and an id, set separately.
        /// </summary>
        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId ValueAsReferenceId
        {
            get;
            set;
        }

        [DataMember]
        public Ixtevo.RiaFramework.RiaViewData.EntityId ValueAsEnumValueId
        {
            get;
            set;
        }
    }
}
