/*
 * Builds the DropOperations collection of a SelectDropOperationDialogData. It asks the view data
 * service factory to turn a list of objects into a collection of
 * SelectDropOperationDialogDropOperationViewData, passing the session, depth and filter on
 * unchanged. The source and parent entities are not read, so the dialog content does not vary with
 * the entity it is opened for.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;



using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectDropOperationDialogDataService : EntityViewDataServiceBase<SelectDropOperationDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectDropOperationDialogData resultViewData,
                                               object parentEntity, object sourceEntity,
                                               Type entityType, int depth,                     
                                               IEnumerable<Filter> filter)
        {
            int depth2 = Math.Max(0, depth - 1);

            IEnumerable<object> dropOperationLogEntryList = new List<object>();

            
            resultViewData.DropOperations = ViewDataServiceFactory.QueryViewDataCollection<SelectDropOperationDialogDropOperationViewData>(session, dropOperationLogEntryList, depth, filter);
        }
    }
}
