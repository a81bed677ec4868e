/*
 * Fills a form-designer property item's view data with localization and condition collections
 * obtained from the view-data factory. The entity types are plain objects, and nothing is read
 * from the parent or source entity.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormDesignerPropertiesItemViewDataService : EntityAndRevisionViewDataServiceBase<FormDesignerPropertiesItemViewData, Object, Object>
    {
        /// <summary>
        /// Both collections are queried from newly created empty lists, so the source entity plays
        /// no part. The depth and filter are passed on as received.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, FormDesignerPropertiesItemViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            IEnumerable<object> localizations = new List<object>();
            IEnumerable<object> conditions = new List<object>();

            resultViewData.Localizations = ViewDataServiceFactory.QueryViewDataCollection<LocalizationViewData>(session, localizations, depth, filter);
            resultViewData.Conditions = ViewDataServiceFactory.QueryViewDataCollection<ConditionViewData>(session, conditions, depth, filter);
        }

        /// <summary>
        /// The revision path matches CopyFromEntity, with the same empty sources and the same
        /// unchanged depth and filter.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormDesignerPropertiesItemViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            IEnumerable<object> localizations = new List<object>();
            IEnumerable<object> conditions = new List<object>();

            resultViewData.Localizations = ViewDataServiceFactory.QueryViewDataCollection<LocalizationViewData>(session, localizations, depth, filter);
            resultViewData.Conditions = ViewDataServiceFactory.QueryViewDataCollection<ConditionViewData>(session, conditions, depth, filter);
        }
    }
}
