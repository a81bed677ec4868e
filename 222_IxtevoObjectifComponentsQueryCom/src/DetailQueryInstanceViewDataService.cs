/*
 * Converts a QueryInstance entity to and from its detail view data, and creates new instances
 * under a parent. When an instance exists, CopyFromEntity copies its fields, properties and owner,
 * and lists the SQL filter fragment builders for its context type. When there is no instance yet,
 * it presets the query type from the parent instance's detail query type. In both cases, the
 * resolved query type drives the property selection view. CopyToEntity writes the fields back,
 * saves the instance, and then syncs its owned query properties. CreateEntity links a new instance
 * to its parent according to the parent's runtime type.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class DetailQueryInstanceViewDataService
        : EntityViewDataServiceBase<DetailQueryInstanceViewData, QueryInstance>
    {
        protected override void CopyFromEntity(RiaSession session,
            DetailQueryInstanceViewData resultViewData,
            object parentEntity,
            QueryInstance sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Clamped at zero so the property selection view never gets a negative depth: depth 1
            // gives 0, and depth 0 also gives 0 rather than -1.
            int childDepth = Math.Max(0, depth - 1);

            //copy actual query type
            QueryType queryType = null;
            // Starts as an empty list so the fragment collection at the end of the method always
            // gets a non-null sequence. It is replaced only for an existing instance whose context
            // type resolves.
            IEnumerable<ISqlFilterFragmentBuilder> sqlFilterFragmentBuilders = new List<ISqlFilterFragmentBuilder>();

            // No entity yet means a new instance is being prepared. Its query type, if any, comes
            // from the parent query instance's detail query type.
            if (sourceEntity == null)
            {
                if (parentEntity != null && parentEntity is QueryInstance)
                {
                    var parentQueryInstance = parentEntity as QueryInstance;
                    // Both links are checked, so a parent without a query type or a detail type
                    // leaves queryType null and no selection view is built.
                    if (parentQueryInstance.QueryType != null && parentQueryInstance.QueryType.DetailQueryType != null)
                    {
                        resultViewData.QueryTypeId = EntityService.GetEntityId(session, parentQueryInstance.QueryType.DetailQueryType);
                        resultViewData.QueryTypeName = parentQueryInstance.QueryType.DetailQueryType.Name;
                        queryType = parentQueryInstance.QueryType.DetailQueryType;
                    }
                }

                resultViewData.WhereConditions = string.Empty;
            }
            else
            {
                queryType = sourceEntity.QueryType;

                // Fragment builders are looked up only when the query type's context element full
                // name maps to a known entity or wrapper type; otherwise the empty list stays.
                if (queryType != null && EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(queryType.ContextElementFullName, out Type contextType))
                {
                    // Where is lazy, so availability in the session context is tested when the
                    // sequence is enumerated, not here.
                    sqlFilterFragmentBuilders = FilterService.GetSqlFilterFragmentBuildersForQueryInstance(contextType).Where(f => f.IsAvailableInSessionContext(session));
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are fetched only at depth 1; at any other depth null is passed
                // on to the property collection.
                if (depth == 1)
                {
                    // get counts for depth >= 2 elements
                    var queryInstanceId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, queryInstanceId);
                }


                resultViewData.WhereConditions = sourceEntity.WhereConditions;
                resultViewData.ContextMenuConfiguration = sourceEntity.ContextMenuConfiguration;

                if(sourceEntity.QueryType != null)
                {
                    resultViewData.QueryTypeId = EntityService.GetEntityId(session, sourceEntity.QueryType);
                    resultViewData.QueryTypeName = sourceEntity.QueryType.Name;
                }

                // Properties are read through GetItems with the collection name and the caller's
                // filters before being turned into view data.
                var selectedProperties = GetItems(session, sourceEntity.QueryProperties, "QueryProperties", filter);
                resultViewData.QueryProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryInstancePropertyViewData>(
                    session, selectedProperties, depth, filter, grandChildCounts);

                if(sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // A new instance has no owner of its own, so the parent's id stands in as the
                // owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            if (queryType != null)
            {
                // Uses childDepth, one level below the current depth, unlike the property and
                // fragment collections, which use depth itself.
                resultViewData.QueryTypePropertySelectionView = ViewDataServiceFactory.QueryViewData<QueryTypePropertySelectionViewData>(session, queryType, childDepth, filter);
            }

            // Always assigned; for a new instance or an unresolved context type this is built from
            // the empty builder list.
            resultViewData.SqlFilterFragments = ViewDataServiceFactory.QueryViewDataCollection<SqlFilterFragmentViewData>(session, sqlFilterFragmentBuilders, depth, filter);
        }

        protected override void CopyToEntity(RiaSession session, QueryInstance targetEntity, DetailQueryInstanceViewData sourceViewData)
        {
            // Null where conditions are normalized to an empty string on the incoming view data
            // before being copied, so the entity never receives null.
            if (sourceViewData.WhereConditions == null)
            {
                sourceViewData.WhereConditions = string.Empty;
            }

            targetEntity.QueryType = EntityService.QueryEntity<QueryType>(session, sourceViewData.QueryTypeId);
            targetEntity.WhereConditions = sourceViewData.WhereConditions;
            targetEntity.ContextMenuConfiguration = sourceViewData.ContextMenuConfiguration;
            // The instance is saved before its owned property list is synchronized against the
            // incoming collection.
            session.SaveOrUpdate(targetEntity);

            var sourceQueryProperties = sourceViewData.QueryProperties;

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity,
                targetEntity.QueryProperties, sourceQueryProperties);
        }

        protected override QueryInstance CreateEntity(RiaSession session, object parentEntity,
            DetailQueryInstanceViewData sourceViewData)
        {
            // The overload below does the parent-type dispatch; this one then gives the new
            // instance an empty name and the global stereotype registered for QueryInstance.
            var newQueryInsance = CreateEntity(session, parentEntity);

            // initialize query with meaningful values
            newQueryInsance.Name = string.Empty;
            newQueryInsance.StereoType = session.GetGlobalStereoTypeByType(typeof(QueryInstance));

            return newQueryInsance;
        }

        protected override QueryInstance CreateEntity(RiaSession session, object parentEntity)
        {
            QueryInstance entity = null;

            // Branches are tested in order and the first match wins: package, then query instance
            // (as master), pattern, and generic element.
            if (parentEntity is IPackage)
            {
                var parentPackage = (IPackage)parentEntity;
                entity = new QueryInstance();
                entity.Package = parentPackage;
            }
            else if (parentEntity is QueryInstance)
            {
                var parentQueryInstance = (QueryInstance)parentEntity;
                entity = new QueryInstance();
                entity.MasterQueryInstance = parentQueryInstance;
            }
            else if (parentEntity is Pattern)
            {
                var parentPattern = (Pattern)parentEntity;
                entity = new QueryInstance();
                entity.ParentAsPattern = parentPattern;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                entity = new QueryInstance();
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

    }
}
