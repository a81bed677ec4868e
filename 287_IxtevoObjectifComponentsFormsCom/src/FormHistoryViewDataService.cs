/*
 * Builds the history view of an element from its revisions. The entity path asks the element for
 * revisions between two fixed, widely spaced times. The revision path asks the revision for its
 * element revisions. Either list feeds the collection query that sets HistoryEntries at the
 * current depth. At depth 1, both paths call the base class's grand-child count lookup for the
 * source's entity id. Only the entity path sets an owner entity id, taking it from the element's
 * owner or, for a null element, from the parent.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;



namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="FormHistoryViewData"/>.
    /// </summary>
    	
    public class FormHistoryViewDataService : EntityAndRevisionViewDataServiceBase<FormHistoryViewData, IElement, IElementRevision>
    {
        protected override void CopyFromEntity(RiaSession session, FormHistoryViewData resultViewData, object parentEntity, IElement sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = System.Math.Max(0, depth - 1);
			// With this empty default, a null element still yields a query over an empty list
			// instead of a null input.
			IEnumerable<IElementRevision> entries = new List<IElementRevision>();


			if (sourceEntity != null)
			{
				// The two constant bounds span centuries, so the range depends on these values and
				// on no caller input.
				entries = sourceEntity.GetRevisionsByRevisionTime(session, new System.DateTime(1800, 1, 1), new System.DateTime(2100, 1, 1));
			}
						
            if (sourceEntity != null)
            {
                // Grand-child counts are looked up only for a depth of exactly 1. Depth 0 and
                // deeper requests skip the lookup.
                if (depth == 1)
                {
                    EntityId entityIdOfSourceEntity = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityIdOfSourceEntity);
                }
			                // An element without an owner leaves OwnerEntityId as it was.
			                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // When there is no source element, the parent's id is used as the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

			
            // This runs on every call, including a null element, in which case the list is empty.
            // Depth goes through unchanged.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<FormHistoryEntryViewData>(session, entries, depth, filter);
			
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormHistoryViewData resultViewData, System.Object parentEntity, IElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = System.Math.Max(0, depth - 1);
			IEnumerable<IElementRevision> entries = new List<IElementRevision>();


			if (sourceEntity != null)
			{
				// A revision supplies its history through its own element revisions rather than
				// the time-range query used on the live element.
				entries = sourceEntity.GetElementRevisions(session);
			}
			
            // Unlike the entity path, this path sets no owner id; it only performs the depth-1
            // grand-child count lookup.
            if (sourceEntity != null && depth == 1)
            {
                EntityId entityIdOfSourceEntity = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                GetGrandChildCounts(session, entityIdOfSourceEntity);
            }
						
			
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<FormHistoryEntryViewData>(session, entries, depth, filter);
			
        }

    }
}
