/*
 * Declares view data that adds one data-contract string, ConnectedEndpointBaseAddress, to the
 * members it inherits from ViewData.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ApplicationViewData : ViewData
    {
        [DataMember]
        public string ConnectedEndpointBaseAddress { get; set; }
    }
}
