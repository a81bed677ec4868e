/*
 * Keeps per-type caches of entity revisions collected for a revision clean-up, along with the
 * references recorded between revisions, and asks each cache to delete its revisions through an
 * NHibernate session. The constructor registers one cache per base revision type. It also fills a
 * table from derived revision type names to entity type names, and two-way maps between revision
 * and entity types read from RevisionedEntityTypeAttribute. The generic entry points resolve a
 * cache by finding the first registered key the requested type is assignable to, then memoizing
 * that match. References go into a context list or an external list, and adding revisions can drop
 * external references made by those revisions. RemoveRevisions, ResetDeletedRevisionStubFlags,
 * PrepareForReferenceCollection and GetCacheInfo each walk all registered caches.
 */
#pragma warning disable CS0168 // Variable is declared but never used
#pragma warning disable CS1591 // Missing XML comment for publicly visible type
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUpInfrastructure;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUp
{
    /// <summary>
    /// All state is held in instance fields, so each instance is an independent set of caches and
    /// references; only the logger is static.
    /// </summary>
    public class EntityRevisionsCleanUpCacheManager
    {
        /// <summary>
        /// Cache per registered base revision type. Keys are tested with IsAssignableFrom in
        /// GetCacheForRevisionType, so a key that is an interface or base class serves every
        /// revision type derived from it. Keys must be unique because the constructor uses Add,
        /// which throws ArgumentException on a duplicate.
        /// </summary>
        private readonly IDictionary<Type, IEntityRevisionCache> _entityTypeRevisionCacheInstances = new Dictionary<Type, IEntityRevisionCache>();
        /// <summary>
        /// Maps the simple Name of a derived revision type to the entity type names its revisions
        /// cover, for example "IStateElementRevision" to IState, IStateElement and PseudoState.
        /// Only the two TryGet...OfDerivedTypeFromCache methods read it, passing the list to the
        /// derived cache as the set of entity types to look for.
        /// </summary>
        private readonly IDictionary<string, IList<string>> _derivedRevisionTypeToSubEntityTypeNames = new Dictionary<string, IList<string>>();

        /// <summary>
        /// Memo for GetCacheForRevisionType: requested revision type to the registry key it
        /// resolved to, filled on first lookup so the linear search over registry keys runs once
        /// per successfully resolved type.
        /// </summary>
        private readonly IDictionary<Type, Type> _revisionTypeToBaseRevisionType = new Dictionary<Type, Type>();
        /// <summary>
        /// Filled from RevisionedEntityTypeAttribute in the constructor and read by exact type
        /// only, with no walk up the type hierarchy.
        /// </summary>
        private readonly IDictionary<Type, Type> _revisionTypeToEntityType = new Dictionary<Type, Type>();
        /// <summary>
        /// Reverse of the map above. If two revision types name the same entity type, the one
        /// visited last in the constructor loop wins, because the indexer overwrites.
        /// </summary>
        private readonly IDictionary<Type, Type> _entityTypeToRevisionType = new Dictionary<Type, Type>();

        /// <summary>
        /// References recorded by AddExternalReference with isExternalReference false; nothing in
        /// this class removes entries from it.
        /// </summary>
        private readonly IList<RevisionReferenceInfo> _contextReferences = new List<RevisionReferenceInfo>();
        /// <summary>
        /// References recorded with isExternalReference true. An entry is removed when a revision
        /// matching its referencing side is later added with removeFromExternalReferences set.
        /// </summary>
        private readonly IList<RevisionReferenceInfo> _externalReferences = new List<RevisionReferenceInfo>();

        /// <summary>
        /// Shared by all instances and used here only to report per-cache delete progress in
        /// RemoveRevisions.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(EntityRevisionsCleanUpCacheManager));

        /// <summary>
        /// Builds all lookup tables; only the base-type memo is left empty and grows lazily.
        /// Registration order can matter, because GetCacheForRevisionType takes the first key, in
        /// dictionary enumeration order, that the requested type is assignable to.
        /// </summary>
        public EntityRevisionsCleanUpCacheManager()
        {
            // Each entry binds a revision type to a cache created for exactly that type argument.
            // A revision type that is not assignable to any key here makes every cache lookup for
            // it throw.
            _entityTypeRevisionCacheInstances.Add(typeof(AcceptedActivityPortStateRevision), new EntityRevisionCache<AcceptedActivityPortStateRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ActivityBudgetRevision), new EntityRevisionCache<ActivityBudgetRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ActivityCostRevision), new EntityRevisionCache<ActivityCostRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ActivityWorkingTimeRevision), new EntityRevisionCache<ActivityWorkingTimeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(AssignedResourcePoolRevision), new EntityRevisionCache<AssignedResourcePoolRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(AvailableDocumentTemplateForStereotypeRevision), new EntityRevisionCache<AvailableDocumentTemplateForStereotypeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(AvailableHierarchicalQueryForStereotypeRevision), new EntityRevisionCache<AvailableHierarchicalQueryForStereotypeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(CalendarRevision), new EntityRevisionCache<CalendarRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ClassExtensionPointConstraintRevision), new EntityRevisionCache<ClassExtensionPointConstraintRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ConfigurableAiAssistantCommandRevision), new EntityRevisionCache<ConfigurableAiAssistantCommandRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ConfigurableAiAssistantPromptRevision), new EntityRevisionCache<ConfigurableAiAssistantPromptRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ContextElementConfigurationRevision), new EntityRevisionCache<ContextElementConfigurationRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(CostCategoryRevision), new EntityRevisionCache<CostCategoryRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(CostCenterResourceRevision), new EntityRevisionCache<CostCenterResourceRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(CostCenterWorkingTimeRevision), new EntityRevisionCache<CostCenterWorkingTimeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(CustomizedViewAttributeRevision), new EntityRevisionCache<CustomizedViewAttributeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(CustomizedViewTypePathRevision), new EntityRevisionCache<CustomizedViewTypePathRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(DatabaseSchemaRevision), new EntityRevisionCache<DatabaseSchemaRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(DescriptionTemplateRevision), new EntityRevisionCache<DescriptionTemplateRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ElementGroupCriterionRevision), new EntityRevisionCache<ElementGroupCriterionRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ElementGroupItemRevision), new EntityRevisionCache<ElementGroupItemRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ElementLockRevision), new EntityRevisionCache<ElementLockRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ElementPositionRevision), new EntityRevisionCache<ElementPositionRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ElementPropertyReferenceRevision), new EntityRevisionCache<ElementPropertyReferenceRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ElementRankRevision), new EntityRevisionCache<ElementRankRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(EmployeePresenceRevision), new EntityRevisionCache<EmployeePresenceRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(EmployeePresenceEntryRevision), new EntityRevisionCache<EmployeePresenceEntryRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(EntityDuplicationSettingsRevision), new EntityRevisionCache<EntityDuplicationSettingsRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ExtensionCommandRevision), new EntityRevisionCache<ExtensionCommandRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ExtensionParameterRevision), new EntityRevisionCache<ExtensionParameterRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(FileItemRevision), new EntityRevisionCache<FileItemRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(FromCodeReferenceRevision), new EntityRevisionCache<FromCodeReferenceRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(FunctionalScopeCompositionRevision), new EntityRevisionCache<FunctionalScopeCompositionRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(FunctionalScopeStereotypeConfigurationRevision), new EntityRevisionCache<FunctionalScopeStereotypeConfigurationRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(GeographicalRegionRevision), new EntityRevisionCache<GeographicalRegionRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(GlobalSettingRevision), new EntityRevisionCache<GlobalSettingRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(GlobalSettingGroupRevision), new EntityRevisionCache<GlobalSettingGroupRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(HierarchicalQueryContextElementRevision), new EntityRevisionCache<HierarchicalQueryContextElementRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(HierarchicalQueryJoinRevision), new EntityRevisionCache<HierarchicalQueryJoinRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(HierarchicalQueryNavigationInfoRevision), new EntityRevisionCache<HierarchicalQueryNavigationInfoRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(HierarchicalQueryPropertyRevision), new EntityRevisionCache<HierarchicalQueryPropertyRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(HourlyRateRevision), new EntityRevisionCache<HourlyRateRevision>());
            // Interface keys such as ICodeRevision let every class implementing that interface
            // share one cache through the IsAssignableFrom lookup.
            _entityTypeRevisionCacheInstances.Add(typeof(ICodeRevision), new EntityRevisionCache<ICodeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(IDiagramElementPropertyRevision), new EntityRevisionCache<IDiagramElementPropertyRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(IDomainDependencyPropertyRevision), new EntityRevisionCache<IDomainDependencyPropertyRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(IDomainElementPropertyRevision), new EntityRevisionCache<IDomainElementPropertyRevision>());
            // IElementRevision, IPropertyTypeRevision and RemoteServiceAuthenticationRevision get
            // derived caches that are given a selector returning the revision's EntityTypeName.
            // Lookups that require IDerivedEntityRevisionCache, such as
            // AddDerivedEntityRevisionsToCache, need the resolved key to hold a cache of this
            // kind.
            _entityTypeRevisionCacheInstances.Add(typeof(IElementRevision), new DerivedEntityRevisionCache<IElementRevision>(r => r.EntityTypeName));
            _entityTypeRevisionCacheInstances.Add(typeof(IEnumPropertyTypeValueRevision), new EntityRevisionCache<IEnumPropertyTypeValueRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(IEventTypeRevision), new EntityRevisionCache<IEventTypeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(INamedCodeRevision), new EntityRevisionCache<INamedCodeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(IPropertyRevision), new EntityRevisionCache<IPropertyRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(IPropertyTypeRevision), new DerivedEntityRevisionCache<IPropertyTypeRevision>(r => r.EntityTypeName));
            _entityTypeRevisionCacheInstances.Add(typeof(IStateMachineActionRevision), new EntityRevisionCache<IStateMachineActionRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(IStateMachineGuardRevision), new EntityRevisionCache<IStateMachineGuardRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(IStereoTypeRevision), new EntityRevisionCache<IStereoTypeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(KeyPerformanceIndicatorRevision), new EntityRevisionCache<KeyPerformanceIndicatorRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ModelActivityUseCaseReferenceRevision), new EntityRevisionCache<ModelActivityUseCaseReferenceRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ObjectifTaskConfigurationRevision), new EntityRevisionCache<ObjectifTaskConfigurationRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(PatternElementConfigurationRevision), new EntityRevisionCache<PatternElementConfigurationRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ProfileCommandTypeRevision), new EntityRevisionCache<ProfileCommandTypeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ProfileComponentRevision), new EntityRevisionCache<ProfileComponentRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ProfilePropertyTypeRevision), new EntityRevisionCache<ProfilePropertyTypeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ProfileStereoTypeRevision), new EntityRevisionCache<ProfileStereoTypeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ProfileViewAttributeRevision), new EntityRevisionCache<ProfileViewAttributeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ProfileViewTypeRevision), new EntityRevisionCache<ProfileViewTypeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ProfileViewTypeCompositionRevision), new EntityRevisionCache<ProfileViewTypeCompositionRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ProfileViewTypeExtensionRevision), new EntityRevisionCache<ProfileViewTypeExtensionRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ProjectBudgetRevision), new EntityRevisionCache<ProjectBudgetRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ProjectGroupFunctionalScopeAssignmentRevision), new EntityRevisionCache<ProjectGroupFunctionalScopeAssignmentRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ProjectGroupMemberRevision), new EntityRevisionCache<ProjectGroupMemberRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ProjectGroupTransitionTypeAvailibilityRevision), new EntityRevisionCache<ProjectGroupTransitionTypeAvailibilityRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(QueryInstanceContextElementRevision), new EntityRevisionCache<QueryInstanceContextElementRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(RecentlySettingRevision), new EntityRevisionCache<RecentlySettingRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(RemoteProjectRevision), new EntityRevisionCache<RemoteProjectRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(RemoteServiceAuthenticationRevision), new DerivedEntityRevisionCache<RemoteServiceAuthenticationRevision>(r => r.EntityTypeName));
            _entityTypeRevisionCacheInstances.Add(typeof(SettingGroupRevision), new EntityRevisionCache<SettingGroupRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(StaticPropertyRevision), new EntityRevisionCache<StaticPropertyRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(StereoTypeAggregationRevision), new EntityRevisionCache<StereoTypeAggregationRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(StereoTypeBehaviourRevision), new EntityRevisionCache<StereoTypeBehaviourRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(StereotypeDescriptionTemplateRevision), new EntityRevisionCache<StereotypeDescriptionTemplateRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(StereotypeExtensionRshipRevision), new EntityRevisionCache<StereotypeExtensionRshipRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(StereotypeSettingsRevision), new EntityRevisionCache<StereotypeSettingsRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(TextSnippetRevision), new EntityRevisionCache<TextSnippetRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(UniqueIdSettingsRevision), new EntityRevisionCache<UniqueIdSettingsRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ViewGroupProjectGroupRevision), new EntityRevisionCache<ViewGroupProjectGroupRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(ViewGroupUserRelationshipRevision), new EntityRevisionCache<ViewGroupUserRelationshipRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(WorkingDayRevision), new EntityRevisionCache<WorkingDayRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(WorkingDayTimeIntervalRevision), new EntityRevisionCache<WorkingDayTimeIntervalRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(WorkingTypeRevision), new EntityRevisionCache<WorkingTypeRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(WorkingWeekdayRevision), new EntityRevisionCache<WorkingWeekdayRevision>());
            _entityTypeRevisionCacheInstances.Add(typeof(YearlyHolidaysRevision), new EntityRevisionCache<YearlyHolidaysRevision>());

            // Keys are simple type names matched against typeof(TType).Name, so a namespace is
            // never part of a key. Most entries map one revision name to the entity name without
            // its Revision suffix.
            _derivedRevisionTypeToSubEntityTypeNames.Add("AbstractModelActivityGroupRevision", new List<string>() { "AbstractModelActivityGroup", "ModelActivityPartition" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ActivityPortRevision", new List<string>() { "ActivityPort" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ActivityRealizePackageRshipRevision", new List<string>() { "ActivityRealizePackageRship" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ActivityRealizeUseCaseRshipRevision", new List<string>() { "ActivityRealizeUseCaseRship" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ActivityResourceRevision", new List<string>() { "ActivityResource" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ActivityResourceWorkingTimeRevision", new List<string>() { "ActivityResourceWorkingTime" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ActivityRevision", new List<string>() { "Activity" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ArtifactRelationshipRevision", new List<string>() { "ArtifactRelationship" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ArtifactRevision", new List<string>() { "Artifact" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("BinaryFileRevision", new List<string>() { "BinaryFile" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ClassExtendsRelationshipRevision", new List<string>() { "ClassExtendsRelationship" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ClassExtensionPointRevision", new List<string>() { "ClassExtensionPoint" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ConfigurableAiAssistantRevision", new List<string>() { "ConfigurableAiAssistant" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ControlFlowRevision", new List<string>() { "ControlFlow" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("CostCenterRevision", new List<string>() { "CostCenter" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("CustomizedViewTypeCompositionRevision", new List<string>() { "CustomizedViewTypeComposition" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("CustomizedViewTypeContextRevision", new List<string>() { "CustomizedViewTypeContext" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("CustomizedViewTypeExtensionRevision", new List<string>() { "CustomizedViewTypeExtension" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("CustomizedViewTypeRevision", new List<string>() { "CustomizedViewType" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("DatabaseUserRevision", new List<string>() { "DatabaseUser" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("DirectoryProductReferenceRevision", new List<string>() { "DirectoryProductReference" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("DirectoryProductRevision", new List<string>() { "DirectoryProduct" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("DocumentCompositionRevision", new List<string>() { "DocumentComposition" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("DocumentReferenceRevision", new List<string>() { "DocumentReference" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("DocumentRevision", new List<string>() { "Document" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("DocumentTemplateCompositionRevision", new List<string>() { "DocumentTemplateComposition" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("DocumentTemplateReferenceRevision", new List<string>() { "DocumentTemplateReference" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("DocumentTemplateRevision", new List<string>() { "DocumentTemplate" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ElementGroupRevision", new List<string>() { "ElementGroup" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ExtensionRevision", new List<string>() { "Extension" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ExtensionSchemaRevision", new List<string>() { "ExtensionSchema" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("FileProductReferenceRevision", new List<string>() { "FileProductReference" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("FileProductRevision", new List<string>() { "FileProduct" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("FormReferenceRevision", new List<string>() { "FormReference" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("FormRevision", new List<string>() { "Form" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("FunctionalScopeRevision", new List<string>() { "FunctionalScope" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("GlossaryEntryRevision", new List<string>() { "GlossaryEntry" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("GlossaryRevision", new List<string>() { "Glossary" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("HierarchicalQueryRevision", new List<string>() { "HierarchicalQuery" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IAbstractDiagramEdgeRevision", new List<string>() { "IAbstractDiagramEdge" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IAbstractDiagramLaneNodeReferenceRevision", new List<string>() { "IAbstractDiagramLaneNodeReference" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IAbstractDiagramLaneRevision", new List<string>() { "IAbstractDiagramLane" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IAbstractDiagramNodeRevision", new List<string>() { "IAbstractDiagramNode" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IAbstractDiagramRegionNodeReferenceRevision", new List<string>() { "IAbstractDiagramRegionNodeReference" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IAbstractDiagramRegionRevision", new List<string>() { "IAbstractDiagramRegion" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IAbstractDiagramRevision", new List<string>() { "IAbstractDiagram" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IAbstractSharedEdgePartRevision", new List<string>() { "IAbstractSharedEdgePart" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IAbstractUniqueEdgePartRevision", new List<string>() { "IAbstractUniqueEdgePart" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IActorGeneralizationRevision", new List<string>() { "IActorGeneralization" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IActorRevision", new List<string>() { "IActor" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IAggregationRevision", new List<string>() { "IAggregation" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IAssociationRevision", new List<string>() { "IAssociation" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IAttributeRevision", new List<string>() { "IAttribute" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IClassEventRevision", new List<string>() { "IClassEvent" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IClassPropertyRevision", new List<string>() { "IClassProperty" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IClassRevision", new List<string>() { "IClass" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ICommunicatesRelationshipRevision", new List<string>() { "ICommunicatesRelationship" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IDelegateRevision", new List<string>() { "IDelegate" });
            // A base revision name lists every entity name its revisions may stand for. A query
            // for IDependsRelationshipRevision therefore asks the derived cache for all of these
            // relationship entity types at once, including names that also have their own entry,
            // such as ActivityPort or Import.
            _derivedRevisionTypeToSubEntityTypeNames.Add("IDependsRelationshipRevision", new List<string>() { "ActivityPort", "ActivityRealizePackageRship", "ActivityRealizeUseCaseRship", "ArtifactRelationship", "ClassExtendsRelationship", "CustomizedViewTypeContext", "DocumentComposition", "DocumentReference", "DocumentTemplateComposition", "DocumentTemplateReference", "FormReference", "IDependsRelationship", "IDomainDependency", "Import", "ITransitionType", "MailAttachmentRship", "ModelActivityFlow", "ModelActivityPartitionElement", "MultiReviewAttachmentRship", "MultiReviewComment", "PatternComposition", "ProjectGroupProfileRshp", "ProjectReference", "ProjectUserProfileRshp", "QueryInstanceReference", "ReviewAttachment", "ReviewCommentRship", "UseCaseAttachRship", "UseCaseFlowRshp", "UserProfileRshp", "VariationAsset", "VariationConfiguration", "WorkingFolder" });
            // Diagram elements follow the same pattern: the base entry repeats the entity names of
            // each specific IAbstractDiagram... entry above, plus IDiagramElement itself.
            _derivedRevisionTypeToSubEntityTypeNames.Add("IDiagramElementRevision", new List<string>() { "IAbstractDiagram", "IAbstractDiagramEdge", "IAbstractDiagramLane", "IAbstractDiagramLaneNodeReference", "IAbstractDiagramNode", "IAbstractDiagramRegion", "IAbstractDiagramRegionNodeReference", "IAbstractSharedEdgePart", "IAbstractUniqueEdgePart", "IDiagramElement" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IDomainDependencyRevision", new List<string>() { "IDomainDependency" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IDomainElementRevision", new List<string>() { "IDomainElement" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IEnumerationRevision", new List<string>() { "IEnumeration" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IEnumerationValueRevision", new List<string>() { "IEnumerationValue" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IEnumPropertyTypeRevision", new List<string>() { "IEnumPropertyType" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IExtendsRelationshipRevision", new List<string>() { "IExtendsRelationship" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IGeneralisationRevision", new List<string>() { "IGeneralisation" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IMethodRevision", new List<string>() { "IMethod" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ImportRevision", new List<string>() { "Import" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IPackageRevision", new List<string>() { "IPackage" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IParameterRevision", new List<string>() { "IParameter" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IStateElementRevision", new List<string>() { "IState", "IStateElement", "PseudoState" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IStateMachineRevision", new List<string>() { "IStateMachine" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IStateRevision", new List<string>() { "IState" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ITransitionTypeRevision", new List<string>() { "ITransitionType" });
            // ITypeRevision covers IClass, IDelegate, IEnumeration and TypeParameter as well as
            // IType, so a type-level query also asks for entities recorded under those more
            // specific names.
            _derivedRevisionTypeToSubEntityTypeNames.Add("ITypeRevision", new List<string>() { "IClass", "IDelegate", "IEnumeration", "IType", "TypeParameter" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IUninterpretedTextFieldRevision", new List<string>() { "IUninterpretedTextField" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IUseCaseGeneralizationRevision", new List<string>() { "IUseCaseGeneralization" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IUseCaseRevision", new List<string>() { "IUseCase" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("IUsesRelationshipRevision", new List<string>() { "IUsesRelationship" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("MailAttachmentRshipRevision", new List<string>() { "MailAttachmentRship" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("MailboxRevision", new List<string>() { "Mailbox" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("MailRevision", new List<string>() { "Mail" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ModelActivityElementRevision", new List<string>() { "ModelActivityElement" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ModelActivityFlowRevision", new List<string>() { "ModelActivityFlow" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ModelActivityGroupElementReferenceRevision", new List<string>() { "ModelActivityGroupElementReference" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ModelActivityPartitionElementRevision", new List<string>() { "ModelActivityPartitionElement" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ModelActivityPartitionRevision", new List<string>() { "ModelActivityPartition" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ModelActivityRevision", new List<string>() { "ModelActivity" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("MultiReviewAttachmentRshipRevision", new List<string>() { "MultiReviewAttachmentRship" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("MultiReviewCommentRevision", new List<string>() { "MultiReviewComment" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("MultiReviewRevision", new List<string>() { "MultiReview" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("OrganizationRevision", new List<string>() { "Organization" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("PatternCompositionRevision", new List<string>() { "PatternComposition" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("PatternRevision", new List<string>() { "Pattern" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ProfileRevision", new List<string>() { "Profile" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ProjectGroupProfileRshpRevision", new List<string>() { "ProjectGroupProfileRshp" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ProjectGroupRevision", new List<string>() { "ProjectGroup" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ProjectReferenceRevision", new List<string>() { "ProjectReference" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ProjectRevision", new List<string>() { "Project" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ProjectUserProfileRshpRevision", new List<string>() { "ProjectUserProfileRshp" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ProjectUserRevision", new List<string>() { "ProjectUser" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("PseudoStateRevision", new List<string>() { "PseudoState" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("QueryInstanceReferenceRevision", new List<string>() { "QueryInstanceReference" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("QueryInstanceRevision", new List<string>() { "QueryInstance" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("QueryJoinRevision", new List<string>() { "QueryJoin" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("QueryPropertyRevision", new List<string>() { "QueryProperty" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("QueryTypeRevision", new List<string>() { "QueryType" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("RemoteServiceEndpointAuthenticationRevision", new List<string>() { "RemoteServiceEndpointAuthentication" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ResourcePoolRevision", new List<string>() { "ResourcePool" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ResourcePoolUserRevision", new List<string>() { "ResourcePoolUser" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ResourceRequestRevision", new List<string>() { "ResourceRequest" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ReviewAttachmentRevision", new List<string>() { "ReviewAttachment" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ReviewCommentRshipRevision", new List<string>() { "ReviewCommentRship" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ReviewRevision", new List<string>() { "Review" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("SoftwareProductRevision", new List<string>() { "SoftwareProduct" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("SourceFileRevision", new List<string>() { "SourceFile" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("TypeParameterRevision", new List<string>() { "TypeParameter" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("UseCaseAttachRshipRevision", new List<string>() { "UseCaseAttachRship" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("UseCaseFlowRevision", new List<string>() { "UseCaseFlow" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("UseCaseFlowRshpRevision", new List<string>() { "UseCaseFlowRshp" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("UseCaseFlowStepRevision", new List<string>() { "UseCaseFlowStep" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("UseCaseStoryRevision", new List<string>() { "UseCaseStory" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("UserProfileRshpRevision", new List<string>() { "UserProfileRshp" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("UserRevision", new List<string>() { "User" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ValueStreamRevision", new List<string>() { "ValueStream" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("VariationAssetRevision", new List<string>() { "VariationAsset" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("VariationConfigurationRevision", new List<string>() { "VariationConfiguration" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("VariationPointRevision", new List<string>() { "VariationPoint" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("VariationRevision", new List<string>() { "Variation" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("ViewGroupRevision", new List<string>() { "ViewGroup" });
            _derivedRevisionTypeToSubEntityTypeNames.Add("WorkingFolderRevision", new List<string>() { "WorkingFolder" });

            // Walks every entity type EntityService reports and keeps the revision types whose
            // RevisionedEntityTypeAttribute names an entity type. This supplies the data for
            // GetEntityTypeForRevisionType and GetRevisionTypeForEntityType.
            foreach (var type in EntityService.GetKnownEntityTypes())
            {
                // Entity types that do not implement IRevision are skipped, so only revision types
                // enter the two maps.
                if (!typeof(IRevision).IsAssignableFrom(type))
                    continue;

                // Populate association table between revision type and the corresponsing entity type
                var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(type);
                // The null-conditional yields null when GetFromType returns null, so a type
                // without the attribute is skipped the same way as an attribute with no entity
                // type.
                var entityType = revisionedEntityTypeAttribute?.EntityType;
                if (entityType == null)
                    continue;

                // Indexer assignment rather than Add, so a repeated key overwrites instead of
                // throwing.
                _revisionTypeToEntityType[type] = entityType;
                _entityTypeToRevisionType[entityType] = type;
            }
        }

        /// <summary>
        /// Adds revisions to a cache that must implement IDerivedEntityRevisionCache. The cache is
        /// resolved first, so an unknown type, or one whose cache is of the wrong kind, throws
        /// before any external reference is dropped. The returned list is whatever
        /// AddRevisionsToCache on that cache produces.
        /// </summary>
        public List<long> AddDerivedEntityRevisionsToCache<TType>(IList<TType> revisionsToAdd, bool removeFromExternalReferences = false) where TType : class, IRevision
        {
            var cache = GetCacheForRevisionType<TType, IDerivedEntityRevisionCache>();
            RemoveExternalReferences(revisionsToAdd, removeFromExternalReferences);
            return cache.AddRevisionsToCache(revisionsToAdd);
        }

        /// <summary>
        /// Same flow as AddDerivedEntityRevisionsToCache but accepts any registered cache. This
        /// works because the generic constraint forces IDerivedEntityRevisionCache to be an
        /// IEntityRevisionCache as well.
        /// </summary>
        public List<long> AddEntityRevisionsToCache<TType>(IList<TType> revisionsToAdd, bool removeFromExternalReferences = false) where TType : class, IRevision
        {
            var cache = GetCacheForRevisionType<TType, IEntityRevisionCache>();
            RemoveExternalReferences(revisionsToAdd, removeFromExternalReferences);
            return cache.AddRevisionsToCache(revisionsToAdd);
        }

        /// <summary>
        /// Drops every external reference whose referencing side is one of the revisions being
        /// added. A referencing revision that has now entered a cache is thereby no longer listed
        /// as external. Does nothing unless the flag is set.
        /// </summary>
        private void RemoveExternalReferences<TRevisionType>(IList<TRevisionType> revisionsToAdd, bool removeFromExternalReferences) where TRevisionType : class, IRevision
        {
            if (!removeFromExternalReferences) return;

            var revisionType = typeof(TRevisionType);
            // The filter keeps references whose recorded runtime referencing type is TRevisionType
            // or derived from it. ToList takes a snapshot, because removing from
            // _externalReferences while the lazy Where is still enumerating it would throw
            // InvalidOperationException.
            foreach (var externalReference in _externalReferences.Where(r => revisionType.IsAssignableFrom(r.ReferencingEntityType)).ToList())
            {
                // A reference matches when any added revision has the same original id, revision
                // point id and revision kind; an empty revisionsToAdd therefore removes nothing.
                if (revisionsToAdd.Any(r => IsRevisionReferencedBy(r, externalReference)))
                {
                    _externalReferences.Remove(externalReference);
                }
            }
        }

        /// <summary>
        /// Asks each non-empty cache to delete its revisions in the given session and logs the
        /// count before and after. For example, "Remaining revisions: 0 / 120" means all 120 cached
        /// revisions went away. Caches are visited in dictionary enumeration order, and nothing in
        /// this method flushes or commits the session.
        /// </summary>
        public void RemoveRevisions(ISession session)
        {
            foreach (var kvp in _entityTypeRevisionCacheInstances)
            {
                // Type.Name is the simple name, so the log shows e.g. CalendarRevision without its
                // namespace; for keys registered as interfaces it is the interface name.
                var typeName = kvp.Key.Name;
                var cache = kvp.Value;
                // Counted before deleting so the log can show the starting size; empty caches are
                // skipped without a log line.
                var countBeforeDelete = cache.GetCount();
                if (countBeforeDelete == 0)
                    continue;

                // The count is read again after deleting, so a cache that keeps some of its
                // revisions shows a nonzero remainder in the log.
                cache.DeleteRevisions(session);
                var countAfterDelete = cache.GetCount();
                _logger.InfoFormat("Delete of '{0}' revisions finished (Remaining revisions: {1} / {2})", typeName, countAfterDelete, countBeforeDelete);
            }
        }

        /// <summary>
        /// Asks each non-empty cache to reset its deleted-revision-stub flags; caches that report a
        /// count of zero are not called.
        /// </summary>
        public void ResetDeletedRevisionStubFlags()
        {
            foreach (var kvp in _entityTypeRevisionCacheInstances)
            {
                var cache = kvp.Value;
                if (cache.GetCount() != 0)
                    cache.ResetDeletedRevisionStubFlags();
            }
        }


        /// <summary>
        /// Returns, in input order, the collected revisions that the resolved cache does not
        /// contain. An empty input gives an empty list, and a type with no matching cache throws
        /// before any revision is checked.
        /// </summary>
        public IList<TTypeReferencingRevisionType> GetExternalEntityRevisionReferences<TTypeReferencingRevisionType>(
                IList<TTypeReferencingRevisionType> collectedRevisions) where TTypeReferencingRevisionType : class, IRevision
        {
            var cache = GetCacheForRevisionType<TTypeReferencingRevisionType, IEntityRevisionCache>();
            IList<TTypeReferencingRevisionType> externalReferences = new List<TTypeReferencingRevisionType>();
            foreach (var collectedRevision in collectedRevisions)
            {
                if (!cache.ContainsRevision(collectedRevision))
                {
                    externalReferences.Add(collectedRevision);
                }
            }

            return externalReferences;
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so changes made by callers alter what this
        /// manager later holds.
        /// </summary>
        public IList<RevisionReferenceInfo> GetContextReferenceInfos()
        {
            return _contextReferences;
        }
        /// <summary>
        /// Also the internal list, which RemoveExternalReferences prunes in place; callers holding
        /// it see those removals.
        /// </summary>
        public IList<RevisionReferenceInfo> GetExternalReferenceInfos()
        {
            return _externalReferences;
        }

        /// <summary>
        /// Selects external references whose recorded referencing type is entityType or a subtype
        /// of it. A null or whitespace wrapperTypeFullName accepts all of those; otherwise the
        /// recorded WrapperFullTypeName must equal it exactly, using ordinal string comparison. For
        /// example, with entityType IDomainElementRevision and an empty name, every external
        /// reference recorded from a domain element revision qualifies.
        /// </summary>
        public IList<RevisionReferenceInfo> GetExternalRemovableReferenceInfos(Type entityType, string wrapperTypeFullName)
        {
            IList<RevisionReferenceInfo> externalRemovableRefs = new List<RevisionReferenceInfo>();

            foreach (var externalReference in _externalReferences)
            {
                if (!entityType.IsAssignableFrom(externalReference.ReferencingEntityType))
                    continue;

                // Both conditions must pass: the type filter above, then either no wrapper filter
                // or an exact wrapper-name match.
                if (string.IsNullOrWhiteSpace(wrapperTypeFullName) || externalReference.WrapperFullTypeName == wrapperTypeFullName)
                    externalRemovableRefs.Add(externalReference);
            }

            return externalRemovableRefs;
        }

        /// <summary>
        /// Returns the original ids reported by the cache resolved for TType. The cache call takes
        /// no type argument, so a subtype that shares a base key gets the ids of the whole base
        /// cache.
        /// </summary>
        public List<long> GetEntityOriginalIdsFromCache<TType>() where TType : class, IRevision
        {
            var cache = GetCacheForRevisionType<TType, IEntityRevisionCache>();
            return cache.GetEntityOriginalIds();
        }

        /// <summary>
        /// Resolves the derived cache for TType, then uses TType's simple name to look up the
        /// entity type names to search for. Because the cache is resolved first, a type without a
        /// derived cache throws that error before the name is checked. A name missing from the
        /// table throws even when the cache exists. For example, IStateRevision resolves to
        /// whichever registered key it derives from and searches for the single name IState.
        /// </summary>
        public bool TryGetEntityOriginalIdsOfDerivedTypeFromCache<TType>(out List<long> entityOriginalIds) where TType : class, IRevision
        {
            var derivedRevisionTypeName = typeof(TType).Name;
            var cache = GetCacheForRevisionType<TType, IDerivedEntityRevisionCache>();
            if (!_derivedRevisionTypeToSubEntityTypeNames.TryGetValue(derivedRevisionTypeName, out var entityTypeNames))
            {
                throw new Exception("Derived revision type '" + derivedRevisionTypeName + "' is not known in context of base '" + typeof(TType).Name + "' revision type.");
            }

            return cache.TryGetEntityOriginalIdsByEntityTypes(entityTypeNames, out entityOriginalIds);
        }

        /// <summary>
        /// Same resolution and name lookup as the method above, but queries the cache's
        /// current-iteration data, which PrepareForReferenceCollection handles through
        /// CleanUpCurrentIterationCache.
        /// </summary>
        public bool TryGetCurrentIterationEntityOriginalIdsOfDerivedTypeFromCache<TType>(out List<long> entityOriginalIds) where TType : class, IRevision
        {
            var derivedRevisionTypeName = typeof(TType).Name;
            var cache = GetCacheForRevisionType<TType, IDerivedEntityRevisionCache>();
            if (!_derivedRevisionTypeToSubEntityTypeNames.TryGetValue(derivedRevisionTypeName, out var entityTypeNames))
            {
                throw new Exception("Derived revision type '" + derivedRevisionTypeName + "' is not known in context of base '" + typeof(TType).Name + "' revision type.");
            }

            return cache.TryGetCurrentIterationEntityOriginalIdsByEntityTypes(entityTypeNames, out entityOriginalIds);
        }

        /// <summary>
        /// Takes a runtime Type instead of a type argument and validates it first: null throws
        /// ArgumentNullException, and a non-revision type throws ArgumentException. The out list is
        /// set to an empty list before the cache lookup, so a false return from the null-cache
        /// branch still leaves callers a list. Any cache kind is accepted.
        /// </summary>
        public bool TryGetEntityUniqueIdentifiersFromCache(Type revisionType, out List<string> entityUniqueIdentifiers)
        {
            if (revisionType == null)
                throw new ArgumentNullException("revisionType");

            if (!typeof(IRevision).IsAssignableFrom(revisionType))
                throw new ArgumentException("Type " + revisionType.FullName + " is not revision type.", "revisionType");

            entityUniqueIdentifiers = new List<string>();
            var cache = GetCacheForRevisionType(revisionType);

            if (cache == null)
                return false;

            // The cache receives the requested revisionType itself, unlike
            // GetEntityOriginalIdsFromCache, whose cache call gets no type. True is returned only
            // when at least one identifier comes back.
            entityUniqueIdentifiers = cache.GetEntityUniqueIdentifiers(revisionType);
            return entityUniqueIdentifiers.Count > 0;
        }

        /// <summary>
        /// Generic front end used by the typed entry points. It resolves the cache for TType and
        /// requires it to implement TCacheType, so asking for IDerivedEntityRevisionCache on a type
        /// whose resolved cache is not a derived cache throws "not recognized".
        /// </summary>
        internal TCacheType GetCacheForRevisionType<TType, TCacheType>() where TType : class, IRevision where TCacheType : IEntityRevisionCache
        {
            var type = typeof(TType);
            var cache = GetCacheForRevisionType(type);

            if (!(cache is TCacheType))
            {
                throw new Exception("Type '" + typeof(TType).FullName + "' is not recognized.");
            }

            return (TCacheType)cache;
        }

        /// <summary>
        /// Resolution runs in two steps: the memo first, then a search of the registry keys for the
        /// first one contextRevisionType is assignable to. For example, a class implementing
        /// IElementRevision resolves to the IElementRevision key when no earlier key matches, and
        /// that answer is stored so later calls skip the search. A type matching no key throws and
        /// is not memoized, so each later call searches and throws again.
        /// </summary>
        internal IEntityRevisionCache GetCacheForRevisionType(Type contextRevisionType)
        {
            if (!_revisionTypeToBaseRevisionType.TryGetValue(contextRevisionType, out var baseRevisionType))
            {
                baseRevisionType = _entityTypeRevisionCacheInstances.Keys
                    .FirstOrDefault(k => k.IsAssignableFrom(contextRevisionType));
                if (baseRevisionType == null)
                {
                    throw new Exception("Type '" + contextRevisionType.FullName + "' is not revision type.");
                }

                // Add cannot meet a duplicate here, because this branch runs only after the memo
                // lookup for the same key failed.
                _revisionTypeToBaseRevisionType.Add(contextRevisionType, baseRevisionType);
            }

            if (!_entityTypeRevisionCacheInstances.TryGetValue(baseRevisionType, out var cache))
            {
                throw new Exception("There is no cache for '" + contextRevisionType.FullName + "' revision type.");
            }

            return cache;
        }

        /// <summary>
        /// Builds a text summary of the non-empty caches, largest first, with ties ordered by the
        /// cache's type name. Each line is a tab, "- ", the name, a tab and the count. With caches
        /// holding 12 and 5 revisions, the 12 line comes first. When every cache is empty the
        /// method returns null rather than a header with no lines.
        /// </summary>
        public string GetCacheInfo(string queryContext)
        {
            var sb = new StringBuilder();
            var orderedCaches = _entityTypeRevisionCacheInstances.Values.OrderByDescending(i => i.GetCount()).ThenBy(i => i.GetTypeName()).ToList();
            foreach (var cache in orderedCaches)
            {
                if (cache.GetCount() != 0)
                    sb.AppendLine(string.Format("\t- {0}\t{1}", cache.GetTypeName(), cache.GetCount()));
            }

            var cacheInfo = sb.ToString();
            if (string.IsNullOrWhiteSpace(cacheInfo))
                return null;

            // The header is a tab, queryContext and a colon, followed by the platform newline and
            // then the per-cache lines.
            return "\t" + queryContext + ":" + Environment.NewLine + cacheInfo;
        }

        /// <summary>
        /// Exact-type lookup in the map built from RevisionedEntityTypeAttribute. A revision type
        /// not reported by EntityService, or lacking the attribute, throws instead of returning
        /// null.
        /// </summary>
        public Type GetEntityTypeForRevisionType(Type revisionType)
        {
            if (_revisionTypeToEntityType.TryGetValue(revisionType, out var entityType))
                return entityType;

            throw new Exception("Could not locate entity type for '" + revisionType.FullName + "' revision.");
        }

        /// <summary>
        /// Reverse lookup, also by exact type; throws for an entity type that no attributed
        /// revision type names.
        /// </summary>
        public Type GetRevisionTypeForEntityType(Type entityType)
        {
            if (_entityTypeToRevisionType.TryGetValue(entityType, out var revisionType))
                return revisionType;

            throw new Exception("Could not locate revision type for '" + entityType.FullName + "' entity.");
        }

        /// <summary>
        /// Records one reference from a referencing revision to the referenced entity's original
        /// id. The stub action is stored without being invoked, and the reference goes into exactly
        /// one of the two lists.
        /// </summary>
        public void AddExternalReference<TReferencingRevisionType, TTReferencedRevisionType>(TReferencingRevisionType referencingEntityInstance, long referencedEntityOriginalId, Action markRevisionAsStubAction, bool isExternalReference)
            where TReferencingRevisionType : class, IRevision
            where TTReferencedRevisionType : class, IRevision
        {
            // ReferencingEntityType uses GetType(), the runtime type, rather than
            // TReferencingRevisionType. The IsAssignableFrom filters in RemoveExternalReferences
            // and GetExternalRemovableReferenceInfos therefore test the concrete class.
            // ReferencedEntityType, by contrast, is the static type argument.
            var reference = new RevisionReferenceInfo
            {
                ReferencingEntityType = referencingEntityInstance.GetType(),
                ReferencedEntityType = typeof(TTReferencedRevisionType),
                ReferencingEntityOriginalId = referencingEntityInstance.OriginalId,
                ReferencingEntityRevisionPointId = referencingEntityInstance.RevisionPointId,
                ReferencingEntityRevisionKind = referencingEntityInstance.RevisionKind,
                ReferencedEntityOriginalId = referencedEntityOriginalId,
                MarkRevisionAsStubAction = markRevisionAsStubAction
            };

            // Sets WrapperFullTypeName from SubtypeName only for domain element, domain dependency
            // and diagram element revisions, and the first matching case wins. Any other revision
            // leaves the property as the initializer left it.
            switch (referencingEntityInstance)
            {
                case IDomainElementRevision domainElementRevision:
                    reference.WrapperFullTypeName = domainElementRevision.SubtypeName;
                    break;
                case IDomainDependencyRevision domainDependencyRevision:
                    reference.WrapperFullTypeName = domainDependencyRevision.SubtypeName;
                    break;
                case IDiagramElementRevision diagramElementRevision:
                    reference.WrapperFullTypeName = diagramElementRevision.SubtypeName;
                    break;
            }

            // isExternalReference alone decides the list, so the same reference is never added to
            // both.
            var references = isExternalReference ? _externalReferences : _contextReferences;
            references.Add(reference);
        }

        /// <summary>
        /// Calls CleanUpCurrentIterationCache on every cache, empty or not, unlike RemoveRevisions
        /// and ResetDeletedRevisionStubFlags, which skip empty caches.
        /// </summary>
        public void PrepareForReferenceCollection()
        {
            foreach (var cache in _entityTypeRevisionCacheInstances.Values)
            {
                cache.CleanUpCurrentIterationCache();
            }
        }

        /// <summary>
        /// Resolves the cache for TRevisionType, accepting any cache kind, and returns the cache's
        /// instance for the given id, typed as TRevisionType.
        /// </summary>
        public TRevisionType GetCachedRevisionInstance<TRevisionType>(long revisionInstanceId) where TRevisionType : class, IRevision
        {
            return GetCacheForRevisionType<TRevisionType, IEntityRevisionCache>().GetInstanceOfRevision<TRevisionType>(revisionInstanceId);
        }

        /// <summary>
        /// Marks the passed revision as a stub together with every cached deletion record of the
        /// same original entity, so the kept revision's entity still shows as deleted. A passed
        /// deletion record is flagged with the others; the entity's other revisions keep their
        /// flag unchanged. Null is ignored.
        /// </summary>
        public void MarkRevisionAsStub<TRevisionType>(TRevisionType contextRevisionInstance) where TRevisionType : class, IRevision
        {
            if (contextRevisionInstance == null) return;

            // A Delete-kind argument is not flagged here; it gets the flag in the loop below only
            // if the cache returns it among the instances for its original id.
            if (contextRevisionInstance.RevisionKind != EntityRevisionKind.Delete)
            {
                contextRevisionInstance.DeletedRevisionStub = true;
            }

            // All cached revisions of one entity share its OriginalId, which is how that entity's
            // deletion records are found; a type with no cache throws at this point.
            var revisions = GetCacheForRevisionType<TRevisionType, IEntityRevisionCache>()
                .GetInstancesOfRevision<TRevisionType>(contextRevisionInstance.OriginalId);

            foreach (var rev in revisions)
            {
                // Non-delete instances in the returned set are left untouched, including any flag
                // already set on them.
                if (rev.RevisionKind == EntityRevisionKind.Delete)
                    rev.DeletedRevisionStub = true;
            }
        }

        /// <summary>
        /// Matching uses original id, revision point and kind together, because one entity has many
        /// revisions under the same original id. For example, two revisions of entity 42 at
        /// revision points 7 and 8 are different referencing revisions, so a reference recorded
        /// from point 7 is not matched by the point-8 revision.
        /// </summary>
        internal static bool IsRevisionReferencedBy<TRevisionType>(TRevisionType rev, RevisionReferenceInfo revRef) where TRevisionType : class, IRevision =>
            rev.OriginalId == revRef.ReferencingEntityOriginalId
            && rev.RevisionPointId == revRef.ReferencingEntityRevisionPointId
            && rev.RevisionKind == revRef.ReferencingEntityRevisionKind;
    }
}
