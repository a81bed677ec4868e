/*
 * A lightweight stereotype description: its name, its hierarchy string and its icon image as raw
 * bytes, serialized as ViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SimpleStereoTypeViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public byte[] Icon { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
