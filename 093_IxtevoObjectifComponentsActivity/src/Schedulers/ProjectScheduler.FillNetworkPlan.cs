/*
 * Builds the scheduler's network plan of activities and answers two date questions over it, all
 * through state shared by this partial class (NetworkPlan, SchedulingCoreObjectsHandler,
 * RootElement, the NHibernate session). One path collects as-late-as-possible leaves with no
 * outgoing control flows and adds them as vertices; another takes the latest end date among
 * non-ALAP sink vertices and, if that falls before the current end date, asks the database for
 * later leaf activities outside the plan. A separate entry point fills a diagram NetworkPlan
 * passed in by the caller in two ordered steps. First a recursive walk adds leaf nodes and
 * start/end node pairs for fixed summaries while collecting leaf ids. Then control flows become
 * edges, which needs that id list.
 */
using log4net;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Graphs;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Utils;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    internal partial class ProjectScheduler
    {
        /// <summary>
        /// Candidates are the root activity's whole subtree, or every activity owned by a Pattern
        /// root element together with its children. Each match is fetched and added as a vertex.
        /// Only those that still have no outgoing edges in the network plan afterwards are
        /// returned.
        /// </summary>
        private List<Activity> GetFinalALAPActivities()
        {
            _logger.InfoFormat("GetFinalALAPActivities");
            IEnumerable<Activity> finalALAPActivitiesCandidates;
            if (SchedulingCoreObjectsHandler.RootActivity != null)
            {
                finalALAPActivitiesCandidates = SchedulingCoreObjectsHandler.RootActivity.WithChildren(a => SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetChildActivities(a));
            }
            else if (RootElement is Pattern pattern)
            {
                finalALAPActivitiesCandidates = pattern.OwnedElements.OfType<Activity>().WithChildren(a => SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetChildActivities(a));
            }
            else
            {
                // With no root activity and a root element that is not a Pattern, there is nothing
                // to scan.
                return new List<Activity>();
            }
            // A candidate qualifies only if it is ALAP, is not in ChangedActivities, and has no
            // outgoing control flows. It must also be a leaf, or have IgnoreChildren set, which
            // lets a parent count as a leaf.
            var finalAlapActivities =
                finalALAPActivitiesCandidates.Where(
                        a =>
                            a.Restriction == ActivityRestrictionKind.AsLateAsPossible
                            && !ChangedActivities.Contains(a)
                            && (a.IgnoreChildren || !SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetChildActivities(a).Any())
                            && SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetOutputControlFlows(a).Count() == 0)
                    .ToList();
            finalAlapActivities.ForEach(a =>
            {
                FetchActivity(a, false);
                NetworkPlan.AddVertex(a);
            });
            // The indexer lookup relies on AddVertex having created an incidence entry for every
            // activity added just above.
            return finalAlapActivities.Where(a => NetworkPlan.OutputIncidenceLists[a].Count == 0).ToList();
        }

        /// <summary>
        /// Starts from the sink vertices, the ones with zero outgoing edges. It keeps non-parents
        /// and parents that are not automatically scheduled, drops ALAP activities and takes the
        /// maximum end date, defaulting to the current EndDate when none remain. If the result is
        /// earlier than EndDate, a query looks for later leaves outside the plan. Example: EndDate
        /// 10 June, sinks end by 5 June, and an outside leaf ends 8 June; the result is 8 June.
        /// </summary>
        private DateTime CalculateProjectFinishDateIgnoringALAPActivities()
        {
            var activitiesWithoutOutputControlFlows =
                NetworkPlan.OutputIncidenceLists.Where(kvp => kvp.Value.Count == 0).Select(kvp => kvp.Key);
            activitiesWithoutOutputControlFlows =
                activitiesWithoutOutputControlFlows.Where(a => !SchedulingCoreObjectsHandler.IsParent(a) || !SchedulingCoreObjectsHandler.IsAutomaticScheduling(a));
            activitiesWithoutOutputControlFlows =
                activitiesWithoutOutputControlFlows.Where(a => a.Restriction != ActivityRestrictionKind.AsLateAsPossible);
            var newProjectFinishDate = SchedulingCoreObjectsHandler.EndDate;
            if (activitiesWithoutOutputControlFlows.Any())
            {
                newProjectFinishDate = activitiesWithoutOutputControlFlows.Select(a => a.EndDate).Max();
            }

            // A finish date at or past the current end cannot be held back by activities outside
            // the plan, so no query is needed.
            if (newProjectFinishDate >= SchedulingCoreObjectsHandler.EndDate)
            {
                return newProjectFinishDate;
            }
            else
            {
                // A hash set keeps the per-row membership check constant-time while the query
                // results are scanned.
                var planActivityIds = new HashSet<long>(NetworkPlan.OutputIncidenceLists.Keys.Select(a => a.Id));

                // This correlated subquery finds children owned by the outer row. Used under
                // NotExists, it keeps only leaf activities.
                var notExistsChildSubquery = DetachedCriteria
                    .For<Activity>("ChildActivities")
                    .SetProjection(Projections.Property("ChildActivities.Id"))
                    .Add(Property.ForName("ChildActivities.Owner").EqProperty("FinalActivity.Id"));
                // The query keeps activities of the base project that are not owned directly by it
                // and whose HierarchicalOwnerId starts with the root's, which is the root's
                // subtree. They must be leaves, not ALAP, and end after the computed date.
                // Descending EndDate order makes the first surviving row the latest one.
                ICriteria finalActivityCriteria = NHibernateSession
                    .CreateCriteria<Activity>("FinalActivity")
                    .Add(Restrictions.Not(Restrictions.Eq("Owner", ScheduleBaseProject)))
                    .Add(Restrictions.Eq("Project", ScheduleBaseProject))
                    .Add(Restrictions.Like("HierarchicalOwnerId", RootElement.HierarchicalOwnerId + "%"))
                    .Add(Subqueries.NotExists(notExistsChildSubquery))
                    .Add(Restrictions.Not(Restrictions.Eq("Restriction", ActivityRestrictionKind.AsLateAsPossible)))
                    .Add(Restrictions.Gt("EndDate", newProjectFinishDate))
                    .AddOrder(Order.Desc("EndDate"));
                // Activities already in the network plan are skipped in memory, so one query
                // with no IN list of their ids covers the whole plan.
                var finalActivity = finalActivityCriteria
                    .SetResultTransformer(new DistinctRootEntityResultTransformer())
                    .List<Activity>()
                    .FirstOrDefault(a => !planActivityIds.Contains(a.Id));

                // No later leaf outside the plan exists, so the sink-based date stands.
                if (finalActivity == null)
                {
                    return newProjectFinishDate;
                }
                // The result is the later of this activity's end date and the computed date.
                var endDateOfOtherRootedElements = finalActivity.EndDate;

                if (endDateOfOtherRootedElements > newProjectFinishDate)
                {
                    return endDateOfOtherRootedElements;
                }
                else
                {
                    return newProjectFinishDate;
                }
            }
        }

        /// <summary>
        /// Returns the criteria unexecuted, so nothing reaches the database until the caller lists
        /// it. It shares the subtree and leaf filters with the finish-date query but excludes
        /// as-soon-as-possible activities instead of ALAP ones.
        /// </summary>
        private ICriteria GetNonSummaryActivitiesForProjectStartDateCalculationCriteria()
        {
            // This selects leaf activities in the root's subtree that are not as-soon-as-possible.
            // Start vertices and activities already in the network plan are skipped by the caller
            // in memory, so the query carries no IN list of their ids.
            var notExistsChildSubqueryOfStart = DetachedCriteria
                .For<Activity>("ChildActivities")
                .SetProjection(Projections.Property("ChildActivities.Id"))
                .Add(Property.ForName("ChildActivities.Owner").EqProperty("StartActivity.Id"));
            // The alias "StartActivity" must match the EqProperty in the subquery above, or the
            // leaf test would not correlate to the outer row.
            ICriteria nonSummaryActivitiesWithoutPredecessors = NHibernateSession
                .CreateCriteria<Activity>("StartActivity")
                .Add(Restrictions.Not(Restrictions.Eq("Owner", ScheduleBaseProject)))
                .Add(Restrictions.Eq("Project", ScheduleBaseProject))
                .Add(Restrictions.Like("HierarchicalOwnerId", RootElement.HierarchicalOwnerId + "%"))
                .Add(Subqueries.NotExists(notExistsChildSubqueryOfStart))
                .Add(Restrictions.Not(Restrictions.Eq("Restriction", ActivityRestrictionKind.AsSoonAsPossible)));
            return nonSummaryActivitiesWithoutPredecessors;
        }

        /// <summary>
        /// Leaves must be added before control flows, because the edge step decides from
        /// leafActivityIdList whether a flow's endpoints are plan nodes. Each step is timed and
        /// logged at info level.
        /// </summary>
        internal void FillNetworkPlanWithDataBasedOnEntity(ISession nHibernateSession, ProjectPlanBranchFetcher projectPlanBranchFetcher, NetworkPlanContext context, Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams.NetworkPlan networkPlan)
        {
            var leafActivityIdList = new List<long>();
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            AddActivitiesToNetworkPlan(projectPlanBranchFetcher, context, networkPlan, context.Activity, leafActivityIdList);
            stopwatch.Stop();
            _logger.InfoFormat("----------------> FillNetworkPlanWithDataBasedOnEntity - AddActivitiesToNetworkPlan: {0} ms", stopwatch.Elapsed.TotalMilliseconds);

            stopwatch.Restart();
            AddControlFlowsToNetworkPlan(nHibernateSession, projectPlanBranchFetcher, context, networkPlan, leafActivityIdList);
            stopwatch.Stop();
            _logger.InfoFormat("----------------> FillNetworkPlanWithDataBasedOnEntity - AddControlFlowsToNetworkPlan: {0} ms", stopwatch.Elapsed.TotalMilliseconds);
        }

        /// <summary>
        /// Creates one node per leaf, keyed by the activity id, with start and end dates copied
        /// from the activity. Duration is the converted workload rounded up, so 7.2 becomes 8.
        /// EarliestStart is reset to 0 before restriction limits are applied. The id is recorded so
        /// the control-flow step can recognise this activity as an endpoint.
        /// </summary>
        internal void AddNodeToNetworkPlan(NetworkPlanContext context, Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams.NetworkPlan networkPlan, Activity activity, List<long> leafActivityIdList)
        {
            var newNode = new NetworkNode
            {
                Id = activity.Id,
                Name = activity.Name,
                IsFinished = activity.IsFinished,
                MappedObject = activity,
                EarliestStartAsDate = activity.StartDate,
                EarliestFinishAsDate = activity.EndDate,
            };
            newNode.Duration = (int)Math.Ceiling(Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter.WorkloadUnitConverter.Convert(activity.Duration, WorkloadUnit.ManHours, 288000000000L));
            // CurrentState is read only when the context asks for the icon.
            if (context.CopyCurrentStateIcon)
            {
                newNode.ActivityCurrentStateIcon = activity.CurrentState.Icon;
            }
            newNode.EarliestStart = 0;

            SetRestrictionDatesAsLimit(context, activity, newNode);

            networkPlan.AddNode(newNode);
            leafActivityIdList.Add(activity.Id);
        }

        /// <summary>
        /// Walks the activity tree depth-first. Leaves get a node each. A fixed parent gets a
        /// start/end node pair, while a parent that is not fixed gets no node of its own. Children
        /// are visited in Position order, so nodes are added in plan order.
        /// </summary>
        private void AddActivitiesToNetworkPlan(ProjectPlanBranchFetcher projectPlanBranchFetcher, NetworkPlanContext context, Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams.NetworkPlan networkPlan, Activity activity, List<long> leafActivityIdList)
        {
            _logger.DebugFormat("AddActivitiesToNetworkPlan: {0} - {1}", activity.HierarchicalOwnerId, activity.Name);
            int childCount = activity.GetChildActivities(projectPlanBranchFetcher).Count();
            if (childCount == 0)
            {
                AddNodeToNetworkPlan(context, networkPlan, activity, leafActivityIdList);
            }
            else
            {
                if (ActivityIsFixed(activity))
                {
                    AddFixedSummaryNodesToNetworkPlan(context, networkPlan, activity);
                }
                foreach (var childActivity in activity.GetChildActivities(projectPlanBranchFetcher).OrderBy(a => a.Position))
                {
                    AddActivitiesToNetworkPlan(projectPlanBranchFetcher, context, networkPlan, childActivity, leafActivityIdList);
                }
            }
        }

        /// <summary>
        /// Represents a fixed summary as two zero-duration nodes that share the activity id and
        /// differ by PartIndex 1 (start) and 2 (end). The end node's bounds come from the start
        /// node's restriction-derived EarliestStart and LatestFinish.
        /// </summary>
        private void AddFixedSummaryNodesToNetworkPlan(NetworkPlanContext context, Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams.NetworkPlan networkPlan, Activity activity)
        {
            var activityStartNode = new NetworkNode
            {
                Id = activity.Id,
                PartIndex = 1,
                IsFinished = activity.IsFinished,
                IsFixedStart = true,
                IsFixedEnd = false,
                Name = $"{activity.Name} <START>",
                MappedObject = activity,
                Duration = 0,
                EarliestStartAsDate = activity.StartDate,
                EarliestFinishAsDate = activity.StartDate,
            };
            if (context.CopyCurrentStateIcon)
            {
                activityStartNode.ActivityCurrentStateIcon = activity.CurrentState.Icon;
            }

            var activityEndNode = new NetworkNode
            {
                Id = activity.Id,
                PartIndex = 2,
                IsFinished = activity.IsFinished,
                IsFixedStart = false,
                IsFixedEnd = true,
                Name = $"{activity.Name} <END>",
                MappedObject = activity,
                Duration = 0,
                EarliestStartAsDate = activity.EndDate,
                EarliestFinishAsDate = activity.EndDate,
            };
            if (context.CopyCurrentStateIcon)
            {
                activityEndNode.ActivityCurrentStateIcon = activity.CurrentState.Icon;
            }

            // The start node briefly carries the summary's full duration so
            // SetRestrictionDatesAsLimit computes limits over the whole span. It is set back to 0
            // straight after.
            int duration = (int)Math.Ceiling(Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter.WorkloadUnitConverter.Convert(activity.Duration, WorkloadUnit.ManHours, 288000000000L));
            activityStartNode.Duration = duration;
            SetRestrictionDatesAsLimit(context, activity, activityStartNode);

            activityStartNode.Duration = 0;
            var earliestStart = activityStartNode.EarliestStart;
            var latestFinish = activityStartNode.LatestFinish;

            // When the restriction pins the start node, both nodes are pinned: the start at
            // earliestStart, the end at latestFinish.
            if (activityStartNode.IsFixed)
            {
                activityStartNode.EarliestFinish = earliestStart;
                activityStartNode.LatestStart = earliestStart;
                activityStartNode.LatestFinish = earliestStart;
                // Here LatestFinish must have a value once the node is fixed; .Value throws
                // otherwise.
                activityEndNode.EarliestStart = latestFinish.Value;
                activityEndNode.EarliestFinish = latestFinish.Value;
                activityEndNode.LatestStart = latestFinish.Value;
                activityEndNode.LatestFinish = latestFinish.Value;
                activityEndNode.IsFixed = true;
            }
            else
            {
                activityStartNode.EarliestFinish = earliestStart;
                // Example: earliestStart 3 and duration 5 give the end node an earliest start and
                // finish of 8.
                activityEndNode.EarliestStart = earliestStart + duration;
                activityEndNode.EarliestFinish = activityEndNode.EarliestStart;
                // Example: with latestFinish 20 and duration 5, the end node's latest bounds are
                // 20 and the start node's are 15. With no latest finish, both latest bounds are
                // left unset.
                if (latestFinish != null)
                {
                    activityEndNode.LatestFinish = latestFinish;
                    activityEndNode.LatestStart = latestFinish;
                    activityStartNode.LatestFinish = activityEndNode.LatestFinish - duration;
                    activityStartNode.LatestStart = activityStartNode.LatestFinish;
                }
            }

            // These nodes are not added to leafActivityIdList; the edge step recognises them
            // through ActivityIsFixedSummary instead.
            networkPlan.AddNode(activityStartNode);
            networkPlan.AddNode(activityEndNode);
        }

        /// <summary>
        /// Loads every activity of the project whose HierarchicalOwnerId starts with the context
        /// activity's, then gathers control flows inside that hierarchy. A flow whose two ends are
        /// both plan nodes becomes one edge. Otherwise each end is expanded into its derived
        /// activities and every source is joined to every target, so 2 sources and 3 targets give 6
        /// edges. Last, each summary in the subtree is passed on for its fixed-summary edges.
        /// </summary>
        private void AddControlFlowsToNetworkPlan(ISession nHibernateSession, ProjectPlanBranchFetcher projectPlanBranchFetcher, NetworkPlanContext context, Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams.NetworkPlan networkPlan, List<long> leafActivityIdList)
        {
            // MatchMode.Start gives the same prefix match as the "%" suffix used in the criteria
            // queries above.
            var derivedActivitiesOfActivity = nHibernateSession.QueryOver<Activity>().Where(a => a.Project == context.Activity.Project).Where(Restrictions.Like("HierarchicalOwnerId", context.Activity.HierarchicalOwnerId, MatchMode.Start)).List();

            var deepDerivedControlFlows = GetControlFlowsWithinHierarchy(projectPlanBranchFetcher, derivedActivitiesOfActivity);

            foreach (var controlFlow in deepDerivedControlFlows)
            {
                // An endpoint counts as a plan node if it is a recorded leaf or a fixed summary,
                // since both were given nodes during the activity walk.
                if ((leafActivityIdList.Contains(controlFlow.SourceActivity.Id) || ActivityIsFixedSummary(projectPlanBranchFetcher, controlFlow.SourceActivity))
                    &&
                    (leafActivityIdList.Contains(controlFlow.TargetActivity.Id) || ActivityIsFixedSummary(projectPlanBranchFetcher, controlFlow.TargetActivity)))
                {
                    AddEdgeToNetworkPlan(projectPlanBranchFetcher, networkPlan, controlFlow, controlFlow.SourceActivity, controlFlow.TargetActivity, false);
                }
                else
                {
                    // Sources and targets are expanded with different flags (true and false), so
                    // each side is resolved by its own rule.
                    var sourceDerivedActivities = GetDerivedActivities(projectPlanBranchFetcher, controlFlow.SourceActivity, true);
                    var targetDerivedActivities = GetDerivedActivities(projectPlanBranchFetcher,  controlFlow.TargetActivity, false);

                    foreach (var sourceDerit in sourceDerivedActivities)
                    {
                        foreach (var targetDerit in targetDerivedActivities)
                        {
                            AddEdgeToNetworkPlan(projectPlanBranchFetcher, networkPlan, controlFlow, sourceDerit, targetDerit, true);
                        }
                    }
                }
            }

            // Every activity in the subtree that has children is handed over here, fixed or not.
            foreach (var summaryActivity in derivedActivitiesOfActivity.Where(a => projectPlanBranchFetcher.GetChildActivities(a).Count() > 0))
            {
                AddFixedSummaryEdgesToNetworkPlan(projectPlanBranchFetcher, networkPlan, summaryActivity);
            }
        }
    }
}
