/*
 * Wraps a HierarchicalQuery for a dialog. It records the owner id and embeds the query's full
 * configuration view data one level shallower. Writing back reconciles only the command and
 * pattern items taken from that embedded configuration, then saves the query. CreateEntity links a
 * new query to its parent by the same ordered type checks as the configuration service, unwrapping
 * domain entity wrappers recursively.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Reflection;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    /// <summary>
    /// Provides a ViewDataService for HierarchicalQueryDialogData. 
    /// </summary>
    public class HierarchicalQueryDialogDataService : EntityViewDataServiceBase<HierarchicalQueryDialogData, HierarchicalQuery>
    {
        /// <summary> 
        /// Copies the specified entity to the specified Viewdata. 
        /// </summary> 
        /// <param name="session">The RiaSession.</param> 
        /// <param name="resultViewData">The target HierarchicalQueryDialogData.</param> 
        /// <param name="parentEntity"></param> 
        /// <param name="sourceEntity">The source Entity.</param> 
        /// <param name="entityType"></param> 
        /// <param name="depth"></param> 
        /// <param name="filter"></param>
        protected override void CopyFromEntity(RiaSession session, HierarchicalQueryDialogData resultViewData, object parentEntity, HierarchicalQuery sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // One level below the requested depth, floored at zero. For example, depth 3 gives 2,
            // and both 1 and 0 give 0.
            int newDepth = System.Math.Max(0, depth - 1);
            HierarchicalQuery realEntity = null;
            realEntity = sourceEntity;
            // The owner id comes from the query's owner when there is a source entity. Otherwise
            // it comes from the parent entity, and it stays unset if both are null.
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, id);
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {

                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            // realEntity is always the source entity, so the embedded configuration is built only
            // when a source entity exists.
            if (realEntity != null)
            {
                // The nested configuration is requested with newDepth. A dialog loaded at depth 2
                // therefore asks for its configuration at depth 1, while a dialog at depth 1 asks
                // for depth 0.
                resultViewData.QueryConfiguration = ViewDataServiceFactory.QueryViewData<HierarchicalQueryConfigurationViewData>(session, realEntity, newDepth, filter);
            }
        }

        /// <summary> 
        /// Copies the specified Viewdata to the specified entity. 
        /// </summary> 
        /// <param name="session">The RiaSession.</param> 
        /// <param name="targetEntity">The target Entity.</param> 
        /// <param name="sourceViewData">The source ViewData.</param> 
        protected override void CopyToEntity(RiaSession session, HierarchicalQuery targetEntity, HierarchicalQueryDialogData sourceViewData)
        {
            {
                // Only command and pattern items are written back from the embedded configuration,
                // and none of its other settings are copied. QueryConfiguration must be non-null
                // here, because its lists are dereferenced directly.
                var childCommandItems = QueryEntityWrappersHierarchicalQueryExt.GetChildQueryCommandItems(targetEntity, session);
                ViewDataServiceFactory.SaveOwnedEntityList<QueryCommandItem, QueryCommandItemViewData>(session, targetEntity, childCommandItems, sourceViewData.QueryConfiguration.CommandItems);
            }
            {
                // Pattern items are reconciled against the children currently fetched through the
                // extension, in the same way as the command items.
                var childPatternItems = QueryEntityWrappersHierarchicalQueryExt.GetChildQueryPatternItems(targetEntity, session);
                ViewDataServiceFactory.SaveOwnedEntityList<QueryPatternItem, QueryPatternItemViewData>(session, targetEntity, childPatternItems, sourceViewData.QueryConfiguration.PatternItems);
            }
            // Unlike the configuration service, this method saves the query after its owned lists
            // are reconciled rather than before.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary> 
        /// Creates a new entity below the specified parent. 
        /// </summary> 
        /// <param name="session">The RiaSession.</param> 
        /// <param name="parentEntity"></param> 
        protected override HierarchicalQuery CreateEntity(RiaSession session, object parentEntity)
        {
            HierarchicalQuery newEntity = null;
            // The checks run in order and the first match wins: package, parent query, pattern,
            // owned element, then wrapper unwrapping. It returns null if none match and throws on
            // a null parent at GetType().
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                newEntity = new HierarchicalQuery();
                newEntity.ParentPackage = package;
            }
            else if (parentEntity is HierarchicalQuery)
            {
                HierarchicalQuery query = (HierarchicalQuery)parentEntity;
                newEntity = new HierarchicalQuery();
                newEntity.ParentQuery = query;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                newEntity = new HierarchicalQuery();
                newEntity.ParentPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement ownerElement = (IElement)parentEntity;
                newEntity = new HierarchicalQuery();
                ownerElement.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
    }
}
