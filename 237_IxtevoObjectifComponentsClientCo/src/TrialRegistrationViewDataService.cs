/*
 * Ties TrialRegistrationViewData to the generic entity view-data service base, using object as the
 * entity type so the copy override accepts any source entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDataServices
{
    public class TrialRegistrationViewDataService : EntityViewDataServiceBase<TrialRegistrationViewData, object>
    {
        /// <summary>
        /// Nothing is copied here: every argument goes unused, so resultViewData keeps exactly the
        /// state it arrived with.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, TrialRegistrationViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
