/*
 * Builds the view data that holds a collection of available elements, delegating the items to the
 * view data factory.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class AvailableElementsViewDataService : EntityViewDataServiceBase<AvailableElementsViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            AvailableElementsViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // The factory receives a new empty list, so AvailableElements is built from no
            // elements whatever sourceEntity holds. depth and filter are passed on unchanged.
            IEnumerable<object> elements = new List<object>();
            resultViewData.AvailableElements = ViewDataServiceFactory.QueryViewDataCollection<AvailableElementViewData>(
                session,
                elements,
                depth,
                filter);
        }
    }
}
