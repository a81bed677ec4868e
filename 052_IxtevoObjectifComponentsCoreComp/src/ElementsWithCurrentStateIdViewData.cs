/*
 * Wraps a child view collection of ElementWithCurrentStateIdViewData so that several elements with
 * their current state ids travel as one ViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementsWithCurrentStateIdViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementWithCurrentStateIdViewData> Elements { get; set; }
    }
}
