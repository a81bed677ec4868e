/*
 * Holds a signal property's name and its stereotype name, id and hierarchy as a serializable
 * contract. SignalViewData holds these in its SignalProperties collection.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class SignalPropertyViewData : ViewData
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
			// The hierarchy is a single string, and nothing here parses it.
			get;
			set; 
		}
		

		#endregion
	}
}
