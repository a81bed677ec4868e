/*
 * Gathers a project's calendar data. It holds the default working day start and end times, the
 * project start and end dates, calendar entries and dated working days, root activities, and
 * lazily loaded additional rows.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ProjectCalendarViewData : ViewData
	{
		[DataMember]
		public DateTime DefaultWorkingDayStartTime { get; set; }
		[DataMember]
		public DateTime DefaultWorkingDayEndTime { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CalendarDataViewData> Calendars { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CalendarWorkingDayViewData> WorkingDays { get; set; }
		[DataMember]		
		public Dictionary<string, object> AdditionalValues { get; set; }
		/// <summary>
		/// Typed as the base ViewData, so rows of any subtype fit here. The serializer must
		/// recognise each concrete type placed in it.
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ProjectCalendarRootActivityViewData> RootActivities { get; set; }
		/// <summary>
		/// ProjectStartDate and ProjectEndDate are non-nullable, unlike the validity dates on
		/// CalendarDataViewData.
		/// </summary>
		[DataMember]
		public DateTime ProjectStartDate { get; set; }
		[DataMember]
		public DateTime ProjectEndDate { get; set; }
		
	}
}
