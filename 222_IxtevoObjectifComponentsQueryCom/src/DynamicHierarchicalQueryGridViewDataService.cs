/*
 * Maps an AvailableHierarchicalQueryForStereotype link to a grid view data that nests the full
 * HierarchicalQueryGridViewData of its query, and writes edits of that nested query back. On
 * reading, the nested query is handed to ViewDataServiceFactory one depth level lower, and
 * grand-child counts are passed only at depth 1. On writing, the method clears the link, inserts a
 * new query, or relinks and updates an existing one, and then saves the link. CreateEntity builds
 * a new link under a ContextElementConfiguration and unwraps domain entity wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class DynamicHierarchicalQueryGridViewDataService
        : EntityViewDataServiceBase<DynamicHierarchicalQueryGridViewData, AvailableHierarchicalQueryForStereotype>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            DynamicHierarchicalQueryGridViewData resultViewData,
            object parentEntity,
            AvailableHierarchicalQueryForStereotype sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Nested view data is requested one level shallower. Math.Max keeps the value from
            // going negative: depth 2 gives 1, and both depth 1 and depth 0 give 0.
            int nextDepth = Math.Max(0, depth - 1);
            var item = parentEntity;
            
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are fetched only when depth is 1, which is when the nested
                // query is loaded at depth 0. At every other depth, null is passed on.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                
                if (sourceEntity.HierarchicalQuery != null)
                {
                    // The counts travel as an extra argument to the nested query's service and are
                    // keyed by the id of this link, not by the query's id.
                    resultViewData.HierarchicalQuery = ViewDataServiceFactory.QueryViewData<HierarchicalQueryGridViewData>(session, sourceEntity.HierarchicalQuery, nextDepth, filter, grandChildCounts);
                }
                if (sourceEntity.ContextElementConfiguration != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ContextElementConfiguration);
                }
            }
            else
            {
                    if (parentEntity != null)
                    {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                    }
                    // With no source entity, the nested query view data is initialised from the
                    // parent entity (item) rather than queried, again one level shallower.
                    resultViewData.HierarchicalQuery = ViewDataServiceFactory.InitViewData<HierarchicalQueryGridViewData>(session, item, nextDepth, filter);
            }
        }

        protected override void CopyToEntity(
            RiaSession session,
            AvailableHierarchicalQueryForStereotype targetEntity,
            DynamicHierarchicalQueryGridViewData sourceViewData)
        {
            // There are three cases. A missing nested query clears the link. A transient one is
            // inserted first and then loaded by its new id. An existing one is relinked if needed
            // and then updated.
            if (sourceViewData.HierarchicalQuery == null)
            {
                targetEntity.HierarchicalQuery = null;
            }
            else if (sourceViewData.HierarchicalQuery.IsTransient)
            {
                EntityId hierarchicalQueryId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.HierarchicalQuery);
                // The stored HierarchicalQuery is loaded by the id that InsertViewData returned,
                // so the link points at the persisted entity and not at view data.
                targetEntity.HierarchicalQuery = EntityService.QueryEntity<HierarchicalQuery>(session, hierarchicalQueryId);
            }
            else
            {
                // The query is reloaded only when the link is empty or points at another query.
                // For example, a link holding query A with view data for query B is repointed to B
                // before B is updated.
                if (targetEntity.HierarchicalQuery == null ||
                    sourceViewData.HierarchicalQuery.EntityId != EntityService.GetEntityId(session, targetEntity.HierarchicalQuery))
                {
                    targetEntity.HierarchicalQuery = EntityService.QueryEntity<HierarchicalQuery>(session, sourceViewData.HierarchicalQuery.EntityId);
                }
                // The nested query's own fields are updated even when the link did not change.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.HierarchicalQuery);
            }
            // The link is saved after the nested query has been inserted or loaded, so at save
            // time it references an entity from this session.
            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// Any parent other than a ContextElementConfiguration or a domain entity wrapper returns
        /// null.
        /// </summary>
        protected override AvailableHierarchicalQueryForStereotype CreateEntity(RiaSession session, object parentEntity)
        {
            AvailableHierarchicalQueryForStereotype availableHierarchicalQueryForStereoType = null;
            if (parentEntity is ContextElementConfiguration)
            {
                var element = (ContextElementConfiguration) parentEntity;
                availableHierarchicalQueryForStereoType = new AvailableHierarchicalQueryForStereotype();
                availableHierarchicalQueryForStereoType.ContextElementConfiguration = element;
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped with GetInstance and the method recurses, so a wrapper
                // around a ContextElementConfiguration yields a link owned by that configuration.
                availableHierarchicalQueryForStereoType =
                    this.CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return availableHierarchicalQueryForStereoType;
        }
    }
}
