/*
 * Maps extension schema attribute view data through the shared entity view-data base with plain
 * objects as entities; the CopyFromEntity override is empty, so nothing is copied from the source
 * entity.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionSchemaAttributeViewDataService : EntityViewDataServiceBase<ExtensionSchemaAttributeViewData, object>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, ExtensionSchemaAttributeViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
