/*
 * One entry of an element access history: when the element was accessed, its name, its stereotype
 * and current state with their ids, the state icon as bytes, and the stereotype hierarchy string.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementAccessViewData : ViewData
    {
        /// <summary>
        /// DateTime is not nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime AccessDateTime { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public string CurrentStateName { get; set; }

        [DataMember]
        public EntityId ElementId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
