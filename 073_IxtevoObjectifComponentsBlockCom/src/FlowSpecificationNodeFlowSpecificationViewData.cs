/*
 * The flow specification drawn inside its diagram node: name, stereotype name and EntityId,
 * IsQueryOnly, a collection of flow property rows, the current state as icon bytes, a name and an
 * EntityId, and an optional stereotype colour.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class FlowSpecificationNodeFlowSpecificationViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsQueryOnly { get; set; }

		/// <summary>
		/// FlowProperties is a ViewDataCollection marked as a child view collection, whereas the
		/// outline FlowSpecificationViewData uses the lazy collection type instead. It stays null
		/// if the sender omits it.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.FlowSpecificationNodeFlowPropertyViewData> FlowProperties { get; set; }

		/// <summary>
		/// CurrentStateIcon is raw bytes that this class passes through unchanged; their format is
		/// not set here.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public byte[] CurrentStateIcon { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string CurrentStateName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId CurrentStateId { get; set; }

		/// <summary>
		/// StereoTypeCustomColor is nullable, so null means no custom colour was sent, which is
		/// distinct from any numeric value.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public long? StereoTypeCustomColor { get; set; }
	}
}
