using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Graphs;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
	internal partial class ProjectScheduler
	{
		/// <summary>
		/// Schedules all the parent activities in the network
		/// </summary>
		internal void ScheduleParentActivities(ProjectSchedulingMode projectSchedulingMode)
		{
			bool penalizeParentDateChangesByRootPattern = SchedulingCoreObjectsHandler.RootPattern != null;
			int rootPattern = penalizeParentDateChangesByRootPattern ? 1 : 0;
			// With a root pattern the range starts one higher and stops before index 1. For
			// example, Count 3 gives i = 4, 3, 2; without a root pattern it gives 3, 2, 1. Levels
			// are walked from the highest index down.
			for (int i = SchedulingCoreObjectsHandler.ParentActivities.Count + rootPattern; i >= 1; i--)
			{
				// Index 1 holds the root level when a root pattern exists, and the root is never
				// rescheduled here.
				if (penalizeParentDateChangesByRootPattern && i == 1)//Skiping Root activity
				{
					break;
				}
				foreach (var parentActivity in SchedulingCoreObjectsHandler.ParentActivities[i].Distinct())
				{
					// && binds tighter than ||. Outside TotalProject mode, only unfinished parents
					// whose HierarchicalOwnerId is a prefix of some changed activity's id are
					// handled, i.e. ancestors of changed activities or the changed activity
					// itself.
					if (projectSchedulingMode == ProjectSchedulingMode.TotalProject || !parentActivity.IsFinished && ChangedActivities.Any(a => a.HierarchicalOwnerId.StartsWith(parentActivity.HierarchicalOwnerId)))
					{
						// A parent without children keeps its dates. Its flag can only be
						// re-evaluated when already set, so it may clear but is never raised here.
						if (!parentActivity.GetChildActivities(SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher).Any())
						{
							if (parentActivity.RestrictionNotPossible)
							{
								//Also with counting the influence from parent activities that do not have children we have to
								// check if the restriction is still not possible
								IDictionary<Activity, List<ControlFlow>> parentPredecessors;
								var relativeControlFlows = SchedulingCoreObjectsHandler.NetworkPlan.InputIncidenceLists.TryGetValue(parentActivity, out parentPredecessors)
									? parentPredecessors.Values.SelectMany(list => list).ToList()
									: new List<ControlFlow>();
								// This flag update is not persisted, because the loop continues
								// without PersistActivity.
								parentActivity.RestrictionNotPossible = relativeControlFlows.Any(cf => IsControlFlowRestrictionFailed(parentActivity, cf));
							}

							continue;
						}

						bool changed;

						var scheduler = new ParentActivityDateScheduler(SchedulingCoreObjectsHandler, parentActivity);
						changed = scheduler.Schedule();

						//Schedule has to be done at first there to have the new ParentActivity certain child as start or end of their date scheduling calculation

						var hasUnfinishedRestrictedChildActivities = parentActivity.GetChildActivities(SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher).Any(ch => ch.RestrictionNotPossible && !ch.IsFinished);

						// Manual parents also fail when an incoming control flow restriction
						// cannot be met. Automatic parents only mirror their children.
						if (parentActivity.SchedulingKind == ActivitySchedulingKind.ManualScheduling)
						{
							var restrictionNotPossibleVar = parentActivity.RestrictionNotPossible;
							if (SchedulingCoreObjectsHandler.NetworkPlan.InputIncidenceLists.ContainsKey(parentActivity))
							{
								var relativeControlFlows = SchedulingCoreObjectsHandler.NetworkPlan.InputIncidenceLists[parentActivity].Values.SelectMany(list => list).ToList();

								parentActivity.RestrictionNotPossible = hasUnfinishedRestrictedChildActivities ||
								                                        relativeControlFlows.Any(cf =>
									                                        IsControlFlowRestrictionFailed(parentActivity, cf));

							}
							else
							{
								parentActivity.RestrictionNotPossible = hasUnfinishedRestrictedChildActivities;
							}

							// A flip of the flag alone is enough to persist the parent even if its
							// dates did not move.
							if (restrictionNotPossibleVar != parentActivity.RestrictionNotPossible)
							{
								changed = true;
							}
						}
						else if (parentActivity.RestrictionNotPossible != hasUnfinishedRestrictedChildActivities)
						{
							parentActivity.RestrictionNotPossible = hasUnfinishedRestrictedChildActivities;
							changed = true;
						}
						
						// ChangedActivities grows here as well, so parents at lower indexes see
						// changes made at higher ones.
						if (changed)
						{
							PersistActivity(scheduler);
						}
					}
				}
			}
		}

		/// <summary>
		/// Schedules all activities that are connected with the given activity and have no OutputControlFlows. The activities
		/// are sorted by end date and hierarchical owner id to determine the scheduling order. First the ALAP activities are scheduled
		/// and then all other activities.
		/// </summary>
		/// <param name="changedActivity">Activity that had a changed start or end date</param>
		/// <param name="scheduleOnlyAlapActivities">schedule only ALAP activities</param>
		/// <param name="changedActivityIds">List of persisted activities during this scheduling procedure</param>
		/// <param name="activityIdsToSkip">List of activities that has to skipped during scheduling because they already scheduled</param>
		private void ScheduleActivityDatesBackward(Activity changedActivity, bool scheduleOnlyAlapActivities, ref HashSet<long> changedActivityIds, params long[] activityIdsToSkip)
		{
			List<Activity> allStartActivities = new List<Activity>();
			if (changedActivity != null)
			{
				allStartActivities.Add(changedActivity);
			}
			allStartActivities.AddRange(NetworkPlan.FinalVertices);
			allStartActivities.AddRange(NetworkPlan.StartVertices);
			// Distinct avoids scheduling twice when the changed activity is also a start or final
			// vertex. The latest end date is taken first, with ties broken by HierarchicalOwnerId.
			var queue = new Queue<Activity>(allStartActivities.Distinct().OrderByDescending(activity => activity.EndDate).ThenBy(activity => activity.HierarchicalOwnerId));

			// The vertices were copied into the queue before clearing. The recursion refills
			// StartVertices through AddStartActivity with the activities where backward scheduling
			// stopped, and these feed the next step.
			NetworkPlan.ClearStartVertices();

			while (queue.Count > 0)
			{
				var activity = queue.Dequeue();

				// Parents are skipped because their dates come from rolling up their children.
				if (activityIdsToSkip.Contains(activity.Id) || activity.GetChildActivities(SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher).Any())
					continue;

				// Each start activity opens its own branch with an empty list of processed flows.
				// Input activities are always followed unless only ALAP activities are scheduled.
				ScheduleActivityDatesBackward(activity, !scheduleOnlyAlapActivities, scheduleOnlyAlapActivities, ref changedActivityIds, activity, new List<long>());
			}
		}

		/// <summary>
		/// Call of this method is recursive.<br />
		/// Schedules the given activity to its successors. The recursive call is done to the predecessors of the activity. -for each of them the scheduling is called.
		/// The activities are stored in the <see cref="NetworkPlan.StartVertices" /> which is used for the next scheduling step.
		/// </summary>
		/// <param name="activity">Activity to schedule.</param>
		/// <param name="alwaysScheduleInputActivities">if set to true these activities are always scheduled.</param>
		/// <param name="scheduleOnlyAlapActivities">if set to true only ALAP activities are scheduled.</param>
		/// <param name="changedActivityIds">List of persisted activities during this scheduling procedure.</param>
		/// <param name="schedulingBranchStartActivity">Identifies the current scheduling branch.</param>
		/// <param name="processedControlFlows">Identifies the already processed control flows.</param>
		private void ScheduleActivityDatesBackward(Activity activity, bool alwaysScheduleInputActivities, bool scheduleOnlyAlapActivities, ref HashSet<long> changedActivityIds,
			Activity schedulingBranchStartActivity, IList<long> processedControlFlows)
		{
			if (IsParent(activity)) { return; }
			if (activity.SchedulingKind == ActivitySchedulingKind.ManualScheduling) { return; }

			// In the ALAP-only pass, non-ALAP activities and ALAP activities already ending on the
			// project end date are left untouched. They are kept as start vertices for the later
			// pass.
			if (scheduleOnlyAlapActivities && (activity.Restriction != ActivityRestrictionKind.AsLateAsPossible || SchedulingCoreObjectsHandler.EndDate == activity.EndDate))
			{
				AddStartActivity(activity);
				return;
			}
			
			//Schedule has to be done at first there to have the new projectActivites start or end date date for the inputactivities scheduling calculation
			var scheduler = new BackwardActivityDateScheduler(SchedulingCoreObjectsHandler, activity);
			// When CanSchedule is false, Schedule is not called at all and the activity counts as
			// unchanged.
			bool changed = CanSchedule(activity) && scheduler.Schedule();

			//An not changed activity has probably it's place in a scheduling branch from that not changed activity to the next changed activity or
			//an activity with no changes in its affecting input sub network. Anyway here the scheduling is continued
			if (changed || alwaysScheduleInputActivities)
			{
				if (changed)
				{
					changedActivityIds.Add(activity.Id);
					PersistActivity(scheduler);
					NetworkPlan.RemoveStartVertex(activity);
				}

				IDictionary<Activity, List<ControlFlow>> predecessors;
				if (NetworkPlan.InputIncidenceLists.TryGetValue(activity, out predecessors) && predecessors.Count > 0)
				{
					// Recursion happens only if at least one predecessor is neither Manual nor
					// Complex. Otherwise the activity becomes a start vertex.
					var testPredecessors = predecessors.Any(
						predecessor =>
							predecessor.Key.SchedulingKind != ActivitySchedulingKind.ManualScheduling &&
							predecessor.Key.SchedulingKind != ActivitySchedulingKind.Complex);
					if (testPredecessors)
					{
						// This use of IList is necessary to work with LINQ methods. Additionally, the IList interface must be implemented
						// instead of using List to allow the assignment in the execution of the LINQ methods.
						IList<Activity> predecessorsList;
						IList<Activity> visitedIncidenceListKeys = new List<Activity>();
						// Recursive scheduling may add keys to this activity's incidence list. The
						// loop repeats until the key count no longer grows, and the visited list
						// keeps each predecessor from being scheduled twice.
						do
						{
							predecessorsList = new List<Activity>(predecessors.Keys);

							// The input incidence Dictionary sorted by EndDate and StartDate to have a order for BackwardScheduling
							// This is important especially for banches and non ascending named activities because their StartDate and EndDate is the Project StartDate and EndDate
							var orderedIncidenceKeys = predecessorsList.OrderByDescending(a => a.EndDate).ThenByDescending(a => a.StartDate);
							foreach (var predecessor in orderedIncidenceKeys)
							{
								if (visitedIncidenceListKeys.Contains(predecessor))
									continue;
								else
									visitedIncidenceListKeys.Add(predecessor);

								// From an unchanged activity only ALAP predecessors are followed,
								// since they may still move towards the later dates.
								if (!changed && predecessor.Restriction != ActivityRestrictionKind.AsLateAsPossible)
									continue;

								// FetchForUpdate() or FetchActivity() (a prefetch method) is necessary because we do not have a NHibernate session. 
								// The Activity is in Detached State and will throw an ObjectOptimisticLockingFailedException on SaveOrUpdate()
								FetchActivity(predecessor, false);

								// The dictionary is re-read because the recursion may have
								// replaced it.
								predecessors = NetworkPlan.InputIncidenceLists[activity];
								var relativeControlFlows = predecessors[predecessor];

								// A flow already taken on this path means the path came back on
								// itself. The exception text carries the message key and the two
								// activity names separated by "|".
								IEnumerable<long> recursiveCFs = relativeControlFlows.Select(cf => cf.Id).Intersect(processedControlFlows);
								if (recursiveCFs.Any())
								{
									var wrongCF = relativeControlFlows.FirstOrDefault(cf => recursiveCFs.Contains(cf.Id));
									throw new Exception(string.Format("_MESSAGE_|ActivityComponent_Exceptions_RecursiveControlFlow|{0}|{1}"
										, wrongCF.SourceActivity.Name, wrongCF.TargetActivity.Name));
								}

								// A flow from the branch start activity closes a loop back to the
								// start of the branch.
								var recursiveCF =
									relativeControlFlows.FirstOrDefault(flow => flow.SourceActivity == schedulingBranchStartActivity);
								if (recursiveCF != null)
								{
									throw new Exception(string.Format("_MESSAGE_|ActivityComponent_Exceptions_RecursiveControlFlow|{0}|{1}"
										, recursiveCF.SourceActivity.Name, recursiveCF.TargetActivity.Name));
								}

								if (predecessor != schedulingBranchStartActivity)
								{
									//Enter  with start activity new branch
									var recursiveProcessedControlFlows = processedControlFlows.ToList();
									recursiveProcessedControlFlows.AddRange(relativeControlFlows.Select(cf => cf.Id));
									ScheduleActivityDatesBackward(predecessor, false, scheduleOnlyAlapActivities, ref changedActivityIds, schedulingBranchStartActivity, recursiveProcessedControlFlows);
								}
							}
						} while (predecessorsList.Count != predecessors.Count);

						// The return keeps an activity whose predecessors were followed out of the
						// start vertices.
						return;
					}
				}
			}

			AddStartActivity(activity);
		}

		private void PersistActivity(BaseActivityDateScheduler activityDateScheduler)
		{
			ChangedActivities.Add(activityDateScheduler.ScheduleBaseActivity);
			// The activities are detached, so Update attaches them to the session for saving.
			NHibernateSession.Update(activityDateScheduler.ScheduleBaseActivity);
		}

		/// <summary>
		/// Schedules all activities that are connected with the given activity and have no output control flows. First the ALAP given activities are scheduled with setting the relevant fields
		/// in the activity. After all ALAP start activities were scheduled the other activities are scheduled.
		/// </summary>
		/// <param name="changedActivity">Activity that had a changed start or end date.</param>
		/// <param name="scheduleAllBackwardActivities">if set to true also not changed backward activities are scheduled and set final.</param>
		/// <param name="changedActivityIds">List of activities that were changed.</param>
		private void ScheduleActivityDatesForward(Activity changedActivity, bool scheduleAllBackwardActivities, ref HashSet<long> changedActivityIds)
		{
			List<Activity> allStartActivities = new List<Activity>();
			if (changedActivity != null)
			{
				allStartActivities.Add(changedActivity);
			}
			allStartActivities.AddRange(NetworkPlan.StartVertices);
			allStartActivities.AddRange(NetworkPlan.FinalVertices);
			// The stack pops the earliest start date first, because it was filled in descending
			// order.
			var stack = new Stack<Activity>(allStartActivities.Distinct().OrderByDescending(activity => activity.StartDate).ThenBy(activity => activity.HierarchicalOwnerId));

			while (stack.Count > 0)
			{
				var activity = stack.Pop();

				// Only automatic parents have their children pushed. The parent itself is
				// scheduled right after the push, and its children follow before any other start
				// activity.
				if (activity.GetChildActivities(SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher).Any() && activity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling)
				{
					PushChildActivities(activity, stack);
				}

				ScheduleActivityDatesForward(activity, scheduleAllBackwardActivities, ref changedActivityIds, activity, new List<long>());
			}
		}

		private void PushChildActivities(Activity startActivity, Stack<Activity> activitiesToSchedule)
		{
			// Each child is pushed before its descendants, so the descendants pop before the
			// child. Among siblings, the earliest start pops first.
			foreach (var activity in startActivity.GetChildActivities(SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher).OrderByDescending(a => a.StartDate).ThenByDescending(a => a.EndDate))
			{
				activitiesToSchedule.Push(activity);
				PushChildActivities(activity, activitiesToSchedule);
			}
		}
	}
}
