/*
 * Turns one file product revision into a history entry, the element type of the HistoryEntries
 * list built by FileProductHistoryDialogDataService. No fields are copied directly. The revision
 * itself is handed to ViewDataServiceFactory, which builds the nested ElementHistoryEntryViewData
 * with the given depth and filter. A null revision leaves the entry as it was created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class FileProductHistoryEntryViewDataService : RevisionViewDataServiceBase<FileProductHistoryEntryViewData, FileProductRevision>
    {
        #region Implementation Methods for RevisionViewDataServiceBase
    
        protected override void CopyFromEntityRevision(RiaSession session, FileProductHistoryEntryViewData resultViewData, Object parentEntity, FileProductRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            // View Depth
            int nextLevel = Math.Max(0, depth - 1);
    
            // View properties
            if (sourceEntity != null)
            {
    
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    EntityId childId = EntityService.GetEntityId(session, sourceEntity);
                    counts = this.GetGrandChildCounts(session, childId);
                }
    
                // One-to-one
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }
                #endregion
    }
}
