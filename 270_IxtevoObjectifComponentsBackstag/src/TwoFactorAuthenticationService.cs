/*
 * Runs the two-factor authentication operations for a DatabaseUser passed as the context entity:
 * ExecuteCommand dispatches by operation id to public handlers. These read and change the user's
 * secret, its configured flag, the UseTwoFactorAuthentication flag and a temporary secret with an
 * expiration time, saving every change through session.SaveOrUpdate. Codes are checked by
 * TwoFactorAuthenticationSecretUtils against the stored secret, a secret sent by the client, or
 * the temporary secret. A normal login runs QueryTwoFactorAuthenticationSecretForLogin, which
 * creates a secret if none exists, then AuthenticateWithPin. The reset path runs
 * SendGeneratedTotpViaMail to mail a code, after which AuthenticateWithPin accepts that code and
 * installs a new, unconfigured secret.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Helper;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.DataObjects;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    public partial class TwoFactorAuthenticationService : IModelService
    {
        /// <summary>
        /// Tolerance used for codes from the user's permanent secret or a secret sent by the
        /// client; codes from the mailed temporary secret get the wider ResetClockDriftTolerance
        /// below.
        /// </summary>
        private static readonly TimeSpan DefaultClockDriftTolerance = TimeSpan.FromMinutes(5);
        private static readonly TimeSpan ResetClockDriftTolerance = TimeSpan.FromMinutes(30);

        /// <summary>
        /// Matching is exact and case-sensitive, and any other id throws.
        /// ResetUseTwoFactorAuthenticationForUser and DisableTwoFactorAuthentication end in the
        /// same state: the flag is cleared and all secrets are removed.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData retVal = null;

            if(operationId == "SendGeneratedTotpViaMail")
            {
                retVal = SendGeneratedTotpViaMail(session, contextEntity, inputViewDatas, filter);
            }
            else if(operationId == "AuthenticateWithPin")
            {
                retVal = AuthenticateWithPin(session, contextEntity, inputViewDatas, filter);
            }
            else if(operationId == "QueryTwoFactorAuthenticationSecretForConfiguration")
            {
                retVal = QueryTwoFactorAuthenticationSecretForConfiguration(session, contextEntity, inputViewDatas, filter);
            }
            else if(operationId == "QueryTwoFactorAuthenticationSecretForLogin")
            {
                retVal = QueryTwoFactorAuthenticationSecretForLogin(session, contextEntity, inputViewDatas, filter);
            }
            else if(operationId == "EnableTwoFactorAuthentication")
            {
                retVal = EnableTwoFactorAuthentication(session, contextEntity, inputViewDatas, filter);
            }
            else if(operationId == "DisableTwoFactorAuthentication")
            {
                retVal = DisableTwoFactorAuthentication(session, contextEntity, inputViewDatas, filter);
            }
            else if(operationId == "RequestNewTwoFactorAuthenticationCode")
            {
                retVal = RequestNewTwoFactorAuthenticationCode(session, contextEntity, inputViewDatas, filter);
            }
            else if(operationId == "ActivateTwoFactorAuthenticationCode")
            {
                retVal = ActivateTwoFactorAuthenticationCode(session, contextEntity, inputViewDatas, filter);
            }
            else if(operationId == "ResetUseTwoFactorAuthenticationForUser")
            {
                retVal = ResetUseTwoFactorAuthenticationForUser(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new System.Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return retVal;
        }

        public ViewData DisableTwoFactorAuthentication(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ReconfigureTwoFactorAuthentication(session, contextEntity, false);
            return null;
        }

        /// <summary>
        /// Turns the flag on but still wipes the secrets and the configured flag, so the user goes
        /// through setup again: the next login query generates a new secret.
        /// </summary>
        public ViewData EnableTwoFactorAuthentication(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ReconfigureTwoFactorAuthentication(session, contextEntity, true);
            return null;
        }

        /// <summary>
        /// Validates a code against the secret sent back by the client, normally the one returned
        /// by QueryTwoFactorAuthenticationSecretForConfiguration or
        /// RequestNewTwoFactorAuthenticationCode. Only on success is that secret stored as the
        /// user's own, with the configured flag set. A missing code or secret fails before any
        /// check.
        /// </summary>
        public ViewData ActivateTwoFactorAuthenticationCode(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var databaseUser = CheckAndConvertToEntityType<DatabaseUser>(contextEntity);
            // Throws ArgumentException when the input holds no view data of this type, so
            // twoFactorCode is not null after this line.
            var twoFactorCode = CheckAndGetRequiredInputViewData<TwoFactorAuthenticationConfigurationSecretRequestViewData>(inputViewDatas);
            var retVal = new TwoFactorAuthenticationAuthenticationResultData();
            var twoFactorCodeFromClient = twoFactorCode?.ActivationCode;
            if (String.IsNullOrEmpty(twoFactorCodeFromClient) || twoFactorCode.Secret == null)
            {
                retVal.Status = TwoFactorAuthenticationAuthenticationStatus.AuthenticationFailed;
                return retVal;
            }

            // Check if new TFA-secret is valid
            if (twoFactorCode.IsSecretTemporary)
            {
                if (twoFactorCode.Secret == null || !TwoFactorAuthenticationSecretUtils.IsAuthenticationCodeValid(twoFactorCode.Secret, twoFactorCodeFromClient, DefaultClockDriftTolerance))
                {
                    retVal.Status = TwoFactorAuthenticationAuthenticationStatus.AuthenticationFailed;
                    return retVal;
                }
            }
            else
            {
                if (!TwoFactorAuthenticationSecretUtils.IsAuthenticationCodeValid(twoFactorCode.Secret, twoFactorCodeFromClient, DefaultClockDriftTolerance))
                {
                    retVal.Status = TwoFactorAuthenticationAuthenticationStatus.AuthenticationFailed;
                    return retVal;
                }
            }

            // set secret as new TFA-secret
            SetAuthenticationSecretAsNewSecret(session, databaseUser, twoFactorCode.Secret, true);

            // Reached only after the code matched; SetAuthenticationSecretAsNewSecret has already
            // cleared the temporary secret and its expiration.
            retVal.Status = TwoFactorAuthenticationAuthenticationStatus.Activated;
            return retVal;
        }

        /// <summary>
        /// Hands out a newly generated secret and provisioning URL without saving anything. The
        /// user's stored secret changes only when ActivateTwoFactorAuthenticationCode later
        /// receives this secret with a matching code. Returns null when two-factor authentication
        /// is neither chosen by the user nor made obligatory globally.
        /// </summary>
        public ViewData RequestNewTwoFactorAuthenticationCode(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var databaseUser = CheckAndConvertToEntityType<DatabaseUser>(contextEntity);
            if (!IsTwoFactorAuthenticationRequested(session, databaseUser))
            {
                return null;
            }
            return QueryTwoFactorAuthenticationSecretForConfiguration(session, databaseUser, true);
        }

        public ViewData QueryTwoFactorAuthenticationSecretForConfiguration(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var databaseUser = CheckAndConvertToEntityType<DatabaseUser>(contextEntity);
            if (!IsTwoFactorAuthenticationRequested(session, databaseUser))
            {
                return null;
            }
            // Only an already configured user gets the stored secret back; unconfigured users get
            // null and are set up through the login query instead.
            if (!databaseUser.IsTwoFactorAuthenticationConfigured)
            {
                return null;
            }
            return QueryTwoFactorAuthenticationSecretForConfiguration(session, databaseUser, false);
        }

        /// <summary>
        /// Fills the view data either with a fresh secret (requestsTemporarySecret true), which is
        /// not stored on the user, or with the stored one. IsSecretTemporary tells
        /// ActivateTwoFactorAuthenticationCode which kind it gets back, while IsSecretConfigured
        /// reflects the user, not the returned secret.
        /// </summary>
        private TwoFactorAuthenticationConfigurationSecretRequestViewData QueryTwoFactorAuthenticationSecretForConfiguration(RiaSession session, DatabaseUser databaseUser, bool requestsTemporarySecret)
        {
            var result = ViewDataServiceFactory.QueryViewData<TwoFactorAuthenticationConfigurationSecretRequestViewData>(session, databaseUser);
            var secret = requestsTemporarySecret
                             ? TwoFactorAuthenticationSecretUtils.GenerateSecret()
                             : databaseUser.TwoFactorAuthenticationSecret;
            result.Secret = secret;
            // A null stored secret gives a null URL, because CreateProvisionUrl returns null for a
            // null secret.
            result.SecretProvisionalUrl = ProvisionUrlService.CreateProvisionUrl(databaseUser.FullName, secret?.ToArray());
            result.IsSecretConfigured = databaseUser.IsTwoFactorAuthenticationConfigured && databaseUser.TwoFactorAuthenticationSecret != null;
            result.IsSecretTemporary = requestsTemporarySecret;
            return result;
        }
        public ViewData QueryTwoFactorAuthenticationSecretForLogin(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var databaseUser = CheckAndConvertToEntityType<DatabaseUser>(contextEntity);

            if (!IsTwoFactorAuthenticationRequested(session, databaseUser))
            {
                return null;
            }
            // If the user is configured and has a secret, only the provisioning URL for that
            // secret is returned. If the user is configured but has no secret, the flag is dropped
            // and the code below continues as for a new user.
            if (databaseUser.IsTwoFactorAuthenticationConfigured)
            {
                if (databaseUser.TwoFactorAuthenticationSecret != null)
                {
                    var result = ViewDataServiceFactory.QueryViewData<TwoFactorAuthenticationViewData>(session, databaseUser);
                    result.ProvisionUrl = ProvisionUrlService.CreateProvisionUrl(databaseUser.FullName, databaseUser.TwoFactorAuthenticationSecret?.ToArray());
                    return result;
                }
                // This change is persisted by the save just below, because the secret is null in
                // this branch and a new one is then generated and saved.
                databaseUser.IsTwoFactorAuthenticationConfigured = false;
        }

            // A user with no secret yet, e.g. right after EnableTwoFactorAuthentication, gets one
            // generated and saved here. An existing unconfigured secret is reused, so repeated
            // logins show the same provisioning URL until a code is accepted.
            if (databaseUser.TwoFactorAuthenticationSecret == null)
            {
                databaseUser.TwoFactorAuthenticationSecret = TwoFactorAuthenticationSecretUtils.GenerateSecret();
                session.SaveOrUpdate(databaseUser);
            }

            var twoFactorAuthenticationViewData = ViewDataServiceFactory.QueryViewData<TwoFactorAuthenticationViewData>(session, databaseUser);
            twoFactorAuthenticationViewData.ProvisionUrl = ProvisionUrlService.CreateProvisionUrl(databaseUser.FullName, databaseUser.TwoFactorAuthenticationSecret?.ToArray());
            return twoFactorAuthenticationViewData;
        }

        public ViewData SendGeneratedTotpViaMail(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var databaseUser = CheckAndConvertToEntityType<DatabaseUser>(contextEntity);
            var retVal = new TwoFactorAuthenticationResetRequestResultData();

            // Checked first, so without a mail server no temporary secret is created.
            if (string.IsNullOrWhiteSpace(ServerExtensions.CurrentEndpoint.MailServer))
            {
                retVal.Status = TwoFactorAuthenticationResetRequestStatus.Error_MailServerNotConfigured;
                return retVal;
            }

            // The stored expiration time and this constant go to CanRequestReset; when it refuses,
            // the existing temporary secret stays unchanged and no mail is sent.
            const double minimumTimeBetweenResetCode = -25;
            if (!databaseUser.TemporaryTwoFactorAuthenticationSecretExpirationDateTime.CanRequestReset(minimumTimeBetweenResetCode))
            {
                retVal.Status = TwoFactorAuthenticationResetRequestStatus.Error_RequestMinimalTimeNotReached;
                return retVal;
            }

            // The new temporary secret expires 30 minutes from now and replaces any earlier one,
            // so a previously mailed code stops matching. It is saved before the e-mail address
            // check below, and only an exactly empty address string is reported as missing.
            GenerateTemporarySecret(session, databaseUser);
            var generatedTotpForEMail = GenerateTotpToSendWithResetMail(databaseUser);

            if (databaseUser.EMail == "")
            {
                retVal.Status = TwoFactorAuthenticationResetRequestStatus.Error_NoEmailAddress;
                return retVal;
            }

            // The code is sent through the notification template keyed "totp"; AuthenticateWithPin
            // later accepts it through the temporary-secret branch.
            MailNotificationCreator.NotifyDatabaseUser(session, databaseUser, generatedTotpForEMail, "totp");

            retVal.Status = TwoFactorAuthenticationResetRequestStatus.EmailSent;
            return retVal;
        }

        /// <summary>
        /// Tries the permanent secret first and, if that fails, the temporary secret from the reset
        /// mail. A match on the permanent secret marks the user configured. A match on the
        /// temporary secret replaces the permanent secret with a new, unconfigured one and clears
        /// the temporary secret, so the next QueryTwoFactorAuthenticationSecretForLogin returns a
        /// provisioning URL for the new secret and setup starts over.
        /// </summary>
        public ViewData AuthenticateWithPin(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var databaseUser = CheckAndConvertToEntityType<DatabaseUser>(contextEntity);
            var twoFactorCode = CheckAndGetRequiredInputViewData<ResultViewData>(inputViewDatas);
            var retVal = new TwoFactorAuthenticationAuthenticationResultData();
            var twoFactorCodeFromClient = twoFactorCode.StringResult;

            if (IsTwoFactorAuthenticationSecretValid(session, databaseUser, twoFactorCodeFromClient))
            {
                if (!databaseUser.IsTwoFactorAuthenticationConfigured)
                {
                    databaseUser.IsTwoFactorAuthenticationConfigured = true;
                    session.SaveOrUpdate(databaseUser);
                }

                retVal.Status = TwoFactorAuthenticationAuthenticationStatus.AuthenticatedWithSecret;
                return retVal;
            }

            // Without a temporary secret there is nothing else to try, so the attempt fails here;
            // for the same reason the presence check is switched off in the next call.
            if (!databaseUser.IsTemporaryAuthenticationSecretConfigured())
            {
                retVal.Status = TwoFactorAuthenticationAuthenticationStatus.AuthenticationFailed;
                return retVal;
            }

            string errorMessage;
            // Inside this call, an expired temporary secret is cleared and saved before the code
            // is compared.
            if (!IsTemporaryTwoFactorAuthenticationSecretValid(session, databaseUser, twoFactorCodeFromClient, checkTemporaryAuthenticationSecretIsConfigured: false, errorMessage: out errorMessage))
            {
                retVal.Status = TwoFactorAuthenticationAuthenticationStatus.AuthenticationFailed;
                return retVal;
            }

            // regenerate secret
            var newSecret = TwoFactorAuthenticationSecretUtils.GenerateSecret();
            SetAuthenticationSecretAsNewSecret(session, databaseUser, newSecret, false);

            retVal.Status = TwoFactorAuthenticationAuthenticationStatus.AuthenticatedWithTemporarySecret;
            return retVal;
        }

        public ViewData ResetUseTwoFactorAuthenticationForUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ReconfigureTwoFactorAuthentication(session, contextEntity, false);
            return null;
        }

        /// <summary>
        /// Returns the first of the codes TwoFactorAuthenticationSecretUtils reports for the
        /// temporary secret with a half-minute tolerance, or null when there is no user or no
        /// temporary secret.
        /// </summary>
        private string GenerateTotpToSendWithResetMail(DatabaseUser dbUser)
        {
            if ((dbUser == null) || (dbUser.TemporaryTwoFactorAuthenticationSecret == null))
            {
                return null;
            }
            var codes = TwoFactorAuthenticationSecretUtils.GetCurrentAuthenticationCodes(dbUser.TemporaryTwoFactorAuthenticationSecret, TimeSpan.FromMinutes(0.5));

            return codes.First();
        }

        #region Private Methods

        /// <summary>
        /// Always overwrites the temporary secret and sets its expiration to 30 minutes after the
        /// current UTC time; the permanent secret is not touched.
        /// </summary>
        private static void GenerateTemporarySecret(RiaSession session, DatabaseUser databaseUser)
        {
            if (databaseUser == null)
            {
                throw new ArgumentNullException("databaseUser");
            }
            databaseUser.TemporaryTwoFactorAuthenticationSecret = TwoFactorAuthenticationSecretUtils.GenerateSecret();
            databaseUser.TemporaryTwoFactorAuthenticationSecretExpirationDateTime = DateTime.UtcNow.AddMinutes(30);
            session.SaveOrUpdate(databaseUser);
        }

        /// <summary>
        /// Null throws ArgumentNullException and an object of another type throws
        /// ArgumentException, so callers never get a default value back.
        /// </summary>
        private static TEntity CheckAndConvertToEntityType<TEntity>(object contextEntity)
            where TEntity : ILifecycle
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity", "The context entity cannot be null.");
            }
            TEntity databaseUser;
            if (contextEntity is TEntity)
            {
                databaseUser = (TEntity)contextEntity;
            }
            else
            {
                throw new ArgumentException(string.Format("Context entity is not of type {0}", typeof(TEntity)),
                                            "contextEntity");
            }
            return databaseUser;
        }

        private static TViewData CheckAndGetRequiredInputViewData<TViewData>(IEnumerable<ViewData> inputViewDatas)
            where TViewData : ViewData
        {
            // A null collection counts as missing, and when several view datas of the type are
            // present only the first is used.
            var inputViewData = inputViewDatas == null ? null : inputViewDatas.OfType<TViewData>().FirstOrDefault();
            if (inputViewData == null)
            {
                throw new ArgumentException(string.Format("Input view datas hold no view data of type {0}", typeof(TViewData)),
                                            "inputViewDatas");
            }
            return inputViewData;
        }

        /// <summary>
        /// The user's own UseTwoFactorAuthentication flag wins; otherwise the global password
        /// settings decide, and missing settings mean not requested. Returns true only when the
        /// global obligatory setting is true.
        /// </summary>
        private static bool IsTwoFactorAuthenticationRequested(RiaSession session, DatabaseUser databaseUser)
        {
            if (databaseUser.UseTwoFactorAuthentication)
            {
                return true;
            }
            var globalPasswordSettings = PasswordSettingsService.GetGlobalPasswordSettings(session);
            if (globalPasswordSettings == null)
            {
                return false;
            }
            return globalPasswordSettings.IsTwoFactorAuthenticationObligatory == true;
        }

        /// <summary>
        /// Has a side effect: the first accepted code marks the user configured and saves the user,
        /// which is how setup finishes during a normal login.
        /// </summary>
        private static bool IsTwoFactorAuthenticationSecretValid(RiaSession session, DatabaseUser databaseUser, string twoFactorCodeFromClient)
        {
            var isSecretValid = TwoFactorAuthenticationSecretUtils.IsAuthenticationCodeValid(databaseUser.TwoFactorAuthenticationSecret, twoFactorCodeFromClient, DefaultClockDriftTolerance);
            if (!isSecretValid)
            {
                return false;
            }

            if (databaseUser.IsTwoFactorAuthenticationConfigured)
            {
                return true;
            }

            databaseUser.IsTwoFactorAuthenticationConfigured = true;
            session.SaveOrUpdate(databaseUser);
            return true;
        }

        /// <summary>
        /// checkTemporaryAuthenticationSecretIsConfigured lets callers skip the presence check when
        /// they have already made it. errorMessage holds a resource-style key, and a later failure
        /// overwrites an earlier one.
        /// </summary>
        private static bool IsTemporaryTwoFactorAuthenticationSecretValid(RiaSession session, DatabaseUser databaseUser, string twoFactorCodeFromClient, bool checkTemporaryAuthenticationSecretIsConfigured, out string errorMessage)
        {
            errorMessage = null;

            if (checkTemporaryAuthenticationSecretIsConfigured)
            {
                var isTemporaryTwoFactorAuthenticationSecretConfigured = databaseUser.IsTemporaryAuthenticationSecretConfigured();
                if (!isTemporaryTwoFactorAuthenticationSecretConfigured)
                {
                    errorMessage = "TwoFactorAuthenticationValidation_TemporarySecretNotDefined";
                    return false;
                }
            }
            // An expired temporary secret is cleared and saved, but the method does not return;
            // the comparison below then runs with the cleared secret. A null expiration never
            // counts as expired here, because a lifted comparison with null is false.
            if (databaseUser.TemporaryTwoFactorAuthenticationSecretExpirationDateTime < DateTime.UtcNow)
            {
                errorMessage = "TwoFactorAuthenticationValidation_TemporarySecretExpired";
                databaseUser.TemporaryTwoFactorAuthenticationSecretExpirationDateTime = null;
                databaseUser.TemporaryTwoFactorAuthenticationSecret = null;
                session.SaveOrUpdate(databaseUser);
            }
            var isSecretValid = TwoFactorAuthenticationSecretUtils.IsAuthenticationCodeValid(
                                databaseUser.TemporaryTwoFactorAuthenticationSecret,
                                twoFactorCodeFromClient, 
                                ResetClockDriftTolerance);
            // The temporary code is compared with ResetClockDriftTolerance, which is 30 minutes
            // instead of the 5 used for the permanent secret.
            if (!isSecretValid)
            {
                errorMessage = "TwoFactorAuthenticationValidation_TemporaryVerificationPinIsNotValid";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Used by activation (configured true, client secret) and by temporary-code login
        /// (configured false, fresh secret). Both paths clear the temporary secret and its
        /// expiration, so a mailed code no longer matches any stored temporary secret.
        /// </summary>
        private static void SetAuthenticationSecretAsNewSecret(RiaSession session, DatabaseUser databaseUser, byte[] authenticationSecret, bool isTwoFactorAuthenticationConfigured)
        {
            databaseUser.TwoFactorAuthenticationSecret = authenticationSecret;
            databaseUser.IsTwoFactorAuthenticationConfigured = isTwoFactorAuthenticationConfigured;
            databaseUser.TemporaryTwoFactorAuthenticationSecret = null;
            databaseUser.TemporaryTwoFactorAuthenticationSecretExpirationDateTime = null;
            session.SaveOrUpdate(databaseUser);
        }

        /// <summary>
        /// Sets only the use flag from the argument and resets everything else, so enable, disable
        /// and reset all leave the user unconfigured and without any secret.
        /// </summary>
        private static void ReconfigureTwoFactorAuthentication(RiaSession session, object contextEntity, bool useTwoFactorAuthentication)
        {
            var databaseUser = CheckAndConvertToEntityType<DatabaseUser>(contextEntity);
            databaseUser.UseTwoFactorAuthentication = useTwoFactorAuthentication;
            databaseUser.IsTwoFactorAuthenticationConfigured = false;
            databaseUser.TwoFactorAuthenticationSecret = null;
            databaseUser.TemporaryTwoFactorAuthenticationSecret = null;
            databaseUser.TemporaryTwoFactorAuthenticationSecretExpirationDateTime = null;
            session.SaveOrUpdate(databaseUser);
        }
        #endregion
    }
}
