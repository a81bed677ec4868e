/*
 * Fills the lazily loaded project and activity trees behind a Gantt chart, starting from the first
 * input view data, which must be one of four plan view-data types. The "all" query walks every
 * level with no condition. The "active" query may first turn a due date from the Gantt view
 * settings into a filter and re-query the plan. It then walks only nodes whose Uuid is listed in
 * the saved expanded settings; when none are saved, it falls back to activities that span today,
 * to a limited depth. The walk alternates between fetching a node's lazy collections through
 * TreeQueryServiceFactory and recursing into its children, carrying a remaining-depth count and an
 * optional predicate. The plan itself is flagged as loaded only after its subtree walk returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Helpers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices {
	/// <summary>
	/// Stateless apart from its call arguments: every method works only on the view data and
	/// filters passed in, so one instance can serve concurrent sessions.
	/// </summary>
	public class GanttChartService : IModelService {
		/// <summary>
		/// Dispatches on an exact, case-sensitive match of operationId; any other value throws a
		/// plain Exception rather than returning null.
		/// </summary>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
			IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
			ViewData newViewData = null;

			if (operationId == "QueryActiveActivitiesForGanttChart") {
				newViewData = QueryActiveActivitiesForGanttChart(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "QueryAllActivitiesForGanttChart") {
				newViewData = QueryAllActivitiesForGanttChart(session, contextEntity, inputViewDatas, filter);
			}
			else {
				throw new Exception(String.Format("Unknown operation id: {0}", operationId));
			}

			return newViewData;
		}
		
		/// <summary>
		/// Only the first input view data is used; empty input or a type matching none of the four
		/// checks yields null. Every node is loaded with depth int.MaxValue and no predicate, so
		/// when filter is null or empty each lazy query fetches its whole subtree at once.
		/// </summary>
		public ViewData QueryAllActivitiesForGanttChart(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
			IEnumerable<Filter> filter) {
			var projectPlanViewData = inputViewDatas.FirstOrDefault();

			if (projectPlanViewData == null) {
				return null;
			}

			if (projectPlanViewData is ProjectPlanViewData) {
				var projectPlan = projectPlanViewData as ProjectPlanViewData;
				// A project plan has two independent trees, root activities and value streams, and
				// both are walked.
				LoadAllActivityViewDatas(session, projectPlan.RootActivities.Items, filter);
				LoadAllActivityViewDatas(session, projectPlan.ValueStreams.Items, filter);
				// The plan object is not passed to the lazy loader, so its flag is set here once
				// both subtrees are filled.
				projectPlan.AreLazyChildrenLoaded = true;

				return projectPlan;
			}
			if (projectPlanViewData is OrganizationPlanViewData) {
				var organizationPlanViewData = projectPlanViewData as OrganizationPlanViewData;
				LoadAllActivityViewDatas(session, organizationPlanViewData.RootProjects.Items, filter);
				organizationPlanViewData.AreLazyChildrenLoaded = true;

				return organizationPlanViewData;
			}
			if (projectPlanViewData is ProjectPlanWithWorkloadChartViewData) {
				var projectPlan = projectPlanViewData as ProjectPlanWithWorkloadChartViewData;
				LoadAllActivityViewDatas(session, projectPlan.RootActivities.Items, filter);
				projectPlan.AreLazyChildrenLoaded = true;

				return projectPlan;
			}
			if (projectPlanViewData is ActivityProjectPlanViewData) {
				var projectPlanViewDataForActivity = projectPlanViewData as ActivityProjectPlanViewData;
				// The single activity is wrapped in an array so it can go through the same
				// activity walk as a list of roots.
				LoadAllActivityViewDatas(session, new[] { projectPlanViewDataForActivity.Activity }, filter);
				projectPlanViewDataForActivity.AreLazyChildrenLoaded = true;

				return projectPlanViewDataForActivity;
			}

			return null;
		}

		/// <summary>
		/// Same type dispatch as the "all" query, but loading is limited by the saved expanded
		/// hierarchy or, failing that, by the today window, and a caller-supplied filter suppresses
		/// the settings-derived one.
		/// </summary>
		public ViewData QueryActiveActivitiesForGanttChart(RiaSession session, object contextEntity,
			IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
			var projectPlanViewData = inputViewDatas.FirstOrDefault();

			if (projectPlanViewData == null) {
				return null;
			}

			if (projectPlanViewData is ProjectPlanViewData) {
				var projectPlan = projectPlanViewData as ProjectPlanViewData;

				// Activity filter from secondary view settings
				if (filter == null || !filter.Any()) {
					// A settings filter is built only when the caller sent none; if it turns out
					// empty, filter becomes an empty list, which the lazy loader treats the same
					// as null.
					filter = InitFilterFromGanttSettings(projectPlan.GanttViewSettings);

					if (filter != null  && filter.Any()) {
						// Re-queries the plan with maxDepth 0 under the new filter and replaces
						// the local reference with the result; the cast throws if the query
						// returns another view-data type.
						projectPlan = (ProjectPlanViewData) TreeQueryServiceFactory.QueryViewData(session,
							projectPlan.ViewDataId, projectPlan.QueryId, 0, filter,
							projectPlan);
					}
				}

				// Returns at once when no expanded settings are stored; otherwise only roots whose
				// Uuid is listed are entered.
				LoadAllExpandedActivityFromSettingsViewDatas(session, projectPlan.RootActivities.Items, filter, projectPlan.GanttViewSettings);
				LoadAllExpandedActivityFromSettingsViewDatas(session, projectPlan.ValueStreams.Items, filter, projectPlan.GanttViewSettings);

				// Uses the same test as the expanded loaders' early return, so exactly one of the
				// two strategies does the work for root activities.
				if (!IsExpandedSettingsExisting(projectPlan.GanttViewSettings)) {
					// Only root activities get the today fallback; value streams are left as they
					// are when no expanded settings exist.
					LoadAllTodayActivityViewDatas(session, projectPlan.RootActivities.Items, filter);
				}

				projectPlan.AreLazyChildrenLoaded = true;
				return projectPlan;
			}
			if (projectPlanViewData is OrganizationPlanViewData) {
				var projectPlan = projectPlanViewData as OrganizationPlanViewData;

				// Activity filter from secondary view settings
				if (filter == null || !filter.Any()) {
					filter = InitFilterFromGanttSettings(projectPlan.GanttViewSettings);

					if (filter != null  && filter.Any()) {
						projectPlan = (OrganizationPlanViewData) TreeQueryServiceFactory.QueryViewData(session,
							projectPlan.ViewDataId, projectPlan.QueryId, 0, filter,
							projectPlan);
					}
				}

				// No today fallback exists for organization plans, so without expanded settings
				// nothing below the root projects is loaded, yet the plan is still flagged as
				// loaded.
				LoadAllExpandedActivityFromSettingsViewDatas(session, projectPlan.RootProjects.Items, filter, projectPlan.GanttViewSettings);
				projectPlan.AreLazyChildrenLoaded = true;
				return projectPlan;
			}
			if (projectPlanViewData is ProjectPlanWithWorkloadChartViewData) {
				var projectPlan = projectPlanViewData as ProjectPlanWithWorkloadChartViewData;

				// Activity filter from secondary view settings
				if (filter == null || !filter.Any()) {
					filter = InitFilterFromGanttSettings(projectPlan.GanttViewSettings);

					if (filter != null  && filter.Any()) {
						projectPlan = (ProjectPlanWithWorkloadChartViewData) TreeQueryServiceFactory.QueryViewData
							(session, projectPlan.ViewDataId, projectPlan.QueryId, 0,
								filter, projectPlan);
					}
				}

				// Workload-chart plans have no value streams, so only root activities go through
				// either strategy.
				LoadAllExpandedActivityFromSettingsViewDatas(session, projectPlan.RootActivities.Items, filter, projectPlan.GanttViewSettings);

				if (!IsExpandedSettingsExisting(projectPlan.GanttViewSettings)) {
					LoadAllTodayActivityViewDatas(session, projectPlan.RootActivities.Items, filter);
				}

				projectPlan.AreLazyChildrenLoaded = true;
				return projectPlan;
			}
			if (projectPlanViewData is ActivityProjectPlanViewData) {
				var projectPlanViewDataForActivity = projectPlanViewData as ActivityProjectPlanViewData;

				// Activity filter from secondary view settings
				if (filter == null || !filter.Any()) {
					filter = InitFilterFromGanttSettings(projectPlanViewDataForActivity.GanttViewSettings);

					if (filter != null && filter.Any()) {
						projectPlanViewDataForActivity = (ActivityProjectPlanViewData) TreeQueryServiceFactory.QueryViewData(
							session, projectPlanViewDataForActivity.ViewDataId,
							projectPlanViewDataForActivity.QueryId, 0, filter, projectPlanViewDataForActivity);
					}
				}

				// The single activity must itself satisfy the expanded-settings predicate, or
				// nothing beneath it is loaded.
				LoadAllExpandedActivityFromSettingsViewDatas(session, new[] { projectPlanViewDataForActivity.Activity }, filter, projectPlanViewDataForActivity.GanttViewSettings);

				if (!IsExpandedSettingsExisting(projectPlanViewDataForActivity.GanttViewSettings)) {
					LoadAllTodayActivityViewDatas(session, new[] { projectPlanViewDataForActivity.Activity }, filter);
				}

				projectPlanViewDataForActivity.AreLazyChildrenLoaded = true;
				return projectPlanViewDataForActivity;
			}

			return null;
		}

		/// <summary>
		/// Never returns null: null settings, a blank or unparsable FilterDueDateConfig, or a null
		/// result from the helper all give an empty list, which makes the caller skip the re-query.
		/// </summary>
		private IEnumerable<Filter> InitFilterFromGanttSettings(GanttViewSettingsData settings) {
			var filters = new List<Filter>();
			// Dont'have any secondary settings
			if (settings == null) {
				return filters;
			}

			DateTime? dueDate;

			if (!string.IsNullOrWhiteSpace(settings.FilterDueDateConfig) &&
			    DateTimeExtensions.TryGetDateTime(settings.FilterDueDateConfig, true, out dueDate)) {
				var defaultFilterForDueDateOfActivity = GanttFilterHelper.CreateProjectPlanActivityDueDateFilter(dueDate);

				if (defaultFilterForDueDateOfActivity != null) {
					filters.Add(defaultFilterForDueDateOfActivity);
				}
			}

			return filters;
		}

		/// <summary>
		/// Uses IsNullOrEmpty, so a whitespace-only string counts as existing settings, matching
		/// the early-return test in both expanded loaders.
		/// </summary>
		private bool IsExpandedSettingsExisting(GanttViewSettingsData settings) {
			return settings != null && !string.IsNullOrEmpty(settings.ExpandedActivitiesSettings);
		}

		#region Loading of complete gantt chart activity tree

		/// <summary>
		/// int.MaxValue as depth means the depth check never stops the walk in practice; only empty
		/// or null child collections end it.
		/// </summary>
		private void LoadAllActivityViewDatas(RiaSession session, IEnumerable<ProjectRootViewData> projectViewDatas,
			IEnumerable<Filter> filter) {
			LoadActivityViewDatas(session, projectViewDatas, filter, int.MaxValue);
		}

		private void LoadAllActivityViewDatas(RiaSession session, IEnumerable<ActivityViewData> activityViewDatas,
			IEnumerable<Filter> filter) {
			LoadActivityViewDatas(session, activityViewDatas, filter, int.MaxValue);
		}

		#endregion

		#region Loading of expanded gantt chart activity tree

		private void LoadAllExpandedActivityFromSettingsViewDatas(RiaSession session,
			IEnumerable<ActivityViewData> activityViewDatas, IEnumerable<Filter> filter,
			GanttViewSettingsData ganttViewSettings) {
			if (ganttViewSettings == null || string.IsNullOrEmpty(ganttViewSettings.ExpandedActivitiesSettings)) {
				return;
			}

			// The stored XML is parsed on every call and reduced to a list; each node is later
			// checked against every entry, so its nesting position in the settings does not
			// matter.
			var settings = GanttViewExpandedActivityHierachySettings.FromXml(ganttViewSettings
				.ExpandedActivitiesSettings);
			var flatExpandedHierarchy = settings.GetHierarchyAsFlatList();

			// The predicate gates every level, so an unlisted parent cuts off its whole subtree
			// even if its children are listed.
			Predicate<ActivityViewData> activityCondition = activityViewData => IsActivityExpandedFromSettings(
				flatExpandedHierarchy, activityViewData);

			LoadActivityViewDatas(session, activityViewDatas, filter, int.MaxValue, activityCondition);
		}

		private void LoadAllExpandedActivityFromSettingsViewDatas(RiaSession session,
			IEnumerable<ProjectRootViewData> projectViewDatas, IEnumerable<Filter> filter,
			GanttViewSettingsData ganttViewSettings) {
			if (ganttViewSettings == null || string.IsNullOrEmpty(ganttViewSettings.ExpandedActivitiesSettings)) {
				return;
			}

			var settings = GanttViewExpandedActivityHierachySettings.FromXml(ganttViewSettings
				.ExpandedActivitiesSettings);
			var flatExpandedHierarchy = settings.GetHierarchyAsFlatList();

			// Projects are gated by condition; condition2 is handed down and gates every activity
			// beneath the accepted projects.
			Predicate<ProjectRootViewData> condition =
				projectViewData => IsActivityExpandedFromSettings(flatExpandedHierarchy, projectViewData);
			Predicate<ActivityViewData> condition2 = activityViewData => IsActivityExpandedFromSettings(
				flatExpandedHierarchy, activityViewData);

			LoadActivityViewDatas(session, projectViewDatas, filter, int.MaxValue, condition, condition2);
		}

		private static bool IsActivityExpandedFromSettings(
			IEnumerable<GanttViewExpandedActivitySettings> flatExpandedHierarchy,
			ActivityViewData activity) {
			// Compares Uuid.ToString() with the stored string by exact, case-sensitive equality,
			// so the stored format must match the ToString output; this is a linear scan for each
			// node visited.
			return flatExpandedHierarchy.Any(cur => cur.Uuid == activity.Uuid.ToString());
		}

		private static bool IsActivityExpandedFromSettings(
			IEnumerable<GanttViewExpandedActivitySettings> flatExpandedHierarchy,
			ProjectRootViewData project) {
			return flatExpandedHierarchy.Any(cur => cur.Uuid == project.Uuid.ToString());
		}

		#endregion

		#region Loading of activities until today

		private void LoadAllTodayActivityViewDatas(RiaSession session, IEnumerable<ActivityViewData> activityViewDatas,
			IEnumerable<Filter> filter) {
			// With depth 3 the lazy loader runs on four levels: roots at depth 3, children at 2,
			// grandchildren at 1 and great-grandchildren at 0, after which
			// LoadChildActivityViewDatas returns. Each node and every ancestor must span today.
			LoadActivityViewDatas(session, activityViewDatas, filter, 3, IsTodayActivity);
		}

		/// <summary>
		/// Inclusive on both ends and compared by date only, using the local clock: an activity
		/// starting yesterday and ending today matches, one starting tomorrow does not.
		/// </summary>
		private static bool IsTodayActivity(ActivityViewData currentActivityViewModel) {
			var today = DateTime.Today;

			return currentActivityViewModel.StartDate.Date <= today.Date &&
			       currentActivityViewModel.EndDate.Date >= today.Date;
		}

		#endregion

		/// <summary>
		/// Null entries and entries rejected by the predicate are skipped along with their
		/// subtrees. The lazy load must run before the child walk, because the walk reads
		/// ChildActivities.Items, which that load fills.
		/// </summary>
		private void LoadActivityViewDatas(RiaSession session, IEnumerable<ActivityViewData> activityViewDatas,
			IEnumerable<Filter> filter, int depth, Predicate<ActivityViewData> condition = null) {
			foreach (var activityViewData in activityViewDatas) {
				if (activityViewData == null)
					continue;

				if (condition != null && !condition(activityViewData)) {
					continue;
				}

				LoadLazyTreeQueryChildren(session, activityViewData, filter, depth, condition);
				LoadChildActivityViewDatas(session, activityViewData, filter, depth, condition);
			}
		}

		/// <summary>
		/// Project counterpart of the activity walk: the project predicate filters roots only, and
		/// the activity predicate is passed down to the lazy loader and child walk.
		/// </summary>
		private void LoadActivityViewDatas(RiaSession session, IEnumerable<ProjectRootViewData> projectViewDatas,
			IEnumerable<Filter> filter, int depth, Predicate<ProjectRootViewData> condition = null,
			Predicate<ActivityViewData> condition2 = null) {
			foreach (var projectViewData in projectViewDatas) {
				if (projectViewData == null)
					continue;

				if (condition != null && !condition(projectViewData)) {
					continue;
				}

				LoadLazyTreeQueryChildren(session, projectViewData, filter, depth, condition2);
				LoadChildActivityViewDatas(session, projectViewData, filter, depth, condition2);
			}
		}

		private void LoadChildActivityViewDatas(RiaSession session, ActivityViewData activityViewData,
			IEnumerable<Filter> filter, int depth, Predicate<ActivityViewData> condition = null) {
			// depth counts the levels still allowed below the current node; a node reached with 0
			// is loaded itself but none of its children are visited.
			if (depth <= 0) {
				return;
			}
			// Stops when nothing was loaded, including when the preceding lazy load found no
			// children and set an empty collection.
			if (activityViewData.ChildActivities.Items == null || activityViewData.ChildActivities.Items.Count == 0) {
				return;
			}

			// Decremented once per level, so every sibling in this loop receives the same
			// remaining depth.
			depth--;

			foreach (var activityViewDataCurrent in activityViewData.ChildActivities.Items) {
				if (activityViewDataCurrent == null) continue;

				if (condition != null && !condition(activityViewDataCurrent)) {
					continue;
				}

				LoadLazyTreeQueryChildren(session, activityViewDataCurrent, filter, depth, condition);
				LoadChildActivityViewDatas(session, activityViewDataCurrent, filter, depth, condition);
			}
		}

		private void LoadChildActivityViewDatas(RiaSession session, ProjectRootViewData projectViewData,
			IEnumerable<Filter> filter, int depth, Predicate<ActivityViewData> condition = null) {
			if (depth <= 0) {
				return;
			}

			// Projects descend through RootActivities, the only child collection walked below a
			// project.
			if (projectViewData.RootActivities.Items == null || projectViewData.RootActivities.Items.Count == 0) {
				return;
			}

			depth--;

			foreach (var activityViewDataCurrent in projectViewData.RootActivities.Items) {
				if (activityViewDataCurrent == null) continue;

				if (condition != null && !condition(activityViewDataCurrent)) {
					continue;
				}

				LoadLazyTreeQueryChildren(session, activityViewDataCurrent, filter, depth, condition);
				LoadChildActivityViewDatas(session, activityViewDataCurrent, filter, depth, condition);
			}
		}

		private static void LoadLazyTreeQueryChildren(RiaSession session, ViewData incomingViewData,
			IEnumerable<Filter> filter, int depth, Predicate<ActivityViewData> condition) {
			// Nodes already flagged are skipped without a query, which prevents repeated fetches
			// when a subtree was brought in by an earlier full-depth load.
			if (incomingViewData.AreLazyChildrenLoaded)
				return;

			// With no announced children, unloaded empty collections are replaced by loaded empty
			// ones and no query is sent.
			if (!HasLazyLoadedChildren(incomingViewData)) {
				InitEmptyLazyLoadedChildren(incomingViewData);
				incomingViewData.AreLazyChildrenLoaded = true;
				return;
			}

			// The default fetches one level; deeper levels come from the recursive walk calling
			// back in with a smaller depth.
			int maxDepth = 1;

			// Only walks started with int.MaxValue exceed 10, since each level subtracts just one;
			// the today walk, starting at 3, never does.
			if (depth > 10) {
				// For filtered queries, we want to load all matching activities at once.
				// For all other queries, we don't want to trigger another query.
				// We already know ChildActivities.Count > 0, but have not loaded any children yet! Could be due to some
				// query-options, where ChildActivities is excluded. Or the activity is filtered in detail by some
				// other filter (see QueryActiveActivitiesForGanttChart), which would result in a loaded activity,
				// but without any loaded children, even though children exist (unloaded).
				if ((filter == null || !filter.Any()) && condition == null) {
					maxDepth = int.MaxValue; // Get everything
				}
			}

			// The filter is passed through so the fetched children obey the same filter as the
			// plan query.
			var newViewData =
				TreeQueryServiceFactory.QueryViewData(session, incomingViewData.ViewDataId,
					incomingViewData.QueryId,
					maxDepth, filter, incomingViewData);

			// Only LazyViewDataCollection properties are copied, looked up by name on the incoming
			// node's runtime type; a name not found there is skipped.
			var colProps = GetViewDataCollectionPropertyInfos(newViewData, true);
			foreach (var colProp in colProps) {
				var property = incomingViewData.GetType().GetProperty(colProp.Name);
				if (property != null)
					property.SetValue(incomingViewData, colProp.GetValue(newViewData, null), null);
			}

			// Flagged after the copy, so a query that throws leaves the node unflagged and a later
			// call will try again.
			incomingViewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// For activities, either collection's Count announces children; for projects only
		/// AdditionalChildRows counts, since RootActivities is not checked. Any other view-data
		/// type is assumed to have children, so a query is always sent for it.
		/// </summary>
		private static bool HasLazyLoadedChildren(ViewData viewData) {
			var activityViewData = viewData as ActivityViewData;
			if (activityViewData != null) {
				return activityViewData.ChildActivities.Count > 0 || activityViewData.AdditionalChildRows.Count > 0;
			}

			var projectViewData = viewData as ProjectRootViewData;
			if (projectViewData != null) {
				return projectViewData.AdditionalChildRows.Count > 0;
			}

			return true;
		}

		/// <summary>
		/// Only collections that are both empty and not yet loaded are replaced; collections
		/// already loaded are kept. Types other than activity and project are left untouched.
		/// </summary>
		private static void InitEmptyLazyLoadedChildren(ViewData viewData) {
			var activityViewData = viewData as ActivityViewData;
			if (activityViewData != null) {
				// ChildActivities says there are no children, but the collection is not yet loaded.
				if (activityViewData.ChildActivities.Count == 0 && !activityViewData.ChildActivities.IsLoaded) {
					activityViewData.ChildActivities =
						new LazyViewDataCollection<ActivityViewData>(new List<ActivityViewData>());
				}

				if (activityViewData.AdditionalChildRows.Count == 0 && !activityViewData.AdditionalChildRows.IsLoaded) {
					activityViewData.AdditionalChildRows =
						new LazyViewDataCollection<ViewData>(new List<ViewData>());
				}

				return;
			}

			var projectViewData = viewData as ProjectRootViewData;
			if (projectViewData != null) {
				// AdditionalChildRows says there are no children, but the collection is not yet loaded.
				if (projectViewData.AdditionalChildRows.Count == 0 && !projectViewData.AdditionalChildRows.IsLoaded) {
					projectViewData.AdditionalChildRows =
						new LazyViewDataCollection<ViewData>(new List<ViewData>());
				}

				return;
			}
		}

		/// <summary>
		/// Collects public instance properties whose type is a generic collection of some
		/// ViewData-derived type; with onlyLazyViewDataCollections true, ViewDataCollection&lt;&gt;
		/// properties are excluded and only LazyViewDataCollection&lt;&gt; ones are kept.
		/// </summary>
		private static List<System.Reflection.PropertyInfo> GetViewDataCollectionPropertyInfos(ViewData viewData,
			bool onlyLazyViewDataCollections) {
			var colPropInfos = new List<System.Reflection.PropertyInfo>();
			var properties = viewData.GetType().GetProperties(System.Reflection.BindingFlags.FlattenHierarchy |
			                                                  System.Reflection.BindingFlags.Public |
			                                                  System.Reflection.BindingFlags.Instance |
			                                                  System.Reflection.BindingFlags.InvokeMethod |
			                                                  System.Reflection.BindingFlags.GetProperty);

			foreach (var propertyInfo in properties) {
				var type = propertyInfo.PropertyType;
				if (!type.IsGenericType) continue;

				var genType = type.GetGenericTypeDefinition();
				if (!(genType == typeof(LazyViewDataCollection<>) ||
				      (!onlyLazyViewDataCollections && genType == typeof(ViewDataCollection<>))))
					continue;

				var genArgs = type.GetGenericArguments();
				// Rejects a matching generic whose single type argument does not derive from
				// ViewData, so the copied values are always collections of view data.
				if (genArgs.Length != 1 || !typeof(ViewData).IsAssignableFrom(genArgs[0])) continue;

				colPropInfos.Add(propertyInfo);
			}

			return colPropInfos;
		}
	}
}
