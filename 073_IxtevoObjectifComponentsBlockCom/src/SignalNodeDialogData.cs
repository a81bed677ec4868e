/*
 * Couples a signal's dialog data with its node's placement, carrying X, Y, Width and Height as
 * doubles and ZIndex as long alongside the nested SignalDialogData.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class SignalNodeDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// ZIndex is a long while the geometry values are doubles, and none of them is
		/// range-checked here.
		/// </summary>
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

		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.SignalDialogData SemanticElement { get; set; }
	}
}
