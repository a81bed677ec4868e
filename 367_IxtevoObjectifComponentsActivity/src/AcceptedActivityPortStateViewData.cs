/*
 * Carries one state that an activity port accepts, with the state's display name, its entity id
 * and raw icon bytes, as a serializable data contract with no behavior.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class AcceptedActivityPortStateViewData : ViewData
    {
        [DataMember]
        public String StateElementName { get; set; }

        [DataMember]
        public EntityId StateElementId { get; set; }

        /// <summary>
        /// The icon travels as raw bytes, and nothing here checks or interprets their format.
        /// </summary>
        [DataMember]
        public Byte[] Icon { get; set; }
    }
}
