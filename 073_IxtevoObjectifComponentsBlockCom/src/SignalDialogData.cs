/*
 * Backs the edit dialog of a signal: name, description and tab layout text, plus child views for
 * the element state and the dialog settings. Its shape is the same as FlowSpecificationDialogData.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class SignalDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Description { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TabPositionSettings { get; set; }

		/// <summary>
		/// Element and DialogSettings are separate nested objects, and either is left null if the
		/// incoming data lacks it.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData Element { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings { get; set; }
	}
}
