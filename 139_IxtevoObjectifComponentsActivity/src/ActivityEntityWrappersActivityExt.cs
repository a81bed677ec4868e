using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    /// <summary>
    /// Extension methods for type <see cref="Activity"/>.
    /// </summary>
    [EntityWrapperExtension(typeof(Activity))]
    public static class ActivityEntityWrappersActivityExt
    {
        /// <summary>
        /// Gets the earned value chart related to this entity.
        /// </summary>
        /// <param name="activity">The activity to which you want to find chart instances.</param>
        /// <param name="session">The session.</param>
        /// <returns>The related chart instance.</returns>
        [ExtensionMethodWrapperType(typeof(EarnedValueChartInstance))]
        public static IList<EarnedValueChartInstance> GetEarnedValueChartInstance(this Activity activity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // Earned value charts keep their link on their own side, so the lookup asks which
            // elements of this type reference the activity rather than following a property of the
            // activity.
            IList<EarnedValueChartInstance> charts = new List<EarnedValueChartInstance>();
            // The type's full name is the filter, so renaming or moving the wrapper class changes
            // which referencing elements are found.
            IEnumerable<IDomainElement> domainElements = activity.GetReferencingDomainElements(typeof(EarnedValueChartInstance).FullName, session);
            // Each referencing element is wrapped in the same session; with no references the loop
            // is skipped and an empty list is returned, never null.
            foreach (IDomainElement relation in domainElements)
            {
                charts.Add(new EarnedValueChartInstance(session, relation));
            }

            // A fresh list is built on every call, so changes to it do not reach the session or
            // the activity.
            return charts;
        }

        /// <summary>
        /// Gets the UserBoardEarnedValueTileContent related to this entity.
        /// </summary>
        /// <param name="activity">The activity to which you want to find chart instances.</param>
        /// <param name="session">The session.</param>
        /// <returns>The related UserBoardEarnedValueTileContent.</returns>
        [ExtensionMethodWrapperType(typeof(UserBoardEarnedValueTileContent))]
        public static IList<UserBoardEarnedValueTileContent> GetUserBoardEarnedValueTileContent(this Activity activity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // Tile contents are found the same way, by elements of this type that reference the
            // activity.
            IList<UserBoardEarnedValueTileContent> charts = new List<UserBoardEarnedValueTileContent>();
            // The full type name must match the name under which tile contents record their
            // reference.
            IEnumerable<IDomainElement> domainElements = activity.GetReferencingDomainElements(typeof(UserBoardEarnedValueTileContent).FullName, session);
            foreach (IDomainElement relation in domainElements)
            {
                charts.Add(new UserBoardEarnedValueTileContent(session, relation));
            }

            return charts;
        }

        /// <summary>
        /// Gets the EarnedValueAnalysis related to this entity.
        /// </summary>
        /// <param name="activity">The activity to which you want to find chart instances.</param>
        /// <param name="session">The session.</param>
        /// <returns>The related EarnedValueAnalysis.</returns>
        [ExtensionMethodWrapperType(typeof(EarnedValueAnalysis))]
        public static IList<EarnedValueAnalysis> GetEarnedValueAnalysis(this Activity activity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // Any number of analyses may reference one activity; all of them are returned, in the
            // order the lookup yields them.
            IList<EarnedValueAnalysis> analysises = new List<EarnedValueAnalysis>();
            IEnumerable<IDomainElement> domainElements = activity.GetReferencingDomainElements(typeof(EarnedValueAnalysis).FullName, session);
            foreach (IDomainElement relation in domainElements)
            {
                analysises.Add(new EarnedValueAnalysis(session, relation));
            }

            return analysises;
        }

        /// <summary>
        /// Gets the UserStoryBoard related to this entity.
        /// </summary>
        /// <param name="activity">The activity to which you want to find UserStoryBoard.</param>
        /// <param name="session">The session.</param>
        /// <returns>The related UserStoryBoard.</returns>
        [ExtensionMethodWrapperType(typeof(UserStoryBoard))]
        public static IList<UserStoryBoard> GetUserStoryBoards(this Activity activity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // Story boards pointing at this activity are collected one wrapper per referencing
            // element.
            IList<UserStoryBoard> boards = new List<UserStoryBoard>();
            IEnumerable<IDomainElement> domainElements = activity.GetReferencingDomainElements(typeof(UserStoryBoard).FullName, session);
            foreach (IDomainElement relation in domainElements)
            {
                boards.Add(new UserStoryBoard(session, relation));
            }

            return boards;
        }

        /// <summary>
        /// Burn-up charts that reference the activity, wrapped in the caller's session; an empty
        /// list when none exist.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(BurnupChartInstance))]
        public static IList<BurnupChartInstance> GetBurnupCharts(this Activity activity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            IList<BurnupChartInstance> burnupChartInstances = new List<BurnupChartInstance>();
            // The filter is the wrapper's full type name, so it must stay in step with how burn-up
            // charts store their reference.
            IEnumerable<IDomainElement> domainElements = activity.GetReferencingDomainElements(typeof(BurnupChartInstance).FullName, session);
            foreach (IDomainElement relation in domainElements)
            {
                burnupChartInstances.Add(new BurnupChartInstance(session, relation));
            }

            return burnupChartInstances;
        }
        /// <summary>
        /// Gets the Resource Workload related to this entity.
        /// </summary>
        /// <param name="activity">Current activity entity.</param>
        /// <param name="session">The current session.</param>
        /// <returns>The related resource workload chart instances.</returns>
        [ExtensionMethodWrapperType(typeof(ProjectResourceWorkloadChartInstance))]
        public static IList<ProjectResourceWorkloadChartInstance> GetProjectResourceWorkloadChartInstances(this Activity activity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // Resource workload charts are looked up by referencing element, like the other chart
            // types here.
            IList<ProjectResourceWorkloadChartInstance> projectResourceWorkloadCharts = new List<ProjectResourceWorkloadChartInstance>();
            IEnumerable<IDomainElement> domainElements = activity.GetReferencingDomainElements(typeof(ProjectResourceWorkloadChartInstance).FullName, session);
            foreach (IDomainElement relation in domainElements)
            {
                projectResourceWorkloadCharts.Add(new ProjectResourceWorkloadChartInstance(session, relation));
            }

            return projectResourceWorkloadCharts;
        }
        /// <summary>
        /// Gets the Cumulative flow diagram related to this entity.
        /// </summary>
        /// <param name="activity">Current activity entity.</param>
        /// <param name="session">The current session.</param>
        /// <returns>Cumulative flow diagram object</returns>
        [ExtensionMethodWrapperType(typeof(CumulativeFlowDiagram))]
        public static IList<CumulativeFlowDiagram> GetCumulativeFlowDiagrams(this Activity activity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // One diagram wrapper is created per referencing element, so an element referencing
            // the activity twice would appear twice.
            IList<CumulativeFlowDiagram> cfds = new List<CumulativeFlowDiagram>();
            IEnumerable<IDomainElement> domainElements = activity.GetReferencingDomainElements(typeof(CumulativeFlowDiagram).FullName, session);
            foreach (IDomainElement relation in domainElements)
            {
                cfds.Add(new CumulativeFlowDiagram(session, relation));
            }

            return cfds;
        }

        /// <summary>
        /// Gets the Kanban boards related to this entity.
        /// </summary>
        /// <param name="activity">Current activity entity.</param>
        /// <param name="session">The current session.</param>
        /// <returns>The related Kanban boards</returns>
        [ExtensionMethodWrapperType(typeof(KanbanBoard))]
        public static IList<KanbanBoard> GetKanbanBoards(this Activity activity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // Kanban boards that reference this activity; the result is empty rather than null
            // when no board does.
            IList<KanbanBoard> kanbanBoards = new List<KanbanBoard>();
            // The lookup uses the session passed in, so the wrappers belong to that session.
            IEnumerable<IDomainElement> domainElements = activity.GetReferencingDomainElements(typeof(KanbanBoard).FullName, session);
            foreach (IDomainElement relation in domainElements)
            {
                kanbanBoards.Add(new KanbanBoard(session, relation));
            }

            return kanbanBoards;
        }
    }
}
