/*
 * Serializable name-and-stereotype record with the same four members as BlockAggregationViewData,
 * but as its own contract type, so the two cannot stand in for each other on the wire. Null values
 * pass through as given.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class BlockNodeInternalBlockDiagramViewData : ViewData
	{
		#region Data members
		
		[DataMember] public string Name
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
		
		[DataMember] public string StereoTypeHierarchy
		{
			get;
			set; 
		}
		

		#endregion
	}
}
