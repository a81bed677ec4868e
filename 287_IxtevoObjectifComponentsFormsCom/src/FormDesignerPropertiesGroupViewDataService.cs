/*
 * Fills a form-designer property group's view data by asking the view-data factory for its item
 * and sub-group collections. The entity types are plain objects, and nothing is read from the
 * parent or source entity.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormDesignerPropertiesGroupViewDataService : EntityAndRevisionViewDataServiceBase<FormDesignerPropertiesGroupViewData, Object, Object>
    {
        /// <summary>
        /// Both child collections are built from newly created empty lists, so neither parentEntity
        /// nor sourceEntity affects the result. The incoming depth and filter are passed to the
        /// factory unchanged.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, FormDesignerPropertiesGroupViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            IEnumerable<object> items = new List<object>();
            IEnumerable<object> subGroups = new List<object>();

            resultViewData.Items = ViewDataServiceFactory.QueryViewDataCollection<FormDesignerPropertiesItemViewData>(session, items, depth, filter);
            resultViewData.SubGroups = ViewDataServiceFactory.QueryViewDataCollection<FormDesignerPropertiesSubGroupViewData>(session, subGroups, depth, filter);
        }

        /// <summary>
        /// The revision path does the same as CopyFromEntity, using empty sources and passing depth
        /// and filter through unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormDesignerPropertiesGroupViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            IEnumerable<object> items = new List<object>();
            IEnumerable<object> subGroups = new List<object>();

            resultViewData.Items = ViewDataServiceFactory.QueryViewDataCollection<FormDesignerPropertiesItemViewData>(session, items, depth, filter);
            resultViewData.SubGroups = ViewDataServiceFactory.QueryViewDataCollection<FormDesignerPropertiesSubGroupViewData>(session, subGroups, depth, filter);
        }
    }
}
