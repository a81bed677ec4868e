/*
 * Handles user administration on the server side. ExecuteCommand maps an operation id to one
 * handler, and each handler takes the session, an optional context entity, the input view datas
 * and filters, then returns a ViewData or null. The handlers cover several kinds of data:
 * organization users (a User tied to a DatabaseUser and a parent Organization), database users
 * with their logins, password hashes and Active Directory SIDs, project users, named-user
 * licenses, Active Directory import driven by task configuration XML, password reset and access
 * tokens. Most write handlers first load the caller's own DatabaseUser from the session and check
 * a CanEdit... right. Existing database users are matched by SID first and then by login, ignoring
 * case. Changes are written with session.SaveOrUpdate, and only some handlers also call Flush.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ActiveDirectoryImport;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Interfaces;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.DataObjects;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Import;
using log4net;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    /// <summary>
    /// The class holds no per-instance state: its only fields are two constants and the static
    /// logger. All data arrives through the session and arguments on each call, so one instance can
    /// serve any number of calls.
    /// </summary>
    public class DatabaseUserService : IModelService
    {
        /// <summary>
        /// The id clients reach this service by: the full name of the class.
        /// </summary>
        public const string ModelServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";

        // Disabled in active directory
        private const int ACCOUNTDISABLED = 0x0002;

        #region IModelService members

        /// <summary>
        /// Compares operationId against fixed strings with ordinary string equality, so the match
        /// is exact and case-sensitive. All four arguments go unchanged to the chosen handler, and
        /// its result is returned as is, which is null for many write operations. Any id not
        /// listed, including null, reaches the final branch and throws with the id in the message,
        /// so a new operation needs both a handler and a branch here.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;

            if (operationId == "QueryUsers")
            {
                resultViewData = QueryUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteUser")
            {
                resultViewData = DeleteUser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefreshUsers")
            {
                resultViewData = RefreshUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateUser")
            {
                resultViewData = UpdateUser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateUser")
            {
                resultViewData = CreateUser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InitializeUserDialog")
            {
                resultViewData = InitializeUserDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InitializeAvailableDatabaseUserDialog")
            {
                resultViewData = InitializeAvailableDatabaseUserDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddUsers")
            {
                resultViewData = AddUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefreshDatabaseUsers")
            {
                resultViewData = RefreshDatabaseUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateDatabaseUser")
            {
                resultViewData = CreateDatabaseUser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateDatabaseUser")
            {
                resultViewData = UpdateDatabaseUser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryDatabaseUsers")
            {
                resultViewData = QueryDatabaseUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteDatabaseUser")
            {
                resultViewData = DeleteDatabaseUser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertDatabaseUsers")
            {
                resultViewData = InsertDatabaseUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertUsers")
            {
                resultViewData = InsertUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteDatabaseUsers")
            {
                resultViewData = DeleteDatabaseUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteUsers")
            {
                resultViewData = DeleteUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ImportUsersFromActiveDirectory")
            {
                resultViewData = ImportUsersFromActiveDirectory(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryActiveDirectoryImportSettings")
            {
                resultViewData = QueryActiveDirectoryImportSettings(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateActiveDirectoryImportSettings")
            {
                resultViewData = UpdateActiveDirectoryImportSettings(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySelectDomainUsersDialog")
            {
                resultViewData = QuerySelectDomainUsersDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RemoveNamedUserLicenseAssignment")
            {
                resultViewData = RemoveNamedUserLicenseAssignment(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AssignNamedUserLicense")
            {
                resultViewData = AssignNamedUserLicense(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryLicenseManagementView")
            {
                resultViewData = QueryLicenseManagementView(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InitializeDatabaseUserDialogForAssigningNameUserLicense")
            {
                resultViewData = InitializeDatabaseUserDialogForAssigningNameUserLicense(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryLicenseReportView")
            {
                resultViewData = QueryLicenseReportView(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InitializeDatabaseUserDialog")
            {
                resultViewData = InitializeDatabaseUserDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InitializeProjectUserDialog")
            {
                resultViewData = InitializeProjectUserDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateProjectUser")
            {
                resultViewData = CreateProjectUser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InitializeSelectDatabaseUsersDialog")
            {
                resultViewData = InitializeSelectDatabaseUsersDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ResetPassword")
            {
                resultViewData = ResetPassword(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateAccessToken")
            {
                resultViewData = CreateAccessToken(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return resultViewData;
        }

        /// <summary>
        /// Has no return value: a rule break shows up only as an exception. Under password login
        /// the password must be non-empty. Under Windows authentication the password is ignored,
        /// and the domain is asked about the login only when the last flag is true. The single-user
        /// creators (CreateDatabaseUser, both CreateUser paths from the dialog, CreateProjectUser)
        /// pass true. InsertDatabaseUsers and InsertUsers pass false, so batch inserts skip the
        /// domain lookup.
        /// </summary>
        private void ValidateUserData(string login, string password, bool windowsAuthentification, bool checkDomainAuthenticationPossibleIfIsWinAuth)
        {
            if (!windowsAuthentification && string.IsNullOrEmpty(password))
            {
                throw new Exception(string.Format("_MESSAGE_|WorkspaceServices_Exceptions_ServerAuthNeedsPassword"));
            }

            if (windowsAuthentification && checkDomainAuthenticationPossibleIfIsWinAuth)
            {
                ActiveDirectoryAccountManagementService.CheckDomainAuthenticationPossibleEx(login);
            }
        }

        /// <summary>
        /// Builds a backslash-separated path from the element's owners, root first; the element's
        /// own name is not included. Owners with an empty or null name become " - ". For example,
        /// an element owned by "Team", which is owned by "Org", yields "Org\Team". A null element,
        /// or an element with no owner, yields an empty string rather than null.
        /// </summary>
        private string CalculateOwnerPath(IElement element)
        {
            if (element == null)
            {
                return string.Empty;
            }
            var path = new List<string>();
            for (var current = element.Owner; current != null; current = current.Owner)
            {
                if (string.IsNullOrEmpty(current.Name))
                {
                    path.Add(" - ");
                }
                else
                {
                    path.Add(current.Name);
                }
            }

            if (path.Count == 0)
            {
                return string.Empty;
            }

            // The loop collects names from the nearest owner upward, so reversing the list puts
            // the outermost owner first before joining.
            path.Reverse();
            return string.Join("\\", path);
        }

        /// <summary>
        /// Runs an NHibernate criteria query over DatabaseUser rows. When disabled users are
        /// excluded, the IsDisabled = false restriction is added to the query, so the filtering
        /// happens in the database rather than in memory. Callers that count licenses or build
        /// selection lists pass false. Callers that check login uniqueness or match existing
        /// accounts pass true, so disabled accounts still block a duplicate login and can still be
        /// found again.
        /// </summary>
        public static IList<DatabaseUser> GetDatabaseUsers(RiaSession session, bool includeDisabledUsers)
        {
            var nHibernateSession = session.GetNHibernateSession();
            var criteria = nHibernateSession.CreateCriteria(typeof(DatabaseUser));

            if (!includeDisabledUsers)
            {
                criteria = criteria.Add(Restrictions.Eq(nameof(DatabaseUser.IsDisabled), false));
            }

            return criteria.List<DatabaseUser>();
        }

        #endregion

        #region User Command

        /// <summary>
        /// Reads the organization id from the first input view data's EntityId; an empty input
        /// sequence throws before any lookup. The caller must not be disabled. IsAdministrativeMode
        /// tells the client whether the caller may edit users of this organization. The list itself
        /// holds the organization's users that are not disabled.
        /// </summary>
        public ViewData QueryUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (inputViewDatas.Count() == 0)
            {
                throw new ArgumentException("QueryUsers has no input");
            }

            var organization = EntityService.QueryEntity<Organization>(session, inputViewDatas.FirstOrDefault().EntityId);

            var editUserDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (editUserDatabaseUser.IsDisabled)
            {
                throw new Exception("User executing QueryUsers is no more accessible.");
            }

            // Starts from an empty UsersViewData (no entity, depth 0), which is then filled by
            // hand with the mode flag and the user list.
            var result = ViewDataServiceFactory.QueryViewData<UsersViewData>(session, null, 0);
            result.IsAdministrativeMode = editUserDatabaseUser.CanEditUsers(organization);

            var designatedUsers = GetOrganizationUsers(organization);

            result.Users = ViewDataServiceFactory.QueryViewDataCollection<UserViewData>(session, designatedUsers, 0);
            return result;
        }

        /// <summary>
        /// Returns the same content as QueryUsers, but with a fixed input layout. Index 0 must be a
        /// UsersViewData, whose InstanceId is copied to the result. Index 1 must be a view data
        /// whose EntityTypeId is the full type name of Organization. Either one missing or of the
        /// wrong kind throws ArgumentException before the database is touched.
        /// </summary>
        public ViewData RefreshUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            var userViewData = inputViewDatas.FirstOrDefault() as UsersViewData;
            var organizationViewData = inputViewDatas.ElementAtOrDefault(1);
            if (userViewData == null)
            {
                throw new ArgumentException("wrong InputViewData for RefreshUsers service method. UsersViewData expected.");
            }

            if (organizationViewData == null || organizationViewData.EntityId.EntityTypeId != typeof(Organization).FullName)
            {
                throw new ArgumentException("wrong InputViewData for RefreshUsers service method. ViewData with EntityTypeId Organization expected.");
            }

            var organization = EntityService.QueryEntity<Organization>(session, organizationViewData.EntityId);

            var editUserDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (editUserDatabaseUser.IsDisabled)
            {
                throw new Exception("User executing RefreshDatabaseUsers is no more accessible.");
            }

            var result = ViewDataServiceFactory.QueryViewData<UsersViewData>(session, null, 0);
            result.IsAdministrativeMode = editUserDatabaseUser.CanEditUsers(organization);

            var designatedUsers = GetOrganizationUsers(organization);

            result.Users = ViewDataServiceFactory.QueryViewDataCollection<UserViewData>(session, designatedUsers, 0);
            result.InstanceId = userViewData.InstanceId;
            return result;
        }

        /// <summary>
        /// Returns a deferred LINQ filter over the organization's Users collection, so it is
        /// evaluated only when QueryViewDataCollection enumerates it. Only the User's own
        /// IsDisabled flag is tested here. A user whose DatabaseUser is disabled is still listed,
        /// unlike GetUsers with includeDisabledUsers false, which checks both flags.
        /// </summary>
        private IEnumerable<User> GetOrganizationUsers(Organization organization)
        {
            return organization.Users.Where(cur => cur.IsDisabled == false);
        }

        /// <summary>
        /// Two kinds of caller may update a User: one who can edit users of the user's
        /// organization, or the account owner editing their own User (same DatabaseUser).
        /// UpdateUserData first applies the login, email, root path, admin flag and password rules.
        /// UpdateViewData then maps the rest of the dialog onto the entity. The user is then saved
        /// and flushed, and re-read at depth 1 with the dialog's InstanceId.
        /// </summary>
        public ViewData UpdateUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            var dialogViewData = inputViewDatas.FirstOrDefault() as UserDialogData;
            if (dialogViewData == null)
            {
                throw new Exception("wrong InputViewData for UpdateUser service method. UserViewData expected.");
            }

            var user = EntityService.QueryEntity<User>(session, dialogViewData.EntityId);
            var databaseUser = SessionExtension.GetDatabaseUser(session);
            // The condition needs both parts false to pass. Example: a non-admin whose
            // DatabaseUser equals user.DatabaseUser may proceed, while a non-admin editing someone
            // else is refused.
            if (!databaseUser.CanEditUsers(user.ParentOrganization) && databaseUser != user.DatabaseUser)
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", databaseUser.Login));
            }

            UpdateUserData(session, dialogViewData, databaseUser, user);

            // Only a MultiUserException raised by UpdateViewData is turned into the "try reload"
            // message. The EntityDeleted exception from UpdateUserData above lies outside this try
            // and propagates unchanged.
            try
            {
                ViewDataServiceFactory.UpdateViewData(session, user, dialogViewData);
            }
            catch (MultiUserException)
            {
                throw new Exception("_MESSAGE_|CoreComponent_Exceptions_MultiUserExceptionTryReload");
            }

            session.SaveOrUpdate(user);

            // Flushes before re-reading, so the returned dialog data reflects what was just
            // written and any database error appears in this call.
            session.Flush();

            var result = ViewDataServiceFactory.QueryViewData<UserDialogData>(session, user, 1);
            result.InstanceId = dialogViewData.InstanceId;
            return result;
        }

        private void UpdateUserData(RiaSession session, UserDialogData dialogViewData, DatabaseUser editingUser, User userToUpdate)
        {
            // A null User, a User that is not yet persistent, or a disabled User is treated as
            // deleted by another session, and the request is rejected as a multi-user conflict.
            if (userToUpdate == null || userToUpdate.IsEntityPersistent == false || userToUpdate.IsDisabled)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            var databaseUserIdentityKey = dialogViewData.DatabaseUserLogin;
            var databaseUsers = GetDatabaseUsers(session, true);
            var windowsAuthentification = dialogViewData.IsWindowsAuthenticationMode;

            // Uniqueness is checked against all database users, disabled ones included, and the
            // user's own DatabaseUser is excluded by Id. Renaming to a login held by any other
            // account throws before any field is changed.
            AssertUserLoginIsUnique(userToUpdate.DatabaseUser, databaseUserIdentityKey, databaseUsers);

            // The domain is asked about the login only when the login actually changes under
            // Windows authentication. Saving an unchanged Windows login does not contact the
            // domain.
            if (dialogViewData.DatabaseUserLogin != userToUpdate.DatabaseUser.Login)
            {
                if (windowsAuthentification)
                {
                    ActiveDirectoryAccountManagementService.CheckDomainAuthenticationPossibleEx(dialogViewData.DatabaseUserLogin);
                }
            }

            userToUpdate.DatabaseUser.EMail = dialogViewData.DatabaseUserEMail;
            userToUpdate.DefaultRootPath = dialogViewData.DefaultRootPath;


            // Only editors with CanEditUsers on the user's organization may change
            // IsAdministrator. A user editing their own record without that right keeps the stored
            // admin flag, whatever the dialog sends.
            var isCurrentUserAdmin = (editingUser.CanEditUsers(userToUpdate.ParentOrganization));
            if (isCurrentUserAdmin)
            {
                // Falls userrights geändert wurden, muss die aktualisierung des Boards noch erfolgen
                var userRightsChanged = (userToUpdate.IsAdministrator != dialogViewData.IsAdministrator);
                userToUpdate.IsAdministrator = dialogViewData.IsAdministrator;

                if (userRightsChanged)
                {
                    // A change of admin flag can change which projects and organizations the user
                    // may open. The user's board is therefore pruned of tiles they can no longer
                    // reach.
                    RefreshUserBoard(session, userToUpdate.DatabaseUser);

                }
            }

            userToUpdate.DatabaseUser.Login = dialogViewData.DatabaseUserLogin;
            userToUpdate.DatabaseUser.FullName = dialogViewData.DatabaseUserFullName;

            // Under password login, an empty password in the dialog keeps the existing hash; a
            // non-empty one replaces hash and salt. Switching to Windows authentication clears
            // both, so the account can no longer log in with a password.
            if (!windowsAuthentification)
            {
                if (!string.IsNullOrEmpty(dialogViewData.Password))
                {
                    userToUpdate.DatabaseUser.UpdatePasswordHash(dialogViewData.Password);
                }
            }
            else
            {
                userToUpdate.DatabaseUser.PasswordHash = null;
                userToUpdate.DatabaseUser.PasswordSalt = null;
            }

            // Asks for a revision of the DatabaseUser to be created when the transaction commits,
            // not now. Any changes made to it later in the same transaction are therefore part of
            // that revision.
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, userToUpdate.DatabaseUser);
        }

        /// <summary>
        /// Expects a UserDialogData whose OwnerEntityId names the target Organization, and a caller
        /// who can edit users of that organization. Creation runs with the domain check on.
        /// BooleanResult reports whether the login matched an existing DatabaseUser; in that case
        /// the account was updated and linked instead of being created.
        /// </summary>
        public ViewData CreateUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            var dialogViewData = inputViewDatas.FirstOrDefault() as UserDialogData;

            if (dialogViewData == null)
            {
                throw new Exception("wrong InputViewData for CreateUser service method. UserDialogData expected.");
            }

            if (dialogViewData.OwnerEntityId == null)
            {
                throw new ArgumentNullException(nameof(dialogViewData.OwnerEntityId));
            }


            var organization = EntityService.QueryEntity<Organization>(session, dialogViewData.OwnerEntityId);
            var editUserDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (!editUserDatabaseUser.CanEditUsers(organization))
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editUserDatabaseUser.Login));
            }

            bool windowsAuthentification;
            bool isExisitingDatabaseUser;
            // In this Operation, this check isn't necessary if sid in database or not.
            CreateUser(session, organization, dialogViewData, true, out windowsAuthentification, out isExisitingDatabaseUser);

            return new ResultViewData
            {
                BooleanResult = isExisitingDatabaseUser
            };
        }

        /// <summary>
        /// Uses 8 hours as the daily working time: TimeSpan.FromHours(8).Ticks is 288,000,000,000
        /// ticks at 100 ns per tick.
        /// </summary>
        internal static void SetDefaultCalendar(User user)
        {
            SetDefaultCalendar(user, TimeSpan.FromHours(8).Ticks);
        }

        /// <summary>
        /// Builds a Calendar owned by the user, with the given working time per day, and adds one
        /// WorkingWeekday for every Weekday value except Saturday and Sunday. Nothing is saved here
        /// and the new objects are not kept in locals. Every caller saves the user afterwards.
        /// </summary>
        internal static void SetDefaultCalendar(User user, long availableWorkingTimeInTicks)
        {
            var calendar = new Calendar
            {
                User = user,
                AvailableWorkingTime = availableWorkingTimeInTicks,
                AvailableWorkingTimeUnit = TimeUnit.Day
            };

            // Enum.GetValues returns every member of Weekday. A weekday is added as a working day
            // unless it is Saturday or Sunday.
            foreach (Weekday weekday in Enum.GetValues(typeof(Weekday)))
            {
                if (weekday != Weekday.Sunday && weekday != Weekday.Saturday)
                {
                    new WorkingWeekday()
                    {
                        Calendar = calendar,
                        Weekday = weekday
                    };
                }
            }
        }

        /// <summary>
        /// Creates or updates a database user from UserDialogData inside Database, aswell as creating an user.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="userDialogData"> Object with all Datas the user will have</param>
        /// <param name="checkDomainAuthenticationPossibleIfIsWinAuth"></param>
        /// <param name="windowsAuthentification"></param>
        private User CreateUser(RiaSession session, UserDialogData userDialogData, bool checkDomainAuthenticationPossibleIfIsWinAuth, out bool windowsAuthentification)
        {
            // Unlike the organization overload, this one only validates the input, creates or
            // updates the DatabaseUser, and builds an unsaved User. It sets no organization,
            // calendar, rights, region or view settings. InsertUsers supplies those and saves the
            // user. The DatabaseUser, by contrast, is already saved inside
            // CreateOrUpdateDatabaseUser, and whether it existed before is not reported to the
            // caller.
            windowsAuthentification = userDialogData.IsWindowsAuthenticationMode;
            ValidateUserData(userDialogData.DatabaseUserLogin, userDialogData.Password, windowsAuthentification, checkDomainAuthenticationPossibleIfIsWinAuth);

            bool isExisitingDatabaseUser;
            var databaseUser = CreateOrUpdateDatabaseUser(session, userDialogData, windowsAuthentification, out isExisitingDatabaseUser);

            var user = new User
            {
                IsAdministrator = userDialogData.IsAdministrator,
                DefaultRootPath = userDialogData.DefaultRootPath,
                Name = string.Empty,
                StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(User)),
                DatabaseUser = databaseUser,
                ExportImportRights = ExportImportRights.All
            };

            return user;
        }


        /// <summary>
        /// Creates or updates a database user from UserDialogData inside Database, aswell as creating an user for the given organization.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="parentOrganization"> The organization where the user will be created.</param>
        /// <param name="userDialogData"> Object with all Datas the user will have</param>
        /// <param name="checkDomainAuthenticationPossibleIfIsWinAuth"></param>
        /// <param name="windowsAuthentification"></param>
        /// <param name="isExisitingDatabaseUser">Indicates if Database user existed before.</param>
        private void CreateUser(RiaSession session, Organization parentOrganization, UserDialogData userDialogData, bool checkDomainAuthenticationPossibleIfIsWinAuth, out bool windowsAuthentification, out bool isExisitingDatabaseUser)
        {
            // Runs in a fixed order: validate, create or update and save the DatabaseUser, resolve
            // the root path, build and save the User, assign a cost center, then save hourly
            // rates, tab settings and the revision request. The DatabaseUser must exist before the
            // User is built because the User references it. Validation comes first so that a
            // password-login user without a password never creates a DatabaseUser.
            windowsAuthentification = userDialogData.IsWindowsAuthenticationMode;
            ValidateUserData(userDialogData.DatabaseUserLogin, userDialogData.Password, windowsAuthentification, checkDomainAuthenticationPossibleIfIsWinAuth);

            var databaseUser = CreateOrUpdateDatabaseUser(session, userDialogData, windowsAuthentification, out isExisitingDatabaseUser);

            string defaultPath;
            LoadDefaultUserSettings(session, out defaultPath);

            // A blank or whitespace-only root path is replaced by the configured default. This
            // writes into the incoming dialog data as well, so the caller's object holds the
            // resolved path afterwards.
            if (string.IsNullOrWhiteSpace(userDialogData.DefaultRootPath))
            {
                userDialogData.DefaultRootPath = defaultPath;
            }

            // Export/import rights come from the dialog only when OverrideExportImportRights is
            // set; otherwise the InheritedRights value in the dialog is used. The override flag
            // itself is stored too, so the two fields stay consistent.
            var user = new User
            {
                Rights = userDialogData.Rights,
                IsAdministrator = userDialogData.IsAdministrator,
                DefaultRootPath = userDialogData.DefaultRootPath,
                Name = string.Empty,
                StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(User)),
                DatabaseUser = databaseUser,
                ExportImportRights = userDialogData.OverrideExportImportRights ? userDialogData.ExportImportRights : userDialogData.InheritedRights,
                OverrideExportImportRights = userDialogData.OverrideExportImportRights,
                GeographicalRegion = EntityService.QueryEntity<GeographicalRegion>(session, userDialogData.GeographicalRegionId),
                ParentOrganization = parentOrganization
            };

            SetDefaultCalendar(user);

            // Element state (extra element properties from the dialog) is mapped onto the new User
            // only when the dialog carries one; otherwise the defaults set above remain.
            if (userDialogData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, user, userDialogData.Element);
            }

            session.SaveOrUpdate(user);

            // Runs after SaveOrUpdate, so the cost-center assignment works on a User already
            // attached to the session.
            CostCenterService.AssignUserAutomatically(session, user);

            // Keeps only the items that really are HourlyRateViewData and passes them, with the
            // user's HourlyRates collection, to SaveOwnedEntityList so the rates end up owned by
            // this User.
            var hourlyRates = new ViewDataCollection<HourlyRateViewData>(userDialogData.HourlyRates.Items.OfType<HourlyRateViewData>().ToList());
            ViewDataServiceFactory.SaveOwnedEntityList<HourlyRate, HourlyRateViewData>(session, user, user.HourlyRates, hourlyRates);

            SettingsServices.UpdateViewSettings(session, userDialogData.TabPositionSettings, userDialogData.GetType());
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, user.DatabaseUser);
        }

        /// <summary>
        /// Handles the DatabaseUserDialogData path used by CreateDatabaseUser and
        /// InsertDatabaseUsers. An account is matched by SID or login, or else a new one is
        /// created. Core fields are then written, the named-user license limit is enforced, the
        /// password is hashed for password-login accounts, and the remaining dialog fields are
        /// mapped after the save.
        /// </summary>
        private void CreateOrUpdateDatabaseUser(RiaSession session, DatabaseUserDialogData databaseUserDialogData)
        {
            var databaseUserIdentityKey = databaseUserDialogData.Login;
            string sid = null;
            // The success flag is ignored. sid keeps whatever the lookup produced, null when the
            // login is not found in the directory, and that value is written to
            // ActiveDirectorySecurityIdentifier below on both the new and the matched account.
            ActiveDirectoryAccountManagementService.TryGetObjectSidForADUser(databaseUserIdentityKey, out sid);

            // Matches by SID first and then by case-insensitive login, disabled accounts included.
            // Creating an account whose login already exists therefore updates that account
            // instead of adding a second one.
            var databaseUser = GetExistingDatabaseUser(session, databaseUserIdentityKey);

            if (databaseUser == null)
            {
                databaseUser = new DatabaseUser
                {
                    Name = string.Empty,
                    StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(DatabaseUser)),
                    ExportImportRights = ExportImportRights.All
                };
            }

            databaseUser.Login = databaseUserDialogData.Login;
            databaseUser.CanLogin = databaseUserDialogData.CanLogin;
            databaseUser.FullName = databaseUserDialogData.FullName;
            databaseUser.EMail = databaseUserDialogData.EMail;

            // Initials, mobile and phone are written only when the dialog has a non-empty value.
            // An empty field keeps what the account already stores; login, name, email, admin flag
            // and photo are always overwritten.
            if (!string.IsNullOrEmpty(databaseUserDialogData.Initials))
            {
                databaseUser.Initials = databaseUserDialogData.Initials;
            }

            if (!string.IsNullOrEmpty(databaseUserDialogData.Mobile))
            {
                databaseUser.Mobile = databaseUserDialogData.Mobile;
            }

            if (!string.IsNullOrEmpty(databaseUserDialogData.Phone))
            {
                databaseUser.Phone = databaseUserDialogData.Phone;
            }

            databaseUser.IsAdministrator = databaseUserDialogData.IsAdministrator;
            databaseUser.IsNamedUserLicenseAssigned = databaseUserDialogData.IsNamedUserLicenseAssigned;
            databaseUser.Photo = databaseUserDialogData.Photo;
            databaseUser.ActiveDirectorySecurityIdentifier = sid;

            // Counts enabled accounts that already hold a named-user license and refuses when the
            // count has reached the local license total. Example: with 5 licenses and 5 assigned,
            // the message gets "6|5"; with 0 licenses a separate "none available" message is used.
            // The check runs whenever the dialog asks for a license, whether or not this account
            // held one before.
            if (databaseUserDialogData.IsNamedUserLicenseAssigned)
            {
                int assignNamedUserLicensesCount = GetDatabaseUsers(session, false).Where(dbu => dbu.IsNamedUserLicenseAssigned == true).Count();
                if (assignNamedUserLicensesCount >= RiaService.CountOfLocalNamedUserLicenses)
                {
                    if (RiaService.CountOfLocalNamedUserLicenses == 0)
                    {
                        throw new LicenseException("_MESSAGE_|BackstageServices_Exceptions_NoNamedUserLicensesAvailable");
                    }
                    else
                    {
                        throw new LicenseException(string.Format("_MESSAGE_|BackstageServices_Exceptions_AllNamedUserLicensesAreAlreadyAssigned|{0}|{1}", assignNamedUserLicensesCount + 1, RiaService.CountOfLocalNamedUserLicenses));
                    }
                }
            }

            // Only password-login accounts get a new hash here. Both callers ran ValidateUserData
            // first, so the password is known to be non-empty at this point. Windows accounts keep
            // whatever hash they had.
            if (!databaseUserDialogData.IsWindowsAuthenticationMode)
            {
                DatabaseUserExtension.UpdatePasswordHash(databaseUser, databaseUserDialogData.Password);
            }

            // The entity is saved first, so it is attached to the session when UpdateViewData maps
            // the remaining dialog properties onto it.
            session.SaveOrUpdate(databaseUser);
            ViewDataServiceFactory.UpdateViewData(session, databaseUser, databaseUserDialogData);
        }

        /// <summary>
        /// Loads all database users, disabled ones included. When the login resolves to a directory
        /// SID, an account with that SID wins, compared case-insensitively. Otherwise, or when no
        /// account has that SID, the first login match ignoring case is returned, so "ADMIN" finds
        /// "admin". Returns null when neither matches.
        /// </summary>
        private DatabaseUser GetExistingDatabaseUser(RiaSession session, string login)
        {
            var databaseUsers = GetDatabaseUsers(session, true);
            string sid;
            if (ActiveDirectoryAccountManagementService.TryGetObjectSidForADUser(login, out sid))
            {
                return
                    databaseUsers.FirstOrDefault(
                        user => user.ActiveDirectorySecurityIdentifier != null &&
                        user.ActiveDirectorySecurityIdentifier.Equals(sid, StringComparison.InvariantCultureIgnoreCase)) ??
                    databaseUsers.FirstOrDefault(user => user.Login.Equals(login, StringComparison.OrdinalIgnoreCase));
            }
            return databaseUsers.FirstOrDefault(user => user.Login.Equals(login, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Handles the UserDialogData path. A matched account gets login, full name and email
        /// overwritten, and initials, mobile and phone only when non-empty. Its SID is set from the
        /// lookup, but its password and CanLogin are left as they were. A new account gets CanLogin
        /// true, all contact fields and the SID, plus a password hash unless Windows authentication
        /// is chosen. Both kinds of account are saved before returning.
        /// </summary>
        private DatabaseUser CreateOrUpdateDatabaseUser(RiaSession session, UserDialogData userDialogData, bool windowsAuthentification, out bool isExistingDatabaseUser)
        {
            DatabaseUser databaseUser = null;

            var databaseUserIdentityKey = userDialogData.DatabaseUserLogin;
            string sid = null;
            // As in the other overload, the lookup result is ignored and sid stays null when the
            // directory has no such login.
            ActiveDirectoryAccountManagementService.TryGetObjectSidForADUser(userDialogData.DatabaseUserLogin, out sid);

            var existingDatabaseUser = GetExistingDatabaseUser(session, databaseUserIdentityKey);
            isExistingDatabaseUser = existingDatabaseUser != null;
            if (isExistingDatabaseUser)
            {
                databaseUser = existingDatabaseUser;

                databaseUser.Login = userDialogData.DatabaseUserLogin;
                databaseUser.FullName = userDialogData.DatabaseUserFullName;
                databaseUser.EMail = userDialogData.DatabaseUserEMail;

                if (!string.IsNullOrEmpty(userDialogData.DatabaseUserInitials))
                {
                    databaseUser.Initials = userDialogData.DatabaseUserInitials;
                }

                if (!string.IsNullOrEmpty(userDialogData.DatabaseUserMobile))
                {
                    databaseUser.Mobile = userDialogData.DatabaseUserMobile;
                }

                if (!string.IsNullOrEmpty(userDialogData.DatabaseUserPhone))
                {
                    databaseUser.Phone = userDialogData.DatabaseUserPhone;
                }
                databaseUser.ActiveDirectorySecurityIdentifier = sid;
            }
            else
            {
                databaseUser = new DatabaseUser
                {
                    Login = userDialogData.DatabaseUserLogin,
                    FullName = userDialogData.DatabaseUserFullName,
                    CanLogin = true,
                    Name = string.Empty,
                    StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(DatabaseUser)),
                    ExportImportRights = ExportImportRights.All,
                    EMail = userDialogData.DatabaseUserEMail,
                    Initials = userDialogData.DatabaseUserInitials,
                    Mobile = userDialogData.DatabaseUserMobile,
                    Phone = userDialogData.DatabaseUserPhone,
                    ActiveDirectorySecurityIdentifier = sid
                };

                if (!windowsAuthentification)
                {
                    databaseUser.UpdatePasswordHash(userDialogData.Password);
                }
            }

            session.SaveOrUpdate(databaseUser);

            return databaseUser;
        }

        /// <summary>
        /// Starts from the product's built-in default path, then looks for a GlobalSettingGroup
        /// named "ProjectSettings". UniqueResult expects at most one such group. Every setting
        /// named "DefaultUserPath" (case ignored) overwrites the path, so the last one in the
        /// collection wins. The stored value is used as is, even if it is empty.
        /// </summary>
        internal static void LoadDefaultUserSettings(RiaSession session, out string defaultPath)
        {
            defaultPath = UserExtension.GetDefaultProductPath();

            var criteria = session.GetNHibernateSession().CreateCriteria(typeof(GlobalSettingGroup));
            criteria.Add(Restrictions.Eq("Name", "ProjectSettings"));

            var globalSettingGroup = criteria.UniqueResult<GlobalSettingGroup>();
            if (globalSettingGroup != null)
            {
                foreach (GlobalSetting gl in globalSettingGroup.GlobalSettings)
                {
                    if (String.Compare(gl.Name, "DefaultUserPath", StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        defaultPath = gl.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Uses a direct cast, so a first input of another view data type throws
        /// InvalidCastException; an empty input starts a blank dialog. A set EntityId loads an
        /// existing User. Otherwise the blank dialog is filled for the organization named by
        /// OwnerEntityId: default path, element state, the organization's region, the caller's tab
        /// positions and password rules. Both paths end by adding the list of all geographical
        /// regions.
        /// </summary>
        public ViewData InitializeUserDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var oldDialogViewData = (UserDialogData)inputViewDatas.FirstOrDefault();

            if (oldDialogViewData == null)
            {
                oldDialogViewData = new UserDialogData();
            }

            string defaultPath;
            LoadDefaultUserSettings(session, out defaultPath);

            UserDialogData result = null;
            // For an existing user, InitUserDialog may fill in and flush a missing root path, so
            // opening the dialog can write to the database.
            if (oldDialogViewData.EntityId != null)
            {
                result = InitUserDialog(session, oldDialogViewData.EntityId, defaultPath);
            }

            // new User
            else
            {
                var organization = EntityService.QueryEntity<Organization>(session, oldDialogViewData.OwnerEntityId);

                oldDialogViewData.DefaultRootPath = defaultPath;
                oldDialogViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, organization, typeof(User), 1, filter);
                if (organization.GeographicalRegion != null)
                {
                    oldDialogViewData.GeographicalRegionId = EntityService.GetEntityId(session, organization.GeographicalRegion);
                }

                // A disabled caller is rejected only on the new-user path. The existing-user path
                // above does not look at the caller.
                var databaseUser = SessionExtension.GetDatabaseUser(session);
                if (databaseUser.IsDisabled)
                {
                    throw new Exception("DatabaseUser is disabled.");
                }

                oldDialogViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, oldDialogViewData.GetType());
                result = oldDialogViewData;
                PasswordSettingsService.InitPasswordSettingsView(result, session);
            }

            var geographicalRegions = session.GetNHibernateSession().CreateCriteria<GeographicalRegion>().List<GeographicalRegion>();
            result.AllAvailableGeographicalRegions = ViewDataServiceFactory.QueryViewDataCollection<GeographicalRegionViewData>(session, geographicalRegions, 0);

            return result;
        }

        /// <summary>
        /// The context entity must be the User to delete, and the caller needs CanEditUsers on its
        /// organization. Project memberships are removed first, then the User is removed and the
        /// session flushed. The board of the former DatabaseUser is pruned afterwards. Returns null
        /// on success.
        /// </summary>
        public ViewData DeleteUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            var deleteUser = contextEntity as User;
            if (deleteUser == null)
            {
                throw new ArgumentException("'contextEntity' is not User.");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            var editUserDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (!editUserDatabaseUser.CanEditUsers(deleteUser.ParentOrganization))
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editUserDatabaseUser.Login));
            }

            var databaseUser = deleteUser.DatabaseUser;
            // The Flush is inside the try so that database constraint failures appear here. Any
            // exception from these three calls, whatever its cause, is replaced by the "user is in
            // use" message with the login captured before removal.
            try
            {
                DeleteTutorialUsers(session, deleteUser);
                deleteUser.Remove();
                session.Flush();
            }
            // user tried to delete himself ?
            catch
            {
                throw new Exception(string.Format("_MESSAGE_|WorkspaceServices_Exceptions_UserIsInUse|{0}", databaseUser.Login));
            }

            RefreshUserBoard(session, databaseUser);

            return null;
        }

        /// <summary>
        /// Returns quietly on a null user, a null session or a missing board, and only the first
        /// board of the account is examined. Tiles are removed when they point at a Project the
        /// account can no longer open or an Organization it can no longer open; tiles for other
        /// element types are kept. Groups left with no tiles are then removed.
        /// </summary>
        public static void RefreshUserBoard(RiaSession session, DatabaseUser databaseUser)
        {
            if (databaseUser == null || session == null)
            {
                return;
            }

            var board = BackstageEntityWrappersDatabaseUserExt.GetUserBoards(databaseUser, session).FirstOrDefault();
            if (board == null)
            {
                return;
            }

            // remove tiles
            foreach (var group in board.UserBoardTileGroups)
            {
                // ToList copies the matching tiles before any of them is removed, so the loop
                // walks a snapshot rather than the collection being changed.
                foreach (var tile in group.UserBoardTiles.Where(tile =>
                    (tile.Element is Project &&
                     !databaseUser.CanOpenProject((Project)tile.Element)) ||
                    (tile.Element is Organization &&
                     !databaseUser.CanOpenOrganization(((Organization)tile.Element))))
                    .ToList())
                {
                    tile.Instance.Remove();
                }
            }

            // remove empty groups
            if (board.UserBoardTileGroups.Count > 0)
            {
                foreach (var group in board.UserBoardTileGroups.Where(cur => cur.UserBoardTiles.Count == 0))
                {
                    group.Instance.Remove();
                }
            }
        }

        /// <summary>
        /// A project user counts as referenced when it has activity resources or recorded working
        /// times; either is enough.
        /// </summary>
        private bool ProjectUserIsReferenced(ProjectUser pi_oProjectUser)
        {
            return pi_oProjectUser.ActivityResources.Count > 0 ||
                pi_oProjectUser.GetActivityWorkingTimes().Count() > 0;
        }

        /// <summary>
        /// Removes only the activity resources. Working times and group memberships are not touched
        /// here; callers remove memberships themselves.
        /// </summary>
        private void RemoveProjectUserReferences(ProjectUser pi_oProjectUser)
        {
            foreach (var resource in pi_oProjectUser.ActivityResources)
            {
                resource.Remove();
            }
        }
        #endregion

        #region AddUsers dialog

        /// <summary>
        /// Offers only enabled database users that have no User in any organization. An account
        /// already placed in one organization never appears here.
        /// </summary>
        public ViewData InitializeAvailableDatabaseUserDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var result = ViewDataServiceFactory.InitViewData<ChooseDatabaseUserDialogData>(session, null, 0);


            var databaseUsersWithoutOrganizationUser = GetDatabaseUsers(session, false)
                .Where(cur => cur.OrganizationUsers.Count == 0);
            result.AvailableDatabaseUsers = ViewDataServiceFactory.QueryViewDataCollection<AvailableDatabaseUserViewData>(session, databaseUsersWithoutOrganizationUser, 0);

            return result;
        }


        /// <summary>
        /// The context entity must be the target Organization. An empty selection returns null
        /// before the caller's rights are checked. Otherwise every selected entry becomes a User of
        /// the organization, with the admin flag chosen in the dialog; entries that already have a
        /// User there are re-enabled rather than duplicated.
        /// </summary>
        public ViewData AddUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session is null.");
            }

            var org = contextEntity as Organization;
            if (org == null)
            {
                throw new ArgumentException("contextEntity is null. Expected instance of Organization.");
            }

            var chooseDatabaseUserDialogData = inputViewDatas.FirstOrDefault() as ChooseDatabaseUserDialogData;

            if (chooseDatabaseUserDialogData == null)
            {
                throw new Exception("wrong InputViewData for AddUsers service method. ChooseDatabaseUserDialogData expected.");
            }

            if (chooseDatabaseUserDialogData.AvailableDatabaseUsers.Items.Count == 0)
            {
                return null;
            }

            var editDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (!editDatabaseUser.CanEditUsers(org))
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editDatabaseUser.Login));
            }

            foreach (AvailableDatabaseUserViewData databaseUser in chooseDatabaseUserDialogData.AvailableDatabaseUsers.Items)
            {
                CreateUserForExistingDBUser(session, org, databaseUser.EntityId, databaseUser.IsAdministrator);
            }

            return null;
        }

        /// <summary>
        /// Resolves the id, then treats a missing or disabled DatabaseUser as deleted by another
        /// session before delegating.
        /// </summary>
        public static User CreateUserForExistingDBUser(RiaSession session, Organization organization, EntityId dbUserId, bool isAdmin)
        {
            var dbUser = EntityService.QueryEntity(session, dbUserId) as DatabaseUser;
            if (dbUser == null || dbUser.IsDisabled)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            return CreateUserForExistingDBUser(session, organization, dbUser, isAdmin);
        }

        /// <summary>
        /// This overload checks only for null; it does not look at the disabled flag. If the
        /// organization already has a User for this account, including a disabled one, that User is
        /// re-enabled and returned without other changes. Otherwise a new User is built: an admin
        /// gets 32767 as Rights and everyone else gets 0. Export rights are copied from the
        /// account, and the User gets the default path, a default calendar, a save and a cost
        /// center.
        /// </summary>
        public static User CreateUserForExistingDBUser(RiaSession session, Organization organization, DatabaseUser dbUser, bool isAdmin)
        {
            if (dbUser == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            // Users.Any looks at every User of the organization, disabled ones too, so a disabled
            // membership is revived instead of a second User being added.
            if (organization.Users.Any(u => u.DatabaseUser == dbUser))
            {
                var user = dbUser.GetUser(organization);
                if (user.IsDisabled)
                {
                    user.IsDisabled = false;
                }

                return user;
            }

            string defaultPath;
            LoadDefaultUserSettings(session, out defaultPath);
            var newUser = new User
            {
                Name = string.Empty,
                StereoType = session.GetGlobalStereoTypeByType(typeof(User)),
                ParentOrganization = organization,
                DatabaseUser = dbUser,
                IsAdministrator = isAdmin,
                Rights = isAdmin ? 32767 : 0,
                DefaultRootPath = defaultPath,
                ExportImportRights = dbUser.ExportImportRights,
                OverrideExportImportRights = false
            };

            SetDefaultCalendar(newUser);

            session.SaveOrUpdate(newUser);

            CostCenterService.AssignUserAutomatically(session, newUser);

            return newUser;
        }

        #endregion

        #region DatabaseUsers Commands

        /// <summary>
        /// Unlike the organization user lists, this one includes disabled database users. It also
        /// reports the server's named-user license count and echoes the InstanceId of the incoming
        /// DatabaseUsersViewData.
        /// </summary>
        public ViewData RefreshDatabaseUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            var dbUsersViewData = inputViewDatas.FirstOrDefault() as DatabaseUsersViewData;
            if (dbUsersViewData == null)
            {
                throw new ArgumentException("wrong InputViewData for RefreshDatabaseUsers service method. DatabaseUsersViewData expected.");
            }

            var editUserDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (editUserDatabaseUser.IsDisabled)
            {
                throw new Exception("User executing RefreshDatabaseUsers is no more accessible.");
            }

            var result = ViewDataServiceFactory.QueryViewData<DatabaseUsersViewData>(session, null, 0);
            result.IsAdministrativeMode = editUserDatabaseUser.CanEditDatabaseUsers();

            var designatedDatabaseUsers = GetDatabaseUsers(session, true);

            result.DatabaseUsers = ViewDataServiceFactory.QueryViewDataCollection<DatabaseUserViewData>(session, designatedDatabaseUsers, 0);
            result.CountOfLocalNamedUserLicensesOnServer = RiaService.CountOfLocalNamedUserLicenses;
            result.InstanceId = dbUsersViewData.InstanceId;

            return result;
        }

        /// <summary>
        /// Needs a DatabaseUserDialogData and a caller with CanEditDatabaseUsers. The domain is
        /// checked for Windows logins. Because creation goes through CreateOrUpdateDatabaseUser, a
        /// login or SID that already exists updates that account instead of failing. Returns null;
        /// no Flush happens here.
        /// </summary>
        public ViewData CreateDatabaseUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            var dialogViewData = inputViewDatas.FirstOrDefault() as DatabaseUserDialogData;
            if (dialogViewData == null)
            {
                throw new Exception("wrong InputViewData for CreateDatabaseUser service method. DatabaseUserDialogData expected.");
            }

            var editUserDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (!editUserDatabaseUser.CanEditDatabaseUsers())
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editUserDatabaseUser.Login));
            }

            ValidateUserData(dialogViewData.Login, dialogViewData.Password, dialogViewData.IsWindowsAuthenticationMode, true);
            CreateOrUpdateDatabaseUser(session, dialogViewData);

            return null;
        }

        /// <summary>
        /// Allows a caller with CanEditDatabaseUsers, or any account editing itself. The returned
        /// DatabaseUserViewData is built at depth 0 from the same entity after the changes. The
        /// session is not flushed here.
        /// </summary>
        public ViewData UpdateDatabaseUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            var dialogViewData = inputViewDatas.FirstOrDefault() as DatabaseUserDialogData;
            if (dialogViewData == null)
            {
                throw new Exception("wrong InputViewData for UpdateDatabaseUser service method. DatabaseUserDialogData expected.");
            }

            var databaseUserToUpdate = EntityService.QueryEntity<DatabaseUser>(session, dialogViewData.EntityId);
            var editDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (!editDatabaseUser.CanEditDatabaseUsers() && editDatabaseUser != databaseUserToUpdate)
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editDatabaseUser.Login));
            }

            UpdateDatabaseUserData(session, dialogViewData, editDatabaseUser, databaseUserToUpdate);

            return ViewDataServiceFactory.QueryViewData<DatabaseUserViewData>(session, databaseUserToUpdate, 0);
        }

        /// <summary>
        /// Runs in this order: login uniqueness, the last-admin guard, the domain check for a
        /// changed Windows login, admin-flag protection, the named-user license limit, view data
        /// mapping, password handling, board refresh, save and revision request. Every guard that
        /// can throw runs before UpdateViewData changes the entity.
        /// </summary>
        private void UpdateDatabaseUserData(RiaSession session, DatabaseUserDialogData dialogViewData, DatabaseUser editingUser, DatabaseUser userToUpdate)
        {
            var databaseUsers = GetDatabaseUsers(session, true);

            var windowsAuthentification = dialogViewData.IsWindowsAuthenticationMode;
            AssertUserLoginIsUnique(userToUpdate, dialogViewData.Login, databaseUsers);

            var isCurrentEditingDatabaseUser = editingUser == userToUpdate;
            // The last-admin guard applies only when an admin edits their own account and clears
            // their admin flag. It then demands another enabled administrator. Example: sole admin
            // A unticking the box is refused; with enabled admin B present, the change goes
            // through. An admin demoting someone else is not checked here.
            var isNotLastAdmin = databaseUsers.Any(dbUser => dbUser != userToUpdate && dbUser.IsDisabled == false && dbUser.IsAdministrator);
            if (isCurrentEditingDatabaseUser && editingUser.IsAdministrator && !dialogViewData.IsAdministrator && !isNotLastAdmin)
            {
                throw new Exception(string.Format("_MESSAGE_|WorkspaceServices_Exceptions_UpdatedUserIsLastAdmin"));
            }

            if (dialogViewData.Login != userToUpdate.Login)
            {
                if (windowsAuthentification)
                {
                    ActiveDirectoryAccountManagementService.CheckDomainAuthenticationPossibleEx(dialogViewData.Login);
                }
            }

            // Only admins are allowed to change the admin status
            if (!editingUser.IsAdministrator)
            {
                // A non-admin editor cannot change the admin flag: the dialog value is reset to
                // the stored one before UpdateViewData copies it onto the entity.
                dialogViewData.IsAdministrator = userToUpdate.IsAdministrator;
            }

            // True only when an administrator actually flips the flag. After the reset above, a
            // non-admin editor can never cause a board refresh.
            var userRightsChanged = editingUser.IsAdministrator && (userToUpdate.IsAdministrator != dialogViewData.IsAdministrator);

            // The license limit is checked only when a license is newly requested (false to true).
            // Keeping or dropping a license needs no check. Example: 3 licenses, 3 assigned,
            // request a fourth → message "4|3".
            if (!userToUpdate.IsNamedUserLicenseAssigned && dialogViewData.IsNamedUserLicenseAssigned)
            {
                int assignNamedUserLicensesCount = GetDatabaseUsers(session, false).Where(dbu => dbu.IsNamedUserLicenseAssigned == true).Count();
                if (assignNamedUserLicensesCount >= RiaService.CountOfLocalNamedUserLicenses)
                {
                    if (RiaService.CountOfLocalNamedUserLicenses == 0)
                    {
                        throw new LicenseException("_MESSAGE_|BackstageServices_Exceptions_NoNamedUserLicensesAvailable");
                    }
                    else
                    {
                        throw new LicenseException(string.Format("_MESSAGE_|BackstageServices_Exceptions_AllNamedUserLicensesAreAlreadyAssigned|{0}|{1}", assignNamedUserLicensesCount + 1, RiaService.CountOfLocalNamedUserLicenses));
                    }
                }
            }

            try
            {
                ViewDataServiceFactory.UpdateViewData(session, userToUpdate, dialogViewData);
            }
            catch (MultiUserException)
            {
                throw new Exception("_MESSAGE_|CoreComponent_Exceptions_MultiUserExceptionTryReload");
            }

            // The password rules are the same as for organization users: an empty password keeps
            // the hash, and Windows authentication clears hash and salt.
            if (!windowsAuthentification)
            {
                if (!string.IsNullOrEmpty(dialogViewData.Password))
                {
                    userToUpdate.UpdatePasswordHash(dialogViewData.Password);
                }
            }
            else
            {
                userToUpdate.PasswordHash = null;
                userToUpdate.PasswordSalt = null;
            }

            if (userRightsChanged)
            {
                RefreshUserBoard(session, userToUpdate);
            }

            session.SaveOrUpdate(userToUpdate);

            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, userToUpdate);
        }

        /// <summary>
        /// Returns the same data as RefreshDatabaseUsers without reading any input, so no
        /// InstanceId is echoed. Disabled accounts are listed too.
        /// </summary>
        public ViewData QueryDatabaseUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            var editUserDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (editUserDatabaseUser.IsDisabled)
            {
                throw new Exception("User executing QueryUsers is no more accessible.");
            }

            var result = ViewDataServiceFactory.QueryViewData<DatabaseUsersViewData>(session, null, 0);
            result.IsAdministrativeMode = editUserDatabaseUser.CanEditDatabaseUsers();

            var designatedDatabaseUsers = GetDatabaseUsers(session, true);
            result.DatabaseUsers = ViewDataServiceFactory.QueryViewDataCollection<DatabaseUserViewData>(session, designatedDatabaseUsers, 0);
            result.CountOfLocalNamedUserLicensesOnServer = RiaService.CountOfLocalNamedUserLicenses;
            return result;
        }

        /// <summary>
        /// The context entity must be the DatabaseUser to delete. Needs CanEditDatabaseUsers and
        /// refuses self-deletion. Remove and Flush run together, so a database constraint failure,
        /// such as the account still being in use, comes back as the "database user is in use"
        /// message with its login.
        /// </summary>
        public ViewData DeleteDatabaseUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            var deleteUserDatabaseUser = contextEntity as DatabaseUser;
            if (deleteUserDatabaseUser == null)
            {
                throw new ArgumentException("contextEntity is not DatabaseUser.");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            var editUserDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (!editUserDatabaseUser.CanEditDatabaseUsers())
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editUserDatabaseUser.Login));
            }

            if (editUserDatabaseUser == deleteUserDatabaseUser)
            {
                throw new Exception(string.Format("_MESSAGE_|WorkspaceServices_Exceptions_NoSelfDelete"));
            }

            try
            {
                deleteUserDatabaseUser.Remove();
                session.Flush();
            }
            catch (Exception)
            {
                throw new Exception(string.Format("_MESSAGE_|WorkspaceServices_Exceptions_DatabaseUserIsInUse|{0}", deleteUserDatabaseUser.Login));
            }

            return null;
        }

        #endregion

        #region DatabaseUserCommand (old one)

        /// <summary>
        /// Loads the User and, when its root path is null or empty, fills in the default and
        /// immediately saves and flushes it. The dialog data is then built at depth 1 from the
        /// updated entity.
        /// </summary>
        private static UserDialogData InitUserDialog(RiaSession session, EntityId userEntityId, string defaultPath)
        {
            var user = EntityService.QueryEntity<User>(session, userEntityId);

            var dbOrOrgChanged = string.IsNullOrEmpty(user.DefaultRootPath);
            if (dbOrOrgChanged)
            {
                user.DefaultRootPath = defaultPath;
            }

            if (dbOrOrgChanged)
            {
                session.SaveOrUpdate(user);
                session.Flush();
            }

            var result = ViewDataServiceFactory.QueryViewData<UserDialogData>(session, user, 1);
            return result;
        }

        #endregion

        #region DatabaseUser Commands (old one)

        /// <summary>
        /// Takes only the DatabaseUserDialogData items of the input and ignores everything else. No
        /// such items returns null before the caller's rights are checked. Each item is validated
        /// without asking the domain and then created or updated. An invalid item throws and stops
        /// the loop, leaving earlier items already handed to the session.
        /// </summary>
        public ViewData InsertDatabaseUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            var editDatabaseUser = SessionExtension.GetDatabaseUser(session);
            var databaseUsersViewData = inputViewDatas.OfType<DatabaseUserDialogData>();
            if (!databaseUsersViewData.Any())
            {
                return null;
            }

            if (!editDatabaseUser.CanEditDatabaseUsers())
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editDatabaseUser.Login));
            }

            foreach (var databaseUserViewData in databaseUsersViewData)
            {
                ValidateUserData(databaseUserViewData.Login, databaseUserViewData.Password, databaseUserViewData.IsWindowsAuthenticationMode, false);
                CreateOrUpdateDatabaseUser(session, databaseUserViewData);
            }

            return null;
        }

        /// <summary>
        /// Processes each UserDialogData on its own: its organization is resolved and the caller's
        /// rights on it checked. Any other view data types in the input are ignored. Messages for
        /// logins already placed in another organization are appended to one string with no
        /// separator. That string is returned in StringResult after a single Flush at the end.
        /// </summary>
        public ViewData InsertUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            string alreadyExisitsUserIntersect = string.Empty;
            foreach (var userViewData in inputViewDatas.OfType<UserDialogData>())
            {
                if (userViewData.OwnerEntityId == null)
                {
                    throw new ArgumentNullException(nameof(userViewData.OwnerEntityId));
                }

                var organization = EntityService.QueryEntity<Organization>(session, userViewData.OwnerEntityId);
                var editUserDatabaseUser = SessionExtension.GetDatabaseUser(session);
                if (!editUserDatabaseUser.CanEditUsers(organization))
                {
                    throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editUserDatabaseUser.Login));
                }

                var databaseUser = GetExistingDatabaseUser(session, userViewData.DatabaseUserLogin);
                // An account that already has at least one organization user only gets its account
                // data updated in this branch; no new User is created. Accounts with no
                // organization user at all go to the else branch, where CreateOrUpdateDatabaseUser
                // inside CreateUser still updates them.
                if (databaseUser != null && databaseUser.OrganizationUsers.Count > 0)
                {
                    // Abfrage ursprünglich im ValidateUserData eingebaut, jedoch erstzt optional die Versteckung des DatabaseUser DialogTabs nötig
                    bool windowsAuthentification = userViewData.IsWindowsAuthenticationMode;
                    ValidateUserData(userViewData.DatabaseUserLogin, userViewData.Password, windowsAuthentification, false);
                    bool isExisitingDatabaseUser;
                    // Window authentification User exists before different organization.
                    CreateOrUpdateDatabaseUser(session, userViewData, windowsAuthentification, out isExisitingDatabaseUser);

                    // Only the account's first organization user is compared with the requested
                    // organization. A mismatch adds a message but does not stop the batch.
                    if (databaseUser.OrganizationUsers.First().ParentOrganization != organization)
                    {
                        alreadyExisitsUserIntersect += string.Format("_MESSAGE_|DatabaseUserValidationExtension_OnlyOneOrganizationUserAllowed|{0}", userViewData.DatabaseUserLogin);
                    }
                }
                else
                {
                    bool windowsAuthentification;
                    // CreateUser returns an unsaved User with its DatabaseUser already saved.
                    // Organization, calendar, save and cost center are added here in the order the
                    // full organization overload uses.
                    var user = CreateUser(session, userViewData, false, out windowsAuthentification);
                    user.ParentOrganization = organization;
                    SetDefaultCalendar(user);
                    session.SaveOrUpdate(user);

                    CostCenterService.AssignUserAutomatically(session, user);

                    // Writes the id of the DatabaseUser back into the dialog data before
                    // UpdateViewData, so the mapping sees the same account that was just created
                    // or matched.
                    userViewData.DatabaseUserId = EntityService.GetEntityId(session, user.DatabaseUser);
                    ViewDataServiceFactory.UpdateViewData(session, user, userViewData);
                }
            }

            session.Flush();

            return new ResultViewData
            {
                StringResult = alreadyExisitsUserIntersect
            };
        }

        /// <summary>
        /// Needs CanEditDatabaseUsers. Items without EntityId are skipped. An id with no entity
        /// throws and stops the rest of the batch. Self-deletion and accounts that still have
        /// organization users are skipped and collected as messages; all other accounts are
        /// removed. No Flush happens here, and StringResult is empty when every account was
        /// removed.
        /// </summary>
        public ViewData DeleteDatabaseUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            var editDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (!editDatabaseUser.CanEditDatabaseUsers())
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editDatabaseUser.Login));
            }

            string alreadyExisitsUserIntersect = string.Empty;
            foreach (var viewData in inputViewDatas)
            {
                if (viewData.EntityId == null)
                {
                    continue;
                }

                var deleteDatabaseUser = EntityService.QueryEntity<DatabaseUser>(session, viewData.EntityId);
                if (deleteDatabaseUser == null)
                {
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                }

                if (editDatabaseUser == deleteDatabaseUser)
                {
                    alreadyExisitsUserIntersect += string.Format("_MESSAGE_|WorkspaceServices_Exceptions_NoSelfDelete");
                    continue;
                }

                if (deleteDatabaseUser.OrganizationUsers.Count > 0)
                {
                    alreadyExisitsUserIntersect += string.Format("_MESSAGE_|WorkspaceServices_Exceptions_DatabaseUserIsInUse|{0}", deleteDatabaseUser.Login);
                    continue;
                }

                deleteDatabaseUser.Remove();
            }

            return new ResultViewData
            {
                StringResult = alreadyExisitsUserIntersect
            };
        }

        /// <summary>
        /// Checks rights per item against the User's own organization, and a refusal throws and
        /// stops the batch. Items without EntityId, or whose User no longer exists, are skipped
        /// without a message. A failed deletion is collected as "user is in use" with the login,
        /// and the remaining items continue.
        /// </summary>
        public ViewData DeleteUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            var editUserDatabaseUser = SessionExtension.GetDatabaseUser(session);

            string alreadyExisitsUserIntersect = string.Empty;
            foreach (var viewData in inputViewDatas)
            {
                if (viewData.EntityId == null)
                {
                    continue;
                }

                var userToDeleteWithIntersect = EntityService.QueryEntity<User>(session, viewData.EntityId);

                if (userToDeleteWithIntersect != null)
                {
                    if (!editUserDatabaseUser.CanEditUsers(userToDeleteWithIntersect.ParentOrganization))
                    {
                        throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editUserDatabaseUser.Login));
                    }

                    // The login is captured before deletion so the message can still name the
                    // account after the User has been removed.
                    var databaseUserLogin = userToDeleteWithIntersect.DatabaseUser.Login;
                    try
                    {
                        DeleteUserAndReferences(session, userToDeleteWithIntersect);
                    }
                    catch
                    {
                        alreadyExisitsUserIntersect += string.Format("_MESSAGE_|WorkspaceServices_Exceptions_UserIsInUse|{0}", databaseUserLogin);
                    }
                }
            }

            return new ResultViewData
            {
                StringResult = alreadyExisitsUserIntersect
            };
        }

        // #TaskTrackerExtension#
        private void DeleteTutorialUsers(RiaSession session, User userToDelete)
        {
            // Walks the user's project users and handles only those in projects whose ProjectKind
            // is not Tutorial. Tutorial memberships are left untouched. A referenced project user
            // first loses its group memberships and activity resources, and every handled project
            // user is then removed.
            foreach (ProjectUser assignedProjectUser in userToDelete.ProjectUsers)
            {
                if (assignedProjectUser.Project.ProjectKind != ProjectKind.Tutorial)
                {
                    if (this.ProjectUserIsReferenced(assignedProjectUser))
                    {
                        foreach (var assignedProjectGroupMember in assignedProjectUser.MemberOfGroup)
                        {
                            assignedProjectGroupMember.Remove();
                        }

                        RemoveProjectUserReferences(assignedProjectUser);
                        assignedProjectUser.Remove();
                    }
                    assignedProjectUser.Remove();
                }
            }
        }

        /// <summary>
        /// Does what DeleteTutorialUsers does, but for every project regardless of kind. It then
        /// removes the User and prunes the board of its former DatabaseUser. The DatabaseUser is
        /// read before removal so the board refresh still has it afterwards.
        /// </summary>
        private void DeleteUserAndReferences(RiaSession session, User userToDelete)
        {
            foreach (ProjectUser assignedProjectUser in userToDelete.ProjectUsers)
            {
                if (ProjectUserIsReferenced(assignedProjectUser))
                {
                    foreach (var assignedProjectGroupMember in assignedProjectUser.MemberOfGroup)
                    {
                        assignedProjectGroupMember.Remove();
                    }

                    RemoveProjectUserReferences(assignedProjectUser);
                    assignedProjectUser.Remove();
                }
                assignedProjectUser.Remove();
            }

            var databaseUser = userToDelete.DatabaseUser;
            userToDelete.Remove();

            RefreshUserBoard(session, databaseUser);
        }

        /// <summary>
        /// Runs only when the context entity is a task configuration; any other context returns
        /// null with nothing done. A machine that is not in a domain is treated as having nothing
        /// to import. Import starts only when a NetBIOS name is found and domain controllers are
        /// valid. Directory-operation failures are wrapped as "unreachable" and every other failure
        /// as a generic domain error, so the caller always gets an exception with the cause
        /// attached.
        /// </summary>
        public ViewData ImportUsersFromActiveDirectory(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var objectifTaskConfiguration = contextEntity as ObjectifTaskConfiguration;

            // User from Task Execution will bee imported.
            if (objectifTaskConfiguration == null)
            {
                return null;
            }

            try
            {
                Domain domain = null;
                try
                {
                    domain = Domain.GetCurrentDomain();
                }
                catch (ActiveDirectoryObjectNotFoundException)
                {
                    // Work without domain contexts if not given...
                }

                if (domain != null)
                {
                    var domainNetBiosName = ActiveDirectoryAccountManagementService.GetNetbiosDomainName(domain.Name);
                    if (!string.IsNullOrEmpty(domainNetBiosName) &&
                         ActiveDirectoryAccountManagementService.HasValidDomainControllers(domain))
                    {
                        // Passes all database users, disabled ones included, so imported accounts
                        // match existing records instead of duplicating a disabled one.
                        ImportDomainUsers(
                            session,
                            objectifTaskConfiguration,
                            domain.Name,
                            domainNetBiosName,
                            GetDatabaseUsers(session, true));
                    }
                }
            }
            catch (ActiveDirectoryOperationException oe)
            {
                throw new Exception("The active directory is down or unreachable", oe);
            }
            catch (Exception e)
            {
                throw new Exception("An error occured during access to the domain", e);
            }

            return null;
        }

        /// <summary>
        /// A domain whose name equals the machine name is read as local accounts. Otherwise a
        /// configured group name takes precedence over the user filter, and the filter query is
        /// given 1000 as its last argument. Users are read into domain.DomainUsers; null there
        /// means nothing to import. Each user is then handled on its own with the settings from the
        /// configuration.
        /// </summary>
        private void ImportDomainUsers(
            RiaSession session,
            ObjectifTaskConfiguration objectifTaskConfiguration,
            string domainName,
            string domainNetBiosName,
            IEnumerable<DatabaseUser> existingDBUsers)
        {
            bool isLocal = (domainName == Environment.MachineName);

            var domain = DomainService.GetDomain(domainName);

            string usersFilter, groupName, defaultPath;
            long availabilityPerDayInTicks;
            double defaultHourlyRate;
            bool setUserActive;

            // The boolean result of GetConfiguration is ignored. Missing or broken configuration
            // XML falls back to the defaults: no filter, no group, 8 hours per day, rate 0, users
            // active, product default path.
            GetConfiguration(objectifTaskConfiguration.ExtendedTaskConfigurationAsXml, out usersFilter, out groupName,
                             out availabilityPerDayInTicks, out defaultHourlyRate, out setUserActive, out defaultPath);

            var propertyMappings = ActiveDirectoryImportSettingsService.ReadActiveDirectoryImportMappings(session);

            if (isLocal)
            {
                DomainUserService.GetLocalUsers(domain, propertyMappings);
            }
            else if (!string.IsNullOrEmpty(groupName))
            {
                DomainUserService.GetDomainUsersFromGroup(domain, groupName, propertyMappings);
            }
            else
            {
                DomainUserService.GetDomainUsersByFilter(domain, usersFilter, propertyMappings, 1000);
            }

            if (domain.DomainUsers == null)
            {
                return;
            }

            _logger.InfoFormat("DomainUsers: {0}", domain.DomainUsers.Count);

            foreach (var domainUser in domain.DomainUsers)
            {
                CreateOrUpdateUser(session, objectifTaskConfiguration, domainUser, existingDBUsers, availabilityPerDayInTicks, defaultHourlyRate, setUserActive, defaultPath);
            }
        }

        /// <summary>
        /// Matches an existing account by SID (case ignored) or else by login. A match gets its
        /// identity fields, contact fields (when non-empty) and disabled flag overwritten from the
        /// domain, is saved and gets a revision request. A new account is created only for enabled
        /// domain users. Both cases then try to give the account a User in the configured
        /// organization. Any exception is logged and swallowed, so one bad entry does not stop the
        /// rest of the import.
        /// </summary>
        private static void CreateOrUpdateUser(
            RiaSession session,
            ObjectifTaskConfiguration objectifTaskConfiguration,
            DomainUserInfo domainUser,
            IEnumerable<DatabaseUser> existingDBUsers,
            long availabilityPerDayInTicks,
            double defaultHourlyRate,
            bool setUserActive,
            string defaultPath)
        {
            try
            {
                var databaseUser = existingDBUsers.FirstOrDefault(
                    cur => cur.ActiveDirectorySecurityIdentifier != null &&
                           cur.ActiveDirectorySecurityIdentifier.Equals(domainUser.SID,
                                                                        StringComparison.InvariantCultureIgnoreCase)) ??
                                   existingDBUsers.FirstOrDefault(cur => cur.Login.Equals(domainUser.UserLogin, StringComparison.InvariantCultureIgnoreCase));
                if (databaseUser != null)
                {
                    databaseUser.ActiveDirectorySecurityIdentifier = domainUser.SID;
                    databaseUser.Login = domainUser.UserLogin;
                    databaseUser.FullName = domainUser.FullName;
                    databaseUser.EMail = domainUser.EMail;

                    if (!string.IsNullOrEmpty(domainUser.Initials))
                    {
                        databaseUser.Initials = domainUser.Initials;
                    }

                    if (!string.IsNullOrEmpty(domainUser.Mobile))
                    {
                        databaseUser.Mobile = domainUser.Mobile;
                    }

                    if (!string.IsNullOrEmpty(domainUser.Phone))
                    {
                        databaseUser.Phone = domainUser.Phone;
                    }

                    // The account's disabled flag mirrors the domain on every import, so
                    // re-enabling an account in the domain re-enables it here as well.
                    databaseUser.IsDisabled = domainUser.Disabled;

                    session.SaveOrUpdate(databaseUser);
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, databaseUser);

                    // Databaseuser exists, but user for this organization does not.
                    CreateOrgUser(session, databaseUser, objectifTaskConfiguration, availabilityPerDayInTicks, defaultHourlyRate, defaultPath);
                }
                else
                {
                    if (domainUser.Disabled)
                    {
                        return;
                    }

                    // CanLogin on a new account comes from the SetUserActive setting, so an import
                    // can create accounts that cannot log in yet.
                    var newDatabaseUser = new DatabaseUser
                    {
                        ActiveDirectorySecurityIdentifier = domainUser.SID,
                        Login = domainUser.UserLogin,
                        FullName = domainUser.FullName,
                        CanLogin = setUserActive,
                        Name = string.Empty,
                        StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(DatabaseUser)),
                        ExportImportRights = ExportImportRights.All,
                        EMail = domainUser.EMail,
                        Initials = domainUser.Initials,
                        Mobile = domainUser.Mobile,
                        Phone = domainUser.Phone
                    };

                    string sid;
                    // A SID found by login lookup replaces the one reported by the domain user;
                    // when the lookup fails, the domain-reported SID stays.
                    if (ActiveDirectoryAccountManagementService.TryGetObjectSidForADUser(newDatabaseUser.Login, out sid))
                    {
                        newDatabaseUser.ActiveDirectorySecurityIdentifier = sid;
                    }
                    session.SaveOrUpdate(newDatabaseUser);

                    // Databaseuser was created
                    CreateOrgUser(session, newDatabaseUser, objectifTaskConfiguration, availabilityPerDayInTicks, defaultHourlyRate, defaultPath);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Does nothing for a null account, for an account that already has any organization user,
        /// or without a configured organization. An imported account is therefore placed in one
        /// organization only, even when several import tasks see it. The new User is not an admin
        /// and gets the configured path and a calendar with the configured daily availability.
        /// </summary>
        private static void CreateOrgUser(
            RiaSession session,
            DatabaseUser dbUser,
            ObjectifTaskConfiguration objectifTaskConfiguration,
            long availabilityPerDayInTicks,
            double defaultHourlyRate,
            string defaultPath)
        {
            if (dbUser == null)
            {
                return;
            }

            if (dbUser.OrganizationUsers.Any())
            {
                return;
            }

            // An ADUser may only be added to One Org.
            // Because Another Job can be configured for another organization, an user should not add 2 times, if 2 jobs have the same domain user.
            if (objectifTaskConfiguration != null && objectifTaskConfiguration.Organization != null)
            {
                var user = new User
                {
                    IsAdministrator = false,
                    DefaultRootPath = defaultPath,
                    Name = string.Empty,
                    StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(User)),
                    DatabaseUser = dbUser,
                    ParentOrganization = objectifTaskConfiguration.Organization,
                    ExportImportRights = ExportImportRights.All
                };

                SetDefaultCalendar(user, availabilityPerDayInTicks);

                // An hourly rate is created only for a positive default rate, with internal and
                // external rates equal. A rate of 50 gives both 50; 0 gives no rate at all.
                if (defaultHourlyRate > 0d)
                {
                    new HourlyRate()
                    {
                        User = user,
                        InternalHourlyRate = defaultHourlyRate,
                        ExternalHourlyRate = defaultHourlyRate
                    };
                }

                session.SaveOrUpdate(user);

                CostCenterService.AssignUserAutomatically(session, user);
            }
        }



        /// <summary>
        /// Returns true only when the entry has a userAccountControl value whose bit 0x0002 is set.
        /// Example: 514 &amp; 2 = 2, so true; 512 &amp; 2 = 0, so false. A null entry, a missing
        /// NativeGuid, a missing or null value, or any exception (such as a value that is not a
        /// boxed int) all give false.
        /// </summary>
        public static bool IsAccountDisabled(DirectoryEntry user)
        {
            try
            {
                if (user == null)
                {
                    return false;
                }

                if (user.NativeGuid == null)
                {
                    return false;
                }

                if (user.Properties != null && user.Properties["userAccountControl"] != null)
                {
                    if (user.Properties["userAccountControl"].Value == null)
                    {
                        return false;
                    }

                    return ((((int)user.Properties["userAccountControl"].Value) & ACCOUNTDISABLED) == ACCOUNTDISABLED);

                }

                return false;
            }
            catch (Exception)
            {
                // IsAccountDisabled is used to determine if an AD user is enabled and can be added to Objectif. If the user account
                // is not valid, then we want to skip over it.
                return false;
            }
        }

        /// <summary>
        /// Sets every out value to its default first, so callers get usable values even on false.
        /// The expected layout is an ObjectifTaskConfiguration root with an ActiveDirectory child.
        /// That child holds Users@Filter, Group@Name and DefaultSettings/Setting elements with Name
        /// and Value attributes. Returns false for XML that cannot be read (including null input),
        /// for a wrong root or a missing ActiveDirectory element, and for any later read error. In
        /// that last case, values already read stay set.
        /// </summary>
        public static bool GetConfiguration(string configurationXmlString, out string usersFilter, out string groupName,
                                            out long availabilityPerDayInTicks, out double defaultHourlyRate, out bool setUserActive, out string defaultPath)
        {
            usersFilter = string.Empty;
            groupName = string.Empty;
            availabilityPerDayInTicks = TimeSpan.FromHours(8).Ticks;
            defaultHourlyRate = 0;
            setUserActive = true;
            defaultPath = UserExtension.GetDefaultProductPath();

            try
            {
                XDocument configurationDocument;
                try
                {
                    // DTD processing is prohibited, so a document with a DTD fails to load and the
                    // method returns false.
                    configurationDocument = XDocument.Load(new XmlTextReader(new System.IO.StringReader(configurationXmlString)) { DtdProcessing = DtdProcessing.Prohibit });
                }
                catch (Exception)
                {
                    return false;
                }

                if (configurationDocument.Root == null || configurationDocument.Root.Name != "ObjectifTaskConfiguration")
                {
                    return false;
                }

                var activeDirectoryParams = configurationDocument.Root.Element("ActiveDirectory");

                if (activeDirectoryParams == null)
                {
                    return false;
                }

                var usersParams = activeDirectoryParams.Element("Users");
                if (usersParams != null)
                {
                    usersFilter = XmlReaderService.GetStringAttributeValue(usersParams, "Filter");
                }

                var groupParams = activeDirectoryParams.Element("Group");
                if (groupParams != null)
                {
                    groupName = XmlReaderService.GetStringAttributeValue(groupParams, "Name");
                }

                var defaultSettings = activeDirectoryParams.Element("DefaultSettings");
                if (defaultSettings != null)
                {
                    // Setting names are compared ignoring case. A repeated name overwrites the
                    // earlier value, and unknown names are ignored.
                    foreach (var defaultSetting in defaultSettings.Elements("Setting"))
                    {
                        var oParam = XmlReaderService.GetStringAttributeValue(defaultSetting, "Name");
                        if (oParam != null && oParam.Equals("DefaultPath", StringComparison.InvariantCultureIgnoreCase))
                        {
                            defaultPath = XmlReaderService.GetStringAttributeValue(defaultSetting, "Value");
                        }
                        else if (oParam != null && oParam.Equals("SetUserActive", StringComparison.InvariantCultureIgnoreCase))
                        {
                            setUserActive = XmlReaderService.GetBoolAttributeValue(defaultSetting, "Value");
                        }
                        else if (oParam != null && oParam.Equals("DefaultHourlyRate", StringComparison.InvariantCultureIgnoreCase))
                        {
                            defaultHourlyRate = XmlReaderService.GetDoubleAttributeValue(defaultSetting, "Value");
                        }
                        else if (oParam != null && oParam.Equals("AvailabilityPerDay", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Converts minutes to ticks: one minute is 60 s × 10,000,000 ticks =
                            // 600,000,000. So 480 minutes gives 288,000,000,000 ticks, the same 8
                            // hours as the default.
                            availabilityPerDayInTicks = XmlReaderService.GetLongAttributeValue(defaultSetting, "Value") * 600000000L; // Availability per day is input in minutes, internally it is ticks
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #region AD Import

        /// <summary>
        /// Each stored mapping pairs a DatabaseUser property name (the key) with an Active
        /// Directory attribute name (the value). The localization key is the fully qualified
        /// DatabaseUser type name, built from nameof parts so it follows renames, then "|" and the
        /// property name.
        /// </summary>
        public ViewData QueryActiveDirectoryImportSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var dialogData = new ActiveDirectoryImportSettingsDialogData();

            var propertyMappingsViewData = new List<ActiveDirectoryImportPropertyMappingViewData>();
            foreach (var mapping in ActiveDirectoryImportSettingsService.ReadActiveDirectoryImportMappings(session))
            {
                propertyMappingsViewData.Add(new ActiveDirectoryImportPropertyMappingViewData
                {
                    UserPropertyName = mapping.Key,
                    UserPropertyNameLocalizationKey = $"{nameof(Ixtevo)}.{nameof(Objectif)}.{nameof(Objectif.Components)}.{nameof(Objectif.Components.EntityComponent)}.{nameof(Objectif.Components.EntityComponent.Entities)}.{nameof(DatabaseUser)}|{mapping.Key}",
                    ActiveDirectoryPropertyName = mapping.Value
                });
            }
            dialogData.PropertyMappings = new ViewDataCollection<ActiveDirectoryImportPropertyMappingViewData>(propertyMappingsViewData);

            return dialogData;
        }

        /// <summary>
        /// Takes the first settings dialog data in the input and throws if there is none. Mappings
        /// are keyed by UserPropertyName, so two rows for the same property make ToDictionary throw
        /// before anything is stored.
        /// </summary>
        public ViewData UpdateActiveDirectoryImportSettings(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var inputViewData = inputViewDatas.OfType<ActiveDirectoryImportSettingsDialogData>().FirstOrDefault();
            if (inputViewData == null)
            {
                throw new Exception($"{nameof(inputViewData)} must be of type {nameof(ActiveDirectoryImportSettingsDialogData)}");
            }

            ActiveDirectoryImportSettingsService.UpdateActiveDirectoryImportMappings(session,
                inputViewData.PropertyMappings.Items.ToDictionary(m => m.UserPropertyName, m => m.ActiveDirectoryPropertyName));

            return null;
        }

        /// <summary>
        /// Sets EntityId only when a context entity is given, and adds the current import mappings
        /// so the dialog can show how attributes map to account fields.
        /// </summary>
        public ViewData QuerySelectDomainUsersDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var dialogData = new SelectDomainUsersDialogData();
            dialogData.EntityId = (contextEntity == null) ? null : EntityService.GetEntityId(session, contextEntity);
            dialogData.ImportPropertyMappings = ActiveDirectoryImportSettingsService.ReadActiveDirectoryImportMappings(session);
            return dialogData;
        }
        #endregion

        #region License management

        /// <summary>
        /// Handles only DatabaseUserViewData items whose ViewDataId is present and valid. Each one
        /// loses its named-user license and is saved. The refreshed license view is returned, built
        /// from the same input so its InstanceId is kept.
        /// </summary>
        public ViewData RemoveNamedUserLicenseAssignment(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            foreach (var vd in inputViewDatas.OfType<DatabaseUserViewData>().Where(vd => vd.ViewDataId != null && vd.ViewDataId.IsValid))
            {
                var databaseUser = EntityService.QueryEntity<DatabaseUser>(session, vd.EntityId);

                databaseUser.IsNamedUserLicenseAssigned = false;

                session.SaveOrUpdate(databaseUser);
            }

            return QueryLicenseManagementView(session, contextEntity, inputViewDatas, filter);
        }

        /// <summary>
        /// Sets the license flag on every valid selected account first and then checks the total.
        /// The limit is the local named-user license count, lowered by the named-user cap and the
        /// total cap when either is set. Example: 10 local, named cap 8, no total cap → limit 8; 9
        /// assigned → message "9|8". Only counts above the limit are refused, so reaching it
        /// exactly is allowed.
        /// </summary>
        public ViewData AssignNamedUserLicense(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            foreach (var vd in inputViewDatas.OfType<SelectDatabaseUserViewData>().Where(vd => vd.ViewDataId != null && vd.ViewDataId.IsValid))
            {
                var databaseUser = EntityService.QueryEntity<DatabaseUser>(session, vd.EntityId);

                databaseUser.IsNamedUserLicenseAssigned = true;

                session.SaveOrUpdate(databaseUser);
            }

            var assignNamedUserLicensesCount = GetDatabaseUsers(session, false).Where(dbu => dbu.IsNamedUserLicenseAssigned == true).Count();
            var allowedNumberNamedUserLicenses = RiaService.CountOfLocalNamedUserLicenses;
            if (RiaService.AllowedNumberOfAllocatedNamedUserClientLicenses.HasValue)
            {
                allowedNumberNamedUserLicenses = Math.Min(RiaService.AllowedNumberOfAllocatedNamedUserClientLicenses.Value, allowedNumberNamedUserLicenses);
            }
            if (RiaService.AllowedNumberOfAllocatedTotalClientLicenses.HasValue)
            {
                allowedNumberNamedUserLicenses = Math.Min(RiaService.AllowedNumberOfAllocatedTotalClientLicenses.Value, allowedNumberNamedUserLicenses);
            }
            if (assignNamedUserLicensesCount > allowedNumberNamedUserLicenses)
            {
                if (allowedNumberNamedUserLicenses == 0)
                {
                    throw new LicenseException("_MESSAGE_|BackstageServices_Exceptions_NoNamedUserLicensesAvailable");
                }
                else
                {
                    throw new LicenseException(string.Format("_MESSAGE_|BackstageServices_Exceptions_AllNamedUserLicensesAreAlreadyAssigned|{0}|{1}", assignNamedUserLicensesCount, allowedNumberNamedUserLicenses));
                }
            }

            return QueryLicenseManagementView(session, contextEntity, inputViewDatas, filter);
        }

        /// <summary>
        /// Counts only enabled accounts: those without a named-user license count as floating users
        /// and the rest as named users. License totals, allocations, caps and the expiration date
        /// come from the server. IsAdministrativeMode reflects CanEditDatabaseUsers. The InstanceId
        /// is copied only when the input has a LicenseManagementViewData.
        /// </summary>
        public ViewData QueryLicenseManagementView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            var editUserDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (editUserDatabaseUser.IsDisabled)
            {
                throw new Exception("User executing QueryUsers is no more accessible.");
            }

            var allDatabaseUsers = GetDatabaseUsers(session, false);
            var allCurrentAssignedFloatingLicenseUsers = allDatabaseUsers.Where(dbu => dbu.IsNamedUserLicenseAssigned == false);
            var allCurrentAssignedNamedUserLicenseUsers = allDatabaseUsers.Where(dbu => dbu.IsNamedUserLicenseAssigned == true);

            var inputData = inputViewDatas.OfType<LicenseManagementViewData>().FirstOrDefault();
            var result = ViewDataServiceFactory.QueryViewData<LicenseManagementViewData>(session, null, 0);
            result.AvailableFloatingLicenses = (long)RiaService.CountOfLocalFloatingLicenses;
            result.AvailableNamedUserLicenses = (long)RiaService.CountOfLocalNamedUserLicenses;
            result.AllocatedFloatingLicenses = (long)RiaService.AllocatedFloatingClientLicenses;
            result.AllocatedNamedUserLicenses = (long)RiaService.AllocatedNamedUserClientLicenses;
            result.CurrentlyUsedFloatingLicenses = allCurrentAssignedFloatingLicenseUsers.Count();
            result.CurrentlyUsedNamedUserLicenses = allCurrentAssignedNamedUserLicenseUsers.Count();
            result.FirstLicenseExpirationTime = LicenseInfoService.GetLicenseExpirationDate();
            result.AllowedNumberOfAllocatedTotalClientLicenses = RiaService.AllowedNumberOfAllocatedTotalClientLicenses;
            result.AllowedNumberOfAllocatedFloatingClientLicenses = RiaService.AllowedNumberOfAllocatedFloatingClientLicenses;
            result.AllowedNumberOfAllocatedNamedUserClientLicenses = RiaService.AllowedNumberOfAllocatedNamedUserClientLicenses;
            result.IsAdministrativeMode = editUserDatabaseUser.CanEditDatabaseUsers();
            result.DatabaseUsersWithNamedUserLicense = ViewDataServiceFactory.QueryViewDataCollection<DatabaseUserViewData>(session, allCurrentAssignedNamedUserLicenseUsers, 0);
            if (inputData != null)
            {
                result.InstanceId = inputData.InstanceId;
            }

            return result;
        }

        /// <summary>
        /// Offers only enabled accounts that can log in and have no named-user license yet, the
        /// candidates AssignNamedUserLicense will accept.
        /// </summary>
        public ViewData InitializeDatabaseUserDialogForAssigningNameUserLicense(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var result = ViewDataServiceFactory.InitViewData<SelectDatabaseUsersDialogData>(session, null, 0);

            var databaseUsersWithoutAssignment = GetDatabaseUsers(session, false).Where(dbUser => dbUser.IsNamedUserLicenseAssigned == false && dbUser.CanLogin == true);
            result.DatabaseUsers = ViewDataServiceFactory.QueryViewDataCollection<SelectDatabaseUserViewData>(session, databaseUsersWithoutAssignment, 0);

            return result;
        }


        /// <summary>
        /// Reads the server's license usage report and merges its points into hourly buckets keyed
        /// by the normalized time, then returns the buckets in ascending time order. The incoming
        /// InstanceId is echoed when present.
        /// </summary>
        public ViewData QueryLicenseReportView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (SessionExtension.GetDatabaseUser(session).IsDisabled)
            {
                throw new Exception("User executing QueryLicenseReportView is no more accessible.");
            }

            var result = new LicenseReportViewData();
            var inputData = inputViewDatas.OfType<LicenseReportViewData>().FirstOrDefault();
            if (inputData != null)
            {
                result.InstanceId = inputData.InstanceId;
            }

            var dataPointsByDateTime = new Dictionary<DateTime, LicenseReportDataPointViewData>();
            foreach (var dataPoint in RiaService.ReadLicenseUsageReport().ToList())
            {
                AddDataPointToResult(dataPointsByDateTime, dataPoint);
            }

            result.ReportDataPoints = new ViewDataCollection<LicenseReportDataPointViewData>(dataPointsByDateTime.Values.OrderBy(dp => dp.ReportDateTime).ToList());
            return result;
        }

        /// <summary>
        /// Truncates to the whole hour: 14:37:12 becomes 14:00:00 on the same day. The new value is
        /// built without a Kind, so it is Unspecified whatever the input had.
        /// </summary>
        private static DateTime GetNormalizedReportDateTime(DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, 0, 0);
        }

        /// <summary>
        /// Keeps the worst case within an hour: the highest allocation and the lowest availability.
        /// Example: at 10:05, 3 allocated and 7 available; at 10:50, 5 allocated and 5 available →
        /// the 10:00 bucket holds 5 and 5.
        /// </summary>
        private void AddDataPointToResult(Dictionary<DateTime, LicenseReportDataPointViewData> dataPointsByDateTime, LicenseUsageDatepoint dataPoint)
        {
            DateTime dateTime = GetNormalizedReportDateTime(dataPoint.DateTime);
            LicenseReportDataPointViewData storedDataPoint;
            if (dataPointsByDateTime.TryGetValue(dateTime, out storedDataPoint))
            {
                storedDataPoint.AllocatedFloating = Math.Max(storedDataPoint.AllocatedFloating, dataPoint.AllocatedFloating);
                storedDataPoint.AllocatedNamedUser = Math.Max(storedDataPoint.AllocatedNamedUser, dataPoint.AllocatedNamedUser);
                storedDataPoint.AvailableFloating = Math.Min(storedDataPoint.AvailableFloating, dataPoint.AvailableFloating);
                storedDataPoint.AvailableNamedUser = Math.Min(storedDataPoint.AvailableNamedUser, dataPoint.AvailableNamedUser);
            }
            else
            {
                storedDataPoint = new LicenseReportDataPointViewData();
                storedDataPoint.ReportDateTime = dateTime;
                storedDataPoint.AllocatedFloating = dataPoint.AllocatedFloating;
                storedDataPoint.AllocatedNamedUser = dataPoint.AllocatedNamedUser;
                storedDataPoint.AvailableFloating = dataPoint.AvailableFloating;
                storedDataPoint.AvailableNamedUser = dataPoint.AvailableNamedUser;
                dataPointsByDateTime.Add(dateTime, storedDataPoint);
            }
        }
        #endregion

        #endregion

        #region SelectDomainUser Command

        /// <summary>
        /// Builds an enabled account from directory data. The SID from the directory is replaced by
        /// the one found by login lookup when that lookup succeeds. The account is saved and
        /// appended to the caller's list, so later lookups in the same batch find it. Any failure
        /// is logged and rethrown as a message with the domain user's name, without the original
        /// exception attached.
        /// </summary>
        public static DatabaseUser CreateDatabaseUser(RiaSession session, DomainUserInfo domainUser, IList<DatabaseUser> databaseUsers)
        {
            var databaseUserStereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(DatabaseUser));
            try
            {
                var newDatabaseUser = new DatabaseUser
                {
                    Login = domainUser.UserLogin,
                    FullName = domainUser.FullName,
                    CanLogin = true,
                    Name = string.Empty,
                    StereoType = databaseUserStereoType,
                    ActiveDirectorySecurityIdentifier = domainUser.SID,
                    EMail = domainUser.EMail,
                    Initials = domainUser.Initials,
                    Phone = domainUser.Phone,
                    Mobile = domainUser.Mobile,
                    ExportImportRights = ExportImportRights.All
                };

                string sid;
                if (ActiveDirectoryAccountManagementService.TryGetObjectSidForADUser(newDatabaseUser.Login, out sid))
                {
                    newDatabaseUser.ActiveDirectorySecurityIdentifier = sid;
                }

                session.SaveOrUpdate(newDatabaseUser);
                databaseUsers.Add(newDatabaseUser);

                return newDatabaseUser;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);
                throw new Exception(string.Format("_MESSAGE_|UserService_Exception_CreateDatabaseUser|{0}", domainUser.Name));
            }
        }

        /// <summary>
        /// Disables each enabled account whose login appears among the disabled domain users, saves
        /// it and logs it. Logins are compared with default string equality, so the match is exact
        /// and case-sensitive.
        /// </summary>
        public static void DisableDatabaseUsersWithDisabledDomainUsers(RiaSession session, IList<DatabaseUser> databaseUsers, List<DomainUserInfo> disabledUsersCache)
        {
            foreach (var databaseUser in databaseUsers.Where(db => disabledUsersCache.Select(domainUser => domainUser.UserLogin).Contains(db.Login) && !db.IsDisabled))
            {
                databaseUser.IsDisabled = true;
                session.SaveOrUpdate(databaseUser);
                _logger.InfoFormat("DatabaseUser {0} set to disabled, because he is disabled in Active Directory", databaseUser.FullName);
            }
        }

        #endregion

        #region Project User

        /// <summary>
        /// Uses a direct cast, so a first input of another type throws; an empty input starts a
        /// blank dialog. An existing account is read at depth 1 and keeps the caller's InstanceId.
        /// A new one gets element state for DatabaseUser without an owner, plus the password rules.
        /// </summary>
        public ViewData InitializeDatabaseUserDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var oldDialogViewData = (DatabaseUserDialogData)inputViewDatas.FirstOrDefault();

            if (oldDialogViewData == null)
            {
                oldDialogViewData = new DatabaseUserDialogData();
            }

            DatabaseUserDialogData result = null;
            if (oldDialogViewData.EntityId != null)
            {
                var instanceId = oldDialogViewData.InstanceId;

                var databaseUser = EntityService.QueryEntity<DatabaseUser>(session, oldDialogViewData.EntityId);

                result = ViewDataServiceFactory.QueryViewData<DatabaseUserDialogData>(session, databaseUser, 1);

                result.InstanceId = instanceId;
            }
            else
            {
                oldDialogViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, null, typeof(DatabaseUser), 1, filter);

                PasswordSettingsService.InitPasswordSettingsView(oldDialogViewData, session);

                result = oldDialogViewData;
            }

            return result;
        }

        #region ProjectUserDialog

        /// <summary>
        /// Uses an 'as' cast, so a wrong input type silently starts a blank dialog. An existing
        /// User is loaded through InitProjectUserDialog. A new one is prepared for the project
        /// named by OwnerEntityId: nested user and account view datas, default path, element state,
        /// the region of the project's organization, tab positions and whether the caller may edit
        /// project users. Both paths then get the region list, export rights set to All, and
        /// password rules on the nested account view data.
        /// </summary>
        public ViewData InitializeProjectUserDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var oldDialogViewData = inputViewDatas.FirstOrDefault() as ProjectUserDialogData;

            if (oldDialogViewData == null)
            {
                oldDialogViewData = new ProjectUserDialogData();
            }

            string defaultPath;
            LoadDefaultUserSettings(session, out defaultPath);

            ProjectUserDialogData result = null;
            if (oldDialogViewData.EntityId != null)
            {
                result = InitProjectUserDialog(session, oldDialogViewData.EntityId, defaultPath);
            }

            // new Project User
            else
            {
                var project = EntityService.QueryEntity<Project>(session, oldDialogViewData.OwnerEntityId);
                var organization = project.ParentOrganization;

                oldDialogViewData.User = new ProjectUserDialogUserViewData();
                oldDialogViewData.User.DatabaseUser = new ProjectUserDialogDatabaseUserViewData();
                oldDialogViewData.User.DefaultRootPath = defaultPath;
                oldDialogViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, project, typeof(ProjectUser), 1, filter);
                if (organization.GeographicalRegion != null)
                {
                    oldDialogViewData.User.GeographicalRegionId = EntityService.GetEntityId(session, organization.GeographicalRegion);
                }

                var databaseUser = SessionExtension.GetDatabaseUser(session);
                if (databaseUser.IsDisabled)
                {
                    throw new Exception("DatabaseUser is disabled.");
                }

                oldDialogViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, oldDialogViewData.GetType());

                oldDialogViewData.IsAdministrativeMode = DatabaseUserExtension.CanEditProjectUsers(SessionExtension.GetDatabaseUser(session), project);

                result = oldDialogViewData;
            }

            var geographicalRegions = session.GetNHibernateSession().CreateCriteria<GeographicalRegion>().List<GeographicalRegion>();
            result.User.AllAvailableGeographicalRegions = ViewDataServiceFactory.QueryViewDataCollection<GeographicalRegionViewData>(session, geographicalRegions, 0);

            // Set on both paths, so an existing user's dialog also shows All as export/import
            // rights.
            result.ExportImportRights = ExportImportRights.All;

            PasswordSettingsService.InitPasswordSettingsView(result.User.DatabaseUser, session);

            return result;
        }

        /// <summary>
        /// Fills a missing root path with the default and, only then, saves and flushes, so opening
        /// the dialog can write to the database. The dialog data is read at depth 1 from the User.
        /// </summary>
        private static ProjectUserDialogData InitProjectUserDialog(RiaSession session, EntityId userEntityId, string defaultPath)
        {
            var user = EntityService.QueryEntity<User>(session, userEntityId);

            var dbOrOrgChanged = string.IsNullOrEmpty(user.DefaultRootPath);
            if (dbOrOrgChanged)
            {
                user.DefaultRootPath = defaultPath;
            }

            if (dbOrOrgChanged)
            {
                session.SaveOrUpdate(user);
                session.Flush();
            }

            var result = ViewDataServiceFactory.QueryViewData<ProjectUserDialogData>(session, user, 1);
            return result;
        }
        #endregion

        #region Project User Command

        /// <summary>
        /// Needs a ProjectUserDialogData with an OwnerEntityId naming the project, and a caller
        /// with CanEditProjectUsers on it. The domain check is on. BooleanResult is true when the
        /// account or the User already existed.
        /// </summary>
        public ViewData CreateProjectUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            var dialogViewData = inputViewDatas.FirstOrDefault() as ProjectUserDialogData;
            if (dialogViewData == null)
            {
                throw new Exception("wrong InputViewData for CreateProjectUser service method. ProjectUserDialogData expected.");
            }

            if (dialogViewData.OwnerEntityId == null)
            {
                throw new ArgumentNullException(nameof(dialogViewData.OwnerEntityId));
            }


            var project = EntityService.QueryEntity<Project>(session, dialogViewData.OwnerEntityId);
            var editUserDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (!editUserDatabaseUser.CanEditProjectUsers(project))
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editUserDatabaseUser.Login));
            }

            bool isExistingUserOrUpdatedDatabaseUser;
            CreateProjectUser(session, project, dialogViewData, true, out isExistingUserOrUpdatedDatabaseUser);

            return new ResultViewData
            {
                BooleanResult = isExistingUserOrUpdatedDatabaseUser
            };
        }

        /// <summary>
        /// Creates or updates a database user from UserDialogData inside Database, aswell as creating an user for the given project. If User does not exist in table user, he will be created
        /// else he will be added to the given project.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="project"> Project where the user will be created.</param>
        /// <param name="projectUserDialogData"> Object with all Datas the user will have</param>
        /// <param name="checkDomainAuthenticationPossibleIfIsWinAuth"></param>
        private void CreateProjectUser(RiaSession session, Project project, ProjectUserDialogData projectUserDialogData, bool checkDomainAuthenticationPossibleIfIsWinAuth, out bool isExistingUserOrDatabaseUser)
        {
            // Saves tab positions first, so they are stored even when validation below throws. It
            // then gets or creates the account and the User, and adds a ProjectUser only when the
            // project has none for this User. If a User already belongs to the project, nothing
            // else changes: rates, groups and profiles from the dialog are not applied.
            SettingsServices.UpdateViewSettings(session, projectUserDialogData.TabPositionSettings, projectUserDialogData.GetType());
            var windowsAuthentification = projectUserDialogData.User.DatabaseUser.IsWindowsAuthenticationMode;

            ValidateUserData(projectUserDialogData.User.DatabaseUser.Login, projectUserDialogData.User.DatabaseUser.Password, windowsAuthentification, checkDomainAuthenticationPossibleIfIsWinAuth);

            bool isExistingDatabaseUser;

            var databaseUser = GetOrCreateDatabaseUser(session, projectUserDialogData, windowsAuthentification, out isExistingDatabaseUser);

            bool isExistingUser;
            var user = GetOrCreateUser(session, projectUserDialogData, databaseUser, project, out isExistingUser);

            // Both flags are already computed, so the non-short-circuit | gives the same result as
            // ||.
            isExistingUserOrDatabaseUser = isExistingDatabaseUser | isExistingUser;

            if (!project.ProjectUsers.Any(pu => pu.User == user))
            {
                // A new project member starts active with Rights 0 and InternalRights 1. Admin
                // flag, disabled flag, default rates, note and export rights come from the dialog,
                // with export rights following the same override-or-inherited rule as for
                // organization users.
                var newProjectUser = new ProjectUser
                {
                    Project = project,
                    User = user,
                    RootPath = projectUserDialogData.RootPath,
                    Name = string.Empty,
                    StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(ProjectUser)),
                    IsActive = true,
                    IsProjectAdministrator = projectUserDialogData.IsProjectAdministrator,
                    IsDisabled = projectUserDialogData.IsDisabled,
                    Rights = 0,
                    InternalHourlyRateDefault = projectUserDialogData.InternalHourlyRateDefault,
                    ExternalHourlyRateDefault = projectUserDialogData.ExternalHourlyRateDefault,
                    InternalRights = 1,
                    Note = projectUserDialogData.Note,
                    ExportImportRights = projectUserDialogData.OverrideExportImportRights ? projectUserDialogData.ExportImportRights : projectUserDialogData.InheritedRights,
                    OverrideExportImportRights = projectUserDialogData.OverrideExportImportRights
                };

                // The next line dereferences newProjectUser.ProjectUserAccessRights, so this
                // relies on assigning ProjectUser linking the new object back onto the project
                // user.
                if (newProjectUser.ProjectUserAccessRights == null)
                {
                    new ProjectUserAccessRights
                    {
                        ProjectUser = newProjectUser
                    };
                }
                newProjectUser.ProjectUserAccessRights.CanViewTimeRecordingReporting = projectUserDialogData.CanViewTimeRecordingReporting;

                session.SaveOrUpdate(newProjectUser);

                if (projectUserDialogData.Element != null)
                {
                    ViewDataServiceFactory.UpdateViewData(session, newProjectUser, projectUserDialogData.Element);
                }

                // Hourly rates are stored on the User's HourlyRates collection, with the project
                // user passed as the owner argument. Group memberships and profile relationships
                // are stored on the project user itself.
                var hourlyRates = new ViewDataCollection<HourlyRateViewData>(projectUserDialogData.HourlyRates.Items.OfType<HourlyRateViewData>().ToList());
                ViewDataServiceFactory.SaveOwnedEntityList<HourlyRate, HourlyRateViewData>(session, newProjectUser, newProjectUser.User.HourlyRates, hourlyRates);
                ViewDataServiceFactory.SaveOwnedEntityList<ProjectGroupMember, ProjectUserDialogProjectGroupMemberViewData>(session, newProjectUser, newProjectUser.MemberOfGroup, projectUserDialogData.ProjectGroupMembers);
                ViewDataServiceFactory.SaveOwnedEntityList<ProjectUserProfileRshp, ProjectUserDialogProfileViewData>(session, newProjectUser, newProjectUser.ChildProjectUserProfileRshps, projectUserDialogData.ProfileRshps);
            }
        }

        /// <summary>
        /// An existing account, matched by SID or login, is returned unchanged. Unlike
        /// CreateOrUpdateDatabaseUser, this path never overwrites its name, contact data or
        /// password. A new account gets CanLogin true, the dialog's contact data and photo, the SID
        /// when the lookup succeeds, and a password hash unless Windows authentication is chosen.
        /// It is saved before being returned.
        /// </summary>
        private DatabaseUser GetOrCreateDatabaseUser(RiaSession session, ProjectUserDialogData projectUserDialogData, bool windowsAuthentification, out bool isExistingDatabaseUser)
        {
            var databaseUser = GetExistingDatabaseUser(session, projectUserDialogData.User.DatabaseUser.Login);
            isExistingDatabaseUser = databaseUser != null;

            if (isExistingDatabaseUser)
            {
                return databaseUser;
            }

            var newDatabaseUser = new DatabaseUser
            {
                Login = projectUserDialogData.User.DatabaseUser.Login,
                FullName = projectUserDialogData.User.DatabaseUser.FullName,
                CanLogin = true,
                Name = string.Empty,
                StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(DatabaseUser)),
                ExportImportRights = ExportImportRights.All,
                EMail = projectUserDialogData.User.DatabaseUser.EMail,
                Initials = projectUserDialogData.User.DatabaseUser.Initials,
                Mobile = projectUserDialogData.User.DatabaseUser.Mobile,
                Phone = projectUserDialogData.User.DatabaseUser.Phone,
                Photo = projectUserDialogData.User.DatabaseUser.Photo
            };

            string sid;
            if (ActiveDirectoryAccountManagementService.TryGetObjectSidForADUser(newDatabaseUser.Login, out sid))
            {
                newDatabaseUser.ActiveDirectorySecurityIdentifier = sid;
            }

            if (!windowsAuthentification)
            {
                newDatabaseUser.UpdatePasswordHash(projectUserDialogData.User.DatabaseUser.Password);
            }

            session.SaveOrUpdate(newDatabaseUser);

            return newDatabaseUser;
        }

        /// <summary>
        /// Looks for an existing User by the same login across all users, disabled ones included.
        /// The first match is returned even if it belongs to a different organization than the
        /// project's. A new User is never an admin: it gets rights from the dialog, the project's
        /// organization, the default path, a calendar, a save and a cost center.
        /// </summary>
        private User GetOrCreateUser(RiaSession session, ProjectUserDialogData projectUserDialogData, DatabaseUser databaseUser, Project project, out bool isExistingUser)
        {
            var existingUser = GetExistingUser(session, projectUserDialogData.User.DatabaseUser.Login);
            isExistingUser = existingUser != null;

            if (isExistingUser)
            {
                return existingUser;
            }

            string defaultPath;
            LoadDefaultUserSettings(session, out defaultPath);

            var newUser = new User
            {
                Rights = projectUserDialogData.User.Rights,
                IsAdministrator = false,
                Name = string.Empty,
                GeographicalRegion = EntityService.QueryEntity<GeographicalRegion>(session, projectUserDialogData.User.GeographicalRegionId),
                StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(User)),
                DatabaseUser = databaseUser,
                ExportImportRights = databaseUser.ExportImportRights,
                OverrideExportImportRights = false,
                ParentOrganization = project.ParentOrganization,
                DefaultRootPath = defaultPath
            };

            SetDefaultCalendar(newUser);

            session.SaveOrUpdate(newUser);

            CostCenterService.AssignUserAutomatically(session, newUser);

            return newUser;
        }

        /// <summary>
        /// Returns an existing user, independently of Windowsauthentification or Standard
        /// A non-windows user is found faster, if only the username is available.
        /// If Login available from Windows User, first try to find Standard user, and than try to find domainUser.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="login"></param>
        private User GetExistingUser(RiaSession session, string login)
        {
            // Searches every User, disabled ones included, and requires each to have a
            // DatabaseUser, since the lambdas dereference it. When the login resolves to a SID, a
            // SID match wins and a login match ignoring case is the fallback; otherwise only the
            // login is compared.
            var allUser = GetUsers(session, true);
            string sid;
            if (ActiveDirectoryAccountManagementService.TryGetObjectSidForADUser(login, out sid))
            {
                return allUser.FirstOrDefault(user => user.DatabaseUser.ActiveDirectorySecurityIdentifier != null &&
                                             user.DatabaseUser.ActiveDirectorySecurityIdentifier.Equals(sid, StringComparison.InvariantCultureIgnoreCase)) ??
                       allUser.FirstOrDefault(
                           user => user.DatabaseUser.Login.Equals(login, StringComparison.OrdinalIgnoreCase));
            }
            return allUser.FirstOrDefault(
                user => user.DatabaseUser.Login.Equals(login, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        /// <summary>
        /// Gets the NHibernate session through PlatformSpecificSession and loads all users. The
        /// exclusion of disabled users happens in memory on a second list: it drops users disabled
        /// themselves or whose DatabaseUser is disabled. This differs from GetDatabaseUsers, which
        /// filters in the query.
        /// </summary>
        public static IList<User> GetUsers(RiaSession session, bool includeDisabledUsers)
        {
            var nHibernateSession = (session.PlatformSpecificSession as NHibernateSession).NHibernateISession;

            var criteria = nHibernateSession.CreateCriteria(typeof(User));
            var result = criteria.List<User>();
            if (!includeDisabledUsers)
            {
                result = criteria.List<User>().Where(user => !user.IsDisabled && !user.DatabaseUser.IsDisabled).ToList();
            }

            return result;
        }

        #endregion

        #region GetAvailableDatabaseUsersForProject

        /// <summary>
        /// Lists every enabled database user, whether or not it already belongs to an organization
        /// or project.
        /// </summary>
        public ViewData InitializeSelectDatabaseUsersDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var result = ViewDataServiceFactory.InitViewData<SelectDatabaseUsersDialogData>(session, null, 0);

            var databaseUsers = GetDatabaseUsers(session, false);
            result.DatabaseUsers = ViewDataServiceFactory.QueryViewDataCollection<SelectDatabaseUserViewData>(session, databaseUsers, 0);

            return result;
        }

        #endregion

        /// <summary>
        /// Throws for a null account, a null list, or a null or empty login. Otherwise it passes
        /// unless another account (by Id) has the same login after ToLower on both sides. Example:
        /// renaming to "Admin" while a different account holds "admin" throws, whereas keeping your
        /// own login passes.
        /// </summary>
        private static void AssertUserLoginIsUnique(DatabaseUser contextDatabaseUser, string contextDatabaseUserLogin, IList<DatabaseUser> allDatabaseUsers)
        {
            if (contextDatabaseUser == null)
            {
                throw new ArgumentNullException("contextDatabaseUser");
            }

            if (allDatabaseUsers == null)
            {
                throw new ArgumentNullException("allDatabaseUsers");
            }

            if (string.IsNullOrEmpty(contextDatabaseUserLogin))
            {
                throw new ArgumentNullException("contextDatabaseUserLogin");
            }


            if (!allDatabaseUsers.Any(dbUser => dbUser.Id != contextDatabaseUser.Id && dbUser.Login.ToLower() == contextDatabaseUserLogin.ToLower()))
            {
                return;
            }

            throw new Exception("_MESSAGE_|WorkspaceServices_Exceptions_UpdatedUserAlreadyExists|" + contextDatabaseUserLogin);
        }

        /// <summary>
        /// The context entity must be the DatabaseUser, and the caller must be able to edit
        /// database users or be that same account. Validation failures come back as
        /// ErrorResultViewData, not as exceptions, checked in this order: empty password, expired
        /// temporary password, forbidden characters, strength rules, reuse within the history
        /// period. On success the hash is replaced, the account saved and null returned.
        /// </summary>
        public ViewData ResetPassword(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            var databaseUser = contextEntity as DatabaseUser;
            if (databaseUser == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            var editDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (!editDatabaseUser.CanEditDatabaseUsers() && editDatabaseUser != databaseUser)
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editDatabaseUser.Login));
            }

            var dialogViewData = inputViewDatas.FirstOrDefault() as DatabaseUserPasswordResetRequestViewData;
            var newPassword = dialogViewData?.NewPassword;
            if (string.IsNullOrEmpty(newPassword))
            {
                return CreateErrorResultViewData("PasswordValidation_PasswordMustNotBeNull");
            }

            // The expiration time is compared with UtcNow, so the stored value is treated as UTC.
            // Without an expiration time this check is skipped.
            var currentTimeUtc = DateTime.UtcNow;
            var temporaryPasswordExpirationTime = databaseUser.TemporaryPasswordExpirationDateTime;
            if (temporaryPasswordExpirationTime != null && temporaryPasswordExpirationTime.Value < currentTimeUtc)
            {
                return CreateErrorResultViewData("PasswordValidation_TemporaryPasswordExpired");
            }

            if (PasswordUtils.PasswordContainsNotAllowedChars(newPassword))
            {
                return CreateErrorResultViewData("PasswordValidation_PasswordContainsNotAllowedChars");
            }

            var passwordSettings = EntityComponent.EntityExtensions.Services.PasswordSettingsService.GetGlobalPasswordSettings(session);
            // A password policy with no minimal length uses 8, both for the check and for the
            // number shown in the error message.
            var passwordMinimalLength = passwordSettings.PasswordMinimalLength ?? 8;
            if (!DoesPasswordMeetsConstraints(newPassword, passwordSettings, passwordMinimalLength, out var passwordConstraintFault))
            {
                return CreatePasswordConstraintErrorResultViewData(passwordConstraintFault, passwordMinimalLength);
            }

            if (WasPasswordPreviouslyUsed(session, databaseUser, newPassword, passwordSettings))
            {
                return CreateErrorResultViewData("PasswordValidation_PasswordAlreadyUsed");
            }

            databaseUser.UpdatePasswordHash(newPassword);
            session.SaveOrUpdate(databaseUser);
            return null;
        }

        /// <summary>
        /// Checks length, digit, special character, and upper- plus lower-case in that order, and
        /// stops at the first failure. Only one fault is reported at a time. Each character rule
        /// applies only when the matching setting is true, and an unset setting counts as false.
        /// </summary>
        private bool DoesPasswordMeetsConstraints(string newPassword, PasswordSettings passwordSettings, long passwordMinimalLength, out PasswordConstraintFault passwordConstraintFault)
        {
            passwordConstraintFault = default(PasswordConstraintFault);

            if (!PasswordUtils.PasswordHasMinimumLength(newPassword, passwordSettings.PasswordMinimalLength ?? 8))
            {
                passwordConstraintFault = PasswordConstraintFault.PasswordMinimalLengthNotReached;
                return false;
            }

            if (!PasswordUtils.CheckPasswordContainsNumberConditionally(newPassword, passwordSettings.PasswordHasToContainANumber ?? false))
            {
                passwordConstraintFault = PasswordConstraintFault.PasswordDoesNotContainNumber;
                return false;
            }

            if (!PasswordUtils.CheckPasswordContainsSpecialCharacterConditionally(newPassword, passwordSettings.PasswordHasToContainASpecialCharacter ?? false))
            {
                passwordConstraintFault = PasswordConstraintFault.PasswordDoesNotContainSpecialCharacter;
                return false;
            }

            if (!PasswordUtils.PasswordContainsSmallAndACapitalLetterConditionally(newPassword, passwordSettings.PasswordHasToContainASmallAndACapitalLetter ?? false))
            {
                passwordConstraintFault = PasswordConstraintFault.PasswordDoesNotContainSmallAndCapitalLetter;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The history check runs only when the setting is enabled and the period is at least one
        /// day; a period of 0 means nothing ever counts as reused. Each stored hash and salt within
        /// the period is compared with the candidate, and one match is enough.
        /// </summary>
        private bool WasPasswordPreviouslyUsed(RiaSession session, DatabaseUser databaseUser, string passwordToCheck, PasswordSettings passwordSettings)
        {
            if (passwordSettings == null ||
                !passwordSettings.PasswordHasToBeDifferentToPasswordHistory.GetValueOrDefault())
            {
                return false;
            }

            var numberOfStoredPasswordHistoryDays = passwordSettings.ValidationPeriodOfStoredPasswordHistoryInDays.GetValueOrDefault();
            if (numberOfStoredPasswordHistoryDays < 1)
            {
                return false;
            }

            var passwordHistoryListInPeriod = databaseUser.GetPasswordHistoryListInPeriod(numberOfStoredPasswordHistoryDays);
            return passwordHistoryListInPeriod.Count != 0 &&
                  passwordHistoryListInPeriod.Exists(p => PasswordUtils.ArePasswordsEqual(p.PasswordHash, p.PasswordSalt, passwordToCheck));
        }

        /// <summary>
        /// Translates a fault into its message key. Only the length fault carries an argument: with
        /// the default it reads "PasswordValidation_PasswordMustHaveMinLength|8". A value outside
        /// the enum throws ArgumentOutOfRangeException.
        /// </summary>
        private static ErrorResultViewData CreatePasswordConstraintErrorResultViewData(PasswordConstraintFault passwordConstraintFault, long passwordMinimalLength)
        {
            switch (passwordConstraintFault)
            {
                case PasswordConstraintFault.PasswordMinimalLengthNotReached:
                    return CreateErrorResultViewData($"PasswordValidation_PasswordMustHaveMinLength|{passwordMinimalLength}");
                case PasswordConstraintFault.PasswordDoesNotContainNumber:
                    return CreateErrorResultViewData("PasswordValidation_MustContainNumber");
                case PasswordConstraintFault.PasswordDoesNotContainSpecialCharacter:
                    return CreateErrorResultViewData("PasswordValidation_MustContainSpecialCharacter");
                case PasswordConstraintFault.PasswordDoesNotContainSmallAndCapitalLetter:
                    return CreateErrorResultViewData("PasswordValidation_MustContainSmallAndCapitalLetter");
                default:
                    throw new ArgumentOutOfRangeException(nameof(passwordConstraintFault), passwordConstraintFault, null);
            }
        }

        /// <summary>
        /// Adds the "_MESSAGE_|" prefix used by the other messages in this service.
        /// </summary>
        private static ErrorResultViewData CreateErrorResultViewData(string errorMessage)
        {
            return new ErrorResultViewData { ErrorMessage = "_MESSAGE_|" + errorMessage };
        }

        /// <summary>
        /// Private to this class: it only links DoesPasswordMeetsConstraints to
        /// CreatePasswordConstraintErrorResultViewData.
        /// </summary>
        private enum PasswordConstraintFault
        {
            PasswordMinimalLengthNotReached,
            PasswordDoesNotContainNumber,
            PasswordDoesNotContainSpecialCharacter,
            PasswordDoesNotContainSmallAndCapitalLetter
        }

        /// <summary>
        /// The context entity must be a DatabaseUser, and the caller must be able to edit database
        /// users or be that account. The input must be a DatabaseUserAccessTokenDialogData. The
        /// token gets the account, expiration time and name. Only a hash of the token is stored,
        /// and only when the token is non-empty. After the save, null is returned.
        /// </summary>
        public ViewData CreateAccessToken(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var databaseUser = contextEntity as DatabaseUser;
            if (databaseUser == null)
            {
                throw new ArgumentException("Context must be database user", nameof(contextEntity));
            }

            var editDatabaseUser = SessionExtension.GetDatabaseUser(session);
            if (!editDatabaseUser.CanEditDatabaseUsers() && editDatabaseUser != databaseUser)
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", editDatabaseUser.Login));
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException(nameof(inputViewDatas));
            }

            var tokenInformation = inputViewDatas.FirstOrDefault() as DatabaseUserAccessTokenDialogData;
            if (tokenInformation == null)
            {
                throw new ArgumentException("Token information is required", nameof(inputViewDatas));
            }

            var accessToken = new AccessToken
            {
                DatabaseUser = databaseUser,
                ExpirationDateTime = tokenInformation.ExpirationDateTime,
                Name = tokenInformation.Name
            };
            if (!string.IsNullOrEmpty(tokenInformation.Token))
            {
                accessToken.UpdatePasswordHash(tokenInformation.Token);
            }

            session.SaveOrUpdate(accessToken);

            return null;
        }

        /// <summary>
        /// Static, so both the instance handlers and the static import helpers log through the same
        /// logger.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(DatabaseUserService));
    }
}
