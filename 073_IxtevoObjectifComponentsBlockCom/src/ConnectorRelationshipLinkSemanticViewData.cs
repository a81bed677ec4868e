/*
 * Holds the semantic side of a connector link as a serializable contract: name, stereotype name
 * and id, client and server element ids, and two flags.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class ConnectorRelationshipLinkSemanticViewData : ViewData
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
		
		/// <summary>
		/// IsQueryOnly and IsInvalid keep their default of false when incoming data leaves them
		/// out, because a missing bool data member is not set.
		/// </summary>
		[DataMember] public bool IsQueryOnly
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId ClientElementId
		{
			get;
			set; 
		}
		
		[DataMember] public bool IsInvalid
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId ServerElementId
		{
			get;
			set; 
		}
		

		#endregion
	}
}
