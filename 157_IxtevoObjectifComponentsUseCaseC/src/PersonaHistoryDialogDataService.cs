/*
 * Builds a read-only history dialog for a persona from its stored revisions, starting either from
 * the current entity or from a chosen revision. Both paths collect the revisions between the same
 * two fixed revision-time bounds and copy the name. Each revision is then turned into history
 * entry view data through the factory, at the caller's depth. Only the path that starts from the
 * current entity sets an owner id.
 */
using System;
using System.Collections.Generic;
#region DOME generated imports
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	/// <summary>
	/// UseCaseComponent PersonaHistoryDialogDataService class
	/// </summary>
	public class PersonaHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<PersonaHistoryDialogData, Persona, PersonaRevision>
	{
		protected override void CopyFromEntity(
			RiaSession session, PersonaHistoryDialogData resultViewData, object parentEntity, Persona sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			// The list starts empty, so with no source entity the dialog still gets an empty,
			// non-null history collection.
			IEnumerable<PersonaRevision> revisions = new List<PersonaRevision>();

			if (sourceEntity != null)
			{
				// Revisions are selected by revision time between two fixed bounds rather than by
				// count.
				revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));

				if (depth == 1)
				{
					var myEntityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, myEntityId);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
				// A package owner takes precedence over a pattern parent; when neither is set,
				// OwnerEntityId stays unset.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			// Every revision becomes one history entry, built at the same depth as the dialog
			// rather than a reduced one.
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PersonaHistoryEntryData>(session, revisions, depth, filter);
		}

		protected override void CopyFromEntityRevision(
			RiaSession session, PersonaHistoryDialogData resultViewData, object parentEntity, PersonaRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
		{
			IEnumerable<PersonaRevision> revisions = new List<PersonaRevision>();

			// Starting from a revision, the revisions are listed through the revision itself,
			// within the same bounds. No owner id is set on this path.
			if (sourceEntity != null)
			{
				revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));

				if (depth == 1)
				{
					var myEntityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, myEntityId);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
			}

			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PersonaHistoryEntryData>(session, revisions, depth, filter);
		}
	}
}
