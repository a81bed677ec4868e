/*
 * Fills a BackstageContentSettingsViewData with the backstage content kind and the content
 * dashboard id and name. It chooses between per-user and general settings by the runtime type of
 * the source object. When the source is a DatabaseUser, the user-specific lookup also supplies the
 * three open-context values used after login. For any other source, including null, only the
 * general settings are read and the open-context properties are left as they were.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
  /// <summary>
  /// Provides access to ViewData classes.
  /// </summary>
  public class BackstageContentSettingsViewDataService : EntityViewDataServiceBase<BackstageContentSettingsViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, BackstageContentSettingsViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // These three are declared without values; both branches below assign them through out
      // parameters, so the shared assignments at the end can read them.
      BackstageContentKind backstageContentKind;
      EntityId contentDashBoardId;
      String contentDashBoardName;

      DatabaseUser databaseUser = sourceEntity as DatabaseUser;
      if (databaseUser != null)
      {
        OpenContextKind openContextKind;
        EntityId openContextIdAfterLogin;
        string openContextIdAfterLoginName;

        BackstageSettingsService.GetBackstageContentUserSettings(session, databaseUser, out backstageContentKind, out contentDashBoardId, out contentDashBoardName, out openContextKind, out openContextIdAfterLogin, out openContextIdAfterLoginName);

        resultViewData.OpenContextKind = openContextKind;
        resultViewData.OpenContextIdAfterLogin = openContextIdAfterLogin;
        resultViewData.OpenContextIdAfterLoginName = openContextIdAfterLoginName;
      }
      else
      {
        BackstageSettingsService.GetBackstageContentGeneralSettings(session, out backstageContentKind, out contentDashBoardId, out contentDashBoardName);
      }

      // These are set after the branch so both paths write the same three common properties from
      // whichever lookup ran.
      resultViewData.BackstageContentKind = backstageContentKind;
      resultViewData.ContentDashBoardId = contentDashBoardId;
      resultViewData.ContentDashBoardName = contentDashBoardName;
    }
  }
}
