using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    ///     Extensions for user management and access control objects
    /// </summary>
    public static class DatabaseUserExtension
    {
        /// <summary>
        ///     Updates the password hash of the specified user. Stores the password history if enabled.
        /// </summary>
        /// <param name="dbUser">The database user to change the password for</param>
        /// <param name="password">The new password as clear text</param>
        public static void UpdatePasswordHash(this DatabaseUser dbUser, string password)
        {
            UpdatePasswordHash(dbUser, password, false);
        }

        /// <summary>
        ///     Updates the password hash of the specified user. Stores the password history if enabled, if the password is no
        ///     temporary password.
        ///     Sets a temporary password with 30 minutes expiration date.
        /// </summary>
        /// <param name="dbUser">The database user to change the password for</param>
        /// <param name="password">The new password as clear text</param>
        /// <param name="isTemporaryPassword">True sets a temporary password</param>
        public static void UpdatePasswordHash(this DatabaseUser dbUser, string password, bool isTemporaryPassword)
        {
            if (dbUser == null)
                throw new ArgumentNullException("dbUser");
            if (password == null)
                throw new ArgumentNullException("password");

            // A fresh salt is built on every change, so equal passwords never share a stored hash.
            byte[] salt = PasswordUtils.BuildPasswordSalt();
            byte[] hash = PasswordUtils.GetPasswordHash(salt, password);

            if (isTemporaryPassword)
            {
                dbUser.TemporaryPasswordHash = hash;
                dbUser.TemporaryPasswordSalt = salt;
                // For example, a temporary password set at 10:00 UTC is rejected by CheckPassword
                // from 10:30 UTC on.
                dbUser.TemporaryPasswordExpirationDateTime = DateTime.UtcNow.AddMinutes(30);
            }
            else
            {
                // Setting a regular password also clears the temporary one and the forced-change
                // flag, since ResetTemporaryPassword defaults that flag to false.
                dbUser.UpdatePasswordAndAddPasswordToPasswordHistory(hash, salt);
                dbUser.ResetTemporaryPassword();
            }
        }

        /// <summary>
        /// Resets the properties for the temporary password to null.
        /// </summary>
        /// <param name="dbUser">The database user to reset the temporary password for</param>
        /// <param name="passwordHasToBeChangedAtNextLogin">Sets the mandatory change password for next login</param>
        public static void ResetTemporaryPassword(this DatabaseUser dbUser, bool passwordHasToBeChangedAtNextLogin = false)
        {
            dbUser.TemporaryPasswordHash = null;
            dbUser.TemporaryPasswordSalt = null;
            dbUser.TemporaryPasswordExpirationDateTime = null;
            dbUser.PasswordHasToBeChangedAtNextLogin = passwordHasToBeChangedAtNextLogin;
        }

        /// <summary>
        /// Validates the password and the current regulations of the password settings.
        /// </summary>
        /// <param name="dbUser">The entity db user</param>
        /// <param name="session">RiaSession of current user</param>
        /// <param name="password">Password in clear text to check</param>
        /// <returns>True if valid, false if not</returns>
        public static bool CheckPassword(this DatabaseUser dbUser, RiaSession session, string password)
        {
            // Any exception from hashing or settings lookup counts as a failed login rather than
            // propagating to the caller.
            try
            {
                if (session == null || dbUser == null || password == null)
                {
                    return false;
                }

                DateTime passwordVerificationDateTime = DateTime.UtcNow;

                // The regular password is tried before the temporary one, so a valid regular login
                // discards any pending temporary password.
                if (ValidateDatabaseUserPassword(dbUser, password))
                {
                    dbUser.ResetTemporaryPassword();
                    // Running the age check on every successful login means a password older than
                    // the maximal age forces a change at next login, while a password within the
                    // limit clears any earlier flag.
                    dbUser.PasswordHasToBeChangedAtNextLogin = !dbUser.MeetsMaximalPasswordAgeRequirements(session, passwordVerificationDateTime);
                    return true;
                }

                if (dbUser.TemporaryPasswordHash == null || dbUser.TemporaryPasswordSalt == null)
                {
                    return false;
                }

                // A temporary password with no expiration date never expires here; only a set date
                // in the past rejects it.
                if (dbUser.TemporaryPasswordExpirationDateTime != null &&
                    dbUser.TemporaryPasswordExpirationDateTime.Value < passwordVerificationDateTime)
                {
                    return false;
                }

                var isValidPassword = PasswordUtils.ArePasswordsEqual(dbUser.TemporaryPasswordHash, dbUser.TemporaryPasswordSalt, password);
                // A successful login with the temporary password always forces a change at next
                // login; a failed attempt clears the flag.
                dbUser.PasswordHasToBeChangedAtNextLogin = isValidPassword;
                return isValidPassword;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A user with no stored hash or salt can never log in with a regular password.
        /// </summary>
        private static bool ValidateDatabaseUserPassword(this DatabaseUser databaseUser, string password)
        {
            if (databaseUser.PasswordHash == null || databaseUser.PasswordSalt == null)
            {
                return false;
            }

            return PasswordUtils.ArePasswordsEqual(databaseUser.PasswordHash, databaseUser.PasswordSalt, password);
        }

        /// <summary>
        /// Checks the given password whether it is the personal access token of the given user
        /// </summary>
        /// <param name="dbUser">The entity db user</param>
        /// <param name="accessTokenToCheck">The access token in clear text to check</param>
        /// <returns>True if it is one of the personal access token, false if not</returns>
        public static bool CheckAccessToken(this DatabaseUser dbUser, string accessTokenToCheck)
        {
            try
            {
                if (dbUser == null || accessTokenToCheck == null)
                {
                    return false;
                }

                // True as soon as any one of the user's tokens matches; the exception handler
                // turns a failed collection load into false.
                return dbUser.PersonalAccessTokens.Any(pat => CheckAccessToken(pat, accessTokenToCheck));
            }
            catch
            {
                // ignored
            }

            return false;
        }

        private static bool CheckAccessToken(AccessToken accessToken, string accessTokenToCheck)
        {
            try
            {
                // Tokens with an empty hash or salt never match, so a half-initialised token
                // cannot authenticate.
                if (accessToken == null || accessToken.AccessTokenHash == null || accessToken.AccessTokenHash.Length == 0 ||
                    accessToken.AccessTokenSalt == null || accessToken.AccessTokenSalt.Length == 0)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(accessTokenToCheck))
                {
                    return false;
                }

                if (accessToken.ExpirationDateTime != null)
                {
                    // Only the calendar date is compared, so a token expiring at any time on a
                    // given UTC day stays valid until that day ends.
                    if (accessToken.ExpirationDateTime.Value.Date < DateTime.UtcNow.Date)
                    {
                        return false;
                    }
                }

                return PasswordUtils.ArePasswordsEqual(accessToken.AccessTokenHash, accessToken.AccessTokenSalt, accessTokenToCheck);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the user with the given user id
        /// </summary>
        /// <param name="dbUser">The entity db user</param>
        /// <param name="organization">The organization to find the suitable user for</param>
        /// <returns>The corresponding application user</returns>
        public static User GetUser(this DatabaseUser dbUser, Organization organization)
        {
            // A user has at most one organization user per organization that matters here; only
            // the first match is returned.
            return organization == null ? null : dbUser.OrganizationUsers.FirstOrDefault(u => u.ParentOrganization == organization);
        }

        /// <summary>
        /// Returns the project user of current user
        /// </summary>
        /// <param name="dbUser">The entity db user</param>
        /// <param name="project">The project to find the suitable project user for</param>
        /// <returns>If found, the corresponding project user, otherwise null</returns>
        public static ProjectUser GetProjectUser(this DatabaseUser dbUser, Project project)
        {
            return project == null ? null : dbUser.GetProjectUsers().FirstOrDefault(pu => pu.Project == project);
        }

        /// <summary>
        /// Returns the active project user for the given project.
        /// </summary>
        /// <param name="dbUser">The <see cref="DatabaseUser"/>.</param>
        /// <param name="project">The <see cref="Project"/> for which to return the project user.</param>
        /// <returns>The <see cref="ProjectUser"/> for the given project</returns>
        public static ProjectUser GetActiveProjectUser(this DatabaseUser dbUser, Project project)
        {
            ProjectUser projectUser = dbUser.GetProjectUser(project);

            if (projectUser != null && projectUser.IsUserActive())
            {
                return projectUser;
            }

            return null;
        }

        /// <summary>
        ///     Checks if the user can create projects or organizations at the given location.
        /// </summary>
        /// <param name="dbUser">The entity db user</param>
        /// <param name="organization">Te organization to check</param>
        /// <returns>True if the user has the rights to create a project or organization</returns>
        public static bool CanCreateProjectOrOrganizationIn(this DatabaseUser dbUser, Organization organization)
        {
            if (dbUser == null || dbUser.IsDisabled || organization == null)
            {
                return false;
            }

            if (dbUser.IsAdministrator)
            {
                return true;
            }

            User user = dbUser.GetUserInHierarchy(organization);
            if (user != null && user.IsAdministrator)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns if the user can open the project
        /// </summary>
        /// <param name="dbUser">The entity db user</param>
        /// <param name="project">The project to check</param>
        /// <returns>True if user can open project</returns>
        public static bool CanOpenProject(this DatabaseUser dbUser, Project project)
        {
            if (dbUser == null || dbUser.IsDisabled || project == null)
            {
                return false;
            }

            // A retired sample project is not open to everyone; it falls through to the admin
            // check.
            bool isProjectRetired = project.ProjectStatus == ProjectStatusKind.Archived;

            // Case 1 : The model to open is an sample project
            if (!isProjectRetired && project.ProjectKind == ProjectKind.Tutorial)
            {
                return true;
            }

            // Case 2 : The user is admin on the project
            if (dbUser.IsAdminInContext(project))
            {
                return true;
            }

            // Retired projects are open only to admins, even if the user is an active project
            // user.
            if (isProjectRetired)
            {
                return false;
            }

            // Case 3 : The user is project user of the project and not disabled
            ProjectUser projectUser = dbUser.GetProjectUser(project);
            if (projectUser != null && !projectUser.IsDisabled && !project.IsDeleted)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns if the user can open the organization
        /// </summary>
        /// <param name="dbUser">The entity db user</param>
        /// <param name="organization">The organization to check</param>
        /// <returns>True if user can open organization</returns>
        public static bool CanOpenOrganization(this DatabaseUser dbUser, Organization organization)
        {
            if (dbUser == null || dbUser.IsDisabled || organization == null)
            {
                return false;
            }

            // Case 1 : The user is member of the organization
            var user = dbUser.GetUser(organization);
            if (user != null && !user.IsDisabled)
            {
                return true;
            }

            // Case 2 : The user is admin on the organization
            if (dbUser.IsAdminInContext(organization))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether the given user has the rights to edit all database users.
        /// </summary>
        /// <param name="dbUser">The <see cref="DatabaseUser"/> to check for.</param>
        /// <returns><c>True</c> if the given user has the rights to edit all database users, <c>False</c> otherwise.</returns>
        public static bool CanEditDatabaseUsers(this DatabaseUser dbUser)
        {
            if (dbUser == null || dbUser.IsDisabled)
            {
                return false;
            }

            return dbUser.IsAdministrator;
        }

        /// <summary>
        /// Checks whether the given user has the rights to edit users.
        /// </summary>
        /// <param name="dbUser">The <see cref="DatabaseUser"/> to check for.</param>
        /// <param name="organization">The <see cref="Organization"/> the user is in.</param>
        /// <returns><c>True</c> if the given user has the rights to edit all users, <c>False</c> otherwise.</returns>
        public static bool CanEditUsers(this DatabaseUser dbUser, Organization organization)
        {
            if (dbUser == null || dbUser.IsDisabled || organization == null)
            {
                return false;
            }

            return dbUser.IsAdminInContext(organization);
        }

        /// <summary>
        /// Checks whether the given user has the rights to edit project users for the given project.
        /// </summary>
        /// <param name="dbUser">The <see cref="DatabaseUser"/> to check for.</param>
        /// <param name="project">The <see cref="Project"/> the user is in.</param>
        /// <returns><c>True</c> if the given user has the rights to edit project users, <c>False</c> otherwise.</returns>
        public static bool CanEditProjectUsers(this DatabaseUser dbUser, Project project)
        {
            if (dbUser == null || dbUser.IsDisabled || project == null)
            {
                return false;
            }

            return dbUser.IsAdminInContext(project);
        }

        /// <summary>
        /// Walks from the given organization up through its parents and stops at the nearest
        /// organization where the user is a member. A disabled membership there hides any
        /// membership higher up, so it returns null instead of continuing.
        /// </summary>
        private static User GetUserInHierarchy(this DatabaseUser dbUser, Organization organization)
        {
            if (dbUser == null || organization == null || dbUser.OrganizationUsers.Count == 0)
            {
                return null;
            }

            for (Organization organizationSearch = organization;
                organizationSearch != null;
                organizationSearch = organizationSearch.ParentOrganization)
            {
                User user = dbUser.GetUser(organizationSearch);
                if (user != null)
                {
                    // For example, a user disabled in a department but admin in its parent
                    // organization gets no admin rights in the department.
                    return user.IsDisabled ? null : user;
                }
            }

            return null;
        }

        public static IEnumerable<ProjectUser> GetProjectUsers(this DatabaseUser dbUser)
        {
            return dbUser.OrganizationUsers.SelectMany(user => user.ProjectUsers);
        }

        /// <summary>
        /// Returns if the user is admin in the overall context in which the project exists.
        /// </summary>
        /// <param name="dbUser">The entity db user</param>
        /// <param name="project">The project to check for</param>
        /// <returns>True if admin or member with project admin rights</returns>
        public static bool IsAdminInContext(this DatabaseUser dbUser, Project project)
        {
            if (dbUser == null || dbUser.IsDisabled || project == null)
            {
                return false;
            }

            return dbUser.IsAdminInContext(project, dbUser.GetProjectUser(project));
        }

        /// <summary>
        /// Returns if the user is admin in the overall context in which the project exists.
        /// </summary>
        /// <param name="dbUser">The entity db user</param>
        /// <param name="project">The project to check for</param>
        /// <param name="projectUser">The <see cref="ProjectUser"/> for the <see cref="DatabaseUser"/>.</param>
        /// <returns>True if admin or member with project admin rights</returns>
        public static bool IsAdminInContext(this DatabaseUser dbUser, Project project, ProjectUser projectUser)
        {
            if (dbUser == null || dbUser.IsDisabled || project == null)
            {
                return false;
            }

            // Case 1 : User is admin Project
            if (projectUser != null && projectUser.IsUserActive() && projectUser.IsProjectAdministrator)
            {
                return true;
            }

            // Case 2 : user is admin hierarchically overall on the project
            if (dbUser.IsAdminInContext(project.ParentOrganization))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns if the user is admin in the overall context in which the organization exists.
        /// </summary>
        /// <param name="dbUser">The entity db user</param>
        /// <param name="organization">The organization to check for</param>
        /// <returns>True if admin or member</returns>
        public static bool IsAdminInContext(this DatabaseUser dbUser, Organization organization)
        {
            if (dbUser == null || dbUser.IsDisabled || organization == null)
            {
                return false;
            }

            // Case 1 : The user is admin for the system.
            if (dbUser.IsAdministrator)
            {
                return true;
            }

            // Case 2 : The Command comes from an organization, we search this one to know if he is the admin.
            User user = dbUser.GetUserInHierarchy(organization);
            if (user != null && user.IsAdministrator)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether the given user is admin in the overall context and has therefore all rights on the given element.
        /// </summary>
        /// <param name="dbUser">The entity db user</param>
        /// <param name="session">Current session</param>
        /// <param name="element">The element to check for</param>
        /// <returns>True if admin in the overall context</returns>
        public static bool IsAdminInContextOfElement(this DatabaseUser dbUser, RiaSession session, IElement element)
        {
            if (dbUser == null || dbUser.IsDisabled || element == null)
            {
                return false;
            }

            // The element must resolve to a context; without one even a system administrator gets
            // false.
            IElement elementContext = element.TryGetElementContext(session);
            if (elementContext == null)
            {
                return false;
            }

            // Case 1 : User is admin
            if (dbUser.IsAdministrator)
            {
                return true;
            }

            // Case 2 : User is admin in the context of the element.
            if (elementContext is Project projectContext)
            {
                return dbUser.IsAdminInContext(projectContext);
            }

            if (elementContext is Organization organizationContext)
            {
                return dbUser.IsAdminInContext(organizationContext);
            }

            return false;
        }

        /// <summary>
        /// The history entry shares the same hash, salt and timestamp as the new current password,
        /// so the newest history item always matches it.
        /// </summary>
        private static void UpdatePasswordAndAddPasswordToPasswordHistory(this DatabaseUser databaseUser, byte[] passwordHash,
            byte[] passwordSalt)
        {
            DateTime passwordModificationDateTime = DateTime.UtcNow;

            databaseUser.PasswordHash = passwordHash;
            databaseUser.PasswordSalt = passwordSalt;
            databaseUser.PasswordModificationDateTime = passwordModificationDateTime;

            var passwordHistory = new PasswordHistory
            {
                PasswordHash = databaseUser.PasswordHash,
                PasswordSalt = databaseUser.PasswordSalt,
                PasswordModificationDate = passwordModificationDateTime
            };

            databaseUser.AddItemToPasswordHistory(passwordHistory);
        }

        public static List<PasswordHistory> GetPasswordHistoryListInPeriod(this DatabaseUser databaseUser,
            long validationPeriodOfStoredPasswordHistoryInDays)
        {
            var passwordHistortyList = new List<PasswordHistory>();

            if (databaseUser == null)
            {
                return passwordHistortyList;
            }

            // Uses local time while password dates are written in UTC, so the boundary can shift
            // by the UTC offset. For example, 90 days on 1 March keeps entries from 1 December on.
            DateTime oldestPasswordHistoryToKeep = DateTime.Now.Date.AddDays(-validationPeriodOfStoredPasswordHistoryInDays);
            foreach (PasswordHistory passwordHistory in databaseUser.PasswordHistory)
            {
                DateTime? savedPasswordModificationDate = passwordHistory.PasswordModificationDate;

                if (savedPasswordModificationDate == null)
                {
                    continue;
                }

                // Entries with no modification date are never returned.
                if ((DateTime)savedPasswordModificationDate >= oldestPasswordHistoryToKeep)
                {
                    passwordHistortyList.Add(passwordHistory);
                }
            }

            return passwordHistortyList;
        }

        /// <summary>
        /// Deletes a passwordhistory if it is out of date
        /// </summary>
        /// <param name="dbUser">The entity db user</param>
        /// <param name="session">Riasession from the user</param>
        /// <param name="validationPeriodOfStoredPasswordHistoryInDays">Validation period of stored passwordhistory in days</param>
        public static void DeleteOldPasswordHistories(this DatabaseUser dbUser, RiaSession session,
            int validationPeriodOfStoredPasswordHistoryInDays)
        {
            const int defaultValidationPeriodInDays = 180;

            ReadOnlyCollection<PasswordHistory> passwordHistoryList = dbUser.PasswordHistory;
            // The period is never shorter than 180 days: a requested 30 days still keeps 180 days
            // of history, while 365 keeps 365.
            DateTime oldestPasswordHistoryToKeep = (validationPeriodOfStoredPasswordHistoryInDays <= defaultValidationPeriodInDays)
                ? DateTime.Now.Date.AddDays(-defaultValidationPeriodInDays)
                : DateTime.Now.Date.AddDays(-validationPeriodOfStoredPasswordHistoryInDays);
            // Iterates over a copy because session.Delete may change the user's history collection
            // during the loop.
            foreach (PasswordHistory passwordHistory in passwordHistoryList.ToList())
            {
                DateTime? passwordModificationDate = passwordHistory.PasswordModificationDate;

                if (passwordModificationDate == null)
                {
                    continue;
                }

                if ((DateTime)passwordModificationDate < oldestPasswordHistoryToKeep)
                {
                    session.Delete(passwordHistory);
                }
            }
        }

        /// <summary>
        /// Verifies if the last password change date is within the minimum allowable lifetime of a password.
        /// </summary>
        /// <param name="databaseUser">The entity db user</param>
        /// <param name="session">Riasession from the user</param>
        /// <returns>True if last password change date is within the minimum allowable lifetime of a password</returns>
        public static bool MeetsMinimalPasswordAgeRequirementsForPasswordChange(this DatabaseUser databaseUser, RiaSession session)
        {
            DateTime? lastPasswordModificationTime = databaseUser.PasswordModificationDateTime;
            // A user who never changed the password, or missing or disabled settings, never blocks
            // a change.
            if (lastPasswordModificationTime == null)
            {
                return true;
            }

            DataObjects.PasswordSettings globalPasswordSettings = Services.PasswordSettingsService.GetGlobalPasswordSettings(session);
            if (globalPasswordSettings == null)
            {
                return true;
            }
            if (globalPasswordSettings.PasswordHasMinimalAge != true)
            {
                return true;
            }

            var minimalPasswordAgeInDays = globalPasswordSettings.MinimalPasswordAgeInDays ?? 0;
            if (minimalPasswordAgeInDays < 1)
            {
                return true;
            }

            // For example, a change at 1 May 12:00 UTC with a 2-day minimum allows the next change
            // from 3 May 12:00 UTC.
            DateTime minimalValidationDate = ((DateTime)lastPasswordModificationTime).AddDays(minimalPasswordAgeInDays);
            return DateTime.UtcNow >= minimalValidationDate;
        }

        /// <summary>
        /// Verifies if the last password change date is within the maximum allowable lifetime of a password.
        /// </summary>
        /// <param name="databaseUser">The entity db user</param>
        /// <param name="session">Riasession from the user</param>
        /// <param name="passwordVerificationDateTime">Current datetime of password verification</param>
        /// <returns>True if last password change date is within the maximum allowable lifetime of a password</returns>
        public static bool MeetsMaximalPasswordAgeRequirements(this DatabaseUser databaseUser, RiaSession session,
            DateTime passwordVerificationDateTime)
        {
            DateTime? lastPasswordModificationTime = databaseUser.PasswordModificationDateTime;
            if (lastPasswordModificationTime == null)
            {
                return true;
            }

            DataObjects.PasswordSettings globalPasswordSettings = Services.PasswordSettingsService.GetGlobalPasswordSettings(session);
            if (globalPasswordSettings == null)
            {
                return true;
            }
            if (globalPasswordSettings.PasswordHasMaximalAge != true)
            {
                return true;
            }

            var maximalPasswordAgeInDays = globalPasswordSettings.MaximalPasswordAgeInDays ?? 0;
            if (maximalPasswordAgeInDays < 1)
            {
                return true;
            }

            // For example, a 90-day maximum checked on 1 June accepts a password changed on or
            // after 3 March at the same time of day.
            DateTime mustBeGreaterThanThisDate = passwordVerificationDateTime.AddDays(-maximalPasswordAgeInDays);
            return (DateTime)lastPasswordModificationTime >= mustBeGreaterThanThisDate;
        }

        /// <summary>
        /// Verifies if any temporary authentication secret is configured
        /// </summary>
        /// <param name="databaseUser">The entity db user</param>
        /// <returns>True if a temporary authentication secret is configured</returns>
        public static bool IsTemporaryAuthenticationSecretConfigured(this DatabaseUser databaseUser)
        {
            if (databaseUser == null)
            {
                return false;
            }

            if (databaseUser.TemporaryTwoFactorAuthenticationSecret == null)
            {
                return false;
            }

            if (databaseUser.TemporaryTwoFactorAuthenticationSecret.Length == 0)
            {
                return false;
            }

            // Only an existence check; whether the expiration date has already passed is not
            // tested here.
            return databaseUser.TemporaryTwoFactorAuthenticationSecretExpirationDateTime != null;
        }
    }
}
