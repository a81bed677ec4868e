/*
 * Wraps a collection of SelectPropertyTypeViewData entries as one view data object for selecting
 * property types in a count-elements setting.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class CountElementsPropertySelectPropertyTypeViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectPropertyTypeViewData> PropertyTypes { get; set; }
    }
}
