/*
 * Maps element entities to and from the view data used for single search hits. CopyFromEntity
 * fills the view data from an element: its display name, stereotype, state and owner ids.
 * CopyToEntity writes the stereotype and state ids back as entity references and then saves.
 * CreateEntity builds a new element under an element parent, unwrapping domain entity wrappers
 * first.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewDataServices;

using System;
using System.Collections;
using System.Collections.Generic;
using EntityComponent.Entities;
using FullTextSearchViewDatas;
using RiaFramework.RiaFilter;
using RiaFramework.RiaServices;

public class SearchItemViewDataService : EntityViewDataServiceBase<SearchItemViewData, IElement>
{
    protected override void CopyFromEntity(
        RiaSession session,
        SearchItemViewData resultViewData,
        object parentEntity,
        IElement sourceEntity,
        Type entityType,
        int depth,
        IEnumerable<Filter> filter)
    {
        // Rank starts at -1 here, and no later step in this method assigns a real rank.
        resultViewData.Rank = -1;
        if (sourceEntity != null)
        {
            // Mails are recognised by comparing the entity type name with the Mail class name, and
            // they show their subject instead of the element name.
            var mail = sourceEntity.EntityTypeName == typeof(Mail).Name ? sourceEntity as Mail : null;
            resultViewData.Name = mail != null ? mail.Subject : sourceEntity.Name;
        }

        if (sourceEntity != null)
        {
            if (sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
            }

            if (sourceEntity.CurrentState != null)
            {
                resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
                resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
                resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
            }
            
            if (sourceEntity.Owner != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
        }
        else if (parentEntity != null)
        {
            // With no source element, the owner id falls back to the parent entity, so the item
            // still records where it belongs.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
    }

    protected override void CopyToEntity(RiaSession session, IElement targetEntity, SearchItemViewData sourceViewData)
    {
        // Stereotype and state are looked up again by id in the current session before the element
        // is saved or updated.
        targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
        targetEntity.CurrentState = EntityService.QueryEntity<IState>(session, sourceViewData.CurrentStateId);
        
        session.SaveOrUpdate(targetEntity);
    }

    protected override IElement CreateEntity(RiaSession session, object parentEntity)
    {
        IElement ret = null;

        if (parentEntity is IElement parent)
        {
            ret = new IElement();
            parent.AddItemToOwnedElements(ret);
        }
        else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
            // A wrapper is unwrapped and the call repeats on its inner instance. A parent that is
            // neither an element nor a wrapper yields null.
            ret = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }

        return ret;
    }
}
