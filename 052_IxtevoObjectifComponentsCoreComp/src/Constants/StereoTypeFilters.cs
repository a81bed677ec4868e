/*
 * Builds a set of fixed stereotype-name lists once, in the static constructor, and exposes them as
 * static readonly fields, along with one helper that tests a name against one of them. Several
 * lists come from two local seeds, a six-name base list and a one-name diagram list. The order of
 * the steps decides their contents: the base list is copied into some fields before
 * DependsRelationship is appended, and is then handed on uncopied to ForbiddenBaseStereoTypes. The
 * setting and node lists are merged into the extension and AI assistant lists, and the AI
 * assistant target list is built from the AI assistant list, so those assignments must keep their
 * order. The remaining lists are written out literally and do not follow changes to the seeds.
 */
using System.Collections.Generic;
using System.Linq;

// ReSharper disable StringLiteralTypo
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

/// <summary>
/// Static class. Every list lives in a static readonly field, so one copy serves the whole process,
/// and readonly fixes only the field reference, not the contents of the list behind it.
/// </summary>
public static class StereoTypeFilters
{
    /// <summary>
    /// Seven names: Artifact, ArtifactRelationship, DomainElement, DomainDependency, Member and
    /// Type, then AbstractDiagram. It does not contain DependsRelationship.
    /// </summary>
    public static readonly IList<string> AbstractElementStereoTypes;
    /// <summary>
    /// Seven names: the six base names followed by DependsRelationship. It is the only field built
    /// from the seed that holds DependsRelationship, and the only one that is the seed object
    /// itself rather than a copy.
    /// </summary>
    public static readonly IList<string> ForbiddenBaseStereoTypes;
    /// <summary>
    /// Same seven names, in the same order, as AbstractElementStereoTypes, but held in a separate
    /// list object, so changing one leaves the other as it was.
    /// </summary>
    public static readonly IList<string> FormForbiddenBaseStereoTypes;
    /// <summary>
    /// The six base names without DependsRelationship; this is the list that
    /// IsFunctionalScopeForbiddenBaseStereoType searches.
    /// </summary>
    public static readonly IList<string> FunctionalScopesForbiddenBaseStereoTypes;
    /// <summary>
    /// 42 setting stereotype names written out literally. Three of them (FileProductSetting,
    /// RecentlyImportedXmiFileSetting and RecentlyUsedPathSetting) end in Setting rather than
    /// Settings, so a suffix test would not reproduce this list; the list itself is the only source
    /// of these names.
    /// </summary>
    public static readonly IList<string> SettingStereoTypeNames;
    /// <summary>
    /// Eight diagram node, edge, lane, region and edge-part names. Both the extension list and the
    /// AI assistant list are built from them.
    /// </summary>
    public static readonly IList<string> NodeStereoTypeNames;
    /// <summary>
    /// Holds the same six names as the base seed, in a different order, but as a list typed out on
    /// its own.
    /// </summary>
    public static readonly IList<string> NotAllowedStereoTypesForArtifact;
    /// <summary>
    /// 49 literal names. It differs from the artifact relationship hierarchy list only in also
    /// holding AbstractDiagram.
    /// </summary>
    public static readonly IList<string> NotAvailableHierarchyStereoTypesForArtifact;
    /// <summary>
    /// The setting names, the node names and a further literal list, merged without duplicates.
    /// Every name in it is also in NotAvailableHierarchyStereoTypesForAiAssistant.
    /// </summary>
    public static readonly IList<string> NotAvailableHierarchyStereoTypesForExtension;
    /// <summary>
    /// A superset of the extension hierarchy list. Besides those names it holds many more element,
    /// relationship, chart, board and reference names, including Member, DependsRelationship and
    /// DomainDependency, but not Artifact, ArtifactRelationship, DomainElement or Type.
    /// </summary>
    public static readonly IList<string> NotAvailableHierarchyStereoTypesForAiAssistant;
    /// <summary>
    /// The AI assistant list with ArtifactRelationship added as its last entry, and nothing else
    /// changed.
    /// </summary>
    public static readonly IList<string> NotAvailableHierarchyStereoTypesForAiAssistantTarget;
    /// <summary>
    /// Seven literal names: AbstractDiagram plus the six base names. This is the same set as
    /// AbstractElementStereoTypes, in another order and as an independent list.
    /// </summary>
    public static readonly IList<string> NotAllowedStereoTypesForArtifactRelationship;
    /// <summary>
    /// 48 literal names: the artifact hierarchy list without AbstractDiagram.
    /// </summary>
    public static readonly IList<string> NotAvailableHierarchyStereoTypesForArtifactRelationship;
    /// <summary>
    /// The six base names plus ModelActivityElement, without DependsRelationship.
    /// </summary>
    public static readonly IList<string> NotAllowedStereoTypesForExtension;
    
    /// <summary>
    /// Runs once, on one thread, before the first use of any member, so every field is assigned
    /// before a reader or IsFunctionalScopeForbiddenBaseStereoType sees it. Statements run top to
    /// bottom, and several of them read fields or locals set by earlier statements. A field read
    /// before it has been assigned here is still null, and Union on it would throw an
    /// ArgumentNullException. That exception would then surface as a TypeInitializationException on
    /// every later use of the class.
    /// </summary>
    static StereoTypeFilters()
    {
        // Mutable seed shared by the derivations below. The next four assignments copy it while it
        // still holds these six names; after that it gains DependsRelationship and becomes
        // ForbiddenBaseStereoTypes itself.
        List<string> lNotAllowedBaseStereoTypes = new List<string>
                                                  {
                                                      "Artifact", "ArtifactRelationship", "DomainElement",
                                                      "DomainDependency", "Member", "Type"
                                                  };

        // Kept as a one-element list so it can be joined with Union. It contributes
        // AbstractDiagram only to the abstract-element list and the form list.
        List<string> lDiagramStereoTypeName = new List<string> { "AbstractDiagram" };

        // Union yields the seed names in their order, then AbstractDiagram, and skips any name it
        // has already seen. ToList materializes the result at once, so the later Add calls on the
        // seed do not reach it. Traced: Artifact, ArtifactRelationship, DomainElement,
        // DomainDependency, Member, Type, AbstractDiagram.
        AbstractElementStereoTypes =
            lNotAllowedBaseStereoTypes.Union(lDiagramStereoTypeName).ToList();

        // The same expression is evaluated again rather than reusing the list above, so the two
        // fields hold equal contents in distinct List objects.
        FormForbiddenBaseStereoTypes =
            lNotAllowedBaseStereoTypes.Union(lDiagramStereoTypeName).ToList();

        // ToList makes an independent copy of the six names at this point. Had this field
        // referenced the seed directly, the later Add of DependsRelationship would have made
        // IsFunctionalScopeForbiddenBaseStereoType return true for that name.
        FunctionalScopesForbiddenBaseStereoTypes = lNotAllowedBaseStereoTypes.ToList();

        // Another independent copy, so that the ModelActivityElement added next stays out of the
        // seed and therefore out of ForbiddenBaseStereoTypes.
        NotAllowedStereoTypesForExtension = lNotAllowedBaseStereoTypes.ToList();

        // Appends to the copy only. That list now has seven names, ending in ModelActivityElement.
        NotAllowedStereoTypesForExtension.Add("ModelActivityElement");

        // This Add must stay after the copies above. Moved earlier, it would also put
        // DependsRelationship into AbstractElementStereoTypes, FormForbiddenBaseStereoTypes,
        // FunctionalScopesForbiddenBaseStereoTypes and NotAllowedStereoTypesForExtension.
        lNotAllowedBaseStereoTypes.Add("DependsRelationship");

        // Assigns the seed object itself, without copying. Any later change to the local would
        // therefore show through this field, and no statement after this one touches the seed.
        ForbiddenBaseStereoTypes = lNotAllowedBaseStereoTypes;

        // Must be assigned before the extension and AI assistant lists, which read it through
        // Union. Its 42 entries are all distinct, so Union keeps every one of them.
        SettingStereoTypeNames = new List<string>
                                 {
                                     "ActivityBacklogItemSettings",
                                     "ActivityBacklogSettings",
                                     "ApplicationSettings",
                                     "CognitiveServicesSettings",
                                     "CompareDirectorySettings",
                                     "CustomizedViewTypeSettings",
                                     "DeriveRequirementFromProjectSettings",
                                     "DirectoryProductCheckInSettings",
                                     "DirectoryProductDownloadSettings",
                                     "ElementKanbanBoardInstanceSettings",
                                     "FileProductDownloadSettings",
                                     "FileProductSetting",
                                     "FormDesignerSettings",
                                     "FormSettings",
                                     "GanttViewSettings",
                                     "HierarchicalQuerySettings",
                                     "KanbanBoardInstanceSettings",
                                     "NavigationBarSettings",
                                     "OrganizationRoadMapChartInstanceSettings",
                                     "OrganizationSettings",
                                     "ProfileSettings",
                                     "ProjectIcsFileSettings",
                                     "ProjectResourceWorkloadChartInstanceSettings",
                                     "ProjectRoadMapChartInstanceSettings",
                                     "ProjectSettings",
                                     "QueryInstanceSettings",
                                     "RecentlyImportedXmiFileSetting",
                                     "RecentlyUsedPathSetting",
                                     "ReqIfImportSettings",
                                     "ReqIfExportSettings",
                                     "ScaledCostViewSettings",
                                     "SelectElementSettings",
                                     "SelectTargetAndStereoTypeSettings",
                                     "SelectTargetSettings",
                                     "SystemBrowserSettings",
                                     "TestSetExecutionSettings",
                                     "TimeRecordingInstanceSettings",
                                     "TouchNavigationPaneSettings",
                                     "UploadFileProductsSettings",
                                     "UserStoryBoardInstanceSettings",
                                     "ViewSettings",
                                     "SystemNotificationSettings"
                                 };

        // Also read by the two Union chains further down, so it must be assigned before them. The
        // same eight names are typed out again in both hierarchy lists for artifacts and artifact
        // relationships, and inside the AI assistant literal. Those copies are not linked to this
        // list: a name added here appears in the extension and AI assistant lists but not in the
        // artifact lists.
        NodeStereoTypeNames = new List<string>
                              {
                                  "AbstractDiagramNode",
                                  "AbstractDiagramEdge",
                                  "IAbstractDiagramLane",
                                  "IAbstractDiagramLaneNodeReference",
                                  "IAbstractDiagramRegion",
                                  "IAbstractDiagramRegionNodeReference",
                                  "IAbstractSharedEdgePart",
                                  "IAbstractUniqueEdgePart"
                              };

        // Written out instead of copying the seed, so these six names stay fixed even if the seed
        // changes. As built, it holds the same set as FunctionalScopesForbiddenBaseStereoTypes.
        NotAllowedStereoTypesForArtifact = new List<string>
                                           {
                                               "DomainElement", "DomainDependency", "Artifact",
                                               "ArtifactRelationship", "Member", "Type"
                                           };

        // A literal list with no derivation. It holds the eight node names, DependsRelationship,
        // DomainDependency and AbstractDiagram, together with glossary, view group, query,
        // customized view type, resource, profile relationship, organization and project names. It
        // is independent of NodeStereoTypeNames and of SettingStereoTypeNames and holds no setting
        // names.
        NotAvailableHierarchyStereoTypesForArtifact = new List<string>
                                                      {
                                                          "DependsRelationship", "DomainDependency", "AbstractDiagram",
                                                          "AbstractDiagramEdge", "AbstractDiagramNode",
                                                          "IAbstractDiagramLane",
                                                          "IAbstractDiagramLaneNodeReference", "IAbstractDiagramRegion",
                                                          "IAbstractDiagramRegionNodeReference", "IAbstractSharedEdgePart",
                                                          "IAbstractUniqueEdgePart","Glossary","GlossaryEntry","GlobalDomainDependency","GlobalDomainElement",
                                                          "ViewGroup", "ViewGroupCommandItem","ViewGroupReferenceItem","ViewGroupPatternItem","ActivityResource","ActivityResourceWorkingTime","ApplicationProfile","CustomizedViewType","CustomizedViewTypeComposition",
                                                          "CustomizedViewTypeExtension", "DatabaseUser", "DevelopmentTemplate", "Form", "ModelActivityGroupElementReference","Patch", "ProjectGroupProfileRshp", "ProjectUserProfileRshp", "QueryInstance", "QueryJoin", "QueryProperty", "QueryType",
                                                          "Release", "ResourcePoolUser", "ResourceRequest", "UserProfileRshp", "SoftwareProduct", "Update", "ProductionSnapshot", "ResourcePool","Organization","Project","ProjectGroup","Parameter","PseudoState"
                                                      };

        // A literal list, not built from the seed or from AbstractElementStereoTypes, so adding a
        // base name to the seed leaves this list unchanged.
        NotAllowedStereoTypesForArtifactRelationship = new List<string>
                                                       {
                                                           "AbstractDiagram",
                                                           "Artifact", "ArtifactRelationship", "DomainDependency",
                                                           "DomainElement", "Member", "Type"
                                                       };

        // Holds every name of the artifact hierarchy list above except AbstractDiagram, which
        // appears in NotAllowedStereoTypesForArtifactRelationship. A name that belongs in both
        // hierarchy lists must be typed into each one.
        NotAvailableHierarchyStereoTypesForArtifactRelationship = new List<string>
                                                                  {
                                                                      "DependsRelationship", "DomainDependency",
                                                                      "AbstractDiagramEdge", "AbstractDiagramNode",
                                                                      "IAbstractDiagramLane",
                                                                      "IAbstractDiagramLaneNodeReference",
                                                                      "IAbstractDiagramRegion",
                                                                      "IAbstractDiagramRegionNodeReference",
                                                                      "IAbstractSharedEdgePart",
                                                                      "IAbstractUniqueEdgePart",
                                                                      "Glossary", "GlossaryEntry",
                                                                      "GlobalDomainDependency", "GlobalDomainElement",
                                                                      "ViewGroup", "ViewGroupCommandItem", "ViewGroupReferenceItem", "ViewGroupPatternItem", "ActivityResource",
                                                                      "ActivityResourceWorkingTime", "ApplicationProfile",
                                                                      "CustomizedViewType", "CustomizedViewTypeComposition",
                                                                      "CustomizedViewTypeExtension", "DatabaseUser",
                                                                      "DevelopmentTemplate", "Form",
                                                                      "ModelActivityGroupElementReference", "Patch",
                                                                      "ProjectGroupProfileRshp", "ProjectUserProfileRshp",
                                                                      "QueryInstance", "QueryJoin", "QueryProperty", "QueryType",
                                                                      "Release", "ResourcePoolUser", "ResourceRequest",
                                                                      "UserProfileRshp", "SoftwareProduct", "Update",
                                                                      "ProductionSnapshot", "ResourcePool", "Organization", "Project", "ProjectGroup", "Parameter", "PseudoState"
                                                                  };

        // Union keeps the order in which names are first seen and drops repeats. The 42 setting
        // names come first, then the 8 node names, then each literal name not seen before, and
        // ToList fixes the result. Because SettingStereoTypeNames and NodeStereoTypeNames are read
        // here, moving their assignments after this statement would make Union throw on a null
        // source. The trailing comma after the last literal entry is allowed in a collection
        // initializer and adds no element.
        NotAvailableHierarchyStereoTypesForExtension = SettingStereoTypeNames.Union(NodeStereoTypeNames)
                                                      .Union(new List<string>
                                                             {
                                                                 "BlockValueTypeProperty",
                                                                 "CumulativeFlowDiagramDataPoint",
                                                                 "DashBoardChart",
                                                                 "DashBoardKPI",
                                                                 "FlowPortPart",
                                                                 "GeneralisationSet",
                                                                 "GoalDescriptiveLink",
                                                                 "Guideline",
                                                                 "GuidelineChapter",
                                                                 "GuidelineLink",
                                                                 "InitialValueProperty",
                                                                 "OrganizationPerformanceChartInstance",
                                                                 "OrganizationResourceChartInstance",
                                                                 "OrganizationRoadMapChartInstance",
                                                                 "ProjectRoadMapChartInstance",
                                                                 "QuantityKindProperty",
                                                                 "ReferencePropertyReference",
                                                                 "ReferenceProperty",
                                                                 "RelationGroup",
                                                                 "ReqDescriptiveUrl",
                                                                 "ReqIfExchange",
                                                                 "ReqIfExchangeReference",
                                                                 "ReqIfMapping",
                                                                 "RestApiConfiguration",
                                                                 "SignalProperty",
                                                                 "SpecHierarchy",
                                                                 "SourceSpecificationReference",
                                                                 "StandardPortPart",
                                                                 "TargetSpecificationReference",
                                                                 "UnitProperty",
                                                                 "ValueProperty",
                                                                 "AbstractModelActivityGroup",
                                                                 "ClassProperty",
                                                                 "Mailbox",
                                                                 "UninterpretedTextField",
                                                                 "TransitionType",
                                                                 "TypeDefinition",
                                                                 "TypeParameter",
                                                                 "SystemTemplate",
                                                                 "AbstractDiagram",
                                                                 "Glossary",
                                                                 "GlobalDomainDependency",
                                                                 "GlobalDomainElement",
                                                                 "ViewGroup",
                                                                 "ViewGroupCommandItem",
                                                                 "ViewGroupReferenceItem",
                                                                 "ActivityResource",
                                                                 "ActivityResourceWorkingTime",
                                                                 "ApplicationProfile",
                                                                 "CustomizedViewTypeComposition",
                                                                 "CustomizedViewTypeExtension",
                                                                 "DevelopmentTemplate",
                                                                 "ModelActivityGroupElementReference",
                                                                 "Patch",
                                                                 "QueryJoin",
                                                                 "QueryProperty",
                                                                 "QueryPatternItem",
                                                                 "Release",
                                                                 "SoftwareProduct",
                                                                 "Stage",
                                                                 "Update",
                                                                 "ProductionSnapshot",
                                                                 "ViewGroupPatternItem",
                                                                 "PowerPointBookmarkMapping",
                                                                 "PowerPointBookmarkMappingContextNavigationPath",
                                                                 "PowerPointConfiguration",
                                                                 "PowerPointFileReference",
                                                                 "ViewGroupSeparatorItem",
                                                             })
                                                      .ToList();

        // Built the same way as the extension list. Its literal begins with exactly the same
        // names, in the same order, as the extension literal and then adds many more, which is why
        // the extension list is a subset of this one. The added part also repeats the eight node
        // names; Union drops those repeats, so Count is smaller than the number of names typed,
        // while Contains lookups are unaffected.
        NotAvailableHierarchyStereoTypesForAiAssistant = SettingStereoTypeNames.Union(NodeStereoTypeNames)
                                                        .Union(new List<string>
                                                               {
                                                                   "BlockValueTypeProperty",
                                                                   "CumulativeFlowDiagramDataPoint",
                                                                   "DashBoardChart",
                                                                   "DashBoardKPI",
                                                                   "FlowPortPart",
                                                                   "GeneralisationSet",
                                                                   "GoalDescriptiveLink",
                                                                   "Guideline",
                                                                   "GuidelineChapter",
                                                                   "GuidelineLink",
                                                                   "InitialValueProperty",
                                                                   "OrganizationPerformanceChartInstance",
                                                                   "OrganizationResourceChartInstance",
                                                                   "OrganizationRoadMapChartInstance",
                                                                   "ProjectRoadMapChartInstance",
                                                                   "QuantityKindProperty",
                                                                   "ReferencePropertyReference",
                                                                   "ReferenceProperty",
                                                                   "RelationGroup",
                                                                   "ReqDescriptiveUrl",
                                                                   "ReqIfExchange",
                                                                   "ReqIfExchangeReference",
                                                                   "ReqIfMapping",
                                                                   "RestApiConfiguration",
                                                                   "SignalProperty",
                                                                   "SpecHierarchy",
                                                                   "SourceSpecificationReference",
                                                                   "StandardPortPart",
                                                                   "TargetSpecificationReference",
                                                                   "UnitProperty",
                                                                   "ValueProperty",
                                                                   "AbstractModelActivityGroup",
                                                                   "ClassProperty",
                                                                   "Mailbox",
                                                                   "UninterpretedTextField",
                                                                   "TransitionType",
                                                                   "TypeDefinition",
                                                                   "TypeParameter",
                                                                   "SystemTemplate",
                                                                   "AbstractDiagram",
                                                                   "Glossary",
                                                                   "GlobalDomainDependency",
                                                                   "GlobalDomainElement",
                                                                   "ViewGroup",
                                                                   "ViewGroupCommandItem",
                                                                   "ViewGroupReferenceItem",
                                                                   "ActivityResource",
                                                                   "ActivityResourceWorkingTime",
                                                                   "ApplicationProfile",
                                                                   "CustomizedViewTypeComposition",
                                                                   "CustomizedViewTypeExtension",
                                                                   "DevelopmentTemplate",
                                                                   "ModelActivityGroupElementReference",
                                                                   "Patch",
                                                                   "QueryJoin",
                                                                   "QueryProperty",
                                                                   "QueryPatternItem",
                                                                   "Release",
                                                                   "SoftwareProduct",
                                                                   "Stage",
                                                                   "Update",
                                                                   "ProductionSnapshot",
                                                                   "ViewGroupPatternItem",
                                                                   "PowerPointBookmarkMapping",
                                                                   "PowerPointBookmarkMappingContextNavigationPath",
                                                                   "PowerPointConfiguration",
                                                                   "PowerPointFileReference",
                                                                   "ViewGroupSeparatorItem",
                                                                   "ConfigurableAiAssistant",
                                                                   "CostCenter",
                                                                   "DirectoryProductReference",
                                                                   "EarnedValueTreeMapChartInstance",
                                                                   "Extension",
                                                                   "ExtensionSchema",
                                                                   "FileProductReference",
                                                                   "FlowPort",
                                                                   "FlowProperty",
                                                                   "FlowSpecification",
                                                                   "GeneratedExcelFileConfiguration",
                                                                   "GitConfiguration",
                                                                   "MultiReview",
                                                                   "MultiReviewAttachmentRship",
                                                                   "MultiReviewComment",
                                                                   "ProcessStateMachineDiagram",
                                                                   "QueryCommandItem",
                                                                   "Specification",
                                                                   "StandardPort",
                                                                   "TestCaseScenario",
                                                                   "TestCaseScenarioStep",
                                                                   "ViewGroupLinkItem",
                                                                   "ClassExtensionPoint",
                                                                   "DirectoryProduct",
                                                                   "Document",
                                                                   "DocumentTemplate",
                                                                   "FileProduct",
                                                                   "UseCaseFlow",
                                                                   "UseCaseFlowStep",
                                                                   "Mail",
                                                                   "ModelActivityFlow",
                                                                   "Member",
                                                                   "Variation",
                                                                   "StateElement",
                                                                   "ModelActivityElement",
                                                                   "Delegate",
                                                                   "Review",
                                                                   "AbstractDiagramEdge",
                                                                   "AbstractDiagramNode",
                                                                   "IAbstractDiagramLane",
                                                                   "IAbstractDiagramLaneNodeReference",
                                                                   "IAbstractDiagramRegion",
                                                                   "IAbstractDiagramRegionNodeReference",
                                                                   "IAbstractSharedEdgePart",
                                                                   "IAbstractUniqueEdgePart",
                                                                   "CustomizedViewType",
                                                                   "DatabaseUser",
                                                                   "Form",
                                                                   "ProjectUser",
                                                                   "ProjectGroupProfileRshp",
                                                                   "ProjectUserProfileRshp",
                                                                   "QueryInstance",
                                                                   "QueryType",
                                                                   "ResourcePoolUser",
                                                                   "ResourceRequest",
                                                                   "User",
                                                                   "UserProfileRshp",
                                                                   "ResourcePool",
                                                                   "Pattern",
                                                                   "Organization",
                                                                   "Project",
                                                                   "ProjectGroup",
                                                                   "Parameter",
                                                                   "PseudoState",
                                                                   "ActivityRealizePackageRship",
                                                                   "ActivityRealizeUseCaseRship",
                                                                   "ComponenntReference",
                                                                   "CustomizedViewTypeContext",
                                                                   "DevTemplateComposition",
                                                                   "DevTemplateReference",
                                                                   "DocumentComposition",
                                                                   "DocumentReference",
                                                                   "DocumentTemplateComposition",
                                                                   "DocumentTemplateReference",
                                                                   "ElementReviewComment",
                                                                   "FormReference",
                                                                   "MailAttachmentRship",
                                                                   "ModelActivityPartitionElement",
                                                                   "PatternComposition",
                                                                   "ProjectReference",
                                                                   "QueryInstanceReference",
                                                                   "ReviewAttachmentRship",
                                                                   "SystemTemplateUpdate",
                                                                   "UseCaseAttachRship",
                                                                   "UseCaseFlowRshp",
                                                                   "VariationAsset",
                                                                   "VariationConfiguration",
                                                                   "WorkingFolder",
                                                                   "ActDiagramRefinesTestCaseRshp",
                                                                   "ActDiagramRefinesUseCaseRshp",
                                                                   "ActivityActionDerivedBlockRshp",
                                                                   "ActivityDiagramReference",
                                                                   "ActivityRealizeReqRship",
                                                                   "AssociatedProjectUser",
                                                                   "BlockDiagramReference",
                                                                   "ClassDiagramReference",
                                                                   "FeatureContainsRelationship",
                                                                   "FeatureDiagramReference",
                                                                   "GoalDiagramReference",
                                                                   "GuidelineReferenceItem",
                                                                   "InternalBlockDiagramReference",
                                                                   "MailDerivedReqRshp",
                                                                   "PackageDiagramReference",
                                                                   "PortBlockOperationRship",
                                                                   "PortFlowPropertyRship",
                                                                   "ProcessStateMachineDiagramReference",
                                                                   "RequirementAttachRship",
                                                                   "RequirementReference",
                                                                   "RequirementsDiagramReference",
                                                                   "SpecificationAttachRship",
                                                                   "SpecRelationReference",
                                                                   "SystemContextDiagramReference",
                                                                   "TestCaseAssociatedProjectUser",
                                                                   "TestCaseAttachRship",
                                                                   "UseCaseDiagramReference",
                                                                   "UseCaseExtensionPointRelationship",
                                                                   "UseCaseReference",
                                                                   "UseCaseSliceStroyRshp",
                                                                   "Enumeration",
                                                                   "ControlFlow",
                                                                   "BurnupChartInstance",
                                                                   "CumulativeFlowDiagram",
                                                                   "DashBoard",
                                                                   "EarnedValueAnalysis",
                                                                   "EarnedValueChartInstance",
                                                                   "ElementKanbanBoard",
                                                                   "KanbanBoard",
                                                                   "ProjectResourceWorkloadChartInstance",
                                                                   "TestCaseStep",
                                                                   "UserStoryBoard",
                                                                   "ElementGroup",
                                                                   "FunctionalScope",
                                                                   "HierarchicalQuery",
                                                                   "SourceFile",
                                                                   "StateMachine",
                                                                   "VariationPoint",
                                                                   "ReviewComment",
                                                                   "DashBoardView",
                                                                   "ValueStream",
                                                                   "DependsRelationship",
                                                                   "DomainDependency",
                                                                   "CommunicatesRelationship",
                                                                   "Aggregation",
                                                                   "Association",
                                                                   "ActorGeneralization",
                                                                   "CustomElement",
                                                                   "ExtendsRelationship",
                                                                   "Generalization",
                                                                   "UsesRelationship",
                                                                   "UseCaseGeneralization",
                                                                   "PortPart",
                                                                   "UseCaseStory",
                                                                   "GlossaryEntry",
                                                               })
                                                        .ToList();

        // Reads the AI assistant list, so it must follow that assignment. ArtifactRelationship is
        // not yet in that list, so Union appends it as the only extra entry, in last place. A name
        // that was already present would be dropped rather than doubled.
        NotAvailableHierarchyStereoTypesForAiAssistantTarget = NotAvailableHierarchyStereoTypesForAiAssistant
                                                              .Union(new List<string> { "ArtifactRelationship" })
                                                              .ToList();
    }

    /// <summary>
    /// Searches the six-name copy taken before DependsRelationship was added, using
    /// List&lt;string&gt;.Contains. That comparison is ordinal and case-sensitive and returns false
    /// for null. Examples: Type gives true, while type gives false. DependsRelationship and
    /// AbstractDiagram also give false, even though ForbiddenBaseStereoTypes holds the first and
    /// FormForbiddenBaseStereoTypes the second.
    /// </summary>
    public static bool IsFunctionalScopeForbiddenBaseStereoType(string stereoTypeName) =>
        FunctionalScopesForbiddenBaseStereoTypes.Contains(stereoTypeName);
}
