/*
 * Runs the forward scheduling pass over a network plan of activities linked by control flows.
 * ScheduleActivityDatesForward dates one activity with a ForwardActivityDateScheduler and persists
 * the result. It then recurses depth-first into the activity's successors, carrying the ids of the
 * control flows on the current path so that a cycle throws. Activities where the walk stops become
 * final vertices, and start activities reached by the pass are removed from the start vertices.
 * DetectStartActivity seeds the start vertices by descending the activity hierarchy, and
 * GetStartASAPActivities adds childless ASAP activities without input flows as extra vertices. All
 * of these share the NetworkPlan and SchedulingCoreObjectsHandler state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Graphs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

using Activity = Ixtevo.Objectif.Components.EntityComponent.Entities.Activity;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers
{
	internal partial class ProjectScheduler
	{
		/// <summary>
		/// Schedules element and then walks its successors. changedActivityIds collects the ids of
		/// every activity whose dates changed anywhere in the recursion. processedControlFlows
		/// holds only the flows on the path from the branch start down to element.
		/// </summary>
		private void ScheduleActivityDatesForward(
			Activity element,
			bool scheduleAllBackwardActivities,
			ref HashSet<long> changedActivityIds,
			Activity schedulingBranchStartActivity,
			IList<long> processedControlFlows)
		{
			// Summary activities are dated from their children, so only control-flow-only parents
			// and roots go on past this point.
			if (IsParent(element) && !IsRoot(element) && element.SchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling)
			{
				return;
			}
			// An automatically scheduled root is not dated here and does not continue the walk to
			// any successor.
			if (IsRoot(element) && element.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling)
			{
				return;
			}

			// Manual activities keep their dates; only the workload of their existing resources is
			// recalculated, and the activity is persisted only when that reports a change. The
			// walk stops at them.
			if (element.SchedulingKind == ActivitySchedulingKind.ManualScheduling)
			{
				if (CanSchedule(element))
				{
					var fwd = new ForwardActivityDateScheduler(this.SchedulingCoreObjectsHandler, element, scheduleAllBackwardActivities);
					if (fwd.RecalculateWorkloadForExistingResources())
					{
						this.PersistActivity(fwd);
					}
				}

				return;
			}

			var scheduledActivityDates = new ForwardActivityDateScheduler(this.SchedulingCoreObjectsHandler, element, scheduleAllBackwardActivities);

			// CanSchedule is checked first, so referenced or finished activities are never passed
			// to Schedule.
			bool scheduled = this.CanSchedule(element) && scheduledActivityDates.Schedule();

			bool isBackwardScheduling = IsBackwardScheduling(this.SchedulingCoreObjectsHandler.SchedulingBaseProject);

			bool isStartActivity = this.IsStartActivity(element);
			// Once reached, a start activity stops being a start vertex whether or not its dates
			// changed.
			if (isStartActivity)
			{
				this.SchedulingCoreObjectsHandler.NetworkPlan.RemoveStartVertex(element);
			}

			// The walk continues past an unchanged activity only if it is a start activity in
			// ASAP-standard mode, or if it is MustStartOn under backward scheduling. Otherwise
			// element becomes a final vertex.
			if (scheduled || (isStartActivity && this._projectSchedulingMode == ProjectSchedulingMode.ScheduleASAPActivitiesAsStandardBehaviour) || (isBackwardScheduling && element.Restriction == ActivityRestrictionKind.MustStartOn))
			{
				if (scheduled)
				{
					changedActivityIds.Add(element.Id);
					this.PersistActivity(scheduledActivityDates);
				}

				// Element has outgoing flows to follow, so it is taken out of the final vertices;
				// the branches below re-add it where the walk ends at element.
				this.NetworkPlan.RemoveFinalVertex(element);

				if (this.NetworkPlan.OutputIncidenceLists.TryGetValue(element, out var nextActivities) && nextActivities.Count > 0)
				{
					// If every successor is manual or ALAP, nothing is recursed into, and element
					// is added as a final vertex below.
					if (nextActivities.Any(a => a.Key.SchedulingKind != ActivitySchedulingKind.ManualScheduling && a.Key.SchedulingKind != ActivitySchedulingKind.ALAP))
					{
						// Keep recursing to the last element (by sequence time) in the network plan
						var scheduledActivites = new List<Activity>();
						IList<Activity> toSchedule;
						// The successor keys are copied on each pass. If the recursion adds
						// successors to element's list, the count differs at the bottom and the
						// loop runs again. scheduledActivites makes sure each successor is visited
						// only once.
						do
						{
							toSchedule = new List<Activity>(nextActivities.Keys);

							foreach (var e in toSchedule.OrderBy(a => a.StartDate).ThenBy(a => a.EndDate))
							{
								if (!scheduledActivites.Contains(e))
								{
									this.FetchActivity(e, false);

									// The |= keeps the flag set once any non-MustStartOn successor
									// ends exactly on the handler's end date.
									this._forceProjectFinishDateCalculation |= e.Restriction != ActivityRestrictionKind.MustStartOn && e.EndDate == this.SchedulingCoreObjectsHandler.EndDate;

									// Check for cyclic constraints
									var flows = nextActivities[e];
									// Example: flow 1 runs A to B, flow 2 runs B to C, and flow 3
									// runs C back to B. Visiting C from B carries [1,2], and
									// visiting B from C carries [1,2,3]. Flow 2 from B to C then
									// intersects that list, so the call throws.
									var recursiveCFs = flows.Select(cf => cf.Id).Intersect(processedControlFlows);

									if (recursiveCFs.Any())
									{
										var recursiveControlFlow = flows.FirstOrDefault(cf => recursiveCFs.Contains(cf.Id));
										// The message is a pipe-separated key with the source and
										// target activity names.
										throw new Exception(string.Format("_MESSAGE_|ActivityComponent_Exceptions_RecursiveControlFlow|{0}|{1}", recursiveControlFlow.SourceActivity.Name, recursiveControlFlow.TargetActivity.Name));
									}

									var cyclicControlFlow = flows.FirstOrDefault(flow => flow.TargetActivity == schedulingBranchStartActivity);
									if (cyclicControlFlow != null)
									{
										throw new Exception(string.Format("_MESSAGE_|ActivityComponent_Exceptions_RecursiveControlFlow|{0}|{1}", cyclicControlFlow.SourceActivity.Name, cyclicControlFlow.TargetActivity.Name));
									}

									if (e != schedulingBranchStartActivity)
									{
										// The list is copied per successor, so sibling branches do
										// not see each other's flows. Only real cycles on one path
										// are reported.
										var newProcessedControlFlows = new List<long>(processedControlFlows);

										newProcessedControlFlows.AddRange(flows.Select(cf => cf.Id));

										var changedActivitiesCount = changedActivityIds.Count;
										bool scheduleChild = true;
										// In ASAP-standard mode, successors whose own restriction
										// keeps them later than element are not recursed into.
										// Their dates are left as they are.
										if (this._projectSchedulingMode == ProjectSchedulingMode.ScheduleASAPActivitiesAsStandardBehaviour)
										{
											if (e.Restriction == ActivityRestrictionKind.FinishNotEarlierThan || e.Restriction == ActivityRestrictionKind.MustFinishOn)
											{
												scheduleChild = false;
											}
											if (e.Restriction == ActivityRestrictionKind.MustStartOn && e.StartDate > element.EndDate)
											{
												scheduleChild = false;
											}

											// Example: element ends on day 4, and the successor
											// starts on day 6, ends on day 8, and has a
											// restriction date of day 9. Because it ends before
											// day 9, it is skipped.
											if (e.Restriction == ActivityRestrictionKind.StartNotEarlierThan && e.StartDate > element.EndDate)
											{
												var restrictionDate = e.RestrictionDate;
												if (restrictionDate.HasValue && e.EndDate < restrictionDate.Value)
												{
													scheduleChild = false;
												}
											}
										}

										if (scheduleChild)
										{
											this.ScheduleActivityDatesForward(e, scheduleAllBackwardActivities, ref changedActivityIds, schedulingBranchStartActivity, newProcessedControlFlows);
										}

										// None of the target nodes have been scheduled by this activity. This update the network plan to contain the end nodes.
										if (changedActivitiesCount == changedActivityIds.Count && !this.IsParent(element))
										{
											// An unchanged count means the recursion changed no
											// activity. Only a MustStartOn element under backward
											// scheduling is then marked final.
											if (isBackwardScheduling && element.Restriction == ActivityRestrictionKind.MustStartOn)
											{
												this.AddFinalActivity(element);
											}
										}
									}

									scheduledActivites.Add(e);
								}
							}
						} while (toSchedule.Count != nextActivities.Count);

						// Returning here skips the final-vertex call below, which is only needed
						// when no successor was followed.
						return;
					}
				}

				this.AddFinalActivity(element);
			}
			else
			{
				this.AddFinalActivity(element);
			}
		}

		private bool IsStartActivity(Activity activity)
		{
			return this.SchedulingCoreObjectsHandler.NetworkPlan.StartVertices.Contains(activity);
		}

		/// <summary>
		/// Lists the start vertex names one per line, for diagnostics.
		/// </summary>
		private string PrintStartVertices()
		{
			return string.Join(Environment.NewLine, this.SchedulingCoreObjectsHandler.NetworkPlan.StartVertices.Select(activity => activity.Name));
		}

		private string PrintFinalVertices()
		{
			return string.Join(Environment.NewLine, this.SchedulingCoreObjectsHandler.NetworkPlan.FinalVertices.Select(activity => activity.Name));
		}

		/// <summary>
		/// Referenced and finished activities are never rescheduled by this pass.
		/// </summary>
		private bool CanSchedule(Activity activity)
		{
			return activity.IsNotReferenced() && !activity.IsFinished;
		}

		private bool IsNotParent(Activity activity)
		{
			return !this.IsParent(activity);
		}

		/// <summary>
		/// An activity with children counts as a leaf when IgnoreChildren is set.
		/// </summary>
		private bool IsParent(Activity activity)
		{
			return this.GetChildActivities(activity).Count() > 0 && !activity.IgnoreChildren;
		}

		private IEnumerable<Activity> GetChildActivities(Activity activity)
		{
			return this.SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetChildActivities(activity);
		}

		private void AddFinalActivity(Activity activity)
		{
			this.NetworkPlan.AddFinalVertex(activity);
		}

		/// <summary>
		/// Recursively picks the start vertices. A non-root leaf or control-flow-only parent
		/// becomes a start vertex, while other parents hand the choice down to their children.
		/// Those children must be parents or schedulable leaves.
		/// </summary>
		private void DetectStartActivity(Activity activity)
		{
			if (this.IsNotRoot(activity))
			{
				if (this.IsNotParent(activity) || activity.SchedulingKind == ActivitySchedulingKind.ControlFlowOnlyScheduling)
				{
					this.AddStartActivity(activity);
					this.ChangedActivities.Add(activity);
				}
				else
				{
					foreach (var child in this.GetChildActivities(activity))
					{
						if (!this.IsNotParent(child) || this.CanSchedule(child))
						{
							this.DetectStartActivity(child);
						}
					}
				}
			}
			else if (this.IsNotParent(activity) || activity.SchedulingKind != ActivitySchedulingKind.AutomaticScheduling)
			{
				// A root becomes a start vertex if it is a leaf or not automatically scheduled; an
				// automatic root parent is only marked changed.
				this.AddStartActivity(activity);
				this.ChangedActivities.Add(activity);
			}
			else
			{
				this.ChangedActivities.Add(activity);
			}
		}

		private bool IsNotRoot(Activity activity)
		{
			// A pattern parent counts as a parent even when the fetcher finds none.
			if (activity.ParentAsPattern != null)
			{
				return true;
			}

			return this.SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetParentActivity(activity) != null;
		}

		private bool IsRoot(Activity activity)
		{
			if (activity.ParentAsPattern != null)
			{
				return false;
			}

			return this.SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.GetParentActivity(activity) == null;
		}

		/// <summary>
		/// Loads the activity's branch into the handler only the first time; includeRootActivity is
		/// passed through to FetchBranch.
		/// </summary>
		internal void FetchActivity(Activity activity, bool includeRootActivity)
		{
			if (this.SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher.IsFetched(activity))
			{
				return;
			}

			this.SchedulingCoreObjectsHandler.FetchBranch(activity, includeRootActivity);
		}

		private void AddStartActivity(Activity activity)
		{
			this.NetworkPlan.AddStartVertex(activity);
		}

		/// <summary>
		/// Calculates the project start date from the earliest start date of the activities without predecessors in the network plan.
		/// If that date lies after the scheduling start date, an earlier non-summary activity is looked up and its start date is taken if it is earlier.
		/// </summary>
		private DateTime CalculateProjectStartDateIgnoringASAPActivities()
		{
			// Candidates are vertices with no incoming flows, minus automatic summary activities.
			// ASAP and MustStartOn activities are kept only if they have children.
			var activities = this.NetworkPlan.InputIncidenceLists.Where(kvp => kvp.Value.Count == 0).Select(kvp => kvp.Key);
			activities = activities.Where(a => !(this.SchedulingCoreObjectsHandler.IsParent(a) && this.SchedulingCoreObjectsHandler.IsAutomaticScheduling(a)));
			activities = activities.Where(a => (a.Restriction != ActivityRestrictionKind.AsSoonAsPossible && a.Restriction != ActivityRestrictionKind.MustStartOn) || a.GetChildActivities(this.SchedulingCoreObjectsHandler.ProjectPlanBranchFetcher).Any());

			// With no candidates, the scheduling start date is used, and the method returns at
			// once.
			System.DateTime projectStartDate = this.SchedulingCoreObjectsHandler.StartDate;
			if (activities.Any())
			{
				projectStartDate = activities.Select(a => a.StartDate).Min();
			}

			if (projectStartDate <= this.SchedulingCoreObjectsHandler.StartDate)
			{
				return projectStartDate;
			}

			// Example: the handler starts on day 3 and the earliest candidate starts on day 5. The
			// query then looks for non-summary activities starting before day 5, earliest first.
			var criteria = this.GetNonSummaryActivitiesForProjectStartDateCalculationCriteria();
			criteria.Add(Restrictions.Lt("StartDate", projectStartDate));
			criteria.AddOrder(Order.Asc("StartDate"));

			// Start vertices and activities with an output list are already counted in the plan,
			// so the first query result outside them is taken.
			var networkPlanActivityIds = new HashSet<long>(this.NetworkPlan.StartVertices.Select(a => a.Id));
			networkPlanActivityIds.UnionWith(this.NetworkPlan.OutputIncidenceLists.Keys.Select(a => a.Id));
			var startASAPActivity = criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<Activity>()
				.FirstOrDefault(a => !networkPlanActivityIds.Contains(a.Id));
			if (startASAPActivity == null)
			{
				return projectStartDate;
			}

			var start = startASAPActivity.StartDate;
			return start < projectStartDate ? start : projectStartDate;
		}

		/// <summary>
		/// Get ASAP activities which do not have children and does not have an input control flow relation to another object.
		/// </summary>
		private List<Activity> GetStartASAPActivities()
		{
			var unrelatedActivities = new List<Activity>();

			// The start vertex ids are split into blocks of 500, keeping each NOT IN list bounded.
			var blocks = QueryUtils.GetIdBlocks(
				new List<long>(this.NetworkPlan.StartVertices.Select(a => a.Id)), 500);

			foreach (var block in blocks)
			{
				DetachedCriteria existsChildActivities = DetachedCriteria.For<Activity>("ChildActivities");
				existsChildActivities.SetProjection(Projections.Property("ChildActivities.Id"));
				existsChildActivities.Add(Property.ForName("ChildActivities.Owner").EqProperty("StartActivity.Id"));

				DetachedCriteria existsOutput = DetachedCriteria.For<Activity>("InputControlFlows");
				existsOutput.SetProjection(Projections.Property("InputControlFlows.Id"));
				existsOutput.Add(Property.ForName("InputControlFlows.Owner").EqProperty("StartActivity.Id"));

				// The left join on OwnedElements can repeat an activity row, and
				// DistinctRootEntityResultTransformer collapses those repeats. The criteria keep
				// ASAP leaves of this project below the root's hierarchy that own no input control
				// flow and are not owned by the project itself.
				ICriteria criteria = this.NHibernateSession.CreateCriteria<Activity>("StartActivity");
				criteria.SetFetchMode("OwnedElements", FetchMode.Join);
				criteria.CreateAlias("OwnedElements", "Input", NHibernate.SqlCommand.JoinType.LeftOuterJoin);

				criteria.Add(Subqueries.NotExists(existsOutput));
				criteria.Add(Restrictions.Not(Restrictions.Eq("Owner", this.ScheduleBaseProject)));
				criteria.Add(Restrictions.Eq("Project", this.ScheduleBaseProject));
				criteria.Add(Restrictions.Like("HierarchicalOwnerId", this.RootElement.HierarchicalOwnerId + "%"));
				criteria.Add(Restrictions.Eq("IgnoreChildren", false));
				criteria.Add(Subqueries.NotExists(existsChildActivities));
				criteria.Add(Restrictions.Not(Restrictions.In("Id", block)));
				criteria.Add(Restrictions.Eq("Restriction", ActivityRestrictionKind.AsSoonAsPossible));

				// Each query leaves out only its own block, so start vertices of the other blocks and
				// activities already found by an earlier block are skipped here.
				unrelatedActivities.AddRange(criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<Activity>()
					.Where(a => !this.NetworkPlan.StartVertices.Contains(a) && !unrelatedActivities.Contains(a)));
			}

			// Each found activity's branch is fetched before it is added as a vertex, so its flows
			// are known to the plan.
			unrelatedActivities.ForEach(a =>
				{
					this.FetchActivity(a, false);
					this.NetworkPlan.AddVertex(a);
				});

			// Only the vertices that still have an empty input list after fetching are returned.
			return unrelatedActivities.Where(a => this.NetworkPlan.InputIncidenceLists[a].Count == 0).ToList();
		}
	}
}
