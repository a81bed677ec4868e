/*
 * Converts FunctionalScopeComposition entities to and from their view data and creates new
 * compositions under a parent scope. Reading copies the included scope's id and name and takes the
 * owner id from the including scope. When there is no entity yet, the owner id comes from the
 * parent instead. Writing resolves the included scope from its id and saves through the session.
 * Creating a composition registers it in the parent scope's included collection, unwrapping
 * wrapper parents first.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class FunctionalScopeCompositionViewDataService : EntityViewDataServiceBase<FunctionalScopeCompositionViewData, FunctionalScopeComposition>
    {
    	protected override void CopyFromEntity(RiaSession session, FunctionalScopeCompositionViewData resultViewData, object parentEntity, FunctionalScopeComposition sourceEntity, Type entityType,
      int depth, IEnumerable<Filter> filter)
    	{
    		// A null source means the view data is for a record not yet created, so only the owner
    		// link can be filled in, from the else branch.
    		if (sourceEntity != null)
    		{

    			{
    				if (sourceEntity.IncludedFunctionalScope != null)
    				{
    					resultViewData.IncludedFunctionalScopeId = EntityService.GetEntityId(session, sourceEntity.IncludedFunctionalScope);
    					resultViewData.IncludedFunctionalScopeName = sourceEntity.IncludedFunctionalScope.Name;
    				}
    			}

    			{
    				if (sourceEntity.IncludingFunctionalScope != null)
    				{
    					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.IncludingFunctionalScope);
    				}
    			}
    		}
    		else
    		{
    			if (parentEntity != null)
    			{
    				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
    			}
    		}
    	}


    	protected override void CopyToEntity(RiaSession session, FunctionalScopeComposition targetEntity, FunctionalScopeCompositionViewData sourceViewData)
    	{

    		{
    			// The id round-trips with the one written by CopyFromEntity, so an unchanged view
    			// data points back to the same included scope.
    			targetEntity.IncludedFunctionalScope = EntityService.QueryEntity<FunctionalScope>(session, sourceViewData.IncludedFunctionalScopeId);
    		}
    		session.SaveOrUpdate(targetEntity);
    	}


    	protected override FunctionalScopeComposition CreateEntity(RiaSession session, object parentEntity)
    	{
    		FunctionalScopeComposition entity = null;

    		if (parentEntity is FunctionalScope parentFunctionalScope)
    	{
    			var toIncludingAssociationParent = parentFunctionalScope;

    			entity = new FunctionalScopeComposition();

    			// The new composition is attached to its parent here, before CopyToEntity fills
    			// and saves it.
    			toIncludingAssociationParent.AddItemToIncludedFunctionalScopes(entity);

    			return entity;
    	}
    		else
    		if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
    	{
    			var instance = (parentEntity as IDomainEntityWrapper).GetInstance();

    			entity = CreateEntity(session, instance);
    		}

    		// Stays null when the parent is neither a FunctionalScope nor a wrapper around one.
    		return entity;
    	}
    }
}
