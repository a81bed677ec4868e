/*
 * Builds the exchange part of the ReqIF export dialog. It first checks ReqIF export rights for the
 * source object through the rights helper. It then fills the mapping and exchange-info collections
 * from sequences at the full depth. The file-export sub-view is queried one level shallower, and
 * only when a file object is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    
    public class ReqIfExportDialogExchangeViewDataService : EntityViewDataServiceBase<ReqIfExportDialogExchangeViewData,object>
    {
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_EXPORT =
            ExportImportRights.ReqIfExport;
        protected override void CopyFromEntity(RiaSession session, ReqIfExportDialogExchangeViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

            // Remove one level from the depth to prevent endless querying.
            int newDepth = Math.Max(0, depth - 1);

            // The sequences start out empty rather than null, so the collection queries below
            // always receive a sequence to enumerate.
            IEnumerable<ReqIfMapping> reqIfMappings = new List<ReqIfMapping>();
            object reqIfFile = null;
            IEnumerable<ReqIfExchange> reqIfExchanges = new List<ReqIfExchange>();
            // The rights check runs before any property of the result is set.
            ExportImportRightsHelper.VerifyExportImportRights(session, sourceEntity, ExportImportRights.ReqIfExport);

            // The collections are queried with the unreduced depth, unlike the single file-export
            // view below, which uses newDepth.
            resultViewData.ReqIfMappings = ViewDataServiceFactory.QueryViewDataCollection<ReqIfMappingViewData>(session, reqIfMappings, depth, filter);
            
            if (reqIfFile != null)
            {
                resultViewData.ReqIfFileExportDataView =
                    ViewDataServiceFactory.QueryViewData<ReqIfFileExportDataViewData>(session, reqIfFile,
                                                                                      newDepth, filter);
            }
            
            resultViewData.ReqIfExchangeViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfExchangeInfoViewData>(session, reqIfExchanges,depth, filter);
        }
    }
}
