/*
 * Has the same layout as the quantity-kind view data but for a unit: the unit and the stereotype
 * each travel as a display name with an EntityId, plus the stereotype hierarchy text.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class BlockValueTypeNodeUnitPropertyViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// DataMember sets no Name, so the property name is the wire name, and renaming UnitName or
		/// UnitId breaks the exchange with the other side.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string UnitName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId UnitId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeHierarchy { get; set; }
	}
}
