/*
 * Serves the personal menu view with no entity behind it. CopyFromEntity sets nothing, so the view
 * data keeps whatever values it already has.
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
    public class PersonalMenuViewDataService : EntityViewDataServiceBase<PersonalMenuViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, PersonalMenuViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
