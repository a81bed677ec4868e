/*
 * Form control view data that adds a nested requirement descriptive-links extension to the labeled
 * form control members it inherits.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class FormControlReqDescriptiveLinksViewData : FormControlLabeledViewData
	{
		/// <summary>
		/// This property has no initializer, so it is null until a caller assigns it.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public FormDataExtensionReqDescriptiveLinksViewData ReqDescriptiveLinksDataExtension { get; set; }
	}
}
