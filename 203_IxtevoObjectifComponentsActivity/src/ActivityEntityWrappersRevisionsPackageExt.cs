/*
 * Adds read accessors to package revisions that pick out activity elements by their stored subtype
 * name and return them as typed revision wrappers. Every method follows one pattern: it allocates
 * a new list, filters a source sequence of the package on an exact SubtypeName string, builds one
 * wrapper per match from the caller's session and the raw element, and returns the list. All but
 * GetCumulativeFlowDiagrams read the package's DomainElements; that one reads the sequence
 * returned by GetReferencingElements(session). No state is shared between calls and no call order
 * is required.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    /// <summary>
    /// Wrapper Extensions for Package
    /// </summary>
    [EntityWrapperExtension(typeof(IPackageRevision))]
    public static class ActivityEntityWrappersRevisionsPackageExt
    {
        /// <summary>
        /// Retrieval of all EarnedValueChartInstances
        /// </summary>
        /// <param name="iPackageRevision">Package</param>
        /// <param name="session">RiaSession</param>
        /// <returns>IList of EarnedValueChartInstanceRevision</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(EarnedValueChartInstanceRevision))]
        public static IList<EarnedValueChartInstanceRevision> GetEarnedValueChartInstances(this IPackageRevision iPackageRevision, RiaSession session)
        {
            // A new list is built on each call, so callers can add or remove entries without
            // touching DomainElements. When nothing matches, the caller gets an empty list (Count
            // 0) rather than null.
            IList<EarnedValueChartInstanceRevision> returnValue = new List<EarnedValueChartInstanceRevision>();

            // The match uses string ==, an ordinal, case-sensitive comparison on the full
            // namespace-qualified subtype, so a stored subtype that differs in any character is
            // skipped. Where is lazy and is enumerated once by this foreach. If DomainElements
            // yields items not already typed as IDomainElementRevision, foreach applies an
            // explicit cast to each match. A null receiver fails with NullReferenceException when
            // DomainElements is read.
            foreach (IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance"))
            {
                // Each wrapper gets the caller's session as given, with no null check here. The
                // result keeps DomainElements order: elements [A, B(match), C, D(match)] give two
                // wrappers, for B then D.
                returnValue.Add(new EarnedValueChartInstanceRevision(session, iDomainElementRevision));
            }

            return returnValue;
        }

        /// <summary>
        /// Retrieval of all OrganizationResourceChartInstances
        /// </summary>
        /// <param name="iPackageRevision">Package</param>
        /// <param name="session">RiaSession</param>
        /// <returns>IList of OrganizationResourceChartInstanceRevision</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(OrganizationResourceChartInstanceRevision))]
        public static IList<OrganizationResourceChartInstanceRevision> GetOrganizationResourceChartInstances(this IPackageRevision iPackageRevision, RiaSession session)
        {
            // The list is independent of the package and of any earlier call, so two calls return
            // two separate lists holding separate wrapper objects.
            IList<OrganizationResourceChartInstanceRevision> returnValue = new List<OrganizationResourceChartInstanceRevision>();

            // Only the subtype literal differs from the earned value reader. A package with three
            // organization resource charts among ten domain elements yields exactly three
            // wrappers.
            foreach (IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance"))
            {
                // The type constructed here matches the one named in ExtensionMethodWrapperType on
                // this method.
                returnValue.Add(new OrganizationResourceChartInstanceRevision(session, iDomainElementRevision));
            }

            return returnValue;
        }

        /// <summary>
        /// Retrieval of all ProjectResourceWorkloadChartInstances
        /// </summary>
        /// <param name="iPackageRevision">Package</param>
        /// <param name="session">RiaSession</param>
        /// <returns>IList of ProjectResourceWorkloadChartInstanceRevision</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(ProjectResourceWorkloadChartInstanceRevision))]
        public static IList<ProjectResourceWorkloadChartInstanceRevision> GetProjectResourceWorkloadChartInstances(this IPackageRevision iPackageRevision, RiaSession session)
        {
            // Starts empty, so a package with no domain elements returns a list with Count 0.
            IList<ProjectResourceWorkloadChartInstanceRevision> returnValue = new List<ProjectResourceWorkloadChartInstanceRevision>();

            // Elements of other subtypes, such as the earned value or road map charts, are passed
            // over by this filter, so the result holds workload chart instances only.
            foreach (IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance"))
            {
                // One wrapper per matching element, in source order.
                returnValue.Add(new ProjectResourceWorkloadChartInstanceRevision(session, iDomainElementRevision));
            }

            return returnValue;
        }

        /// <summary>
        /// Retrieval of all OrganizationRoadMapChartInstances
        /// </summary>
        /// <param name="iPackageRevision">Package</param>
        /// <param name="session">RiaSession</param>
        /// <returns>IList of OrganizationRoadMapChartInstanceRevision</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(OrganizationRoadMapChartInstanceRevision))]
        public static IList<OrganizationRoadMapChartInstanceRevision> GetOrganizationRoadMapChartInstances(this IPackageRevision iPackageRevision, RiaSession session)
        {
            // Fresh result list, as in the other readers of this class.
            IList<OrganizationRoadMapChartInstanceRevision> returnValue = new List<OrganizationRoadMapChartInstanceRevision>();

            // The organization road map literal differs from the project road map one further
            // down. Each reader picks only its own subtype, so the two lists never share an
            // element.
            foreach (IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance"))
            {
                returnValue.Add(new OrganizationRoadMapChartInstanceRevision(session, iDomainElementRevision));
            }

            return returnValue;
        }

        /// <summary>
        /// Retrieval of all EarnedValueAnalyses
        /// </summary>
        /// <param name="iPackageRevision">Package</param>
        /// <param name="session">RiaSession</param>
        /// <returns>IList of EarnedValueAnalysisRevision</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(EarnedValueAnalysisRevision))]
        public static IList<EarnedValueAnalysisRevision> GetEarnedValueAnalysis(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<EarnedValueAnalysisRevision> returnValue = new List<EarnedValueAnalysisRevision>();

            // The method returns a list despite its singular name. Every element whose subtype
            // equals the EarnedValueAnalysis literal is included, from zero upward.
            foreach (IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis"))
            {
                // The analysis element is wrapped with the same session the caller passed in.
                returnValue.Add(new EarnedValueAnalysisRevision(session, iDomainElementRevision));
            }

            return returnValue;
        }

        /// <summary>
        /// Retrieval of all UserStoryBoards
        /// </summary>
        /// <param name="iPackageRevision">Package</param>
        /// <param name="session">RiaSession</param>
        /// <returns>IList of UserStoryBoardRevision</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(UserStoryBoardRevision))]
        public static IList<UserStoryBoardRevision> GetUserStoryBoards(this IPackageRevision iPackageRevision, RiaSession session)
        {
            // Fresh list, empty when the package holds no user story boards.
            IList<UserStoryBoardRevision> returnValue = new List<UserStoryBoardRevision>();

            // The exact subtype string must match the stored value. A lowercase or shortened name
            // finds nothing and gives an empty list, not an error.
            foreach (IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard"))
            {
                returnValue.Add(new UserStoryBoardRevision(session, iDomainElementRevision));
            }

            return returnValue;
        }

        /// <summary>
        /// Retrieval of all BurnupChartInstances
        /// </summary>
        /// <param name="iPackageRevision">Package</param>
        /// <param name="session">RiaSession</param>
        /// <returns>IList of BurnupChartInstanceRevision</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(BurnupChartInstanceRevision))]
        public static IList<BurnupChartInstanceRevision> GetBurnupCharts(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<BurnupChartInstanceRevision> returnValue = new List<BurnupChartInstanceRevision>();

            // The method name says BurnupCharts, but the filter takes the BurnupChartInstance
            // subtype.
            foreach (IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance"))
            {
                // Wrappers follow DomainElements order.
                returnValue.Add(new BurnupChartInstanceRevision(session, iDomainElementRevision));
            }

            return returnValue;
        }

        /// <summary>
        /// Retrieval of all CumulativeFlowDiagrams
        /// </summary>
        /// <param name="iPackageRevision">Package</param>
        /// <param name="session">RiaSession</param>
        /// <returns>IList of CumulativeFlowDiagramRevision</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(CumulativeFlowDiagramRevision))]
        public static IList<CumulativeFlowDiagramRevision> GetChildCumulativeFlowDiagrams(this IPackageRevision iPackageRevision, RiaSession session)
        {
            // Same allocation as the other DomainElements readers.
            IList<CumulativeFlowDiagramRevision> returnValue = new List<CumulativeFlowDiagramRevision>();

            // This reads the package's own DomainElements. It uses the same subtype literal and
            // wrapper type as GetCumulativeFlowDiagrams below, but a different source sequence, so
            // the two methods can return different sets.
            foreach (IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram"))
            {
                returnValue.Add(new CumulativeFlowDiagramRevision(session, iDomainElementRevision));
            }

            return returnValue;
        }

        /// <summary>
        /// Retrieval of all CumulativeFlowDiagrams
        /// </summary>
        /// <param name="iPackageRevision">Package</param>
        /// <param name="session">RiaSession</param>
        /// <returns>IList of CumulativeFlowDiagramRevision</returns>
        [ExtensionMethodWrapperType(typeof(CumulativeFlowDiagramRevision))]
        public static IList<CumulativeFlowDiagramRevision> GetCumulativeFlowDiagrams(this IPackageRevision iPackageRevision, RiaSession session)
        {
            // The result list is independent of the referencing sequence it is built from.
            IList<CumulativeFlowDiagramRevision> returnValue = new List<CumulativeFlowDiagramRevision>();

            // The source here is GetReferencingElements(session), not DomainElements, and this is
            // the one method without SubsetsAttribute. OfType drops any item that is not an
            // IDomainElementRevision before the subtype test, so items of other types are skipped
            // without a cast. The session is used twice: once to obtain this sequence and once for
            // each wrapper.
            foreach (IDomainElementRevision iDomainElementRevision in iPackageRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram"))
            {
                // Each matching referencing element becomes one wrapper, in the order the sequence
                // yields them.
                returnValue.Add(new CumulativeFlowDiagramRevision(session, iDomainElementRevision));
            }

            // Empty when no referencing element has the cumulative flow diagram subtype.
            return returnValue;
        }

        /// <summary>
        /// Retrieval of all KanbanBoards
        /// </summary>
        /// <param name="iPackageRevision">Package</param>
        /// <param name="session">RiaSession</param>
        /// <returns>IList of KanbanBoardRevision</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(KanbanBoardRevision))]
        public static IList<KanbanBoardRevision> GetKanbanBoards(this IPackageRevision iPackageRevision, RiaSession session)
        {
            // Fresh list per call.
            IList<KanbanBoardRevision> returnValue = new List<KanbanBoardRevision>();

            // Kanban boards are picked by the KanbanBoard literal only. A package holding two
            // boards and four charts yields a list of two.
            foreach (IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard"))
            {
                // The kanban board wrapper is built from the caller's session and the matching
                // element.
                returnValue.Add(new KanbanBoardRevision(session, iDomainElementRevision));
            }

            return returnValue;
        }

        /// <summary>
        /// Retrieval of all ProjectRoadMapChartInstances
        /// </summary>
        /// <param name="iPackageRevision">Package</param>
        /// <param name="session">RiaSession</param>
        /// <returns>IList of ProjectRoadMapChartInstanceRevision</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(ProjectRoadMapChartInstanceRevision))]
        public static IList<ProjectRoadMapChartInstanceRevision> GetProjectRoadMapChartInstances(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<ProjectRoadMapChartInstanceRevision> returnValue = new List<ProjectRoadMapChartInstanceRevision>();

            // The project road map literal here differs from the organization road map one above.
            foreach (IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance"))
            {
                // One wrapper per match, with the caller's session.
                returnValue.Add(new ProjectRoadMapChartInstanceRevision(session, iDomainElementRevision));
            }

            return returnValue;
        }

        /// <summary>
        /// Retrieval of all EarnedValueTreeMapChartInstances
        /// </summary>
        /// <param name="iPackageRevision">Package</param>
        /// <param name="session">RiaSession</param>
        /// <returns>IList of EarnedValueTreeMapChartInstanceRevision</returns>
        [SubsetsAttribute(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(EarnedValueTreeMapChartInstanceRevision))]
        public static IList<EarnedValueTreeMapChartInstanceRevision> GetEarnedValueTreeMapChartInstances(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<EarnedValueTreeMapChartInstanceRevision> returnValue = new List<EarnedValueTreeMapChartInstanceRevision>();

            // The match is on the full EarnedValueTreeMapChartInstance string, so an element of
            // the EarnedValueChartInstance subtype is not picked up here even though the names
            // overlap.
            foreach (IDomainElementRevision iDomainElementRevision in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance"))
            {
                // Wrappers are created in DomainElements order.
                returnValue.Add(new EarnedValueTreeMapChartInstanceRevision(session, iDomainElementRevision));
            }

            // The list is returned to the caller, empty when nothing matched.
            return returnValue;
        }
    }
}
