/*
 * Holds a connector link's layout and state as a serializable contract: routing waypoints and join
 * kind, three labels that each have a visibility flag, a position and an anchor, the end nodes,
 * and a nested ConnectorRelationshipLinkSemanticViewData. ConnectorRelationship and
 * LinkEdgeLabelView are the child views. Nothing here checks that SourceNodeId and
 * SourceNodeIntermediaryId refer to the same node, or that the target pair does.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class ConnectorRelationshipLinkViewData : ViewData
	{
		#region Data members
		
		[DataMember] public bool IsEdgeLabelVisible
		{
			get;
			set; 
		}
		
		[DataMember] public bool IsSourceLabelVisible
		{
			get;
			set; 
		}
		
		[DataMember] public bool IsTargetLabelVisible
		{
			get;
			set; 
		}
		
		/// <summary>
		/// Waypoints travel as one string, and this type does not parse or check it.
		/// </summary>
		[DataMember] public string WaypointsAsString
		{
			get;
			set; 
		}
		
		/// <summary>
		/// Label positions are unchecked doubles, and each pairs with a visibility flag above and
		/// an anchor kind below.
		/// </summary>
		[DataMember] public double EdgeLabelX
		{
			get;
			set; 
		}
		
		[DataMember] public double EdgeLabelY
		{
			get;
			set; 
		}
		
		[DataMember] public double SourceLabelX
		{
			get;
			set; 
		}
		
		[DataMember] public double SourceLabelY
		{
			get;
			set; 
		}
		
		[DataMember] public double TargetLabelX
		{
			get;
			set; 
		}
		
		[DataMember] public double TargetLabelY
		{
			get;
			set; 
		}
		
		[DataMember] public LabelAnchorKind SourceLabelAnchor
		{
			get;
			set; 
		}
		
		[DataMember] public LabelAnchorKind TargetLabelAnchor
		{
			get;
			set; 
		}
		
		[DataMember] public LabelAnchorKind EdgeLabelAnchor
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
		
		[DataMember] public EntityId StereoTypeId
		{
			get;
			set; 
		}
		
		[DataMember] [ViewDataChildView] public ConnectorRelationshipLinkSemanticViewData ConnectorRelationship
		{
			get;
			set; 
		}
		
		/// <summary>
		/// Each end is referenced twice, by a string IntermediaryId and by an EntityId, and the two
		/// are set independently.
		/// </summary>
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
		
		[DataMember] [ViewDataChildView] public LinkEdgeLabelViewData LinkEdgeLabelView
		{
			get;
			set; 
		}
		

		#endregion
	}
}
