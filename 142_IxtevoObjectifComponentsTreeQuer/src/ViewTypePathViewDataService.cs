/*
 * Builds view data for a view type path, which is a navigation step from a view type or from a
 * parent path to a target element type. On save, it writes the path's UUID, navigation property
 * and target type name back to the entity. Reading a path also fills two nested collections: the
 * view properties selectable through it, and its child paths. Child paths are filtered by
 * ViewTypePropertySelectionViewDataService.IsSelectableViewTypePath, so branches that lead to no
 * selectable property are dropped. Both collections are converted through ViewDataServiceFactory
 * with the caller's depth and filter. New paths are added under a ViewType or under a parent path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
    public class ViewTypePathViewDataService : EntityViewDataServiceBase<ViewTypePathViewData, ViewTypePath>
    {
        protected override void CopyFromEntity(RiaSession session, ViewTypePathViewData resultViewData, object parentEntity, ViewTypePath sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The empty lists are defaults, so that with no source entity both nested collections
            // are still queried, from empty sources.
            IEnumerable<object> queryProperties = new List<object>();
            IEnumerable<ViewTypePath> viewTypePaths = new List<ViewTypePath>();

            if (sourceEntity != null)
            {
                // The overload that takes this path is used, so the path is passed on to the tree
                // grid service's GetSelectableViewProperties together with the view type.
                queryProperties = ViewTypePropertyViewDataService.GetAvailableViewProperties(session, sourceEntity.ViewType, sourceEntity);
                viewTypePaths = sourceEntity.ViewTypePaths.Where(p => ViewTypePropertySelectionViewDataService.IsSelectableViewTypePath(session, p));

                resultViewData.TargetElementName = ViewTypeUtil.GetTypeName(sourceEntity.TargetElementFullName);
                resultViewData.TargetElementSemanticName = ViewTypeUtil.GetSemanticTypeName(sourceEntity.TargetElementFullName);
                resultViewData.LocalizationKey = GetLocalizationKey(session, sourceEntity);
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.PathUuid = sourceEntity.PathUuid;
                resultViewData.NavigationProperty = sourceEntity.NavigationProperty;
                resultViewData.TargetElementFullName = sourceEntity.TargetElementFullName;

                // The owner is the view type for a top-level path and the parent path for a nested
                // one. If both are set, the view type wins.
                if (sourceEntity.ViewType != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ViewType);
                }
                else if (sourceEntity.ParentViewTypePath != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentViewTypePath);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            resultViewData.ViewTypeProperties =
                ViewDataServiceFactory.QueryViewDataCollection<ViewTypePropertyViewData>(session, queryProperties, depth, filter);
            resultViewData.ViewTypePaths =
                ViewDataServiceFactory.QueryViewDataCollection<ViewTypePathViewData>(session, viewTypePaths, depth, filter);
        }

        protected override void CopyToEntity(RiaSession session, ViewTypePath targetEntity, ViewTypePathViewData sourceViewData)
        {
            targetEntity.PathUuid = sourceViewData.PathUuid;
            targetEntity.NavigationProperty = sourceViewData.NavigationProperty;
            targetEntity.TargetElementFullName = sourceViewData.TargetElementFullName;

            session.SaveOrUpdate(targetEntity);
        }

        protected override ViewTypePath CreateEntity(RiaSession session, object parentEntity)
        {
            ViewTypePath entity = null;
            var viewType = parentEntity as ViewType;
            if (viewType != null)
            {
                var viewTypeEnt = viewType;
                entity = new ViewTypePath();
                // Adding the new path to the view type's path collection makes it a top-level
                // path.
                viewTypeEnt.AddItemToViewTypePaths(entity);
            }
            else if (parentEntity is ViewTypePath)
            {
                var parentViewType = (ViewTypePath)parentEntity;
                entity = new ViewTypePath();
                // A nested path is added to its parent path's collection instead of to a view
                // type.
                parentViewType.AddItemToViewTypePaths(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        /// <summary>
        /// Returns the localization key of this path's navigation property as declared on the
        /// parent type, or null when that type name is not a known entity or wrapper type. For a
        /// nested path, the declaring type is named by the parent path's TargetElementFullName. For
        /// a top-level path, or when the parent's target name is blank, the tree query view source
        /// entity type is used instead.
        /// </summary>
        private string GetLocalizationKey(RiaSession session, ViewTypePath sourceEntity)
        {
            string fullName = null;
            if (sourceEntity.ParentViewTypePath != null)
            {
                fullName = sourceEntity.ParentViewTypePath.TargetElementFullName;
            }

            if (String.IsNullOrWhiteSpace(fullName))
                fullName = ViewTypeUtil.GetTreeQueryViewSourceEntityTypeFullName(
                    sourceEntity.ViewType ?? sourceEntity.ParentViewTypePath.ViewType, session);
            
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(fullName, out var parentType))
                return null;

            return parentType
                .GetNavigationPropertyOrMethod(sourceEntity.NavigationProperty)
                .ToPropertyOrMethodLocalizationKey();
        }
    }
}
