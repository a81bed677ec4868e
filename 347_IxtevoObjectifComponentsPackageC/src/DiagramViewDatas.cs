/*
 * Defines serializable data shapes for package diagram state: import, merge and containment links,
 * a package diagram node with its reduced and semantic forms, and text and dialog data. Each class
 * derives from ViewData and has only auto-properties marked as data members, so the classes hold
 * values and carry no behavior. Links are layered. For merge links, the full link view holds label
 * and route data, a single semantic child and a topmost shared part. Shared parts nest through
 * further shared parts of their own type and hold unique parts, and each unique part holds its own
 * semantic child.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
	#region SharedPartViewData
	// Packages
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageImportLinkSharedPartViewData : ViewData
	{
		/// <summary>
		/// Waypoints travel as one string, not as a list of points. Nothing here parses or checks
		/// it, so every writer and reader of this member must agree on its layout.
		/// </summary>
		[DataMemberAttribute]
		public string WaypointsAsString { get; set; }
		
		/// <summary>
		/// The collection has the type of this class, so shared parts nest inside shared parts and
		/// form a tree. The data contract itself sets no limit on how deep it goes.
		/// </summary>
		[DataMemberAttribute]
		[ViewDataChildViewCollectionAttribute]
		public ViewDataCollection<PackageImportLinkSharedPartViewData> FollowingImportSharedParts { get; set; }
		
		/// <summary>
		/// Unique parts hang off a shared part as its branch-specific pieces. Each one carries its
		/// own route and label and a nested semantic import child.
		/// </summary>
		[DataMemberAttribute]
		[ViewDataChildViewCollectionAttribute]
		public ViewDataCollection<PackageImportLinkUniquePartViewData> UniqueImportParts { get; set; }
		
	}	
	#endregion
	
	#region UniquePartViewData	
	/// <summary>
	/// One branch-specific piece of an import link below a shared part. It has its own waypoints
	/// and exactly one label, described by visibility, X, Y and anchor, plus an entity id for its
	/// node.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageImportLinkUniquePartViewData : ViewData
	{
		[DataMemberAttribute]
		public string WaypointsAsString { get; set; }
		
		/// <summary>
		/// Together with UniqueLabelX, UniqueLabelY and UniqueLabelAnchor, this flag describes the
		/// part's single label. The coordinates are plain doubles with no range check.
		/// </summary>
		[DataMemberAttribute]
		public bool IsUniqueLabelVisible { get; set; }
		
		[DataMemberAttribute]
		public double UniqueLabelX { get; set; }
		
		[DataMemberAttribute]
		public double UniqueLabelY { get; set; }
		
		[DataMemberAttribute]
		public LabelAnchorKind UniqueLabelAnchor { get; set; }
		
		[DataMemberAttribute]
		public EntityId UniqueNodeId { get; set; }
		
		/// <summary>
		/// The child-view attribute marks this member as a nested view and not a plain value, so
		/// the semantic import data is handled as a view of its own.
		/// </summary>
		[DataMemberAttribute]
		[ViewDataChildViewAttribute]
		public PackageImportLinkUniqueSemanticViewData PackageImport { get; set; }
		
		/// <summary>
		/// StereoTypeId also appears inside the PackageImport child. No code here keeps the two
		/// values in step, so code that changes one must set the other as well.
		/// </summary>
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
	}
	#endregion
	
	#region SemanticViewData
	/// <summary>
	/// Semantic import data for one unique part: importing package, exported package, import kind,
	/// name and stereotype. It has the same members as the single variant except IsQueryOnly.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageImportLinkUniqueSemanticViewData : ViewData
	{
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		[DataMemberAttribute]
		public ImportKind Kind { get; set; }
		
		[DataMemberAttribute]
		public EntityId ExportedPackageId { get; set; }
		
		[DataMemberAttribute]
		public string Name { get; set; }
		
		[DataMemberAttribute]
		public EntityId PackageImportingPackageId { get; set; }
		
	}
	
	/// <summary>
	/// Holds the members of the unique variant plus IsQueryOnly. Data members without an explicit
	/// Order are serialized in alphabetical order, so the order of declaration here does not change
	/// the wire format.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageImportLinkSingleSemanticViewData : ViewData
	{
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		[DataMemberAttribute]
		public ImportKind Kind { get; set; }
		
		[DataMemberAttribute]
		public string Name { get; set; }
		
		[DataMemberAttribute]
		public EntityId ExportedPackageId { get; set; }
		
		[DataMemberAttribute]
		public bool IsQueryOnly { get; set; }
		
		[DataMemberAttribute]
		public EntityId PackageImportingPackageId { get; set; }
		
	}
	/// <summary>
	/// Merge counterpart of the import shared part, with the same recursive shape. It holds unique
	/// merge parts and following shared merge parts as child view collections.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageMergeLinkSharedPartViewData : ViewData
	{
		[DataMemberAttribute]
		public string WaypointsAsString { get; set; }
		
		[DataMemberAttribute]
		[ViewDataChildViewCollectionAttribute]
		public ViewDataCollection<PackageMergeLinkUniquePartViewData> UniqueMergeParts { get; set; }
		
		/// <summary>
		/// The collection has the type of this class, so merge shared parts nest into a tree just
		/// as import shared parts do.
		/// </summary>
		[DataMemberAttribute]
		[ViewDataChildViewCollectionAttribute]
		public ViewDataCollection<PackageMergeLinkSharedPartViewData> FollowingMergeSharedParts { get; set; }
		
	}	
	#endregion
	
	#region UniquePartViewData	
	/// <summary>
	/// One branch-specific piece of a merge link. It has its own route, one label (visibility, X, Y
	/// and anchor), a node id, a stereotype id and a nested merge semantic child.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageMergeLinkUniquePartViewData : ViewData
	{
		[DataMemberAttribute]
		public string WaypointsAsString { get; set; }
		
		[DataMemberAttribute]
		public bool IsUniqueLabelVisible { get; set; }
		
		[DataMemberAttribute]
		public double UniqueLabelX { get; set; }
		
		[DataMemberAttribute]
		public double UniqueLabelY { get; set; }
		
		[DataMemberAttribute]
		public LabelAnchorKind UniqueLabelAnchor { get; set; }
		
		[DataMemberAttribute]
		public EntityId UniqueNodeId { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		/// <summary>
		/// The merge semantic data sits here as a child view. Its StereoTypeId is separate from the
		/// StereoTypeId declared above.
		/// </summary>
		[DataMemberAttribute]
		[ViewDataChildViewAttribute]
		public PackageMergeLinkUniqueSemanticViewData PackageMerge { get; set; }
		
	}
	#endregion
	#region SemanticViewData
	/// <summary>
	/// Single merge semantic data: receiving and merged package ids, name, stereotype and
	/// IsQueryOnly. Unlike the import semantic classes it has no kind member.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageMergeLinkSingleSemanticViewData : ViewData
	{
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		[DataMemberAttribute]
		public string Name { get; set; }
		
		[DataMemberAttribute]
		public EntityId ReceivingPackageId { get; set; }
		
		[DataMemberAttribute]
		public bool IsQueryOnly { get; set; }
		
		[DataMemberAttribute]
		public EntityId MergedPackageId { get; set; }
		
	}
	
	/// <summary>
	/// Unique merge semantic data has the members of the single variant except IsQueryOnly.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageMergeLinkUniqueSemanticViewData : ViewData
	{
		[DataMemberAttribute]
		public string Name { get; set; }
		
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public EntityId ReceivingPackageId { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		[DataMemberAttribute]
		public EntityId MergedPackageId { get; set; }
		
	}
	#endregion
	
	//Package Merge LinkView
	#region ViewData
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageMergeLinkViewData : ViewData
	{
		/// <summary>
		/// The link has three labels: edge, source and target. Each has its own X, Y, anchor and
		/// visibility flag, and the three sets are independent members.
		/// </summary>
		[DataMemberAttribute]
		public double EdgeLabelX { get; set; }
		
		[DataMemberAttribute]
		public double EdgeLabelY { get; set; }
		
		[DataMemberAttribute]
		public bool IsEdgeLabelVisible { get; set; }
		
		[DataMemberAttribute]
		public bool IsSourceLabelVisible { get; set; }
		
		[DataMemberAttribute]
		public bool IsTargetLabelVisible { get; set; }
		
		[DataMemberAttribute]
		public string WaypointsAsString { get; set; }
		
		[DataMemberAttribute]
		public double SourceLabelX { get; set; }
		
		[DataMemberAttribute]
		public double SourceLabelY { get; set; }
		
		[DataMemberAttribute]
		public double TargetLabelX { get; set; }
		
		[DataMemberAttribute]
		public double TargetLabelY { get; set; }
		
		[DataMemberAttribute]
		public LabelAnchorKind SourceLabelAnchor { get; set; }
		
		[DataMemberAttribute]
		public LabelAnchorKind TargetLabelAnchor { get; set; }
		
		[DataMemberAttribute]
		public LabelAnchorKind EdgeLabelAnchor { get; set; }
		
		/// <summary>
		/// The join kind is kept next to the waypoint string and is also repeated in the reduced
		/// merge and containment forms below.
		/// </summary>
		[DataMemberAttribute]
		public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		
		/// <summary>
		/// Endpoints appear twice: as entity ids here and as intermediary id strings further down.
		/// They are separate members, and nothing in this class ties one form to the other.
		/// </summary>
		[DataMemberAttribute]
		public EntityId TargetNodeId { get; set; }
		
		[DataMemberAttribute]
		public EntityId SourceNodeId { get; set; }
		
		[DataMemberAttribute]
		public EntityId CommonNodeId { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		/// <summary>
		/// The root of the shared/unique part tree for this link. From here,
		/// FollowingMergeSharedParts and UniqueMergeParts lead down to each unique merge part.
		/// </summary>
		[DataMemberAttribute]
		[ViewDataChildViewAttribute]
		public PackageMergeLinkSharedPartViewData TopmostMergeSharedPart { get; set; }
		
		/// <summary>
		/// The single semantic child sits beside the part tree, so this view exposes both forms of
		/// merge semantic data at the same time.
		/// </summary>
		[DataMemberAttribute]
		[ViewDataChildViewAttribute]
		public PackageMergeLinkSingleSemanticViewData PackageMerge { get; set; }
		
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public string SourceNodeIntermediaryId { get; set; }
		
		[DataMemberAttribute]
		public string TargetNodeIntermediaryId { get; set; }
		
		/// <summary>
		/// The edge label also has a view of its own as a child, apart from the EdgeLabelX,
		/// EdgeLabelY and IsEdgeLabelVisible values above.
		/// </summary>
		[DataMemberAttribute]
		[ViewDataChildViewAttribute]
		public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
		
	}
	#endregion
	
	#region ContainmentViewData
	//Package containment LinkView
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageContainmentLinkViewData : ViewData
	{
		/// <summary>
		/// A containment link has the same label and route members as the merge link view, but no
		/// shared-part tree and no semantic child. Only the stereotype and endpoint ids describe
		/// what it connects.
		/// </summary>
		[DataMemberAttribute]
		public bool IsEdgeLabelVisible { get; set; }
		
		[DataMemberAttribute]
		public bool IsSourceLabelVisible { get; set; }
		
		[DataMemberAttribute]
		public bool IsTargetLabelVisible { get; set; }
		
		[DataMemberAttribute]
		public string WaypointsAsString { get; set; }
		
		[DataMemberAttribute]
		public double EdgeLabelX { get; set; }
		
		[DataMemberAttribute]
		public double EdgeLabelY { get; set; }
		
		[DataMemberAttribute]
		public double SourceLabelX { get; set; }
		
		[DataMemberAttribute]
		public double SourceLabelY { get; set; }
		
		[DataMemberAttribute]
		public double TargetLabelX { get; set; }
		
		[DataMemberAttribute]
		public double TargetLabelY { get; set; }
		
		[DataMemberAttribute]
		public LabelAnchorKind SourceLabelAnchor { get; set; }
		
		[DataMemberAttribute]
		public LabelAnchorKind TargetLabelAnchor { get; set; }
		
		[DataMemberAttribute]
		public LabelAnchorKind EdgeLabelAnchor { get; set; }
		
		[DataMemberAttribute]
		public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		[DataMemberAttribute]
		public EntityId TargetNodeId { get; set; }
		
		[DataMemberAttribute]
		public EntityId SourceNodeId { get; set; }
		
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public string SourceNodeIntermediaryId { get; set; }
		
		[DataMemberAttribute]
		public string TargetNodeIntermediaryId { get; set; }
		
		[DataMemberAttribute]
		[ViewDataChildViewAttribute]
		public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
		
	}
	#endregion
	
	#region Generic Node
	/// <summary>
	/// Name and stereotype data for a package node. StereoTypeHierarchy is a single string, and its
	/// structure is not set here.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageNodePackageDiagramViewData : ViewData
	{
		[DataMemberAttribute]
		public string Name { get; set; }
		
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		[DataMemberAttribute]
		public string StereoTypeHierarchy { get; set; }
		
	}
	/// <summary>
	/// Each extension attribute pairs this node type, by full type name, with a diagram window data
	/// type and the member name AdditionalNodes. Eight window types are listed. A renamed target
	/// type breaks the pairing, because the names are plain strings and are not checked when the
	/// code is compiled.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	[ViewDataExtensionAttribute("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtensionAttribute("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtensionAttribute("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtensionAttribute("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtensionAttribute("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtensionAttribute("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtensionAttribute("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData", "AdditionalNodes")]
	[ViewDataExtensionAttribute("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData", "AdditionalNodes")]
	public class RequirementPackageDiagramNodeViewData : ViewData
	{
		/// <summary>
		/// ZIndex is a long, and the node's position and size are doubles; none of them is checked
		/// for sign or range.
		/// </summary>
		[DataMemberAttribute]
		public long ZIndex { get; set; }
		
		/// <summary>
		/// The relative heights of the compartments are packed into one string, in the same way as
		/// the waypoints on links.
		/// </summary>
		[DataMemberAttribute]
		public string RelativeCompartmentHeightsAsString { get; set; }
		
		[DataMemberAttribute]
		public double Width { get; set; }
		
		[DataMemberAttribute]
		public double X { get; set; }
		
		[DataMemberAttribute]
		public double Y { get; set; }
		
		[DataMemberAttribute]
		public double Height { get; set; }
		
		/// <summary>
		/// Two child views hang off the node: a reduced diagram view and a package diagram view
		/// that carries name and stereotype.
		/// </summary>
		[DataMemberAttribute]
		[ViewDataChildViewAttribute]
		public PackageDiagramSimpleViewData PackageDiagramSimpleView { get; set; }
		
		[DataMemberAttribute]
		public bool IsExpanded { get; set; }
		
		[DataMemberAttribute]
		[ViewDataChildViewAttribute]
		public RequirementPackageDiagramNodePackageDiagramViewData PackageDiagram { get; set; }
		
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		[DataMemberAttribute]
		public string IntermediaryId { get; set; }
		
		[DataMemberAttribute]
		public EntityId CreationSemanticElementId { get; set; }
		
		/// <summary>
		/// The color is nullable, so a node can carry no custom color. A value of zero still counts
		/// as a color that has been set.
		/// </summary>
		[DataMemberAttribute]
		public long? StereoTypeCustomColor { get; set; }
		
	}	//Package Merge LinkView
	
	#endregion
	#region SimpleViewData
	/// <summary>
	/// A LinkView SimpleView used for considering a SimpleViewData instead of a ViewData.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageMergeLinkSimpleViewData : ViewData
	{
		/// <summary>
		/// Reduced merge link: it holds only the route, the join kind, the stereotype and the
		/// merge's entity id, in place of labels and semantic children.
		/// </summary>
		[DataMemberAttribute]
		public string WaypointsAsString { get; set; }
		
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		[DataMemberAttribute]
		public EntityId PackageMergeId { get; set; }
		
		[DataMemberAttribute]
		public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		
	}
	//Package containment LinkView
    #endregion	
	#region SimpleViewData
	/// <summary>
	/// A LinkView SimpleView used for considering a SimpleViewData instead of a ViewData.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageContainmentLinkSimpleViewData : ViewData
	{
		/// <summary>
		/// The smallest link form: only the route string and the join kind, with no ids or
		/// stereotype.
		/// </summary>
		[DataMemberAttribute]
		public string WaypointsAsString { get; set; }
		
		[DataMemberAttribute]
		public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		
	}
	
	#endregion
	
	#region SimpleViewData
	/// <summary>
	/// A LinkView SimpleView used for considering a SimpleViewData instead of a ViewData.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class PackageImportLinkSimpleViewData : ViewData
	{
		/// <summary>
		/// Reduced import link: like the reduced merge form, with the import's entity id in place
		/// of the merge id.
		/// </summary>
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public string WaypointsAsString { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		[DataMemberAttribute]
		public EntityId PackageImportId { get; set; }
		
		[DataMemberAttribute]
		public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		
	}
	#endregion	
	#region SimpleViewData
	/// <summary>
	/// A NodeView SimpleView used for considering a SimpleViewData instead of a ViewData.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class RequirementPackageDiagramNodeSimpleViewData : ViewData
	{
		/// <summary>
		/// Reduced node: position, size, expansion flag and stereotype, plus the diagram id, in
		/// place of the child views and compartment heights of the full node.
		/// </summary>
		[DataMemberAttribute]
		public long ZIndex { get; set; }
		
		[DataMemberAttribute]
		public bool IsExpanded { get; set; }
		
		[DataMemberAttribute]
		public double Width { get; set; }
		
		[DataMemberAttribute]
		public double X { get; set; }
		
		[DataMemberAttribute]
		public double Y { get; set; }
		
		[DataMemberAttribute]
		public double Height { get; set; }
		
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		[DataMemberAttribute]
		public EntityId PackageDiagramId { get; set; }
		
	}
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class RequirementPackageDiagramNodePackageDiagramViewData : ViewData
	{
		/// <summary>
		/// PackageDiagramName is serialized under that name. Renaming the property renames the data
		/// member, because no explicit name is given.
		/// </summary>
		[DataMemberAttribute]
		public string PackageDiagramName { get; set; }
		
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
	}	
	#endregion 
	#region Text Node
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class UninterpretedTextFieldViewData : ViewData
	{
		/// <summary>
		/// Data for a text entry in a node: name, stereotype, position and the id of the element
		/// position.
		/// </summary>
		[DataMemberAttribute]
		public string Name { get; set; }
		
		[DataMemberAttribute]
		public string StereoTypeName { get; set; }
		
		[DataMemberAttribute]
		public EntityId StereoTypeId { get; set; }
		
		/// <summary>
		/// Position is a long and is not bounded here. Any ordering it implies depends on the code
		/// that reads it.
		/// </summary>
		[DataMemberAttribute]
		public long Position { get; set; }
		
		[DataMemberAttribute]
		public EntityId ElementPositionId { get; set; }
		
		[DataMemberAttribute]
		public string StereoTypeHierarchy { get; set; }
		
	}
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class UninterpretedTextFieldDialogData : ViewData
	{
		/// <summary>
		/// Dialog data for a text field: a name, the raw text and the element it belongs to as a
		/// child view.
		/// </summary>
		[DataMemberAttribute]
		public string Name { get; set; }
		
		[DataMemberAttribute]
		[ViewDataChildViewAttribute]
		public ElementViewData Element { get; set; }
		
		[DataMemberAttribute]
		public string Text { get; set; }
		
	} 
	[DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
	public class SourceFileDialogData : ViewData
	{
		/// <summary>
		/// Dialog data for a source file: name, parent path, code page, tab settings and the owning
		/// element as a child view.
		/// </summary>
		[DataMemberAttribute]
		public string Name { get; set; }
		
		[DataMemberAttribute]
		[ViewDataChildViewAttribute]
		public ElementViewData Element { get; set; }
		
		[DataMemberAttribute]
		public string ParentPath { get; set; }
		
		/// <summary>
		/// The code page travels as a number and not as an encoding object, so the contract carries
		/// only the value and never checks it.
		/// </summary>
		[DataMemberAttribute]
		public long CodePage { get; set; }
		
		/// <summary>
		/// Tab settings are one string whose layout is not set here. Declaring the setter before
		/// the getter has no effect on serialization.
		/// </summary>
		[DataMemberAttribute]
		public string TabPositionSettings { set; get; }
		
	}
	#endregion
}
