/*
 * Holds one day's working time of a project user on an activity. It carries a child collection of
 * time intervals, the actual and planned totals, availability, the activity's planned working time
 * and employee presence.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	/// <summary>
	/// Represent the working time of a person per day of a activity 
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ActivityWorkingTimePerDayViewData : ViewData
	{
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ActivityWorkingTimePerDayTimeIntervalViewData> TimeIntervals { get; set; }

		[DataMember]
		public DateTime Date { get; set; }

		/// <summary>
		/// TotalActualWorkingTime and PlannedWorkingTime are doubles, while TotalAvailability and
		/// ActivityPlannedWorkingTime are longs, so comparing them needs an explicit conversion.
		/// </summary>
		[DataMember]
		public double TotalActualWorkingTime { get; set; }

		[DataMember]
		public double PlannedWorkingTime { get; set; }

		[DataMember]
		public EntityId ProjectUserId { get; set; }
		
		[DataMember]
		public EntityId ActivityId { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public long TotalAvailability { get; set; }

		[DataMember]
		public long ActivityPlannedWorkingTime { get; set; }

		/// <summary>
		/// Presence is recorded in its own flag, so an EmployeePresence of zero does not by itself
		/// say whether any presence was recorded.
		/// </summary>
		[DataMember]
		public bool HasEmployeePresence { get; set; }

		[DataMember]
		public double EmployeePresence { get; set; }
		   
	}
}
