/*
 * Collapses a computed network plan so that it shows only the activities the caller wants visible.
 * SimplifyNetworkPlan first drops virtual nodes. When a visibility set is given, it then folds
 * each collapsed summary's descendant nodes into one summary node and removes hidden leaf nodes.
 * Every folded edge is recorded in an old-to-new edge map, so that ReplaceNetworkPaths can
 * redirect stored paths. Fixed summaries (manual or finish-fixed with children) reuse their
 * existing earliest node, while other summaries get a new node spanning their targetable children.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Graphs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System.Collections.Generic;
using System.Linq;
using IxtevoDiagrams = Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
	internal partial class ProjectScheduler
	{
		/// <summary>
		/// Narrows sources to activities with no outgoing control flow and no children, and narrows
		/// targets to activities with no incoming control flow. A side is replaced, and the flag
		/// raised, only when its filter keeps at least one activity; otherwise that list and the
		/// flag are left as they were.
		/// </summary>
		internal void DeriveParentToLeaf(ProjectPlanBranchFetcher projectPlanBranchFetcher, ref List<Activity> sourceActivities, ref List<Activity> targetActivities, ref bool isDerivedByParent)
		{
			var sourceLeaves = sourceActivities.Where(cur => !projectPlanBranchFetcher.GetOutputControlFlows(cur).Any() && !cur.GetChildActivities(projectPlanBranchFetcher).Any()).ToList();
			if (sourceLeaves.Any())
			{
				isDerivedByParent = true;
				// The old list object is cleared before the ref variable is repointed, so any
				// other holder of that list sees it emptied.
				sourceActivities.Clear();
				sourceActivities = sourceLeaves;
			}

			var targetLeaves = targetActivities.Where(cur => !projectPlanBranchFetcher.GetInputControlFlows(cur).Any()).ToList();
			if (targetLeaves.Any())
			{
				isDerivedByParent = true;
				targetActivities.Clear();
				targetActivities = targetLeaves;
			}
		}

		/// <summary>
		/// True only for manual or finish-fixed scheduling, and only when the caller reports that
		/// the sources were derived.
		/// </summary>
		internal bool SourceHasAFixedParent(ActivitySchedulingKind schedulingKind, bool isDerived)
		{
			return (schedulingKind == ActivitySchedulingKind.ManualScheduling || schedulingKind == ActivitySchedulingKind.FinishFixed) && isDerived;
		}

		private bool ActivityIsFixed(Activity activity)
		{
			// A null activity counts as not fixed, so ActivityHasFixedParent can pass a missing
			// parent straight through.
			return activity is null ? false : activity.SchedulingKind == ActivitySchedulingKind.ManualScheduling || activity.SchedulingKind == ActivitySchedulingKind.FinishFixed;
		}

		private bool ActivityHasFixedParent(Activity activity)
		{
			return activity is null ? false : activity.Parent is null ? false : ActivityIsFixed(activity.Parent);
		}

		/// <summary>
		/// A summary counts as fixed only if it is fixed itself and the fetcher reports at least
		/// one child for it.
		/// </summary>
		private bool ActivityIsFixedSummary(ProjectPlanBranchFetcher projectPlanBranchFetcher, Activity activity)
		{
			return ActivityIsFixed(activity) && projectPlanBranchFetcher.GetChildActivities(activity).Count() > 0;
		}

		/// <summary>
		/// Working-day count between the source's end date and the parent's end date, using the
		/// project's calendar from the context.
		/// </summary>
		internal int CalculateAdditionalEdgeDelayDuration(NetworkPlanContext context, Activity sourceActivity, Activity parentActivity)
		{
			return ProjectDurationScheduler.CalculateDurationInDays(sourceActivity.Project, context.ProjectWorkingDayCalculator, sourceActivity.EndDate, parentActivity.EndDate);
		}

		/// <summary>
		/// Relationship types outside these four cases leave the edge's DelayType unchanged.
		/// </summary>
		internal void DetermineNetworkEdgeRelationShipType(NetworkEdge networkEdge, ControlFlow controlFlow)
		{
			switch (controlFlow.RelationshipType)
			{
				case ControlFlowRelationshipType.FinishToStart:
					networkEdge.DelayType = NetworkEdgeRelationShipType.FinishStart;
					break;
				case ControlFlowRelationshipType.FinishToFinish:
					networkEdge.DelayType = NetworkEdgeRelationShipType.FinishFinish;
					break;
				case ControlFlowRelationshipType.StartToStart:
					networkEdge.DelayType = NetworkEdgeRelationShipType.StartStart;
					break;
				case ControlFlowRelationshipType.StartToFinish:
					networkEdge.DelayType = NetworkEdgeRelationShipType.StartFinish;
					break;
			}
		}

		internal void SimplifyNetworkPlan(ProjectPlanBranchFetcher projectPlanBranchFetcher, NetworkPlanContext context, IxtevoDiagrams.NetworkPlan networkPlan, IEnumerable<long> visibleActivityIds)
		{
			// Remove virtual nodes
			SimplifyVirtualNodes(networkPlan);

			// A null visibility set means that only the virtual-node cleanup applies.
			if (visibleActivityIds != null)
			{
				bool modified = false;

				// The activity tree is flattened once, so that lookups by id can use the
				// dictionaries below.
				IEnumerable<Activity> activities = context.Activity.WithChildren(a => a.GetChildActivities(projectPlanBranchFetcher)).ToList();
				var activityIdToActivity = activities.ToDictionary(a => a.Id, a => a);
				// Every visible id must belong to this activity tree, or the indexer throws;
				// duplicate ids make ToDictionary throw.
				var visibleIdToActivity = visibleActivityIds.ToDictionary(id => id, id => activityIdToActivity[id]);

				// Gather summary activities which have summarized childs.
				var summaryActivities = activities.Where(a => a.GetChildActivities(projectPlanBranchFetcher).Count() > 0 && visibleIdToActivity.ContainsKey(a.Id) && !visibleIdToActivity.Values.Any(v => v != a && v.HierarchicalOwnerId.StartsWith(a.HierarchicalOwnerId)));
				// A summary is collapsed when it is visible and no other visible activity has a
				// HierarchicalOwnerId prefixed by its own, meaning that no descendant is shown.
				foreach (Activity summaryActivity in summaryActivities)
				{
					if (ActivityIsFixedSummary(projectPlanBranchFetcher, summaryActivity))
					{
						SimplifyFixedSummary(networkPlan, summaryActivity);
					}
					else
					{
						SimplifyNonFixedSummary(projectPlanBranchFetcher, networkPlan, summaryActivity);
					}

					modified = true;
				}

				// Gather leaf activities which have summarized parents.
				var leafActivities = activities.Where(a => a.GetChildActivities(projectPlanBranchFetcher).Count() == 0 && !visibleIdToActivity.ContainsKey(a.Id));
				// Summaries are processed first, so that their children's edges are rerouted
				// before hidden leaves that are not under a collapsed summary are dropped.
				foreach (Activity leafActivity in leafActivities)
				{
					SimplifyLeafActivity(networkPlan, leafActivity);

					modified = true;
				}

				// Reindexing runs only when nodes were replaced or removed.
				if (modified)
					networkPlan.ReIndexNodes();
			}
		}

		private void SimplifyVirtualNodes(IxtevoDiagrams.NetworkPlan networkPlan)
		{
			var virtualNodes = networkPlan.Nodes.Where(n => n.IsVirtual).ToList();
			foreach (NetworkNode node in virtualNodes)
			{
				networkPlan.RemoveNode(node);
			}
		}

		private void SimplifyFixedSummary(IxtevoDiagrams.NetworkPlan networkPlan, Activity summaryActivity)
		{
			// A fixed summary is expected to have two nodes under its id, with indexes 1 and 2;
			// the first one survives as the merged node.
			NetworkNode summaryEarliestNode = networkPlan.GetNodeById(summaryActivity.Id, 1);
			NetworkNode summaryLatestNode = networkPlan.GetNodeById(summaryActivity.Id, 2);

			NetworkNode summaryNode = summaryEarliestNode;
			summaryNode.Name = summaryActivity.Name;
			summaryNode.EarliestFinish = summaryLatestNode.EarliestFinish;
			summaryNode.LatestFinish = summaryLatestNode.LatestFinish;
			// For example, if the earliest node starts at 10 and the latest node's EarliestFinish
			// is 25, the merged duration is 15.
			summaryNode.Duration = summaryNode.EarliestFinish - summaryNode.EarliestStart;
			summaryNode.FreeBuffer = summaryLatestNode.FreeBuffer;

			Dictionary<NetworkEdge, NetworkEdge> edgeSubstitute = new Dictionary<NetworkEdge, NetworkEdge>();
			// The latest node's outgoing edges are copied onto the merged node before that node is
			// removed, because removing it would otherwise lose those successors.
			foreach (NetworkEdge outgoingEdge in summaryLatestNode.OutgoingEdges)
			{
				NetworkEdge newEdge = new NetworkEdge()
				{
					DelayDuration = outgoingEdge.DelayDuration,
					DelayType = outgoingEdge.DelayType,
					IsCritical = outgoingEdge.IsCritical,
					IsDerived = outgoingEdge.IsDerived,
					Source = summaryNode,
					Target = outgoingEdge.Target
				};

				networkPlan.AddEdge(newEdge);
			}

			networkPlan.RemoveNode(summaryLatestNode);

			// Child nodes are removed only after their boundary edges have been rebuilt onto the
			// summary node.
			IEnumerable<NetworkNode> childNodes = AddSimplifiedEdgesForChildNodes(networkPlan, summaryActivity, summaryNode, edgeSubstitute);
			foreach (NetworkNode childNode in childNodes)
			{
				networkPlan.RemoveNode(childNode);
			}

			// Replace any paths referencing to replaced edges.
			ReplaceNetworkPaths(networkPlan, edgeSubstitute);
		}

		private void SimplifyNonFixedSummary(ProjectPlanBranchFetcher projectPlanBranchFetcher, IxtevoDiagrams.NetworkPlan networkPlan, Activity summaryActivity)
		{
			// A non-fixed summary has no node of its own, so a new node is built from the
			// activity.
			NetworkNode summaryNode = new NetworkNode()
			{
				Id = summaryActivity.Id,
				Name = summaryActivity.Name,
				IsFinished = summaryActivity.IsFinished,
				MappedObject = summaryActivity
			};

			// Find target activities and corresponding graph node.
			var targetActivities = GetTargetableChildActivities(projectPlanBranchFetcher, summaryActivity).ToDictionary(a => a.Id, a => a);
			var targetNodes = networkPlan.Nodes.Where(n => targetActivities.ContainsKey(n.Id)).ToList();

			// Set earliest start, latest finish and duration
			bool initialized = true;
			int latestEarliestFinish = 0;
			// On the first iteration the initialized flag forces EarliestStart and LatestFinish to
			// be copied from that node. Later iterations keep the minimum EarliestStart and the
			// maximum LatestFinish, while the largest EarliestFinish is tracked from 0.
			foreach (NetworkNode targetNode in targetNodes)
			{
				if (initialized || summaryNode.EarliestStart > targetNode.EarliestStart)
				{
					summaryNode.EarliestStart = targetNode.EarliestStart;
				}
				if (initialized || summaryNode.LatestFinish < targetNode.LatestFinish)
				{
					summaryNode.LatestFinish = targetNode.LatestFinish;
				}
				if (latestEarliestFinish < targetNode.EarliestFinish)
				{
					latestEarliestFinish = targetNode.EarliestFinish;
				}

				initialized = false;
			}

			// For example, targets with starts 3 and 5, finishes 8 and 12, and latest finishes 10
			// and 14 give a start of 3, a duration of 9, a finish of 12 and a latest start of 5.
			int duration = latestEarliestFinish - summaryNode.EarliestStart;
			summaryNode.EarliestFinish = summaryNode.EarliestStart + duration;
			summaryNode.LatestStart = summaryNode.LatestFinish.Value - duration;
			summaryNode.Duration = duration;

			networkPlan.AddNode(summaryNode);

			Dictionary<NetworkEdge, NetworkEdge> edgeSubstitute = new Dictionary<NetworkEdge, NetworkEdge>();

			IEnumerable<NetworkNode> childNodes = AddSimplifiedEdgesForChildNodes(networkPlan, summaryActivity, summaryNode, edgeSubstitute);
			foreach (NetworkNode childNode in childNodes)
			{
				networkPlan.RemoveNode(childNode);
			}

			// Replace any paths referencing to replaced edges.
			ReplaceNetworkPaths(networkPlan, edgeSubstitute);
		}

		private void SimplifyLeafActivity(IxtevoDiagrams.NetworkPlan networkPlan, Activity leafActivity)
		{
			Dictionary<NetworkEdge, NetworkEdge> edgeSubstitute = new Dictionary<NetworkEdge, NetworkEdge>();

			// The null index presumably looks the node up by its activity id alone.
			var leafNode = networkPlan.GetNodeById(leafActivity.Id, null);
			networkPlan.RemoveNode(leafNode);

			// Replace any paths referencing to replaced edges.
			ReplaceNetworkPaths(networkPlan, edgeSubstitute);
		}

		/// <summary>
		/// Child nodes are those mapped to an activity whose HierarchicalOwnerId starts with the
		/// summary's, excluding the summary node itself. Only edges that cross this boundary are
		/// rebuilt: one FinishFinish edge per distinct outside source or target, without a delay
		/// duration. The new edge is marked critical if any edge it replaces is critical. New edges
		/// are added only after the loops, so the child edge lists are not changed while they are
		/// being read.
		/// </summary>
		private IEnumerable<NetworkNode> AddSimplifiedEdgesForChildNodes(IxtevoDiagrams.NetworkPlan networkPlan, Activity summaryActivity, NetworkNode summaryNode, Dictionary<NetworkEdge, NetworkEdge> edgeSubstitute)
		{
			// Find all nodes that represents one of summary's child activities.
			var childNodes = networkPlan.Nodes.Where(n => n.Id != summaryNode.Id && n.MappedObject != null && ((Activity)n.MappedObject).HierarchicalOwnerId.StartsWith(summaryActivity.HierarchicalOwnerId)).ToList();

			// Simplify onward edges.
			List<NetworkEdge> newEdges = new List<NetworkEdge>();
			bool isSourceFreeBufferSet = true;
			foreach (NetworkNode childNode in childNodes)
			{
				// Incoming edges
				foreach (var edge in childNode.IncomingEdges.Where(e => !childNodes.Contains(e.Source) && e.Source.Id != summaryNode.Id))
				{
					// Several child edges from the same outside source share one new edge, and
					// each original edge is mapped to it.
					NetworkEdge newEdge = newEdges.FirstOrDefault(e => e.Source == edge.Source && e.Target == summaryNode);
					if (newEdge is null)
					{
						newEdge = new NetworkEdge()
						{
							DelayType = NetworkEdgeRelationShipType.FinishFinish,
							Source = edge.Source,
							Target = summaryNode
						};

						newEdges.Add(newEdge);
					}

					// Dictionary.Add throws if an edge is mapped twice; each crossing edge is
					// visited once, because it has a single target or source.
					edgeSubstitute.Add(edge, newEdge);

					if (edge.IsCritical)
					{
						newEdge.IsCritical = true;
					}

					// The outside source's free buffer can only shrink, down to the gap between
					// the summary start and its finish, clamped at 0.
					int freeBuffer = newEdge.Target.EarliestStart - newEdge.Source.EarliestFinish;
					if (freeBuffer < 0)
						freeBuffer = 0;

					if (newEdge.Source.FreeBuffer > freeBuffer)
					{
						newEdge.Source.FreeBuffer = freeBuffer;
					}
				}

				// Outgoing edges
				foreach (var edge in childNode.OutgoingEdges.Where(e => !childNodes.Contains(e.Target) && e.Target.Id != summaryNode.Id))
				{
					NetworkEdge newEdge = newEdges.FirstOrDefault(e => e.Source == summaryNode && e.Target == edge.Target);
					if (newEdge is null)
					{
						newEdge = new NetworkEdge()
						{
							DelayType = NetworkEdgeRelationShipType.FinishFinish,
							Source = summaryNode,
							Target = edge.Target
						};

						newEdges.Add(newEdge);
					}

					edgeSubstitute.Add(edge, newEdge);

					if (edge.IsCritical)
					{
						newEdge.IsCritical = true;
					}

					// For example, with successor starts of 20 and 17 and a summary finish of 18,
					// the gaps are 2 and -1, so the buffers are 2 and 0, and the summary's
					// FreeBuffer ends at 0.
					int freeBuffer = newEdge.Target.EarliestStart - newEdge.Source.EarliestFinish;
					if (freeBuffer < 0)
						freeBuffer = 0;

					// The flag is set once for all children, so the minimum is taken across all
					// children.
					if (isSourceFreeBufferSet || newEdge.Source.FreeBuffer > freeBuffer)
					{
						newEdge.Source.FreeBuffer = freeBuffer;
						isSourceFreeBufferSet = false;
					}
				}
			}

			// The child nodes are returned so that the caller removes them after these edges
			// exist.
			foreach (var newEdge in newEdges)
			{
				networkPlan.AddEdge(newEdge);
			}

			return childNodes;
		}
	}
}
