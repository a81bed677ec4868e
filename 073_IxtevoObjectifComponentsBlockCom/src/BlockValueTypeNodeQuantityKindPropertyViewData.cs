/*
 * Carries one quantity-kind property of a value type node, pairing the quantity kind and the
 * stereotype each with a display name and an EntityId, plus the stereotype hierarchy as text.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class BlockValueTypeNodeQuantityKindPropertyViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// The name and the id are set independently, and nothing here keeps QuantityKindName in
		/// step with QuantityKindId.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string QuantityKindName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId QuantityKindId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeHierarchy { get; set; }
	}
}
