/*
 * Keeps only Activity rows whose ActivityResource is assigned to a project group that the current
 * user belongs to. Membership is resolved through PROJECTGROUPMEMBER to ProjectUser. When the
 * session's database user has organization users, their ids are matched against
 * ProjectUser.[User]; otherwise the user is found through [User].DatabaseUserID. The shape matches
 * the direct-assignment activity filter, with an extra group-membership join.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreFilters
{
    [SqlFilterFragmentBuilderConfiguration(false, true, true)]
    public class CurrentUsersProjectGroupsActivities : SqlFilterFragmentBuilderBase<SqlCondition, EntityComponent.Entities.Activity>
    {
        public override bool IsAvailableInSessionContext(RiaSession session)
        {
            // Always true; a missing ObjectifSessionInfo is handled by the null return in the
            // fragment builder.
            return true;
        }

        protected override string GetWhereConditionFragment(RiaSession session, SqlCondition condition)
        {
            var info = session.SessionInfo as ObjectifSessionInfo;
            if (info == null)
                return null;

            var dbUserId = "0";

            if (info.DatabaseUserEntityId != null)
            {
                dbUserId = info.DatabaseUserEntityId.Id;
                var databaseUser = session.QueryEntity<DatabaseUser>(info.DatabaseUserEntityId);
                // Collects the ids of all organization users tied to the database user; for
                // example, ids 3 and 7 become IN (3, 7).
                var users = databaseUser.OrganizationUsers.Select(u => u.Id).ToList();
                if (users.Any())
                {
                    return $@"{ContextTableWithIdentifier} IN  (SELECT IElement.OwnerID FROM ACTIVITYRESOURCE
   INNER JOIN IElement ON ACTIVITYRESOURCE.ID = IElement.IElementID
   INNER JOIN PROJECTGROUPMEMBER ON PROJECTGROUPMEMBER.PROJECTGROUP = ACTIVITYRESOURCE.PROJECTGROUP
   INNER JOIN PROJECTUSER ON PROJECTUSER.ID = PROJECTGROUPMEMBER.MEMBERPROJECTUSER
   WHERE PROJECTUSER.[USER] IN ({string.Join(", ", users)})
 )";
                }
            }

            // Fallback used when no database user id is set, so dbUserId stays "0", or when no
            // organization users exist.
            return $@"{ContextTableWithIdentifier} IN (SELECT IElement.OwnerID FROM ActivityResource
  INNER JOIN IElement ON ActivityResource.ID = IElement.IElementID
  INNER JOIN PROJECTGROUP ON ActivityResource.PROJECTGROUP = PROJECTGROUP.ID
  INNER JOIN PROJECTGROUPMEMBER ON PROJECTGROUP.ID = PROJECTGROUPMEMBER.PROJECTGROUP
  INNER JOIN PROJECTUSER ON PROJECTGROUPMEMBER.MEMBERPROJECTUSER = PROJECTUSER.ID
  INNER JOIN[USER] ON PROJECTUSER.[User] = [User].ID
 WHERE[USER].DatabaseUserID = {dbUserId})";
        }
    }
}
