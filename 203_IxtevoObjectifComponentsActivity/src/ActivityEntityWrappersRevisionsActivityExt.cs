/*
 * Adds lookups to ActivityRevision that gather the elements referencing an activity revision and
 * wrap the ones of a chosen kind in their typed revision wrappers. Each of the eight methods
 * follows the same path: it asks GetReferencingElements for everything referencing the activity
 * within the given session, keeps the IDomainElementRevision entries, and compares their
 * SubtypeName with one full wrapper type name. Each match is wrapped together with the session and
 * added to a new list. The methods share no state, so each call runs its own lookup, and the order
 * they are called in does not matter.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


    /// <summary>
    /// The attribute names ActivityRevision, the type these extension methods attach to. Each
    /// method also carries ExtensionMethodWrapperType naming the wrapper it builds, so that
    /// attribute and the method's return type have to change together.
    /// </summary>
    [EntityWrapperExtension(typeof(ActivityRevision))]
    public static class ActivityEntityWrappersRevisionsActivityExt
    {
	    [ExtensionMethodWrapperType(typeof(EarnedValueChartInstanceRevision))]
        public static IList<EarnedValueChartInstanceRevision> GetEarnedValueChartInstance(this ActivityRevision activityRevision, RiaSession session)
        {
            // A new list is built on every call and nothing is cached. When nothing matches, the
            // caller gets an empty list, never null.
            IList<EarnedValueChartInstanceRevision> result = new List<EarnedValueChartInstanceRevision>();
            // OfType drops referencing elements that are not IDomainElementRevision. The ==
            // comparison on SubtypeName is ordinal and case-sensitive against the full type name.
            // If that name is written differently, nothing matches and the method quietly returns
            // an empty list instead of failing.
            foreach (IDomainElementRevision el in activityRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance"))
            {
                // Each match gets its own wrapper bound to the same session, in the order
                // GetReferencingElements yields the elements.
                result.Add(new EarnedValueChartInstanceRevision(session, el));
            }
    
            return result;
        }

	    [ExtensionMethodWrapperType(typeof(UserBoardEarnedValueTileContentRevision))]
        public static IList<UserBoardEarnedValueTileContentRevision> GetUserBoardEarnedValueTileContent(this ActivityRevision activityRevision, RiaSession session)
        {
            IList<UserBoardEarnedValueTileContentRevision> result = new List<UserBoardEarnedValueTileContentRevision>();
            foreach (IDomainElementRevision el in activityRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent"))
            {
                result.Add(new UserBoardEarnedValueTileContentRevision(session, el));
            }
    
            return result;
        }

	    [ExtensionMethodWrapperType(typeof(EarnedValueAnalysisRevision))]
        public static IList<EarnedValueAnalysisRevision> GetEarnedValueAnalysis(this ActivityRevision activityRevision, RiaSession session)
        {
            IList<EarnedValueAnalysisRevision> result = new List<EarnedValueAnalysisRevision>();
            // Suppose an activity is referenced by two EarnedValueAnalysis elements and one
            // KanbanBoard. This method returns two wrappers, and the KanbanBoard element only
            // appears through GetKanbanBoards.
            foreach (IDomainElementRevision el in activityRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis"))
            {
                result.Add(new EarnedValueAnalysisRevision(session, el));
            }
    
            return result;
        }

	    [ExtensionMethodWrapperType(typeof(UserStoryBoardRevision))]
        public static IList<UserStoryBoardRevision> GetUserStoryBoards(this ActivityRevision activityRevision, RiaSession session)
        {
            IList<UserStoryBoardRevision> result = new List<UserStoryBoardRevision>();
            foreach (IDomainElementRevision el in activityRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard"))
            {
                result.Add(new UserStoryBoardRevision(session, el));
            }
    
            return result;
        }

	    [ExtensionMethodWrapperType(typeof(BurnupChartInstanceRevision))]
        public static IList<BurnupChartInstanceRevision> GetBurnupCharts(this ActivityRevision activityRevision, RiaSession session)
        {
            IList<BurnupChartInstanceRevision> result = new List<BurnupChartInstanceRevision>();
            foreach (IDomainElementRevision el in activityRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance"))
            {
                result.Add(new BurnupChartInstanceRevision(session, el));
            }
    
            return result;
        }

	    [ExtensionMethodWrapperType(typeof(ProjectResourceWorkloadChartInstanceRevision))]
        public static IList<ProjectResourceWorkloadChartInstanceRevision> GetProjectResourceWorkloadChartInstances(this ActivityRevision activityRevision, RiaSession session)
        {
            IList<ProjectResourceWorkloadChartInstanceRevision> result = new List<ProjectResourceWorkloadChartInstanceRevision>();
            // The subtype string must match the element's SubtypeName character for character,
            // namespace included.
            foreach (IDomainElementRevision el in activityRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance"))
            {
                result.Add(new ProjectResourceWorkloadChartInstanceRevision(session, el));
            }
    
            return result;
        }

	    [ExtensionMethodWrapperType(typeof(CumulativeFlowDiagramRevision))]
        public static IList<CumulativeFlowDiagramRevision> GetCumulativeFlowDiagrams(this ActivityRevision activityRevision, RiaSession session)
        {
            IList<CumulativeFlowDiagramRevision> result = new List<CumulativeFlowDiagramRevision>();
            foreach (IDomainElementRevision el in activityRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram"))
            {
                result.Add(new CumulativeFlowDiagramRevision(session, el));
            }
    
            return result;
        }

	    [ExtensionMethodWrapperType(typeof(KanbanBoardRevision))]
        public static IList<KanbanBoardRevision> GetKanbanBoards(this ActivityRevision activityRevision, RiaSession session)
        {
            IList<KanbanBoardRevision> result = new List<KanbanBoardRevision>();
            // Results are not shared between methods. Collecting several kinds of referencing
            // elements for one activity calls GetReferencingElements once per method used.
            foreach (IDomainElementRevision el in activityRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard"))
            {
                result.Add(new KanbanBoardRevision(session, el));
            }
    
            return result;
        }

    }


}
