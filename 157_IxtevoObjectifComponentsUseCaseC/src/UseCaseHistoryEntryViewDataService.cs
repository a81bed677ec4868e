/*
 * Builds history entry view data for a use case revision by handing the revision to
 * ViewDataServiceFactory, which produces the element history entry view data. Only the read path
 * from a revision is overridden, and the whole entry is held in ElementHistoryEntryView.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
 
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    ///   Service class for view-data management. This class delegates CRUD-operations to generic <see cref="EntityViewDataServiceBase{D, E}"/>
    ///   or to <see cref="RevisionViewDataServiceBase{D, R}"/>.
    /// </summary>
    public class UseCaseHistoryEntryViewDataService : RevisionViewDataServiceBase<UseCaseHistoryEntryViewData, IUseCaseRevision>
    {
      /// <summary>
      /// Leaves resultViewData untouched when sourceEntity is null; otherwise it sets only
      /// ElementHistoryEntryView.
      /// </summary>
      protected override void CopyFromEntityRevision(RiaSession session,
                                             UseCaseHistoryEntryViewData resultViewData,
                                             object parentEntity,
                                             IUseCaseRevision sourceEntity,
                                             int depth,
                                             IEnumerable<Filter> filter)
      {
        var childDepth = Math.Max(0, (depth - 1));
        if (sourceEntity != null)
        {
          GrandChildCounts grandChildCounts = null;
          if (depth == 1)
          {
            var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
            grandChildCounts = this.GetGrandChildCounts(session, sourceEntityId);
          }


  if (sourceEntity != null)
  {
  // The element history entry is queried with the same revision and the unchanged depth, not
  // childDepth, so it is built at the same level as this entry.
  resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
  }
    }
  }

  }
}
