/*
 * Builds the two-factor authentication view data from a DatabaseUser. It copies whether two-factor
 * authentication is used and configured, the temporary secret and its expiration time, and the
 * owner's entity id. With no user given, the owner id comes from the parent entity instead.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class TwoFactorAuthenticationViewDataService : EntityViewDataServiceBase<TwoFactorAuthenticationViewData, DatabaseUser>
  {
    protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, TwoFactorAuthenticationViewData resultViewData, object parentEntity, DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.UseTwoFactorAuthentication = sourceEntity.UseTwoFactorAuthentication;
        resultViewData.IsTwoFactorAuthenticationConfigured = sourceEntity.IsTwoFactorAuthenticationConfigured;
        resultViewData.TemporaryTwoFactorAuthenticationSecret = sourceEntity.TemporaryTwoFactorAuthenticationSecret;
        resultViewData.TemporaryTwoFactorAuthenticationSecretExpirationDateTime = sourceEntity.TemporaryTwoFactorAuthenticationSecretExpirationDateTime;
        // OwnerEntityId is set only when the user has an owner. Otherwise it keeps whatever value
        // the view data already holds.
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        // If the parent is null too, nothing at all is set.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
  }
}
