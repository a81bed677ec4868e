using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	/// <summary>
	/// View data service to convert IStateMachineRevision to ProcessStateMachineHistoryEntryData
	/// </summary>
	public class ProcessStateMachineHistoryEntryDataService : RevisionViewDataServiceBase<ProcessStateMachineHistoryEntryData, IStateMachineRevision>
	{
		/// <summary>
		/// Initializes the ViewData structure with data from the provided Session, parentEntity, sourceEntity, and depth.
		/// </summary>
		/// <param name="session">The Session this service operates on.</param>
		/// <param name="resultViewData">The ViewData structure to be initiated with the data.</param>
		/// <param name="parentEntity">The domain class or ViewData object that contains sourceEntity.</param>
		/// <param name="sourceEntity">The domain object containing the data to use for initializing the ViewData structure.</param>
		/// <param name="depth">The depth of expansion from the element being copied.</param>
		/// <param name="filter">The filter that criteria filter that should be applied on a query.</param>
		protected override void CopyFromEntityRevision(RiaSession session, ProcessStateMachineHistoryEntryData resultViewData, object parentEntity, IStateMachineRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Only revisions that also implement IElementRevision are expanded; any other revision
			// leaves the entry without ElementHistoryEntryView.
			IElementRevision elementEntity = sourceEntity as IElementRevision;
			if (elementEntity != null)
			{
                // Grand-child counts are fetched only at the top level of expansion (depth 1), so
                // nested copies skip this lookup.
                if (depth == 1)
                {
                    EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, parentEntityId);
                }

                // The element history view is built at the same depth and filter as this entry
                // rather than one level deeper.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
			}
		}
	}
}
