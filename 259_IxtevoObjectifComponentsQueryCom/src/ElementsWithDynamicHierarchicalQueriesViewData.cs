/*
 * The outer level of a two-level structure. It holds a child-view collection of
 * ElementWithDynamicHierarchicalQueriesViewData, and each of those lists
 * AvailableDynamicHierarchicalQueryViewData entries.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class ElementsWithDynamicHierarchicalQueriesViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementWithDynamicHierarchicalQueriesViewData> ElementsWithQueries { get; set; }
    }
}
