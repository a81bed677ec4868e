/*
 * Builds ExtensionSchemaEntityViewData by assigning its Attributes and Relations as lazy view-data
 * collections from ViewDataServiceFactory. This override takes an extra ChildCounts argument;
 * neither it nor the source and parent entities are read in the body, so only depth decides how
 * the collections are built.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionSchemaEntityViewDataService : EntityViewDataServiceBase<ExtensionSchemaEntityViewData, object>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, ExtensionSchemaEntityViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter,ChildCounts childCounts)
        {
            var cousinsDepth = System.Math.Max(0, depth - 1);

            IEnumerable<object> attributesList = new List<object>();
            IEnumerable<object> relationsList = new List<object>();
            
            
            //Cousins
            long ? count;
            // At depth zero both lazy collections are created from a null count and the lists
            // alone, with no depth or filter passed.
            if (depth == 0)
            {
                count = null;
                resultViewData.Attributes = ViewDataServiceFactory.QueryLazyViewDataCollection<ExtensionSchemaAttributeViewData>(session, count, attributesList);
                resultViewData.Relations = ViewDataServiceFactory.QueryLazyViewDataCollection<ExtensionSchemaRelationViewData>(session, null, relationsList);
                
            }
            else
            {
                
                // Any nonzero depth, negative included, hands the unchanged depth and the filter
                // to the factory.
                resultViewData.Attributes = ViewDataServiceFactory.QueryLazyViewDataCollection<ExtensionSchemaAttributeViewData>(session, attributesList, depth, filter);
                resultViewData.Relations = ViewDataServiceFactory.QueryLazyViewDataCollection<ExtensionSchemaRelationViewData>(session, relationsList, depth, filter);
            }
        }
    }
}
