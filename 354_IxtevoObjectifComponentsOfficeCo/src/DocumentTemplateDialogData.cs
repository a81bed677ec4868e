/*
 * Holds the data for a document template dialog as a serializable data contract: the template
 * name, content and format, its context stereotype as a name and an EntityId, tab position
 * settings and a nested element view.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DocumentTemplateDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildView]
        public ElementViewData ElementView { get; set; }

        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }

        [DataMember]
        public string TemplateContent { get; set; }

        [DataMember]
        public string ContextStereoTypeName { get; set; }

        [DataMember]
        public string DataFormat { get; set; }

        /// <summary>
        /// TabPositionSettings is an opaque string here, and nothing in this type parses it.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }
    }
}
