/*
 * Builds selection view data for a whole view type. It collects the type's identifying fields, the
 * view properties selectable at its root, and its top-level paths that lead to at least one
 * selectable property. It also collects the SQL filter fragments usable for its context entity
 * type in the current session. IsSelectableViewTypePath is also called by
 * ViewTypePathViewDataService to prune child paths, so the same rule applies at every level of the
 * path tree. Writing back copies the name, type, fully qualified name and view UUID, then saves.
 * New view types are added to a Component, and an IDomainEntityWrapper parent is unwrapped first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
    public class ViewTypePropertySelectionViewDataService : EntityViewDataServiceBase<ViewTypePropertySelectionViewData, ViewType>
    {
        protected override void CopyFromEntity(RiaSession session, ViewTypePropertySelectionViewData resultViewData, object parentEntity, ViewType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<object> queryProperties = new List<object>();
            IEnumerable<ViewTypePath> viewTypePaths = new List<ViewTypePath>();
            IEnumerable<object> sqlFilterSelectableFragmentBuilders = new List<object>();

            if (sourceEntity != null)
            {
                queryProperties = ViewTypePropertyViewDataService.GetAvailableViewProperties(session, sourceEntity);
                
                // Only root paths are taken here. Nested paths reach the client through each
                // path's own view data, which lists that path's children.
                viewTypePaths = sourceEntity.ViewTypePaths.Where(
                    p => p.ParentViewTypePath == null && IsSelectableViewTypePath(session, p));

                // The context entity type name is used as the localization key and as the source
                // of both the display name and the semantic name.
                string contextEntityTypeFullName = ViewTypeUtil.GetTreeQueryViewSourceEntityTypeFullName(sourceEntity, session);
                resultViewData.LocalizationKey = contextEntityTypeFullName;

                resultViewData.ContextElementName = ViewTypeUtil.GetTypeName(contextEntityTypeFullName);
                resultViewData.ContextElementSemanticName = ViewTypeUtil.GetSemanticTypeName(contextEntityTypeFullName);

                // An empty name or an unknown type leaves the fragment list empty. Otherwise, only
                // the fragment builders available in the current session context are kept.
                if (!string.IsNullOrEmpty(contextEntityTypeFullName) &&
                    EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextEntityTypeFullName, out var contextEntityType))
                {
                    sqlFilterSelectableFragmentBuilders = FilterService
                        .GetSqlFilterFragmentBuildersForTreeQuery(contextEntityType)
                        .Where(f => f.IsAvailableInSessionContext(session));
                }
            }

            // The incoming depth is replaced before the nested collections are built, so all three
            // are queried with depth 32767 whatever depth the caller passed.
            depth = 32767;
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Type = sourceEntity.Type;
                resultViewData.FullyQualifiedName = sourceEntity.FullyQualifiedName;
                resultViewData.ViewUuid = sourceEntity.ViewUuid;

                // A view type without a Component keeps the default owner id.
                if (sourceEntity.Component != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Component);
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
            resultViewData.SqlFilterFragments =
                ViewDataServiceFactory.QueryViewDataCollection<SqlFilterFragmentViewData>(session, sqlFilterSelectableFragmentBuilders, depth, filter);
        }

        /// <summary>
        /// A path is selectable if it exposes any property itself or if any descendant does,
        /// searched depth-first and stopping at the first hit. For example, if a path and its child
        /// have no properties but the grandchild has one, the result is true after two recursive
        /// calls. A leaf path with no properties returns false.
        /// </summary>
        internal static bool IsSelectableViewTypePath(RiaSession session, ViewTypePath viewTypePath)
        {
            if (ViewTypePropertyViewDataService.GetAvailableViewProperties(session, viewTypePath.ViewType, viewTypePath).Any())
                return true;

            foreach (var childViewTypePath in viewTypePath.ViewTypePaths)
            {
                if (IsSelectableViewTypePath(session, childViewTypePath))
                    return true;
            }

            return false;
        }

        protected override void CopyToEntity(RiaSession session, ViewType targetEntity, ViewTypePropertySelectionViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Type = sourceViewData.Type;
            targetEntity.FullyQualifiedName = sourceViewData.FullyQualifiedName;
            targetEntity.ViewUuid = sourceViewData.ViewUuid;

            session.SaveOrUpdate(targetEntity);
        }

        protected override ViewType CreateEntity(RiaSession session, object parentEntity)
        {
            ViewType entity = null;
            var component = parentEntity as Component;
            if (component != null)
            {
                var session_component = component;
                entity = new ViewType();
                // Adding the new view type to the component's view type collection is what links
                // it to its parent.
                session_component.AddItemToViewTypes(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
