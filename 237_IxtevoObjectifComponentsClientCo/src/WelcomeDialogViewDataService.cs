/*
 * Ties WelcomeDialogViewData to the generic entity view-data service base, using object as the
 * entity type so the copy override accepts a source entity of any type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDataServices
{
    public class WelcomeDialogViewDataService : EntityViewDataServiceBase<WelcomeDialogViewData, object>
    {
        /// <summary>
        /// The empty body reads no argument, so resultViewData comes back exactly as it was passed
        /// in, whatever the source entity or filters.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, WelcomeDialogViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
