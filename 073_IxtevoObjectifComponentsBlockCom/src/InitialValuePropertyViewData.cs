/*
 * Holds one value property's initial value as a serializable contract: the value as text, the
 * property's id and name, and stereotype name, id and hierarchy. PartNodePartViewData carries a
 * list of these.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class InitialValuePropertyViewData : ViewData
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
		
		/// <summary>
		/// The value is kept only as text, and nothing here parses it.
		/// </summary>
		[DataMember] public string InitialValue
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId ValuePropertyId
		{
			get;
			set; 
		}
		
		[DataMember] public string StereoTypeHierarchy
		{
			get;
			set; 
		}
		
		[DataMember] public string ValuePropertyName
		{
			get;
			set; 
		}
		

		#endregion
	}
}
