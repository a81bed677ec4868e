/*
 * Fills QueryJoinViewData from a QueryJoin, including its child joins and the query properties
 * available at that join. Child joins are either loaded now or represented only by a precomputed
 * count, depending on depth and on the counts passed in, and are then wrapped in a lazy
 * collection. The target's display name is chosen from the join's context stereotype, then the
 * type's semantic entity name, then the short type name.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    ///  * Ansvarig av tjänster för datapaketet DataPackages.QueryElements.CommonTypes.QueryJoin
    /// </summary>
    public class QueryJoinViewDataService : EntityViewDataServiceBase<QueryJoinViewData, QueryJoin>
    {
        protected override void CopyFromEntity(RiaSession session, QueryJoinViewData resultViewData,
            object parentEntity, QueryJoin sourceEntity, Type entityType,
            int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            IEnumerable<QueryJoin> queryJoins = new List<QueryJoin>();

            long? queryJoinCount = null;
            if (sourceEntity != null)
            {
                // Child joins are loaded when filling below the top level or when no count was
                // precomputed. At depth 0 with a known count, only the count is kept and
                // queryJoins stays empty, so the collection can report its size without loading
                // the joins.
                if (depth > 0 || childCounts.GetChildCount(nameof(QueryJoinViewData.QueryJoins)) == null)
                {
                    queryJoins = GetItems(session, sourceEntity.QueryJoins, nameof(QueryJoinViewData.QueryJoins), filter);
                }
                else
                {
                    queryJoinCount = childCounts.GetChildCount(nameof(QueryJoinViewData.QueryJoins));
                }
            }

            IEnumerable<object> queryProperties = new List<object>();
            if (sourceEntity != null)
            {
                queryProperties = QueryPropertyViewDataService.GetAvailableQueryProperties(session, sourceEntity);
                resultViewData.TargetElementFullName = sourceEntity.TargetElementFullName;
                // The short name is the part after the last dot; for example, "A.B.Order" gives
                // "Order".
                resultViewData.TargetElementName = sourceEntity.TargetElementFullName.Substring(sourceEntity.TargetElementFullName.LastIndexOf('.') + 1);
                resultViewData.DeclaringTypeFullName = QueryPropertyViewDataService.GetJoinDeclaringType(sourceEntity);
                Type targetEntityType;
                // A target type that cannot be resolved, or one with neither a stereotype nor a
                // semantic name, falls back to the short name.
                if (RiaFramework.RiaServices.EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(sourceEntity.TargetElementFullName, out targetEntityType))
                {
                    var entitySemanticName = RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute.GetFromType(targetEntityType);
                    if (sourceEntity.ContextStereoType != null)
                    {
                        resultViewData.TargetElementSemanticName = sourceEntity.ContextStereoType.Name;
                    }
                    else if (entitySemanticName != null)
                    {
                        resultViewData.TargetElementSemanticName = entitySemanticName.SemanticEntityName;
                    }
                    else
                    {
                        resultViewData.TargetElementSemanticName = resultViewData.TargetElementName;
                    }
                }
                else
                {
                    resultViewData.TargetElementSemanticName = resultViewData.TargetElementName;
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1 and handed to the child
                // collection, so the next level can use counts instead of loading.
                if (depth == 1)
                {
                    var entityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Metadata
                resultViewData.NavigationProperty = sourceEntity.NavigationProperty;
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                // Depth 0 builds the collection from the count and any joins already loaded;
                // deeper levels pass depth, filter and grandchild counts on for recursive filling.
                if (depth == 0)
                {
                    resultViewData.QueryJoins = ViewDataServiceFactory.QueryLazyViewDataCollection<QueryJoinViewData>(session, queryJoinCount, queryJoins);
                }
                else
                {
                    resultViewData.QueryJoins = ViewDataServiceFactory.QueryLazyViewDataCollection<QueryJoinViewData>(
                        session, queryJoins, depth,
                        filter, grandChildCounts);
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }

            // Set in every case; without a source entity, the list of properties is empty.
            resultViewData.QueryProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryPropertyViewData>(
                session, queryProperties, depth, filter);
        }
    }
}
