/*
 * Maps DatabaseUser entities to and from their view data. Reading copies the full name and an
 * owner id. Writing copies the full name back and saves it through the session. Creation builds a
 * new user attached to a parent element. When no entity is given, the owner id comes from the
 * parent alone, so view data prepared for a new item still knows where it belongs.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    #region DatabaseUserViewDataService

    public class DatabaseUserViewDataService : EntityViewDataServiceBase<DatabaseUserViewData, DatabaseUser>
    {
        #region Overrides of EntityViewDataServiceBase<DatabaseUserViewData,DatabaseUser>

        /// <summary>
        /// With an entity, only FullName and the owner id are filled; OwnerEntityId stays unset
        /// when the user has no Owner.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, DatabaseUserViewData resultViewData, object parentEntity, DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.FullName = sourceEntity.FullName;
                if(sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no entity yet, the parent's id becomes the owner, matching the element the
                // user would be created under.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, DatabaseUser targetEntity, DatabaseUserViewData sourceViewData)
        {
            targetEntity.FullName = sourceViewData.FullName;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The parent must not be null, because GetType is called on it. A wrapper is unwrapped
        /// with GetInstance and the inner object is retried. Any other parent type yields null.
        /// </summary>
        protected override DatabaseUser CreateEntity(RiaSession session, object parentEntity)
        {
            DatabaseUser result = null;
            if (parentEntity is IElement)
            {
                var owner = (IElement)parentEntity;
                result = new DatabaseUser();
                owner.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session,  ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        #endregion
    }

    #endregion
}
