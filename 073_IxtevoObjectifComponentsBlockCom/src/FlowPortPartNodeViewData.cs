/*
 * Holds a flow port node's geometry as a serializable contract: position, size, z-order and
 * compartment heights, plus an IntermediaryId and the nested FlowPortPartNodeFlowPortPartViewData
 * port data. PartNodeViewData keeps these in its FlowPortPartNodes list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class FlowPortPartNodeViewData : ViewData
	{
		#region Data members
		
		/// <summary>
		/// ZIndex is a long, so z-order values outside the int range survive a round trip.
		/// </summary>
		[DataMember] public long ZIndex
		{
			get;
			set; 
		}
		
		[DataMember] public string RelativeCompartmentHeightsAsString
		{
			get;
			set; 
		}
		
		[DataMember] public double Width
		{
			get;
			set; 
		}
		
		[DataMember] public double X
		{
			get;
			set; 
		}
		
		[DataMember] public double Y
		{
			get;
			set; 
		}
		
		[DataMember] public double Height
		{
			get;
			set; 
		}
		
		[DataMember] public string IntermediaryId
		{
			get;
			set; 
		}
		
		[DataMember] [ViewDataChildView] public FlowPortPartNodeFlowPortPartViewData FlowPortPart
		{
			get;
			set; 
		}
		

		#endregion
	}
}
