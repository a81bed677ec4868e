/*
 * Holds the data behind a document dialog as a serializable data contract: the document name,
 * content and format, its template, the context element and its stereotype, and tab position
 * settings. It also nests child views for element state, variations, variation configuration,
 * dialog settings and dialog history. Several fields come in name and EntityId pairs, for the
 * template, the context element, the context stereotype and the context element's stereotype.
 */
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DocumentDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId DocumentTemplateId { get; set; }

        [DataMember]
        public string DocumentTemplateName { get; set; }

        [DataMember]
        public string Content { get; set; }

        /// <summary>
        /// DocumentTemplateContextStereoTypeName, ContextStereoTypeName and
        /// ContextElementStereoTypeName are three separate members, and none is derived from
        /// another in this type.
        /// </summary>
        [DataMember]
        public string DocumentTemplateContextStereoTypeName { get; set; }

        [DataMember]
        public string ContextElementName { get; set; }

        [DataMember]
        public EntityId ContextElementId { get; set; }

        [DataMember]
        public string DataFormat { get; set; }

        /// <summary>
        /// Members marked ViewDataChildView hold a single nested view data object, unlike the
        /// ViewDataChildViewCollection members elsewhere, which hold collections.
        /// </summary>
        [DataMember, ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        [DataMember]
        public string ContextStereoTypeName { get; set; }

        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }

        [DataMember]
        public string TabPositionSettings { get; set; }

        [DataMember, ViewDataChildView]
        public ElementVariationViewData ElementVariationView { get; set; }

        [DataMember, ViewDataChildView]
        public ElementVariationConfigurationViewData ElementVariationConfigurationView { get; set; }

        [DataMember]
        public string ContextStereoTypeObjectifType { get; set; }

        [DataMember]
        public string ContextStereoTypeHierarchicalId { get; set; }

        [DataMember]
        public string ContextElementStereoTypeName { get; set; }
    
        [DataMember]
        public EntityId ContextElementStereoTypeId { get; set; }
    
        [DataMember]
        public string ContextElementStereoTypeHierarchy { get; set; }
        
        [DataMember, ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }

        [DataMember, ViewDataChildView]
        public ElementDialogHistoryViewData ElementDialogHistoryView { get; set; }
    }
}
