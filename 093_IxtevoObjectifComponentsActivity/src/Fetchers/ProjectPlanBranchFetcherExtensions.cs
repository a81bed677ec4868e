/*
 * Extension-method shortcuts that let an Activity ask a ProjectPlanBranchFetcher for its child
 * activities and for its incoming and outgoing control flows. Each one only forwards to the
 * fetcher method of the same name, so the results depend entirely on that fetcher.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Fetchers
{
	internal static class ProjectPlanBranchFetcherExtensions
	{
		internal static IEnumerable<Activity> GetChildActivities(this Activity parentActivity, ProjectPlanBranchFetcher projectPlanBranchFetcher)
		{
			return projectPlanBranchFetcher.GetChildActivities(parentActivity);
		}
		internal static IEnumerable<ControlFlow> GetInputControlFlows(this Activity activity, ProjectPlanBranchFetcher projectPlanBranchFetcher)
		{
			return projectPlanBranchFetcher.GetInputControlFlows(activity);
		}
		internal static IEnumerable<ControlFlow> GetOutputControlFlows(this Activity activity, ProjectPlanBranchFetcher projectPlanBranchFetcher)
		{
			return projectPlanBranchFetcher.GetOutputControlFlows(activity);
		}
	}
}
