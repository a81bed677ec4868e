using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using	Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using	NHibernate;
using	NHibernate.Criterion;
using System.Data;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement
{
    /// <summary>
    /// Contains core user actions for ServerInstaller (temporary solution to be removed after R8.0)
    /// </summary>
    public static class CoreUserActions
    {
        /// <summary>
        /// Connects to the given database and adds a database user.
        /// </summary>
        public static void ConnectToDBAndAddDatabaseUser(string connectionString, string login, string password, string fullname)
        {
            NHibernateEntityService svc = new NHibernateEntityService();
            svc.ConnectToDataBase(new Dictionary<string, string>
			{
			    {"connection.connection_string", connectionString}
			});
            // The user is created without being set as the default revision creator.
            AddDatabaseUser(login, password, fullname, false);
        }

        /// <summary>
        /// Adds a database user by the given login, password and fullname.
        /// </summary>
        public static long AddDatabaseUser(string login, string password, string fullName, bool setAsDefaultCreatingUserForRevisions)
        {
            // Stays 0 only if an exception escapes, in which case it is never returned.
            long dbUserId = 0;

            //  Set fullname default possibly accidentally selected by double-click.
            if (string.IsNullOrEmpty(fullName))
            {
                fullName = DeriveFullNameFromLogin(login);
            }

            using (RiaSession session = new RiaSession(new SessionInfo()))
            {
                // Repeatable read keeps the lookup by login stable until commit; two parallel
                // calls could still both create the same login.
                session.BeginTransaction(IsolationLevel.RepeatableRead);
                Entities.DatabaseUser dbControllerUser = GetOrCreateDatabaseUser(session, login, password, fullName);
                dbUserId = dbControllerUser.Id;

                if (setAsDefaultCreatingUserForRevisions)
                {
                    //
                    // Set the DatabaseUser setting static CreateRevisionExtendedSessionData to the DatabaseUser used in this session to avoid crashes
                    // e.g.: Create channel for user "Standard" -> System operations -> create channels -> crash because the db installer user is not existing in the target db-scheme
                    //
                    CreateRevisionExtendedSessionData revData = null;
                    // The fallback user is set only when revision data exists and has no user yet,
                    // so an existing choice is never replaced.
                    if (session.TryGetExtendedSessionData<CreateRevisionExtendedSessionData>(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out revData))
                    {
                        if (!revData.DatabaseUserId.HasValue)
                        {
                            revData.DatabaseUserId = dbUserId;
                        }
                    }
                }

                session.Commit();
            }

            return dbUserId;
        }

        /// <summary>
        /// Tries to split the login by "\" and replaces "." by a white space.
        /// </summary>
        private static string DeriveFullNameFromLogin(string login)
        {
            if (string.IsNullOrEmpty(login))
            {
                return null;
            }

            // Example: "DOMAIN\john.smith" gives "john smith"; "john.smith" without a backslash
            // gives the same.
            string[] parts = login.Split(new[] { @"\" }, StringSplitOptions.None);
            // Split always returns at least one element, so the return after this block is never
            // reached.
            if (parts.Length >= 1)
            {
                return parts.Last().Replace(".", " ");
            }

            return login;
        }

        /// <summary>
        /// Returns the database user with the specified login.
        /// </summary>
        private static Entities.DatabaseUser GetExisitingDatabaseUserByLogin(RiaSession session, string login)
        {
            ICriteria statement = session.GetNHibernateSession().CreateCriteria<Entities.DatabaseUser>();
            statement.Add(Restrictions.Eq("Login", login));
            return statement.List<Entities.DatabaseUser>().FirstOrDefault();
        }

        /// <summary>
        /// Creates or updates a database user with the specified login, password and fullname.
        /// If the password is null the password hash is reset so that the user can login without password.
        /// </summary>
        private static Entities.DatabaseUser GetOrCreateDatabaseUser(RiaSession session, string login, string password, string fullName)
        {
            //  Set fullname default possibly accidentally selected by double-click.
            if (string.IsNullOrEmpty(fullName))
            {
                fullName = DeriveFullNameFromLogin(login);
            }

            Entities.DatabaseUser dbUser = GetExisitingDatabaseUserByLogin(session, login);
            // An existing user keeps its password hash, stereotype and license flag; only full
            // name, rights and admin/enabled status are updated.
            if (dbUser != null)
            {
                // Ab hier muessen die Rechte der existierenden authentifizieurm,g gleichgezogen werden
                dbUser.FullName = fullName;
                dbUser.ExportImportRights = ExportImportRights.All;
                dbUser.IsAdministrator = true;
                dbUser.IsDisabled = false;
                dbUser.CanLogin = true;
                return dbUser;
            }

            dbUser = new Entities.DatabaseUser()
            {
                Login = login,
                CanLogin = true,
                IsAdministrator = true,
                ExportImportRights = ExportImportRights.All
            };

            // A named-user license is assigned only when there are no floating licenses and at
            // least one named-user license.
            dbUser.IsNamedUserLicenseAssigned = ((RiaService.CountOfLocalFloatingLicenses == 0) && (RiaService.CountOfLocalNamedUserLicenses > 0));

            dbUser.Name = string.Empty;
            dbUser.FullName = fullName;
            dbUser.StereoType = GetOrCreateDatabaseUserStereotype(session);

            // A null password stores no hash, allowing login without a password.
            if (password == null)
            {
                dbUser.PasswordHash = null;
            }
            else
            {
                dbUser.UpdatePasswordHash(password);
            }

            string sid;
            // If no Active Directory account is found, the user is saved without a security
            // identifier.
            if (ActiveDirectoryAccountManagementService.TryGetObjectSidForADUser(dbUser.Login, out sid))
            {
                dbUser.ActiveDirectorySecurityIdentifier = sid;
            }

            // An existing user is not saved here; its changes are written by the session flush at
            // commit.
            session.SaveOrUpdate(dbUser);
            return dbUser;
        }

        /// <summary>
        /// Returns the DatabaseUser Stereotype.
        /// </summary>
        private static Entities.IStereoType GetOrCreateDatabaseUserStereotype(RiaSession session)
        {
            // The stereotype is looked up by its type name so one created earlier is reused and
            // not duplicated.
            Entities.IStereoType dbUserStereotype = session.GetNHibernateSession().CreateCriteria(typeof(Entities.IStereoType))
              .Add(Restrictions.Eq("ObjectiFType", "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser"))
              .List<Entities.IStereoType>().FirstOrDefault();

            if (dbUserStereotype == null)
            {
                dbUserStereotype = new Entities.IStereoType();
                dbUserStereotype.SuperStereotype = null;
                dbUserStereotype.ParentAsProject = null;
                dbUserStereotype.ParentAsOrganization = null;
                dbUserStereotype.ContextKind = StereoTypeContextKind.Global;
                dbUserStereotype.Name = "DatabaseUser";
                // The UUID is fixed so every database gets the same identity for this built-in
                // stereotype.
                dbUserStereotype.Uuid = new Guid("786B293B-D9A2-42FD-9D6E-DA704D374340");
                dbUserStereotype.ObjectiFType = "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser";
                dbUserStereotype.InStepType = String.Empty;
                dbUserStereotype.Selectable = true;
                dbUserStereotype.Visible = true;
                dbUserStereotype.BuildIn = 1;
                session.SaveOrUpdate(dbUserStereotype);
            }

            return dbUserStereotype;
        }
    }
}
