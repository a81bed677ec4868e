/*
 * Fills the toolbox group view data the same way for both the entity path and the entity revision
 * path. Neither method reads the source entity. Each sets Items by asking the view data service
 * factory for a collection of toolbox item view data. The toolbox item service shown alongside
 * copies nothing onto each item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewData service for <see cref="FormDesignerToolboxGroupViewData"/>
    /// </summary>
    public class FormDesignerToolboxGroupViewDataService : EntityAndRevisionViewDataServiceBase<FormDesignerToolboxGroupViewData, object, object>
    {
        /// <summary>
        /// Copied from entity
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, FormDesignerToolboxGroupViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int maximumResultDepth0 = Math.Max(0, depth - 1);
            IEnumerable<object> itemsToQueryFrom0 = new List<object>();
            // The query source is a freshly created empty list, so what Items holds depends on how
            // the factory treats an empty source; depth and filter are passed through unchanged.
            resultViewData.Items = ViewDataServiceFactory.QueryViewDataCollection<FormDesignerToolboxItemViewData>(session, itemsToQueryFrom0, depth, filter);
        }

        /// <summary>
        /// Copied from entity revision
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormDesignerToolboxGroupViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int maximumResultDepth0 = Math.Max(0, depth - 1);
            IEnumerable<object> itemsToQueryFrom0 = new List<object>();
            resultViewData.Items = ViewDataServiceFactory.QueryViewDataCollection<FormDesignerToolboxItemViewData>(session, itemsToQueryFrom0, depth, filter);
        }
    }
}
