/*
 * Fills the goal history dialog's view data from either a live Goal or one of its GoalRevision
 * snapshots. Each path fetches the revisions within a fixed, very wide revision-time window,
 * copies the name and turns the revisions into GoalHistoryEntryViewData items through
 * ViewDataServiceFactory. The depth and filter are passed along unchanged. Only the live-goal path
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
	public class GoalHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<GoalHistoryDialogData,
		Goal, GoalRevision>
	{
		protected override void CopyFromEntity(RiaSession session, GoalHistoryDialogData resultViewData, object parentEntity,
			Goal sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// fill the revisions
			IEnumerable<GoalRevision> revisions = new List<GoalRevision>();
			// If the goal is null the revision list remains empty, and HistoryEntries is built
			// from that empty list rather than left unset.
			if (sourceEntity != null) {
				revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}
			
			if (sourceEntity != null) {
				
				// Only a request at depth exactly 1 triggers the grandchild-count call with the
				// goal's entity id.
				if ( depth == 1 )
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				
				// copy attributes of sourceEntity to resultViewData
				resultViewData.Name = sourceEntity.Instance.Name;
				
				// copy owner entity id if there is a package
				if (sourceEntity.Package != null) {
					// The owner is the Package when present, else ParentAsPattern; with neither,
					// OwnerEntityId is not touched.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				// copy owner entity id if there is a parent as pattern
				else if (sourceEntity.ParentAsPattern != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			} 
			else { 
				// With no goal, the parent entity, when given, supplies the owner id.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<GoalHistoryEntryViewData>(session, revisions, depth, filter);
		}
		
		/// <summary>
		/// Revision variant: gathers revisions and the name the same way but sets no owner id.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, GoalHistoryDialogData resultViewData, object parentEntity,
			GoalRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// fill the revisions
			IEnumerable<GoalRevision> revisions = new List<GoalRevision>();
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
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<GoalHistoryEntryViewData>(session, revisions, depth, filter);
		}
		
	}
}
