/*
 * Maps one SourceFileRevision to a SourceFileHistoryEntryViewData by querying
 * ElementHistoryEntryViewData for the same revision, depth and filter. When the revision is null
 * the view data is left untouched.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class SourceFileHistoryEntryViewDataService : RevisionViewDataServiceBase<SourceFileHistoryEntryViewData, SourceFileRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session,
            SourceFileHistoryEntryViewData resultViewData, object parentEntity, SourceFileRevision sourceEntity,
            int depth, IEnumerable<Filter> filter)
        {
            var childDepth = System.Math.Max(0, depth - 1);
            
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }
                // The revision itself is passed as the source object, so the element history view
                // is built from revision data rather than the current file.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }
    }
}
