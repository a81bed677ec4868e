using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Globalization;
using System.IdentityModel.Selectors;
using System.Linq;
using System.ServiceModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions
{
    /// <summary>
    /// WCF credential validator. Every rejection throws a FaultException with the same English and
    /// German text, so the caller cannot tell a wrong password from an unknown or locked user.
    /// </summary>
    public class UserNamePasswordValidator : System.IdentityModel.Selectors.UserNamePasswordValidator
    {
        private const string ValidationFailedMessage_EN = "Please check your username and password.";
        private const string ValidationFailedMessage_DE = "Bitte überprüfen Sie Ihren Benutzernamen und Ihr Passwort.";

        public override void Validate(string userName, string passwordOrAccessToken)
		{
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }

            if (passwordOrAccessToken == null)
            {
                throw new ArgumentNullException("passwordOrAccessToken");
            }

            // Opens its own session with empty SessionInfo, because validation runs before any
            // authenticated session exists.
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction(System.Data.IsolationLevel.Snapshot);

                try
                {
                    var databaseUser = session.GetNHibernateSession()
                                              .CreateCriteria<DatabaseUser>()
                                              .Add(Restrictions.Eq("Login", userName))
                                              .List<DatabaseUser>()
                        .FirstOrDefault();

                    // DatabaseUserName doesn't exist in current Environment/Database or might be disabled
                    if (databaseUser == null || databaseUser.IsDisabled || !databaseUser.CanLogin)
                    {
                        // The same message as for a wrong password, so an unknown login gets no
                        // different response.
                        throw CreateFaultException(ValidationFailedMessage_DE, ValidationFailedMessage_EN);
                    }
                    // DatabaseUserName exists in current Environment/Database, so we have to check it's Password or it's AccessToken.
                    else
                    {
                        // Check DatabaseUser/Password against DomainUser.
                        if (IsValidDomainUser(userName, passwordOrAccessToken))
                        {
                            // The DomainUser should have the same Password in Domain and Database. 
                            // If it is not the case, the user has to change it in Domain,
                            // so that it can be used to log into Objectif later on with the new Password.
                        }
                        // Check DatabaseUser/Password or DatabaseUser/AccessToken against DataBase (DatabaseUser/Password).
                        else if (!databaseUser.CheckPassword(session, passwordOrAccessToken) &&
                                 !databaseUser.CheckAccessToken(passwordOrAccessToken))
                        {
                            // Credentials for DatabaseUserName do not match in current Environment/Database, user is not authorized to login.
                            // If the user is already recorded in the database because of some previous
                            // unsuccessful login attempts then the failed attempts counter is changed
                            // and the user is denied access, otherwise - if its the user's first
                            // unsuccessful login attempt - then create a new instance of LoginAttempt
                            // and change the failed attempts counter from 0 to 1.

                            if (databaseUser.LoginAttemptHistory == null)
                            {
                                // The history row is saved before the attempt that references it.
                                databaseUser.LoginAttemptHistory = new LoginAttemptHistory();
                                session.SaveOrUpdate(databaseUser.LoginAttemptHistory);
                            }
                            var loginAttempt = new LoginAttempt();
                            loginAttempt.LoginAttemptHistory = databaseUser.LoginAttemptHistory;
                            loginAttempt.LoginAttemptDateTime = DateTime.UtcNow;
                            session.SaveOrUpdate(loginAttempt);
                            // The id is read after SaveOrUpdate so it can be sent in the fault
                            // code, and it is only sent when greater than zero.
                            var loginAttemptId = loginAttempt.Id;
                                    
                            // check, if the max number of failed logins is reached
                            // if yes, change the databaseUser's CanLogin information to 'false'
                            var lockAccount = false;

                            // All setting groups are loaded and filtered in memory by name. If the
                            // group is missing, locking is skipped.
                            var passwordSettingsGroup =
                            session.GetNHibernateSession()
                                   .CreateCriteria<GlobalSettingGroup>()
                                   .List<GlobalSettingGroup>()
                                   .FirstOrDefault(g => g.Name == "PasswordSettingsGroup");

                            if (passwordSettingsGroup != null)
                            {
                                var lockAccountGlobalSetting =
                                    passwordSettingsGroup.GlobalSettings.FirstOrDefault(
                                        gs => gs.Name == "LockAccountAfterSpecifiedNumberOfFailedLogins");
                                if (lockAccountGlobalSetting != null)
                                {
                                    // bool.Parse and int.Parse throw on bad setting values. That
                                    // exception escapes after the attempt has been saved but
                                    // before the commit.
                                    lockAccount = bool.Parse(lockAccountGlobalSetting.Value);
                                }

                                if (lockAccount)
                                {
                                    // Without an AllowedNumber setting, int.MaxValue means the
                                    // account is in practice never locked.
                                    var maxFailedLogins = int.MaxValue;

                                    var allowableNumberOfFailedLogins =
                                        passwordSettingsGroup.GlobalSettings.FirstOrDefault(
                                            gs => gs.Name == "AllowedNumberOfFailedLoginsBeforeLockingAccount");
                                    if (allowableNumberOfFailedLogins != null)
                                    {
                                        maxFailedLogins = int.Parse(allowableNumberOfFailedLogins.Value);
                                    }
                                    
                                    // The count includes the attempt just saved. For example, with
                                    // a limit of 3, the third consecutive failure sets CanLogin to
                                    // false.
                                    if (databaseUser.LoginAttemptHistory.LoginAttempts.Count >= maxFailedLogins)
                                    {
                                        databaseUser.CanLogin = false;
                                        session.SaveOrUpdate(databaseUser);
                                    }
                                }
                            }

                            // Committed before throwing, so the failed attempt and any lock are
                            // persisted even though the login is refused.
                            session.Commit();

                            throw CreateFaultException(ValidationFailedMessage_DE, ValidationFailedMessage_EN, loginAttemptId);

                        }
                        // Check that the password modification date time has been set if the user used a valid password.
                        else
                        {
                            // A backward compatibility - if the password modification date time has never
                            // been set before, set it to the current date and time of the login.
                            if (!databaseUser.PasswordModificationDateTime.HasValue)
                            {
                                databaseUser.PasswordModificationDateTime = DateTime.UtcNow;
                                session.SaveOrUpdate(databaseUser);
                            }

                            // In case of a successful login check and if they exist, 
                            // all previous unsuccessful login attempts should be deleted
                            // as well as the related failed attempts information.
                            if (databaseUser.LoginAttemptHistory != null)
                            {
                                // Only the attempts are deleted; the history row is kept and
                                // reused by the next failure.
                                foreach (var loginAttempt in databaseUser.LoginAttemptHistory.LoginAttempts)
                                {
                                    session.Delete(loginAttempt);
                                }
                            }
                        }
                    }
                    
                     // Reached on success, including a domain login, which skips the password date
                     // and attempt cleanup.
                     session.Commit();
                }
                catch (Exception)
                {                    
                    throw;
                }
            }
		}

        public void ValidateForReauthentication(RiaSession session, DatabaseUser databaseUser, string passwordOrAccessToken)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (databaseUser == null)
            {
                throw new ArgumentNullException("databaseUser");
            }
            if (passwordOrAccessToken == null)
            {
                throw new ArgumentNullException("passwordOrAccessToken");
            }

		    try
		    {
			    // Re-authentication does not record failed attempts, and unlike Validate it does
			    // not accept access tokens.
			    if (databaseUser.IsDisabled || !databaseUser.CanLogin)
			    {
					throw CreateFaultException(ValidationFailedMessage_DE, ValidationFailedMessage_EN);
			    }
			    // DatabaseUserName exists in current Environment/Database, so we have to check it's Password.
			    if (!IsValidDomainUser(databaseUser.Login, passwordOrAccessToken)
					   && !databaseUser.CheckPassword(session, passwordOrAccessToken))
		        {
					// Credentials for DatabaseUserName do not match in current Environment/Database, user is not authorized to login.
					throw CreateFaultException(ValidationFailedMessage_DE, ValidationFailedMessage_EN);
			    }
		    }
		    catch(Exception)
		    {
			    throw;
		    }
        }

        #region Location

        public static bool DoesLoginRepresentsDomainUserLogin(string login)
        {
            string domain;
            string user;
            return GetDomainUserLogin(login, out domain, out user);
        }

        /// <summary>
        /// Accepts only one backslash with non-empty parts. For example, "DOM\\joe" gives DOM and
        /// joe, while "a\\b\\c" or "\\joe" is rejected. Throws if login is null.
        /// </summary>
        private static bool GetDomainUserLogin(string login, out string domain, out string user)
        {
            domain = String.Empty;
            user = String.Empty;
            if (login.IndexOf('\\') == -1)
            {
                return false;
            }

            var items = login.Split('\\');
            if (items.Length != 2)
            {
                return false;
            }

            domain = items[0];
            user = items[1];
            return !String.IsNullOrEmpty(domain) && !String.IsNullOrEmpty(user);
        }

        private static bool IsValidDomainUser(string login, string password)
        {
            string domain;
            string user;

            // Login doesn't have the valid format for 'Domain\User'
			if (!GetDomainUserLogin(login, out domain, out user))
			{
				return false;
			}

            // An unreachable domain or any other error counts as invalid, which lets the caller
            // fall back to the database password.
            var valid = false;
            // Login has the valid format for 'Domain\User', validate Domain/User
            try
            {
                using (var pc = new PrincipalContext(ContextType.Domain, domain))
                {
                    valid = pc.ValidateCredentials(user, password);
                }
            }
                // DatabaseUser name exists, but domain is not available
            catch (Exception)
            {
            }
            return valid;
        }

        #endregion

        #region FaultHandling

        /// <summary>
        /// A loginAttemptId of 0 or less leaves out the fault code, so a code is only present for a
        /// recorded failed attempt.
        /// </summary>
        private static FaultException CreateFaultException(string message_de, string message_en, long loginAttemptId = 0)
        {
            // Add all location to fault message
            var en = new FaultReasonText(message_en, new CultureInfo("en-US"));
            var de = new FaultReasonText(message_de, new CultureInfo("de-DE"));

            var faultReason = new FaultReason(new[]
				{
					en, de
				});

            return loginAttemptId > 0
                       ? new FaultException(faultReason, new FaultCode(loginAttemptId.ToString()))
                       : new FaultException(faultReason);
        }

        #endregion
    }
}
