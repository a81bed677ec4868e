/*
 * Registers a view data service for configuration commands over plain objects, and its read step
 * copies nothing into the view data.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class FunctionalScopeConfigurationCommandViewDataService : EntityViewDataServiceBase<FunctionalScopeConfigurationCommandViewData, object>
    {
    	/// <summary>
    	/// Intentionally empty, so the command view data keeps its defaults; command lists are
    	/// instead filled from stored XML by the stereotype configuration service.
    	/// </summary>
    	protected override void CopyFromEntity(RiaSession session, FunctionalScopeConfigurationCommandViewData resultViewData, object parentEntity, object sourceEntity, Type entityType,
      int depth, IEnumerable<Filter> filter)
    	{
    	}


    }
}
