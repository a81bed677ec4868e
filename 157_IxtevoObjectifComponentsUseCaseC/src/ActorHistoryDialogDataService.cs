/*
 * Fills an actor history dialog's view data from either a live actor or one of its revisions,
 * depending on which override the base class calls. Both paths load the actor's revisions over one
 * fixed time window and copy the name. They then pass the revision list to the view data factory,
 * which builds one ActorHistoryEntryData per revision using the same depth and filter. Only the
 * live-entity path sets OwnerEntityId: from the actor's Owner, or from the parent entity when the
 * source is not an IElement.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

#region Using directives

#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class ActorHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ActorHistoryDialogData, IActor, IActorRevision>
	{
		
		protected override void CopyFromEntity(RiaSession session, ActorHistoryDialogData resultViewData, object parentEntity, IActor sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int subDepth = Math.Max(0, depth - 1);

			// set the HistoryEntries

			IEnumerable<IActorRevision> historyEntries = new List<IActorRevision>();

			#region HistoryEntries
			// The is-check is false for null as well as for actors that are not IElement, so in
			// both cases the list stays empty and the dialog gets no entries instead of failing.
			if (sourceEntity is IElement)
			{
				historyEntries = IActorRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}
			#endregion

			if (sourceEntity is IElement)
			{

				#region InstanceViewData
				// Only at the top level (depth 1) is the entity id passed to the base's
				// GetGrandChildCounts; deeper calls skip this lookup.
				if (depth == 1)
				{
					// navigation
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, entityId);
				}
				#endregion

				// InstanceViewData Properties

				#region Name of the element
				resultViewData.Name = sourceEntity.Name;
				#endregion
				#region OwnerEntityId

				// When Owner is null, OwnerEntityId keeps whatever value the view data already
				// had.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
				#endregion
			}
			else
			{
				// Fallback for a source that is not an IElement: the owner id comes from the
				// entity the dialog was opened under, if there is one.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}

			#region HistoryEntriesViewData
			// set HistoryEntriesViewData

			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ActorHistoryEntryData>(session, historyEntries, depth, filter);
			#endregion
		}

		/// <summary>
		/// Revision counterpart: the same history and name steps, keyed on the revision, but
		/// OwnerEntityId is never set here and there is no parent fallback.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ActorHistoryDialogData resultViewData, object parentEntity, IActorRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int subDepth = Math.Max(0, depth - 1);

			// set the HistoryEntries for revisions

			IEnumerable<IActorRevision> historyEntries = new List<IActorRevision>();

			#region HistoryEntries
			if (sourceEntity is IElementRevision)
			{
				historyEntries = IActorRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}
			#endregion

			if (sourceEntity is IElementRevision)
			{

				#region InstanceViewData
				if (depth == 1)
				{
					// navigation
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, entityId);
				}
				#endregion

				// InstanceViewData Properties

				#region Name of the element
				resultViewData.Name = sourceEntity.Name;
				#endregion
				#region OwnerEntityId
				#endregion
			}

			#region HistoryEntriesViewData
			// set HistoryEntriesViewData

			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ActorHistoryEntryData>(session, historyEntries, depth, filter);
			#endregion
		}
	}
}
