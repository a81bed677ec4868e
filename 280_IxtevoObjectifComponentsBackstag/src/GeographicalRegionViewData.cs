/*
 * One geographical region entry with its name, culture string, default webservice access URL and
 * an in-use flag. It also holds a child-view collection of YearlyHolidaysViewData, each item
 * pairing a year with a holidays string.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class GeographicalRegionViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Culture { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<YearlyHolidaysViewData> YearlyHolidays { get; set; }

        [DataMember]
        public bool IsInUse { get; set; }

        [DataMember]
        public string DefaultWebserviceAccessUrl { get; set; }
    }
}
