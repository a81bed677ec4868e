/*
 * Diagram node for a flow port: position, size and stacking order, compartment heights kept as one
 * string, the nested FlowPortNodeFlowPortViewData child view, and an IntermediaryId string.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class FlowPortNodeViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[System.Runtime.Serialization.DataMemberAttribute()]
		public long ZIndex { get; set; }

		/// <summary>
		/// RelativeCompartmentHeightsAsString is carried as a single string, and this class does
		/// not split or parse it.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string RelativeCompartmentHeightsAsString { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public double Width { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public double X { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public double Y { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public double Height { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.FlowPortNodeFlowPortViewData FlowPort { get; set; }

		/// <summary>
		/// IntermediaryId is a plain string, unlike the EntityId-typed ids on the nested port.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string IntermediaryId { get; set; }
	}
}
