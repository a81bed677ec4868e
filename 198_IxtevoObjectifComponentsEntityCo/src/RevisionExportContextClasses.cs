/*
 * Builds the context for one revision export run, holding the run's revision cache and one
 * exporter object per record type as public properties that callers can read but not set. The
 * constructor sets the cache first. It then walks this class's public properties by reflection,
 * and for each property whose type implements IEntityExport it creates an instance, stores it in
 * the property and calls that instance's RegisterContext with this context. Adding a record type
 * needs only a new property of a qualifying type, because no list of types is written out by hand
 * anywhere.
 */
using System;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public partial class RevisionExportContext : RevisionExportContextBase
	{
		/// <summary>
		/// Holds the cache created in the constructor, which lives as long as the context. The
		/// field is not readonly, so other code in this class, in any partial file, could replace
		/// it. Every reader goes through RevisionExportCache, so a replacement would be seen
		/// everywhere at once.
		/// </summary>
		private IEntityRevisionCache _revisionExportCache;
		/// <summary>
		/// Starts the export run's revision cache, and creates the exporter of each exporter
		/// property, assigns it and registers it with this context under its revision type, which
		/// is the type GetExporterInstance is asked for.
		/// </summary>
		public RevisionExportContext()
		{
			// This is set before the loop because each exporter's RegisterContext receives this
			// context while construction is still running. Anything it reads from
			// RevisionExportCache at that moment is therefore already the run's cache. Moving this
			// line below the loop would show the cache as null to every registration.
			_revisionExportCache = new RevisionExportCache();
			// Using typeof(RevisionExportContext) rather than GetType() means a subclass's own
			// exporter properties are not found or filled here. Only public properties of this
			// class, from any of its partial files, and public ones inherited from the base are
			// seen. GetProperties returns them in no guaranteed order, so no exporter should rely
			// on another being created or registered before it.
			foreach (var property in typeof(RevisionExportContext).GetProperties())
			{
				// The test is on the declared property type, not on the property's value. A
				// property whose type implements or derives from IEntityExport is filled. Any
				// other property is skipped and keeps whatever it had, so a property of some other
				// type added here would stay null.
				if (typeof(IEntityExport).IsAssignableFrom(property.PropertyType))
				{
					// Needs a concrete type with a public parameterless constructor. An abstract
					// type, an interface, or a type without such a constructor makes Activator
					// throw, and building the whole context is aborted. An exception thrown inside
					// the exporter's own constructor arrives wrapped in a
					// TargetInvocationException, with the real error as its InnerException.
					var exporter = Activator.CreateInstance(property.PropertyType);
					// PropertyInfo.SetValue calls the setter even though it is private, which is
					// how this loop fills properties that no code outside this class may assign.
					// Each property gets its own new object, so two properties of the same type
					// would hold two separate exporters.
					property.SetValue(this, exporter);
					// Registration comes after the property is assigned, so code run by
					// RegisterContext that reads this property back through the context already
					// sees the new exporter. GetMethod looks for a public RegisterContext taking
					// an ExportContextBase. If the type has none, GetMethod returns null and
					// Invoke fails with a NullReferenceException. Errors thrown inside
					// RegisterContext reach the caller wrapped in a TargetInvocationException.
					// Example: for the ActivityRevisionExportInstance property, an
					// ActivityRevisionExport is created, stored in that property, and then handed
					// this context.
					property.PropertyType.GetMethod("RegisterContext", new[] { typeof(ExportContextBase) }).Invoke(exporter, new object[] { this });
				}
			}
		}
		/// <summary>
		/// Every exporter property has a private setter, so only this class, in any of its partial
		/// files, can assign it. Derived classes and callers can only read it. The constructor
		/// assigns each one, so it holds its exporter from the start.
		/// </summary>
		public AbstractModelActivityGroupRevisionExport AbstractModelActivityGroupRevisionExportInstance { get; private set; }
		/// <summary>
		/// Returns the field as it is, with no null check and no lazy creation. The constructor
		/// assigns the field, so this returns the export run's cache.
		/// </summary>
		public IEntityRevisionCache RevisionExportCache { get { return _revisionExportCache; } }
		/// <summary>
		/// From here on there is one property per record type, listed alphabetically by type name.
		/// Adding a record type means adding its property here; the constructor creates, assigns and
		/// registers its exporter, because the private setter blocks assignment from anywhere else.
		/// </summary>
		public AcceptedActivityPortStateRevisionExport AcceptedActivityPortStateRevisionExportInstance { get; private set; }
		/// <summary>
		/// The constructor picks properties by type only, never by name. The Instance suffix is a
		/// naming habit, and renaming a property changes nothing about what gets created. What
		/// matters is that the type implements IEntityExport, can be created without arguments, and
		/// has the RegisterContext method the constructor calls.
		/// </summary>
		public ActivityRevisionExport ActivityRevisionExportInstance { get; private set; }
		public ActivityBudgetRevisionExport ActivityBudgetRevisionExportInstance { get; private set; }
		public ActivityCostRevisionExport ActivityCostRevisionExportInstance { get; private set; }
		public ActivityPortRevisionExport ActivityPortRevisionExportInstance { get; private set; }
		public ActivityRealizePackageRshipRevisionExport ActivityRealizePackageRshipRevisionExportInstance { get; private set; }
		public ActivityRealizeUseCaseRshipRevisionExport ActivityRealizeUseCaseRshipRevisionExportInstance { get; private set; }
		public ActivityResourceRevisionExport ActivityResourceRevisionExportInstance { get; private set; }
		public ActivityResourceWorkingTimeRevisionExport ActivityResourceWorkingTimeRevisionExportInstance { get; private set; }
		public ActivityWorkingTimeRevisionExport ActivityWorkingTimeRevisionExportInstance { get; private set; }
		public ArtifactRevisionExport ArtifactRevisionExportInstance { get; private set; }
		public ArtifactRelationshipRevisionExport ArtifactRelationshipRevisionExportInstance { get; private set; }
		public AssignedResourcePoolRevisionExport AssignedResourcePoolRevisionExportInstance { get; private set; }
		public AvailableDocumentTemplateForStereotypeRevisionExport AvailableDocumentTemplateForStereotypeRevisionExportInstance { get; private set; }
		public AvailableHierarchicalQueryForStereotypeRevisionExport AvailableHierarchicalQueryForStereotypeRevisionExportInstance { get; private set; }
		public BinaryFileRevisionExport BinaryFileRevisionExportInstance { get; private set; }
		public CalendarRevisionExport CalendarRevisionExportInstance { get; private set; }
		public ClassExtendsRelationshipRevisionExport ClassExtendsRelationshipRevisionExportInstance { get; private set; }
		public ClassExtensionPointRevisionExport ClassExtensionPointRevisionExportInstance { get; private set; }
		public ClassExtensionPointConstraintRevisionExport ClassExtensionPointConstraintRevisionExportInstance { get; private set; }
		/// <summary>
		/// Callers should read these properties only after construction. Reading one from inside an
		/// exporter's RegisterContext can return null if reflection has not reached that property
		/// yet, since the fill order is not fixed.
		/// </summary>
		public ConfigurableAiAssistantRevisionExport ConfigurableAiAssistantRevisionExportInstance { get; private set; }
		public ConfigurableAiAssistantCommandRevisionExport ConfigurableAiAssistantCommandRevisionExportInstance { get; private set; }
		public ConfigurableAiAssistantPromptRevisionExport ConfigurableAiAssistantPromptRevisionExportInstance { get; private set; }
		public ContextElementConfigurationRevisionExport ContextElementConfigurationRevisionExportInstance { get; private set; }
		public ControlFlowRevisionExport ControlFlowRevisionExportInstance { get; private set; }
		public CostCategoryRevisionExport CostCategoryRevisionExportInstance { get; private set; }
		public CostCenterRevisionExport CostCenterRevisionExportInstance { get; private set; }
		public CostCenterResourceRevisionExport CostCenterResourceRevisionExportInstance { get; private set; }
		public CostCenterWorkingTimeRevisionExport CostCenterWorkingTimeRevisionExportInstance { get; private set; }
		public CustomizedViewAttributeRevisionExport CustomizedViewAttributeRevisionExportInstance { get; private set; }
		public CustomizedViewTypeRevisionExport CustomizedViewTypeRevisionExportInstance { get; private set; }
		public CustomizedViewTypeCompositionRevisionExport CustomizedViewTypeCompositionRevisionExportInstance { get; private set; }
		public CustomizedViewTypeContextRevisionExport CustomizedViewTypeContextRevisionExportInstance { get; private set; }
		public CustomizedViewTypeExtensionRevisionExport CustomizedViewTypeExtensionRevisionExportInstance { get; private set; }
		public CustomizedViewTypePathRevisionExport CustomizedViewTypePathRevisionExportInstance { get; private set; }
		public DatabaseSchemaRevisionExport DatabaseSchemaRevisionExportInstance { get; private set; }
		public DatabaseUserRevisionExport DatabaseUserRevisionExportInstance { get; private set; }
		public DescriptionTemplateRevisionExport DescriptionTemplateRevisionExportInstance { get; private set; }
		public DirectoryProductRevisionExport DirectoryProductRevisionExportInstance { get; private set; }
		public DirectoryProductReferenceRevisionExport DirectoryProductReferenceRevisionExportInstance { get; private set; }
		public DocumentRevisionExport DocumentRevisionExportInstance { get; private set; }
		public DocumentCompositionRevisionExport DocumentCompositionRevisionExportInstance { get; private set; }
		public DocumentReferenceRevisionExport DocumentReferenceRevisionExportInstance { get; private set; }
		public DocumentTemplateRevisionExport DocumentTemplateRevisionExportInstance { get; private set; }
		public DocumentTemplateCompositionRevisionExport DocumentTemplateCompositionRevisionExportInstance { get; private set; }
		public DocumentTemplateReferenceRevisionExport DocumentTemplateReferenceRevisionExportInstance { get; private set; }
		public ElementGroupRevisionExport ElementGroupRevisionExportInstance { get; private set; }
		public ElementGroupCriterionRevisionExport ElementGroupCriterionRevisionExportInstance { get; private set; }
		public ElementGroupItemRevisionExport ElementGroupItemRevisionExportInstance { get; private set; }
		public ElementLockRevisionExport ElementLockRevisionExportInstance { get; private set; }
		public ElementPositionRevisionExport ElementPositionRevisionExportInstance { get; private set; }
		public ElementPropertyReferenceRevisionExport ElementPropertyReferenceRevisionExportInstance { get; private set; }
		public ElementRankRevisionExport ElementRankRevisionExportInstance { get; private set; }
		public EmployeePresenceRevisionExport EmployeePresenceRevisionExportInstance { get; private set; }
		/// <summary>
		/// Each exporter is created with no arguments, so its constructor receives nothing from the
		/// run. Run state such as the cache reaches it through the context passed to
		/// RegisterContext, or through later reads from that context.
		/// </summary>
		public EmployeePresenceEntryRevisionExport EmployeePresenceEntryRevisionExportInstance { get; private set; }
		public EntityDuplicationSettingsRevisionExport EntityDuplicationSettingsRevisionExportInstance { get; private set; }
		public ExtensionRevisionExport ExtensionRevisionExportInstance { get; private set; }
		public ExtensionCommandRevisionExport ExtensionCommandRevisionExportInstance { get; private set; }
		public ExtensionParameterRevisionExport ExtensionParameterRevisionExportInstance { get; private set; }
		public ExtensionSchemaRevisionExport ExtensionSchemaRevisionExportInstance { get; private set; }
		public FileItemRevisionExport FileItemRevisionExportInstance { get; private set; }
		public FileProductRevisionExport FileProductRevisionExportInstance { get; private set; }
		public FileProductReferenceRevisionExport FileProductReferenceRevisionExportInstance { get; private set; }
		public FormRevisionExport FormRevisionExportInstance { get; private set; }
		public FormReferenceRevisionExport FormReferenceRevisionExportInstance { get; private set; }
		public FromCodeReferenceRevisionExport FromCodeReferenceRevisionExportInstance { get; private set; }
		public FunctionalScopeRevisionExport FunctionalScopeRevisionExportInstance { get; private set; }
		public FunctionalScopeCompositionRevisionExport FunctionalScopeCompositionRevisionExportInstance { get; private set; }
		public FunctionalScopeStereotypeConfigurationRevisionExport FunctionalScopeStereotypeConfigurationRevisionExportInstance { get; private set; }
		public GeographicalRegionRevisionExport GeographicalRegionRevisionExportInstance { get; private set; }
		public GlobalSettingRevisionExport GlobalSettingRevisionExportInstance { get; private set; }
		public GlobalSettingGroupRevisionExport GlobalSettingGroupRevisionExportInstance { get; private set; }
		public GlossaryRevisionExport GlossaryRevisionExportInstance { get; private set; }
		public GlossaryEntryRevisionExport GlossaryEntryRevisionExportInstance { get; private set; }
		public HierarchicalQueryRevisionExport HierarchicalQueryRevisionExportInstance { get; private set; }
		public HierarchicalQueryContextElementRevisionExport HierarchicalQueryContextElementRevisionExportInstance { get; private set; }
		public HierarchicalQueryJoinRevisionExport HierarchicalQueryJoinRevisionExportInstance { get; private set; }
		public HierarchicalQueryNavigationInfoRevisionExport HierarchicalQueryNavigationInfoRevisionExportInstance { get; private set; }
		public HierarchicalQueryPropertyRevisionExport HierarchicalQueryPropertyRevisionExportInstance { get; private set; }
		public HourlyRateRevisionExport HourlyRateRevisionExportInstance { get; private set; }
		/// <summary>
		/// Types whose names start with I, from here through IUsesRelationshipRevisionExport, are
		/// created the same way as every other property type. Each must still be a concrete class
		/// with a public parameterless constructor. Otherwise Activator.CreateInstance throws and
		/// no context can be built at all.
		/// </summary>
		public IAbstractDiagramRevisionExport IAbstractDiagramRevisionExportInstance { get; private set; }
		public IAbstractDiagramEdgeRevisionExport IAbstractDiagramEdgeRevisionExportInstance { get; private set; }
		public IAbstractDiagramLaneRevisionExport IAbstractDiagramLaneRevisionExportInstance { get; private set; }
		public IAbstractDiagramLaneNodeReferenceRevisionExport IAbstractDiagramLaneNodeReferenceRevisionExportInstance { get; private set; }
		public IAbstractDiagramNodeRevisionExport IAbstractDiagramNodeRevisionExportInstance { get; private set; }
		public IAbstractDiagramRegionRevisionExport IAbstractDiagramRegionRevisionExportInstance { get; private set; }
		public IAbstractDiagramRegionNodeReferenceRevisionExport IAbstractDiagramRegionNodeReferenceRevisionExportInstance { get; private set; }
		public IAbstractSharedEdgePartRevisionExport IAbstractSharedEdgePartRevisionExportInstance { get; private set; }
		public IAbstractUniqueEdgePartRevisionExport IAbstractUniqueEdgePartRevisionExportInstance { get; private set; }
		public IActorRevisionExport IActorRevisionExportInstance { get; private set; }
		public IActorGeneralizationRevisionExport IActorGeneralizationRevisionExportInstance { get; private set; }
		public IAggregationRevisionExport IAggregationRevisionExportInstance { get; private set; }
		public IAssociationRevisionExport IAssociationRevisionExportInstance { get; private set; }
		public IAttributeRevisionExport IAttributeRevisionExportInstance { get; private set; }
		public IClassRevisionExport IClassRevisionExportInstance { get; private set; }
		public IClassEventRevisionExport IClassEventRevisionExportInstance { get; private set; }
		public IClassPropertyRevisionExport IClassPropertyRevisionExportInstance { get; private set; }
		public ICodeRevisionExport ICodeRevisionExportInstance { get; private set; }
		public ICommunicatesRelationshipRevisionExport ICommunicatesRelationshipRevisionExportInstance { get; private set; }
		public IDelegateRevisionExport IDelegateRevisionExportInstance { get; private set; }
		public IDependsRelationshipRevisionExport IDependsRelationshipRevisionExportInstance { get; private set; }
		public IDiagramElementRevisionExport IDiagramElementRevisionExportInstance { get; private set; }
		public IDiagramElementPropertyRevisionExport IDiagramElementPropertyRevisionExportInstance { get; private set; }
		public IDomainDependencyRevisionExport IDomainDependencyRevisionExportInstance { get; private set; }
		public IDomainDependencyPropertyRevisionExport IDomainDependencyPropertyRevisionExportInstance { get; private set; }
		public IDomainElementRevisionExport IDomainElementRevisionExportInstance { get; private set; }
		public IDomainElementPropertyRevisionExport IDomainElementPropertyRevisionExportInstance { get; private set; }
		public IElementRevisionExport IElementRevisionExportInstance { get; private set; }
		public IEnumerationRevisionExport IEnumerationRevisionExportInstance { get; private set; }
		public IEnumerationValueRevisionExport IEnumerationValueRevisionExportInstance { get; private set; }
		public IEnumPropertyTypeRevisionExport IEnumPropertyTypeRevisionExportInstance { get; private set; }
		public IEnumPropertyTypeValueRevisionExport IEnumPropertyTypeValueRevisionExportInstance { get; private set; }
		public IEventTypeRevisionExport IEventTypeRevisionExportInstance { get; private set; }
		public IExtendsRelationshipRevisionExport IExtendsRelationshipRevisionExportInstance { get; private set; }
		public IGeneralisationRevisionExport IGeneralisationRevisionExportInstance { get; private set; }
		public IMethodRevisionExport IMethodRevisionExportInstance { get; private set; }
		/// <summary>
		/// ImportRevisionExport goes through the same reflection loop as the rest. The word Import
		/// in its name has no effect, because only the IEntityExport test on its type decides
		/// whether it is created and registered.
		/// </summary>
		public ImportRevisionExport ImportRevisionExportInstance { get; private set; }
		public INamedCodeRevisionExport INamedCodeRevisionExportInstance { get; private set; }
		public IPackageRevisionExport IPackageRevisionExportInstance { get; private set; }
		public IParameterRevisionExport IParameterRevisionExportInstance { get; private set; }
		public IPropertyRevisionExport IPropertyRevisionExportInstance { get; private set; }
		public IPropertyTypeRevisionExport IPropertyTypeRevisionExportInstance { get; private set; }
		public IStateRevisionExport IStateRevisionExportInstance { get; private set; }
		public IStateElementRevisionExport IStateElementRevisionExportInstance { get; private set; }
		public IStateMachineRevisionExport IStateMachineRevisionExportInstance { get; private set; }
		public IStateMachineActionRevisionExport IStateMachineActionRevisionExportInstance { get; private set; }
		public IStateMachineGuardRevisionExport IStateMachineGuardRevisionExportInstance { get; private set; }
		public IStereoTypeRevisionExport IStereoTypeRevisionExportInstance { get; private set; }
		public ITransitionTypeRevisionExport ITransitionTypeRevisionExportInstance { get; private set; }
		public ITypeRevisionExport ITypeRevisionExportInstance { get; private set; }
		public IUninterpretedTextFieldRevisionExport IUninterpretedTextFieldRevisionExportInstance { get; private set; }
		public IUseCaseRevisionExport IUseCaseRevisionExportInstance { get; private set; }
		public IUseCaseGeneralizationRevisionExport IUseCaseGeneralizationRevisionExportInstance { get; private set; }
		public IUsesRelationshipRevisionExport IUsesRelationshipRevisionExportInstance { get; private set; }
		/// <summary>
		/// The getters are public, so callers take an exporter straight from its property. Each
		/// exporter belongs to the context that created it. A new context builds a fresh set of
		/// exporters along with a fresh cache, so the exporters of two contexts are never the same
		/// objects.
		/// </summary>
		public KeyPerformanceIndicatorRevisionExport KeyPerformanceIndicatorRevisionExportInstance { get; private set; }
		public MailRevisionExport MailRevisionExportInstance { get; private set; }
		public MailAttachmentRshipRevisionExport MailAttachmentRshipRevisionExportInstance { get; private set; }
		public MailboxRevisionExport MailboxRevisionExportInstance { get; private set; }
		public ModelActivityRevisionExport ModelActivityRevisionExportInstance { get; private set; }
		public ModelActivityElementRevisionExport ModelActivityElementRevisionExportInstance { get; private set; }
		public ModelActivityFlowRevisionExport ModelActivityFlowRevisionExportInstance { get; private set; }
		public ModelActivityGroupElementReferenceRevisionExport ModelActivityGroupElementReferenceRevisionExportInstance { get; private set; }
		public ModelActivityPartitionRevisionExport ModelActivityPartitionRevisionExportInstance { get; private set; }
		public ModelActivityPartitionElementRevisionExport ModelActivityPartitionElementRevisionExportInstance { get; private set; }
		public ModelActivityUseCaseReferenceRevisionExport ModelActivityUseCaseReferenceRevisionExportInstance { get; private set; }
		public MultiReviewRevisionExport MultiReviewRevisionExportInstance { get; private set; }
		public MultiReviewAttachmentRshipRevisionExport MultiReviewAttachmentRshipRevisionExportInstance { get; private set; }
		public MultiReviewCommentRevisionExport MultiReviewCommentRevisionExportInstance { get; private set; }
		public ObjectifTaskConfigurationRevisionExport ObjectifTaskConfigurationRevisionExportInstance { get; private set; }
		public OrganizationRevisionExport OrganizationRevisionExportInstance { get; private set; }
		public PatternRevisionExport PatternRevisionExportInstance { get; private set; }
		public PatternCompositionRevisionExport PatternCompositionRevisionExportInstance { get; private set; }
		public PatternElementConfigurationRevisionExport PatternElementConfigurationRevisionExportInstance { get; private set; }
		public ProfileRevisionExport ProfileRevisionExportInstance { get; private set; }
		public ProfileCommandTypeRevisionExport ProfileCommandTypeRevisionExportInstance { get; private set; }
		public ProfileComponentRevisionExport ProfileComponentRevisionExportInstance { get; private set; }
		public ProfilePropertyTypeRevisionExport ProfilePropertyTypeRevisionExportInstance { get; private set; }
		public ProfileStereoTypeRevisionExport ProfileStereoTypeRevisionExportInstance { get; private set; }
		public ProfileViewAttributeRevisionExport ProfileViewAttributeRevisionExportInstance { get; private set; }
		public ProfileViewTypeRevisionExport ProfileViewTypeRevisionExportInstance { get; private set; }
		public ProfileViewTypeCompositionRevisionExport ProfileViewTypeCompositionRevisionExportInstance { get; private set; }
		public ProfileViewTypeExtensionRevisionExport ProfileViewTypeExtensionRevisionExportInstance { get; private set; }
		public ProjectRevisionExport ProjectRevisionExportInstance { get; private set; }
		public ProjectBudgetRevisionExport ProjectBudgetRevisionExportInstance { get; private set; }
		public ProjectGroupRevisionExport ProjectGroupRevisionExportInstance { get; private set; }
		public ProjectGroupFunctionalScopeAssignmentRevisionExport ProjectGroupFunctionalScopeAssignmentRevisionExportInstance { get; private set; }
		public ProjectGroupMemberRevisionExport ProjectGroupMemberRevisionExportInstance { get; private set; }
		public ProjectGroupProfileRshpRevisionExport ProjectGroupProfileRshpRevisionExportInstance { get; private set; }
		public ProjectGroupTransitionTypeAvailibilityRevisionExport ProjectGroupTransitionTypeAvailibilityRevisionExportInstance { get; private set; }
		public ProjectReferenceRevisionExport ProjectReferenceRevisionExportInstance { get; private set; }
		public ProjectUserRevisionExport ProjectUserRevisionExportInstance { get; private set; }
		public ProjectUserProfileRshpRevisionExport ProjectUserProfileRshpRevisionExportInstance { get; private set; }
		public PseudoStateRevisionExport PseudoStateRevisionExportInstance { get; private set; }
		public QueryInstanceRevisionExport QueryInstanceRevisionExportInstance { get; private set; }
		public QueryInstanceContextElementRevisionExport QueryInstanceContextElementRevisionExportInstance { get; private set; }
		public QueryInstanceReferenceRevisionExport QueryInstanceReferenceRevisionExportInstance { get; private set; }
		public QueryJoinRevisionExport QueryJoinRevisionExportInstance { get; private set; }
		public QueryPropertyRevisionExport QueryPropertyRevisionExportInstance { get; private set; }
		public QueryTypeRevisionExport QueryTypeRevisionExportInstance { get; private set; }
		public RecentlySettingRevisionExport RecentlySettingRevisionExportInstance { get; private set; }
		public RemoteProjectRevisionExport RemoteProjectRevisionExportInstance { get; private set; }
		public RemoteServiceAuthenticationRevisionExport RemoteServiceAuthenticationRevisionExportInstance { get; private set; }
		public RemoteServiceEndpointAuthenticationRevisionExport RemoteServiceEndpointAuthenticationRevisionExportInstance { get; private set; }
		/// <summary>
		/// The constructor reaches every property in this list in a single pass, so the cost of
		/// building a context grows with the number of properties. Each property adds one object
		/// creation, one method lookup and one reflective invocation.
		/// </summary>
		public ResourcePoolRevisionExport ResourcePoolRevisionExportInstance { get; private set; }
		public ResourcePoolUserRevisionExport ResourcePoolUserRevisionExportInstance { get; private set; }
		public ResourceRequestRevisionExport ResourceRequestRevisionExportInstance { get; private set; }
		public ReviewRevisionExport ReviewRevisionExportInstance { get; private set; }
		public ReviewAttachmentRevisionExport ReviewAttachmentRevisionExportInstance { get; private set; }
		public ReviewCommentRshipRevisionExport ReviewCommentRshipRevisionExportInstance { get; private set; }
		public SettingGroupRevisionExport SettingGroupRevisionExportInstance { get; private set; }
		public SoftwareProductRevisionExport SoftwareProductRevisionExportInstance { get; private set; }
		public SourceFileRevisionExport SourceFileRevisionExportInstance { get; private set; }
		public StaticPropertyRevisionExport StaticPropertyRevisionExportInstance { get; private set; }
		public StereoTypeAggregationRevisionExport StereoTypeAggregationRevisionExportInstance { get; private set; }
		public StereoTypeBehaviourRevisionExport StereoTypeBehaviourRevisionExportInstance { get; private set; }
		public StereotypeDescriptionTemplateRevisionExport StereotypeDescriptionTemplateRevisionExportInstance { get; private set; }
		public StereotypeExtensionRshipRevisionExport StereotypeExtensionRshipRevisionExportInstance { get; private set; }
		public StereotypeSettingsRevisionExport StereotypeSettingsRevisionExportInstance { get; private set; }
		public TextSnippetRevisionExport TextSnippetRevisionExportInstance { get; private set; }
		public TypeParameterRevisionExport TypeParameterRevisionExportInstance { get; private set; }
		public UniqueIdSettingsRevisionExport UniqueIdSettingsRevisionExportInstance { get; private set; }
		public UseCaseAttachRshipRevisionExport UseCaseAttachRshipRevisionExportInstance { get; private set; }
		public UseCaseFlowRevisionExport UseCaseFlowRevisionExportInstance { get; private set; }
		public UseCaseFlowRshpRevisionExport UseCaseFlowRshpRevisionExportInstance { get; private set; }
		public UseCaseFlowStepRevisionExport UseCaseFlowStepRevisionExportInstance { get; private set; }
		public UseCaseStoryRevisionExport UseCaseStoryRevisionExportInstance { get; private set; }
		/// <summary>
		/// Because the setters are private, callers holding a context cannot swap an exporter for
		/// another object. Only this class's own code could reassign a property after the
		/// constructor has filled it.
		/// </summary>
		public UserRevisionExport UserRevisionExportInstance { get; private set; }
		public UserProfileRshpRevisionExport UserProfileRshpRevisionExportInstance { get; private set; }
		public ValueStreamRevisionExport ValueStreamRevisionExportInstance { get; private set; }
		public VariationRevisionExport VariationRevisionExportInstance { get; private set; }
		public VariationAssetRevisionExport VariationAssetRevisionExportInstance { get; private set; }
		public VariationConfigurationRevisionExport VariationConfigurationRevisionExportInstance { get; private set; }
		public VariationPointRevisionExport VariationPointRevisionExportInstance { get; private set; }
		public ViewGroupRevisionExport ViewGroupRevisionExportInstance { get; private set; }
		public ViewGroupProjectGroupRevisionExport ViewGroupProjectGroupRevisionExportInstance { get; private set; }
		public ViewGroupUserRelationshipRevisionExport ViewGroupUserRelationshipRevisionExportInstance { get; private set; }
		public WorkingDayRevisionExport WorkingDayRevisionExportInstance { get; private set; }
		public WorkingDayTimeIntervalRevisionExport WorkingDayTimeIntervalRevisionExportInstance { get; private set; }
		public WorkingFolderRevisionExport WorkingFolderRevisionExportInstance { get; private set; }
		public WorkingTypeRevisionExport WorkingTypeRevisionExportInstance { get; private set; }
		public WorkingWeekdayRevisionExport WorkingWeekdayRevisionExportInstance { get; private set; }
		/// <summary>
		/// When the constructor returns normally, every property in this list holds an exporter
		/// that has been registered. If any creation or registration fails, the constructor throws
		/// and the caller gets no context. Exporters registered before the failure have still been
		/// given a reference to the partly built context.
		/// </summary>
		public YearlyHolidaysRevisionExport YearlyHolidaysRevisionExportInstance { get; private set; }
	}

}
