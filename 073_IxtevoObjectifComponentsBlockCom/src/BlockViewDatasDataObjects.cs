/*
 * Defines the data shapes the block component exchanges for block operations, ports, flow
 * properties, custom elements, their histories, and block diagram regions and lanes. Each class
 * derives from ViewData and marks every property with DataMember, so DataContractSerializer
 * carries all of them. The classes nest through properties tagged ViewDataChildView or
 * ViewDataChildViewCollection. For example, region data holds lanes, lane view data holds node
 * references, and the port-operations dialog holds two operation lists. The other properties are
 * scalars, usually a display name paired with an EntityId. None of the classes has logic, shared
 * state or a required call order.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
  /// <summary>
  /// Every contract in this file uses this same namespace, and it becomes part of the serialized
  /// element names. If one side changes it alone, the other side's DataContractSerializer no longer
  /// matches the elements.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class PortBlockOperationRshipViewData : ViewData
  {
     /// <summary>
     /// No Name is given on DataMember, so the property name itself is the element name on the
     /// wire. Renaming any property here changes the contract.
     /// </summary>
     [DataMember]
     public string BlockOperationName { get; set; }
     [DataMember]
     public string StereoTypeName { get; set; }
     /// <summary>
     /// Each referenced element travels twice, as a display name and as an EntityId. The two are
     /// independent members, so whoever fills the object must set both.
     /// </summary>
     [DataMember]
     public EntityId BlockOperationId { get; set; }
     [DataMember]
     public EntityId StereoTypeId { get; set; }
     [DataMember]
     public EntityId BlockId { get; set; }
  }
  /// <summary>
  /// Describes an operation row inside a block node. Its element state is the core component's
  /// CurrentElementStateViewData, the same type used by BlockOperationViewData and the custom
  /// element views.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockNodeBlockOperationViewData : ViewData
  {
     [DataMember]
     public string Name { get; set; }
     [DataMember]
     public string StereoTypeName { get; set; }
     [DataMember]
     public EntityId StereoTypeId { get; set; }
     [DataMember]
     public string StereoTypeHierarchy { get; set; }
     /// <summary>
     /// ViewDataChildView marks this as a nested view data object rather than a scalar value. Its
     /// contract lives under the core component's namespace, not this file's.
     /// </summary>
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView { get; set; }
  }
  /// <summary>
  /// Unlike the node and list views, this dialog data carries the editable text fields plus
  /// request, response and source code references.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockOperationDialogData : ViewData
  {
     [DataMember]
     public string Description { get; set; }
     [DataMember]
     public string Declaration { get; set; }
     [DataMember]
     public string Name { get; set; }
     /// <summary>
     /// Request, response and source code each come as a name and EntityId pair. Nothing in this
     /// class keeps a name in step with its id.
     /// </summary>
     [DataMember]
     public string RequestName { get; set; }
     [DataMember]
     public EntityId RequestId { get; set; }
     [DataMember]
     public string ResponseName { get; set; }
     [DataMember]
     public EntityId ResponseId { get; set; }
     [DataMember]
     public string SourceCodeName { get; set; }
     [DataMember]
     public EntityId SourceCodeId { get; set; }
     /// <summary>
     /// Uses ElementStateViewData, while the row and node views above use
     /// CurrentElementStateViewData.
     /// </summary>
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData Element { get; set; }
  }
  /// <summary>
  /// The extension target is given as a string type name, not typeof, so renaming or moving that
  /// pattern type is not caught at compile time.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
  public class BlockOperationViewData : ViewData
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
     public string SourceCodeName { get; set; }
     [DataMember]
     public EntityId SourceCodeId { get; set; }
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView { get; set; }
  }
  /// <summary>
  /// A slimmer operation row for selection lists: name and stereotype only, with no source code or
  /// element state.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class SelectBlockOperationViewData : ViewData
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
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class SelectBlockOperationsDialogData : ViewData
  {
     /// <summary>
     /// The collection has no initializer, so it is null on a new instance until it is assigned or
     /// filled by deserialization.
     /// </summary>
     [DataMember, ViewDataChildViewCollection]
     public ViewDataCollection<SelectBlockOperationViewData> BlockOperations { get; set; }
  }
  /// <summary>
  /// Pairs a block and its type with two separate selectable operation lists.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class SelectPortOperationsDialogData : ViewData
  {
     [DataMember]
     public string BlockName { get; set; }
     [DataMember]
     public string TypeName { get; set; }
     [DataMember]
     public EntityId BlockId { get; set; }
     [DataMember]
     public EntityId TypeId { get; set; }
     [DataMember]
     public string StereoTypeName { get; set; }
     [DataMember]
     public EntityId StereoTypeId { get; set; }
     /// <summary>
     /// RefBlock and Block share the same type but are separate members, each holding its own
     /// BlockOperations collection.
     /// </summary>
     [DataMember, ViewDataChildView]
     public SelectBlockOperationsDialogData RefBlock { get; set; }
     [DataMember, ViewDataChildView]
     public SelectBlockOperationsDialogData Block { get; set; }
  }
  /// <summary>
  /// Port, flow property, block operation and custom element histories each get their own wrapper
  /// around the same core ElementHistoryEntryViewData. This keeps each history dialog's collection
  /// typed to its own entry class.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class PortHistoryEntryViewData : ViewData
  {
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
  }
  /// <summary>
  /// The same two-member shape recurs in each history dialog below: a display name and a typed list
  /// of entries.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class PortHistoryDialogData : ViewData
  {
     [DataMember]
     public string Name { get; set; }
     [DataMember, ViewDataChildViewCollection]
     public ViewDataCollection<PortHistoryEntryViewData> HistoryEntries { get; set; }
  }
  /// <summary>
  /// Same wrapper shape as PortHistoryEntryViewData; only the contract type differs.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class FlowPropertyHistoryEntryViewData : ViewData
  {
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
  }
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class FlowPropertyHistoryDialogData : ViewData
  {
     [DataMember]
     public string Name { get; set; }
     [DataMember, ViewDataChildViewCollection]
     public ViewDataCollection<FlowPropertyHistoryEntryViewData> HistoryEntries { get; set; }
  }
  /// <summary>
  /// Same wrapper shape as the port and flow property entries.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockOperationHistoryEntryViewData : ViewData
  {
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
  }
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockOperationHistoryDialogData : ViewData
  {
     [DataMember]
     public string Name { get; set; }
     [DataMember, ViewDataChildViewCollection]
     public ViewDataCollection<BlockOperationHistoryEntryViewData> HistoryEntries { get; set; }
  }
  /// <summary>
  /// This extension target is also named by a string, here an activity action dialog type, with the
  /// same compile-time exposure as the pattern extension above.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  [ViewDataExtension("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityActionElementDialogData", "AdditionalChildren")]
  public class ActivityActionDerivedBlockRshpViewData : ViewData
  {
     [DataMember]
     public string ModelActivityActionName { get; set; }
     [DataMember]
     public string ModelActivityActionStereoTypeName { get; set; }
     [DataMember]
     public EntityId ModelActivityActionId { get; set; }
     [DataMember]
     public EntityId ModelActivityActionStereoTypeId { get; set; }
     /// <summary>
     /// The client element fields repeat the action fields one for one: name, stereotype name, id,
     /// stereotype id and stereotype hierarchy.
     /// </summary>
     [DataMember]
     public EntityId ClientElementId { get; set; }
     [DataMember]
     public string ModelActivityActionStereoTypeHierarchy { get; set; }
     [DataMember]
     public string ClientElementName { get; set; }
     [DataMember]
     public string ClientElementStereoTypeName { get; set; }
     [DataMember]
     public EntityId ClientElementStereoTypeId { get; set; }
     [DataMember]
     public string ClientElementStereoTypeHierarchy { get; set; }
  }
  /// <summary>
  /// The fourth and last history entry wrapper in this file, again around
  /// ElementHistoryEntryViewData.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class CustomElementHistoryEntryViewData : ViewData
  {
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
  }
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class CustomElementHistoryDialogData : ViewData
  {
     [DataMember]
     public string Name { get; set; }
     [DataMember, ViewDataChildViewCollection]
     public ViewDataCollection<CustomElementHistoryEntryViewData> HistoryEntries { get; set; }
  }
  /// <summary>
  /// Its members match CustomElementViewData except that it has no source code reference.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockNodeCustomElementViewData : ViewData
  {
     [DataMember]
     public string Name { get; set; }
     [DataMember]
     public string StereoTypeName { get; set; }
     [DataMember]
     public EntityId StereoTypeId { get; set; }
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView { get; set; }
     [DataMember]
     public string StereoTypeHierarchy { get; set; }
  }
  /// <summary>
  /// Carries both a TabPositionSettings string and a nested DialogSettings object. These are two
  /// independent members that travel separately.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class CustomElementDialogData : ViewData
  {
     [DataMember]
     public string Description { get; set; }
     [DataMember]
     public string Name { get; set; }
     [DataMember]
     public string TagName { get; set; }
     [DataMember]
     public string SourceCodeName { get; set; }
     [DataMember]
     public EntityId SourceCodeId { get; set; }
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData Element { get; set; }
     /// <summary>
     /// Tab positions travel as one string that this class never parses.
     /// </summary>
     [DataMember]
     public string TabPositionSettings { get; set; }
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings { get; set; }
  }
  /// <summary>
  /// Its members are declared in a different order than in the node variant. DataContractSerializer
  /// orders members without Order alphabetically, so declaration order does not change the wire
  /// layout.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class CustomElementViewData : ViewData
  {
     [DataMember]
     public string SourceCodeName { get; set; }
     [DataMember]
     public string Name { get; set; }
     [DataMember]
     public string StereoTypeName { get; set; }
     [DataMember]
     public EntityId SourceCodeId { get; set; }
     [DataMember]
     public EntityId StereoTypeId { get; set; }
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView { get; set; }
     [DataMember]
     public string StereoTypeHierarchy { get; set; }
  }
  /// <summary>
  /// Dialog-side lane data. It carries a description, editing flags and an ElementViewData, none of
  /// which appear in BlockDiagramLaneViewData.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockDiagramLaneDialogData : ViewData
  {
     [DataMember]
     public string Description { get; set; }
     [DataMember]
     public string PackageName { get; set; }
     [DataMember]
     public OrientationKind Orientation { get; set; }
     /// <summary>
     /// Start and Width are plain doubles with no range enforced here. They arrive exactly as the
     /// sender set them.
     /// </summary>
     [DataMember]
     public double Start { get; set; }
     [DataMember]
     public double Width { get; set; }
     [DataMember]
     public string Name { get; set; }
     [DataMember]
     public EntityId PackageId { get; set; }
     /// <summary>
     /// Uses the core ElementViewData, unlike the element state types used by the element dialogs
     /// above.
     /// </summary>
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }
     [DataMember]
     public string TabPositionSettings { get; set; }
     /// <summary>
     /// Both flags are false on a new instance, and they stay false after deserialization if the
     /// sender omitted them.
     /// </summary>
     [DataMember]
     public bool RemoveAllNodes { get; set; }
     [DataMember]
     public bool LaneHasNoveReferences { get; set; }
     [DataMember, ViewDataChildView]
     public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings { get; set; }
  }
  /// <summary>
  /// The region dialog's lanes are BlockDiagramLaneDialogData, whereas the region view data below
  /// holds BlockDiagramLaneViewData.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockDiagramRegionDialogData : ViewData
  {
     /// <summary>
     /// X, Y, DX and DY are four independent doubles, and nothing here relates DX and DY to X and
     /// Y.
     /// </summary>
     [DataMember]
     public double X { get; set; }
     [DataMember]
     public double Y { get; set; }
     [DataMember]
     public double DX { get; set; }
     [DataMember]
     public double DY { get; set; }
     [DataMember, ViewDataChildViewCollection]
     public ViewDataCollection<BlockDiagramLaneDialogData> BlockDiagramLanes { get; set; }
  }
  /// <summary>
  /// Compared with the dialog form, this adds stereotype members and a string IntermediaryId.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockDiagramRegionViewData : ViewData
  {
     [DataMember]
     public double X { get; set; }
     [DataMember]
     public double Y { get; set; }
     [DataMember]
     public double DX { get; set; }
     [DataMember]
     public string StereoTypeName { get; set; }
     [DataMember]
     public EntityId StereoTypeId { get; set; }
     /// <summary>
     /// Declared after the stereotype members, but it still serializes by ordinal name order:
     /// BlockDiagramLanes, DX, DY, IntermediaryId, StereoTypeId, StereoTypeName, X, Y.
     /// </summary>
     [DataMember]
     public double DY { get; set; }
     [DataMember, ViewDataChildViewCollection]
     public ViewDataCollection<BlockDiagramLaneViewData> BlockDiagramLanes { get; set; }
     /// <summary>
     /// A plain string, unlike the EntityId members beside it.
     /// </summary>
     [DataMember]
     public string IntermediaryId { get; set; }
  }
  /// <summary>
  /// Each lane in the region view carries its own list of node references.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockDiagramLaneViewData : ViewData
  {
     [DataMember]
     public string PackageName { get; set; }
     [DataMember]
     public OrientationKind Orientation { get; set; }
     [DataMember]
     public double Start { get; set; }
     [DataMember]
     public double Width { get; set; }
     [DataMember]
     public string Name { get; set; }
     [DataMember]
     public string StereoTypeName { get; set; }
     [DataMember]
     public EntityId PackageId { get; set; }
     [DataMember]
     public EntityId StereoTypeId { get; set; }
     /// <summary>
     /// Null on a new instance until assigned. Code that walks the lanes must handle a null list as
     /// well as an empty one.
     /// </summary>
     [DataMember, ViewDataChildViewCollection]
     public ViewDataCollection<BlockDiagramLaneNodeReferenceViewData> LaneNodeReferences { get; set; }
  }
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockDiagramLaneNodeReferenceViewData : ViewData
  {
     /// <summary>
     /// Pairs an EntityId with a string intermediary id, the same split used by
     /// BlockDiagramRegionViewData.
     /// </summary>
     [DataMember]
     public EntityId NodeId { get; set; }
     [DataMember]
     public string NodeReferenceIntermediaryId { get; set; }
  }
  /// <summary>
  /// Six compartment classes in this file share these four members, but they are distinct contract
  /// types. A change meant for all of them must be repeated in each one.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockNodeBlockOperationCompartmentViewData : ViewData
  {
     /// <summary>
     /// Position is a long and Height is a double. Neither has a range enforced here.
     /// </summary>
     [DataMember]
     public long Position { get; set; }
     [DataMember]
     public double Height { get; set; }
     [DataMember]
     public bool IsVisible { get; set; }
     /// <summary>
     /// Stored as sent. Nothing in this class derives it from IsVisible or Position across sibling
     /// compartments.
     /// </summary>
     [DataMember]
     public bool IsFirstVisibleCompartment { get; set; }
  }
  /// <summary>
  /// Same four members as the operation compartment, here for ports.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockNodePortCompartmentViewData : ViewData
  {
     [DataMember]
     public long Position { get; set; }
     [DataMember]
     public double Height { get; set; }
     [DataMember]
     public bool IsVisible { get; set; }
     [DataMember]
     public bool IsFirstVisibleCompartment { get; set; }
  }
  /// <summary>
  /// Same shape again, for flow properties.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockNodeFlowPropertyCompartmentViewData : ViewData
  {
     [DataMember]
     public long Position { get; set; }
     [DataMember]
     public double Height { get; set; }
     [DataMember]
     public bool IsVisible { get; set; }
     [DataMember]
     public bool IsFirstVisibleCompartment { get; set; }
  }
  /// <summary>
  /// Same shape, for custom elements.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockNodeCustomElementCompartmentViewData : ViewData
  {
     [DataMember]
     public long Position { get; set; }
     [DataMember]
     public double Height { get; set; }
     [DataMember]
     public bool IsVisible { get; set; }
     [DataMember]
     public bool IsFirstVisibleCompartment { get; set; }
  }
  /// <summary>
  /// Same shape, for flow ports.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockNodeFlowPortCompartmentViewData : ViewData
  {
     [DataMember]
     public long Position { get; set; }
     [DataMember]
     public double Height { get; set; }
     [DataMember]
     public bool IsVisible { get; set; }
     [DataMember]
     public bool IsFirstVisibleCompartment { get; set; }
  }
  /// <summary>
  /// The sixth compartment class, for value properties, with the same four members as the others.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/BlockComponent/BlockViewDatas")]
  public class BlockNodeValuePropertyCompartmentViewData : ViewData
  {
     [DataMember]
     public long Position { get; set; }
     [DataMember]
     public double Height { get; set; }
     [DataMember]
     public bool IsVisible { get; set; }
     [DataMember]
     public bool IsFirstVisibleCompartment { get; set; }
  }
}
