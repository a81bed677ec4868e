/*
 * Holds a signal node's geometry as a serializable contract: position, size, z-order, an expanded
 * flag, compartment heights and an IntermediaryId, with its signal content nested as a
 * SignalNodeSignalViewData child view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class SignalNodeViewData : ViewData
	{
		#region Data members
		
		[DataMember] public long ZIndex
		{
			get;
			set; 
		}
		
		/// <summary>
		/// IsExpanded and ZIndex default to false and zero when a sender leaves them out.
		/// </summary>
		[DataMember] public bool IsExpanded
		{
			get;
			set; 
		}
		
		[DataMember] public string RelativeCompartmentHeightsAsString
		{
			get;
			set; 
		}
		
		/// <summary>
		/// Width, Height, X and Y are unchecked doubles.
		/// </summary>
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
		
		[DataMember] [ViewDataChildView] public SignalNodeSignalViewData Signal
		{
			get;
			set; 
		}
		
		[DataMember] public string IntermediaryId
		{
			get;
			set; 
		}
		

		#endregion
	}
}
