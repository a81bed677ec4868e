/*
 * Defines the serializable view-data shapes that describe goal diagrams and system context
 * diagrams: node and link entries with position, size and stereotype, plus the diagram containers
 * that hold them. Every class derives from ViewData and uses the same data contract namespace, so
 * the XML names on the wire depend on that namespace and on the property names. The two diagram
 * containers gather their nodes and links in typed collections. The two diagram node classes embed
 * a container as a child view, so a diagram can appear as a node inside another diagram. The view
 * group reference classes attach these diagrams to workspace view groups.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
	using Ixtevo.RiaFramework.RiaViewData;
	using System;
	using RiaDiagramEnums = Ixtevo.RiaFramework.RiaDiagramEnums;

	using System.Runtime.Serialization;

	/// <summary>
	/// A simple goal node carries geometry, stacking order, expansion state and stereotype. With
	/// DataContractSerializer, members without an explicit Order are written in alphabetical order
	/// after base class members, whatever their order in the source. Here that is Height,
	/// IsExpanded, StereoTypeCustomColor, StereoTypeId, StereoTypeName, Width, X, Y, ZIndex, so
	/// moving lines around changes nothing on the wire. Renaming a property changes its element
	/// name and breaks payloads written under the old name.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class GoalNodeSimpleViewData : ViewData
	{
		[DataMember]
		public long ZIndex { get; set; }
		[DataMember]
		public bool IsExpanded { get; set; }
		[DataMember]
		public double Width { get; set; }
		[DataMember]
		public double X { get; set; }
		[DataMember]
		public double Y { get; set; }
		[DataMember]
		public double Height { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// Nullable, so a node with no custom color sends null instead of a number. Among the
		/// simple node classes in this file only the goal node has this member; the system context
		/// simple nodes do not, so code shared across node types cannot read it from all of them.
		/// </summary>
		[DataMember]
		public Int64? StereoTypeCustomColor { get; set; }
	}
	/// <summary>
	/// The link classes in this file all declare the same four members but share no base type other
	/// than ViewData. A member added to one link type has to be added to each of the others by hand
	/// if they are to stay alike.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class GoalOwnsLinkSimpleViewData : ViewData
	{
		/// <summary>
		/// This class only carries the waypoint text and does not parse or check it, so writer and
		/// reader must agree on its format.
		/// </summary>
		[DataMember]
		public string WaypointsAsString { get; set; }
		/// <summary>
		/// The enum value is serialized by member name, so renaming or removing a member of
		/// EdgeJoinKind can break deserialization of existing payloads.
		/// </summary>
		[DataMember]
		public RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class GoalAndLinkSimpleViewData : ViewData
	{
		[DataMember]
		public string WaypointsAsString { get; set; }
		[DataMember]
		public RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class GoalOrLinkSimpleViewData : ViewData
	{
		[DataMember]
		public string WaypointsAsString { get; set; }
		[DataMember]
		public RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class GoalDemandLinkSimpleViewData : ViewData
	{
		[DataMember]
		public string WaypointsAsString { get; set; }
		[DataMember]
		public RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	/// <summary>
	/// Container for a goal diagram. Each kind of node and link lives in its own typed collection,
	/// and anything else goes into AdditionalChildren. None of the collections has an initializer,
	/// so each stays null until it is assigned or filled by deserialization. Code that walks them
	/// must handle null as well as empty.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class GoalDiagramSimpleViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// The child collections are typed by concrete class, so an entry of a different view-data
		/// type cannot be placed here. Only the ViewData-typed AdditionalChildren accepts arbitrary
		/// entries.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<StakeholderCorrelationLinkSimpleViewData> StakeholderCorrelationLinks { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<GoalNodeSimpleViewData> GoalNodes { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<GoalAndLinkSimpleViewData> GoalAndLinks { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<GoalOrLinkSimpleViewData> GoalOrLinks { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<GoalDemandLinkSimpleViewData> GoalDemandLinks { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<StakeholderNodeSimpleViewData> StakeholderNodes { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<GoalOwnsLinkSimpleViewData> GoalOwnsLinks { get; set; }
		/// <summary>
		/// Typed as plain ViewData and marked with the extension collection attribute rather than
		/// the child collection attribute. It is the one slot in this container that holds entries
		/// whose concrete type is not fixed here. Deserializing subclasses through a base-typed
		/// collection needs those types to be known to the serializer.
		/// </summary>
		[DataMember]
		[ViewDataChildViewExtensionCollection]
		public ViewDataCollection<ViewData> AdditionalChildren { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<GoalConflictLinkSimpleViewData> GoalConflictLinks { get; set; }
	}
	/// <summary>
	/// The minimal form of a goal diagram, with only name and stereotype and no node or link
	/// collections. It is used as the GoalDiagram child of a diagram node.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class GoalDiagramNodeGoalDiagramViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	/// <summary>
	/// Each ViewDataExtension pairs a full type name, given as a string, with the member name
	/// AdditionalNodes. Because these are string literals, the compiler does not check them, and
	/// renaming or moving one of those window data types leaves a stale entry here. The same seven
	/// targets appear on the system context diagram node below, so a change to one list usually
	/// belongs in both.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData", "AdditionalNodes")]
	public class GoalDiagramNodeViewData : ViewData
	{
		[DataMember]
		public long ZIndex { get; set; }
		[DataMember]
		public bool IsExpanded { get; set; }
		/// <summary>
		/// Stored as one string instead of a list of numbers; this class neither splits nor
		/// validates it.
		/// </summary>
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
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// Two child views describe the same embedded diagram at different detail: the short form
		/// with name and stereotype, and the full form with every node and link collection. Either
		/// may be null; nothing here keeps them in step with each other.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public GoalDiagramNodeGoalDiagramViewData GoalDiagram { get; set; }
		[DataMember]
		[ViewDataChildView]
		public GoalDiagramSimpleViewData GoalDiagramSimpleView { get; set; }
		/// <summary>
		/// A plain string and not an EntityId, unlike the other identifiers in this class. Its
		/// content is only carried here, not interpreted.
		/// </summary>
		[DataMember]
		public string IntermediaryId { get; set; }
		/// <summary>
		/// Kept apart from StereoTypeId. Both are EntityId values but serve different roles, so one
		/// cannot stand in for the other.
		/// </summary>
		[DataMember]
		public EntityId CreationSemanticElementId { get; set; }
		[DataMember]
		public Int64? StereoTypeCustomColor { get; set; }
	}
	/// <summary>
	/// Same four members as the other link classes. It is listed last in the goal diagram
	/// container, but its wire position still follows the alphabetical rule.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class GoalConflictLinkSimpleViewData : ViewData
	{
		[DataMember]
		public string WaypointsAsString { get; set; }
		[DataMember]
		public RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	/// <summary>
	/// The three system context link classes match the goal link classes member for member. They
	/// are separate contracts, so each keeps its own type name on the wire.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class SystemContextElementLinkSimpleViewData : ViewData
	{
		[DataMember]
		public string WaypointsAsString { get; set; }
		[DataMember]
		public RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class SystemContextRuleApplicationLinkSimpleViewData : ViewData
	{
		[DataMember]
		public string WaypointsAsString { get; set; }
		[DataMember]
		public RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class SystemContextElementRuleApplicationLinkSimpleViewData : ViewData
	{
		[DataMember]
		public string WaypointsAsString { get; set; }
		[DataMember]
		public RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	/// <summary>
	/// The system context simple nodes share the geometry and stereotype members of the goal node
	/// but have no custom color member.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class SystemContextRuleNodeSimpleViewData : ViewData
	{
		[DataMember]
		public long ZIndex { get; set; }
		[DataMember]
		public bool IsExpanded { get; set; }
		[DataMember]
		public double Width { get; set; }
		[DataMember]
		public double X { get; set; }
		[DataMember]
		public double Y { get; set; }
		[DataMember]
		public double Height { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class SystemContextElementNodeSimpleViewData : ViewData
	{
		[DataMember]
		public long ZIndex { get; set; }
		[DataMember]
		public bool IsExpanded { get; set; }
		[DataMember]
		public double Width { get; set; }
		[DataMember]
		public double X { get; set; }
		[DataMember]
		public double Y { get; set; }
		[DataMember]
		public double Height { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class SystemContextPlannedSystemNodeSimpleViewData : ViewData
	{
		[DataMember]
		public long ZIndex { get; set; }
		[DataMember]
		public bool IsExpanded { get; set; }
		[DataMember]
		public double Width { get; set; }
		[DataMember]
		public double X { get; set; }
		[DataMember]
		public double Y { get; set; }
		[DataMember]
		public double Height { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	/// <summary>
	/// Container for a system context diagram, laid out like the goal diagram container: typed
	/// collections per node and link kind plus one untyped extension collection. All collections
	/// start as null.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class SystemContextDiagramSimpleViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SystemContextPlannedSystemNodeSimpleViewData> PlannedSystemNodes { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SystemContextElementNodeSimpleViewData> SystemContextElementNodes { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SystemContextRuleNodeSimpleViewData> SystemContextRuleNodes { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SystemContextElementLinkSimpleViewData> SystemContextLinks { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SystemContextRuleApplicationLinkSimpleViewData> ContextRuleApplicationLinks { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SystemContextElementRuleApplicationLinkSimpleViewData> ContextElementRuleApplicationLinks { get; set; }
		/// <summary>
		/// As in the goal container, this is the only collection here that accepts view data of any
		/// type.
		/// </summary>
		[DataMember]
		[ViewDataChildViewExtensionCollection]
		public ViewDataCollection<ViewData> AdditionalChildren { get; set; }
	}
	/// <summary>
	/// The name and stereotype form of a system context diagram, embedded as a child of the system
	/// context diagram node.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	public class SystemContextDiagramNodeSystemContextDiagramViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	}
	/// <summary>
	/// Mirrors the goal diagram node member for member and carries the same seven AdditionalNodes
	/// targets. A member or target changed on one of the two classes usually needs the same change
	/// on the other.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData", "AdditionalNodes")]
	public class SystemContextDiagramNodeViewData : ViewData
	{
		[DataMember]
		public long ZIndex { get; set; }
		[DataMember]
		public bool IsExpanded { get; set; }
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
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		[DataMember]
		[ViewDataChildView]
		public SystemContextDiagramNodeSystemContextDiagramViewData SystemContextDiagram { get; set; }
		[DataMember]
		[ViewDataChildView]
		public SystemContextDiagramSimpleViewData SystemContextDiagramSimpleView { get; set; }
		[DataMember]
		public string IntermediaryId { get; set; }
		[DataMember]
		public EntityId CreationSemanticElementId { get; set; }
		[DataMember]
		public Int64? StereoTypeCustomColor { get; set; }
	}
	/// <summary>
	/// Registered under the member ReferencedElements of a workspace view group item, through a
	/// type name held in a string. This shape lets a system context diagram be listed as a
	/// referenced element of a view group.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
	public class ViewGroupItemReferencedSystemContextDiagramViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// A child view defined in the core component, referenced by its full type name, so this
		/// contract depends on that type staying serializable.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView { get; set; }
		/// <summary>
		/// Held as one string; this class does not parse the hierarchy it contains.
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
	/// <summary>
	/// The goal diagram counterpart of the entry above, with the identical member set and the same
	/// extension registration.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
	public class ViewGroupItemReferencedGoalDiagramViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		[DataMember]
		[ViewDataChildView]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView { get; set; }
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
}
