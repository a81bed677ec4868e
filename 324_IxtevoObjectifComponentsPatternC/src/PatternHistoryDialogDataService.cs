/*
 * Builds the pattern history dialog data: the name, the owner and a list of revision entries, for
 * either a Pattern or a PatternRevision. Both copy methods fetch revisions inside a fixed, wide
 * revision-time window and pass them to ViewDataServiceFactory as PatternHistoryEntryViewData.
 * Only the entity path sets an owner id, taken from the pattern's owner or, with no source, from
 * the parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
  public class PatternHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<PatternHistoryDialogData, Pattern, PatternRevision>
  {
    protected override void CopyFromEntity(RiaSession session, PatternHistoryDialogData resultViewData, object parentEntity, Pattern sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int newDepth = Math.Max(0, depth - 1);
      IEnumerable<PatternRevision> history = new List<PatternRevision>();

      // Without a source, history stays an empty list, so HistoryEntries is still set, just empty.
      if (sourceEntity != null)
      {
        history = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 01, 01), new DateTime(2100, 01, 01));
      }

      if (sourceEntity != null)
      {
        // Grandchild counts load only at depth exactly 1.
        if (depth == 1)
        {
          EntityId sourceId = EntityService.GetEntityId(session, sourceEntity);
          GetGrandChildCounts(session, sourceId);
        }

        resultViewData.Name = sourceEntity.Name;

        if (sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        // This fallback applies only when there is no pattern, using the parent's id as the owner.
        if (parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
      // The revisions pass through with the unchanged depth and filters; each becomes one history
      // entry.
      resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PatternHistoryEntryViewData>(session, history, depth, filter);
    }

    /// <summary>
    /// Revision counterpart of CopyFromEntity. It asks the revision itself for revisions in the
    /// same window and copies its name, but sets no owner id.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, PatternHistoryDialogData resultViewData, object parentEntity, PatternRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
      int newDepth = Math.Max(0, depth - 1);
      IEnumerable<PatternRevision> history = new List<PatternRevision>();
      if (sourceEntity != null)
      {
        history = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 01, 01), new DateTime(2100, 01, 01));
      }

      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId sourceId = EntityService.GetEntityId(session, sourceEntity);
          GetGrandChildCounts(session, sourceId);
        }

        resultViewData.Name = sourceEntity.Name;

      }
      // A null revision leaves the name untouched and gives an empty entry list.
      resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PatternHistoryEntryViewData>(session, history, depth, filter);
    }
  }
}
