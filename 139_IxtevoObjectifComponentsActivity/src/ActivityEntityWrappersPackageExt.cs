/*
 * Builds typed wrapper lists from the domain elements of an IPackage, for activity charts,
 * analyses and boards. Most methods filter the package's DomainElements for entries whose
 * SubtypeName equals the full name of one wrapper type, wrap each match together with the caller's
 * RiaSession, and return a new list. GetCumulativeFlowDiagrams is the one exception: it asks
 * GetReferencingDomainElements for its candidates and passes the session to that query. The class
 * keeps no state, so every call enumerates and constructs afresh.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    /// <summary>
    /// Each method names the same type in three places: its ExtensionMethodWrapperType attribute,
    /// its SubtypeName filter and the constructor it calls. A new method must keep all three in
    /// step.
    /// </summary>
    [EntityWrapperExtension(typeof(IPackage))]
    public static class ActivityEntityWrappersPackageExt
    {
        [ExtensionMethodWrapperType(typeof(EarnedValueChartInstance))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<EarnedValueChartInstance> GetEarnedValueChartInstances(this IPackage iPackage, RiaSession session)
        {
            // A new list is built on every call, so adding to or removing from the result never
            // changes DomainElements. A package with no matching element yields an empty list, not
            // null.
            IList<EarnedValueChartInstance> wrapperInstances = new List<EarnedValueChartInstance>();
            // The match is ordinal, case-sensitive string equality against Type.FullName, which
            // includes the namespace. Renaming or moving a wrapper class therefore stops existing
            // elements with the old SubtypeName from matching. If DomainElements is null, Where
            // throws ArgumentNullException.
            foreach (IDomainElement wrapperInstance in iPackage.DomainElements.Where(p => p.SubtypeName == typeof(EarnedValueChartInstance).FullName))
            {
                // Each wrapper holds the session passed in here, and callers must supply a session
                // that stays usable for as long as they use the wrappers.
                wrapperInstances.Add(new EarnedValueChartInstance(session, wrapperInstance));
            }

            // Results follow the enumeration order of DomainElements. For example, with elements
            // tagged KanbanBoard, BurnupChartInstance and KanbanBoard, GetKanbanBoards returns two
            // wrappers in that order and this method returns none.
            return wrapperInstances;
        }

        [ExtensionMethodWrapperType(typeof(OrganizationResourceChartInstance))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<OrganizationResourceChartInstance> GetOrganizationResourceChartInstances(this IPackage iPackage, RiaSession session)
        {
            IList<OrganizationResourceChartInstance> wrapperInstances = new List<OrganizationResourceChartInstance>();
            // Nothing removes duplicates, so an element that appears twice in DomainElements
            // produces two separate wrappers.
            foreach (IDomainElement wrapperInstance in iPackage.DomainElements.Where(p => p.SubtypeName == typeof(OrganizationResourceChartInstance).FullName))
            {
                wrapperInstances.Add(new OrganizationResourceChartInstance(session, wrapperInstance));
            }

            return wrapperInstances;
        }

        [ExtensionMethodWrapperType(typeof(ProjectResourceWorkloadChartInstance))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<ProjectResourceWorkloadChartInstance> GetProjectResourceWorkloadChartInstances(this IPackage iPackage, RiaSession session)
        {
            IList<ProjectResourceWorkloadChartInstance> wrapperInstances = new List<ProjectResourceWorkloadChartInstance>();
            // The lambda runs once per element while the foreach enumerates. An element whose
            // SubtypeName is null never matches and is skipped without error.
            foreach (IDomainElement wrapperInstance in iPackage.DomainElements.Where(p => p.SubtypeName == typeof(ProjectResourceWorkloadChartInstance).FullName))
            {
                wrapperInstances.Add(new ProjectResourceWorkloadChartInstance(session, wrapperInstance));
            }

            return wrapperInstances;
        }

        [ExtensionMethodWrapperType(typeof(OrganizationRoadMapChartInstance))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<OrganizationRoadMapChartInstance> GetOrganizationRoadMapChartInstances(this IPackage iPackage, RiaSession session)
        {
            IList<OrganizationRoadMapChartInstance> wrapperInstances = new List<OrganizationRoadMapChartInstance>();
            // An element matches exactly one of these filters at most, because its single
            // SubtypeName can equal only one type's full name.
            foreach (IDomainElement wrapperInstance in iPackage.DomainElements.Where(p => p.SubtypeName == typeof(OrganizationRoadMapChartInstance).FullName))
            {
                wrapperInstances.Add(new OrganizationRoadMapChartInstance(session, wrapperInstance));
            }

            return wrapperInstances;
        }

        [ExtensionMethodWrapperType(typeof(EarnedValueAnalysis))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<EarnedValueAnalysis> GetEarnedValueAnalysis(this IPackage iPackage, RiaSession session)
        {
            IList<EarnedValueAnalysis> wrapperInstances = new List<EarnedValueAnalysis>();
            // Even though the method name is singular, it returns every matching element as a
            // list.
            foreach (IDomainElement wrapperInstance in iPackage.DomainElements.Where(p => p.SubtypeName == typeof(EarnedValueAnalysis).FullName))
            {
                wrapperInstances.Add(new EarnedValueAnalysis(session, wrapperInstance));
            }

            return wrapperInstances;
        }

        [ExtensionMethodWrapperType(typeof(UserStoryBoard))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<UserStoryBoard> GetUserStoryBoards(this IPackage iPackage, RiaSession session)
        {
            IList<UserStoryBoard> wrapperInstances = new List<UserStoryBoard>();
            // Calling this twice creates two distinct sets of UserStoryBoard objects over the same
            // elements.
            foreach (IDomainElement wrapperInstance in iPackage.DomainElements.Where(p => p.SubtypeName == typeof(UserStoryBoard).FullName))
            {
                wrapperInstances.Add(new UserStoryBoard(session, wrapperInstance));
            }

            return wrapperInstances;
        }

        [ExtensionMethodWrapperType(typeof(BurnupChartInstance))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<BurnupChartInstance> GetBurnupCharts(this IPackage iPackage, RiaSession session)
        {
            IList<BurnupChartInstance> wrapperInstances = new List<BurnupChartInstance>();
            // The method name leaves out "Instance", but the filter still uses
            // BurnupChartInstance's full name.
            foreach (IDomainElement wrapperInstance in iPackage.DomainElements.Where(p => p.SubtypeName == typeof(BurnupChartInstance).FullName))
            {
                wrapperInstances.Add(new BurnupChartInstance(session, wrapperInstance));
            }

            return wrapperInstances;
        }

        [ExtensionMethodWrapperType(typeof(CumulativeFlowDiagram))]
        public static IList<CumulativeFlowDiagram> GetCumulativeFlowDiagrams(this IPackage iPackage, RiaSession session)
        {
            IList<CumulativeFlowDiagram> wrapperInstances = new List<CumulativeFlowDiagram>();
            // Candidates come from GetReferencingDomainElements, which is given the subtype name
            // and the session, instead of from filtering DomainElements. The result can therefore
            // differ from GetChildCumulativeFlowDiagrams for the same package. This method also
            // carries no Subsets attribute.
            foreach (IDomainElement wrapperInstance in iPackage.GetReferencingDomainElements(typeof(CumulativeFlowDiagram).FullName, session))
            {
                wrapperInstances.Add(new CumulativeFlowDiagram(session, wrapperInstance));
            }

            return wrapperInstances;
        }

        [ExtensionMethodWrapperType(typeof(CumulativeFlowDiagram))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<CumulativeFlowDiagram> GetChildCumulativeFlowDiagrams(this IPackage iPackage, RiaSession session)
        {
            IList<CumulativeFlowDiagram> wrapperInstances = new List<CumulativeFlowDiagram>();
            // Only direct entries of DomainElements are considered here, which sets this method
            // apart from GetCumulativeFlowDiagrams even though both return CumulativeFlowDiagram
            // wrappers.
            foreach (IDomainElement wrapperInstance in iPackage.DomainElements.Where(p => p.SubtypeName == typeof(CumulativeFlowDiagram).FullName))
            {
                wrapperInstances.Add(new CumulativeFlowDiagram(session, wrapperInstance));
            }

            return wrapperInstances;
        }

        [ExtensionMethodWrapperType(typeof(KanbanBoard))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<KanbanBoard> GetKanbanBoards(this IPackage iPackage, RiaSession session)
        {
            IList<KanbanBoard> wrapperInstances = new List<KanbanBoard>();
            // Each KanbanBoard is constructed from the matching element and the session. No check
            // is made beyond the SubtypeName comparison.
            foreach (IDomainElement wrapperInstance in iPackage.DomainElements.Where(p => p.SubtypeName == typeof(KanbanBoard).FullName))
            {
                wrapperInstances.Add(new KanbanBoard(session, wrapperInstance));
            }

            return wrapperInstances;
        }

        [ExtensionMethodWrapperType(typeof(ProjectRoadMapChartInstance))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<ProjectRoadMapChartInstance> GetProjectRoadMapChartInstances(this IPackage iPackage, RiaSession session)
        {
            IList<ProjectRoadMapChartInstance> wrapperInstances = new List<ProjectRoadMapChartInstance>();
            // Project and organization road maps are separate wrapper types, so this method and
            // GetOrganizationRoadMapChartInstances never share elements.
            foreach (IDomainElement wrapperInstance in iPackage.DomainElements.Where(p => p.SubtypeName == typeof(ProjectRoadMapChartInstance).FullName))
            {
                wrapperInstances.Add(new ProjectRoadMapChartInstance(session, wrapperInstance));
            }

            return wrapperInstances;
        }

        [ExtensionMethodWrapperType(typeof(EarnedValueTreeMapChartInstance))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<EarnedValueTreeMapChartInstance> GetEarnedValueTreeMapChartInstances(this IPackage iPackage, RiaSession session)
        {
            IList<EarnedValueTreeMapChartInstance> wrapperInstances = new List<EarnedValueTreeMapChartInstance>();
            // EarnedValueTreeMapChartInstance has its own full name, so its elements are excluded
            // from GetEarnedValueChartInstances, and the reverse also holds.
            foreach (IDomainElement wrapperInstance in iPackage.DomainElements.Where(p => p.SubtypeName == typeof(EarnedValueTreeMapChartInstance).FullName))
            {
                wrapperInstances.Add(new EarnedValueTreeMapChartInstance(session, wrapperInstance));
            }

            return wrapperInstances;
        }
    }
}
