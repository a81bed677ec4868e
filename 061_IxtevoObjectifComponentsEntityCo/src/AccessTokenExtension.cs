/*
 * Gives an access token a newly generated salt and a hash of the supplied token computed with that
 * salt, storing both on the entity; the plain token itself is not written to the entity.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils;
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class AccessTokenExtension
    {
        public static void UpdatePasswordHash(this AccessToken entity, string token)
        {
            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            // Because the salt is regenerated on every call, hashing the same token twice gives
            // different stored hashes, so the salt is stored next to the hash that depends on it.
            var salt = PasswordUtils.BuildPasswordSalt();
            entity.AccessTokenSalt = salt;
            entity.AccessTokenHash = PasswordUtils.GetPasswordHash(salt, token);
        }
    }
}
