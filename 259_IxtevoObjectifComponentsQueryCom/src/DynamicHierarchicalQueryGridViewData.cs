/*
 * Wraps a HierarchicalQueryGridViewData, marked with ViewDataChildView, together with the id and
 * name of the context element it belongs to.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class DynamicHierarchicalQueryGridViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public HierarchicalQueryGridViewData HierarchicalQuery { get; set; }

        [DataMember]
        public EntityId ContextElementId { get; set; }

        [DataMember]
        public string ContextElementName { get; set; }
    }
}
