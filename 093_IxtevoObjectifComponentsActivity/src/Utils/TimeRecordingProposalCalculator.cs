/*
 * Adds up the working time already recorded for one day: the cost-center times of the session's
 * current user plus the actual activity times of the given project user. Returns 0 when the
 * session has no user, and an empty query result adds 0.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Utils
{
    public static class TimeRecordingProposalCalculator
    {
        public static long CalculateTotalWorkingTimes(RiaSession session, ProjectUser projectUser, DateTime date)
        {
            var user = session.GetUserOrDefault();
            if(user == null)
            {
                return 0;
            }

            var nSession = session.GetNHibernateSession();
            // Both queries compare the stored Date and DateValue to date by exact equality, so
            // date must match the stored values including their time part.
            var costCenterTimes =
                nSession.CreateCriteria<CostCenterWorkingTime>()
                    .Add(Restrictions.Eq("User", user))
                    .Add(Restrictions.Eq("Date", date))
                    .List<CostCenterWorkingTime>();
            var activityTimes =
                nSession.CreateCriteria<ActivityWorkingTime>()
                    .Add(Restrictions.Eq("ProjectUser", projectUser))
                    .Add(Restrictions.Eq("DateValue", date))
                    .List<ActivityWorkingTime>();
            return costCenterTimes.Sum(cc => cc.WorkingTime) + activityTimes.Sum(cc => cc.ActualWorkingTime);
        }

    }
}
