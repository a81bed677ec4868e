/*
 * Forms the top of the time recording tree for a project. RootCollection holds the root
 * ActivityTimeRecordingViewData entries, and each of those nests its own children. The project
 * also carries the current project user id, grid columns, cost centers, a stereotype hierarchy and
 * one settings child view.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	/// <summary>
	/// Represents the a project in time recording context
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ProjectTimeRecordingViewData : ViewData
	{
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ActivityTimeRecordingViewData> RootCollection { get; set; }

		[DataMember]		
		public EntityId CurrentProjectUserId { get; set; }

		[DataMember]
		public Dictionary<string, object> AdditionalValues { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

		/// <summary>
		/// Marked ViewDataChildView instead of a collection attribute because it holds one nested
		/// view rather than a list.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public TimeRecordingInstanceSettingsViewData TimeRecordingSettings { get; set; }
		
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CostCenterTimeRecordingViewData> CostCenters { get; set; }
	}
}
