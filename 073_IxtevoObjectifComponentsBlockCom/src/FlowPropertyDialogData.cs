/*
 * Backs the edit dialog of a flow property: In and Out flags, name and description, the property
 * type as a name plus EntityId, tab layout text, and two child views for element data and dialog
 * settings. It matches FlowPortDialogData except that it lacks IsConjugated and IsAtomic.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class FlowPropertyDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// The two direction flags are stored separately, and no rule here makes them exclusive.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool In { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool Out { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId TypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Description { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TabPositionSettings { get; set; }

		/// <summary>
		/// DialogSettings and Element are separate nested objects, and a sender that omits one
		/// leaves it null after deserialization.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings { get; set; }
	}
}
