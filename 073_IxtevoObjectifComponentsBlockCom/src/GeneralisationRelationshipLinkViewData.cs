/*
 * Holds a generalisation link's layout as a serializable contract: a waypoints string, the edge
 * join kind, the stereotype, the end nodes by both EntityId and IntermediaryId, and a nested
 * GeneralisationRelationshipLinkSemanticViewData. Compared with ConnectorRelationshipLinkViewData,
 * it has no labels, label positions or anchors, and no LinkEdgeLabelView child.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class GeneralisationRelationshipLinkViewData : ViewData
	{
		#region Data members
		
		[DataMember] public string WaypointsAsString
		{
			get;
			set; 
		}
		
		[DataMember] public EdgeJoinKind CurrentEdgeJoinKind
		{
			get;
			set; 
		}
		
		[DataMember] public string StereoTypeName
		{
			get;
			set; 
		}
		
		/// <summary>
		/// Source and target ids are set apart from their IntermediaryId counterparts below, and
		/// nothing here keeps the pairs in step.
		/// </summary>
		[DataMember] public EntityId SourceNodeId
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId TargetNodeId
		{
			get;
			set; 
		}
		
		[DataMember] public EntityId StereoTypeId
		{
			get;
			set; 
		}
		
		[DataMember] [ViewDataChildView] public GeneralisationRelationshipLinkSemanticViewData GeneralisationRelationship
		{
			get;
			set; 
		}
		
		[DataMember] public string SourceNodeIntermediaryId
		{
			get;
			set; 
		}
		
		[DataMember] public string TargetNodeIntermediaryId
		{
			get;
			set; 
		}
		

		#endregion
	}
}
