/*
 * Maps FunctionalScope entities to view data and back, and creates new scopes under a package or
 * an element. Reading copies the name, stereotype hierarchy, stereotype id and name, and the owner
 * id. When there is no entity, the owner id is taken from the parent. Writing sets the name and
 * stereotype and saves. A static hook supplies a package's functional scopes as extra children of
 * system and organisation package views.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class FunctionalScopeViewDataService : EntityViewDataServiceBase<FunctionalScopeViewData, FunctionalScope>
    {
    	protected override void CopyFromEntity(RiaSession session, FunctionalScopeViewData resultViewData, object parentEntity, FunctionalScope sourceEntity, Type entityType,
      int depth, IEnumerable<Filter> filter)
    	{
    		if (sourceEntity != null)
    		{
    		    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

    		// With no source entity the view data describes a scope not yet created, so only the
    		// owner id from the parent is set in the else branch.
    		if (sourceEntity != null)
    		{
    			resultViewData.Name = sourceEntity.Name;

    			{
    				if (sourceEntity.StereoType != null)
    				{
    					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
    					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
    				}
    			}

    			{
    				if (sourceEntity.Owner != null)
    				{
    					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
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


    	protected override void CopyToEntity(RiaSession session, FunctionalScope targetEntity, FunctionalScopeViewData sourceViewData)
    	{
    		targetEntity.Name = sourceViewData.Name;

    		{
    			// The stereotype is resolved from the id that CopyFromEntity wrote, so an
    			// unchanged view data keeps the same stereotype.
    			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
    		}
    		session.SaveOrUpdate(targetEntity);
    	}


    	protected override FunctionalScope CreateEntity(RiaSession session, object parentEntity)
    	{
    		FunctionalScope entity = null;

    		// Packages are checked before elements, so a parent that is both becomes the new
    		// scope's ParentPackage rather than an owned element.
    		if (parentEntity is IPackage parentPackage)
    	{
    			var toParentAssociationParent = parentPackage;

    			entity = new FunctionalScope();

    			entity.ParentPackage = toParentAssociationParent;

    			return entity;
    	}
    		else
    		if (parentEntity is IElement parentElement)
    	{
    			var toParentAssociationParent = parentElement;

    			entity = new FunctionalScope();

    			// Under an element, the scope is added to the element's owned elements instead of
    			// getting a ParentPackage.
    			toParentAssociationParent.AddItemToOwnedElements(entity);

    			return entity;
    	}
    		else
    		if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
    	{
    			var instance = (parentEntity as IDomainEntityWrapper).GetInstance();

    			entity = CreateEntity(session, instance);
    		}

    		return entity;
    	}

    	/// <summary>
    	/// Supplies extra child entities, each paired with the view data type to render it with.
    	/// Both checks require the extension point "AdditionalChildren" and a package parent, and
    	/// they differ only in the parent view data type name. Results are produced lazily, as the
    	/// caller iterates.
    	/// </summary>
    	public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(
    		RiaSession session,
    		Type parentViewDataType,
    		string extensionPointName,
    		object parentEntity,
    		IEnumerable<Filter> filter)
    	{
            if  (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage systemPackage)
            {
                // Each scope from the package's FunctionalScopes passes through GetItems with the
                // caller's filter before it is yielded.
                foreach (var element in GetItems<FunctionalScope>(session, systemPackage.FunctionalScopes, "FunctionalScopes", filter))
                {
                    yield return new KeyValuePair<object, Type>(element, typeof(FunctionalScopeViewData));
                }
            }
            

            // The type name can match only one of the two checks, so at most one of these loops
            // yields items.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage package)
            {
                foreach (var element in GetItems<FunctionalScope>(session, package.FunctionalScopes, "FunctionalScopes", filter))
                {
                    yield return new KeyValuePair<object, Type>(element, typeof(FunctionalScopeViewData));
                }
            }           
    	}

    }
}
