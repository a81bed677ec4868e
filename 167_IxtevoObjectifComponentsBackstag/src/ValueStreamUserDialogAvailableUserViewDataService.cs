/*
 * Builds one row of the value stream user dialog's available-user list from either a ProjectUser
 * or a plain User. Both are reduced to the underlying User. That user's database user name and ID
 * and its own entity ID are copied, together with a flag telling which kind of entry came in. The
 * user's availabilities are then queried one level shallower.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ValueStreamUserDialogAvailableUserViewDataService : EntityViewDataServiceBase<ValueStreamUserDialogAvailableUserViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ValueStreamUserDialogAvailableUserViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Nested queries go one level shallower but never below zero: depth 2 gives 1, and
            // depth 0 stays 0.
            int subDepth = Math.Max(0, depth - 1);

            User user = null;
            // The source list mixes ProjectUser entries for portfolio members with User entries
            // for organization users. Any other type makes both casts null and leaves the view
            // data unfilled.
            ProjectUser assignedProjectUser = sourceEntity as ProjectUser;
            User teamMember = sourceEntity as User;

            if (assignedProjectUser != null)
            {
                teamMember = assignedProjectUser.User;
            } 

            user = teamMember;

            if (teamMember != null)
            {
                if (teamMember.DatabaseUser != null)
                {
                    resultViewData.FullName = teamMember.DatabaseUser.FullName;
                }
                // True for rows built from a ProjectUser and false for rows built from a plain
                // User.
                resultViewData.IsPortfolioProjectUser = assignedProjectUser != null;
                if (teamMember.DatabaseUser != null)
                {
                    resultViewData.DatabaseUserId = teamMember.DatabaseUser.GetEntityId(session);
                }
                resultViewData.UserId = teamMember.GetEntityId(session);
            }

            if (user != null)
            {
                // Availabilities are looked up on the User even when the row came from a
                // ProjectUser.
                resultViewData.UserAvailabilities = ViewDataServiceFactory.QueryViewData<UserAvailabilitiesViewData>(session, user, subDepth, filter);
            }
        }
    }
}
