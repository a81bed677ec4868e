/*
 * Maps HierarchicalQueryJoin entities to and from view data, including the tree of nested child
 * joins. Reading copies the type and navigation fields and the two stereotype references, builds
 * the child join collection through ViewDataServiceFactory, and picks the owner id from the parent
 * query or else the parent join. Writing copies the same fields back, resolves stereotypes by id,
 * saves the join, and then updates its owned child list. A new join can hang under a query or
 * under another join.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    /// <summary>
    /// This class is the ViewData service for the HierarchicalQueryJoinViewData viewdata type.    
    /// </summary>
    public class HierarchicalQueryJoinViewDataService : EntityViewDataServiceBase<HierarchicalQueryJoinViewData, HierarchicalQueryJoin>
    {
    

        protected override void CopyFromEntity(RiaSession session, HierarchicalQueryJoinViewData resultViewData, object parentEntity, HierarchicalQueryJoin sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int relDepth = Math.Max(0, depth - 1);
            
            if (sourceEntity != null)
            {
                GrandChildCounts relGrandChildCount = null;
                // Grandchild counts are only fetched at depth 1; at any other depth null is passed
                // on to the collection query below.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    relGrandChildCount = GetGrandChildCounts(session, entityId);
                }
                resultViewData.NavigationProperty = sourceEntity.NavigationProperty;
                resultViewData.EntityOrWrapperTypeFullName = sourceEntity.EntityOrWrapperTypeFullName;
                resultViewData.SourceArtifactPropertyName = sourceEntity.SourceArtifactPropertyName;
                resultViewData.DerivedEntityOrWrapperTypeFullName = sourceEntity.DerivedEntityOrWrapperTypeFullName;
                if(sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }
                if(sourceEntity.DerivedContextStereoType != null)
                {
                    resultViewData.DerivedContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.DerivedContextStereoType);
                    resultViewData.DerivedContextStereoTypeName = sourceEntity.DerivedContextStereoType.Name;
                }
                // The child joins are narrowed by the filter under the "QueryJoins" name and then
                // turned into HierarchicalQueryJoinViewData items with the same depth and counts.
                var queryJoinsItems = GetItems(session, sourceEntity.QueryJoins, "QueryJoins", filter);
                resultViewData.QueryJoins = ViewDataServiceFactory.QueryViewDataCollection<HierarchicalQueryJoinViewData>(
                    session,
                    queryJoinsItems,
                    depth,
                    filter,
                    relGrandChildCount);
                
                // A join with both a parent query and a parent join reports the query as owner;
                // with neither, OwnerEntityId is left unchanged.
                if (sourceEntity.ParentQuery != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentQuery);
                else if(sourceEntity.ParentQueryJoin != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentQueryJoin);
            }
            else if (parentEntity != null)
            {
                // No entity yet: the owner is taken from the parent the caller supplied.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        
        protected override void CopyToEntity(RiaSession session, HierarchicalQueryJoin targetEntity, HierarchicalQueryJoinViewData sourceViewData)
        {
            
            targetEntity.NavigationProperty = sourceViewData.NavigationProperty;
            targetEntity.EntityOrWrapperTypeFullName = sourceViewData.EntityOrWrapperTypeFullName;
            targetEntity.SourceArtifactPropertyName = sourceViewData.SourceArtifactPropertyName;

            // Both stereotype references are reloaded from the client's ids on every save, not
            // only when they changed.
            targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
            targetEntity.DerivedEntityOrWrapperTypeFullName = sourceViewData.DerivedEntityOrWrapperTypeFullName;
            targetEntity.DerivedContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.DerivedContextStereoTypeId);

            // The join itself is saved before the owned child list is synchronized against the
            // client's QueryJoins.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.QueryJoins, sourceViewData.QueryJoins);
        }
 
        /// <summary>
        /// Returns null when the parent is neither a query, a join, nor a wrapper around one of
        /// them.
        /// </summary>
        protected override HierarchicalQueryJoin CreateEntity(RiaSession session, object parentEntity)
        {
            HierarchicalQueryJoin result = null;

            if (parentEntity is HierarchicalQuery query)
            {
                result = new HierarchicalQueryJoin();
                query.AddItemToQueryJoins(result);
            }
            else if (parentEntity is HierarchicalQueryJoin rootJoin)
            {
                // A nested join is added to its parent join's QueryJoins, which is how the tree
                // grows below the root level.
                result = new HierarchicalQueryJoin();
                rootJoin.AddItemToQueryJoins(result);
            }
            else if (typeof(RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the domain wrapper and retries, so wrappers of queries and of joins both
                // reach the matching branch above.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
