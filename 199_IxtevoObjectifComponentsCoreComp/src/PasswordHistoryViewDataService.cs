/*
 * Copies a password hash and salt between PasswordHistory entries and view data, using the owning
 * DatabaseUser's id as the owner id. Saving overwrites both values and persists the entry. New
 * entries are appended to a DatabaseUser's password history. Wrapped parents are unwrapped and
 * passed back in, and any other parent type yields null.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{

    #region Generated Code for domain entity PasswordHistory

    public class PasswordHistoryViewDataService : EntityViewDataServiceBase<PasswordHistoryViewData, PasswordHistory>
    {
        #region Generated Code 
        protected override void CopyFromEntity(RiaSession session, PasswordHistoryViewData resultViewData, object parentEntity, PasswordHistory sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Hash and salt are copied exactly as stored; nothing is hashed or checked here.
                resultViewData.PasswordHash = sourceEntity.PasswordHash;
                resultViewData.PasswordSalt = sourceEntity.PasswordSalt;
                if (sourceEntity.DatabaseUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entry, the parent's id serves as the owner id; with neither,
                // nothing is set.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, PasswordHistory targetEntity, PasswordHistoryViewData sourceViewData)
        {
            targetEntity.PasswordHash = sourceViewData.PasswordHash;
            targetEntity.PasswordSalt = sourceViewData.PasswordSalt;
            // Hash and salt are always overwritten together from the view data before saving.
            session.SaveOrUpdate(targetEntity);
        }


        protected override PasswordHistory CreateEntity(RiaSession session, object parentEntity)
        {
            PasswordHistory newEntity = null;
            if (parentEntity is DatabaseUser)
            {
                var parent = parentEntity as DatabaseUser;
                newEntity = new PasswordHistory();
                // The entry is linked to the user through the user's collection method, not by
                // setting DatabaseUser directly.
                parent.AddItemToPasswordHistory(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapped DatabaseUser is unwrapped and reaches the first branch.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
        #endregion
    }
    #endregion
}
