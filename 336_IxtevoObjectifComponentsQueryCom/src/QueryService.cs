/*
 * Lets the framework find the right grid service and context object for each kind of query entity.
 * GetServiceId maps a loaded query object to a service id. GetQueryContext goes the other way,
 * loading the object for an EntityId by comparing its EntityTypeId with cached type names.
 * Operation ids are fixed strings. Sub-tree refresh and loading are supported for
 * HierarchicalQuery and HierarchicalQueryNavigationInfo, and LoadSubTree hands those to a fresh
 * HierarchicalQueryGridService.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices
{
    public class QueryService : IQueryService
    {
        /// <summary>
        /// These full type names are computed once and compared with EntityId.EntityTypeId in
        /// GetQueryContext. They must match the names under which those entities are identified.
        /// </summary>
        private static readonly string DynamicHierarchicalQueryFullName = typeof(AvailableHierarchicalQueryForStereotype).FullName;
        private static readonly string HierarchicalQueryNavigationInfoFullName = typeof(HierarchicalQueryNavigationInfo).FullName;
        private static readonly string HierarchicalQueryTypeFullName = typeof(HierarchicalQuery).FullName;

        #region IQueryService Members

        /// <summary>
        /// Checks the most specific kinds first. A QueryInstance names its own service through its
        /// QueryType, and the two hierarchical kinds share one grid service.
        /// </summary>
        public string GetServiceId(RiaSession session, object queryInstanceAsObject)
        {
            var queryInstance = queryInstanceAsObject as QueryInstance;
            if (queryInstance != null)
            {
                return queryInstance.QueryType.QueryServiceId;
            }
            else if (queryInstanceAsObject is HierarchicalQuery || queryInstanceAsObject is HierarchicalQueryNavigationInfo)
            {
                // The service id is the grid service's full type name, so renaming or moving that
                // class changes the id.
                return typeof(HierarchicalQueryGridService).FullName;
            }
            else if (queryInstanceAsObject is AvailableHierarchicalQueryForStereotype)
            {
                return typeof(DynamicHierarchicalQueryGridService).FullName;
            }
            else
            {
                // Any other object type throws, so every query entity kind needs a branch here.
                throw new Exception("invalid query entity " + queryInstanceAsObject.GetType().FullName);
            }
        }

        public string GetQueryOperationId(RiaSession session, object queryContextAsObject)
        {
            return "Query";
        }

        public string GetUpdateOperationId(RiaSession session, object queryContextAsObject)
        {
            return "Update";
        }

        /// <summary>
        /// A null id yields null. Any EntityTypeId that none of the three names matches is loaded
        /// as a QueryInstance.
        /// </summary>
        public object GetQueryContext(RiaSession session, EntityId queryId)
        {
            if (queryId == null)
            {
                return null;
            }

            if (queryId.EntityTypeId == DynamicHierarchicalQueryFullName)
            {
                return session.QueryEntity<AvailableHierarchicalQueryForStereotype>(queryId);
            }
            else if (queryId.EntityTypeId == HierarchicalQueryTypeFullName)
            {
                return session.QueryEntity<HierarchicalQuery>(queryId);
            }
            else if (queryId.EntityTypeId == HierarchicalQueryNavigationInfoFullName)
            {
                return session.QueryEntity<HierarchicalQueryNavigationInfo>(queryId);
            }
            else
            {
                // Because this is the fallback, an id of some unrelated entity type is also passed
                // to QueryEntity<QueryInstance>.
                return session.QueryEntity<QueryInstance>(queryId);
            }
        }

        /// <summary>
        /// AvailableHierarchicalQueryForStereotype has its own grid service but is not listed here,
        /// so it reports no sub-tree refresh support.
        /// </summary>
        public bool SupportsSubTreeRefresh(RiaSession session, object queryContextAsObject)
        {
            return queryContextAsObject is HierarchicalQuery || queryContextAsObject is HierarchicalQueryNavigationInfo;
        }

        /// <summary>
        /// Mirrors SupportsSubTreeRefresh: unsupported contexts give null. A new grid service is
        /// created for each call, so no state carries over between calls.
        /// </summary>
        public ViewData LoadSubTree(RiaSession session, object queryContextAsObject, EntityId dynamicQueryContextEntityId, SubTreeRequest subTreeRequest)
        {
            if (!(queryContextAsObject is HierarchicalQuery) && !(queryContextAsObject is HierarchicalQueryNavigationInfo))
            {
                return null;
            }
            var service = new HierarchicalQueryGridService();
            return service.LoadSubTree(session, queryContextAsObject, dynamicQueryContextEntityId, subTreeRequest);
        }

        /// <summary>
        /// This overload addresses the sub-tree by a context row id and depth instead of a
        /// SubTreeRequest, using the same type guard and delegation.
        /// </summary>
        public ViewData LoadSubTree(
            RiaSession session, 
            object queryContextAsObject, 
            EntityId dynamicQueryContextEntityId, 
            ViewDataId contextViewDataId, 
            int depth
        ) {
            if (!(queryContextAsObject is HierarchicalQuery) && !(queryContextAsObject is HierarchicalQueryNavigationInfo))
            {
                return null;
            }
            var service = new HierarchicalQueryGridService();
            return service.LoadSubTree(session, queryContextAsObject, dynamicQueryContextEntityId, contextViewDataId, depth);
        }

        #endregion
    }
}
