/*
 * Describes a node in a document template tree as a serializable data contract. It holds the names
 * and ids of the template's stereotype and context stereotype, a position with its id, and lock
 * and admin fields. Child compositions come as an ordinary collection, and child templates of the
 * same type come as a lazy collection, so templates nest to any depth.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    /// <summary>
    /// ViewDataExtension names its target type as a string, so the compiler does not check that the
    /// type exists or that its name is spelled correctly.
    /// </summary>
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas"), ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    public class DocumentTemplateViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<DocumentTemplateCompositionViewData> ChildTemplateCompositions { get; set; }

        [DataMember]
        public string ContextStereoTypeName { get; set; }

        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }

        [DataMember, LazyViewDataChildViewCollection]
        public LazyViewDataCollection<DocumentTemplateViewData> ChildTemplates { get; set; }

        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public EntityId ElementPositionId { get; set; }

        [DataMember]
        public EntityId LockedByUser { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public bool CurrentUserIsAdminForDocument { get; set; }

        [DataMember]
        public string ContextStereoTypeObjectifType { get; set; }

        [DataMember]
        public string ContextStereoTypeHierarchicalId { get; set; }
    }
}
