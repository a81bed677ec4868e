/*
 * Describes one port of a road map activity. It records whether the port is an input, the
 * connected element's id and name, that element's stereotype id, name and hierarchy string, a
 * value bag and lazy additional rows. RoadMapActivityViewData holds these ports in its
 * ActivityPorts collection.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class RoadMapActivityPortViewData : ViewData
    {
        /// <summary>
        /// A bool, so a port has exactly two states: input when true, not input when false.
        /// </summary>
        [DataMember]
        public bool IsInput { get; set; }

        [DataMember]
        public String ElementName { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId ElementId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        /// <summary>
        /// Typed as the base ViewData, so derived row types must be known to
        /// DataContractSerializer.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
