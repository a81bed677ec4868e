/*
 * A request payload that names a hierarchical query by its id and the name of its stereotype. It
 * carries nothing else.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class DynamicHierarchicalQueryRequestViewData : ViewData
    {
        [DataMember]
        public EntityId ContextHierarchicalQueryId { get; set; }

        [DataMember]
        public string ContextHierarchicalQueryStereoTypeName { get; set; }
    }
}
