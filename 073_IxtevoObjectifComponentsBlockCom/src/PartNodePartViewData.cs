/*
 * Holds a part as a serializable contract: name, cardinality, its type's name and id, a part
 * stereotype and a separate stereotype pair with an optional custom color, an IsQueryOnly flag,
 * and a child list of InitialValuePropertyViewData. PartNodeViewData nests it as Part.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class PartNodePartViewData : ViewData
	{
		#region Data members
		
		[DataMember] public string Name
		{
			get;
			set; 
		}
		
		/// <summary>
		/// Cardinality is free text, and nothing here parses it.
		/// </summary>
		[DataMember] public string Cardinality
		{
			get;
			set; 
		}
		
		[DataMember] public string TypeName
		{
			get;
			set; 
		}
		
		[DataMember] public string PartStereoTypeName
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId TypeId
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId PartStereoTypeId
		{
			get;
			set; 
		}
		
		[DataMember] public bool IsQueryOnly
		{
			get;
			set; 
		}
		
		[DataMember] [ViewDataChildViewCollection] public ViewDataCollection<InitialValuePropertyViewData> InitialValueProperties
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
		
		/// <summary>
		/// Null means no value was sent, which is different from zero.
		/// </summary>
		[DataMember] public Nullable<long> StereoTypeCustomColor
		{
			get;
			set; 
		}
		

		#endregion
	}
}
