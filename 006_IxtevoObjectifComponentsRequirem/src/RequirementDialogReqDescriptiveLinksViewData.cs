/*
 * Holds the requirement dialog's descriptive URL entries as one child-view collection.
 * FormDataExtensionReqDescriptiveLinksViewData refers to this collection by the property name
 * ChildReqDescriptiveLinks.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementDialogReqDescriptiveLinksViewData : ViewData
	{
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ReqDescriptiveUrlViewData> ChildReqDescriptiveLinks { get; set; }
	}
}
