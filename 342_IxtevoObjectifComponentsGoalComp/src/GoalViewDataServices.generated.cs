/*
 * Builds client-side view data for goal diagrams from a live diagram entity or from one of its
 * revisions. The simple service first pulls each child collection through GetItems with the
 * caller's filters. It also loads the extending entities, then turns every collection into child
 * view data through ViewDataServiceFactory, passing along the same depth, filters and one shared
 * set of grand-child counts. The node service copies only the name, the stereotype and, for live
 * entities, the owner id, and reads no child collections. Both services derive from
 * EntityAndRevisionViewDataServiceBase, which picks between their CopyFromEntity and
 * CopyFromEntityRevision overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>
    /// Fills a GoalDiagramSimpleViewData with the diagram's identity fields, its eight typed child
    /// collections and any extending children.
    /// </summary>
    public class GoalDiagramSimpleViewDataService : EntityAndRevisionViewDataServiceBase<GoalDiagramSimpleViewData, GoalDiagram, GoalDiagramRevision>
    {
        /// <summary>
        /// Every child collection is gathered before any property of resultViewData is set, so each
        /// GetItems and LoadExtendingEntities call runs before the grand-child count lookup and the
        /// view data conversion.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, GoalDiagramSimpleViewData resultViewData, object parentEntity, GoalDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int internalDepth = Math.Max(0, depth-1);
            {
                // Each collection starts as an empty sequence and is replaced only when a source
                // diagram exists. GetItems receives the collection, the property name given as a
                // string and the caller's filter list.
                IEnumerable<StakeholderCorrelationLink> itemsTaken = Enumerable.Empty<StakeholderCorrelationLink>();
            	if (sourceEntity != null)
            		itemsTaken = GetItems(session, sourceEntity.StakeholderCorrelationLinks, "StakeholderCorrelationLinks", filter);
            	
            	IEnumerable<GoalNode> itemsTaken1 = Enumerable.Empty<GoalNode>();
            	if (sourceEntity != null)
            		itemsTaken1 = GetItems(session, sourceEntity.GoalNodes, "GoalNodes", filter);
            	
            	IEnumerable<GoalAndLink> itemsTaken2 = Enumerable.Empty<GoalAndLink>();
            	if (sourceEntity != null)
            		itemsTaken2 = GetItems(session, sourceEntity.GoalAndLinks, "GoalAndLinks", filter);
            	
            	IEnumerable<GoalOrLink> itemsTaken3 = Enumerable.Empty<GoalOrLink>();
            	if (sourceEntity != null)
            		itemsTaken3 = GetItems(session, sourceEntity.GoalOrLinks, "GoalOrLinks", filter);
            	
            	IEnumerable<GoalDemandLink> itemsTaken4 = Enumerable.Empty<GoalDemandLink>();
            	if (sourceEntity != null)
            		itemsTaken4 = GetItems(session, sourceEntity.GoalDemandLinks, "GoalDemandLinks", filter);
            	
            	IEnumerable<StakeholderNode> itemsTaken5 = Enumerable.Empty<StakeholderNode>();
            	if (sourceEntity != null)
            		itemsTaken5 = GetItems(session, sourceEntity.StakeholderNodes, "StakeholderNodes", filter);
            	
            	IEnumerable<GoalOwnsLink> itemsTaken6 = Enumerable.Empty<GoalOwnsLink>();
            	if (sourceEntity != null)
            		itemsTaken6 = GetItems(session, sourceEntity.GoalOwnsLinks, "GoalOwnsLinks", filter);
            	
            	IEnumerable<GoalConflictLink> itemsTaken7 = Enumerable.Empty<GoalConflictLink>();
            	if (sourceEntity != null)
            		itemsTaken7 = GetItems(session, sourceEntity.GoalConflictLinks, "GoalConflictLinks", filter);
            	
            	IEnumerable<KeyValuePair<object,Type>> itemsTaken8 = Enumerable.Empty<KeyValuePair<object,Type>>();
            	if (sourceEntity != null)
            		itemsTaken8 = ViewDataServiceFactory.LoadExtendingEntities<GoalDiagramSimpleViewData>(session, "AdditionalChildren", sourceEntity, filter);
            	
                // With no source diagram, no collection or name is copied; only OwnerEntityId may
                // be set, from parentEntity when one is given.
                if (sourceEntity != null)
            	{
                	// Grand-child counts are fetched only when depth is exactly 1, keyed by this
                	// diagram's entity id. For example, at depth 1 one lookup is made and its
                	// result is shared by all nine collection queries below, while at depth 0 or 2
                	// each of them receives null.
                	GrandChildCounts grandChildCounts = null;
            		if(depth == 1)
            		{
            			EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
            			grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
            		}
                	
                	// Name and stereotype are read through Instance, not from the diagram itself.
                	// When there is no stereotype, StereoTypeId and StereoTypeName keep whatever
                	// values resultViewData already held.
                	resultViewData.Name = sourceEntity.Instance.Name;
            		if(sourceEntity.Instance.StereoType != null)
            		{
            			resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
            			resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            		}
            		
            		// Each collection is converted at the same depth that this diagram received,
            		// not at a reduced one, with the same filters and the same counts object.
            		resultViewData.StakeholderCorrelationLinks = ViewDataServiceFactory.QueryViewDataCollection<StakeholderCorrelationLinkSimpleViewData>(session, itemsTaken, depth, filter, grandChildCounts);
            		resultViewData.GoalNodes = ViewDataServiceFactory.QueryViewDataCollection<GoalNodeSimpleViewData>(session, itemsTaken1, depth, filter, grandChildCounts);
            		resultViewData.GoalAndLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalAndLinkSimpleViewData>(session, itemsTaken2, depth, filter, grandChildCounts);
            		resultViewData.GoalOrLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalOrLinkSimpleViewData>(session, itemsTaken3, depth, filter, grandChildCounts);
            		resultViewData.GoalDemandLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalDemandLinkSimpleViewData>(session, itemsTaken4, depth, filter, grandChildCounts);
            		resultViewData.StakeholderNodes = ViewDataServiceFactory.QueryViewDataCollection<StakeholderNodeSimpleViewData>(session, itemsTaken5, depth, filter, grandChildCounts);
            		resultViewData.GoalOwnsLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalOwnsLinkSimpleViewData>(session, itemsTaken6, depth, filter, grandChildCounts);
            		resultViewData.GoalConflictLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalConflictLinkSimpleViewData>(session, itemsTaken7, depth, filter, grandChildCounts);
            		resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, itemsTaken8, depth, filter, grandChildCounts);
            		
            		// The owner is taken from Package first, then from ParentAsPattern. If both
            		// are null, OwnerEntityId is left unchanged.
            		if (sourceEntity.Package != null)
            			resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
            		else if (sourceEntity.ParentAsPattern != null)
            			resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
            	}                	
            	else if (parentEntity != null)
            		resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }


        }
    	
    	/// <summary>
    	/// Mirrors CopyFromEntity for a diagram revision. It reads the revision's child collections
    	/// and looks up the grand-child counts by the revision's entity id, but it never sets
    	/// OwnerEntityId, even when parentEntity is given.
    	/// </summary>
    	protected override void CopyFromEntityRevision(RiaSession session, GoalDiagramSimpleViewData resultViewData, object parentEntity, GoalDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int internalDepth = Math.Max(0, depth-1);
            {
                // The revision-typed items are later converted into the same SimpleViewData types
                // used for live entities, so one view data shape serves both sources.
                IEnumerable<StakeholderCorrelationLinkRevision> itemsTaken = Enumerable.Empty<StakeholderCorrelationLinkRevision>();
            	if (sourceEntity != null)
            		itemsTaken = GetItems(session, sourceEntity.StakeholderCorrelationLinks, "StakeholderCorrelationLinks", filter);
            	
            	IEnumerable<GoalNodeRevision> itemsTaken1 = Enumerable.Empty<GoalNodeRevision>();
            	if (sourceEntity != null)
            		itemsTaken1 = GetItems(session, sourceEntity.GoalNodes, "GoalNodes", filter);
            	
            	IEnumerable<GoalAndLinkRevision> itemsTaken2 = Enumerable.Empty<GoalAndLinkRevision>();
            	if (sourceEntity != null)
            		itemsTaken2 = GetItems(session, sourceEntity.GoalAndLinks, "GoalAndLinks", filter);
            	
            	IEnumerable<GoalOrLinkRevision> itemsTaken3 = Enumerable.Empty<GoalOrLinkRevision>();
            	if (sourceEntity != null)
            		itemsTaken3 = GetItems(session, sourceEntity.GoalOrLinks, "GoalOrLinks", filter);
            	
            	IEnumerable<GoalDemandLinkRevision> itemsTaken4 = Enumerable.Empty<GoalDemandLinkRevision>();
            	if (sourceEntity != null)
            		itemsTaken4 = GetItems(session, sourceEntity.GoalDemandLinks, "GoalDemandLinks", filter);
            	
            	IEnumerable<StakeholderNodeRevision> itemsTaken5 = Enumerable.Empty<StakeholderNodeRevision>();
            	if (sourceEntity != null)
            		itemsTaken5 = GetItems(session, sourceEntity.StakeholderNodes, "StakeholderNodes", filter);
            	
            	IEnumerable<GoalOwnsLinkRevision> itemsTaken6 = Enumerable.Empty<GoalOwnsLinkRevision>();
            	if (sourceEntity != null)
            		itemsTaken6 = GetItems(session, sourceEntity.GoalOwnsLinks, "GoalOwnsLinks", filter);
            	
            	IEnumerable<GoalConflictLinkRevision> itemsTaken7 = Enumerable.Empty<GoalConflictLinkRevision>();
            	if (sourceEntity != null)
            		itemsTaken7 = GetItems(session, sourceEntity.GoalConflictLinks, "GoalConflictLinks", filter);
            	
            	// The revision object itself is handed to LoadExtendingEntities, so the extending
            	// children are resolved against the revision rather than the live diagram.
            	IEnumerable<KeyValuePair<object,Type>> itemsTaken8 = Enumerable.Empty<KeyValuePair<object,Type>>();
            	if (sourceEntity != null)
            		itemsTaken8 = ViewDataServiceFactory.LoadExtendingEntities<GoalDiagramSimpleViewData>(session, "AdditionalChildren", sourceEntity, filter);
            	
                if (sourceEntity != null)
            	{
                	// As in the entity path, counts exist only at depth 1 and are otherwise passed
                	// as null to every collection query.
                	GrandChildCounts grandChildCounts = null;
            		if(depth == 1)
            		{
            			EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
            			grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
            		}
                	
                	// Name and stereotype come from the revision's Instance, so they reflect the
                	// values held by that revision.
                	resultViewData.Name = sourceEntity.Instance.Name;
            		if(sourceEntity.Instance.StereoType != null)
            		{
            			resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
            			resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            		}
            		
            		resultViewData.StakeholderCorrelationLinks = ViewDataServiceFactory.QueryViewDataCollection<StakeholderCorrelationLinkSimpleViewData>(session, itemsTaken, depth, filter, grandChildCounts);
            		resultViewData.GoalNodes = ViewDataServiceFactory.QueryViewDataCollection<GoalNodeSimpleViewData>(session, itemsTaken1, depth, filter, grandChildCounts);
            		resultViewData.GoalAndLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalAndLinkSimpleViewData>(session, itemsTaken2, depth, filter, grandChildCounts);
            		resultViewData.GoalOrLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalOrLinkSimpleViewData>(session, itemsTaken3, depth, filter, grandChildCounts);
            		resultViewData.GoalDemandLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalDemandLinkSimpleViewData>(session, itemsTaken4, depth, filter, grandChildCounts);
            		resultViewData.StakeholderNodes = ViewDataServiceFactory.QueryViewDataCollection<StakeholderNodeSimpleViewData>(session, itemsTaken5, depth, filter, grandChildCounts);
            		resultViewData.GoalOwnsLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalOwnsLinkSimpleViewData>(session, itemsTaken6, depth, filter, grandChildCounts);
            		resultViewData.GoalConflictLinks = ViewDataServiceFactory.QueryViewDataCollection<GoalConflictLinkSimpleViewData>(session, itemsTaken7, depth, filter, grandChildCounts);
            		resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, itemsTaken8, depth, filter, grandChildCounts);
            	}                	

            }


        }
    }

    /// <summary>
    /// Gives a goal diagram shown as a node inside another diagram only its name, stereotype and
    /// owner. It reads no child collections and ignores depth and filters.
    /// </summary>
    public class GoalDiagramNodeGoalDiagramViewDataService : EntityAndRevisionViewDataServiceBase<GoalDiagramNodeGoalDiagramViewData, GoalDiagram, GoalDiagramRevision>
    {
        /// <summary>
        /// Unlike the simple service, this override does no GetItems or grand-child count lookups,
        /// so its cost does not grow with the diagram's contents.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, GoalDiagramNodeGoalDiagramViewData resultViewData, object parentEntity, GoalDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            {
            	// A null source diagram leaves Name and stereotype untouched and only fills
            	// OwnerEntityId from parentEntity, when that is non-null.
            	if (sourceEntity != null)
            	{
            		resultViewData.Name = sourceEntity.Instance.Name;
            		if(sourceEntity.Instance.StereoType != null)
            		{
            			resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
            			resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            		}
            
            		// The owner precedence is the same as in GoalDiagramSimpleViewDataService:
            		// Package, then ParentAsPattern, otherwise the owner id stays unchanged.
            		if (sourceEntity.Package != null)
            			resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
            		else if (sourceEntity.ParentAsPattern != null)
            			resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
            	}                	
            	else if (parentEntity != null)
            		resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }


        }
    	
    	/// <summary>
    	/// The revision path copies name and stereotype only. Neither the revision's owner nor
    	/// parentEntity is used, so OwnerEntityId keeps its prior value.
    	/// </summary>
    	protected override void CopyFromEntityRevision(RiaSession session, GoalDiagramNodeGoalDiagramViewData resultViewData, object parentEntity, GoalDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            {
            	// With a null revision, nothing at all is written to resultViewData.
            	if (sourceEntity != null)
            	{
            		resultViewData.Name = sourceEntity.Instance.Name;
            		if(sourceEntity.Instance.StereoType != null)
            		{
            			resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
            			resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            		}
                }
            }
        }
    }
}
