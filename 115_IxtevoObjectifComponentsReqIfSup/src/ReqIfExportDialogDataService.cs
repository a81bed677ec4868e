/*
 * Builds the ReqIF export dialog's view data from three sub-views, each queried through the view
 * data service factory. The exchange and mapping views take a relation group as their source and
 * the element-selection view takes a project. Each sub-view is queried only when its source object
 * is non-null, and each is queried one level shallower than the dialog itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{

    public class ReqIfExportDialogDataService : EntityViewDataServiceBase<ReqIfExportDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ReqIfExportDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            
            // Remove one level from the depth to prevent endless querying.
            int newDepth = Math.Max(0, depth - 1);
            // The project is the source for the element-selection view, whose service works on
            // Project entities.
            Project project = null;
            
            object currentSelectedRelationGroup = null;
            
            if (currentSelectedRelationGroup != null)
            {
                // All three queries use the reduced depth; for example depth 3 gives 2 for each
                // sub-view, and depth 0 stays 0 because of the Math.Max clamp.
                resultViewData.ExchangeView = ViewDataServiceFactory.QueryViewData<ReqIfExportDialogExchangeViewData>(session, currentSelectedRelationGroup, newDepth, filter);
            }
            if (project != null)
            {
                resultViewData.SelectElementsView = ViewDataServiceFactory.QueryViewData<ReqIfExportDialogSelectElementsViewData>(session, project, newDepth, filter);
            }
            if (currentSelectedRelationGroup != null)
            {
                // The mapping view shares its source object with the exchange view above, so the
                // two are either both queried or both skipped.
                resultViewData.MappingView = ViewDataServiceFactory.QueryViewData<ReqIfExportDialogMappingViewData>(session,currentSelectedRelationGroup, newDepth, filter);
            }


        }
    }
}
