/*
 * Serves the system settings menu view with no entity behind it. CopyFromEntity sets nothing, so
 * the view data keeps whatever values it already holds.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	[CompiledRiaService]
    [ViewDataService]
    public class SystemSettingsMenuViewDataService : EntityViewDataServiceBase<SystemSettingsMenuViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SystemSettingsMenuViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
