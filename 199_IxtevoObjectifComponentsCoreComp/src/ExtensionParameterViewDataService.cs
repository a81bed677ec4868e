using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Text;


/*PROTECTED REGION ID(Components/CoreComponent/ViewDataServices/ExtensionParameterViewDataService/Usings) ENABLED START*/
using System.Security.Cryptography;
/*PROTECTED REGION END*/

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	/// <summary>
	/// Represents the base class of each ExtensionParameterViewDataService
	/// </summary>
	public class ExtensionParameterViewDataService : EntityViewDataServiceBase<ExtensionParameterViewData, ExtensionParameter>
	{
		/// <summary>
		/// The logger for this class.
		/// </summary>
		private static readonly ILog _logger = LogManager.GetLogger(typeof(ExtensionParameterViewDataService));

        /*PROTECTED REGION ID(Components/CoreComponent/ViewDataServices/ExtensionParameterViewDataService/AdditionalMembers) ENABLED START*/

        /// <summary>
        /// this is added to the parameter secret name for safety
        /// </summary>
        private const string EntropyValue = "ProductlineExtensionParameterSecret";

        /// <summary>
        /// Copys the data from the entity to the view data
        /// </summary>
        /// <param name="session">the session</param>
        /// <param name="resultViewData">the result view data</param>
        /// <param name="parentEntity">the parent entity</param>
        /// <param name="sourceEntity">the source entity</param>
        /// <param name="entityType">the entity type</param>
        /// <param name="depth">the depth</param>
        /// <param name="filter">the filter</param>
        protected override void CopyFromEntity(RiaSession session, ExtensionParameterViewData resultViewData, object parentEntity, ExtensionParameter sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // HasValueAsSecret is computed from the stored value before anything is decrypted, so
            // it reports whether a secret was ever stored, not whether decryption will succeed.
            if (sourceEntity != null)
            {
                // True only for Secret parameters whose stored string is non-empty; an empty or
                // null stored secret reports false.
                resultViewData.HasValueAsSecret = sourceEntity.Type == ExtensionParameterType.Secret && !String.IsNullOrEmpty(sourceEntity.ValueAsString);
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.IsBuiltIn = sourceEntity.IsBuiltIn;
                // For Secret parameters this copies the stored cipher text; AfterCopyFromEntity
                // replaces it with the plain text afterwards.
                resultViewData.ValueAsString = sourceEntity.ValueAsString;
                resultViewData.ValueAsBool = sourceEntity.ValueAsBool;
                resultViewData.ValueAsDouble = sourceEntity.ValueAsDouble;
                resultViewData.Type = sourceEntity.Type;
                resultViewData.SemanticName = sourceEntity.SemanticName;
                resultViewData.IsDynamic = sourceEntity.IsDynamic;
                resultViewData.IsRequired = sourceEntity.IsRequired;
                if (sourceEntity.Extension != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Extension);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity, the view data only learns its owner from the parent,
                // leaving all value fields at their defaults.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Decrypts a Secret value after the plain copy has run, so it works on the view data and
        /// relies on Name and Type already being filled in.
        /// </summary>
        protected override void AfterCopyFromEntity(RiaSession session, ExtensionParameterViewData resultViewData, object parentEntity, ExtensionParameter sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // Empty or null secrets are left untouched, which matches CopyToEntity never
            // encrypting an empty value.
            if (resultViewData.Type == ExtensionParameterType.Secret && !String.IsNullOrEmpty(resultViewData.ValueAsString))
            {
                try
                {
                    // The entropy depends on the parameter name, so a value stored under one name
                    // cannot be decrypted after the name changes.
                    resultViewData.ValueAsString = Decrypt(resultViewData.ValueAsString, this.GetParameterSecretEntropy(resultViewData));
                }
                catch (CryptographicException cryptographicException)
                {
                    // With LocalMachine scope, a value encrypted on one machine fails with
                    // CryptographicException on another, which is rethrown as a message-keyed
                    // InvalidOperationException naming the parameter.
                    _logger.Error("Secret value of extension parameter could not be retrieved. This might be caused by running the server application on a different machine than the one where the extension parameter was created.", cryptographicException);
                    throw new InvalidOperationException($"_MESSAGE_|ExtensionService_Exceptions_ParameterSecretCouldNotBeRetrieved|{resultViewData.Name}", cryptographicException);
                }
            }
        }

        /// <summary>
        /// Copys all data from the view data to the entity.
        /// </summary>
        /// <param name="session">the session</param>
        /// <param name="targetEntity">the target entity</param>
        /// <param name="sourceViewData">the source view data</param>
        protected override void CopyToEntity(RiaSession session, ExtensionParameter targetEntity, ExtensionParameterViewData sourceViewData)
        {
            // Encryption overwrites the view data's own ValueAsString, so the caller's object
            // holds cipher text after this call, and copying the same view data in twice would
            // encrypt it twice.
            if (sourceViewData.Type == ExtensionParameterType.Secret && !String.IsNullOrEmpty(sourceViewData.ValueAsString))
            {
                // The entropy uses the name from the view data, which is the name written to the
                // entity just below, so a later decrypt with the stored name matches.
                sourceViewData.ValueAsString = this.Encrypt(sourceViewData.ValueAsString, this.GetParameterSecretEntropy(sourceViewData));
            }
            if (sourceViewData.Type == ExtensionParameterType.Bool)
            {
                // A Boolean parameter never stores null; a missing value becomes false.
                sourceViewData.ValueAsBool = sourceViewData.ValueAsBool.GetValueOrDefault(false);
            }
            targetEntity.Name = sourceViewData.Name;
            targetEntity.IsBuiltIn = sourceViewData.IsBuiltIn;
            targetEntity.ValueAsString = sourceViewData.ValueAsString;
            targetEntity.ValueAsBool = sourceViewData.ValueAsBool;
            targetEntity.ValueAsDouble = sourceViewData.ValueAsDouble;
            targetEntity.Type = sourceViewData.Type;
            targetEntity.SemanticName = sourceViewData.SemanticName;
            targetEntity.IsDynamic = sourceViewData.IsDynamic;
            targetEntity.IsRequired = sourceViewData.IsRequired;
            // Each copied field is overwritten, including nulls, so a view data with unset fields
            // clears them on the entity.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Create an ExtensionParameter instance
        /// </summary>
        /// <param name="session">
        /// The current session
        /// </param>
        /// <param name="parentEntity">
        /// The parent entity of the new instance
        /// </param>
        /// <returns>
        /// The new ExtensionParameter instance
        /// </returns>
        protected override ExtensionParameter CreateEntity(RiaSession session, object parentEntity)
        {
            ExtensionParameter result = null;
            // Returns null when the parent is neither an Extension nor a wrapper; a null parent
            // throws on GetType.
            if (parentEntity is Extension)
            {
                var theExtension = (Extension)parentEntity;
                result = new ExtensionParameter();
                theExtension.AddItemToExtensionParameters(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the wrapper and retries with the inner instance, so a wrapped Extension
                // gets the same treatment.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /// <summary>
        /// Encrypt the password using the salt as entropy value and encode it base64
        /// salt is not stored anywhere, so decrypting requires the original salt 
        /// </summary>
        /// <param name="password">the password to encrypt</param>
        /// <param name="salt">the salt used as entropy value</param>
        /// <returns>the base64 encoded cipher</returns>
        private string Encrypt(string password, string salt)
        {
            var input = Encoding.Unicode.GetBytes(password);
            var entropy = Encoding.Unicode.GetBytes(salt);
            // The base64 string is what gets persisted; the entropy bytes are not stored, so
            // Decrypt must rebuild the same salt.
            return Convert.ToBase64String(ProtectedData.Protect(input, entropy, DataProtectionScope.LocalMachine));
        }

        /// <summary>
        /// Decrypt the cipher using the salt as entropyvalue and return the resulting string
        /// </summary>
        /// <param name="cipher">the cipher to decrypt</param>
        /// <param name="salt">the salt to use as entropy</param>
        /// <exception cref="System.Security.Cryptography.CryptographicException">if the cipher was encrypted by a different machine</exception>
        /// <returns>the decrypted cipher</returns>
        private string Decrypt(string cipher, string salt)
        {
            // Throws FormatException, not CryptographicException, if the stored value is not valid
            // base64, so that case bypasses the catch in AfterCopyFromEntity.
            var cipherBytes = Convert.FromBase64String(cipher);
            var entropy = Encoding.Unicode.GetBytes(salt);
            var decrypted = ProtectedData.Unprotect(cipherBytes, entropy, DataProtectionScope.LocalMachine);
            return Encoding.Unicode.GetString(decrypted);
        }

        /// <summary>
        /// Get the entropy value to use when saving the password of this parameter
        /// </summary>
        /// <param name="extensionParameter">the extension parameter</param>
        /// <returns>the entropy</returns>
        private string GetParameterSecretEntropy(ExtensionParameterViewData extensionParameter)
        {
            // For example, a parameter named "Token" gets the entropy EntropyValue followed by
            // "Token".
            return EntropyValue + extensionParameter.Name;
        }

        /*PROTECTED REGION END*/
    }
}
