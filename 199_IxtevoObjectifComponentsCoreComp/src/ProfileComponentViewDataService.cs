/*
 * Builds a ProfileComponentViewData from a ProfileComponent entity. It copies the active flag and
 * component namespace and turns the five child collections into view-data collections. Each
 * collection goes through GetItems with its property name and the caller's filter, then through
 * ViewDataServiceFactory.QueryViewDataCollection with the matching child view-data type. At depth
 * 1 it first fetches grandchild counts for the entity and hands them to every collection query; at
 * other depths null is passed. The owning Profile becomes OwnerEntityId.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class ProfileComponentViewDataService : EntityViewDataServiceBase<ProfileComponentViewData, ProfileComponent>
	{
	    #region Protected methods
	
	    protected override void CopyFromEntity(RiaSession session, ProfileComponentViewData resultViewData, object parentEntity, ProfileComponent sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
	    {
	        var childDepth = Math.Max(0, depth - 1);
			// These empty defaults keep the collections empty when there is no source entity. Only
			// three of the five collections get such a default, because the other two are read
			// inside the later null check.
			var profileViewTypesEnum = new List<ProfileViewType>() as IEnumerable<ProfileViewType>;
	        if (sourceEntity != null)
			{
				profileViewTypesEnum = GetItems(session, sourceEntity.ProfileViewTypes, "ProfileViewTypes", filter);
			}
					
			var profileViewAttributesEnum = new List<ProfileViewAttribute>() as IEnumerable<ProfileViewAttribute>;
	        if (sourceEntity != null)
			{
				profileViewAttributesEnum = GetItems(session, sourceEntity.ProfileViewAttributes, "ProfileViewAttributes", filter);
			}
					
			var profileCommandTypesEnum = new List<ProfileCommandType>() as IEnumerable<ProfileCommandType>;
	        if (sourceEntity != null)
			{
				profileCommandTypesEnum = GetItems(session, sourceEntity.ProfileCommandTypes, "ProfileCommandTypes", filter);
			}
					

			var component = sourceEntity.GetComponent(session);
			if (component != null)
			{
				resultViewData.ComponentNamespace = component.Namespace;
			}
			if (sourceEntity != null)
			{
	            GrandChildCounts grandChildCounts = null;
                // Counts are fetched only when depth is exactly 1. Depth 1 queries them by the
                // entity's id, while depth 0 or 2 leaves grandChildCounts null for all five
                // queries.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
				
				resultViewData.IsActive = sourceEntity.IsActive;
				var profileViewTypeExtensionsEnum = GetItems(session, sourceEntity.ProfileViewTypeExtensions, "ProfileViewTypeExtensions", filter);
				var profileViewTypeCompositionsEnum = GetItems(session, sourceEntity.ProfileViewTypeCompositions, "ProfileViewTypeCompositions", filter);

				// Each child query receives the same depth this call got, not a reduced one.
				resultViewData.ProfileViewTypes = ViewDataServiceFactory.QueryViewDataCollection<ProfileViewTypeViewData>(session, profileViewTypesEnum, depth, filter, grandChildCounts);
				resultViewData.ProfileViewAttributes = ViewDataServiceFactory.QueryViewDataCollection<ProfileViewAttributeViewData>(session, profileViewAttributesEnum, depth, filter, grandChildCounts);
				resultViewData.ProfileCommandTypes = ViewDataServiceFactory.QueryViewDataCollection<ProfileCommandTypeViewData>(session, profileCommandTypesEnum, depth, filter, grandChildCounts);
				resultViewData.ProfileViewTypeExtensions = ViewDataServiceFactory.QueryViewDataCollection<ProfileViewTypeExtensionViewData>(session, profileViewTypeExtensionsEnum, depth, filter, grandChildCounts);
				resultViewData.ProfileViewTypeCompositions = ViewDataServiceFactory.QueryViewDataCollection<ProfileViewTypeCompositionViewData>(session, profileViewTypeCompositionsEnum, depth, filter, grandChildCounts);

				// A source without a Profile leaves OwnerEntityId unset. parentEntity is the
				// fallback only when there is no source entity.
				if (sourceEntity.Profile != null)
				    { resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Profile); }
			} 
			else if (parentEntity != null)
			{
			    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		#endregion
	}
}
