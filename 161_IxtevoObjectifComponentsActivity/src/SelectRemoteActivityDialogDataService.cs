/*
 * Assembles the dialog for choosing a remote activity: dialog settings for the current database
 * user, plus nested views for remote project and remote activity selection. Nested views are
 * queried at childDepth, one level below the dialog, and each only when its source object is
 * non-null.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class SelectRemoteActivityDialogDataService
    : EntityViewDataServiceBase<SelectRemoteActivityDialogData, Object>
  {
    protected override void CopyFromEntity( RiaSession session, SelectRemoteActivityDialogData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max(0, depth - 1);

      // Query remote project
      Object remotePlanning = null;

      // Query remote activity
      Object remoteActivity = null;

      // Query dialog settings
      Object dialogSettings = null;

      DatabaseUser databaseUser = session.GetDatabaseUser();

      // Settings are looked up for the session's database user and keyed by the runtime type of
      // this view data. They are replaced below when a dialogSettings source object is present, so
      // the later assignment wins.
      resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

      if( remotePlanning != null)
      {
        resultViewData.SelectRemoteProjectView = ViewDataServiceFactory.QueryViewData<SelectRemoteProjectViewData>(session, remotePlanning, childDepth, filter);
      }

      if( remoteActivity != null )
      {
        resultViewData.SelectRemoteActivityView = ViewDataServiceFactory.QueryViewData<SelectRemoteActivityViewData>(session, remoteActivity, childDepth, filter);
      }

      if (dialogSettings != null)
        resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettings, childDepth, filter);
    }
  }
}
