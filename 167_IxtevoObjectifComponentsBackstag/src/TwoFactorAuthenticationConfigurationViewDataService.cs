/*
 * Maps a DatabaseUser's two-factor authentication state to and from
 * TwoFactorAuthenticationConfigurationViewData. Reading adds the global obligatory flag from
 * PasswordSettingsService to the user's own fields: whether two-factor is used and configured, the
 * secret, and the temporary secret with its expiry. Writing copies those five fields back and
 * saves, and never writes the global flag. CreateEntity uses the same IElement and wrapper logic
 * as the secret request service.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.Services;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    /// <summary>
    /// Class that takes care of creating TwoFactorAuthenticationConfigurationViewData instances based on DatabaseUser and creare DatabaseUser and
    /// update DatabaseUser based on TwoFactorAuthenticationConfigurationViewData instances.
    /// </summary>
    public class TwoFactorAuthenticationConfigurationViewDataService : EntityViewDataServiceBase<TwoFactorAuthenticationConfigurationViewData, DatabaseUser>
    {
        /// <summary>
        /// Actual Create ViewData From Entity
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, TwoFactorAuthenticationConfigurationViewData resultViewData, object parentEntity, DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // This is read before the null check, so view data built for a user that does not
            // exist yet still shows whether two-factor is required.
            var passwordSettings = PasswordSettingsService.GetGlobalPasswordSettings(session);
            // Missing global settings count as not obligatory: a null settings object gives null
            // through ?. and ?? turns that into false.
            resultViewData.IsTwoFactorAuthenticationObligatory = passwordSettings?.IsTwoFactorAuthenticationObligatory ?? false;

            if (sourceEntity != null)
            {
                resultViewData.UseTwoFactorAuthentication = sourceEntity.UseTwoFactorAuthentication;
                resultViewData.IsTwoFactorAuthenticationConfigured = sourceEntity.IsTwoFactorAuthenticationConfigured;
                // The stored secret and the temporary secret with its expiry are all copied, so
                // the view data holds every field that CopyToEntity writes back.
                resultViewData.TwoFactorAuthenticationSecret = sourceEntity.TwoFactorAuthenticationSecret;
                resultViewData.TemporaryTwoFactorAuthenticationSecret = sourceEntity.TemporaryTwoFactorAuthenticationSecret;
                resultViewData.TemporaryTwoFactorAuthenticationSecretExpirationDateTime = sourceEntity.TemporaryTwoFactorAuthenticationSecretExpirationDateTime;

                // An existing user with no Owner leaves OwnerEntityId unset, and the parent is not
                // consulted in that case.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // For a user that does not exist yet, the owner id comes from the parent that
                // CreateEntity will attach it to.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Actual Create Entity From ViewData
        /// </summary>
        protected override void CopyToEntity(RiaSession session, DatabaseUser targetEntity, TwoFactorAuthenticationConfigurationViewData sourceViewData)
        {
            // Every one of the five fields is overwritten from the view data, so a view data that
            // carries null secrets or expiry clears them on the entity.
            // IsTwoFactorAuthenticationObligatory is never written back.
            targetEntity.UseTwoFactorAuthentication = sourceViewData.UseTwoFactorAuthentication;
            targetEntity.IsTwoFactorAuthenticationConfigured = sourceViewData.IsTwoFactorAuthenticationConfigured;
            targetEntity.TwoFactorAuthenticationSecret = sourceViewData.TwoFactorAuthenticationSecret;
            targetEntity.TemporaryTwoFactorAuthenticationSecret = sourceViewData.TemporaryTwoFactorAuthenticationSecret;
            targetEntity.TemporaryTwoFactorAuthenticationSecretExpirationDateTime = sourceViewData.TemporaryTwoFactorAuthenticationSecretExpirationDateTime;

            // SaveOrUpdate covers both a newly created user and an existing one.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Create a new Entity
        /// </summary>
        /// <param name="session">Active Session</param>
        /// <param name="parentEntity">Parent Entity</param>
        /// <returns>New or Existing Entity</returns>
        protected override DatabaseUser CreateEntity(RiaSession session, object parentEntity)
        {
            DatabaseUser resultEntity = null;

            // Example: an IElement parent gets a new DatabaseUser through AddItemToOwnedElements.
            // A wrapper is unwrapped and retried. Other types return null.
            if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                resultEntity = new DatabaseUser();

                parent.AddItemToOwnedElements(resultEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                resultEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return resultEntity;
        }
    }
}
