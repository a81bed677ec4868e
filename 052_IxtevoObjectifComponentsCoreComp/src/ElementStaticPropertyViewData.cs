/*
 * Pairs a Name with a value kept as a string, as view data; both travel as data-contract members
 * and either may be null.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementStaticPropertyViewData : ViewData
    {
        [DataMember]
        public string ValueAsString { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
