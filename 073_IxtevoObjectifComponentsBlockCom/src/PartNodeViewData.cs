/*
 * Holds a part node on a diagram as a serializable contract: position, size, z-order, an expanded
 * flag and compartment heights, an IntermediaryId, the nested PartNodePartViewData, and three
 * separate port node lists, each marked as a child view collection.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class PartNodeViewData : ViewData
	{
		#region Data members
		
		[DataMember] public long ZIndex
		{
			get;
			set; 
		}
		
		[DataMember] public bool IsExpanded
		{
			get;
			set; 
		}
		
		/// <summary>
		/// Compartment heights travel as one string, and this type does not parse it.
		/// </summary>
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
		
		[DataMember] [ViewDataChildView] public PartNodePartViewData Part
		{
			get;
			set; 
		}
		
		[DataMember] public string IntermediaryId
		{
			get;
			set; 
		}
		
		/// <summary>
		/// The three port lists are separate properties, and each can be null if a sender leaves it
		/// out.
		/// </summary>
		[DataMember] [ViewDataChildViewCollection] public ViewDataCollection<StandardPortPartNodeViewData> StandardPortPartNodes
		{
			get;
			set; 
		}
		
		[DataMember] [ViewDataChildViewCollection] public ViewDataCollection<FlowPortPartNodeViewData> FlowPortPartNodes
		{
			get;
			set; 
		}
		
		[DataMember] [ViewDataChildViewCollection] public ViewDataCollection<PortPartNodeViewData> PortPartNodes
		{
			get;
			set; 
		}
		

		#endregion
	}
}
