/*
 * Describes a font by family name and size; the size is a double, so fractional sizes can be sent.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class FontViewData : ViewData
    {
        [DataMember]
        public string FontFamily { get; set; }

        [DataMember]
        public double FontSize { get; set; }
    }
}
