/*
 * Prunes a project's stereotype list for project search and returns what is left sorted by name.
 * Three fixed filter lists, built once in the static constructor, drive the steps in a fixed
 * order: first whole subtrees whose root matches a listed type string or name are removed, then
 * single entries are removed by name, and last the setting-named subtrees below the domain element
 * stereotype are removed along with that stereotype. A subtree is every entry whose hierarchical
 * super-stereotype id starts with the root's id. The caller's list is changed in place, and the
 * sorted result is a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.ProjectSearch
{
    internal static class ProjectSearchStereoTypeFilterService
    {
        /// <summary>
        /// Runs once before the class is first used, so the three filter lists are ready before
        /// GetFilteredStereoTypes reads them.
        /// </summary>
        static ProjectSearchStereoTypeFilterService()
        {
            stereoTypeHierarchyByTypeFilter = InitStereoTypeHierarchyByTypeFilter();
            stereoTypeHierarchyByNameFilter = InitStereoTypeHierarchyByNameFilter();
            singleStereoTypeByNameFilter = InitStereoTypeByNameFilter();
        }

        /// <summary>
        /// Order matters: the hierarchy filters run first, so a single-name entry inside an already
        /// removed subtree is gone and its step does nothing. The caller's list must allow Remove,
        /// since a fixed-size list such as an array throws NotSupportedException. Entries also need
        /// a non-null hierarchical id, because StartsWith is called on it.
        /// </summary>
        public static IList<StereoTypeObject> GetFilteredStereoTypes(IList<StereoTypeObject> projectStereoTypes)
        {
            RemoveStereoTypeHierarchyByType(projectStereoTypes);
            RemoveStereoTypeHierarchyByName(projectStereoTypes);
            foreach (var singleStereoTypeNameFilter in singleStereoTypeByNameFilter)
            {
                RemoveSingleStereoTypeByName(projectStereoTypes, singleStereoTypeNameFilter);
            }
            FilterDomainEntityStereoTypes(projectStereoTypes);
            // OrderBy is stable and uses the default culture-aware string comparer. ToList copies
            // the result, so later changes to it do not touch the pruned input list.
            return projectStereoTypes.OrderBy(s => s.StereoTypeName).ToList();
        }

        /// <summary>
        /// Full type names are compared by exact string equality with StereoTypeObjectiFType, and
        /// each match roots a subtree removal.
        /// </summary>
        private static IList<string> InitStereoTypeHierarchyByTypeFilter()
        {
            // The last entry is a literal name rather than a typeof expression, but it is matched
            // in the same way.
            var list = new List<string>
                {
                    typeof(IAbstractDiagramEdge).FullName,
                    typeof(IAbstractDiagramNode).FullName,
                    typeof(AbstractModelActivityGroup).FullName,
                    typeof(IAbstractDiagramLane).FullName,
                    typeof(IAbstractDiagramLaneNodeReference).FullName,
                    typeof(IAbstractDiagramRegion).FullName,
                    typeof(IAbstractDiagramRegionNodeReference).FullName,
                    typeof(IAbstractSharedEdgePart).FullName,
                    typeof(IAbstractUniqueEdgePart).FullName,
                    typeof(ProjectGroupProfileRshp).FullName,
                    typeof(IDependsRelationship).FullName,
                    typeof(IDomainDependency).FullName,
                    typeof(ModelActivityFlow).FullName,
                    typeof(ProjectGroupProfileRshp).FullName,
                    typeof(ProjectUserProfileRshp).FullName,
                    typeof(UserProfileRshp).FullName,
                    typeof(ArtifactRelationship).FullName,
                    typeof(ControlFlow).FullName,
                    typeof(IActorGeneralization).FullName,
                    typeof(IAggregation).FullName,
                    typeof(IAssociation).FullName,
                    typeof(ICommunicatesRelationship).FullName,
                    typeof(IExtendsRelationship).FullName,
                    typeof(IGeneralisation).FullName,
                    typeof(IUseCaseGeneralization).FullName,
                    typeof(IUsesRelationship).FullName,
                    typeof(ActivityResource).FullName,
                    typeof(ActivityResourceWorkingTime).FullName,
                    typeof(Profile).FullName,
                    typeof(ClassExtensionPoint).FullName,
                    typeof(CustomizedViewTypeComposition).FullName,
                    typeof(CustomizedViewTypeExtension).FullName,
                    typeof(DatabaseUser).FullName,
                    typeof(DevelopmentTemplate).FullName,
                    typeof(DocumentTemplate).FullName,
                    typeof(GlossaryEntry).FullName,
                    typeof(Mail).FullName,
                    typeof(ModelActivityGroupElementReference).FullName,
                    typeof(Organization).FullName,
                    typeof(IParameter).FullName,
                    typeof(Patch).FullName,
                    typeof(Pattern).FullName,
                    typeof(Project).FullName,
                    typeof(ProductionSnapshot).FullName,
                    typeof(Project).FullName,
                    typeof(ProjectGroup).FullName,
                    typeof(ProjectUser).FullName,
                    typeof(QueryJoin).FullName,
                    typeof(QueryProperty).FullName,
                    typeof(QueryType).FullName,
                    typeof(Release).FullName,
                    typeof(ResourcePool).FullName,
                    typeof(ResourcePoolUser).FullName,
                    typeof(ResourceRequest).FullName,
                    typeof(SoftwareProduct).FullName,
                    typeof(SourceFile).FullName,
                    typeof(IStateElement).FullName,
                    typeof(IStateMachine).FullName,
                    typeof(SystemTemplate).FullName,
                    typeof(ITransitionType).FullName,
                    typeof(TypeParameter).FullName,
                    typeof(IUninterpretedTextField).FullName,
                    typeof(Update).FullName,
                    typeof(UseCaseFlow).FullName,
                    typeof(UseCaseFlowStep).FullName,
                    typeof(UseCaseStory).FullName,
                    typeof(User).FullName,
                    typeof(VariationPoint).FullName,
                    typeof(ViewGroup).FullName,
                    "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"
                };

            return list;
        }

        /// <summary>
        /// Only the first entry with each of these names is removed, without its descendants.
        /// Matching is exact and case-sensitive.
        /// </summary>
        private static IList<string> InitStereoTypeByNameFilter()
        {
            var orderList = new List<string>
                {
                    "AbstractDiagram",
                    "Artifact",
                    "Type",
                    "Member"
                };

            return orderList;
        }

        /// <summary>
        /// These names root subtree removals and are matched exactly and case-sensitively against
        /// StereoTypeName.
        /// </summary>
        private static IList<string> InitStereoTypeHierarchyByNameFilter()
        {
            var typeNameList = new List<string>
                {
                    "GlobalDomainDependency",
                    "GlobalDomainElement",
                    "ModelActivityFinal",
                    "ModelActivityDecision",
                    "ModelActivityObject",
                    "ModelActivityForkJoin",
                    "ModelActivityFlowFinal",
                    "ModelActivityInitial",
                    "TestCaseStep",
                    "TestCaseScenario",
                    "TestCaseScenarioStep",
                    "TypeDefinition"
                };

            return typeNameList;
        }

        /// <summary>
        /// Setting subtrees count only when they lie inside the domain element stereotype's own
        /// subtree, which is found by its type string.
        /// </summary>
        private static void FilterDomainEntityStereoTypes(IList<StereoTypeObject> projectStereoTypes)
        {
            var domainStereoType = projectStereoTypes.FirstOrDefault(s => s.StereoTypeObjectiFType == typeof(IDomainElement).FullName);
            // Without a domain element stereotype, this whole step leaves the list unchanged.
            if (domainStereoType == null)
            {
                return;
            }
            // Names ending in Settings or Setting in any case qualify, such as EmailSettings or
            // userSETTING. Both suffixes are needed because Settings does not end with Setting.
            // The ToList snapshot keeps the loop valid while entries are removed. A snapshot item
            // that an earlier subtree already took out finds nothing more to remove.
            foreach (var stereType in projectStereoTypes
                .Where(s => s.StereoTypeHierarchicalSuperStereotypeId.StartsWith(
                    domainStereoType.StereoTypeHierarchicalSuperStereotypeId)
                            && (s.StereoTypeName.EndsWith("Settings", StringComparison.InvariantCultureIgnoreCase)
                                || s.StereoTypeName.EndsWith("Setting", StringComparison.InvariantCultureIgnoreCase)))
                .ToList())
            {
                RemoveStereoTypeHierarchyByHid(projectStereoTypes, stereType.StereoTypeHierarchicalSuperStereotypeId);
            }
            // Only the domain stereotype itself goes here. Its other descendants, the ones that
            // are not in setting subtrees, stay in the list.
            projectStereoTypes.Remove(domainStereoType);
        }

        private static void RemoveStereoTypeHierarchyByType(IList<StereoTypeObject> projectStereoTypes)
        {
            foreach (var stereoTypeObjectifTypeFilter in stereoTypeHierarchyByTypeFilter)
            {
                // Only the first entry with this type becomes the root. Any other entries with the
                // same type are removed only if they fall inside that root's subtree.
                var hierarchicalStereotypeByType = projectStereoTypes.FirstOrDefault(s => s.StereoTypeObjectiFType == stereoTypeObjectifTypeFilter);
                if (hierarchicalStereotypeByType != null)
                {
                    RemoveStereoTypeHierarchyByHid(projectStereoTypes, hierarchicalStereotypeByType.StereoTypeHierarchicalSuperStereotypeId);
                }
            }
        }

        private static void RemoveStereoTypeHierarchyByName(IList<StereoTypeObject> projectStereoTypes)
        {
            foreach (var stereoTypeNameTypeFilter in stereoTypeHierarchyByNameFilter)
            {
                // As with the type filter, only the first entry with the name roots the removal.
                var hierarchicalStereotypeByName = projectStereoTypes.FirstOrDefault(s => s.StereoTypeName == stereoTypeNameTypeFilter);
                if (hierarchicalStereotypeByName != null)
                {
                    RemoveStereoTypeHierarchyByHid(projectStereoTypes, hierarchicalStereotypeByName.StereoTypeHierarchicalSuperStereotypeId);
                }
            }
        }

        /// <summary>
        /// Removes the root and every entry whose hierarchical id begins with the given id, using
        /// the culture-sensitive StartsWith overload. ToList takes a snapshot first, because
        /// removing from the list while enumerating it directly would invalidate the enumerator.
        /// </summary>
        private static void RemoveStereoTypeHierarchyByHid(IList<StereoTypeObject> projectStereoTypes, string hierarchicalStereotypeId)
        {
            foreach (var stereoType in projectStereoTypes
                .Where(s => s.StereoTypeHierarchicalSuperStereotypeId.StartsWith(hierarchicalStereotypeId)).ToList())
            {
                projectStereoTypes.Remove(stereoType);
            }
        }

        /// <summary>
        /// Removes at most one entry, the first with that exact name, and leaves its descendants
        /// alone. A missing name is a no-op.
        /// </summary>
        private static void RemoveSingleStereoTypeByName(IList<StereoTypeObject> projectStereoTypes, string stereoTypeName)
        {
            var singleStereoTypeByName = projectStereoTypes.FirstOrDefault(s => s.StereoTypeName == stereoTypeName);
            if (singleStereoTypeByName == null)
            {
                return;
            }
            projectStereoTypes.Remove(singleStereoTypeByName);
        }

        /// <summary>
        /// All three are filled by the static constructor and only read afterwards. Readonly fixes
        /// the list references, not the list contents.
        /// </summary>
        private static readonly IList<string> stereoTypeHierarchyByTypeFilter;
        private static readonly IList<string> stereoTypeHierarchyByNameFilter;
        private static readonly IList<string> singleStereoTypeByNameFilter;
    }
}
