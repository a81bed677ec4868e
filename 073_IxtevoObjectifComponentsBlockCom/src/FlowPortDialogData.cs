/*
 * Backs the edit dialog of a flow port: direction, conjugation and atomic flags, name and
 * description, the port type as a name plus EntityId, and two nested child views for element data
 * and dialog settings. Compared with the flow port view data on nodes, it adds the description,
 * the tab layout text and the dialog settings, and it drops the stereotype members.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class FlowPortDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// In, Out and IsConjugated are independent bools, and a member missing from incoming data
		/// deserializes as false.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool In { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool Out { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsConjugated { get; set; }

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
		public bool IsAtomic { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TabPositionSettings { get; set; }

		/// <summary>
		/// DialogSettings is a second child view beside Element, and either is null if the sender
		/// omits it.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings { get; set; }
	}
}
