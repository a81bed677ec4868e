/*
 * Builds the list of activities offered for selection. For a RemoteProject it fetches the remote
 * side's activities and drops those already linked into the local project. For a Project it
 * queries local activities that are public or milestone-derived. For any other source it yields an
 * empty collection. Results end up in SimpleActivities, either added directly or converted through
 * SimpleActivityViewData.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using StereoTypeExtension = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension;
using ElementExtentions = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IElementExtension;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class SelectRemoteActivityViewDataService : EntityViewDataServiceBase<SelectRemoteActivityViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session,
            SelectRemoteActivityViewData resultViewData,
            object parentEntity,
            Object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // This default empty list means a source that is neither a RemoteProject nor a Project
            // yields an empty SimpleActivities collection.
            IEnumerable<Activity> activities = new List<Activity>();
            var sourceRemoteProject = sourceEntity as RemoteProject;
            if (sourceRemoteProject != null)
            {
                var remoteActivities = RemoteHelper.GetRemoteActivities(session, sourceRemoteProject);

                // A null result from the remote helper is turned into an exception rather than
                // treated as an empty list.
                if (remoteActivities == null) { throw new NullReferenceException("GetRemoteActivities failed");}
                resultViewData.SimpleActivities = new ViewDataCollection<SimpleActivityViewData>();
                foreach (var remoteActivity in remoteActivities.SimpleActivities.Items)
                {
                    if (IsActivityNotAlreadyInProject(sourceRemoteProject, remoteActivity))
                    {
                        resultViewData.SimpleActivities.Add(remoteActivity);
                    }
                }
                // Returning here keeps the remote list from being overwritten by the local query
                // below.
                return;
            }

            var sourceProject = sourceEntity as Project;
            if (sourceProject != null)
            {
                activities = QueryAllProgrammableActivity(session, sourceProject);
            }
            resultViewData.SimpleActivities =
                ViewDataServiceFactory.QueryViewDataCollection<SimpleActivityViewData>(session,
                    activities, depth, filter);
        }

        
        private static bool IsActivityNotAlreadyInProject(RemoteProject remoteProject, SimpleActivityViewData remoteActivity)
        {
            // A remote activity counts as new when no local activity's RemoteActivityUuid equals
            // its Uuid. With no local activities, All returns true, so every remote activity is
            // kept.
            return remoteProject.Activities.All(cur => cur.RemoteActivityUuid != remoteActivity.Uuid);
        }



        /// <summary>
        /// Gets all programmable activities where no stereotypecounterpart exists in the target project.
        /// The activities are filtered by the publish property.
        /// Only activities with a stereotype which is derived from milestone or activity are of interest.
        /// </summary>
        public IEnumerable<Activity> QueryAllProgrammableActivity(RiaSession session, Project project)
        {

            // A session without a database user is rejected before any query runs.
            if (session.GetDatabaseUser() == null) { throw new Exception("Getting all activities can only be executed by user."); }
            var milestoneStereoType = session.GetGlobalStereoTypeByName("Milestone");
            var milestoneHierarchy = StereoTypeExtension.GetStereoTypeHierarchy(milestoneStereoType, session);

            // Kind and project are filtered in the database. The pattern, public and milestone
            // checks run in memory on the loaded list, lazily, when the returned sequence is
            // enumerated, and they compute one stereotype hierarchy per activity; a non-public
            // activity passes only if its hierarchy string ends with the Milestone one.
            return session.GetNHibernateSession().CreateCriteria<Activity>()
            .Add(Restrictions.Eq("ActivityKind", ActivityKind.Activity))
            .Add(Restrictions.Eq("Project", project))
            .List<Activity>()
            .Where(ac => ElementExtentions.IsInPattern(ac) == false && (ac.IsPublic || StereoTypeExtension.GetStereoTypeHierarchy(ac.StereoType, session).EndsWith(milestoneHierarchy)));
        }

    }
}
