/*
 * Fills SelectDatabaseUserDialogData with a DatabaseUsers collection of SelectDatabaseUserViewData
 * produced by the view-data factory. The source entity is not read. The factory always receives a
 * new empty list of database users, together with the caller's depth and filter.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  /// <summary>
  /// Provides functionality for SelectDatabaseUserDialogData.
  /// </summary>
  public class SelectDatabaseUserDialogDataService : EntityViewDataServiceBase<SelectDatabaseUserDialogData, object>
  {
    protected override void CopyFromEntity(RiaSession session, SelectDatabaseUserDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);
      IEnumerable<DatabaseUser> databaseUserEntities = new List<DatabaseUser>();

      resultViewData.DatabaseUsers = ViewDataServiceFactory.QueryViewDataCollection<SelectDatabaseUserViewData>(session, databaseUserEntities, depth, filter);

    }
  }
}
