/*
 * Describes a node in a document tree as a serializable data contract. It holds the document's
 * name and stereotype, its position and position id, lock and admin fields, a current element
 * state view and the Guid of its document template. Three lazy collections carry child
 * compositions, child documents of the same type and extension children.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    /// <summary>
    /// Both ViewDataExtension attributes pass the string "AdditionalChildren", which matches the
    /// property declared below, and give their target types as strings that the compiler does not
    /// check.
    /// </summary>
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas"), ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren"), ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    public class DocumentViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember, LazyViewDataChildViewCollection]
        public LazyViewDataCollection<DocumentCompositionViewData> ChildDocumentCompositions { get; set; }

        [DataMember, LazyViewDataChildViewCollection]
        public LazyViewDataCollection<DocumentViewData> ChildDocuments { get; set; }

        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public EntityId ElementPositionId { get; set; }

        [DataMember]
        public EntityId LockedByUser { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember, ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        [DataMember]
        public bool CurrentUserIsAdminForDocument { get; set; }

        [DataMember, LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }

        /// <summary>
        /// The type is nullable, so a document can carry no template Guid at all.
        /// </summary>
        [DataMember]
        public Guid? DocumentTemplateUid { get; set; }
    }
}
