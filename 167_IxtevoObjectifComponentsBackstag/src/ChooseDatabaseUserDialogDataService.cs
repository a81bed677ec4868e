/*
 * Fills the choose-database-user dialog data with a collection of AvailableDatabaseUserViewData
 * rows. ViewDataServiceFactory builds them from a DatabaseUser sequence, using the request's depth
 * and filter. The source entity and the parent are not read.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  /// <summary>
  /// The EntityViewDataService service class of the ChooseDatabaseUserDialogData ViewData class 
  /// </summary>
  public class ChooseDatabaseUserDialogDataService : EntityViewDataServiceBase<ChooseDatabaseUserDialogData, object>
  {
    /// <inheritdoc/>
    protected override void CopyFromEntity(RiaSession session, ChooseDatabaseUserDialogData resultViewData, Object parentEntity, object sourceEntity, System.Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
    {
      // Depth minus one, never below zero: depth 3 gives 2, and depth 0 gives 0.
      Int32 processingDepth = Math.Max(0, depth - 1);
      
      IEnumerable<DatabaseUser> AvailableDatabaseUsers = new List<DatabaseUser>();
      resultViewData.AvailableDatabaseUsers = ViewDataServiceFactory.QueryViewDataCollection<AvailableDatabaseUserViewData>(session, AvailableDatabaseUsers, depth, filter);
    }
  }
}
