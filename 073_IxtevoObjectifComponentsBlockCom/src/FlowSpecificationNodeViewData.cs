/*
 * Diagram node for a flow specification: position, size and stacking order, compartment heights as
 * one string, an IsExpanded flag, the nested flow specification child view, and an IntermediaryId
 * string. It matches FlowPortNodeViewData except for IsExpanded and the type of the nested child.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class FlowSpecificationNodeViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[System.Runtime.Serialization.DataMemberAttribute()]
		public long ZIndex { get; set; }

		/// <summary>
		/// RelativeCompartmentHeightsAsString is transported as text and is not parsed here.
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

		/// <summary>
		/// IsExpanded defaults to false when it is missing from incoming data.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsExpanded { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.FlowSpecificationNodeFlowSpecificationViewData FlowSpecification { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string IntermediaryId { get; set; }
	}
}
