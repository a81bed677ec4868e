/*
 * Maps a DatabaseUser to re-authentication dialog data that carries only the login and an owner
 * id. Saving writes the login back and persists the user. New users are added to an IElement
 * parent's owned elements, and wrapped parents are unwrapped and passed back in.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ReAuthenticationDialogDataService : EntityViewDataServiceBase<ReAuthenticationDialogData, DatabaseUser>
    {
        protected override void CopyFromEntity(RiaSession session, ReAuthenticationDialogData resultViewData, object parentEntity, DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Only the login is read; no password data reaches this view.
                resultViewData.Login = sourceEntity.Login;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no user, the parent's id serves as the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, DatabaseUser targetEntity, ReAuthenticationDialogData sourceViewData)
        {
            targetEntity.Login = sourceViewData.Login;
            // Only Login is changed before saving.
            session.SaveOrUpdate(targetEntity);
        }

        protected override DatabaseUser CreateEntity(RiaSession session, object parentEntity)
        {
            DatabaseUser newEntity = null;
            if (parentEntity is IElement)
            {
                var parent = parentEntity as IElement;
                newEntity = new DatabaseUser();
                // The new user is linked into the hierarchy as an owned element of the parent
                // element.
                parent.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwrapping and calling again lets a wrapped IElement take the first branch; any
                // other type returns null.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
    }
}
