/*
 * Holds, for one element, a child-view collection of AvailableDynamicHierarchicalQueryViewData
 * entries. ElementsWithDynamicHierarchicalQueriesViewData gathers these per-element lists.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class ElementWithDynamicHierarchicalQueriesViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableDynamicHierarchicalQueryViewData> AvailableDynamicHierarchicalQueries { get; set; }
    }
}
