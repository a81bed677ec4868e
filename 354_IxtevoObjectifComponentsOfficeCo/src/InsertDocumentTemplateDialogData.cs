/*
 * Holds the data for inserting a document template as a serializable data contract: its name,
 * template content and data format, the context stereotype id, a nested element view, tables of
 * existing query instances, bookmarks and dashboard items, and a checksum. It matches
 * InsertDocumentDialogData, except that TemplateContent and ContextStereoTypeId replace Content
 * and ContextElementId.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class InsertDocumentTemplateDialogData : ViewData
    {
        [DataMember]
        public string TemplateContent { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }

        [DataMember, ViewDataChildView]
        public ElementViewData ElementView { get; set; }

        [DataMember]
        public string DataFormat { get; set; }

        [DataMember]
        public Dictionary<string, string> ExistingQueryInstances { get; set; }

        [DataMember]
        public Dictionary<string, string> ExistingBookmarks { get; set; }

        [DataMember]
        public string CalculatedChecksum { get; set; }

        [DataMember]
        public Dictionary<string, string> ExistingDashBoardItems { get; set; }
    }
}
