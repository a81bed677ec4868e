/*
 * Pairs a document template's data format, kept as a plain string, with a nested
 * ElementHistoryEntryViewData from the core component; both are serialized data members.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DocumentTemplateHistoryEntryViewData : ViewData
    {
        /// <summary>
        /// DataFormat as string
        /// </summary>
        [DataMember]
        public string DataFormat { get; set; }

        /// <summary>
        /// Stays null until assigned, since nothing in this class creates it.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
    }
}
