/*
 * Fills a persona scenario history dialog from either a PersonaScenario or one of its revisions.
 * Both paths load the revisions over one fixed time window and take the name from the wrapped
 * Instance. They pass the list to the view data factory, which builds one
 * PersonaScenarioHistoryEntryData per revision at the unchanged depth and filter. The entity path
 * also resolves an owner id, while the revision path leaves OwnerEntityId untouched. The guards
 * here are plain null checks, not type checks, so any non-null source takes the full path.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;

#region Using directives

#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class PersonaScenarioHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<PersonaScenarioHistoryDialogData, PersonaScenario, PersonaScenarioRevision>
	{
		
		protected override void CopyFromEntity(RiaSession session, PersonaScenarioHistoryDialogData resultViewData, object parentEntity, PersonaScenario sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int subDepth = Math.Max(0, depth - 1);

			// set the HistoryEntries

			IEnumerable<PersonaScenarioRevision> historyEntries = new List<PersonaScenarioRevision>();

			#region HistoryEntries
			// A null scenario keeps the empty list, so HistoryEntries is still assigned, just with
			// no rows.
			if (sourceEntity != null)
			{
				historyEntries = PersonaScenarioRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}
			#endregion

			if (sourceEntity != null)
			{

				#region InstanceViewData
				// Only the top-level call (depth 1) passes the scenario's id to
				// GetGrandChildCounts.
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

				// ParentPackage takes precedence, and ParentAsPattern is used only when there is
				// no package; with neither, OwnerEntityId stays as it was. For example, a scenario
				// with both a package and a pattern parent reports the package's id.
				if (sourceEntity.ParentPackage != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
				#endregion
			}
			else
			{
				// Reached only when sourceEntity is null; the owner id then comes from the parent
				// the dialog was opened under.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}

			#region HistoryEntriesViewData
			// set HistoryEntriesViewData

			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PersonaScenarioHistoryEntryData>(session, historyEntries, depth, filter);
			#endregion
		}

		/// <summary>
		/// Revision path: history is looked up through PersonaScenarioRevisionHistoryExtension,
		/// keyed on the revision. A null revision yields an empty entry list and leaves both Name
		/// and OwnerEntityId unset.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, PersonaScenarioHistoryDialogData resultViewData, object parentEntity, PersonaScenarioRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int subDepth = Math.Max(0, depth - 1);

			// set the HistoryEntries for revisions

			IEnumerable<PersonaScenarioRevision> historyEntries = new List<PersonaScenarioRevision>();

			#region HistoryEntries
			if (sourceEntity != null)
			{
				historyEntries = PersonaScenarioRevisionHistoryExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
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

			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PersonaScenarioHistoryEntryData>(session, historyEntries, depth, filter);
			#endregion
		}
	}
}
