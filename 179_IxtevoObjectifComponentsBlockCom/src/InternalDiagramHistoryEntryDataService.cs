/*
 * Turns a single internal block diagram revision into a history entry by delegating to the element
 * history view-data service for the revision's instance.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Provides a <see cref="InternalDiagramHistoryEntryData"/> for an <see cref="InternalBlockDiagramRevision"/>.
	/// </summary>
	public class InternalDiagramHistoryEntryDataService : RevisionViewDataServiceBase<InternalDiagramHistoryEntryData, InternalBlockDiagramRevision>
	{
		/// <inheritdoc />
		protected override void CopyFromEntityRevision(RiaSession session, InternalDiagramHistoryEntryData resultViewData, object parentEntity, InternalBlockDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, id);
				}

				// The depth is passed on unchanged. For a null revision, ElementHistoryEntryView
				// simply stays unset.
				resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
			}
		}
	}
}
