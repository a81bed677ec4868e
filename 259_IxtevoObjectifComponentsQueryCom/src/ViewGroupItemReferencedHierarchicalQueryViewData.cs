/*
 * Describes a referenced hierarchical query by name, stereotype name and id, icon bytes and
 * stereotype hierarchy text. Its ViewDataExtension attribute names the workspace type
 * ViewGroupReferenceItemViewData and that type's ReferencedElements member.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    [ViewDataExtension( "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements" )]
    public class ViewGroupItemReferencedHierarchicalQueryViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public byte[] Icon { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
