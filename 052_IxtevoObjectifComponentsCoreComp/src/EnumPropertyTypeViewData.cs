/*
 * Describes an enumeration property type: a child collection of EnumPropertyTypeValueViewData
 * entries, each with a name and a position, plus the IsBuildIn flag.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class EnumPropertyTypeViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<EnumPropertyTypeValueViewData> Values { get; set; }

        [DataMember]
        public bool IsBuildIn { get; set; }
    }
}
