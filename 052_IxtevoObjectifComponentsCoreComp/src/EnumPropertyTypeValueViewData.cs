/*
 * One named entry of an enumeration type. Position is a non-nullable long, so an entry sent
 * without a position carries 0.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class EnumPropertyTypeValueViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public long Position { get; set; }
    }
}
