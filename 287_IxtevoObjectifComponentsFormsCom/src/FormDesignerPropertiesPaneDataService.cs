/*
 * Builds the form designer's properties-pane view data for both a live entity and a revision. Each
 * of the two copy methods does the same thing. It queries FormDesignerPropertiesPresenterViewData
 * through ViewDataServiceFactory for a primary and a secondary presenter slot, one level shallower
 * than the pane.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormDesignerPropertiesPaneDataService : EntityAndRevisionViewDataServiceBase<FormDesignerPropertiesPaneData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormDesignerPropertiesPaneData resultViewData,
                                               object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The nested depth is one less than the pane's depth and is clamped at zero. For
            // example, depth 3 gives 2, while depth 0 gives 0 rather than -1, so presenter queries
            // never receive a negative depth.
            int childDepth = Math.Max(0, depth - 1);

            object primaryPresenter = null;
            object secondaryPresenter = null;

            // Each slot is assigned only when a presenter object is present. Otherwise that
            // property of resultViewData keeps whatever value it already had.
            if (primaryPresenter != null)
            {
                resultViewData.PrimaryPresenter = ViewDataServiceFactory.QueryViewData<FormDesignerPropertiesPresenterViewData>(session, primaryPresenter, childDepth, filter);
            }
            if (secondaryPresenter != null)
            {
                resultViewData.SecondaryPresenter = ViewDataServiceFactory.QueryViewData<FormDesignerPropertiesPresenterViewData>(session, secondaryPresenter, childDepth, filter);
            }
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormDesignerPropertiesPaneData resultViewData,
                                                       object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            object primaryPresenter = null;
            object secondaryPresenter = null;

            if (primaryPresenter != null)
            {
                resultViewData.PrimaryPresenter = ViewDataServiceFactory.QueryViewData<FormDesignerPropertiesPresenterViewData>(session, primaryPresenter, childDepth, filter);
            }
            if (secondaryPresenter != null)
            {
                resultViewData.SecondaryPresenter = ViewDataServiceFactory.QueryViewData<FormDesignerPropertiesPresenterViewData>(session, secondaryPresenter, childDepth, filter);
            }
        }
    }
}
