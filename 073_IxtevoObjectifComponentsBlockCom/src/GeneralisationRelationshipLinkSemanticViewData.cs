/*
 * Holds the semantic side of a generalisation link as a serializable contract: client and server
 * element ids, stereotype name and id, and IsQueryOnly and IsInvalid flags. Unlike
 * ConnectorRelationshipLinkSemanticViewData, it has no Name.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class GeneralisationRelationshipLinkSemanticViewData : ViewData
	{
		#region Data members
		
		[DataMember] public string StereoTypeName
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId ClientElementId
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId ServerElementId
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
		/// Both flags read false when incoming data leaves them out.
		/// </summary>
		[DataMember] public bool IsQueryOnly
		{
			get;
			set; 
		}
		
		[DataMember] public bool IsInvalid
		{
			get;
			set; 
		}
		

		#endregion
	}
}
