/*
 * One requirement row in the requirements-with-commits tree. It holds text fields such as content,
 * risk and acceptance notes, a planned workload, state and stereotype data, its associated project
 * users and its commit revisions. It sits in
 * RequirementsWithVersionControlCommitsPackageViewData.Requirements, and each revision entry
 * repeats these requirement fields and adds commit details.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementsWithVersionControlCommitsRequirementViewData : ViewData
	{
		[DataMember]
		public string Identifier { get; set; }
		
		[DataMember]
		public string Content { get; set; }
		
		[DataMember]
		public string SourceOther { get; set; }
		
		[DataMember]
		public string ApproachAndReason { get; set; }
		
		[DataMember]
		public string RiskDescription { get; set; }
		
		[DataMember]
		public string RiskEstimation { get; set; }
		
		[DataMember]
		public string Procedures { get; set; }
		
		[DataMember]
		public string OtherAcceptanceCriteria { get; set; }
		
		[DataMember]
		public string RemarksToAcceptance { get; set; }
		
		/// <summary>
		/// This is an Int64 that is 0 when unset, and no unit is stored on this row.
		/// </summary>
		[DataMember]
		public Int64 PlannedWorkload { get; set; }
		
		[DataMember]
		public string Name { get; set; }
		
		[DataMember]
		public DateTime TimeStamp { get; set; }
		
		[DataMember]
		public string StereoTypeName { get; set; }
		
		/// <summary>
		/// DataContractSerializer's XML output writes these raw bytes as base64, and null is
		/// allowed.
		/// </summary>
		[DataMember]
		public Byte[] CurrentStateIcon { get; set; }
		
		[DataMember]
		public string CurrentStateName { get; set; }
		
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		
		[DataMember]
		public EntityId CurrentStateId { get; set; }
		
		/// <summary>
		/// These are structured user rows. AssociatedProjectUsers below is a separate single
		/// string, and nothing here keeps the two in step.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<RequirementsWithVersionControlCommitsAssociatedProjectUserViewData> AssociatedProjectUserViews { get; set; }
		
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<RequirementsWithVersionControlCommitsRevisionViewData> VersionControlCommitRevisions { get; set; }
		
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
		
		[DataMember]
		public string AssociatedProjectUsers { get; set; }
		
		/// <summary>
		/// Values must be of types known to the serializer, or writing this row fails.
		/// </summary>
		[DataMember]
		public Dictionary<string, Object> AdditionalValues { get; set; }
		
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
	}
}
