/*
 * Holds a signal property as a serializable contract: its name, its type's name and id, and
 * stereotype name, id and hierarchy. That is SignalPropertyViewData's stereotype trio plus the
 * type fields, kept as a separate contract type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class SignalNodeSignalPropertyViewData : ViewData
	{
		#region Data members
		
		[DataMember] public string TypeName
		{
			get;
			set; 
		}
		
		[DataMember] public string Name
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId TypeId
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
