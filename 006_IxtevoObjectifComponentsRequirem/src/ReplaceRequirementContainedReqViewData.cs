/*
 * One entry of ReplaceRequirementDialogData.ContainedRequirements, holding a single requirement as
 * its nested TargetRequirement view.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class ReplaceRequirementContainedReqViewData : ViewData
	{
		[DataMember]
		[ViewDataChildView]
		public ReqDialogRequirementViewData TargetRequirement { get; set; }
	}
}
