/*
 * Holds a user's calendars within one project, identified by ProjectId and UserId, together with
 * extra values and lazily loaded extra rows.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	/// <summary>
	/// Represents the project user calendar
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ProjectUserCalendarViewData : ViewData
	{
		[DataMember]
		public EntityId ProjectId { get; set; }

		[DataMember]
		public EntityId UserId { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CalendarDataViewData> Calendars { get; set; }
		
		[DataMember]
		public Dictionary<string, object> AdditionalValues { get; set; }
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
		/// <summary>
		/// ProjectUserIsDisabled and IsActive are independent booleans, and nothing in this class
		/// keeps them consistent with each other.
		/// </summary>
		[DataMember]
		public bool ProjectUserIsDisabled { get; set; }
		[DataMember]
		public bool IsActive { get; set; }
	}
}
