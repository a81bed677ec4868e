/*
 * Carries the name and id of a hierarchical query together with the name and id of its context
 * stereotype. All four properties are data members, so all of them travel when the object is
 * serialized.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class AvailableDynamicHierarchicalQueryViewData : ViewData
    {
        [DataMember]
        public string ContextHierarchicalQueryName { get; set; }

        [DataMember]
        public EntityId ContextHierarchicalQueryId { get; set; }

        [DataMember]
        public string ContextStereoTypeName { get; set; }

        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }
    }
}
