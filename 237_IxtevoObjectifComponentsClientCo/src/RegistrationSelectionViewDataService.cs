/*
 * Ties RegistrationSelectionViewData to the generic entity view-data service base, with object as
 * the entity type, so the copy hook below accepts a source entity of any type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDataServices
{
    public class RegistrationSelectionViewDataService : EntityViewDataServiceBase<RegistrationSelectionViewData, object>
    {
        /// <summary>
        /// The body is empty, so session, filter, depth and both entities are ignored and
        /// resultViewData is returned to the caller unchanged.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RegistrationSelectionViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
