/*
 * Maps a User entity onto a CurrentUserViewData, filling only OwnerEntityId: the id of the user's
 * Owner when a user is given, or the id of the parent entity when no user is given.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    public class CurrentUserViewDataService : EntityViewDataServiceBase<CurrentUserViewData, User>
    {
        protected override void CopyFromEntity(RiaSession session, CurrentUserViewData resultViewData,
            object parentEntity,
            User sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            {
                // A user whose Owner is null leaves OwnerEntityId unset; the parent is used only
                // when sourceEntity itself is null.
                if (sourceEntity != null)
                {
                    if (sourceEntity.Owner != null)
                    {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                    }
                }
                else if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}
