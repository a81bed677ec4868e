/*
 * Builds a SQL WHERE fragment that keeps only ProjectUser rows whose User column equals the
 * session's current user id. The filter is available only when the session carries
 * ObjectifSessionInfo, and the fragment builder repeats that check, returning null when it fails.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreFilters
{
    [SqlFilterFragmentBuilderConfiguration(false, true, true)]
    public class CurrentProjectUser : SqlFilterFragmentBuilderBase<SqlCondition, ProjectUser>
    {
        public override bool IsAvailableInSessionContext(RiaSession session)
        {
            var info = session.SessionInfo as ObjectifSessionInfo;
            if (info == null)
                return false;

            return true;
        }

        protected override string GetWhereConditionFragment(RiaSession session, SqlCondition condition)
        {
            var info = session.SessionInfo as ObjectifSessionInfo;
            if (info == null)
                return null;

            // Falls back to "0" when no user id is set, so the interpolated SQL stays well formed.
            var userId = "0";
            if (info.UserEntityId != null)
            {
                userId = info.UserEntityId.Id;
            }
    
            return $@"{ContextTableWithIdentifier} In (Select ID From ProjectUser Where ProjectUser.[User] = {userId})";
        }
    }
}
