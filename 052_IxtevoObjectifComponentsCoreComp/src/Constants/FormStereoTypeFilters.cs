/*
 * Collects the name sets that decide which relationship and organization stereotypes are supported
 * or forbidden, and resolves relationship type names to Type objects at run time. Full names in
 * SupportedRelationshipTypeFullNames become types lazily through SupportedRelationshipTypes and
 * GetElementType, which searches the calling assembly and then every assembly already loaded.
 * IsSupportedRelationshipStereoTypeHierarchy reduces a pipe-separated hierarchy to its last
 * segment and tests it against SupportedRelationshipStereoTypeHierarchies. ForbiddenStereoTypes is
 * built once at type initialization by merging the setting stereotype names from StereoTypeFilters
 * with a fixed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    /// <summary>
    /// All members are shared process-wide, and the collections are created in textual order during
    /// type initialization.
    /// </summary>
    public static class FormStereoTypeFilters
    {
        /// <summary>
        /// Thirteen relationship kinds, each given as an entity full name followed by its revision
        /// full name, 26 strings in all; each string must equal the type's full name exactly or
        /// GetElementType will not find it.
        /// </summary>
        public static readonly IEnumerable<string> SupportedRelationshipTypeFullNames = new List<string>
        {
            "Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ArtifactRelationshipRevision",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.ClassExtendsRelationship",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ClassExtendsRelationshipRevision",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IAssociation",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAssociationRevision",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IActorGeneralization",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IActorGeneralizationRevision",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IAggregation",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAggregationRevision",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.ICommunicatesRelationship",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ICommunicatesRelationshipRevision",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.ControlFlow",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ControlFlowRevision",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IExtendsRelationship",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IExtendsRelationshipRevision",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IGeneralisationRevision",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCaseGeneralization",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUseCaseGeneralizationRevision",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IUsesRelationship",
            "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUsesRelationshipRevision"
        };

        /// <summary>
        /// Holds the last segment of a stereotype hierarchy; the HashSet uses the default
        /// case-sensitive string comparer, so "association" does not match "Association".
        /// </summary>
        public static readonly HashSet<string> SupportedRelationshipStereoTypeHierarchies = new HashSet<string>
        {
            "ArtifactRelationship",
            "ActorGeneralization",
            "Association",
            "Aggregation",
            "ClassExtendsRelationship",
            "CommunicatesRelationship",
            "ControlFlow",
            "DependsRelationship",
            "DomainDependency",
            "ExtendsRelationship",
            "Generalisation",
            "UseCaseGeneralization",
            "UsesRelationship"
        };

        /// <summary>
        /// Holds a single full type name; as a HashSet, membership checks use exact, case-sensitive
        /// matching.
        /// </summary>
        public static readonly HashSet<string> RelationshipsSupportingMultipleConnectionsToTarget = new HashSet<string>
        {
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"
        };

        /// <summary>
        /// Short stereotype names, not full type names; the List stays mutable through the IList
        /// field.
        /// </summary>
        public static readonly IList<string> SupportedOrganizationStereoTypeHierarchies = new List<string>
        {
            "Artifact",
            "ArtifactRelationship",
            "Package"
        };

        /// <summary>
        /// Six short stereotype names; like the list above, its contents can be changed at run time
        /// by any caller.
        /// </summary>
        public static readonly IList<string> UnsupportedOrganizationStereoTypeHierarchies = new List<string>
        {
            "TestSetExecution",
            "AssociatedTestProjectUser",
            "BugTestRship",
            "BugTestStepRship",
            "Test",
            "TestStep"
        };

        /// <summary>
        /// Built once when the class is initialized: Union keeps the setting names first in their
        /// own order, appends each listed name not already present and drops duplicates, then
        /// ToList fixes the result. Reading any field of this class therefore also initializes
        /// StereoTypeFilters.
        /// </summary>
        public static readonly IList<string> ForbiddenStereoTypes = StereoTypeFilters.SettingStereoTypeNames
            .Union(new List<string>
            {
                "BlockValueTypeProperty",
                "ConfigurableAiAssistant",
                "CostCenter",
                "CumulativeFlowDiagramDataPoint",
                "DashBoardChart",
                "DashBoardKPI",
                "DirectoryProductReference",
                "EarnedValueTreeMapChartInstance",
                "Extension",
                "ExtensionSchema",
                "FileProductReference",
                "FlowPort",
                "FlowPortPart",
                "FlowProperty",
                "FlowSpecification",
                "GeneralisationSet",
                "GeneratedExcelFileConfiguration",
                "GitConfiguration",
                "GoalDescriptiveLink",
                "Guideline",
                "GuidelineChapter",
                "GuidelineLink",
                "InitialValueProperty",
                "MultiReview",
                "MultiReviewAttachmentRship",
                "MultiReviewComment",
                "OrganizationPerformanceChartInstance",
                "OrganizationResourceChartInstance",
                "OrganizationRoadMapChartInstance",
                "ProcessStateMachineDiagram",
                "ProjectRoadMapChartInstance",
                "QuantityKindProperty",
                "QueryCommandItem",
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
                "Specification",
                "SourceSpecificationReference",
                "StandardPort",
                "StandardPortPart",
                "TargetSpecificationReference",
                "TestCaseScenario",
                "TestCaseScenarioStep",
                "UnitProperty",
                "ValueProperty",
                "ViewGroupLinkItem",
                "AbstractModelActivityGroup",
                "ClassExtensionPoint",
                "ClassProperty",
                "DirectoryProduct",
                "Document",
                "DocumentTemplate",
                "FileProduct",
                "UseCaseFlow",
                "UseCaseFlowStep",
                "Mail",
                "Mailbox",
                "ModelActivityFlow",
                "Member",
                "UninterpretedTextField",
                "Variation",
                "StateElement",
                "ModelActivityElement",
                "TransitionType",
                "Delegate",
                "TypeDefinition",
                "TypeParameter",
                "SystemTemplate",
                "Review",
                "AbstractDiagramEdge",
                "AbstractDiagramNode",
                "IAbstractDiagramLane",
                "IAbstractDiagramLaneNodeReference",
                "IAbstractDiagramRegion",
                "IAbstractDiagramRegionNodeReference",
                "IAbstractSharedEdgePart",
                "IAbstractUniqueEdgePart",
                "Glossary",
                "GlossaryEntry",
                "GlobalDomainDependency",
                "GlobalDomainElement",
                "ViewGroup",
                "ViewGroupCommandItem",
                "ViewGroupReferenceItem",
                "ViewGroupPatternItem",
                "ActivityResource",
                "ActivityResourceWorkingTime",
                "ApplicationProfile",
                "CustomizedViewType",
                "CustomizedViewTypeComposition",
                "CustomizedViewTypeExtension",
                "DatabaseUser",
                "DevelopmentTemplate",
                "Form",
                "ModelActivityGroupElementReference",
                "Patch",
                "ProjectUser",
                "ProjectGroupProfileRshp",
                "ProjectUserProfileRshp",
                "QueryInstance",
                "QueryJoin",
                "QueryProperty",
                "QueryType",
                "Release",
                "ResourcePoolUser",
                "ResourceRequest",
                "User",
                "UserProfileRshp",
                "SoftwareProduct",
                "Update",
                "ProductionSnapshot",
                "ResourcePool",
                "Pattern",
                "Organization",
                "Project",
                "ProjectGroup",
                "Parameter",
                "PseudoState",
                "Stage",
                "QueryPatternItem",
                "ActivityRealizePackageRship",
                "ActivityRealizeUseCaseRship",
                "ComponentReference",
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
                "PowerPointBookmarkMapping",
                "PowerPointBookmarkMappingContextNavigationPath",
                "PowerPointConfiguration",
                "PowerPointFileReference",
                "ReviewComment",
                "ViewGroupSeparatorItem",
                "DashBoardView",
                "ValueStream",
            })
            .ToList();

        /// <summary>
        /// A lazy iterator: nothing is resolved until enumeration, and each new enumeration repeats
        /// the lookups, skipping any name whose type is not loaded at that moment.
        /// </summary>
        public static IEnumerable<Type> SupportedRelationshipTypes
        {
            get
            {
                foreach (var fullName in SupportedRelationshipTypeFullNames)
                {
                    // Each name costs one Type.GetType call and, on a miss, a scan of every loaded
                    // assembly.
                    var type = GetElementType(fullName);
                    // Unresolved names are dropped silently, so a misspelt entry shows up only as
                    // a type missing from the results.
                    if (type != null)
                    {
                        // Yields in list order, so an entity type is followed by its revision type
                        // when both resolve.
                        yield return type;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the last pipe-separated segment is one of the supported names;
        /// for example "Artifact|ArtifactRelationship" gives true and
        /// "ArtifactRelationship|Artifact" gives false.
        /// </summary>
        public static bool IsSupportedRelationshipStereoTypeHierarchy(string stereoTypeHierarchy)
        {
            // Null, empty and all-blank input count as unsupported rather than throwing.
            if (string.IsNullOrWhiteSpace(stereoTypeHierarchy))
            {
                return false;
            }
            // RemoveEmptyEntries drops empty segments, so a trailing pipe is ignored:
            // "Package|Association|" still ends in "Association". Segments holding only spaces are
            // kept and are not trimmed.
            string[] hierarchy = stereoTypeHierarchy.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            // Reached when the input is only pipes, such as "|||", which passes the blank check
            // but splits into no segments.
            if (hierarchy.Length == 0)
            {
                return false;
            }
            // The segment is compared untrimmed, so " Association" with a leading space is not
            // found.
            string stereoTypeName = hierarchy.Last();

            return SupportedRelationshipStereoTypeHierarchies.Contains(stereoTypeName);
        }

        /// <summary>
        /// Returns null for blank names and for names that no searched assembly defines.
        /// </summary>
        private static Type GetElementType(string fullName)
        {
            if (string.IsNullOrWhiteSpace(fullName))
            {
                return null;
            }

            // Without an assembly qualifier, Type.GetType looks only in the calling assembly and
            // the core library, so types from other assemblies need the scan below.
            Type type = Type.GetType(fullName);
            if (type != null)
            {
                // A hit here avoids scanning every loaded assembly.
                return type;
            }

            // Only assemblies already loaded into the current AppDomain are searched, and the
            // first one defining the name wins.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Assembly.GetType returns null rather than throwing when the assembly lacks the
                // name, so the loop moves on.
                type = assembly.GetType(fullName);
                if (type != null)
                {
                    return type;
                }
            }

            // A null here makes SupportedRelationshipTypes leave the name out.
            return null;
        }
    }
}
