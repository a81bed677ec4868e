using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	/// <summary>
	/// View data service to convert IStateMachine as well as IStateMachineRevision to ProcessStateMachineHistoryDialogData
	/// </summary>
	public class ProcessStateMachineHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<ProcessStateMachineHistoryDialogData, IStateMachine, IStateMachineRevision>
	{
		/// <summary>
		/// Initializes the ViewData structure with data from the provided Session, parentEntity, sourceEntity, entityType, and depth.
		/// </summary>
		/// <param name="session">The Session this service operates on.</param>
		/// <param name="resultViewData">The ViewData structure to be initiated with the data.</param>
		/// <param name="parentEntity">The domain class or ViewData object that contains sourceEntity.</param>
		/// <param name="sourceEntity">The domain object containing the data to use for initializing the ViewData structure.</param>
		/// <param name="entityType">The domain concept of the element or object to copy back to.</param>
		/// <param name="depth">The depth of expansion from the element being copied.</param>
		/// <param name="filter">The filter that criteria filter that should be applied on a query.</param>
		protected override void CopyFromEntity(RiaSession session, ProcessStateMachineHistoryDialogData resultViewData, object parentEntity, IStateMachine sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
            //its just ugly to load all revisions here, but username and date is not included otherwise and the revision has no parent
            IEnumerable<IStateMachineRevision> stateMachineRevisions = new List<IStateMachineRevision>();
            if (sourceEntity != null)
            {
            	// The fixed range from 1800 to 2100 is meant to cover every stored revision time,
            	// so the whole history is loaded in one call.
            	stateMachineRevisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

			// With no state machine the list stays empty, so the dialog still gets an empty
			// HistoryEntries collection instead of null.
			if (sourceEntity != null)
			{
                if (depth == 1)
                {
                    EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, parentEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
			}
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // Each loaded revision becomes one ProcessStateMachineHistoryEntryData, expanded at
            // the same depth and filter as the dialog.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineHistoryEntryData>(session, stateMachineRevisions, depth, filter);
		}

		/// <summary>
		/// Same as CopyFromEntity but started from a revision; a revision has no owner, so
		/// OwnerEntityId is never set here.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineHistoryDialogData resultViewData, object parentEntity, IStateMachineRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{    
            //its just ugly to load all revisions here, but username and date is not included otherwise and the revision has no parent
            IEnumerable<IStateMachineRevision> stateMachineRevisions = new List<IStateMachineRevision>();
            if (sourceEntity != null)
            {
                // History is queried through the revision itself, using the same 1800 to 2100
                // range as CopyFromEntity.
                stateMachineRevisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

			if (sourceEntity != null)
			{
                if (depth == 1)
                {
                    EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, parentEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
			}

            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<ProcessStateMachineHistoryEntryData>(session, stateMachineRevisions, depth, filter);
		}
	}
}
