/*
 * Fills a use case diagram history dialog from either a UseCaseDiagram or one of its revisions.
 * Each path loads that diagram's revisions over one fixed time window, names the dialog after the
 * wrapped Instance, and hands the list to the view data factory. The factory produces one
 * UseCaseDiagramHistoryEntryData per revision, passing depth and filter straight through. Owner
 * resolution happens only on the entity path. A null source still yields an assigned, empty
 * HistoryEntries collection.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

#region Using directives

#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class UseCaseDiagramHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<UseCaseDiagramHistoryDialogData, UseCaseDiagram, UseCaseDiagramRevision>
	{
		
		protected override void CopyFromEntity(RiaSession session, UseCaseDiagramHistoryDialogData resultViewData, object parentEntity, UseCaseDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int subDepth = Math.Max(0, depth - 1);

			// set the HistoryEntries

			IEnumerable<UseCaseDiagramRevision> historyEntries = new List<UseCaseDiagramRevision>();

			#region HistoryEntries
			// A null diagram leaves the list empty, and the factory is still called with it below.
			if (sourceEntity != null)
			{
				historyEntries = UseCaseDiagramRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}
			#endregion

			if (sourceEntity != null)
			{

				#region InstanceViewData
				// The GetGrandChildCounts lookup for the diagram's id runs only when this is the
				// top-level call at depth 1.
				if (depth == 1)
				{
					// navigation
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, entityId);
				}
				#endregion

				// InstanceViewData Properties

				#region Name of the element
				resultViewData.Name = sourceEntity.Instance.Name;
				#endregion
				#region OwnerEntityId

				// Package is checked before ParentAsPattern, so a diagram with both reports the
				// package's id; with neither, OwnerEntityId is left unchanged.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
				#endregion
			}
			else
			{
				// Only a null diagram reaches this branch, and the owner then falls back to the
				// entity the dialog was opened from.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}

			#region HistoryEntriesViewData
			// set HistoryEntriesViewData

			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<UseCaseDiagramHistoryEntryData>(session, historyEntries, depth, filter);
			#endregion
		}

		/// <summary>
		/// Revision path: revisions are fetched through UseCaseDiagramRevisionHistoryExtension
		/// using the revision as the key. Name comes from its Instance, and OwnerEntityId is never
		/// written, even for a null revision.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseDiagramHistoryDialogData resultViewData, object parentEntity, UseCaseDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int subDepth = Math.Max(0, depth - 1);

			// set the HistoryEntries for revisions

			IEnumerable<UseCaseDiagramRevision> historyEntries = new List<UseCaseDiagramRevision>();

			#region HistoryEntries
			if (sourceEntity != null)
			{
				historyEntries = UseCaseDiagramRevisionHistoryExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}
			#endregion

			if (sourceEntity != null)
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
				resultViewData.Name = sourceEntity.Instance.Name;
				#endregion
				#region OwnerEntityId
				#endregion
			}

			#region HistoryEntriesViewData
			// set HistoryEntriesViewData

			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<UseCaseDiagramHistoryEntryData>(session, historyEntries, depth, filter);
			#endregion
		}
	}
}
