/*
 * Turns an activity hierarchy and its control flows into edges and day limits on a NetworkPlan for
 * scheduling. A summary that is not fixed is bypassed: GetDerivedActivities swaps it for the
 * leaf-level descendants that open or close its internal chains. A fixed summary keeps two nodes,
 * variant 1 feeding its children and variant 2 fed by them, joined to its content by zero-delay
 * StartStart edges. Lags become whole days, and a repeated node pair keeps only its largest lag.
 * AddProjectControlFlowsToNetworkPlan picks nodes by the edges they already have, so it only sees
 * the activity edges added before it runs.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Graphs;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
    using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using log4net;

    internal partial class ProjectScheduler
    {
        /// <summary>
        /// Gathers the input control flows of every activity, then drops each flow whose source is
        /// not in allActivities, so only flows between members of the set remain.
        /// </summary>
        private IEnumerable<ControlFlow> GetControlFlowsWithinHierarchy(ProjectPlanBranchFetcher projectPlanBranchFetcher, IEnumerable<Activity> allActivities)
        {
            Stopwatch st = new Stopwatch();
            st.Start();
            List<ControlFlow> controlFlows = new List<ControlFlow>();
            foreach (Activity a in allActivities)
            {
                controlFlows.AddRange(projectPlanBranchFetcher.GetInputControlFlows(a));
            }

            controlFlows.RemoveAll(delegate (ControlFlow cf) { return !allActivities.Contains(cf.SourceActivity); });

            st.Stop();

            _logger.InfoFormat("GetControlFlowsWithinHierarchy: {0} sek", st.Elapsed.TotalMilliseconds);
            return controlFlows;
        }

        private void AddEdgeToNetworkPlan(ProjectPlanBranchFetcher projectPlanBranchFetcher, NetworkPlan networkPlan, ControlFlow controlFlow, Activity sourceActivity, Activity targetActivity, bool isDerived)
        {
            // DelayDuration is converted with WorkloadUnit.Minutes and an eight-hour span given in
            // ticks; the int cast truncates toward zero, so any fractional part of the converted
            // lag is lost.
            int delayInDays = (int)WorkloadUnitConverter.Convert(controlFlow.DelayDuration, WorkloadUnit.Minutes, TimeSpan.FromHours(8).Ticks);

            // A fixed summary has two nodes: an outgoing edge leaves from variant 2, the node its
            // children feed into, and an incoming edge enters variant 1, the node that feeds its
            // children. Other activities pass null and have a single node.
            NetworkNode sourceNetworkNode = networkPlan.GetNodeById(sourceActivity.Id, (ActivityIsFixedSummary(projectPlanBranchFetcher, sourceActivity)) ? 2 : null);
            NetworkNode targetNetworkNode = networkPlan.GetNodeById(targetActivity.Id, (ActivityIsFixedSummary(projectPlanBranchFetcher, targetActivity)) ? 1 : null);

            // Only one edge is kept per node pair. A later flow between the same nodes replaces
            // the lag, relationship type and derived flag only when its lag is larger; e.g. flows
            // of 1 and 3 days leave one edge of 3, and an equal lag keeps the first edge as it is.
            NetworkEdge networkEdge = networkPlan.GetEdgeBySourceAndTarget(sourceNetworkNode, targetNetworkNode);
            if (networkEdge == null)
            {
                networkEdge = new NetworkEdge
                {
                    Source = sourceNetworkNode,
                    Target = targetNetworkNode
                };
                networkEdge.DelayDuration = delayInDays;
                DetermineNetworkEdgeRelationShipType(networkEdge, controlFlow);
                networkEdge.IsDerived = isDerived;
                networkPlan.AddEdge(networkEdge);
            }
            else
            {
                if (delayInDays > networkEdge.DelayDuration)
                {
                    networkEdge.DelayDuration = delayInDays;
                    DetermineNetworkEdgeRelationShipType(networkEdge, controlFlow);
                    networkEdge.IsDerived = isDerived;
                }
            }
        }

        /// <summary>
        /// Maps one end of a control flow to the activities that carry the edge. A leaf or a fixed
        /// summary stands for itself. A summary that is not fixed is replaced by its targetable
        /// descendants: as a source, those with no output flow to an activity inside its hierarchy,
        /// which close its chains; as a target, those with no input flow from inside, which open
        /// them. Null yields an empty sequence.
        /// </summary>
        private IEnumerable<Activity> GetDerivedActivities(ProjectPlanBranchFetcher projectPlanBranchFetcher, Activity activity, bool isSourceActivity)
        {
            if (activity == null)
                return Enumerable.Empty<Activity>();

            if ((projectPlanBranchFetcher.GetChildActivities(activity).Count() > 0) && !(ActivityIsFixedSummary(projectPlanBranchFetcher, activity)))
            {
                IEnumerable<Activity> targetableChildActivities = GetTargetableChildActivities(projectPlanBranchFetcher, activity);

                if (isSourceActivity)
                {
                    return GetActivitiesWithoutOutputControlFlowWithinHierarchyFromTargetableChildActivities(projectPlanBranchFetcher, targetableChildActivities, activity);
                }
                else
                {
                    return GetActivitiesWithoutInputControlFlowWithinHierarchyFromTargetableChildActivities(projectPlanBranchFetcher, targetableChildActivities, activity);
                }
            }

            return new[] { activity };
        }

        /// <summary>
        /// Links a fixed summary to its content. Its start node (variant 1) gets a zero-delay
        /// StartStart edge to each targetable child without an input flow from inside the
        /// hierarchy, and targetable children get one to its end node (variant 2). A nested fixed
        /// summary is entered at its variant 1 and left at its variant 2. IsDerived marks children
        /// deeper than a direct child, and a child with no node in the plan is skipped.
        /// </summary>
        private void AddFixedSummaryEdgesToNetworkPlan(ProjectPlanBranchFetcher projectPlanBranchFetcher, NetworkPlan networkPlan, Activity fixedSummary)
        {
            IEnumerable<Activity> targetableChildActivities = GetTargetableChildActivities(projectPlanBranchFetcher, fixedSummary);
            IEnumerable<Activity> activitiesWithoutInputControlFlowWithinHierarchy = GetActivitiesWithoutInputControlFlowWithinHierarchyFromTargetableChildActivities(projectPlanBranchFetcher, targetableChildActivities, fixedSummary);
            if (activitiesWithoutInputControlFlowWithinHierarchy.Any())
            {
                NetworkNode fixedSummarySource = networkPlan.GetNodeById(fixedSummary.Id, 1);
                foreach (Activity child in activitiesWithoutInputControlFlowWithinHierarchy)
                {
                    NetworkNode childTarget = networkPlan.GetNodeById(child.Id, (ActivityIsFixedSummary(projectPlanBranchFetcher, child)) ? 1 : null);
                    if (childTarget != null)
                    {
                        NetworkEdge edge = new NetworkEdge
                        {
                            IsDerived = (child.Parent != fixedSummary),
                            Source = fixedSummarySource,
                            Target = childTarget,
                            DelayDuration = 0,
                            DelayType = NetworkEdgeRelationShipType.StartStart
                        };
                        networkPlan.AddEdge(edge);
                    }
                }
            }

            // Every targetable child is used here, with no output-flow filter, so each one is
            // linked to the end node.
            IEnumerable<Activity> activitiesWithoutOutputControlFlowWithinHierarchy = targetableChildActivities;
            if (activitiesWithoutOutputControlFlowWithinHierarchy.Any())
            {
                NetworkNode fixedSummaryTarget = networkPlan.GetNodeById(fixedSummary.Id, 2);
                foreach (Activity child in activitiesWithoutOutputControlFlowWithinHierarchy)
                {
                    NetworkNode childSource = networkPlan.GetNodeById(child.Id, (ActivityIsFixedSummary(projectPlanBranchFetcher, child)) ? 2 : null);
                    if (childSource != null)
                    {
                        NetworkEdge edge = new NetworkEdge
                        {
                            IsDerived = (child.Parent != fixedSummary),
                            Source = childSource,
                            Target = fixedSummaryTarget,
                            DelayDuration = 0,
                            DelayType = NetworkEdgeRelationShipType.StartStart
                        };
                        networkPlan.AddEdge(edge);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the children none of whose output flows reach an activity inside the root's
        /// hierarchy. "Inside" is a prefix test: a flow counts when the target's
        /// HierarchicalOwnerId starts with the root's HierarchicalOwnerId, which is also true for
        /// the root itself.
        /// </summary>
        private IEnumerable<Activity> GetActivitiesWithoutOutputControlFlowWithinHierarchyFromTargetableChildActivities(
            ProjectPlanBranchFetcher projectPlanBranchFetcher,
            IEnumerable<Activity> targetableChildActivities,
            Activity hierarchyRootActivity
            )
        {
            return targetableChildActivities.Where(a => !projectPlanBranchFetcher.GetOutputControlFlows(a).Any(cf => cf.TargetActivity.HierarchicalOwnerId.StartsWith(hierarchyRootActivity.HierarchicalOwnerId)));
        }

        /// <summary>
        /// Mirrors the output-side filter: keeps the children none of whose input flows come from
        /// an activity whose owner path starts with the root's, so these children open the chains
        /// inside the hierarchy.
        /// </summary>
        private IEnumerable<Activity> GetActivitiesWithoutInputControlFlowWithinHierarchyFromTargetableChildActivities(
            ProjectPlanBranchFetcher projectPlanBranchFetcher, 
            IEnumerable<Activity> targetableChildActivities, 
            Activity hierarchyRootActivity
            )
        {
            return targetableChildActivities.Where(a => !projectPlanBranchFetcher.GetInputControlFlows(a).Any(cf => cf.SourceActivity.HierarchicalOwnerId.StartsWith(hierarchyRootActivity.HierarchicalOwnerId)));
        }

        /// <summary>
        /// The child selector returns nothing for a nested fixed summary, so its content stays
        /// hidden behind it. The root is exempt, so its own children are expanded even when it is
        /// fixed. The filter then drops the root and keeps leaves and nested fixed summaries.
        /// Example: root R with a plain child S holding leaves a and b, and a fixed child F holding
        /// c, yields a, b and F.
        /// </summary>
        private IEnumerable<Activity> GetTargetableChildActivities(ProjectPlanBranchFetcher projectPlanBranchFetcher, Activity activity)
        {
            return activity.WithChildren(a =>
            {
                return (ActivityIsFixedSummary(projectPlanBranchFetcher, a) && a != activity) ? Enumerable.Empty<Activity>() : projectPlanBranchFetcher.GetChildActivities(a);
            }).Where(a => (a != activity) && (ActivityIsFixedSummary(projectPlanBranchFetcher, a) || (projectPlanBranchFetcher.GetChildActivities(a).Count() == 0)));
        }

        /// <summary>
        /// Surrounds the real nodes with a virtual start node (Id -1, all values 0 at
        /// projectStartDate) and a virtual end node (Id -2). Each real node with no incoming edge
        /// gets a zero-delay StartStart edge from the start node. Each real node without an
        /// outgoing FinishStart or StartStart edge gets one to the end node, so a node whose only
        /// outgoing edges are of other types is still linked to the end.
        /// </summary>
        private void AddProjectControlFlowsToNetworkPlan(Project project, DateTime projectStartDate, DateTime projectEndDate, ProjectWorkingDayCalculator projectWorkingDayCalculator, NetworkPlan networkPlan)
        {
            // first add start node and end node
            NetworkNode projectStartNetworkNode = new NetworkNode
            {
                Id = -1,
                Name = "<PROJECT START>",
                Duration = 0,
                EarliestFinish = 0,
                EarliestFinishAsDate = projectStartDate,
                EarliestStart = 0,
                EarliestStartAsDate = projectStartDate,
                LatestFinish = 0,
                LatestStart = 0
            };
            // Edges are gathered in lists and added only after both node queries have run, so the
            // lazy queries over networkPlan.Nodes do not see the virtual nodes and edges while
            // they are being added.
            List<NetworkEdge> startEdges = new List<NetworkEdge>();
            foreach (NetworkNode nn in networkPlan.Nodes.Where(n => !n.IsVirtual && n.IncomingEdges.Count == 0))
            {
                NetworkEdge edge = new NetworkEdge
                {
                    DelayDuration = 0,
                    DelayType = NetworkEdgeRelationShipType.StartStart,
                    IsCritical = false,
                    IsDerived = false,
                    Source = projectStartNetworkNode,
                    Target = nn
                };
                startEdges.Add(edge);
            }

            // The end node's earliest and latest start and finish all equal this duration; e.g. a
            // span of 40 days pins all four values at 40, on projectEndDate.
            int projectDurationInDays = ProjectDurationScheduler.CalculateDurationInDays(project, projectWorkingDayCalculator, projectStartDate, projectEndDate);
            NetworkNode projectEndNetworkNode = new NetworkNode
            {
                Id = -2,
                Name = "<PROJECT END>",
                Duration = 0,
                EarliestFinish = projectDurationInDays,
                EarliestFinishAsDate = projectEndDate,
                EarliestStart = projectDurationInDays,
                EarliestStartAsDate = projectEndDate,
                LatestFinish = projectDurationInDays,
                LatestStart = projectDurationInDays
            };
            List<NetworkEdge> endEdges = new List<NetworkEdge>();
            foreach (NetworkNode nn in networkPlan.Nodes.Where(n => !n.IsVirtual && n.OutgoingEdges.Where(e => ((e.DelayType == NetworkEdgeRelationShipType.FinishStart) || (e.DelayType == NetworkEdgeRelationShipType.StartStart))).Count() == 0))
            {
                NetworkEdge edge = new NetworkEdge
                {
                    DelayDuration = 0,
                    DelayType = NetworkEdgeRelationShipType.StartStart,
                    IsCritical = false,
                    IsDerived = false,
                    Source = nn,
                    Target = projectEndNetworkNode
                };
                endEdges.Add(edge);
            }

            networkPlan.AddVirtualNode(projectStartNetworkNode);
            foreach (NetworkEdge edge in startEdges)
            {
                networkPlan.AddVirtualEdge(edge);
            }
            networkPlan.AddVirtualNode(projectEndNetworkNode);
            foreach (NetworkEdge edge in endEdges)
            {
                networkPlan.AddVirtualEdge(edge);
            }
        }

        /// <summary>
        /// Stores the number of days from the activity's end to its fixed parent's end, counted
        /// with the project's working-day calculator. Without a fixed parent, the node's value is
        /// left unchanged.
        /// </summary>
        private void CalculateAdditionalBufferToFixedParent(NetworkPlanContext context, NetworkNode networkNode, Activity sourceActivity)
        {
            if (ActivityHasFixedParent(sourceActivity))
            {
                networkNode.AdditionalBufferToFixedParentEnd = ProjectDurationScheduler.CalculateDurationInDays(context.Project, context.ProjectWorkingDayCalculator, sourceActivity.EndDate, sourceActivity.Parent.EndDate);
            }
        }

        /// <summary>
        /// Writes the activity's scheduling kind and restriction onto the node as day offsets from
        /// context.StartDate. Pinned activities take their offset from the node's
        /// EarliestStartAsDate, so that date must be set before this call. Every other activity
        /// needs a RestrictionDate, and only the bounds named by its restriction kind are set.
        /// </summary>
        private void SetRestrictionDatesAsLimit(NetworkPlanContext context, Activity activity, NetworkNode networkNode)
        {            
            bool setFixed = false;
            if (activity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling)
            {
                // fixierter Ablauf immer starten ab StartDate
                setFixed = true;
            }
            if (activity.SchedulingKind == ActivitySchedulingKind.MilestoneGroup)
                if (activity.Restriction == ActivityRestrictionKind.MustFinishOn || activity.Restriction == ActivityRestrictionKind.MustStartOn)
                {
                    // fixierter Meilenstein immer starten ab StartDate
                    setFixed = true;
                }
            // A milestone restricted by MustStartOn or MustFinishOn is pinned the same way as such
            // a milestone group.
            if (ActivityExtension.IsMilestone(activity))
                if (activity.Restriction == ActivityRestrictionKind.MustFinishOn || activity.Restriction == ActivityRestrictionKind.MustStartOn)
                {
                    setFixed = true;
                }
            // Pinning makes the latest values equal the earliest ones, leaving no float. Example:
            // EarliestStartAsDate 5 days after the start and Duration 2 give start 5 and finish 7,
            // for both earliest and latest.
            if (setFixed)
            {
                networkNode.EarliestStart = ProjectDurationScheduler.CalculateDurationInDays(context.Project, context.ProjectWorkingDayCalculator, context.StartDate, networkNode.EarliestStartAsDate);
                networkNode.EarliestFinish = networkNode.EarliestStart + networkNode.Duration;
                networkNode.LatestStart = networkNode.EarliestStart;
                networkNode.LatestFinish = networkNode.EarliestFinish;
                networkNode.IsFixed = true;
                return;
            }


            // Without a restriction date nothing is set, even for AsSoonAsPossible and
            // AsLateAsPossible, which do not read the date itself.
            if (!activity.RestrictionDate.HasValue)
                return;

            switch (activity.Restriction)
            {
                // Both kinds take the earliest start from the activity's current StartDate.
                case ActivityRestrictionKind.AsLateAsPossible:
                case ActivityRestrictionKind.AsSoonAsPossible:
                    networkNode.EarliestStart = ProjectDurationScheduler.CalculateDurationInDays(context.Project, context.ProjectWorkingDayCalculator, context.StartDate, activity.StartDate);
                    break;
                // Example: a restriction date 12 days after the start and Duration 4 give
                // EarliestFinish 12 and EarliestStart 8.
                case ActivityRestrictionKind.FinishNotEarlierThan:
                    networkNode.EarliestFinish = ProjectDurationScheduler.CalculateDurationInDays(context.Project, context.ProjectWorkingDayCalculator, context.StartDate, activity.RestrictionDate.Value);
                    networkNode.EarliestStart = networkNode.EarliestFinish - networkNode.Duration;
                    break;
                // Only the latest finish is bounded; the earliest start stays at the activity's
                // current StartDate.
                case ActivityRestrictionKind.FinishNotLaterThan:
                    networkNode.LatestFinish = ProjectDurationScheduler.CalculateDurationInDays(context.Project, context.ProjectWorkingDayCalculator, context.StartDate, activity.RestrictionDate.Value);
                    networkNode.EarliestStart = ProjectDurationScheduler.CalculateDurationInDays(context.Project, context.ProjectWorkingDayCalculator, context.StartDate, activity.StartDate);
                    break;
                // Reached only by activities not pinned above. LatestFinish comes from the date
                // and EarliestStart is counted back from it; e.g. 20 with Duration 5 gives 15.
                case ActivityRestrictionKind.MustFinishOn:
                    networkNode.LatestFinish = ProjectDurationScheduler.CalculateDurationInDays(context.Project, context.ProjectWorkingDayCalculator, context.StartDate, activity.RestrictionDate.Value);
                    networkNode.EarliestStart = networkNode.LatestFinish.Value - networkNode.Duration;
                    break;
                // EarliestStart comes from the date and LatestFinish is counted forward from it;
                // e.g. 6 with Duration 3 gives 9.
                case ActivityRestrictionKind.MustStartOn:
                    networkNode.EarliestStart = ProjectDurationScheduler.CalculateDurationInDays(context.Project, context.ProjectWorkingDayCalculator, context.StartDate, activity.RestrictionDate.Value);
                    networkNode.LatestFinish = networkNode.EarliestStart + networkNode.Duration;
                    break;
                case ActivityRestrictionKind.StartNotEarlierThan:
                    networkNode.EarliestStart = ProjectDurationScheduler.CalculateDurationInDays(context.Project, context.ProjectWorkingDayCalculator, context.StartDate, activity.RestrictionDate.Value);
                    break;
                // Example: a restriction date 10 days after the start and Duration 3 give
                // LatestStart 10 and LatestFinish 13, while EarliestStart follows the current
                // StartDate. Restriction kinds not listed leave the node unchanged.
                case ActivityRestrictionKind.StartNotLaterThan:
                    networkNode.LatestStart = ProjectDurationScheduler.CalculateDurationInDays(context.Project, context.ProjectWorkingDayCalculator, context.StartDate, activity.RestrictionDate.Value);
                    networkNode.LatestFinish = networkNode.LatestStart + networkNode.Duration;
                    networkNode.EarliestStart = ProjectDurationScheduler.CalculateDurationInDays(context.Project, context.ProjectWorkingDayCalculator, context.StartDate, activity.StartDate);
                    break;
            }
        }

        /// <summary>
        /// True only when the ids of both the source and the target are in the list; each
        /// List.Contains call scans the list.
        /// </summary>
        internal bool IsControlFlowAConnectionBetweenLeafActivities(ControlFlow controlFlow, List<Int64> leafActivityIdList)
        {
            return leafActivityIdList.Contains(controlFlow.SourceActivity.Id) && leafActivityIdList.Contains(controlFlow.TargetActivity.Id);
        }

        /// <summary>
        /// Matches the whole id text inside HierarchicalOwnerId, for the source side and
        /// the target side independently.
        /// </summary>
        internal bool IsControlFlowBasedOnParentOfLeafActivities(List<Activity> sourceActivities, List<Activity> targetActivities, ControlFlow controlFlow)
        {
            // The target side is checked only after some source activity's owner path has matched
            // the flow's source id; an empty list on either side gives false.
            var isControlFlowBasedOnParentOfLeafActivitiesSource = sourceActivities.Any(cur => OwnerPathContainsId(cur.HierarchicalOwnerId, controlFlow.SourceActivity.Id));
            return isControlFlowBasedOnParentOfLeafActivitiesSource && targetActivities.Any(cur => OwnerPathContainsId(cur.HierarchicalOwnerId, controlFlow.TargetActivity.Id));
        }

        /// <summary>
        /// The path is built as "1,23,456,", each id followed by a comma, so with a comma put in
        /// front every id is found as ",id,".
        /// </summary>
        private static bool OwnerPathContainsId(string hierarchicalOwnerId, Int64 id)
        {
            // Example: path "1,23,456," becomes ",1,23,456,", so id 23 matches ",23," and id 1
            // matches ",1,", while id 2 or 3 finds no match even though those digits occur in the
            // path.
            return ("," + hierarchicalOwnerId).Contains("," + id + ",");
        }
    }
}
