/*
 * Holds one slice of a resource assignment for time recording: a start offset, a finish offset, a
 * planned working time with its TimeUnit, and a dictionary of extra values.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	/// <summary>
	/// Represents a slice on a activity assignment viewdata in a time recording context
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ActivityResourceWorkingTimeRecordingViewData : ViewData
	{
		/// <summary>
		/// No unit field covers the two offsets, unlike PlannedWorkingTime, which has
		/// PlannedWorkingTimeUnit next to it.
		/// </summary>
		[DataMember]
		public long OffsetFromStart { get; set; }

		[DataMember]
		public long OffsetFromFinish { get; set; }

		[DataMember]
		public Dictionary<string, object> AdditionalValues { get; set; }

		[DataMember]
		public TimeUnit PlannedWorkingTimeUnit { get; set; }

		[DataMember]
		public long PlannedWorkingTime { get; set; }

	}
}
