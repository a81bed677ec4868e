/*
 * Turns a User entity into SelectOrganizationUserViewData for a selection list. It tags the result
 * with the fixed hierarchy name of the User type, takes the id and display name from the linked
 * database user, and records an owner id, which comes from the parent entity when no user is
 * given.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectOrganizationUserViewDataService : EntityViewDataServiceBase<SelectOrganizationUserViewData, User>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, SelectOrganizationUserViewData resultViewData, object parentEntity, User sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The hierarchy is the literal type name produced by nameof, "User", not a lookup
            // through a stereotype.
            if(sourceEntity != null)
            {                
                resultViewData.StereoTypeHierarchy = nameof(User);
            }
            
            if (sourceEntity != null)
            {                
                // Name comes from the database user's FullName; a user without a database user
                // keeps the default Name and DatabaseUserId.
                if (sourceEntity.DatabaseUser != null)
                {
                    resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
                    resultViewData.Name = sourceEntity.DatabaseUser.FullName;
                }
              
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // The parent becomes the owner only when the user is null; if both are null,
                // OwnerEntityId is left unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}
