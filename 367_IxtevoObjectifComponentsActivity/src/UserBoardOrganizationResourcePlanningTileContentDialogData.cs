/*
 * Holds report settings for a resource planning tile: a data point interval, optional fixed
 * minimum and maximum dates, and a relative maximum given as a time unit and a count.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class UserBoardOrganizationResourcePlanningTileContentDialogData : ViewData
    {
		[DataMember]
		public long DataPointInterval { get; set; }

		/// <summary>
		/// Nullable, so a date that was never set stays distinct from the default DateTime.
		/// </summary>
		[DataMember]
		public DateTime? ReportMinDate { get; set; }

		[DataMember]
		public DateTime? ReportMaxDate { get; set; }

		[DataMember]
		public long ReportMaxDateRelativeIntervalTimeUnit { get; set; }

		[DataMember]
		public long ReportMaxDateRelativeIntervalCount { get; set; }
    }
}
