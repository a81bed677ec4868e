/*
 * Holds a document template history dialog as a serializable data contract, with a name, a data
 * format and a collection of DocumentTemplateHistoryEntryViewData entries; it has the same shape
 * as DocumentHistoryDialogData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DocumentTemplateHistoryDialogData : ViewData
    {
        [DataMember]
        public string DataFormat { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<DocumentTemplateHistoryEntryViewData> HistoryEntries { get; set; }
    }
}
