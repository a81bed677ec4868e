/*
 * Declares serializable view-data shapes for goal-related dialogs and diagram elements. Each class
 * is a property bag with no logic, marked for the data-contract serializer under one shared
 * namespace. History dialogs pair a Name with a HistoryEntries collection whose entry types each
 * wrap one ElementHistoryEntryViewData. Link dialogs expose a SemanticElement that points to a
 * matching relationship dialog type. The diagram types carry geometry, label placement and
 * stereotype fields, and several are bound by attribute strings to members of requirement
 * view-data types. No member has an initializer, so every reference property starts as null until
 * something fills it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
	/// <summary>
	/// Pairs a Name with a list of StakeholderHistoryEntryViewData rows. The members have no Order,
	/// so the serializer writes them alphabetically, HistoryEntries before Name. Moving the
	/// properties around in source therefore leaves the wire layout unchanged.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class StakeholderHistoryDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		/// <summary>
		/// HistoryEntries has no initializer, so it is null on a new instance. It also stays null
		/// after deserialization when the element is absent, because DataMember defaults to not
		/// required. Readers must handle both null and an empty collection.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.StakeholderHistoryEntryViewData> HistoryEntries { get; set; }
		[DataMember]
		public string Name { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Wraps one ElementHistoryEntryViewData as a goal diagram history row. The other entry
	/// wrappers here have the same shape but differ in contract name, since that name defaults to
	/// the class name.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalDiagramHistoryEntryViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		/// <summary>
		/// With no Name given to DataMember, the serialized element takes the property name, so
		/// renaming this property breaks existing payloads.
		/// </summary>
		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Its collection is typed to GoalDiagramHistoryEntryViewData, so rows must be added as that
	/// wrapper, not as a bare ElementHistoryEntryViewData.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalDiagramHistoryDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		/// <summary>
		/// This uses the collection form of the child-view attribute, whereas the single-child
		/// members elsewhere use ViewDataChildViewAttribute.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramHistoryEntryViewData> HistoryEntries { get; set; }
		[DataMember]
		public string Name { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// This name ends in Data rather than EntryViewData. The class name is also the data-contract
	/// name on the wire, so renaming it changes what gets serialized.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextDiagramHistoryEntryData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// System context diagram history dialog: a Name plus rows of
	/// SystemContextDiagramHistoryEntryData.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextDiagramHistoryDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramHistoryEntryData> HistoryEntries { get; set; }
		[DataMember]
		public string Name { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Entry wrapper for a system context element's history. It has the same single-member layout
	/// as the diagram entry above but a distinct contract name.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextElementHistoryEntryData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Holds the rows built from SystemContextElementHistoryEntryData, together with a Name.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextElementHistoryDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextElementHistoryEntryData> HistoryEntries { get; set; }
		[DataMember]
		public string Name { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// A link-level dialog that holds only SemanticElement, typed to GoalOrRelationshipDialogData.
	/// The conflict, demand, and-link and both rule-application link classes below follow the same
	/// link-to-relationship pairing.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalOrLinkDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOrRelationshipDialogData SemanticElement { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Relationship dialog data: Name and Description as text, Element as a child view of core
	/// element data, and TabPositionSettings as a string.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalOrRelationshipDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// Element is a child view of the core component's ElementViewData and is null until
		/// assigned.
		/// </summary>
		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }
		/// <summary>
		/// This is kept as a plain string. Nothing in this type parses or validates its content.
		/// </summary>
		[DataMember]
		public string TabPositionSettings { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// The conflict link counterpart, whose SemanticElement is the conflict relationship dialog
	/// data.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalConflictLinkDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalConflictRelationshipDialogData SemanticElement { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// It has the same four members as the other goal relationship dialog types. Only its contract
	/// type name tells it apart in serialized form.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalConflictRelationshipDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }
		[DataMember]
		public string TabPositionSettings { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Demand link dialog, which wraps GoalDemandRelationshipDialogData through SemanticElement.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalDemandLinkDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDemandRelationshipDialogData SemanticElement { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// The demand relationship data shares the layout of the or/conflict/and relationship types.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalDemandRelationshipDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }
		[DataMember]
		public string TabPositionSettings { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// The and-link dialog, whose single child is GoalAndRelationshipDialogData.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalAndLinkDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalAndRelationshipDialogData SemanticElement { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// The members match GoalOrRelationshipDialogData exactly, but the two contract types cannot
	/// stand in for each other when deserializing.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalAndRelationshipDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }
		[DataMember]
		public string TabPositionSettings { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Wraps ContextElementRuleApplicationDialogData through SemanticElement, in the same way as
	/// the goal link dialogs.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class ContextElementRuleApplicationLinkDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.ContextElementRuleApplicationDialogData SemanticElement { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// It has the same four members as the goal relationship dialogs, declared in a different
	/// order. Declaration order has no effect on serialization here, because unordered members are
	/// written alphabetically.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class ContextElementRuleApplicationDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public string Name { get; set; }
		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public string TabPositionSettings { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Link dialog for context rule application, holding ContextRuleApplicationDialogData.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class ContextRuleApplicationLinkDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.ContextRuleApplicationDialogData SemanticElement { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Its layout mirrors ContextElementRuleApplicationDialogData member for member.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class ContextRuleApplicationDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public string Name { get; set; }
		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public string TabPositionSettings { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Unlike the earlier history dialogs, Name is declared before HistoryEntries here. The
	/// serialized order is the same either way.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextRuleHistoryDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public string Name { get; set; }
		[DataMember]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextRuleHistoryEntryViewData> HistoryEntries { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// This is the row type for SystemContextRuleHistoryDialogData and holds one
	/// ElementHistoryEntryViewData.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextRuleHistoryEntryViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// History dialog for a planned system, with rows typed to PlannedSystemHistoryEntryViewData.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class PlannedSystemHistoryDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public string Name { get; set; }
		[DataMember]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.PlannedSystemHistoryEntryViewData> HistoryEntries { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Single-member wrapper that lets each planned system history row carry core element history
	/// data.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class PlannedSystemHistoryEntryViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Carries the stakeholder at the To end of a correlation as nested view data. The class below
	/// carries the From end.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class StakeholderCorrelationToRshipViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.StakeholderDialogStakeholderViewData CorrelationToStakeholder { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// The counterpart of the class above; CorrelationFromStakeholder holds the stakeholder at the
	/// From end.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class StakeholderCorrelationFromRshipViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.StakeholderDialogStakeholderViewData CorrelationFromStakeholder { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Stakeholder summary that both correlation wrappers use. It holds names and EntityIds for the
	/// stereotype and the current state, the state's icon bytes and a stereotype hierarchy string.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class StakeholderDialogStakeholderViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		/// <summary>
		/// This is a raw byte array, which the data-contract serializer writes as base64 text. It
		/// is null when no bytes were set.
		/// </summary>
		[DataMember]
		public byte[] CurrentStateIcon { get; set; }
		[DataMember]
		public string CurrentStateName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		[DataMember]
		public EntityId CurrentStateId { get; set; }
		/// <summary>
		/// Kept as a single string; nothing in this type splits or parses it.
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Refers to its two stakeholders only by EntityId, not by nested view data as the two wrapper
	/// classes above do.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class StakeholderCorrelationRshipViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public EntityId CorrelationFromStakeholderId { get; set; }
		[DataMember]
		public EntityId CorrelationToStakeholderId { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		[DataMember]
		public bool IsQueryOnly { get; set; }
		[DataMember]
		public string Role { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// The attribute names a requirements diagram window type and its AdditionalEdges member as
	/// plain strings. The compiler does not check these strings, so renaming either side must be
	/// mirrored here by hand.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	[ViewDataExtensionAttribute("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData", "AdditionalEdges")]
    public class StakeholderCorrelationLinkViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public bool IsEdgeLabelVisible { get; set; }
		[DataMember]
		public bool IsSourceLabelVisible { get; set; }
		[DataMember]
		public bool IsTargetLabelVisible { get; set; }
		/// <summary>
		/// The waypoints travel as one string. This type only stores it and never interprets it.
		/// </summary>
		[DataMember]
		public string WaypointsAsString { get; set; }
		/// <summary>
		/// Label placement comes as three X/Y pairs, for the edge, source and target labels. Each
		/// pair also has its own anchor kind and visibility flag.
		/// </summary>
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
		/// The endpoints are identified twice: by EntityId here and by the string intermediary ids
		/// further down. Nothing in this class keeps the two in step.
		/// </summary>
		[DataMember]
		public EntityId TargetNodeId { get; set; }
		[DataMember]
		public EntityId SourceNodeId { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// The nested relationship has its own CorrelationFromStakeholderId and
		/// CorrelationToStakeholderId. These are separate values from SourceNodeId and
		/// TargetNodeId, and no code here checks that they agree.
		/// </summary>
		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.StakeholderCorrelationRshipViewData StakeholderCorrelationRship { get; set; }
		[DataMember]
		public string SourceNodeIntermediaryId { get; set; }
		[DataMember]
		public string TargetNodeIntermediaryId { get; set; }
		/// <summary>
		/// Child view for the edge label's own view data from the diagram component. It is null
		/// until assigned.
		/// </summary>
		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Correlation relationship dialog: core Element data plus three free-text fields, Content,
	/// Effect and Name.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class StakeholderCorrelationRshipDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }
		[DataMember]
		public string Content { get; set; }
		[DataMember]
		public string Effect { get; set; }
		[DataMember]
		public string Name { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Link dialog whose SemanticElement is the correlation relationship dialog data defined just
	/// above.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class StakeholderCorrelationLinkDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.StakeholderCorrelationRshipDialogData SemanticElement { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// This derives from the forms component's labeled control data rather than ViewData. Its one
	/// child leads to the form data extension below, which in turn leads to the descriptive link
	/// collection.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class FormControlChildGoalDescriptiveLinksViewData : global::Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.FormControlLabeledViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewAttribute()]
		public global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.FormDataExtensionChildGoalDescriptiveLinksViewData FormDataExtensionChildGoalDescriptiveLinksView { get; set; }

       #endregion Properties
    }

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class FormDataExtensionChildGoalDescriptiveLinksViewData : global::Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.FormDataExtensionViewData
    {
        #region Properties

		/// <summary>
		/// The attribute string matches the name of the ChildGoalDescriptiveLinks collection on
		/// GoalDialogGoalDescriptiveLinksViewData. The compiler does not check it, so a rename of
		/// that property needs the same change here.
		/// </summary>
		[DataMember]
		[ViewDataChildViewAttribute()]
		[DataExtensionPropertyAttribute("ChildGoalDescriptiveLinks")]
		public global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDialogGoalDescriptiveLinksViewData GoalDialogGoalDescriptiveLinksView { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// The last step of the form chain: a typed collection of GoalDescriptiveLinkViewData, null
	/// until assigned.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalDialogGoalDescriptiveLinksViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDescriptiveLinkViewData> ChildGoalDescriptiveLinks { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Registered against the AdditionalChildren member of the requirements diagram simple data. It
	/// keeps only waypoints, edge join kind and stereotype, a subset of what the full correlation
	/// link carries.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	[ViewDataExtensionAttribute("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData", "AdditionalChildren")]
    public class StakeholderReqInterestLinkSimpleViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public string WaypointsAsString { get; set; }
		[DataMember]
		public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// Node data for the same AdditionalChildren target. It holds position and size as doubles, a
	/// long ZIndex, an expanded flag and stereotype details.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	[ViewDataExtensionAttribute("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData", "AdditionalChildren")]
    public class StakeholderNodeSimpleViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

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
		/// This is nullable, so an unset custom color is null and stays distinct from a stored
		/// value of 0.
		/// </summary>
		[DataMember]
		public Nullable<long> StereoTypeCustomColor { get; set; }

       #endregion Properties
    }

	/// <summary>
	/// It has the same four members as StakeholderReqInterestLinkSimpleViewData, but its distinct
	/// contract name keeps the two separate in serialized payloads.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
	[ViewDataExtensionAttribute("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData", "AdditionalChildren")]
    public class StakeholderCorrelationLinkSimpleViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        #region Properties

		[DataMember]
		public string WaypointsAsString { get; set; }
		[DataMember]
		public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public EntityId StereoTypeId { get; set; }

       #endregion Properties
    }
}
