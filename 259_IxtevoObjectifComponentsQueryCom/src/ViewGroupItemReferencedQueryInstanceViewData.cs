/*
 * Describes a referenced query instance with the same five members as the referenced hierarchical
 * query type. It carries the same ViewDataExtension attribute naming
 * ViewGroupReferenceItemViewData and ReferencedElements. Its members are declared in a different
 * order, which does not change serialization, since data members without an Order are written
 * alphabetically.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    [ViewDataExtension( "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements" )]
    public class ViewGroupItemReferencedQueryInstanceViewData : ViewData
    {
        [DataMember]
        public byte[] Icon { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
