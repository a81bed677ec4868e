using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
    /// <summary>
    /// Edits endpoint login settings; the client secret is stored encrypted and shown decrypted.
    /// </summary>
    public class RemoteServiceEndpointAuthenticationDialogDataService : EntityViewDataServiceBase<RemoteServiceEndpointAuthenticationDialogData, RemoteServiceEndpointAuthentication>
    {
        /// <summary>
        /// Entropy value to ensure proper decription/encryption
        /// </summary>
        private const string ENTROPY_VALUE = "RemoteServiceEndpointData";

        /// <summary>
        /// Copy entity data to view data.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="resultViewData">The view data instance to copy to.</param>
        /// <param name="parentEntity">The parent entity of the source entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">The type of the entity instance.</param>
        /// <param name="depth">The fill depth.</param>
        /// <param name="filter">The filter that selects child entities to copy.</param>
        protected override void CopyFromEntity(RiaSession session, RemoteServiceEndpointAuthenticationDialogData resultViewData, object parentEntity, RemoteServiceEndpointAuthentication sourceEntity, Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter)
        {
            // Decrypting first means a stored value that cannot be unprotected does not stop the
            // other fields from loading.
            if (sourceEntity != null)
            {
                try
                {
                    // Unprotect uses LocalMachine scope, so only a value encrypted on the same
                    // machine with the same entropy decrypts.
                    resultViewData.ClientSecret = DecryptData(sourceEntity.ClientSecret);
                }
                catch (Exception)
                {
                    // Catches when no valid default value is stored in database
                    sourceEntity.ClientSecret = string.Empty;
                }
            }
            // The remaining fields are plain copies and do not depend on decryption succeeding.
            if (sourceEntity != null)
            {
                resultViewData.ServiceEndpointUrl = sourceEntity.ServiceEndpointUrl;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.ServiceUrl = sourceEntity.ServiceUrl;
                resultViewData.ClientId = sourceEntity.ClientId;
                if (sourceEntity.Project != null)
                {
                    // The owner is the project that holds this authentication.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                // For a new record the owner id comes from the parent project.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copy view data to entity.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="targetEntity">The entity instance to copy to.</param>
        /// <param name="sourceViewData">The view data instance to copy from.</param>
        protected override void CopyToEntity(RiaSession session, RemoteServiceEndpointAuthentication targetEntity, RemoteServiceEndpointAuthenticationDialogData sourceViewData)
        {
            // An empty secret from the screen is stored as an empty string, not encrypted.
            targetEntity.ClientSecret = EncryptData(sourceViewData.ClientSecret);
            // Tokens are not edited here; null ones become empty strings before saving, and
            // existing tokens are kept.
            if(String.IsNullOrEmpty(targetEntity.AccessToken))
            {
                targetEntity.AccessToken = "";
            }
            if(String.IsNullOrEmpty(targetEntity.RefreshToken))
            {
                targetEntity.RefreshToken = "";
            }
            // Copying happens before SaveOrUpdate so the saved entity holds the screen values.
            targetEntity.ServiceEndpointUrl = sourceViewData.ServiceEndpointUrl;
            targetEntity.Name = sourceViewData.Name;
            targetEntity.ServiceUrl = sourceViewData.ServiceUrl;
            targetEntity.ClientId = sourceViewData.ClientId;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Create new entity from parent entity.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="parentEntity">The parent entity to create the new entity from.</param>
        /// <returns>The new entity instance.</returns>
        protected override RemoteServiceEndpointAuthentication CreateEntity(RiaSession session, object parentEntity)
        {
            RemoteServiceEndpointAuthentication result = null;
            // The new record is added through the project's authentication list, so the project
            // owns it.
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                result = new RemoteServiceEndpointAuthentication();
                project.AddItemToRemoteServiceAuthentications(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapped parents are unwrapped; any other parent gives null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null for parents other than a project or a wrapper.
            return result;
        }

        /// <summary>
        /// Encrypts a string using the standard ProtectedData class 
        /// </summary>
        public static string EncryptData(string stringToEncrypt)
        {
            // Null or empty input gives an empty string, so an empty secret never becomes
            // ciphertext.
            if (String.IsNullOrEmpty(stringToEncrypt))
                return string.Empty;

            // Encrypt data
            return Convert.ToBase64String(ProtectedData.Protect(
                Encoding.Unicode.GetBytes(stringToEncrypt),
                Encoding.Unicode.GetBytes(ENTROPY_VALUE),
                DataProtectionScope.LocalMachine));
        }

        /// <summary>
        /// Decrypts a string using the standard ProtectedData class 
        /// </summary>
        public static string DecryptData(string stringToDecrypt)
        {
            // Empty input gives an empty string, matching what EncryptData stores for an empty
            // secret.
            if (String.IsNullOrEmpty(stringToDecrypt))
            {
                return string.Empty;
            }

            // Decrypt data
            byte[] data = ProtectedData.Unprotect(
                Convert.FromBase64String(stringToDecrypt),
                Encoding.Unicode.GetBytes(ENTROPY_VALUE),
                DataProtectionScope.LocalMachine);
            // Unicode (UTF-16) decoding must match the encoding used in EncryptData or the text
            // comes back garbled.
            return Encoding.Unicode.GetString(data);
        }
    }
}
