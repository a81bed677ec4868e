/*
 * Carries a region's name, culture and default web service access address across the service
 * boundary as a data contract that derives from ViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class AvailableGeographicalRegionViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Culture { get; set; }

        [DataMember]
        public string DefaultWebserviceAccessUrl { get; set; }
    }
}
