/*
 * Pairs a year, held as a long, with a single holidays string. GeographicalRegionViewData keeps
 * records of this type in its YearlyHolidays collection.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class YearlyHolidaysViewData : ViewData
    {
        [DataMember]
        public long Year { get; set; }

        [DataMember]
        public string HolidaysAsICal { get; set; }
    }
}
