/*
 * Fills ExtensionSchemaRelationViewData, whose only assignable member here is AssociatedEntity,
 * built as nested ExtensionSchemaEntityViewData when the local associated entity is non-null.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionSchemaRelationViewDataService : EntityViewDataServiceBase<ExtensionSchemaRelationViewData, object>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, ExtensionSchemaRelationViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // One level shallower than the request, clamped at zero: depth 3 gives 2, while depth
            // 0 gives 0 rather than -1.
            var cousinsDepth = System.Math.Max(0, depth - 1);

            object associatedEntityLocal = null;
            
            if(associatedEntityLocal != null) 
                resultViewData.AssociatedEntity = ViewDataServiceFactory.QueryViewData<ExtensionSchemaEntityViewData>(session, associatedEntityLocal, cousinsDepth, filter);
        }
    }
}
