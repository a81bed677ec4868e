/*
 * Builds one row of a class diagram's history from a single diagram revision by delegating to the
 * shared element history entry view data.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    
    
    public class ClassDiagramHistoryEntryDataService : RevisionViewDataServiceBase<ClassDiagramHistoryEntryData, ClassDiagramRevision> {
        
        protected override void CopyFromEntityRevision(RiaSession session, ClassDiagramHistoryEntryData resultViewData, object parentEntity, ClassDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            int childDepth = Math.Max(0, (depth - 1));
            if ((sourceEntity != null)) {
                // Only at depth one, grandchild counts are requested for the revision's entity id.
                if ((depth == 1)) {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }
                // The revision's Instance, not the revision itself, is handed to the factory. A
                // null revision leaves this property unset.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }
}
