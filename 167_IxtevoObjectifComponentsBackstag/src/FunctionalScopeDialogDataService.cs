/*
 * Converts a FunctionalScope entity to and from its dialog view data and creates new scopes under
 * a parent. CopyFromEntity copies Description, Name, the owner's id and a nested
 * ElementStateViewData obtained from the view-data factory. With no source entity, it sets the
 * owner id from the parent and asks the factory to initialise the Element view data instead.
 * CopyToEntity writes Description and Name back, hands a non-null Element to the factory for
 * update, and then saves the scope in the session.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class FunctionalScopeDialogDataService :
        EntityViewDataServiceBase<FunctionalScopeDialogData, FunctionalScope>
    {

        #region EntityViewDataServiceImp<FunctionalScopeDialogData, FunctionalScope> Members

        protected override void CopyFromEntity(RiaSession session, FunctionalScopeDialogData resultViewData,
                                             object parentEntity, FunctionalScope sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int navigationChildDepth = Math.Max(0, depth - 1);
            // A null source marks a scope not yet created; the else branch handles it, with the
            // parent standing in as owner.
            if (sourceEntity != null)
            {
                if (depth == 1) 
                {
                    EntityId thisEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts childCounts = GetGrandChildCounts(session, thisEntityId);
                }
                //#MAPPING 6 Description
                resultViewData.Description = sourceEntity.Description;

                //#MAPPING 9 Name
                resultViewData.Name = sourceEntity.Name;

                //#MAPPING 10 Element
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);

                
                // OwnerEntityId is set only when the scope has an owner; otherwise it keeps the
                // value the view data already had.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                
            }
            else
            {
                
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                //#MAPPING 10 Element
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, FunctionalScope targetEntity, FunctionalScopeDialogData sourceViewData)
        {
            //#MAPPING 5 Description
            targetEntity.Description = sourceViewData.Description;

            //#MAPPING 7 Name
            targetEntity.Name = sourceViewData.Name;

            //#SUBTYPE_MAPPING 9
            //#MAPPING 9 Element
            if (sourceViewData.Element != null)
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            // The save comes last, after all fields and the nested Element have been applied to
            // targetEntity.
            session.SaveOrUpdate(targetEntity);
        }

        #endregion

        /// <summary>
        /// Chooses how to attach the new scope by the parent's runtime type, checked in order: a
        /// package sets ParentPackage, an element adds the scope to its owned elements, and a
        /// wrapper is unwrapped. Any other parent yields null, and a null parent reaches GetType,
        /// which throws NullReferenceException.
        /// </summary>
        protected override FunctionalScope CreateEntity(RiaSession session, object parentEntity)
        {
            FunctionalScope entity = null;

            if (parentEntity is IPackage)
            {
                IPackage parentPackage = (IPackage)parentEntity;
                entity = new FunctionalScope();
                entity.ParentPackage = parentPackage;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new FunctionalScope();
                element.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recurses on the wrapped instance, so a wrapped package or element gets the same
                // handling as an unwrapped one.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
