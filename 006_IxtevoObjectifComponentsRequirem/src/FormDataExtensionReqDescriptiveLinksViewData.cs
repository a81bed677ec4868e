/*
 * Form data extension that wraps the requirement dialog's descriptive-links view as a nested child
 * view.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
	using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class FormDataExtensionReqDescriptiveLinksViewData : FormDataExtensionViewData
	{
		/// <summary>
		/// The string must equal the name of the ChildReqDescriptiveLinks property on the wrapped
		/// type. The compiler cannot check this, so renaming that property leaves the string stale.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		[DataExtensionProperty(parentPropertyName:"ChildReqDescriptiveLinks")]
		public RequirementDialogReqDescriptiveLinksViewData RequirementDialogReqDescriptiveLinksView { get; set; }
	}
}
