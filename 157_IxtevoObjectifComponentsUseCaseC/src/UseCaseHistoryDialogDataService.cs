/*
 * Fills a use case history dialog from either a live use case or one of its revisions. Both paths
 * fetch revisions over one fixed time window through IUseCaseRevisionExtension and copy the Name
 * directly from the source. They then let the factory build one UseCaseHistoryEntryViewData per
 * revision at the same depth and filter. Only the entity path writes OwnerEntityId, taken from
 * Owner or, for a source that is not an IElement, from the parent entity.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

#region Using directives

#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class UseCaseHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<UseCaseHistoryDialogData, IUseCase, IUseCaseRevision>
	{
		
		protected override void CopyFromEntity(RiaSession session, UseCaseHistoryDialogData resultViewData, object parentEntity, IUseCase sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int subDepth = Math.Max(0, depth - 1);

			// set the HistoryEntries

			IEnumerable<IUseCaseRevision> historyEntries = new List<IUseCaseRevision>();

			#region HistoryEntries
			// The is-check fails for null and for use cases that are not IElement, and both cases
			// keep the empty list.
			if (sourceEntity is IElement)
			{
				historyEntries = IUseCaseRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}
			#endregion

			if (sourceEntity is IElement)
			{

				#region InstanceViewData
				// At depth 1 only, the use case's id is passed to GetGrandChildCounts.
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

				// A null Owner leaves OwnerEntityId as it was; there is no fallback to the parent
				// entity on this branch.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
				#endregion
			}
			else
			{
				// Used when the source is not an IElement: the owner id comes from the parent the
				// dialog was opened under, if present.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}

			#region HistoryEntriesViewData
			// set HistoryEntriesViewData

			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<UseCaseHistoryEntryViewData>(session, historyEntries, depth, filter);
			#endregion
		}

		/// <summary>
		/// Revision path: the revision must be an IElementRevision to load history and copy its
		/// Name. OwnerEntityId is never set here, and a non-matching revision yields an empty entry
		/// list.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseHistoryDialogData resultViewData, object parentEntity, IUseCaseRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int subDepth = Math.Max(0, depth - 1);

			// set the HistoryEntries for revisions

			IEnumerable<IUseCaseRevision> historyEntries = new List<IUseCaseRevision>();

			#region HistoryEntries
			if (sourceEntity is IElementRevision)
			{
				historyEntries = IUseCaseRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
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

			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<UseCaseHistoryEntryViewData>(session, historyEntries, depth, filter);
			#endregion
		}
	}
}
