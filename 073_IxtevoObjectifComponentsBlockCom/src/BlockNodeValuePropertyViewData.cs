/*
 * Holds the serialized state of a value property listed on a block node: its name, a default value
 * kept as plain text, and the value type and stereotype, each as a display name paired with an
 * EntityId.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class BlockNodeValuePropertyViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// DefaultValue is a string whatever the value type, so this class does no parsing and does
		/// not check it against BlockValueTypeId.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string DefaultValue { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string BlockValueTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId BlockValueTypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeHierarchy { get; set; }
	}
}
