/*
 * Maps a single output message view data through the shared entity view-data base with plain
 * objects as entities; its CopyFromEntity override is empty, so no entity values are copied.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class OutputMessageViewDataService : EntityViewDataServiceBase<OutputMessageViewData, object>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, OutputMessageViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
