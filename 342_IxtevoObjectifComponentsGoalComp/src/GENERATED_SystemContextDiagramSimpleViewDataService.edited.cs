/*
 * Fills a SystemContextDiagramSimpleViewData from either a live SystemContextDiagram or one of its
 * revisions. Both methods follow the same path: they collect six typed child collections through
 * GetItems under the incoming filter, load extension children through
 * ViewDataServiceFactory.LoadExtendingEntities, and, when depth is 1, fetch grandchild counts once
 * for the whole diagram. They then copy the name and stereotype and turn each collection into
 * child view data through QueryViewDataCollection. Only the live-entity method sets OwnerEntityId;
 * the revision method leaves it untouched.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>
    /// View data service for SimpleViewData of SystemContextDiagram.
    /// </summary>
    public class SystemContextDiagramSimpleViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextDiagramSimpleViewData, SystemContextDiagram,SystemContextDiagramRevision>
    {
        /// <summary>Copy properties from entity to resultViewData.</summary>
        /// <param name="session">The session that holds the transaction.</param>
        /// <param name="resultViewData">The view data to which the information is copied.</param>
        /// <param name="parentEntity">The parent of the entity has no parent.</param>
        /// <param name="sourceEntity">The source of the information.</param>
        /// <param name="entityType">The type of the entity.</param>
        /// <param name="depth">Level of recursion.</param>
        /// <param name="filter">Member filtering on incoming properties.</param>
        protected override void CopyFromEntity(RiaSession session, SystemContextDiagramSimpleViewData resultViewData, Object parentEntity, SystemContextDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0,depth - 1);

            // The variable starts as an empty list and is replaced only when a source entity
            // exists. The nameof argument hands GetItems the member name "PlannedSystemNodes" as a
            // string, together with the filter, so each GetItems call names the collection it
            // reads.
            IEnumerable<PlannedSystemNode> plannedSystemNodes = new List<PlannedSystemNode>(); 
            if (sourceEntity != null) 
            {
                plannedSystemNodes = GetItems<PlannedSystemNode>(session, sourceEntity.PlannedSystemNodes, nameof(sourceEntity.PlannedSystemNodes), filter);
            }
            // This is the same pattern as the planned system nodes, applied to the diagram's
            // element nodes.
            IEnumerable<SystemContextElementNode> systemContextElementNodes = new List<SystemContextElementNode>(); 
            if (sourceEntity != null) 
            {
                systemContextElementNodes = GetItems<SystemContextElementNode>(session, sourceEntity.SystemContextElementNodes, nameof(sourceEntity.SystemContextElementNodes), filter);
            }
            // This is the same pattern, applied to the diagram's rule nodes.
            IEnumerable<SystemContextRuleNode> systemContextRuleNodes = new List<SystemContextRuleNode>(); 
            if (sourceEntity != null) 
            {
                systemContextRuleNodes = GetItems<SystemContextRuleNode>(session, sourceEntity.SystemContextRuleNodes, nameof(sourceEntity.SystemContextRuleNodes), filter);
            }
            // The entity member SystemContextLinks holds ContextElementLink items, so the local's
            // name follows the member and not the item type.
            IEnumerable<ContextElementLink> systemContextLinks = new List<ContextElementLink>(); 
            if (sourceEntity != null) 
            {
                systemContextLinks = GetItems<ContextElementLink>(session, sourceEntity.SystemContextLinks, nameof(sourceEntity.SystemContextLinks), filter);
            }
            // This is the same pattern, applied to rule application links.
            IEnumerable<ContextRuleApplicationLink> contextRuleApplicationLinks = new List<ContextRuleApplicationLink>(); 
            if (sourceEntity != null) 
            {
                contextRuleApplicationLinks = GetItems<ContextRuleApplicationLink>(session, sourceEntity.ContextRuleApplicationLinks, nameof(sourceEntity.ContextRuleApplicationLinks), filter);
            }
            // This is the same pattern, applied to element rule application links.
            IEnumerable<ContextElementRuleApplicationLink> contextElementRuleApplicationLinks = new List<ContextElementRuleApplicationLink>(); 
            if (sourceEntity != null) 
            {
                contextElementRuleApplicationLinks = GetItems<ContextElementRuleApplicationLink>(session, sourceEntity.ContextElementRuleApplicationLinks, nameof(sourceEntity.ContextElementRuleApplicationLinks), filter);
            }
            // Extension children come back as object/Type pairs rather than one typed collection.
            // The key under which they are loaded is the view data member name
            // "AdditionalChildren".
            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>(); 
            if (sourceEntity != null) 
            {
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<SystemContextDiagramSimpleViewData>(session, nameof(SystemContextDiagramSimpleViewData.AdditionalChildren), sourceEntity, filter);
            }

            // All values are read from sourceEntity inside this block, so a null source skips
            // every copy and the collections gathered above are never used.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are loaded only at depth 1; for example, at depth 2 grandChildCounts
                // stays null and null is what every QueryViewDataCollection call below receives.
                if (depth == 1) //Optimization: Fetch the whole hierarchy of the entity instead of using many queries
                {
                    // GetGrandChildCounts takes the diagram's entity id, not the wrapper, so the
                    // id is resolved first.
                    var selfEntity = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, selfEntity);
                }
                // The name comes from the wrapped Instance. Stereotype id and name are written
                // only when a stereotype is set; otherwise both keep whatever value the view data
                // already had.
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Each collection is converted with the same depth, filter and shared
                // grandChildCounts the diagram received. The generic argument picks the child view
                // data type, here SystemContextPlannedSystemNodeSimpleViewData for
                // PlannedSystemNode items.
                resultViewData.PlannedSystemNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextPlannedSystemNodeSimpleViewData>(session, plannedSystemNodes, depth, filter, grandChildCounts);
                resultViewData.SystemContextElementNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextElementNodeSimpleViewData>(session, systemContextElementNodes, depth, filter, grandChildCounts);
                resultViewData.SystemContextRuleNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextRuleNodeSimpleViewData>(session, systemContextRuleNodes, depth, filter, grandChildCounts);
                // ContextElementLink items from SystemContextLinks become
                // SystemContextElementLinkSimpleViewData.
                resultViewData.SystemContextLinks = ViewDataServiceFactory.QueryViewDataCollection<SystemContextElementLinkSimpleViewData>(session, systemContextLinks, depth, filter, grandChildCounts);
                resultViewData.ContextRuleApplicationLinks = ViewDataServiceFactory.QueryViewDataCollection<SystemContextRuleApplicationLinkSimpleViewData>(session, contextRuleApplicationLinks, depth, filter, grandChildCounts);
                resultViewData.ContextElementRuleApplicationLinks = ViewDataServiceFactory.QueryViewDataCollection<SystemContextElementRuleApplicationLinkSimpleViewData>(session, contextElementRuleApplicationLinks, depth, filter, grandChildCounts);
                // The extension pairs are converted as the base ViewData type, because their
                // concrete types come from the Type half of each pair rather than from one fixed
                // class.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts);
                // Package takes precedence as owner; ParentAsPattern is used only when Package is
                // null. When both are null, OwnerEntityId is not assigned at all.
                if (sourceEntity.Package != null) 
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                } 
                else if (sourceEntity.ParentAsPattern != null) 
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                } 
                
            }
            else
            {
                // This branch runs only when there is no source entity; it fills nothing but the
                // owner id, and only when a parent was passed in.
                if (parentEntity != null) // if did not find any parent, don't set OwnerEntityId, RIA framework will handle.
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>Copy properties from a revision entity to the view data.</summary>
        /// <param name="session">The session that holds the transaction.</param>
        /// <param name="resultViewData">The view data to which the information is copied.</param>
        /// <param name="parentEntity">The parent of the entity has no parent.</param>
        /// <param name="sourceEntity">The revision entity of the view data.</param>
        /// <param name="depth">Level of recursion.</param>
        /// <param name="filter">Member filtering on incoming properties.</param>
        protected override void CopyFromEntityRevision(RiaSession session, SystemContextDiagramSimpleViewData resultViewData, Object parentEntity, SystemContextDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0,depth - 1);

            // The revision path mirrors the live-entity path item for item, but reads revision
            // types such as PlannedSystemNodeRevision from the revision's members.
            IEnumerable<PlannedSystemNodeRevision> plannedSystemNodes = new List<PlannedSystemNodeRevision>(); 
            if (sourceEntity != null) 
            {
                plannedSystemNodes = GetItems<PlannedSystemNodeRevision>(session, sourceEntity.PlannedSystemNodes, nameof(sourceEntity.PlannedSystemNodes), filter);
            }
            // This is the revision counterpart of the element node collection.
            IEnumerable<SystemContextElementNodeRevision> systemContextElementNodes = new List<SystemContextElementNodeRevision>(); 
            if (sourceEntity != null) 
            {
                systemContextElementNodes = GetItems<SystemContextElementNodeRevision>(session, sourceEntity.SystemContextElementNodes, nameof(sourceEntity.SystemContextElementNodes), filter);
            }
            // This is the revision counterpart of the rule node collection.
            IEnumerable<SystemContextRuleNodeRevision> systemContextRuleNodes = new List<SystemContextRuleNodeRevision>(); 
            if (sourceEntity != null) 
            {
                systemContextRuleNodes = GetItems<SystemContextRuleNodeRevision>(session, sourceEntity.SystemContextRuleNodes, nameof(sourceEntity.SystemContextRuleNodes), filter);
            }
            // Items of type ContextElementLinkRevision are read from the revision's
            // SystemContextLinks member.
            IEnumerable<ContextElementLinkRevision> systemContextLinks = new List<ContextElementLinkRevision>(); 
            if (sourceEntity != null) 
            {
                systemContextLinks = GetItems<ContextElementLinkRevision>(session, sourceEntity.SystemContextLinks, nameof(sourceEntity.SystemContextLinks), filter);
            }
            // This is the revision counterpart of the rule application links.
            IEnumerable<ContextRuleApplicationLinkRevision> contextRuleApplicationLinks = new List<ContextRuleApplicationLinkRevision>(); 
            if (sourceEntity != null) 
            {
                contextRuleApplicationLinks = GetItems<ContextRuleApplicationLinkRevision>(session, sourceEntity.ContextRuleApplicationLinks, nameof(sourceEntity.ContextRuleApplicationLinks), filter);
            }
            // This is the revision counterpart of the element rule application links.
            IEnumerable<ContextElementRuleApplicationLinkRevision> contextElementRuleApplicationLinks = new List<ContextElementRuleApplicationLinkRevision>(); 
            if (sourceEntity != null) 
            {
                contextElementRuleApplicationLinks = GetItems<ContextElementRuleApplicationLinkRevision>(session, sourceEntity.ContextElementRuleApplicationLinks, nameof(sourceEntity.ContextElementRuleApplicationLinks), filter);
            }
            // Extension children are keyed by the same view data member name as in the live path,
            // but are looked up from the revision object.
            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>(); 
            if (sourceEntity != null) 
            {
                additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<SystemContextDiagramSimpleViewData>(session, nameof(SystemContextDiagramSimpleViewData.AdditionalChildren), sourceEntity, filter);
            }

            // There is no else branch here, so a null revision leaves resultViewData exactly as it
            // came in, including its OwnerEntityId.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As in the live path, grandchild counts are fetched only at depth 1, here using
                // the id resolved from the revision object.
                if (depth == 1) //Optimization: Fetch the whole hierarchy of the entity instead of using many queries
                {
                    var selfEntity = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, selfEntity);
                }
                // Name and stereotype come from the revision's Instance, with the stereotype
                // fields written only when one is set.
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                
                
                // Revision items are converted into the same Simple view data types that the live
                // path uses, so callers receive one shape whichever source was read. Unlike the
                // live path, no owner assignment follows these conversions.
                resultViewData.PlannedSystemNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextPlannedSystemNodeSimpleViewData>(session, plannedSystemNodes, depth, filter, grandChildCounts);
                resultViewData.SystemContextElementNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextElementNodeSimpleViewData>(session, systemContextElementNodes, depth, filter, grandChildCounts);
                resultViewData.SystemContextRuleNodes = ViewDataServiceFactory.QueryViewDataCollection<SystemContextRuleNodeSimpleViewData>(session, systemContextRuleNodes, depth, filter, grandChildCounts);
                resultViewData.SystemContextLinks = ViewDataServiceFactory.QueryViewDataCollection<SystemContextElementLinkSimpleViewData>(session, systemContextLinks, depth, filter, grandChildCounts);
                resultViewData.ContextRuleApplicationLinks = ViewDataServiceFactory.QueryViewDataCollection<SystemContextRuleApplicationLinkSimpleViewData>(session, contextRuleApplicationLinks, depth, filter, grandChildCounts);
                resultViewData.ContextElementRuleApplicationLinks = ViewDataServiceFactory.QueryViewDataCollection<SystemContextElementRuleApplicationLinkSimpleViewData>(session, contextElementRuleApplicationLinks, depth, filter, grandChildCounts);
                // The extension children of the revision are converted as base ViewData, with the
                // same depth, filter and counts as the typed collections.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalChildren, depth, filter, grandChildCounts);
            }
        }
    }
}
