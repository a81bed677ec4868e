/*
 * Moves a code entity and its list of named code entries between the entity model and
 * CodeViewData. Reading builds the named-code child collection through the view data service
 * factory and points the owner id at the owning element. Writing checks the version, saves the
 * code and then lets the factory reconcile the owned named-code list. New code entities are
 * created under an element, and domain wrappers are unwrapped first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class CodeViewDataService : EntityViewDataServiceBase<CodeViewData, ICode>
    {
        protected override void CopyFromEntity(RiaSession session, CodeViewData resultViewData, object parentEntity, ICode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Grandchild counts are looked up only when depth is 1; at any other depth null is
                // passed along with the named codes.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId parentGroupId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentGroupId);
                }
                // The named codes and the filter go through GetItems under the "NamedCodes" key,
                // and the result is turned into view data at the unchanged depth.
                var targetedNamedCodes = GetItems<INamedCode>(session, sourceEntity.NamedCodes, "NamedCodes", filter);
                resultViewData.NamedCodes = ViewDataServiceFactory.QueryViewDataCollection<NamedCodeViewData>(session, targetedNamedCodes, depth, filter, grandChildCounts);
                if (sourceEntity.Element != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Element);
                    return;
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                    return;
                }
            }
        }


        protected override void CopyToEntity(RiaSession session, ICode targetEntity, CodeViewData sourceViewData)
        {
            // A version that differs from the one carried by the view data raises an
            // EntityVersionConflict before anything is saved.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            // The code itself is saved first; the factory then reconciles the entity's named codes
            // with the list from the view data.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.NamedCodes, sourceViewData.NamedCodes);
        }
        

        protected override ICode CreateEntity(RiaSession session, object parentEntity)
        {
            ICode entity = null;
            if (parentEntity is IElement)     
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new ICode();
                entity.Element = parentElement;
            }
            else
            {
                // A domain wrapper's instance is passed back in recursively, so a wrapped element
                // is handled like a plain one; any other parent yields null.
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                    entity =
                        CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
