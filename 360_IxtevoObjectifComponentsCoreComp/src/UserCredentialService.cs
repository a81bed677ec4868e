/*
 * Handles self-service password resets and records client details of failed logins, each inside
 * its own session and transaction. RequestPasswordReset finds the user by login, runs a fixed
 * chain of checks, stores the hash of a new random password from GeneratePassword and mails the
 * plain password before committing. Any failure rolls the transaction back and is reported only as
 * false plus a log warning. LogFailedLoginAttempt fills in an existing LoginAttempt record and
 * swallows every error.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using System;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class UserCredentialService : IUserCredentialService
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(UserCredentialService));

        public bool RequestPasswordReset(string login)
        {
            try
            {
                // The session is disposed by the using block after commit or rollback.
                using (RiaSession session = new RiaSession(new SessionInfo()))
                {
                    session.BeginTransaction();

                    try
                    {
                        // The lookup includes disabled users and ignores case, so ADMIN finds a
                        // user stored as admin.
                        DatabaseUser dbUser = GetExistingDatabaseUser(session, login);
                        if (dbUser == null)
                        {
                            throw new ArgumentException("DatabaseUser not found");
                        }

                        // The checks run in this order, and the first failing one aborts the
                        // reset, with its own message in the log; logins recognized as domain
                        // logins cannot be reset here.
                        if (ServerExtensions.UserNamePasswordValidator.DoesLoginRepresentsDomainUserLogin(login))
                        {
                            throw new Exception("Password change request failed: Password cannot changed for user with windows authentication");
                        }

                        if (string.IsNullOrWhiteSpace(ServerExtensions.CurrentEndpoint.MailServer))
                        {
                            throw new Exception("Password change request failed: Mail server is not configured");
                        }

                        // CanRequestReset on the temporary password expiration time throttles
                        // repeated requests, as the error message states; the -25d argument is
                        // passed to that check as is.
                        if (dbUser.TemporaryPasswordExpirationDateTime.CanRequestReset(-25d) == false)
                        {
                            throw new Exception("Password change request failed: Minimal time between requests is 5 minutes");
                        }

                        if (dbUser.MeetsMinimalPasswordAgeRequirementsForPasswordChange(session) == false)
                        {
                            throw new Exception("Password change request failed: Minimal password age is not expired");
                        }

                        string generatedPassword = GeneratePassword();
                        // The true flag is passed to UpdatePasswordHash along with the new
                        // password; within this method the plain password is passed on only to the
                        // mail notification below.
                        dbUser.UpdatePasswordHash(generatedPassword, true);

                        session.SaveOrUpdate(dbUser);

                        // The mail is created before Commit, so a failure while notifying also
                        // rolls back the password change.
                        MailNotificationService.MailNotificationCreator.NotifyDatabaseUser(session, dbUser, generatedPassword, "password");

                        session.Commit();
                    }
                    catch
                    {
                        // Rollback errors are swallowed so that the original exception is the one
                        // rethrown and logged.
                        try
                        {
                            session.Rollback();
                        }
                        catch (Exception)
                        { }

                        throw;
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                _logger.Warn("Failed to request password reset.", exception);
                // Callers get false for every failure, including a missing user, so the reason is
                // visible only in the log.
                return false;
            }
        }

        /// <summary>
        /// Enriches a login attempt that is already stored, found by id, with the client's IP
        /// address, machine name and client kind. A null client info, an unknown id or any
        /// exception leaves the record unchanged and is neither reported nor logged.
        /// </summary>
        public void LogFailedLoginAttempt(string login, ConnectedApplicationClientInfo connectedApplicationClientInfo, long loginAttemptId)
        {
            if (connectedApplicationClientInfo == null)
            {
                return;
            }

            try
            {
                using (RiaSession session = new RiaSession(new SessionInfo()))
                {
                    session.BeginTransaction();

                    try
                    {
                        LoginAttempt loginAttempt = EntityService.QueryEntity<LoginAttempt>(session, loginAttemptId);
                        if (loginAttempt == null)
                        {
                            // An unknown id returns without Commit; the using block still disposes
                            // the session.
                            return;
                        }

                        loginAttempt.ClientIpAddress = connectedApplicationClientInfo.IpAddress;
                        loginAttempt.ClientMachineName = connectedApplicationClientInfo.MachineName;
                        loginAttempt.ClientKind = ConvertToLoginClientKind(connectedApplicationClientInfo.ConnectedApplicationClientType);

                        session.SaveOrUpdate(loginAttempt);

                        session.Commit();
                    }
                    catch
                    {
                        try
                        {
                            session.Rollback();
                        }
                        catch (Exception)
                        { }

                        throw;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps the four known client types one to one; any other value becomes Undefined.
        /// </summary>
        private EntityComponent.EntityEnums.LoginClientKind ConvertToLoginClientKind(ConnectedApplicationClientType connectedApplicationClientType)
        {
            switch (connectedApplicationClientType)
            {
                case ConnectedApplicationClientType.DesktopClient:
                    return EntityComponent.EntityEnums.LoginClientKind.DesktopClient;
                case ConnectedApplicationClientType.ApplicationService:
                    return EntityComponent.EntityEnums.LoginClientKind.ApplicationService;
                case ConnectedApplicationClientType.WebClient:
                    return EntityComponent.EntityEnums.LoginClientKind.WebClient;
                case ConnectedApplicationClientType.MobileClient:
                    return EntityComponent.EntityEnums.LoginClientKind.MobileClient;
            }

            return EntityComponent.EntityEnums.LoginClientKind.Undefined;
        }

        private DatabaseUser GetExistingDatabaseUser(RiaSession session, string login)
        {
            return GetDatabaseUsers(session, true).FirstOrDefault(user => user.Login.Equals(login, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Loads every DatabaseUser through an NHibernate criteria query on the underlying session.
        /// When disabled users are excluded, the criteria is listed again and filtered in memory
        /// rather than in the query.
        /// </summary>
        public static System.Collections.Generic.IList<DatabaseUser> GetDatabaseUsers(RiaSession session, bool includeDisabledUsers)
        {
            // The RiaSession must be backed by an NHibernateSession; any other platform session
            // makes the as-cast yield null, and the member access then throws.
            ICriteria dbUserCriteria = (session.PlatformSpecificSession as NHibernateSession).NHibernateISession.CreateCriteria(typeof(DatabaseUser));
            IList<DatabaseUser> dbUsers = dbUserCriteria.List<DatabaseUser>();

            if (includeDisabledUsers == false)
            {
                dbUsers = dbUserCriteria.List<DatabaseUser>().Where(user => user.IsDisabled == false).ToList();
            }

            return dbUsers;
        }

        /// <summary>
        /// Builds a password from a cryptographic random source, using one random byte per
        /// character. Lengths below 8 throw ArgumentException; the default length is 12.
        /// </summary>
        public static string GeneratePassword(int length = 12)
        {
            const string allowedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!@#$%^&*()-_+=>?";
            if (length < 8)
            {
                throw new ArgumentException("Password length should be at least 8.");
            }

            using (var crypto = new RNGCryptoServiceProvider())
            {
                var data = new byte[length];
                crypto.GetBytes(data);

                // Generate a start of the password made up of at least one character of each class (lowercase, uppercase, number, symbol).
                // This is routed to deliver passwords matching problemless with at least three of the four principle classes:
                // Microsoft: https://docs.microsoft.com/en-us/office365/enterprise/powershell/set-up-password-policies-for-users
                // Technische Richtlinie 02102: https://web.archive.org/web/20150724035135/https://www.bsi.bund.de/ContentBSI/Publikationen/TechnischeRichtlinien/tr02102/index.htm
                char[] pass = new char[length];
                // Each byte is reduced modulo the size of its character class: a byte of 200 picks
                // index 200 % 26 = 18, which is s for the lowercase position.
                pass[0] = "abcdefghijklmnopqrstuvwxyz"[data[0] % "abcdefghijklmnopqrstuvwxyz".Length];
                pass[1] = "ABCDEFGHIJKLMNOPQRSTUVWXYZ"[data[1] % "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length];
                pass[2] = "0123456789"[data[2] % "0123456789".Length];
                pass[3] = "!@#$%^&*()-_+=>?"[data[3] % "!@#$%^&*()-_+=>?".Length];
                // The remaining positions draw from all 78 allowed characters (26 + 26 + 10 + 16),
                // so with the default length 8 more characters follow the fixed four.
                for (int i = 4; i < length; i++)
                {
                    // Fill the rest of the password with any allowed characters randomly.
                    pass[i] = allowedChars[data[i] % allowedChars.Length];
                }

                // Generate a random order of the fix and the variable part of the password by OrdeyBy'ing on a newly generated random number.
                // BEWARE: Do not use System.Random for this, since this may lead to the same order being generated for the same password.
                return new string(pass.OrderBy(x => RandomNumber(crypto)).ToArray());
            }
        }

        /// <summary>
        /// Returns four random bytes as a signed Int32 of any value, used only as a sort key;
        /// OrderBy computes each element's key once before sorting.
        /// </summary>
        private static int RandomNumber(RNGCryptoServiceProvider rng)
        {
            var dword = new byte[4];
            rng.GetBytes(dword);
            return BitConverter.ToInt32(dword, 0);
        }
    }
}
