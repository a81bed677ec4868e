/*
 * The signal drawn inside its diagram node: name, stereotype name and EntityId, a collection of
 * signal property rows, IsQueryOnly, the current state as icon bytes, a name and an EntityId, and
 * an optional stereotype colour. Its members match FlowSpecificationNodeFlowSpecificationViewData,
 * with SignalProperties in place of FlowProperties.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class SignalNodeSignalViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

		/// <summary>
		/// SignalProperties holds SignalNodeSignalPropertyViewData items, and like the other
		/// collection members it stays null if not sent.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.SignalNodeSignalPropertyViewData> SignalProperties { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsQueryOnly { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public byte[] CurrentStateIcon { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string CurrentStateName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId CurrentStateId { get; set; }

		/// <summary>
		/// A null StereoTypeCustomColor means no custom colour was sent.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public long? StereoTypeCustomColor { get; set; }
	}
}
