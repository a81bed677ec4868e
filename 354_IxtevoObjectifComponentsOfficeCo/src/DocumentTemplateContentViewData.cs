/*
 * Carries a template's content string and data format, its context stereotype, tables of existing
 * query instances, bookmarks and dashboard items, a startup kind and a checksum, as a serializable
 * data contract. It mirrors DocumentContentViewData, but uses TemplateContent instead of Content
 * and has no context element, file path, error message or name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DocumentTemplateContentViewData : ViewData
    {
        [DataMember]
        public string DataFormat { get; set; }

        [DataMember]
        public string TemplateContent { get; set; }

        [DataMember]
        public string ContextStereoTypeName { get; set; }

        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }

        [DataMember]
        public Dictionary<string, string> ExistingQueryInstances { get; set; }

        [DataMember]
        public StartupKind StartupKind { get; set; }

        [DataMember]
        public Dictionary<string, string> ExistingBookmarks { get; set; }

        [DataMember]
        public string CalculatedChecksum { set; get; }

        [DataMember]
        public Dictionary<string, string> ExistingDashBoardItems { get; set; }
    }
}
