/*
 * Pairs a flow specification's dialog data with its node's placement: X, Y, Width and Height as
 * doubles and ZIndex as long, so that one object carries both.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class FlowSpecificationNodeDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[System.Runtime.Serialization.DataMemberAttribute()]
		public long ZIndex { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public double Width { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public double X { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public double Y { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public double Height { get; set; }

		/// <summary>
		/// The node's own geometry sits beside SemanticElement rather than inside it, because
		/// FlowSpecificationDialogData has no position fields.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.FlowSpecificationDialogData SemanticElement { get; set; }
	}
}
