/*
 * Creates child activities under a parent, filled with default planning values, and removes
 * activities together with their control flows and resources. Creation runs in a fixed order:
 * reject a duplicate name, build and save the activity, set its position, add a default resource
 * with workload and duration, copy the ignore-children flag, then derive the restriction. The
 * restriction step reads the Duration set earlier, so the order matters. Removal records every
 * affected neighbour in ChangedActivities, a set the service only ever adds to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
  internal class ActivityService
  {
    private const long DEFAULT_WORKLOAD_IN_MAN_DAYS = 1;
    private const long DEFAULT_DURATION_IN_DAYS = 1;

    /// <summary>
    /// Holds the parent of each removed activity and the source and target of each removed control
    /// flow. Being a set, an activity reached several times is listed once.
    /// </summary>
    internal ISet<Activity> ChangedActivities { get; set; }

    private RiaSession RiaSession { get; set; }

    internal ActivityService(RiaSession riaSession)
    {
      RiaSession = riaSession;
      ChangedActivities = new HashSet<Activity>();
    }

    internal Activity CreateChildActivity(RiaSession session, Activity parentActivity, string name)
    {
      ValidateParameters(parentActivity, name);
      var childActivity = CreateActivity(session, name, parentActivity);
      // Places the child one past the highest existing position; for example, children at 1, 2 and
      // 5 give 6.
      childActivity.Position = parentActivity.ChildActivities.Max(a => a.Position) + 1;
      // Must run before ProcessRestriction, which picks its restriction kind from the Duration set
      // here.
      SetPlanningAttributes(session, childActivity);
      SetIgnoreChildren(childActivity);
      ProcessRestriction(parentActivity, childActivity);
      FireEvents(childActivity);
      return childActivity;
    }

    private void SetPlanningAttributes(RiaSession session, Activity childActivity)
    {
      // The default resource plans the project's working time per day, in days, and has no user,
      // group, request or project attached.
      var activityResource = CreateActivityResource(RiaSession, childActivity, childActivity.Project.DefaultWorkingTimePerDay,
        TimeUnit.Day, null, null, null, null);

      childActivity.AddItemToOwnedElements(activityResource);
      // The resource is saved through the session passed in, while it was created through the
      // service's own session.
      session.Save(activityResource);

      SetDefaultWorkload(childActivity);
      SetDefaultDuration(childActivity);
    }

    private void FireEvents(Activity childActivity)
    {

    }

    /// <summary>
    /// Workload and fixed planned workload both become one man-day, converted to ticks using the
    /// project's working time per day.
    /// </summary>
    private void SetDefaultWorkload(Activity activity)
    {
      activity.WorkloadUnit = WorkloadUnit.ManDays;
      activity.Workload = TickCalculator.Calculate(DEFAULT_WORKLOAD_IN_MAN_DAYS, activity.WorkloadUnit, activity.Project.DefaultWorkingTimePerDay);
      activity.FixedPlannedWorkload = TickCalculator.Calculate(DEFAULT_WORKLOAD_IN_MAN_DAYS, activity.WorkloadUnit, activity.Project.DefaultWorkingTimePerDay);
    }

    private void SetDefaultDuration(Activity activity)
    {
      activity.DurationUnit = TimeUnit.Day;
      // ProcessRestriction forces MustFinishOn only when this conversion yields a duration of 0.
      activity.Duration = TickCalculator.Calculate(DEFAULT_DURATION_IN_DAYS, activity.Project.DefaultWorkingTimePerDay);
    }

    private void SetIgnoreChildren(Activity childActivity)
    {
      // Parent is reached here, so the Owner assigned in CreateActivity must already be in place.
      childActivity.IgnoreChildren = childActivity.Parent.Project.SetIgnoreChildrenForActivities;
    }

    private void ProcessRestriction(Activity parentActivity, Activity childActivity)
    {
      var restriction = parentActivity.Project.DefaultActivityRestrictionType;
      // A zero-duration activity overrides the project default with MustFinishOn.
      if (childActivity.Duration == 0)
        restriction = ActivityRestrictionKind.MustFinishOn;

      childActivity.Restriction = restriction;

      // The first three kinds anchor the restriction date to StartDate and the last three to
      // EndDate. Any other kind leaves RestrictionDate unchanged. For example, a default of
      // StartNotEarlierThan copies the parent's start date, which the child inherited in
      // CreateActivity.
      switch (restriction)
      {
        case ActivityRestrictionKind.MustStartOn:
        case ActivityRestrictionKind.StartNotEarlierThan:
        case ActivityRestrictionKind.FinishNotEarlierThan:
          childActivity.RestrictionDate = childActivity.StartDate;
          return;
        case ActivityRestrictionKind.MustFinishOn:
        case ActivityRestrictionKind.StartNotLaterThan:
        case ActivityRestrictionKind.FinishNotLaterThan:
          childActivity.RestrictionDate = childActivity.EndDate;
          return;
      }
    }

    /// <summary>
    /// The instance overloads use the service's own session. This one and the static one below
    /// attach the activity's project, while the others attach only the single owner they are given.
    /// </summary>
    internal ActivityResource CreateActivityResource(Activity childActivity, long plannedWorkingTime, TimeUnit plannedWorkingTimeUnit = TimeUnit.Day)
    {
      return CreateActivityResource(RiaSession, childActivity, plannedWorkingTime, plannedWorkingTimeUnit, null, null, null, childActivity.Project);
    }

    internal static ActivityResource CreateActivityResource(RiaSession session, Activity childActivity, long plannedWorkingTime, TimeUnit plannedWorkingTimeUnit)
    {
      return CreateActivityResource(session, childActivity, plannedWorkingTime, plannedWorkingTimeUnit, null, null, null, childActivity.Project);
    }

    internal ActivityResource CreateActivityResource(Activity childActivity, long plannedWorkingTime, TimeUnit plannedWorkingTimeUnit, ProjectUser projectUser)
    {
      return CreateActivityResource(RiaSession, childActivity, plannedWorkingTime, plannedWorkingTimeUnit, projectUser, null, null, null);
    }

    internal ActivityResource CreateActivityResource(Activity childActivity, long plannedWorkingTime, TimeUnit plannedWorkingTimeUnit, ProjectGroup projectGroup)
    {
      return CreateActivityResource(RiaSession, childActivity, plannedWorkingTime, plannedWorkingTimeUnit, null, projectGroup, null, null);
    }

    internal ActivityResource CreateActivityResource(Activity childActivity, long plannedWorkingTime, TimeUnit plannedWorkingTimeUnit, ResourceRequest resourceRequest)
    {
      return CreateActivityResource(RiaSession, childActivity, plannedWorkingTime, plannedWorkingTimeUnit, null, null, resourceRequest, null);
    }

    internal ActivityResource CreateActivityResource(Activity childActivity, long plannedWorkingTime, TimeUnit plannedWorkingTimeUnit, Project project)
    {
      return CreateActivityResource(RiaSession, childActivity, plannedWorkingTime, plannedWorkingTimeUnit, null, null, null, project);
    }

    /// <summary>
    /// Returns the resource without saving it, so the caller has to save it, as
    /// SetPlanningAttributes does.
    /// </summary>
    internal static ActivityResource CreateActivityResource(RiaSession session, Activity activity, long plannedWorkingTime, TimeUnit plannedWorkingTimeUnit, ProjectUser projectUser, ProjectGroup projectGroup, ResourceRequest resourceRequest, Project project)
    {
      var activityResource = new ActivityResource();
      // The else belongs to the inner if, so an inactive user throws before any field is set, and
      // a null user is simply skipped.
      if (projectUser != null)
        if (projectUser.IsUserActive())
          activityResource.ProjectUser = projectUser;
        else
          throw new Exception(
            $"Failed to create activity resource. Projectuser <{projectUser.Name}> is inactive.");


      if (projectGroup != null)
        activityResource.ProjectGroup = projectGroup;

      if (resourceRequest != null)
        activityResource.ResourceRequest = resourceRequest;

      if (project != null)
        activityResource.Project = project;

      activityResource.PlannedWorkingTimeUnit = plannedWorkingTimeUnit;
      activityResource.PlannedWorkingTime = plannedWorkingTime;
      // Totals, first-day, last-day and remaining times all start at zero, with the remaining time
      // measured in days.
      activityResource.TotalPlannedWorkingTime = 0;
      activityResource.PlannedWorkingTimeOnFirstDay = 0;
      activityResource.PlannedWorkingTimeOnLastDay = 0;
      activityResource.RemainingWorkingTime = 0;
      activityResource.RemainingWorkingTimeUnit = TimeUnit.Day;
      activityResource.Activity = activity;
      activityResource.Name = "ActivityResource";
      activityResource.StereoType =
        session.GetGlobalStereoTypeByType(typeof(ActivityResource));

      return activityResource;
    }

    private void ValidateParameters(Activity parentActivity, string name)
    {
      // Names must be unique among one parent's children; a match makes creation throw before
      // anything is built.
      var existingChildActivity = parentActivity.GetChildActivityByName(name);

      if (existingChildActivity != null)
        throw new Exception($"Activity <{name}> already exists.");
    }

    private Activity CreateActivity(RiaSession session, string name, Activity parentActivity)
    {
      var childActivity = new Activity();

      childActivity.Name = name;
      childActivity.Owner = parentActivity;
      childActivity.Project = parentActivity.Project;
      childActivity.InternalPersonalActualCosts = 0;
      childActivity.ActualWorkTime = 0;
      childActivity.CalculationMode = ActivityCalculationMode.UseProjectDefault;
      // The child always spans one day from the parent's start, whatever duration is set later.
      childActivity.StartDate = parentActivity.StartDate;
      childActivity.EndDate = parentActivity.StartDate.AddDays(1);
      // The stereotype must be set before the identifier, because GenerateActivityIdentifier reads
      // activity.StereoType.
      childActivity.StereoType = RiaSession.GetGlobalStereoTypeByType(typeof(Activity));
      childActivity.Identifier = GenerateActivityIdentifier(session, childActivity);
      RiaSession.Save(childActivity);
      return childActivity;
    }

    public void RemoveActivity(Activity activity)
    {
      if (activity == null)
        throw new ArgumentNullException();
      // Control flows are removed first, while their source and target activities are still linked
      // and can be recorded as changed.
      RemoveControlFlows(activity.InputControlFlows);
      RemoveControlFlows(activity.OutputControlFlows);
      RemoveActivityResources(activity);

      // A root activity has no parent to record, and ProcessRootActivity does nothing for it.
      ProcessParent(activity);

      // The activity itself is removed only after its flows, resources and parent bookkeeping are
      // handled.
      activity.Remove();
    }

    private void RemoveActivityResources(Activity activity)
    {
      foreach (var activityResource in activity.ActivityResources)
      {
        // Each resource's working times are removed before the resource that holds them.
        foreach (var workingTime in activityResource.ActivityResourceWorkingTimes)
          workingTime.Remove();

        activityResource.Remove();
      }
    }

    private void ProcessParent(Activity activity)
    {
      var parentActivity = activity.Parent;
      if (parentActivity == null)
      {
        ProcessRootActivity(activity);
        return;
      }
      ChangedActivities.Add(parentActivity);
    }

    private void ProcessRootActivity(Activity activity)
    {

    }

    private void RemoveControlFlows(IEnumerable<ControlFlow> controlFlows)
    {
      // Both ends of each flow are recorded so they can be recalculated after the link disappears;
      // a null end is skipped.
      foreach (var controlFlow in controlFlows)
      {
        if (controlFlow.SourceActivity != null)
          ChangedActivities.Add(controlFlow.SourceActivity);

        if (controlFlow.TargetActivity != null)
          ChangedActivities.Add(controlFlow.TargetActivity);

        controlFlow.Remove();
      }
    }

    public static string GenerateActivityIdentifier(RiaSession session, Activity activity)
    {
      // The identifier is derived from the activity's stereotype, which must already be assigned.
      return IdentifierGeneration.GenerateIdentifier(session, activity.StereoType, activity, true);
    }

  }
}
