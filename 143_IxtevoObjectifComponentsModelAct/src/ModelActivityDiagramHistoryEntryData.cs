/*
 * Wraps a single ElementHistoryEntryViewData so that it can travel as an item in
 * ModelActivityDiagramHistoryDialogData's collection, adding no members of its own.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ModelActivityDiagramHistoryEntryData : ViewData
    {
        /// <summary>
        /// May be null, since nothing here assigns it.
        /// </summary>
        [DataMember]
        public ElementHistoryEntryViewData ElementHistoryEntryView
        {
            get;
            set;
        }
    
    }
}
