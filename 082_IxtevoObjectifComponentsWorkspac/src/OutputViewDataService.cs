/*
 * Binds OutputViewData to the generic entity view data service with object as the source type. Its
 * CopyFromEntity override is empty, so no field of the source or parent is copied onto the view
 * data.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    public class OutputViewDataService : EntityViewDataServiceBase<OutputViewData, object>
    {

        protected override void CopyFromEntity(RiaSession session, OutputViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
		}

    }
}
