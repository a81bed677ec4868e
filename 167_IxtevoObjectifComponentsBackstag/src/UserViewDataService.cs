/*
 * Reads a User entity into UserViewData. It marks whether the user is the session's own user and
 * copies rights, last login, the administrator flag and the default root path. Region and
 * database-user details are added only where those links exist, and a new user with only a parent
 * records that parent as owner. No write-back or creation hook is overridden here.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    // AppGen AssemblyName=BackstageViewDataServices Class=UserViewData Entity=User
    public class UserViewDataService : EntityViewDataServiceBase<UserViewData, User>
    {
        protected override void CopyFromEntity(RiaSession session, UserViewData resultViewData, object parentEntity, User sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // AppGen ExtensionPoint=ClassCopyFromEntity Class=UserViewData
            // AppGen EndExtensionPoint

            resultViewData.CurrentUserCanEditAvailability = true;

            if (sourceEntity != null)
            {
                // Compares the user's DatabaseUser with the session's database user, so
                // IsCurrentUser is true when the viewed user is the session's own user.
                resultViewData.IsCurrentUser = (sourceEntity.DatabaseUser == session.GetDatabaseUser());
            }

            if (sourceEntity != null)
            {
                resultViewData.Rights = sourceEntity.Rights;
                resultViewData.LastLogin = sourceEntity.LastLogin;
                resultViewData.IsAdministrator = sourceEntity.IsAdministrator;
                resultViewData.DefaultRootPath = sourceEntity.DefaultRootPath;

                // Region id and name are set together, and only when a region is linked.
                if (sourceEntity.GeographicalRegion != null)
                {
                    resultViewData.GeographicalRegionId = session.GetEntityId(sourceEntity.GeographicalRegion);
                    resultViewData.GeographicalRegionName = sourceEntity.GeographicalRegion.Name;
                }
                // All six database-user fields come from the same linked object; without it they
                // keep whatever the view data held.
                if (sourceEntity.DatabaseUser != null)
                {
                    resultViewData.DatabaseUserCanLogin = sourceEntity.DatabaseUser.CanLogin;
                    resultViewData.DatabaseUserEMail = sourceEntity.DatabaseUser.EMail;
                    resultViewData.DatabaseUserFullName = sourceEntity.DatabaseUser.FullName;
                    resultViewData.DatabaseUserId = session.GetEntityId(sourceEntity.DatabaseUser);
                    resultViewData.DatabaseUserIsDisabled = sourceEntity.DatabaseUser.IsDisabled;
                    resultViewData.DatabaseUserLogin = sourceEntity.DatabaseUser.Login;
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            // AppGen ExtensionPoint=NewEntity Class=UserViewData
            else if (parentEntity != null)
            {
                // A null source with a parent marks a new user whose owner is that parent.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }
    }
}
