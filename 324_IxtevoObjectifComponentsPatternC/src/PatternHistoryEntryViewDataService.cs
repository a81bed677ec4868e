/*
 * Maps one PatternRevision into a PatternHistoryEntryViewData. It does this by delegating to
 * ViewDataServiceFactory, which builds an ElementHistoryEntryViewData from the same revision. A
 * null revision leaves the view data untouched; grandchild counts load only at depth 1.
 */
using System;
using System.Collections;
using System.Linq;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
  public class PatternHistoryEntryViewDataService : RevisionViewDataServiceBase<PatternHistoryEntryViewData, PatternRevision>
  {
    protected override void CopyFromEntityRevision(RiaSession session, PatternHistoryEntryViewData resultViewData, object parentEntity, PatternRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
    {
      int newDepth = Math.Max(0, depth - 1);
      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId sourceId = EntityService.GetEntityId(session, sourceEntity);
          GetGrandChildCounts(session, sourceId);
        }

        // The same revision object is handed on with the unchanged depth and filters, so the
        // nested entry sees what this service was given.
        if (sourceEntity != null)
          resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
      }
    }
  }
}
