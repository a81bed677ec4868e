/*
 * Ties CustomerRegistrationViewData to the generic entity view-data service base, using object as
 * the entity type so any source entity fits the override's signature.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDataServices
{
    public class CustomerRegistrationViewDataService : EntityViewDataServiceBase<CustomerRegistrationViewData, object>
    {
        /// <summary>
        /// None of the arguments are read, so resultViewData leaves this method with exactly the
        /// values it had when passed in.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, CustomerRegistrationViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
