/*
 * One commit revision under a requirement. It repeats the requirement-level fields (identifier,
 * content, risk and acceptance texts, workload, state, stereotype) and adds revision metadata and
 * commit details such as URL, repository, author, commit time, message, name and changed files.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementsWithVersionControlCommitsRevisionViewData : ViewData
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
		
		[DataMember]
		public Int64 PlannedWorkload { get; set; }
		
		[DataMember]
		public string Name { get; set; }
		
		[DataMember]
		public DateTime TimeStamp { get; set; }
		
		[DataMember]
		public string StereoTypeName { get; set; }
		
		[DataMember]
		public Byte[] CurrentStateIcon { get; set; }
		
		[DataMember]
		public string CurrentStateName { get; set; }
		
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		
		[DataMember]
		public EntityId CurrentStateId { get; set; }
		
		/// <summary>
		/// This is a nested history entry view from the core component, and it is null until
		/// assigned.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
		
		/// <summary>
		/// Date, TimeStamp and CommitTimeStamp are separate DateTime values. None is derived from
		/// another here, and each is DateTime.MinValue when unset.
		/// </summary>
		[DataMember]
		public DateTime Date { get; set; }
		
		[DataMember]
		public string UserName { get; set; }
		
		[DataMember]
		public string Description { get; set; }
		
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
		
		/// <summary>
		/// This Int64 is 0 when unset and is distinct from RevisionPointId, which is an EntityId.
		/// </summary>
		[DataMember]
		public Int64 EntityVersion { get; set; }
		
		[DataMember]
		public String CommitUrl { get; set; }
		
		[DataMember]
		public String RepositoryName { get; set; }
		
		/// <summary>
		/// This is a plain string separate from UserName, and nothing here ties the two together.
		/// </summary>
		[DataMember]
		public String Author { get; set; }
		
		[DataMember]
		public DateTime CommitTimeStamp { get; set; }
		
		[DataMember]
		public Dictionary<string, Object> AdditionalValues { get; set; }
		
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
		
		/// <summary>
		/// This is an ordinary collection, unlike the lazy AdditionalChildRows. It holds
		/// VersionControlCommitFileViewData entries and is null until assigned.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<VersionControlCommitFileViewData> VersionControlCommitFiles { get; set; }
		
		[DataMember]
		public string CommitMessage { get; set; }
		
		[DataMember]
		public string VersionControlCommitName { get; set; }
		
		/// <summary>
		/// Apart from the stereotype and state ids, this is the only EntityId in the class.
		/// </summary>
		[DataMember]
		public EntityId RevisionPointId { get; set; }
	}
}
