using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.Services.DataContracts;
using Ixtevo.RiaFramework.AccessScopes;
using Ixtevo.RiaFramework.Filters;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Collection wrapper so a list of elements can travel as one view data.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementsWithCurrentStateIdViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementWithCurrentStateIdViewData> Elements { get; set; }
    }
}
