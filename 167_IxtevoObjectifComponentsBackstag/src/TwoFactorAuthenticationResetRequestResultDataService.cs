using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    /// <summary>
    /// Class that takes care of creating TwoFactorAuthenticationResetRequestResultData instances.
    /// </summary>
    public class TwoFactorAuthenticationResetRequestResultDataService : EntityViewDataServiceBase<TwoFactorAuthenticationResetRequestResultData, object>
    {
        /// <summary>
        /// Actual Create ViewData From Entity
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, TwoFactorAuthenticationResetRequestResultData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
