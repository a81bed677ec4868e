/*
 * Builds the application stereotypes view data. Root stereotypes are fetched, those under a
 * stereotype linked to a global built-in profile are dropped, and the rest are filtered and turned
 * into child view data. The excluded hierarchical ids are read from the database once per session
 * and then reused from the session's extended data under a fixed key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
    public class ApplicationStereotypesViewDataService : EntityViewDataServiceBase<ApplicationStereotypesViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ApplicationStereotypesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<IStereoType> stereoTypes = new List<IStereoType>();
            // The session cache is checked first. On a miss the query runs and its result is
            // stored, so later calls in the same session skip the database.
            if (!session.TryGetExtendedSessionData("ForbiddenStereoTypeHidsByProductProfile", out IEnumerable<string> forbiddenStereoTypeHids))
            {
                forbiddenStereoTypeHids = GetForbiddenStereoTypeHidsByProductProfile(session);
                session.SetExtendedSessionData("ForbiddenStereoTypeHidsByProductProfile", forbiddenStereoTypeHids);
            }
            // A root is excluded when its HierarchicalSuperStereotypeId contains any forbidden id
            // as a substring. With an empty forbidden list, Any is false for every root, so all
            // roots are kept.
            stereoTypes = IStereoTypeExtension.GetRootStereoTypes(session, null, Array.Empty<StereoTypeContextKind>()).Where(stereo => !forbiddenStereoTypeHids.Any(hid => stereo.HierarchicalSuperStereotypeId.Contains(hid)));
            stereoTypes = GetItems(session, stereoTypes, "StereoTypes", filter, false);
            resultViewData.StereoTypes = ViewDataServiceFactory.QueryViewDataCollection<ApplicationSystemStereoTypeViewData>(session, stereoTypes, depth, filter);
        }

        internal static IEnumerable<string> GetForbiddenStereoTypeHidsByProductProfile(RiaSession session)
        {
            var nhSession = session.GetNHibernateSession();
            // Selects the hierarchical ids of stereotypes attached to profiles that are built in
            // and have neither an organization nor a project.
            return nhSession.CreateSQLQuery("SELECT IStereoType.HierarchicalSuperStereotypeId FROM [Profile] inner join IElement on [Profile].ProfileID = IElementID INNER JOIN ProfileStereoType on [Profile].ProfileID = ProfileStereoType.ProfileID INNER JOIN IStereoType on IStereoType.IStereoTypeID = ProfileStereoType.StereoTypeID WHERE [Profile].OrganizationID is NULL AND [Profile].ProjectID is NULL AND [Profile].IsBuildIn = 1;").List<string>();
        }
    }
}
