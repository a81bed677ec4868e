/*
 * Models a dialog for picking properties of a context element as a tree of data contracts.
 * SelectContextElementPropertyDialogData holds the context element's identity and one
 * TopMostEntity. Each entity node lists its properties and sub-entities in lazy collections, so
 * levels can nest to any depth.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]
    public class SelectContextElementPropertyDialogEntityViewData : ViewData
    {

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<SelectContextElementPropertyDialogEntityPropertyViewData> Properties 
        { get; set; }
        
        /// <summary>
        /// The items are of this same class, which is what makes the entity tree recursive.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<SelectContextElementPropertyDialogEntityViewData> SubEntities
        { get; set; }

        /// <summary>
        /// Nullable, so an entity has a third state besides checked and unchecked, unlike the plain
        /// bool on properties.
        /// </summary>
        [DataMember]
        public bool? IsChecked
        { get; set; }

        /// <summary>
        /// IsMultiple is a separate flag from IsChecked, and nothing here links the two.
        /// </summary>
        [DataMember]
        public bool IsMultiple
        { get; set; }

        [DataMember]
        public string NavigationPath
        { get; set; }

        [DataMember]
        public string EntityOrWrapperTypeFullName
        { get; set; }

        [DataMember]
        public EntityId StereoTypeId
        { get; set; }

        [DataMember]
        public string StereoTypeName 
        { get; set; }

        [DataMember]
        public string LocalizationKey
        { get; set; }

        [DataMember]
        public string SourceArtifactPropertyName
        { get; set; }

        [DataMember]
        public bool IsExpanded
        { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]
    public class SelectContextElementPropertyDialogData : ViewData
    {
        /// <summary>
        /// The single root of the entity tree; the dialog data itself is not part of the tree.
        /// </summary>
        [DataMember]
        [ViewDataChildView()]
        public SelectContextElementPropertyDialogEntityViewData TopMostEntity
        { get; set; }

        [DataMember]
        public string ContextElementName 
        { get; set; }

        [DataMember]
        public EntityId ContextElementId 
        { get; set; }

        [DataMember]
        public string ContextElementTypeFullName 
        { get; set; }

        [DataMember]
        public EntityId ContextElementStereoTypeId 
        { get; set; }

        [DataMember]
        public string ContextElementStereoTypeName 
        { get; set; }
    }
}
