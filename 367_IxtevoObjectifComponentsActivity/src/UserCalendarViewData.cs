/*
 * Holds a user's calendars and dated working days as eager child collections, plus extra values
 * and lazily loaded extra rows. It carries no project or user id of its own.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	/// <summary>
	/// Represents the user calendar
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class UserCalendarViewData : ViewData
	{
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CalendarDataViewData> Calendars { get; set; }

		/// <summary>
		/// Uses the same CalendarWorkingDayViewData type as ProjectCalendarViewData.WorkingDays, so
		/// a change to that type affects both contracts.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CalendarWorkingDayViewData> WorkingDays { get; set; }

		[DataMember]		
		public Dictionary<string, object> AdditionalValues { get; set; }

		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
		
	}
}
