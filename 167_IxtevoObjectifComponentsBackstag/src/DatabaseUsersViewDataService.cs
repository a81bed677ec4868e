/*
 * Fills the database users overview with the server's count of local named-user licenses. It also
 * adds a collection of DatabaseUserViewData rows, which ViewDataServiceFactory builds from a
 * DatabaseUser sequence with the depth and filter passed on unchanged. The source entity and the
 * parent are not read.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  /// <summary>
  /// The EntityViewDataService service class of the DatabaseUsersViewData ViewData class 
  /// </summary>
  public class DatabaseUsersViewDataService : EntityViewDataServiceBase<DatabaseUsersViewData, object>
  {
    /// <inheritdoc/>
    protected override void CopyFromEntity(RiaSession session, DatabaseUsersViewData resultViewData, Object parentEntity, object sourceEntity, System.Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
    {
      // Depth minus one, floored at zero: depth 2 gives 1.
      Int32 processingDepth = Math.Max(0, depth - 1);
      
      IEnumerable<DatabaseUser> DatabaseUsers = new List<DatabaseUser>();
      resultViewData.CountOfLocalNamedUserLicensesOnServer = RiaService.CountOfLocalNamedUserLicenses;
      resultViewData.DatabaseUsers = ViewDataServiceFactory.QueryViewDataCollection<DatabaseUserViewData>(session, DatabaseUsers, depth, filter);
    }
  }
}
