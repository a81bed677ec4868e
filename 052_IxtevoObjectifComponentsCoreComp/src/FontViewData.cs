using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.Services.DataContracts;
using Ixtevo.RiaFramework.AccessScopes;
using Ixtevo.RiaFramework.Filters;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Font choice as a family name and size, sent as plain values rather than a font object.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class FontViewData : ViewData
    {
        [DataMember]
        public string FontFamily { get; set; }

        [DataMember]
        public double FontSize { get; set; }
    }
}
