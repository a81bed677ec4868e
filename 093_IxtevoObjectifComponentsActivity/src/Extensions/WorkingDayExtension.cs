/*
 * Entity extension on WorkingDay that queues activities for rescheduling when a working day is
 * saved or deleted, or when its start, end or kind changes. A working day with a project queues
 * that whole project. Otherwise the user's working day queues every activity that overlaps the
 * day's range and has a resource assigned through one of that user's project memberships. Nothing
 * is queued when the NHibernate session carries no RIA session.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using System.Linq;
using System.Collections.Generic;
using Activity = Ixtevo.Objectif.Components.EntityComponent.Entities.Activity;
using ActivityResource = Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource;
using SelectMode = NHibernate.SelectMode;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
    public class WorkingDayExtension : EntityExtensionBase<WorkingDay>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.WorkingDayExtension;
        }

        public override void OnSave(ISession session, WorkingDay workingDay)
        {
            RescheduleAffectedActivities(session, workingDay);
        }

        public override void OnUpdate(ISession session, WorkingDay workingDay, string propertyName)
        {
            // Changes to any other property leave scheduling untouched.
            if (propertyName == nameof(WorkingDay.StartDate) ||
                propertyName == nameof(WorkingDay.EndDate) ||
                propertyName == nameof(WorkingDay.WorkingKind))
            {
                RescheduleAffectedActivities(session, workingDay);
            }
        }

        public override void OnDelete(ISession session, WorkingDay workingDay)
        {
            RescheduleAffectedActivities(session, workingDay);
        }

        private void RescheduleAffectedActivities(ISession session, WorkingDay workingDay)
        {
            // The rescheduling service needs the RIA session, so without one the change is not
            // queued at all.
            if (!session.TryGetRiaSession(out var riaSession))
            {
                return;
            }

            var project = workingDay.Project;
            if (project != null)
            {
                ActivityReschedulingService.AddProjectsForRescheduling(riaSession, true, project);
            }
            else
            {
                // A working day with neither a project nor a user queues nothing.
                var user = workingDay.User;
                if (user != null)
                {
                    // Collects the ids of the user's ProjectUser entries across all of the user's
                    // projects.
                    var projectUsers = user.ProjectUsers.Select(pu => pu.Id).ToArray();

                    // Loads the resources together with their Activity in the same query. The
                    // distinct-root transformer drops repeated root rows that the join can
                    // produce.
                    var activityResources = session.CreateCriteria<ActivityResource>()
                        .Fetch(SelectMode.Fetch, nameof(ActivityResource.Activity), null)
                        .Add(Restrictions.In(nameof(ActivityResource.ProjectUser), projectUsers))
                        .SetResultTransformer(new NHibernate.Transform.DistinctRootEntityResultTransformer())
                        .List<ActivityResource>();

                    var activities = activityResources.Select(ar => ar.Activity);
                    // The overlap test includes both ends. An activity from the 3rd to the 5th
                    // matches a working day from the 5th to the 6th, because 3 <= 6 and 5 >= 5.
                    activities = activities.Where(a => a.StartDate <= workingDay.EndDate && a.EndDate >= workingDay.StartDate);
                    ActivityReschedulingService.AddActivitiesForRescheduling(riaSession, activities.ToArray());
                }
            }
        }
    }
}
