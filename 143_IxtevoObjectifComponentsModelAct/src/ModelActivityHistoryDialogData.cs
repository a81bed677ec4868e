/*
 * Carries a name and a collection of ModelActivityHistoryEntryData items as one serializable
 * ViewData contract.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ModelActivityHistoryDialogData : ViewData
    {
        /// <summary>
        /// This class creates no collection, so it stays null unless the sender sets it; check for
        /// null before iterating.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ModelActivityHistoryEntryData> HistoryEntries
        {
            get;
            set;
        }
    

        [DataMember]
        public string Name
        {
            get;
            set;
        }
    }
}
