/*
 * Builds a single class history row from one class revision by delegating to the shared element
 * history entry view data.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    
    
    public class ClassHistoryEntryDataService : RevisionViewDataServiceBase<ClassHistoryEntryData, IClassRevision> {
        
        protected override void CopyFromEntityRevision(RiaSession session, ClassHistoryEntryData resultViewData, object parentEntity, IClassRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            int childDepth = Math.Max(0, (depth - 1));
            if ((sourceEntity != null)) {
                // Only at depth one, grandchild counts are requested for the revision's entity id.
                if ((depth == 1)) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }
                // The revision object itself is handed to the factory, whereas the diagram history
                // entry passes its Instance. A null revision leaves the property unset.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }
    }
}
