/*
 * Rewrites a network plan's paths after its edges have been substituted or removed, and carries
 * the inputs a project scheduling run needs. ReplaceNetworkPaths takes a map from old to new
 * edges, swaps those edges inside each stored path and drops any edge that is no longer in the
 * plan's edge set. NetworkPlanContext bundles the activity, its project, a date window and a
 * working-day calculator built from the session.
 */
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Graphs;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
    internal partial class ProjectScheduler
    {
        internal enum ProjectSchedulingMode
        {
            Schedule, Reschedule,
            TotalProject,
            ScheduleASAPActivitiesAsStandardBehaviour
        }
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ProjectScheduler));

        /// <summary>
        /// Changes only paths that contain a substituted or missing edge, rebuilding each of them
        /// in place as a new NetworkPath. Paths with no such edge keep their original object.
        /// </summary>
        private void ReplaceNetworkPaths(NetworkPlan networkPlan, Dictionary<NetworkEdge, NetworkEdge> edgeSubstitute)
        {
            // Gives constant-time membership checks for each path edge. ToDictionary throws if
            // Edges holds two edges that compare equal.
            Dictionary<NetworkEdge, NetworkEdge> planEdges = networkPlan.Edges.ToDictionary(e => e);

            for (int i = 0; i < networkPlan.Paths.Count; i++)
            {
                bool updatePath = false;
                List<NetworkEdge> pathEdges = networkPlan.Paths[i].Edges.ToList();
                // Walks backwards so that RemoveAt only shifts entries that have already been
                // visited. An edge such as the one at index 2 can then be dropped without skipping
                // the edge that moves into its slot.
                for (int j = pathEdges.Count - 1; j >= 0; j--)
                {
                    NetworkEdge existingEdge = pathEdges[j];
                    // Substitution is tested first, so a mapped edge is swapped even if it has
                    // also left the plan. The substitute itself is not checked against planEdges.
                    if (edgeSubstitute.ContainsKey(existingEdge))
                    {
                        pathEdges.RemoveAt(j);
                        pathEdges.Insert(j, edgeSubstitute[existingEdge]);
                        updatePath = true;
                    }
                    else if (!planEdges.ContainsKey(pathEdges[j]))
                    {
                        // The underlying edge and edges to it can have been deleted during the calculation of edge substitutes
                        // if it was determined that this edge can never be on a critical path
                        pathEdges.RemoveAt(j);
                        updatePath = true;
                    }
                }
                if (updatePath)
                {
                    // Replaces the path at the same index, so the path order and the loop index i
                    // stay valid.
                    networkPlan.Paths.RemoveAt(i);
                    networkPlan.Paths.Insert(i, new NetworkPath(pathEdges));
                }
            }
        }

        internal class NetworkPlanContext
        {
            /// <summary>
            /// When startDate or endDate is null, it falls back to the activity's own dates. The
            /// working-day calculator is built from the activity's project.
            /// </summary>
            internal static NetworkPlanContext Create(ISession session, Activity contextActivity, DateTime? startDate = null, DateTime? endDate = null, bool copyCurrentStateIcon = false)
            {
                var projectCalendar = contextActivity.Project;
                return new NetworkPlanContext(contextActivity, startDate ?? contextActivity.StartDate, endDate ?? contextActivity.EndDate, new ProjectWorkingDayCalculator(projectCalendar, session), copyCurrentStateIcon);
            }

            internal NetworkPlanContext(Activity activity, DateTime startDate, DateTime endDate, ProjectWorkingDayCalculator projectWorkingDayCalculator, bool copyCurrentStateIcon = false)
            {
                Activity = activity;
                Project = activity.Project;
                StartDate = startDate;
                EndDate = endDate;
                ProjectWorkingDayCalculator = projectWorkingDayCalculator;
                CopyCurrentStateIcon = copyCurrentStateIcon;
            }
            internal Activity Activity { get; private set; }
            internal Project Project { get; private set; }
            internal DateTime StartDate { get; private set; }
            internal DateTime EndDate { get; private set; }
            internal ProjectWorkingDayCalculator ProjectWorkingDayCalculator { get; private set; }
            internal bool CopyCurrentStateIcon { get; private set; }
        }
    }
}
