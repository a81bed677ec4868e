/*
 * Turns the expanded state of Gantt activity and project trees into a tree of settings nodes, each
 * holding a Uuid string, an IsExpanded flag and a child list. The Init overloads collect expanded
 * roots and descend through expanded children that have children of their own. If the flattened
 * result exceeds 50 entries, or more than five expanded projects have activities, the detail is
 * discarded and only the roots are stored, each with an empty child list. The private recursive
 * helpers build each root's subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
	public static class GanttViewExpandedHierarchySettingsInitializer
	{
		public static GanttViewExpandedActivityHierachySettings Init(ActivityViewModel activityViewModel)
		{
			return Init(new ActivityViewModel[] { activityViewModel });
		}

		public static GanttViewExpandedActivityHierachySettings Init(IEnumerable<ActivityViewModel> activityViewModels)
		{
			var settings = new GanttViewExpandedActivityHierachySettings();

			// Null roots and collapsed roots are skipped, so they never appear in the settings.
			foreach (var activityViewModel in activityViewModels.Where(cur => cur != null && cur.IsExpanded))
			{
				settings.RootActivities.Add(GetExpandedActivityAsHierarchy(activityViewModel));
			}

			// As an example, three roots with twenty qualifying descendants each flatten to more
			// than 50 entries, so only the three roots are kept, with no children.
			if (settings.GetHierarchyAsFlatList().Count() > 50)
			{
				settings = new GanttViewExpandedActivityHierachySettings();
				foreach (var activityViewModel in activityViewModels.Where(cur => cur != null && cur.IsExpanded))
				{
					settings.RootActivities.Add(CreateExpandedActivitySetting(activityViewModel));
				}
			}

			return settings;
		}

		public static GanttViewExpandedActivityHierachySettings Init(IEnumerable<ProjectRootViewModel> projectRootViewModels)
		{
			var settings = new GanttViewExpandedActivityHierachySettings();
			// Only projects that are expanded and have root activities count toward the limit of
			// five. An expanded project with no activities is still stored, but it does not count.
			var expandedProjectsWithActivities = projectRootViewModels.Count(cur => cur != null && cur.RootActivities.Any() && cur.IsExpanded);
			
			// With six counted projects the detailed pass is skipped entirely, and the fallback
			// below stores the roots only.
			if (expandedProjectsWithActivities <= 5)
			{
				foreach (var projectRootViewModel in projectRootViewModels.Where(cur => cur != null && cur.IsExpanded))
				{
					settings.RootActivities.Add(GetExpandedActivityAsHierarchy(projectRootViewModel));
				}
			}

			// If nothing was stored because of the five-project limit, the expanded roots are
			// saved without their children.
			if (settings.GetHierarchyAsFlatList().Count() > 50 || expandedProjectsWithActivities > 5)
			{
				settings = new GanttViewExpandedActivityHierachySettings();
				foreach (var projectRootViewModel in projectRootViewModels.Where(cur => cur != null && cur.IsExpanded))
				{
					settings.RootActivities.Add(CreateExpandedActivitySetting(projectRootViewModel));
				}
			}

			return settings;
		}

		public static GanttViewExpandedActivityHierachySettings Init(IEnumerable<ProjectRootViewModel> projectRootViewModels, IEnumerable<ActivityViewModel> activityViewModels)
		{
			var settings = new GanttViewExpandedActivityHierachySettings();
			var expandedProjectsWithActivities = projectRootViewModels.Count(cur => cur != null && cur.RootActivities.Any() && cur.IsExpanded);
			
			if (expandedProjectsWithActivities <= 5)
			{
				foreach (var projectRootViewModel in projectRootViewModels.Where(cur => cur != null && cur.IsExpanded))
				{
					settings.RootActivities.Add(GetExpandedActivityAsHierarchy(projectRootViewModel));
				}
			}

			// Activity roots are added after the project roots whether or not the project limit
			// was hit, and they count toward the 50-entry total.
			foreach (var activityViewModel in activityViewModels.Where(cur => cur != null && cur.IsExpanded))
			{
				settings.RootActivities.Add(GetExpandedActivityAsHierarchy(activityViewModel));
			}

			// The fallback rebuilds both the project roots and the activity roots flat, so no
			// partial detail survives from either group.
			if (settings.GetHierarchyAsFlatList().Count() > 50 || expandedProjectsWithActivities > 5)
			{
				settings = new GanttViewExpandedActivityHierachySettings();
				foreach (var projectRootViewModel in projectRootViewModels.Where(cur => cur != null && cur.IsExpanded))
				{
					settings.RootActivities.Add(CreateExpandedActivitySetting(projectRootViewModel));
				}
				foreach (var activityViewModel in activityViewModels.Where(cur => cur != null && cur.IsExpanded))
				{
					settings.RootActivities.Add(CreateExpandedActivitySetting(activityViewModel));
				}
			}

			return settings;
		}

		public static GanttViewExpandedActivitySettings GetExpandedActivityAsHierarchy(ActivityViewModel rootActivity)
		{
			var settings = CreateExpandedActivitySetting(rootActivity);
			GetExpandedActivityAsHierarchy(rootActivity, settings);
			return settings;
		}

		public static GanttViewExpandedActivitySettings GetExpandedActivityAsHierarchy(ProjectRootViewModel rootProject)
		{
			var settings = CreateExpandedActivitySetting(rootProject);
			GetExpandedActivityAsHierarchy(rootProject, settings);
			return settings;
		}

		private static void GetExpandedActivityAsHierarchy(ActivityViewModel contextViewModel, GanttViewExpandedActivitySettings settings)
		{
			// Only children that are expanded and have children are stored. As a result, a
			// collapsed child's expanded descendants are not recorded either.
			foreach (var childActivity in contextViewModel.ChildActivities.Where(cur => cur != null && cur.ChildActivities.Any() && cur.IsExpanded))
			{
				var childSettings = CreateExpandedActivitySetting(childActivity);
				settings.ChildActivity.Add(childSettings);
				// The recursion happens only when some grandchild would pass the same filter, so
				// it never descends into a level that would add nothing.
				if (childActivity.ChildActivities.Any(cur => cur.IsExpanded && cur.ChildActivities.Any()))
				{
					GetExpandedActivityAsHierarchy(childActivity, childSettings);
				}
			}
		}

		private static void GetExpandedActivityAsHierarchy(ProjectRootViewModel contextViewModel, GanttViewExpandedActivitySettings settings)
		{
			// A project's first level comes from RootActivities. The deeper levels are handled by
			// the activity overload.
			foreach (var childActivity in contextViewModel.RootActivities.Where(cur => cur != null && cur.ChildActivities.Any() && cur.IsExpanded))
			{
				var childSettings = CreateExpandedActivitySetting(childActivity);
				settings.ChildActivity.Add(childSettings);
				if (childActivity.ChildActivities.Any(cur => cur.IsExpanded && cur.ChildActivities.Any()))
				{
					GetExpandedActivityAsHierarchy(childActivity, childSettings);
				}
			}
		}

		private static GanttViewExpandedActivitySettings CreateExpandedActivitySetting(ActivityViewModel rootActivity)
		{
			// Uuid is stored as a string, and ChildActivity starts as an empty list, so the
			// recursion can add to it without a null check.
			return new GanttViewExpandedActivitySettings { IsExpanded = rootActivity.IsExpanded, Uuid = rootActivity.Uuid.ToString(), ChildActivity = new List<GanttViewExpandedActivitySettings>() };
		}

		private static GanttViewExpandedActivitySettings CreateExpandedActivitySetting(ProjectRootViewModel rootProject)
		{
			return new GanttViewExpandedActivitySettings { IsExpanded = rootProject.IsExpanded, Uuid = rootProject.Uuid.ToString(), ChildActivity = new List<GanttViewExpandedActivitySettings>() };
		}
	}
}
