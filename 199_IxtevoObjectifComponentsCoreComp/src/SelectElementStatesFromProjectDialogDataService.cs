/*
 * Builds the dialog data for choosing element states from a project by filling States with
 * element-state view data from the view data service factory.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectElementStatesFromProjectDialogDataService : EntityViewDataServiceBase<SelectElementStatesFromProjectDialogData, object>
    {

        protected override void CopyFromEntity(RiaSession session, SelectElementStatesFromProjectDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        	var dataDepth = Math.Max(0, depth - 1);
            IEnumerable<object> selectableStatesInElementKanbanBoard = new List<object>();

			// Queried from an empty list, with the caller's depth and filter passed unchanged.
			resultViewData.States = ViewDataServiceFactory.QueryViewDataCollection<ElementStateFromProjectViewData>(
				session,
				selectableStatesInElementKanbanBoard,
				depth,
				filter);

        }

    }
}
