/*
 * Fills an ImportLogDialogData with its LogEntriesList, a collection of ImportLogEntryViewData
 * that the view data service factory builds from a list of IElement. The source entity is typed as
 * object and is not read here, so the dialog content does not depend on which entity it is opened
 * for.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ImportLogDialogDataService : EntityViewDataServiceBase<ImportLogDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ImportLogDialogData resultViewData,
                                               object parentEntity, object sourceEntity,
                                               Type entityType, int depth,                     
                                               IEnumerable<Filter> filter)
        {
            int depth2 = Math.Max(0, depth - 1);

            IEnumerable<IElement> elementList = new List<IElement>();
            resultViewData.LogEntriesList = ViewDataServiceFactory.QueryViewDataCollection<ImportLogEntryViewData>(session, elementList, depth, filter);
        }
    }
}
