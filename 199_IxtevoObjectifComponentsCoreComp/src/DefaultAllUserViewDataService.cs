/*
 * Maps default-all-user view data through the shared entity view-data base, with plain objects as
 * the entity type. Its CopyFromEntity override has an empty body, so no values from the source or
 * parent entity reach the result here.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class DefaultAllUserViewDataService : EntityViewDataServiceBase<DefaultAllUserViewData, object>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, DefaultAllUserViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
