/*
 * Maps CustomizedViewTypePath entities to and from their view data. Reading copies the two uuids,
 * converts the child paths through the view data factory and records the owning view type or
 * parent path. Writing copies the uuids back, saves the entity and then has the factory save the
 * child view data as an owned list. New paths are created under either a view type or another
 * path, so the paths form a tree.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
	// START NON_GENERATED_CODE - START SectionId="a8d29d8b-d751-4895-9d16-49b01d70a424" SectionPart="1"
	public class CustomizedViewTypePathViewDataService :
		EntityViewDataServiceBase<CustomizedViewTypePathViewData, CustomizedViewTypePath>
	{

		/// <summary>
		/// With a null sourceEntity, only the owner id is filled, and only when a parentEntity is
		/// given.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, CustomizedViewTypePathViewData resultViewData, Object parentEntity, CustomizedViewTypePath sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1 and passed on to the child
                // collection query; at any other depth null is passed.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
			    }

                resultViewData.PathUuid = sourceEntity.PathUuid;
                resultViewData.CustomizedPathUuid = sourceEntity.CustomizedPathUuid;
                // Child paths go through GetItems with the collection name and the filters, then
                // are converted at the same depth with the grandchild counts.
                IEnumerable<CustomizedViewTypePath> customizedViewTypePaths = GetItems(session, sourceEntity.CustomizedViewTypePaths, "CustomizedViewTypePaths", filter);
                resultViewData.CustomizedViewTypePaths = ViewDataServiceFactory.QueryViewDataCollection<CustomizedViewTypePathViewData>(
                    session, customizedViewTypePaths, depth, filter, grandChildCounts);
                // The owner is the view type for a top-level path, otherwise the parent path; if
                // neither is set, OwnerEntityId keeps its prior value.
                if (sourceEntity.CustomizedViewType != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.CustomizedViewType);
                }
                else if (sourceEntity.ParentCustomizedViewTypePath != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentCustomizedViewTypePath);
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
		
		
		protected override void CopyToEntity(RiaSession session, CustomizedViewTypePath targetEntity, CustomizedViewTypePathViewData sourceViewData)
		{
            targetEntity.PathUuid = sourceViewData.PathUuid;
            targetEntity.CustomizedPathUuid = sourceViewData.CustomizedPathUuid;
            // The entity is saved before its id is read, so the id written back to the view data
            // is taken from an entity the session already holds.
            session.SaveOrUpdate(targetEntity);

            sourceViewData.EntityId = EntityService.GetEntityId(session, targetEntity);

            targetEntity.PathUuid = sourceViewData.PathUuid;
            targetEntity.CustomizedPathUuid = sourceViewData.CustomizedPathUuid;
            session.SaveOrUpdate(targetEntity);
		
			// Child path view data are saved after this path, as entities owned by its
			// CustomizedViewTypePaths collection.
			ViewDataServiceFactory.SaveOwnedEntityList<CustomizedViewTypePath, CustomizedViewTypePathViewData>(
				session, targetEntity, targetEntity.CustomizedViewTypePaths, sourceViewData.CustomizedViewTypePaths);
		}
		
		
		protected override CustomizedViewTypePath CreateEntity(RiaSession session, Object parentEntity)
		{
			CustomizedViewTypePath entity = null;
            // The new path is added to the parent's collection. A wrapper is unwrapped and the
            // call is repeated on the wrapped instance. Any other parent yields null. parentEntity
            // must not be null, since the wrapper check calls GetType on it.
            if (parentEntity is CustomizedViewType)
            {
                CustomizedViewType viewType = (CustomizedViewType)parentEntity;

                entity = new CustomizedViewTypePath();
                viewType.AddItemToCustomizedViewTypePaths(entity);
            }
            else if (parentEntity is CustomizedViewTypePath)
            {
                CustomizedViewTypePath path = (CustomizedViewTypePath)parentEntity;

                entity = new CustomizedViewTypePath();
                path.AddItemToCustomizedViewTypePaths(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
		}
		// END NON_GENERATED_CODE - END SectionId="a8d29d8b-d751-4895-9d16-49b01d70a424" SectionPart="1"
	}
}
