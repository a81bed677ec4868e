/*
 * Backs the edit dialog of a flow specification: name, description and tab layout text, plus child
 * views for the element state and the dialog settings.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class FlowSpecificationDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Description { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TabPositionSettings { get; set; }

		/// <summary>
		/// Element has type ElementStateViewData, unlike the ElementViewData on the flow port and
		/// flow property dialogs; SignalDialogData uses the same shape as this class.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData Element { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings { get; set; }
	}
}
