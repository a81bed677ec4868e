using System.Linq;
using System;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators {
    public static class DurationHelper {

        /// <summary>
        /// Calculates project duration taking into account ALL root activities, inclusive the milestones
        /// </summary>
        /// <param name="session">Session in whoml context the method is being called</param>
        /// <param name="project">Project for which duration is calculated</param>
        public static Int64 GetProjectDuration(RiaSession session, Project project) {
            // A missing session or project, or no root activities, gives a duration of zero.
            if (session == null || project == null || project.RootActivities.Count < 1) {
                return 0;
            }

            // The first root activity only seeds the calculator; the span then covers every root
            // activity.
            var calculator = new TickPrecisionActivityDateCalculator(
                new SchedulingCoreObjectsHandler(session, project, project.RootActivities.First(), false),
                project.RootActivities.First());

            // The span runs from the earliest root start to the latest root end, milestones
            // included.
            var duration = calculator.CalculateDurationInTicks(
                startDate: project.RootActivities.Min(act => act.StartDate),
                endDate: project.RootActivities.Max(act => act.EndDate)
                );

            // The longest single root duration is the lower bound, so the result is never shorter
            // than any root activity.
            return Math.Max(duration, project.RootActivities.Max(act => act.Duration));
        }
    }
}
