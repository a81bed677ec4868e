/*
 * Dialog data for replacing a requirement. It carries the requirement's name, its
 * contained-requirement entries, the selected requirement contexts, a package id and name, two
 * flags, a default working time per day and the dialog settings, all serialized together.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	
	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class ReplaceRequirementDialogData : ViewData
	{
		[DataMember]
		public string RequirementName { get; set; }
		
		/// <summary>
		/// Each entry wraps one requirement in ReplaceRequirementContainedReqViewData, and the
		/// collection is null until assigned.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ReplaceRequirementContainedReqViewData> ContainedRequirements { get; set; }

		[DataMember]
		public bool RemoveRequirementReference { get; set; }
		
		/// <summary>
		/// Because this is a long, it serializes as a 64-bit integer, and it is 0 when unset.
		/// </summary>
		[DataMember]
		public long DefaultWorkingTimePerDay { get; set; }

		[DataMember]
		public EntityId PackageId { get; set; }
		
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<EntityContextViewData> SelectedRequirements { get; set; }

		[DataMember]
		public string PackageName { get; set; }
		
		[DataMember]
		public bool IsReferenceContext { get; set; }
		
		[DataMember]
		[ViewDataChildView]
		public DialogSettingsViewData DialogSettings { get; set; }
	}
}
