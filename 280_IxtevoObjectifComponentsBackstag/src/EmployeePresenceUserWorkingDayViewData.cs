/*
 * A span from StartDate to EndDate tagged with a WorkingKind, plus an optional remaining working
 * time.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class EmployeePresenceUserWorkingDayViewData : ViewData
    {
        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public WorkingKind WorkingKind { get; set; }

        [DataMember]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Nullable, so an absent remaining time differs from zero.
        /// </summary>
        [DataMember]
        public long? RemainingAvailableWorkingTime { get; set; }
    }
}
