/*
 * Maps a HierarchicalQuery entity to and from its editable configuration view data, and creates
 * new queries under a parent. CopyFromEntity copies the query's scalar settings, turns its
 * stereotype references into id and name pairs, and builds seven child collections through
 * ViewDataServiceFactory after narrowing each with GetItems and the filter. When depth is exactly
 * 1 it also loads grandchild counts and hands them to every collection. CopyToEntity writes the
 * same scalar settings back, resolves stereotype ids to entities, saves the query and then
 * reconciles each owned list against the view data. CreateEntity attaches the new query to its
 * parent according to the parent's kind, unwrapping domain entity wrappers first.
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
    /// Provides a ViewDataService for HierarchicalQueryConfigurationViewData. 
    /// </summary>
    public class HierarchicalQueryConfigurationViewDataService : EntityViewDataServiceBase<HierarchicalQueryConfigurationViewData, HierarchicalQuery>
    {
        /// <summary> 
        /// Copies the specified entity to the specified Viewdata. 
        /// </summary> 
        /// <param name="session">The RiaSession.</param> 
        /// <param name="resultViewData">The target HierarchicalQueryConfigurationViewData.</param> 
        /// <param name="parentEntity"></param> 
        /// <param name="sourceEntity">The source Entity.</param> 
        /// <param name="entityType"></param> 
        /// <param name="depth"></param> 
        /// <param name="filter"></param> 
        protected override void CopyFromEntity(RiaSession session, HierarchicalQueryConfigurationViewData resultViewData, object parentEntity, HierarchicalQuery sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = System.Math.Max(0, depth - 1);
            // Defaults to an empty list and is replaced only when a source entity exists.
            IEnumerable<QueryCommandItem> childQueryCommandItems = new List<QueryCommandItem>();
            if (sourceEntity != null)
            {
                // Command items are read through the entity's session-based extension rather than
                // a mapped property, then narrowed by GetItems using the filter under the name
                // "ChildQueryCommandItems".
                childQueryCommandItems = GetItems<QueryCommandItem>(session, sourceEntity.GetChildQueryCommandItems(session), "ChildQueryCommandItems", filter);
            }
            IEnumerable<QueryPatternItem> childQueryPatternItems = new List<QueryPatternItem>();
            if (sourceEntity != null)
            {
                // Pattern items follow the same route as command items, under the name
                // "ChildQueryPatternItems".
                childQueryPatternItems = GetItems<QueryPatternItem>(session, sourceEntity.GetChildQueryPatternItems(session), "ChildQueryPatternItems", filter);
            }

            if (sourceEntity != null)
            {
                // Stays null unless depth is exactly 1, and every collection conversion below
                // receives this value, so at any other depth they get null.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }
                // The scalar settings copied here match the set that CopyToEntity writes back, so
                // a new setting has to be added in both methods to round-trip.
                resultViewData.EntityOrWrapperTypeFullName = sourceEntity.EntityOrWrapperTypeFullName;
                resultViewData.IsRow = sourceEntity.IsRow;
                resultViewData.WhereConditions = sourceEntity.WhereConditions;
                resultViewData.Icon = sourceEntity.Icon;
                resultViewData.ContextMenuConfiguration = sourceEntity.ContextMenuConfiguration;
                resultViewData.ExecutionKind = sourceEntity.ExecutionKind;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Color = sourceEntity.Color;
                resultViewData.WorkloadUnit = sourceEntity.WorkloadUnit;
                resultViewData.TimeUnit = sourceEntity.TimeUnit;
                resultViewData.ShowMultiLineRTF = sourceEntity.ShowMultiLineRTF;
                resultViewData.DerivedEntityOrWrapperTypeFullName = sourceEntity.DerivedEntityOrWrapperTypeFullName;
                resultViewData.GridPagingIsEnabled = sourceEntity.GridPagingIsEnabled;
                resultViewData.GridPagingDefaultSize = sourceEntity.GridPagingDefaultSize;
                resultViewData.ShowRTFAsPlainText = sourceEntity.ShowRTFAsPlainText;
                // A stereotype reference is exposed as its entity id plus its name. When the
                // reference is null, both view data fields keep whatever values they already had.
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }
                if (sourceEntity.DerivedContextStereoType != null)
                {
                    resultViewData.DerivedContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.DerivedContextStereoType);
                    resultViewData.DerivedContextStereoTypeName = sourceEntity.DerivedContextStereoType.Name;
                }
                // Each owned collection is passed through GetItems under its own property name
                // together with the same filter before it is converted.
                var contextElements = GetItems<HierarchicalQueryContextElement>(session, sourceEntity.ContextElements, "ContextElements", filter);
                var queryJoins = GetItems<HierarchicalQueryJoin>(session, sourceEntity.QueryJoins, "QueryJoins", filter);
                var queryProperties = GetItems<HierarchicalQueryProperty>(session, sourceEntity.QueryProperties, "QueryProperties", filter);
                var queryNavigationInfos = GetItems<HierarchicalQueryNavigationInfo>(session, sourceEntity.QueryNavigationInfos, "QueryNavigationInfos", filter);
                var subQueries = GetItems<HierarchicalQuery>(session, sourceEntity.SubQueries, "SubQueries", filter);
                // Every collection is converted with the current depth and the shared grandchild
                // counts. SubQueries maps nested queries to
                // HierarchicalQueryConfigurationViewData, the same type this service produces.
                resultViewData.ContextElements = ViewDataServiceFactory.QueryViewDataCollection<HierarchicalQueryContextElementViewData>(session, contextElements, depth, filter, grandChildCounts);
                resultViewData.QueryJoins = ViewDataServiceFactory.QueryViewDataCollection<HierarchicalQueryJoinViewData>(session, queryJoins, depth, filter, grandChildCounts);
                resultViewData.QueryProperties = ViewDataServiceFactory.QueryViewDataCollection<HierarchicalQueryPropertyViewData>(session, queryProperties, depth, filter, grandChildCounts);
                resultViewData.QueryNavigationInfos = ViewDataServiceFactory.QueryViewDataCollection<HierarchicalQueryNavigationInfoViewData>(session, queryNavigationInfos, depth, filter, grandChildCounts);
                resultViewData.SubQueries = ViewDataServiceFactory.QueryViewDataCollection<HierarchicalQueryConfigurationViewData>(session, subQueries, depth, filter, grandChildCounts);
                resultViewData.CommandItems = ViewDataServiceFactory.QueryViewDataCollection<QueryCommandItemViewData>(session, childQueryCommandItems, depth, filter, grandChildCounts);
                resultViewData.PatternItems = ViewDataServiceFactory.QueryViewDataCollection<QueryPatternItemViewData>(session, childQueryPatternItems, depth, filter, grandChildCounts);
                // The owner id is set only when the query has an owner. Otherwise it keeps its
                // existing value.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {

                // Without a source entity, for example when preparing data for a new item, the
                // owner id is taken from the parent entity instead; if both are null it is left
                // unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary> 
        /// Copies the specified Viewdata to the specified entity. 
        /// </summary> 
        /// <param name="session">The RiaSession.</param> 
        /// <param name="targetEntity">The target Entity.</param> 
        /// <param name="sourceViewData">The source ViewData.</param> 
        protected override void CopyToEntity(RiaSession session, HierarchicalQuery targetEntity, HierarchicalQueryConfigurationViewData sourceViewData)
        {
            // Scalar settings are copied back one-to-one, mirroring CopyFromEntity.
            targetEntity.EntityOrWrapperTypeFullName = sourceViewData.EntityOrWrapperTypeFullName;
            targetEntity.IsRow = sourceViewData.IsRow;
            targetEntity.WhereConditions = sourceViewData.WhereConditions;
            targetEntity.Icon = sourceViewData.Icon;
            targetEntity.ContextMenuConfiguration = sourceViewData.ContextMenuConfiguration;
            targetEntity.ExecutionKind = sourceViewData.ExecutionKind;
            targetEntity.Name = sourceViewData.Name;
            // The stereotype id from the view data is resolved back to an IStereoType through
            // EntityService.QueryEntity and assigned to the entity.
            targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
            targetEntity.Color = sourceViewData.Color;
            targetEntity.WorkloadUnit = sourceViewData.WorkloadUnit;
            targetEntity.TimeUnit = sourceViewData.TimeUnit;
            targetEntity.ShowMultiLineRTF = sourceViewData.ShowMultiLineRTF;
            targetEntity.DerivedEntityOrWrapperTypeFullName = sourceViewData.DerivedEntityOrWrapperTypeFullName;
            targetEntity.DerivedContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.DerivedContextStereoTypeId);
            targetEntity.GridPagingIsEnabled = sourceViewData.GridPagingIsEnabled;
            targetEntity.GridPagingDefaultSize = sourceViewData.GridPagingDefaultSize;
            targetEntity.ShowRTFAsPlainText = sourceViewData.ShowRTFAsPlainText;

            // The query is saved before its owned lists, so SaveOwnedEntityList works against an
            // owner already registered in the session.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList<HierarchicalQueryContextElement, HierarchicalQueryContextElementViewData>(session, targetEntity, targetEntity.ContextElements, sourceViewData.ContextElements);
            ViewDataServiceFactory.SaveOwnedEntityList<HierarchicalQueryJoin, HierarchicalQueryJoinViewData>(session, targetEntity, targetEntity.QueryJoins, sourceViewData.QueryJoins);
            ViewDataServiceFactory.SaveOwnedEntityList<HierarchicalQueryProperty, HierarchicalQueryPropertyViewData>(session, targetEntity, targetEntity.QueryProperties, sourceViewData.QueryProperties);
            ViewDataServiceFactory.SaveOwnedEntityList<HierarchicalQueryNavigationInfo, HierarchicalQueryNavigationInfoViewData>(session, targetEntity, targetEntity.QueryNavigationInfos, sourceViewData.QueryNavigationInfos);
            // Nested queries are saved as owned entities using the same view data type, so each
            // sub-query goes through the same mapping.
            ViewDataServiceFactory.SaveOwnedEntityList<HierarchicalQuery, HierarchicalQueryConfigurationViewData>(session, targetEntity, targetEntity.SubQueries, sourceViewData.SubQueries);
            {
                // Command items are not a mapped list on the entity, so the current children are
                // fetched through the extension and passed as the existing list to compare with
                // the view data.
                var childCommandItems = QueryEntityWrappersHierarchicalQueryExt.GetChildQueryCommandItems(targetEntity, session);
                ViewDataServiceFactory.SaveOwnedEntityList<QueryCommandItem, QueryCommandItemViewData>(session, targetEntity, childCommandItems, sourceViewData.CommandItems);
            }
            {
                // Pattern items are reconciled the same way as command items.
                var childPatternItems = QueryEntityWrappersHierarchicalQueryExt.GetChildQueryPatternItems(targetEntity, session);
                ViewDataServiceFactory.SaveOwnedEntityList<QueryPatternItem, QueryPatternItemViewData>(session, targetEntity, childPatternItems, sourceViewData.PatternItems);
            }
        }

        /// <summary> 
        /// Creates a new entity below the specified parent. 
        /// </summary> 
        /// <param name="session">The RiaSession.</param> 
        /// <param name="parentEntity"></param> 
        protected override HierarchicalQuery CreateEntity(RiaSession session, object parentEntity)
        {
            HierarchicalQuery newEntity = null;
            // The type checks run in order and the first match wins, so a parent that matches
            // several types gets the earliest link: package, then parent query, then pattern, then
            // owned element.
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
                // A generic element owns the new query through its owned-elements collection
                // rather than through a parent property on the query.
                ownerElement.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and the method recurses on the wrapped instance. For
                // example, a wrapper around a Pattern ends in the ParentPattern branch. A null
                // parent fails every is-check and reaches parentEntity.GetType(), which throws
                // NullReferenceException.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Returns null when the parent matches none of the branches.
            return newEntity;
        }
    }
}
