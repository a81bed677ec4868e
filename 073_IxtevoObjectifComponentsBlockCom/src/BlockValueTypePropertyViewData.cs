/*
 * Minimal list entry for a block value type: its name, the stereotype as a display name plus
 * EntityId, and the stereotype hierarchy as text, all marked for data-contract serialization.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class BlockValueTypePropertyViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

		/// <summary>
		/// StereoTypeHierarchy is one string, and no structure inside it is interpreted here.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeHierarchy { get; set; }
	}
}
