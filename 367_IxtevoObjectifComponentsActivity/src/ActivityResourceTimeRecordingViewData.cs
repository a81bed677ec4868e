/*
 * Carries one resource assignment of an activity for time recording as a data contract. It holds
 * the user and project user ids, the planned and remaining working time each paired with its own
 * TimeUnit, and a child collection of ActivityResourceWorkingTimeRecordingViewData slices. Only
 * members marked DataMember are serialized, so a new property needs that attribute to reach the
 * other side.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	/// <summary>
	/// Represents the assignment on a activity in a time recording context
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ActivityResourceTimeRecordingViewData : ViewData
	{
		[DataMember]
		public EntityId ProjectUserId { get; set; }

		/// <summary>
		/// The child view collection attribute sets these slices apart from the scalar members for
		/// the view data framework.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData> ActivityResourceWorkingTimes { get; set; }

		[DataMember]
		public Dictionary<string, object> AdditionalValues { get; set; }

		/// <summary>
		/// This unit belongs to PlannedWorkingTime only. RemainingWorkingTime has its own unit
		/// field, so the two numbers may be in different units and must be converted before they
		/// are combined.
		/// </summary>
		[DataMember]
		public TimeUnit PlannedWorkingTimeUnit { get; set; }

		[DataMember]
		public long PlannedWorkingTime { get; set; }

		[DataMember]
		public long TotalPlannedWorkingTime { get; set; }

		[DataMember]
		public EntityId UserId { get; set; }

		[DataMember]
		public TimeUnit RemainingWorkingTimeUnit { get; set; }

		[DataMember]
		public bool ProjectUserIsActive { get; set; }
		[DataMember]
		public long RemainingWorkingTime { get; set; }
		[DataMember]
		public long PlannedWorkingTimeOnFirstDay { get; set; }
		[DataMember]
		public long PlannedWorkingTimeOnLastDay { get; set; }

	}
}
