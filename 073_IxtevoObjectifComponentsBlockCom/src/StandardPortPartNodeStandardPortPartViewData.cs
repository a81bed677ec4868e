/*
 * Holds a standard port part as a serializable contract: the port's name and id, its stereotype
 * name and id, an IsQueryOnly flag, and a second, separate stereotype name and id pair. It matches
 * FlowPortPartNodeFlowPortPartViewData without the direction, atomic, conjugated or type members.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class StandardPortPartNodeStandardPortPartViewData : ViewData
	{
		#region Data members
		
		[DataMember] public string StandardPortName
		{
			get;
			set; 
		}
		
		[DataMember] public string StandardPortStereoTypeName
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId StandardPortId
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId StandardPortStereoTypeId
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
