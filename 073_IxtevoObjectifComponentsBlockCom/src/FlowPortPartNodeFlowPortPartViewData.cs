/*
 * Holds a flow port part as a serializable contract: In and Out flags, atomic and conjugated
 * flags, the flow port's name and id, its type's name and id, and an IsQueryOnly flag. It carries
 * two separate stereotype name and id pairs, FlowPortStereoType* and StereoType*, and nothing
 * keeps them in step.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class FlowPortPartNodeFlowPortPartViewData : ViewData
	{
		#region Data members
		
		/// <summary>
		/// In and Out are independent, so both true, both false or either one alone can be sent.
		/// </summary>
		[DataMember] public bool In
		{
			get;
			set; 
		}
		
		[DataMember] public bool Out
		{
			get;
			set; 
		}
		
		[DataMember] public bool IsAtomic
		{
			get;
			set; 
		}
		
		[DataMember] public bool IsConjugated
		{
			get;
			set; 
		}
		
		[DataMember] public string TypeName
		{
			get;
			set; 
		}
		
		[DataMember] public string FlowPortName
		{
			get;
			set; 
		}
		
		[DataMember] public string FlowPortStereoTypeName
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId FlowPortId
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId TypeId
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId FlowPortStereoTypeId
		{
			get;
			set; 
		}
		
		[DataMember] public bool IsQueryOnly
		{
			get;
			set; 
		}
		
		[DataMember] public string StereoTypeName
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId StereoTypeId
		{
			get;
			set; 
		}
		

		#endregion
	}
}
