/*
 * Builds the read-only list row for a database user. The row holds account flags and e-mail,
 * whether this is the session's own user, the organization path of its first organization user,
 * and the owner id. When no user is given, the owner id is taken from the parent. No write-back or
 * creation is overridden here.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  /// <summary>
  /// The EntityViewDataService service class of the DatabaseUserViewData ViewData class 
  /// </summary>
  public class DatabaseUserViewDataService : EntityViewDataServiceBase<DatabaseUserViewData, DatabaseUser>
  {
    /// <inheritdoc/>
    protected override void CopyFromEntity(RiaSession session, DatabaseUserViewData resultViewData, Object parentEntity, DatabaseUser sourceEntity, System.Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.IsCurrentUser = (sourceEntity == SessionExtension.GetDatabaseUser(session));
        // Only the first organization user is used. With none, OrganizationUserPath stays unset,
        // and the one found must have a parent organization.
        User organizationUser = sourceEntity.OrganizationUsers.FirstOrDefault();
        if (organizationUser != null)
        {
          // The hierarchy string is joined with a single backslash as the separator.
          resultViewData.OrganizationUserPath = organizationUser.ParentOrganization.GetOrganizationHierarchy("\\", false);
        }
      }
      
      if (sourceEntity != null)
      {
        resultViewData.Login = sourceEntity.Login;
        resultViewData.FullName = sourceEntity.FullName;
        resultViewData.IsDisabled = sourceEntity.IsDisabled;
        resultViewData.IsAdministrator = sourceEntity.IsAdministrator;
        resultViewData.CanLogin = sourceEntity.CanLogin;
        resultViewData.IsNamedUserLicenseAssigned = sourceEntity.IsNamedUserLicenseAssigned;
        resultViewData.EMail = sourceEntity.EMail;
 
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else
      {
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
      }
    }
  }
}
