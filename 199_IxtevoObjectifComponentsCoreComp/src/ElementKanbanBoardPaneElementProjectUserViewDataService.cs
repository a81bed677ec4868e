/*
 * Declares the view data service for a Kanban pane element's project user entries, with object as
 * source type. CopyFromEntity has an empty body, so the view data is returned with whatever it
 * already held.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementKanbanBoardPaneElementProjectUserViewDataService : EntityViewDataServiceBase<ElementKanbanBoardPaneElementProjectUserViewData, object>
    {

        protected override void CopyFromEntity(RiaSession session, ElementKanbanBoardPaneElementProjectUserViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

    }
}
