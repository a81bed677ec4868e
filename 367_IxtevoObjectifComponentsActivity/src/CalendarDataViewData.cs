/*
 * Defines calendar data as nested contracts. CalendarDataViewData holds available working time
 * with its unit, an optional validity range and a collection of weekdays. Each
 * CalendarWorkingWeekdayViewData holds CalendarWorkingDayTimeIntervalViewData intervals.
 * CalendarWorkingDayViewData describes a dated day or range with a WorkingKind and reuses the same
 * interval type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class CalendarDataViewData : ViewData
	{
		/// <summary>
		/// AvailableWorkingTime is a plain long and is only meaningful together with this unit.
		/// </summary>
		[DataMember]
		public TimeUnit AvailableWorkingTimeUnit { get; set; }
		[DataMember]
		public long AvailableWorkingTime { get; set; }
        /// <summary>
        /// Both bounds are nullable, so a calendar may leave its start, its end or both open.
        /// </summary>
        [DataMember]
		public DateTime? ValidFromDate { get; set; }
		[DataMember]
		public DateTime? ValidToDate { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CalendarWorkingWeekdayViewData> WorkingWeekdays { get; set; }
		[DataMember]
		public Dictionary<string, object> AdditionalValues { get; set; }
	}

	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class CalendarWorkingWeekdayViewData : ViewData
	{
		/// <summary>
		/// The weekday is a single enum value per entry; the times for that day come from
		/// WorkingDayTimeIntervals below.
		/// </summary>
		[DataMember]
		public Weekday Weekday { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CalendarWorkingDayTimeIntervalViewData> WorkingDayTimeIntervals { get; set; }
		[DataMember]
		public Dictionary<string, object> AdditionalValues { get; set; }
	}

	/// <summary>
	/// Weekday entries and dated working-day entries both use this interval type, so a change to
	/// its members affects both.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class CalendarWorkingDayTimeIntervalViewData : ViewData
	{
		[DataMember]
		public DateTime StartTime { get; set; }
		[DataMember]
		public DateTime EndTime { get; set; }
		[DataMember]
		public Dictionary<string, object> AdditionalValues { get; set; }
	}

	/// <summary>
	/// Unlike the weekday entry, this one spans StartDate to EndDate and carries a WorkingKind
	/// instead of a Weekday.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class CalendarWorkingDayViewData : ViewData
	{
		
		[DataMember]
		public DateTime StartDate { get; set; }
		[DataMember]
		public WorkingKind WorkingKind { get; set; }
		[DataMember]
		public DateTime EndDate { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CalendarWorkingDayTimeIntervalViewData> WorkingDayTimeIntervals { get; set; }
		[DataMember]
		public Dictionary<string, object> AdditionalValues { get; set; }
	}
}
