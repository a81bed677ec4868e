/*
 * Wraps a FlowPortDialogData with the geometry of its diagram node: X and Y position, Width and
 * Height as doubles, and a ZIndex as long, sending the node's placement together with the port's
 * dialog data.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class FlowPortNodeDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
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
		/// SemanticElement is the nested port data. No value here is checked, so sizes and
		/// positions arrive as sent.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.FlowPortDialogData SemanticElement { get; set; }
	}
}
