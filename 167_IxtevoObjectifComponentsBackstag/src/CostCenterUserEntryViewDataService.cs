/*
 * Exposes CostCenterResource entries, each linking a user to a cost center, as
 * CostCenterUserEntryViewData. Reading copies the user's id and its database user's full name, and
 * records the cost center as owner. With no entity, the parent becomes the owner. Writing replaces
 * only the linked user, looked up by id, and saves, so the cost center link set at creation stays
 * as it was. New entries are created only under a CostCenter, reached directly or through a domain
 * entity wrapper.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class CostCenterUserEntryViewDataService
        : EntityViewDataServiceBase<CostCenterUserEntryViewData, CostCenterResource>
    {
        protected override void CopyFromEntity(
            RiaSession session, 
            CostCenterUserEntryViewData resultViewData, 
            object parentEntity,
            CostCenterResource sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.User != null)
                {
                    // If the user has no database user, the full name stays unset but the user id
                    // is still filled.
                    if (sourceEntity.User.DatabaseUser != null)
                    {
                        resultViewData.DatabaseUserFullName = sourceEntity.User.DatabaseUser.FullName;
                    }
                    resultViewData.UserId = EntityService.GetEntityId(session, sourceEntity.User);
                }
                if (sourceEntity.CostCenter != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.CostCenter);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        protected override void CopyToEntity(
            RiaSession session, 
            CostCenterResource targetEntity,
            CostCenterUserEntryViewData sourceViewData)
        {
            // The user is queried by the view data's id on every write, whether or not it changed.
            targetEntity.User = EntityService.QueryEntity<User>(session, sourceViewData.UserId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent is neither a CostCenter nor a wrapper; the parent must be
        /// non-null because the wrapper test calls GetType on it.
        /// </summary>
        protected override CostCenterResource CreateEntity(RiaSession session, object parentEntity)
        {
            CostCenterResource returnValue = null;
            if (parentEntity is CostCenter)
            {
                CostCenter parent = (CostCenter)parentEntity;
                returnValue = new CostCenterResource();
                parent.AddItemToCostCenterResources(returnValue);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                returnValue = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return returnValue;
        }
    }
}
