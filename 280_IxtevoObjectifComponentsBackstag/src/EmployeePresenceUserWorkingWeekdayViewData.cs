/*
 * Wraps one Weekday value as ViewData, so that it can be an element of the calendar's
 * WorkingWeekdays collection.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class EmployeePresenceUserWorkingWeekdayViewData : ViewData
    {
        [DataMember]
        public Weekday Weekday { get; set; }
    }
}
