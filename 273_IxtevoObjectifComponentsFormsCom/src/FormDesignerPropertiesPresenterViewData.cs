/*
 * Carries groups of designer properties as one serialized child collection; unlike the control
 * classes, it derives from ViewData directly.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormDesignerPropertiesPresenterViewData : ViewData
	{
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<FormDesignerPropertiesGroupViewData> Groups { get; set; }

	}
}
