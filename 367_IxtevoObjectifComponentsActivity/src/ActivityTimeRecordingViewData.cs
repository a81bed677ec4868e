/*
 * Describes an activity for time recording as a tree. ChildActivities nests activities of this
 * same type in a lazy collection, while resources, working-time records and per-day working times
 * are eager child collections. Progress flags, position, start and end dates, a duration with its
 * unit, and the stereotype name, id and hierarchy travel with each node.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	/// <summary>
	/// Represents the activity in a time recording context
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ActivityTimeRecordingViewData : ViewData
	{
		[DataMember]
		public long PercentageDone { get; set; }

		[DataMember]
		public bool IsStarted { get; set; } 

		[DataMember]
		public bool IsFinished { get; set; }

		[DataMember]
		public bool IgnoreChildren { get; set; }

		[DataMember]
		public long RemainingWorkTime { get; set; }

		[DataMember]
		public long Position { get; set; }
		
		[DataMember]
		public DateTime StartDate { get; set; }
		
		[DataMember]
		public DateTime EndDate { get; set; }
		
		[DataMember]		
		public TimeUnit DurationUnit { get; set; }

		/// <summary>
		/// DurationInTicks and DurationUnit are separate members, and this class never applies the
		/// unit to the number.
		/// </summary>
		[DataMember]		
		public long DurationInTicks { get; set; }

		[DataMember]
		public string Name { get; set; }
		
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ActivityResourceTimeRecordingViewData> ActivityResources { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ActivityWorkingTimeRecordingViewData> ActivityWorkingTimes { get; set; }

		/// <summary>
		/// Only this collection and AdditionalChildRows use the lazy attribute and type. Because
		/// the element type is this class, activities can nest to any depth, and code that walks
		/// them must recurse.
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<ActivityTimeRecordingViewData> ChildActivities { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ActivityWorkingTimePerDayViewData> ActivityWorkingTimesPerDay { get; set; }

		/// <summary>
		/// Values are typed object, so every stored value's runtime type must be one the data
		/// contract serializer can handle.
		/// </summary>
		[DataMember]
		public Dictionary<string, object> AdditionalValues { get; set; }

		/// <summary>
		/// Typed as the base ViewData, so rows of any subtype fit here. The serializer must
		/// recognise each concrete type it meets.
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

		[DataMember]
		
		public string StereoTypeName { get; set; }
		[DataMember]
		
		public EntityId StereoTypeId { get; set; }
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
}
