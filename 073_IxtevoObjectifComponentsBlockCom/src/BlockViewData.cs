/*
 * Defines the serializable data shapes that the block diagram component exchanges for its dialogs,
 * diagram nodes and links. None of the types has behaviour: each is a bag of auto-properties
 * derived from ViewData. Every type has a DataContract in one shared XML namespace, and every
 * property is a DataMember, so the data contract serializer writes exactly these properties under
 * their own names. The shapes nest: a link dialog holds its relationship dialog as
 * SemanticElement, a port node dialog wraps a PortDialogData in geometry, and node and link view
 * data hold a child view for the port, port part or item flow they draw.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaDiagramEnums;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

	#region InternalBlockDiagramHistoryDialogData
	/// <summary>
	/// Dialog payload for a diagram's history: a name plus a list of entries. The namespace string
	/// is part of every serialized element name and is repeated on each contract here, so changing
	/// it in one place stops data written with the old value from deserializing into that type.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class InternalBlockDiagramHistoryDialogData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// The list holds InternalDiagramHistoryEntryData wrappers, not the history entries
		/// themselves, so each item is a ViewData of its own that is tagged as a child view
		/// collection.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<InternalDiagramHistoryEntryData> HistoryEntries { get; set; }
	}
	#endregion

	#region InternalDiagramHistoryEntryData
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class InternalDiagramHistoryEntryData : ViewData
	{
		/// <summary>
		/// The wrapper's only member is this child view; it adds no fields of its own.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
	}
	#endregion

	#region ConnectorRelationshipLinkDialogData
	/// <summary>
	/// Link-level dialog data whose only member is the relationship's dialog data, exposed as
	/// SemanticElement; the generalisation, standard port and item flow link dialogs below use the
	/// same wrapping.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class ConnectorRelationshipLinkDialogData : ViewData
	{
		[DataMember]
		[ViewDataChildView]
		public ConnectorRelationshipDialogData SemanticElement { get; set; }
	}
	#endregion

	#region ConnectorRelationshipDialogData
	/// <summary>
	/// Has name, description, the general ElementViewData and a tab position string. The
	/// generalisation and both standard port dialog types have these same four members but are
	/// separate contracts, so a change meant for all of them has to be made in each.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class ConnectorRelationshipDialogData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		[ViewDataChildView]
		public ElementViewData Element { get; set; }

		/// <summary>
		/// Kept as an opaque string; nothing in this type parses or checks it.
		/// </summary>
		[DataMember]
		public string TabPositionSettings { get; set; }
	}
	#endregion

	#region GeneralisationRelationshipLinkDialogData
	/// <summary>
	/// Same wrapping as the connector link dialog, around GeneralisationRelationshipDialogData.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class GeneralisationRelationshipLinkDialogData : ViewData
	{
		[DataMember]
		[ViewDataChildView]
		public GeneralisationRelationshipDialogData SemanticElement { get; set; }
	}
	#endregion

	#region GeneralisationRelationshipDialogData
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class GeneralisationRelationshipDialogData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		[ViewDataChildView]
		public ElementViewData Element { get; set; }

		[DataMember]
		public string TabPositionSettings { get; set; }
	}
	#endregion

	#region StandardPortRealizesLinkDialogData
	/// <summary>
	/// Link wrapper around StandardPortRealizesDialogData; the uses variant below has the same
	/// layout.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class StandardPortRealizesLinkDialogData : ViewData
	{
		[DataMember]
		[ViewDataChildView]
		public StandardPortRealizesDialogData SemanticElement { get; set; }
	}
	#endregion

	#region StandardPortRealizesDialogData
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class StandardPortRealizesDialogData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		[ViewDataChildView]
		public ElementViewData Element { get; set; }

		[DataMember]
		public string TabPositionSettings { get; set; }
	}
	#endregion

	#region StandardPortUsesLinkDialogData
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class StandardPortUsesLinkDialogData : ViewData
	{
		[DataMember]
		[ViewDataChildView]
		public StandardPortUsesDialogData SemanticElement { get; set; }
	}
	#endregion

	#region StandardPortUsesDialogData
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class StandardPortUsesDialogData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		[ViewDataChildView]
		public ElementViewData Element { get; set; }

		[DataMember]
		public string TabPositionSettings { get; set; }
	}
	#endregion

	#region BlockInterfaceOperationDialogData
	/// <summary>
	/// Unlike the relationship dialogs, this operation dialog carries a Declaration string and has
	/// no tab position string.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class BlockInterfaceOperationDialogData : ViewData
	{
		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Declaration { get; set; }

		[DataMember]
		[ViewDataChildView]
		public ElementViewData Element { get; set; }
	}
	#endregion

	#region BlockInterfaceNodeBlockInterfaceOperationViewData
	/// <summary>
	/// Differs from BlockInterfaceOperationViewData only by the nested ElementView child.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class BlockInterfaceNodeBlockInterfaceOperationViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary>
		/// The stereotype travels both as a display name and as an EntityId, with a hierarchy
		/// string as well; these are independent properties, and nothing here keeps them
		/// consistent.
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		[ViewDataChildView]
		public ElementViewData ElementView { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
	#endregion

	#region BlockInterfaceOperationViewData
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class BlockInterfaceOperationViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
	#endregion

	#region SelectFlowPropertyViewData
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class SelectFlowPropertyViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
	#endregion

	#region SelectFlowPropertiesDialogData
	/// <summary>
	/// Selection dialog payload: a collection of flow properties, each reduced to its name and
	/// stereotype fields.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class SelectFlowPropertiesDialogData : ViewData
	{
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SelectFlowPropertyViewData> FlowProperties { get; set; }
	}
	#endregion

	#region PortFlowPropertyRshipViewData
	/// <summary>
	/// One flow property related to a port, flattened to its name, its stereotype name and the two
	/// ids instead of being held as a nested view.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class PortFlowPropertyRshipViewData : ViewData
	{
		[DataMember]
		public string FlowPropertyName { get; set; }

		[DataMember]
		public string FlowPropertyStereoTypeName { get; set; }

		[DataMember]
		public EntityId FlowPropertyId { get; set; }

		[DataMember]
		public EntityId FlowPropertyStereoTypeId { get; set; }
	}
	#endregion

	#region PortDialogData
	/// <summary>
	/// Full port dialog payload. In, Out, IsConjugated and IsAtomic are separate booleans, so any
	/// combination, including both In and Out or neither, can be carried; any rule among them is up
	/// to the code that fills or reads this type.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class PortDialogData : ViewData
	{
		[DataMember]
		public bool IsAtomic { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public bool In { get; set; }

		[DataMember]
		public bool Out { get; set; }

		[DataMember]
		public bool IsConjugated { get; set; }

		[DataMember]
		public string TypeName { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public EntityId TypeId { get; set; }

		/// <summary>
		/// One PortFlowPropertyRshipViewData per related flow property, tagged as a child view
		/// collection.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PortFlowPropertyRshipViewData> ChildPortFlowPropertyRships { get; set; }

		[DataMember]
		[ViewDataChildView]
		public ElementViewData Element { get; set; }

		/// <summary>
		/// Singular TabPositionSetting, unlike the TabPositionSettings of the relationship dialogs;
		/// because the property name is the serialized member name, the two do not map onto each
		/// other on the wire.
		/// </summary>
		[DataMember]
		public string TabPositionSetting { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PortBlockOperationRshipViewData> ChildPortBlockOperationRships { get; set; }

		/// <summary>
		/// A plain EntityId value rather than a nested view.
		/// </summary>
		[DataMember]
		public EntityId BlockId { get; set; }

		/// <summary>
		/// Dialog settings travel as their own nested child view, separate from the tab position
		/// string.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public DialogSettingsViewData DialogSettings { get; set; }
	}
	#endregion

	#region PortViewData
	/// <summary>
	/// Flat list-row shape for a port: name, stereotype name, id and hierarchy, plus type name and
	/// id.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class PortViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		[DataMember]
		public string TypeName { get; set; }

		[DataMember]
		public EntityId TypeId { get; set; }
	}
	#endregion

	#region PortNodeDialogData
	/// <summary>
	/// Node geometry (ZIndex, position and size) around the port's dialog data. Unlike
	/// PortNodeViewData, it has no compartment heights string and no intermediary id.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class PortNodeDialogData : ViewData
	{
		/// <summary>
		/// ZIndex is a long, and the coordinates and size are doubles; unset numeric members
		/// serialize as 0, and unset strings as null.
		/// </summary>
		[DataMember]
		public long ZIndex { get; set; }

		[DataMember]
		public double Width { get; set; }

		[DataMember]
		public double X { get; set; }

		[DataMember]
		public double Y { get; set; }

		[DataMember]
		public double Height { get; set; }

		[DataMember]
		[ViewDataChildView]
		public PortDialogData SemanticElement { get; set; }
	}
	#endregion

	#region PortPartNodePortPartViewData
	/// <summary>
	/// Flattens the port's direction flags, type and name under Port-prefixed or plain names, next
	/// to the part's own stereotype. It carries two stereotype pairs,
	/// PortStereoTypeName/PortStereoTypeId and StereoTypeName/StereoTypeId, which are distinct
	/// members.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class PortPartNodePortPartViewData : ViewData
	{
		[DataMember]
		public bool PortIsAtomic { get; set; }

		[DataMember]
		public bool PortIn { get; set; }

		[DataMember]
		public bool PortOut { get; set; }

		[DataMember]
		public bool PortIsConjugated { get; set; }

		[DataMember]
		public string TypeName { get; set; }

		[DataMember]
		public string PortStereoTypeName { get; set; }

		[DataMember]
		public EntityId PortId { get; set; }

		[DataMember]
		public EntityId TypeId { get; set; }

		[DataMember]
		public EntityId PortStereoTypeId { get; set; }

		[DataMember]
		public string PortName { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary>
		/// Carried as a flag only; this type does not act on it.
		/// </summary>
		[DataMember]
		public bool IsQueryOnly { get; set; }

		/// <summary>
		/// ParentId is a plain EntityId, not a child view.
		/// </summary>
		[DataMember]
		public EntityId ParentId { get; set; }
	}
	#endregion

	#region BlockNodePortViewData
	/// <summary>
	/// Same four members as the stereotype part of PortViewData, without the type name and id.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class BlockNodePortViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
	#endregion

	#region PortNodePortViewData
	/// <summary>
	/// Port fields as shown on a port node: the direction flags, type, name and stereotype, with
	/// each id next to its display name, plus IsQueryOnly.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class PortNodePortViewData : ViewData
	{
		[DataMember]
		public bool IsAtomic { get; set; }

		[DataMember]
		public bool In { get; set; }

		[DataMember]
		public bool Out { get; set; }

		[DataMember]
		public bool IsConjugated { get; set; }

		[DataMember]
		public string TypeName { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public EntityId TypeId { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public bool IsQueryOnly { get; set; }
	}
	#endregion

	#region PortNodeViewData
	/// <summary>
	/// Drawn port node: geometry, compartment heights packed into a single string, the port as a
	/// child view, and an intermediary id.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class PortNodeViewData : ViewData
	{
		[DataMember]
		public long ZIndex { get; set; }

		[DataMember]
		public string RelativeCompartmentHeightsAsString { get; set; }

		[DataMember]
		public double Width { get; set; }

		[DataMember]
		public double X { get; set; }

		[DataMember]
		public double Y { get; set; }

		[DataMember]
		public double Height { get; set; }

		[DataMember]
		[ViewDataChildView]
		public PortNodePortViewData Port { get; set; }

		/// <summary>
		/// IntermediaryId is a string rather than an EntityId and is null until set; link view data
		/// refer to their end nodes both by EntityId and by such strings.
		/// </summary>
		[DataMember]
		public string IntermediaryId { get; set; }
	}
	#endregion

	#region PortPartNodeViewData
	/// <summary>
	/// Same layout as PortNodeViewData, with a PortPartNodePortPartViewData child in place of the
	/// port.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class PortPartNodeViewData : ViewData
	{
		[DataMember]
		public long ZIndex { get; set; }

		[DataMember]
		public string RelativeCompartmentHeightsAsString { get; set; }

		[DataMember]
		public double Width { get; set; }

		[DataMember]
		public double X { get; set; }

		[DataMember]
		public double Y { get; set; }

		[DataMember]
		public double Height { get; set; }

		[DataMember]
		[ViewDataChildView]
		public PortPartNodePortPartViewData PortPart { get; set; }

		[DataMember]
		public string IntermediaryId { get; set; }
	}
	#endregion

	#region ItemFlowRelationshipDialogData
	/// <summary>
	/// Item flow dialog fields: description, name and the general ElementViewData, with no tab
	/// position string.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class ItemFlowRelationshipDialogData : ViewData
	{
		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		[ViewDataChildView]
		public ElementViewData Element { get; set; }
	}
	#endregion

	#region ItemFlowRelationshipLinkDialogData
	/// <summary>
	/// Link wrapper around ItemFlowRelationshipDialogData, following the same SemanticElement
	/// pattern as the other link dialogs.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class ItemFlowRelationshipLinkDialogData : ViewData
	{
		[DataMember]
		[ViewDataChildView]
		public ItemFlowRelationshipDialogData SemanticElement { get; set; }
	}
	#endregion

	#region ItemFlowLinkSemanticViewData
	/// <summary>
	/// Semantic side of an item flow link: the direction flags for the ports at both ends, the port
	/// ids, separate client and server element ids, a stereotype and IsInvalid. IsInvalid is stored
	/// as it was set and is not derived from the other flags here.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class ItemFlowLinkSemanticViewData : ViewData
	{
		[DataMember]
		public bool IsInvalid { get; set; }

		[DataMember]
		public bool SourcePortIn { get; set; }

		[DataMember]
		public bool SourcePortOut { get; set; }

		[DataMember]
		public bool SourcePortIsConjugated { get; set; }

		[DataMember]
		public bool TargetPortIn { get; set; }

		[DataMember]
		public bool TargetPortOut { get; set; }

		[DataMember]
		public bool TargetPortIsConjugated { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public EntityId SourcePortId { get; set; }

		[DataMember]
		public EntityId TargetPortId { get; set; }

		/// <summary>
		/// The client and server element ids are members in their own right, next to the source and
		/// target port ids.
		/// </summary>
		[DataMember]
		public EntityId ClientElementId { get; set; }

		[DataMember]
		public EntityId ServerElementId { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public bool IsQueryOnly { get; set; }
	}
	#endregion

	#region ItemFlowLinkViewData
	/// <summary>
	/// Graphical side of an item flow link. It has three labels (edge, source and target), each
	/// with a visibility flag, an X/Y position and an anchor kind, plus waypoints, a join kind, the
	/// end node references and the semantic child.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas") ]
	public class ItemFlowLinkViewData : ViewData
	{
		/// <summary>
		/// Visibility and position are independent members, so a hidden label still carries
		/// coordinates and an anchor kind.
		/// </summary>
		[DataMember]
		public bool IsEdgeLabelVisible { get; set; }

		[DataMember]
		public bool IsSourceLabelVisible { get; set; }

		[DataMember]
		public bool IsTargetLabelVisible { get; set; }

		/// <summary>
		/// The waypoints travel as one string; this type defines no format for it and does no
		/// parsing.
		/// </summary>
		[DataMember]
		public string WaypointsAsString { get; set; }

		[DataMember]
		public double EdgeLabelX { get; set; }

		[DataMember]
		public double EdgeLabelY { get; set; }

		[DataMember]
		public double SourceLabelX { get; set; }

		[DataMember]
		public double SourceLabelY { get; set; }

		[DataMember]
		public double TargetLabelX { get; set; }

		[DataMember]
		public double TargetLabelY { get; set; }

		[DataMember]
		public LabelAnchorKind SourceLabelAnchor { get; set; }

		[DataMember]
		public LabelAnchorKind TargetLabelAnchor { get; set; }

		[DataMember]
		public LabelAnchorKind EdgeLabelAnchor { get; set; }

		[DataMember]
		public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary>
		/// Each end is given twice: SourceNodeId/TargetNodeId as EntityId, and
		/// SourceNodeIntermediaryId/TargetNodeIntermediaryId as strings. Both pairs are serialized.
		/// </summary>
		[DataMember]
		public EntityId SourceNodeId { get; set; }

		[DataMember]
		public EntityId TargetNodeId { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		[ViewDataChildView]
		public ItemFlowLinkSemanticViewData ItemFlowRelationship { get; set; }

		[DataMember]
		public string SourceNodeIntermediaryId { get; set; }

		[DataMember]
		public string TargetNodeIntermediaryId { get; set; }

		/// <summary>
		/// The edge label's own view data is nested as a child view, separate from the label
		/// position and visibility members above.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
	}
	#endregion

}
