/*
 * Holds an aggregation's display data as a serializable contract: its name plus stereotype name,
 * id and hierarchy, all in unchecked auto-properties.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	/// <summary>
	/// On deserialization, members bind by this contract namespace and the member name.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class BlockAggregationViewData : ViewData
	{
		#region Data members
		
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
		
		[DataMember] public string Name
		{
			get;
			set; 
		}
		

		#endregion
	}
}
