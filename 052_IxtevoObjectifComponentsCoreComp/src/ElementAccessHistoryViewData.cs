/*
 * Wraps an element access history as a child view collection of ElementAccessViewData entries.
 * ProjectUserElementAccessHistoryViewData nests this type in turn.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementAccessHistoryViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementAccessViewData> ElementAccesses { get; set; }
    }
}
