/*
 * Root of the requirements-with-commits view. It holds one top package whose tree contains
 * requirements, their users and commit revisions, plus view settings, grid column definitions, a
 * workload unit and extra values.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementsWithVersionControlCommitsViewData : ViewData
	{
		[DataMember]
		[ViewDataChildView]
		public RequirementsWithVersionControlCommitsPackageViewData Package { get; set; }
		
		[DataMember]
		[ViewDataChildView]
		public CustomizedViewTypeSettingsViewData Settings { get; set; }
		
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
		
		/// <summary>
		/// This is the only unit field in this tree, and row workload numbers such as
		/// PlannedWorkload carry none of their own.
		/// </summary>
		[DataMember]
		public WorkloadUnit WorkloadUnit { get; set; }
		
		[DataMember]
		public Dictionary<string, Object> AdditionalValues { get; set; }
		
		[DataMember]
		public string Name { get; set; }
		
		/// <summary>
		/// The collection is null until assigned and holds GridColumnViewData entries from the tree
		/// query component.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }
	}
}
