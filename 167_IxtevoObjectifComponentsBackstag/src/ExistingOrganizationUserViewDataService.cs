/*
 * Copies a User's database-user id and login, and its owner's id, into
 * ExistingOrganizationUserViewData. With no user, only the parent's id is recorded as owner.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ExistingOrganizationUserViewDataService : EntityViewDataServiceBase<ExistingOrganizationUserViewData, User>
    {
        protected override void CopyFromEntity(RiaSession session, ExistingOrganizationUserViewData resultViewData, object parentEntity, User sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if(sourceEntity != null)
            {
                // When the user has no database user, DatabaseUserId and DatabaseUserLogin keep
                // their defaults, while the owner id is still filled.
                if(sourceEntity.DatabaseUser != null)
                {
                    resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
                    resultViewData.DatabaseUserLogin = sourceEntity.DatabaseUser.Login;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if(parentEntity != null)
            {
                // With a null source, the parent's id fills OwnerEntityId. With both the source
                // and the parent null, the view data is left untouched.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
