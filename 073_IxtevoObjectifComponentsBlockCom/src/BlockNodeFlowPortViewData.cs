/*
 * Holds the serialized state of one flow port as it appears on a block node: direction flags, a
 * name, and the stereotype and type, each sent as a display name plus an EntityId. Only the
 * properties marked DataMember are transferred, under the contract namespace declared on the
 * class.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class BlockNodeFlowPortViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// In and Out are separate flags, and nothing here keeps them exclusive, so both or neither
		/// may be true.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool In { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool Out { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId TypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeHierarchy { get; set; }
	}
}
