/*
 * Fills the goal diagram history dialog's view data from either a live GoalDiagram or one of its
 * GoalDiagramRevision snapshots. Both paths collect the revisions recorded within a fixed, very
 * wide revision-time window and copy the name. They then hand that revision list to
 * ViewDataServiceFactory, which turns it into the HistoryEntries collection of
 * GoalDiagramHistoryEntryViewData using the same depth and filter. Only the live-entity path
 * resolves an owner id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Versioning;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class GoalDiagramHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<GoalDiagramHistoryDialogData, GoalDiagram, GoalDiagramRevision>
	{
		protected override void CopyFromEntity(RiaSession session, GoalDiagramHistoryDialogData resultViewData, object parentEntity,
			GoalDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// fill the revisions
			IEnumerable<GoalDiagramRevision> revisions = new List<GoalDiagramRevision>();
			// With no source entity the revision list stays the empty list created above, so
			// HistoryEntries is still assigned, just from no revisions.
			if (sourceEntity != null) {
				revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}
			
			if (sourceEntity != null) {
				
				// The grandchild-count call runs only when depth is exactly 1; any other depth
				// skips it.
				if ( depth == 1 )
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				
				// copy attributes of sourceEntity to resultViewData
				resultViewData.Name = sourceEntity.Instance.Name;
				
				// copy owner entity id if there is a package
				if (sourceEntity.Package != null) {
					// Package takes precedence over ParentAsPattern; when both are null,
					// OwnerEntityId keeps whatever value it already had.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				// copy owner entity id if there is a parent as pattern
				else if (sourceEntity.ParentAsPattern != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			} 
			else { 
				// With no source entity, the owner id comes from the parent entity if one was
				// given, and stays unset otherwise.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
			// The dialog's own depth and filter are passed on unchanged for building the history
			// entries.
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<GoalDiagramHistoryEntryViewData>(session, revisions, depth, filter);
		}
		
		/// <summary>
		/// Same flow as CopyFromEntity but starting from a revision; no owner id is resolved here,
		/// so OwnerEntityId is left as it was.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, GoalDiagramHistoryDialogData resultViewData, object parentEntity,
			GoalDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// fill the revisions
			IEnumerable<GoalDiagramRevision> revisions = new List<GoalDiagramRevision>();
			if (sourceEntity != null) {
				revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}
			
			if (sourceEntity != null) {
				
				if ( depth == 1 )
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				
				// copy attributes of sourceEntity to resultViewData
				resultViewData.Name = sourceEntity.Instance.Name;
			} 
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<GoalDiagramHistoryEntryViewData>(session, revisions, depth, filter);
		}
	}
}
