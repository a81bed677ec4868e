/*
 * Describes one activity port for an activity dialog as a serializable contract. It records
 * whether the port is an input, the element and stereotype it refers to, and the states it accepts
 * as a child collection of AcceptedActivityPortStateViewData. It also holds two separate current
 * states, one for the element and one for the port. Every member is a plain auto-property with no
 * validation.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityDialogActivityPortViewData : ViewData
    {
        [DataMember]
        public Boolean IsInput { get; set; }

        [DataMember]
        public String ElementName { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId ElementId { get; set; }        

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Each accepted state is its own AcceptedActivityPortStateViewData item, and the
        /// collection is marked as a child view collection.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AcceptedActivityPortStateViewData> AcceptedStates { get; set; }

        /// <summary>
        /// The element state and the port state are kept as two independent sets of icon, name and
        /// id, and nothing here ties one to the other.
        /// </summary>
        [DataMember]
        public Byte[] CurrentElementStateIcon { get; set; }

        [DataMember]
        public String CurrentElementStateName { get; set; }

        [DataMember]
        public EntityId CurrentElementStateId { get; set; }

        [DataMember]
        public Byte[] CurrentPortStateIcon { get; set; }

        [DataMember]
        public String CurrentPortStateName { get; set; }

        [DataMember]
        public EntityId CurrentPortStateId { get; set; }
    }
}
