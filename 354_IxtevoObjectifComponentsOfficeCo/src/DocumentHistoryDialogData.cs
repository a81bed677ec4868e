/*
 * Declares two serializable data contracts for a document history dialog. The dialog holds a name,
 * a data format and a collection of history entries, and each entry wraps one element history
 * entry view from the core component.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DocumentHistoryDialogData : ViewData
    {
        [DataMember]
        public string DataFormat { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<DocumentHistoryEntryViewData> HistoryEntries { get; set; }
    }

    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DocumentHistoryEntryViewData : ViewData
    {
        [DataMember]
        public string DataFormat { get; set; }

        /// <summary>
        /// This partly qualified name resolves through the enclosing namespace
        /// Ixtevo.Objectif.Components.
        /// </summary>
        [DataMember, ViewDataChildView]
        public CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
    }
}
