/*
 * Maps an element entity to and from its item view data, carrying only the element's name and the
 * id of its owner. When reading, the owner id comes from the element's own owner, or from the
 * parent passed in when no element is given. When writing, the name is copied back and the element
 * is saved through the session. New elements are created under an element parent, and wrapper
 * parents are unwrapped first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Class LocatedSessionInfoContextElementInfoItemDataService
    /// </summary>
    public class LocatedSessionInfoContextElementInfoItemDataService : EntityViewDataServiceBase<LocatedSessionInfoContextElementInfoItemData, Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>
    {
        #region Methods

        #region DB => View

        /// <summary>
        /// Fill ViewData by Entity
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, LocatedSessionInfoContextElementInfoItemData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // set OwnerId
            if (sourceEntity != null)
            {
                // The name is copied only when an element exists; with no element, the view data
                // keeps its name and only the owner id may be set.
                resultViewData.Name = sourceEntity.Name;

                // An element without an owner leaves OwnerEntityId unset rather than falling back
                // to the parent entity.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        #endregion

        #region View => DB

        /// <summary>
        /// Fill Entity by ViewData
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IElement targetEntity, LocatedSessionInfoContextElementInfoItemData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // The save follows the name assignment, so the new name is persisted in the same call;
            // nothing else on the element is changed here.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates new entity for proper viewData
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="parentEntity">parent entity</param>
        /// <returns>Created entity</returns>
        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.IElement CreateEntity(RiaSession session, object parentEntity)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IElement entity = null;
            if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parentElement = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                // The new element is registered in the parent's owned elements before it is
                // returned.
                entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.IElement();
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call repeats on its inner instance, so a wrapped
                // element ends in the branch above; any other parent leaves the result null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        #endregion
        #endregion
    }
}
