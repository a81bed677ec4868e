/*
 * Backs the property dialog of a block value type: an editable name and description, the
 * stereotype and value type as name-plus-EntityId pairs, a nested ElementViewData, and
 * TabPositionSettings as an opaque string.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class BlockValueTypePropertyDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId BlockValueTypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string BlockValueTypeName { get; set; }

		/// <summary>
		/// Element is an ElementViewData object carried with this one and marked as a child view;
		/// it stays null if the incoming data lacks it.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Description { get; set; }

		/// <summary>
		/// TabPositionSettings is passed through as text, and this class neither parses nor
		/// validates it.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TabPositionSettings { get; set; }
	}
}
