/*
 * Defines the serializable records that carry goal diagrams, goal nodes, goal dialogs and the
 * links between goals. Each class derives from the framework ViewData base and is a
 * DataContractSerializer data contract with no logic of its own. The records nest: a diagram
 * window holds typed collections of node and link records, a node record holds its goal record,
 * and a GoalAnd link holds a tree of shared parts that end in unique parts. All contracts use one
 * namespace, so a type's wire identity is its class name plus that namespace. No member sets an
 * Order, so the serializer writes members alphabetically after the base members, not in
 * declaration order.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas {

    /// <summary>
    /// Compact goal record nested in GoalNodeViewData.Goal: name, stereotype, content, query flag
    /// and the current state's name, id and icon.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalNodeSemanticViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        /// <summary>
        /// The data member name defaults to the property name, so renaming any property here
        /// changes the wire format both sides must agree on.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Nothing in this class keeps StereoTypeId and StereoTypeName in step; whoever fills the
        /// record must set both.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
        /// <summary>
        /// No IsRequired is set, so a missing element leaves the default: false for this flag and
        /// null for the strings and ids.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsQueryOnly { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Content { get; set; }

        /// <summary>
        /// In XML the icon bytes are written as base64; a null array comes back as null, not as an
        /// empty array, so readers must check for null.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] CurrentStateIcon { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CurrentStateName { get; set; }

        /// <summary>
        /// Together with CurrentStateName and CurrentStateIcon this forms the current-state triple;
        /// the three are set independently.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId CurrentStateId { get; set; }
    }

    /// <summary>
    /// Dialog record for a whole goal diagram: name, description, tab layout string, dialog
    /// settings, diagram context and element state.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalDiagramDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DiagramDescription { get; set; }
        /// <summary>
        /// Stored as one opaque string; this class never parses it, and GoalDialogData carries a
        /// member of the same name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TabPositionSettings { get; set; }
        /// <summary>
        /// Child record from the core component, marked with the child-view attribute unlike the
        /// plain value members above; the same type appears as GoalDialogData.DialogSettings.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings { get; set; }
        /// <summary>
        /// Id and name of the diagram context travel as a pair, matching the same two members on
        /// GoalDiagramWindowData.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId DiagramContextId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DiagramContextName { get; set; }


        /// <summary>
        /// Uses ElementStateViewData, the same type as GoalDialogData.Element, not the
        /// CurrentElementStateViewData used by the non-dialog records.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData Element { get; set; }
    }

    /// <summary>
    /// Dialog record for one placed goal node: its geometry and stacking, its expand flag, its
    /// color, and the full goal dialog record.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalNodeDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        /// <summary>
        /// A 64-bit value, the same type as GoalNodeViewData.ZIndex, so copying between the two
        /// records loses nothing.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ZIndex { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsExpanded { get; set; }
        /// <summary>
        /// X, Y, Width and Height are plain doubles; no unit or range is enforced here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double X { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Y { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Height { get; set; }
        /// <summary>
        /// Nests a complete GoalDialogData, so serializing one node dialog also writes every
        /// collection and child record of that goal dialog.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public GoalDialogData SemanticElement { get; set; }

        /// <summary>
        /// Declared after SemanticElement, but alphabetical member ordering means moving it in the
        /// source does not change the wire layout.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Width { get; set; }

        /// <summary>
        /// Nullable, so "no value" (null) is distinct from 0; readers must test HasValue before
        /// using it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<long> StereoTypeCustomColor { get; set; }
    }

    /// <summary>
    /// Editable goal record: free-text fields, an identifier, owning relationships, extension
    /// children and several core child records.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Content { get; set; }

        /// <summary>
        /// Restrictions, Reason, Source, BenefitForStakeholder and Risks are independent strings
        /// with no length or content checks.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Restrictions { get; set; }

        /// <summary>
        /// An auto-property with no initializer, and DataContractSerializer runs no constructor
        /// when reading, so the collection is null whenever the element was absent; check before
        /// enumerating.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<OwningStakeholdersViewData> IncomingOwnsRelationships { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Reason { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Source { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BenefitForStakeholder { get; set; }

        /// <summary>
        /// Identifier is a plain string kept apart from Name; nothing here ties it to any EntityId.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Identifier { get; set; }

        /// <summary>
        /// An eager collection typed to the ViewData base, so any derived record may be placed in
        /// it; DataContractSerializer can only write or read an element whose concrete type is
        /// known to it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewExtensionCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildren { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Risks { get; set; }

        /// <summary>
        /// Element state for the goal dialog, the same type as GoalDiagramDialogData.Element.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData Element { get; set; }

        /// <summary>
        /// Opaque layout string, like the member of the same name on GoalDiagramDialogData.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Single child record for descriptive links, serialized inline with the rest of the
        /// dialog.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public GoalDialogGoalDescriptiveLinksViewData GoalDialogGoalDescriptiveLinksView { get; set; }

        /// <summary>
        /// Same settings type as GoalDiagramDialogData.DialogSettings.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings { get; set; }
        /// <summary>
        /// History child from the core component, written inside every GoalDialogData, including
        /// those nested in GoalNodeDialogData.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementDialogHistoryViewData ElementDialogHistoryView { get; set; }
    }


    /// <summary>
    /// Lightweight goal record. Each extension attribute pairs a full type name with the member
    /// name "AdditionalChildren". The compiler joins the two literal halves into one constant, so
    /// the split point is irrelevant, but the joined text must match the target type's full name
    /// exactly because nothing checks it at compile time.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    [Ixtevo.RiaFramework.RiaViewData.ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewD" +
        "ata", "AdditionalChildren")]
    [Ixtevo.RiaFramework.RiaViewData.ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewDa" +
        "ta", "AdditionalChildren")]
    public class GoalViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        /// <summary>
        /// Same member set as GoalDiagramViewData; only the declaration order differs, and that has
        /// no effect on the wire.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeName { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

        /// <summary>
        /// A plain string next to StereoTypeName and StereoTypeId; its format is not parsed here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Uses CurrentElementStateViewData, unlike the ElementStateViewData used by the dialog
        /// records.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView { get; set; }
        /// <summary>
        /// Uses the lazy collection type with its matching lazy marker, unlike the eager
        /// ViewDataCollection in GoalDialogData; GoalDiagramViewData pairs them the same way, so
        /// change the type and the marker together.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewExtensionCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildren { get; set; }
   }

    /// <summary>
    /// Diagram summary record carrying the same two extension attributes and the same member set as
    /// GoalViewData.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    [Ixtevo.RiaFramework.RiaViewData.ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewD" +
        "ata", "AdditionalChildren")]
    [Ixtevo.RiaFramework.RiaViewData.ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewDa" +
        "ta", "AdditionalChildren")]
    public class GoalDiagramViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        /// <summary>
        /// Name, StereoTypeName, StereoTypeId and StereoTypeHierarchy mirror GoalViewData member
        /// for member.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeName { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Lazy collection plus lazy marker, the same pairing as GoalViewData.AdditionalChildren.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewExtensionCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildren { get; set; }

        /// <summary>
        /// Current element state child of the same type as in GoalViewData.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView { get; set; }
    }

    /// <summary>
    /// Full contents of a goal diagram window: typed node and link collections, extension node and
    /// edge lists, context label data, nested diagram nodes and a revision time. Link records point
    /// to their end nodes through id fields, not object references, so each collection serializes
    /// on its own.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalDiagramWindowData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeName { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Every collection member is an auto-property with no initializer, so any of them can be
        /// null after reading if its element was absent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<GoalNodeViewData> GoalNodes { get; set; }

        /// <summary>
        /// GoalAndLinks and GoalOrLinks are separate collections with separate element types; a
        /// link record belongs in the one that matches its type.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<GoalAndLinkViewData> GoalAndLinks { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<GoalOrLinkViewData> GoalOrLinks { get; set; }

        /// <summary>
        /// Conflict and demand links, each in its own typed collection.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<GoalConflictLinkViewData> GoalConflictLinks { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<GoalDemandLinkViewData> GoalDemandLinks { get; set; }

        /// <summary>
        /// Stakeholder nodes sit beside GoalNodes; GoalOwnsLinks and StakeholderCorrelationLinks
        /// are the other collections that reference them.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<StakeholderNodeViewData> StakeholderNodes { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<GoalOwnsLinkViewData> GoalOwnsLinks { get; set; }

        /// <summary>
        /// AdditionalNodes and AdditionalEdges are eager extension collections typed to the
        /// ViewData base, unlike the lazy AdditionalChildren on GoalViewData and
        /// GoalDiagramViewData.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewExtensionCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalNodes { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewExtensionCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalEdges { get; set; }

        /// <summary>
        /// Description text, also carried by GoalDiagramDialogData.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DiagramDescription { get; set; }

        /// <summary>
        /// A typed collection like the others; null until assigned.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<StakeholderCorrelationLinkViewData> StakeholderCorrelationLinks { get; set; }

        /// <summary>
        /// Context name and id pair, matching GoalDiagramDialogData.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DiagramContextName { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId DiagramContextId { get; set; }


        /// <summary>
        /// A single double with no range or unit enforced here; it defaults to 0 when absent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double DiagramContextLabelPosition { get; set; }

        /// <summary>
        /// Diagram nodes nested inside this diagram, kept apart from GoalNodes.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<GoalDiagramNodeViewData> ChildGoalDiagramNodes { get; set; }

        /// <summary>
        /// System context diagram nodes in their own collection.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<SystemContextDiagramNodeViewData> SystemContextDiagramNodes { get; set; }

        /// <summary>
        /// Stereotype hierarchy string; it sits next to the revision time only in declaration
        /// order, not on the wire.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeHierarchy { get; set; }
        /// <summary>
        /// DataContractSerializer writes a DateTime with its Kind (UTC, local offset, or none), so
        /// set the Kind consistently to compare revisions across machines; a missing element yields
        /// DateTime.MinValue.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime RevisionDateTime { get; set; }
    }

    
    /// <summary>
    /// Placement of one goal on a diagram: geometry, stacking, expand flag, compartment heights,
    /// stereotype, a compact goal record and two ids.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalNodeViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ZIndex { get; set; }

        /// <summary>
        /// Compartment heights kept as one string; this class never splits or checks it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RelativeCompartmentHeightsAsString { get; set; }

        /// <summary>
        /// Width, X, Y and Height are unchecked doubles, so negative or zero sizes pass through
        /// unchanged.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Width { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double X { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Y { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Height { get; set; }
        /// <summary>
        /// The nested goal record and the separate GoalId are set independently; nothing here keeps
        /// them consistent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public GoalNodeSemanticViewData Goal { get; set; }

        /// <summary>
        /// StereoTypeName and StereoTypeId also exist on the nested Goal, so the same stereotype
        /// can travel twice.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeName { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId GoalId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Defaults to false when the element is absent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsExpanded { get; set; }

        /// <summary>
        /// A string id alongside the EntityId fields; link records carry string ids of the same
        /// kind (SourceNodeIntermediaryId, TargetNodeIntermediaryId, CommonNodeIntermediaryId).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IntermediaryId { get; set; }
        /// <summary>
        /// Nullable color, the same shape as GoalNodeDialogData.StereoTypeCustomColor: null is not
        /// 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<long> StereoTypeCustomColor { get; set; }
    }

    /// <summary>
    /// Semantic part of a GoalAnd link: name, stereotype, query flag, and the ids of the source and
    /// target goals.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalAndRelationshipViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// These point to goals; the drawn node ids live on GoalAndLinkViewData and
        /// GoalAndUniquePartViewData.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId TargetGoalId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId SourceGoalId { get; set; }

        /// <summary>
        /// Defaults to false when absent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsQueryOnly { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
    }

    /// <summary>
    /// Drawn form of a GoalAnd link: a waypoint string, three labels (edge, source, target) each
    /// with visibility, position and anchor, a join kind, end node ids, the relationship record,
    /// and the root of the shared-part tree.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalAndLinkViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        /// <summary>
        /// All three visibility flags default to false, so a record read without them shows no
        /// labels.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsEdgeLabelVisible { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSourceLabelVisible { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsTargetLabelVisible { get; set; }

        /// <summary>
        /// Waypoints as one string; parsing happens outside this type.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WaypointsAsString { get; set; }

        /// <summary>
        /// Each label has an X/Y pair plus an anchor, six coordinates in all, with no range checks.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double EdgeLabelX { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double EdgeLabelY { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double SourceLabelX { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double SourceLabelY { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double TargetLabelX { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double TargetLabelY { get; set; }

        /// <summary>
        /// DataContractSerializer fails on an enum value the enum does not define, so every anchor
        /// must hold a declared LabelAnchorKind.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind SourceLabelAnchor { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind TargetLabelAnchor { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind EdgeLabelAnchor { get; set; }

        /// <summary>
        /// Same rule as the anchors: only declared EdgeJoinKind values serialize.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind { get; set; }

        /// <summary>
        /// End nodes are referenced by EntityId here and by the intermediary strings below; the two
        /// forms are set separately.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId SourceNodeId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId TargetNodeId { get; set; }

        /// <summary>
        /// The semantic relationship this drawing shows, nested as a child record.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public GoalAndRelationshipViewData GoalAndRelationship { get; set; }

        /// <summary>
        /// Source and target intermediary strings pair with SourceNodeId and TargetNodeId.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceNodeIntermediaryId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TargetNodeIntermediaryId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeName { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Root of a recursive tree of GoalAndSharedPartViewData records; null when unset.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public GoalAndSharedPartViewData TopmostGoalAndSharedPart { get; set; }

        /// <summary>
        /// A third node reference, kept next to the source and target ids.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId CommonGoalNodeId { get; set; }

        /// <summary>
        /// String counterpart of CommonGoalNodeId.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CommonNodeIntermediaryId { get; set; }
    }


    /// <summary>
    /// One shared segment of a GoalAnd link, with its own waypoints, its unique branches, and
    /// further shared segments of the same type. The serializer writes the tree depth first. For
    /// example, a root with two unique parts and one following part that itself has one unique part
    /// writes three unique parts, nested. The contract does not set IsReference, so an instance
    /// reached twice is written twice, and a cycle makes serialization fail.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalAndSharedPartViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        /// <summary>
        /// Waypoints for this shared segment only.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WaypointsAsString { get; set; }

        /// <summary>
        /// Leaf branches hanging off this segment; null until assigned.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<GoalAndUniquePartViewData> UniqueGoalAndParts { get; set; }

        /// <summary>
        /// Recursion point: each element is another shared segment with its own unique parts and
        /// followers.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<GoalAndSharedPartViewData> FollowingGoalAndSharedParts { get; set; }
    }

    /// <summary>
    /// One unique branch of a GoalAnd link: waypoints, one label, the node it reaches, and its own
    /// relationship record.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalAndUniquePartViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WaypointsAsString { get; set; }
        /// <summary>
        /// A single label per branch, with visibility, X/Y and anchor, unlike the three labels on
        /// the link record.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsUniqueLabelVisible { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double UniqueLabelX { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double UniqueLabelY { get; set; }
        /// <summary>
        /// Only declared LabelAnchorKind values serialize.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind UniqueLabelAnchor { get; set; }

        /// <summary>
        /// Stereotype id carried per branch.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
        /// <summary>
        /// The node this branch reaches; paired with UniqueNodeIntermediaryId below.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId UniqueNodeId { get; set; }

        /// <summary>
        /// Each branch carries its own GoalAndRelationshipViewData, separate from the one on the
        /// link record.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public GoalAndRelationshipViewData GoalAndRelationship { get; set; }
        /// <summary>
        /// String counterpart of UniqueNodeId.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UniqueNodeIntermediaryId { get; set; }
    }

    /// <summary>
    /// Same members as GoalAndRelationshipViewData, but a different contract type with its own wire
    /// name, so the two cannot be read in place of each other.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalOrRelationshipViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeName { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Target and source point to goals, not to drawn nodes.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId TargetGoalId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId SourceGoalId { get; set; }

        /// <summary>
        /// Defaults to false when absent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsQueryOnly { get; set; }
    }

    /// <summary>
    /// Drawn form of a GoalOr link, mirroring GoalAndLinkViewData member for member except that the
    /// relationship and the shared-part root use their Or types.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalOrLinkViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {

        /// <summary>
        /// Visibility flags default to false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsEdgeLabelVisible { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsSourceLabelVisible { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsTargetLabelVisible { get; set; }

        /// <summary>
        /// Waypoints as one opaque string.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WaypointsAsString { get; set; }

        /// <summary>
        /// Label coordinates are unchecked doubles.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double EdgeLabelX { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double EdgeLabelY { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double SourceLabelX { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double SourceLabelY { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double TargetLabelX { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public double TargetLabelY { get; set; }

        /// <summary>
        /// Anchors and the join kind must hold declared enum values to serialize.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind SourceLabelAnchor { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind TargetLabelAnchor { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind EdgeLabelAnchor { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind { get; set; }

        /// <summary>
        /// Stereotype name and StereoTypeId are set independently.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Source, target and common node ids, each paired with an intermediary string below.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId SourceNodeId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId TargetNodeId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId CommonGoalNodeId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Semantic relationship record for this GoalOr link.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public GoalOrRelationshipViewData GoalOrRelationship { get; set; }
        /// <summary>
        /// Root of this link's shared-part tree; null when unset.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public GoalOrSharedPartViewData TopmostGoalOrSharedPart { get; set; }

        /// <summary>
        /// String counterpart of SourceNodeId.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceNodeIntermediaryId { get; set; }

        /// <summary>
        /// String counterpart of TargetNodeId.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TargetNodeIntermediaryId { get; set; }

        /// <summary>
        /// String counterpart of CommonGoalNodeId.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CommonNodeIntermediaryId { get; set; }
    }
}
