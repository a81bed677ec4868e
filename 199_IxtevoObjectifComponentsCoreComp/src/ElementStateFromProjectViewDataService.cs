/*
 * Declares the view data service for an element state taken from a project, with object as source
 * type. Its CopyFromEntity body is empty, so nothing is copied into the view data.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementStateFromProjectViewDataService : EntityViewDataServiceBase<ElementStateFromProjectViewData, object>
    {

        protected override void CopyFromEntity(RiaSession session, ElementStateFromProjectViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

    }
}
