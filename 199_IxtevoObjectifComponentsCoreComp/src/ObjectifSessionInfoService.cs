/*
 * Builds and checks Objectif session info at login, and writes usage-statistics log lines for
 * session events. The static constructor reads two app settings once per process: a log level that
 * turns on session-event lines and info-message lines, and a flag that puts "?" in place of user
 * details in log lines. CreateSessionInfo looks up the database user by login inside a snapshot
 * transaction, rejects users who are unknown, not allowed to log in or disabled, and fills in ids,
 * license kind and display name. The access and admin checks later reload the database user from
 * the session. GetComponentRegistries lists non-core components from the database, filtered by the
 * active profile, or from the assemblies when there is no context.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;

using log4net;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Component = Ixtevo.Objectif.Components.EntityComponent.Entities.Component;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using NHibernate.Criterion;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Service for creating and checking <see cref="ObjectifSessionInfo"/>.
    /// </summary>
    public sealed class ObjectifSessionInfoService: SessionInfoService
    {
        /// <summary>
        /// Reads the usage statistics logging settings.
        /// </summary>
        static ObjectifSessionInfoService()
        {
            // A missing setting or a failed read yields "OFF", which matches neither branch below,
            // so both logging flags stay false.
            string usagesStatisticsLogLevel = GetUsagesStatisticsLogLevel();

            // Case-insensitive: "all" turns on both lifecycle and info-message lines, "sessions"
            // turns on lifecycle lines only, and any other value leaves both off.
            if (usagesStatisticsLogLevel.Equals("All", StringComparison.InvariantCultureIgnoreCase))
            {
                _logSessions = true;
                _logInfos = true;
            }
            else if (usagesStatisticsLogLevel.Equals("Sessions", StringComparison.InvariantCultureIgnoreCase))
            {
                _logSessions = true;
            }

            // Read whatever the log level is, so the masking flag can be true even when nothing is
            // logged.
            _obfuscateUserInfoInLog = GetObfuscateUserInfoInLog();
        }


        /// <summary>
        /// Checks given session info.
        /// </summary>
        /// <param name="session"> The authenticated session. </param>
        /// <param name="sessionInfo"> Session info to be checked. </param>
        /// <returns> Always <c>true</c>. </returns>
        protected override bool CheckSessionInfo(RiaSession session, SessionInfo sessionInfo)
        {
            if (sessionInfo == null)
            {
                throw new ArgumentNullException("sessionInfo");
            }

            // Only the concrete type is checked, and field values are not. The method therefore
            // either throws or returns true.
            if (!(sessionInfo is ObjectifSessionInfo))
            {
                throw new ArgumentException("sessionInfo");
            }

            return true;
        }


        /// <summary>
        /// Creates session info for given identity.
        /// </summary>
        /// <param name="identity"> User identity. </param>
        /// <param name="inputViewData"> Possible extra information sent by the client. Might be <c>null</c>. </param>
        /// <returns> Session info. </returns>
        public override SessionInfo CreateSessionInfo(IdentityInformation identity, ViewData inputViewData)
        {
            // The revision flag and edition are taken from static state here, before the user
            // lookup, and are fixed in this session info from then on.
            var sessionInfo =
                new ObjectifSessionInfo
                {
                    CreateRevisions = CreateRevisionEventHandlers.RevisionHandlingEnabled,
                    Edition = ProductInfo.Edition
                };

            if (string.IsNullOrEmpty(identity.UserName))
            {
                // SessionActionContext may be empty when creating SessionInfo sending LoginInformation (set by Client) - in a headless case for example
                throw new LoginException("_MESSAGE_|ObjectifSessionInfoService_UserNameNotSet");
            }

            // With masking on, the LoginException texts below carry "?" after the '|' separator,
            // so the login name never reaches the exception message.
            string userInfo = _obfuscateUserInfoInLog ? "?" : identity.UserName;

            // The RiaSession is built from the half-filled session info and the identity. It is
            // disposed after the commit or rollback below has run.
            using (var session = new RiaSession(sessionInfo, identity))
            {
                // Snapshot isolation gives the user lookup and its organization users one
                // consistent read.
                session.BeginTransaction(IsolationLevel.Snapshot);

                try
                {
                    // Matches the Login property exactly through an NHibernate criteria query. If
                    // several rows share a login, the first in list order is used.
                    DatabaseUser databaseUser =
                        session
                        .GetNHibernateSession()
                        .CreateCriteria <DatabaseUser>()
                        .Add(Restrictions.Eq("Login", identity.UserName))
                        .List<DatabaseUser>()
                        .FirstOrDefault();

                    // The checks run in a fixed order: not found, then CanLogin false, then
                    // IsDisabled. A user who both cannot log in and is disabled gets the
                    // cannot-login message.
                    if (databaseUser == null)
                    {
                        throw new LoginException(string.Format("_MESSAGE_|ObjectifSessionInfoService_UserNotFound|{0}", userInfo));
                    }
                    else if (!databaseUser.CanLogin)
                    {
                        throw new LoginException(string.Format("_MESSAGE_|ObjectifSessionInfoService_UserCannotLogin|{0}", userInfo));
                    }
                    else if (databaseUser.IsDisabled)
                    {
                        throw new LoginException(string.Format("_MESSAGE_|ObjectifSessionInfoService_UserIsDisabled|{0}", userInfo));
                    }

                    sessionInfo.DatabaseUserEntityId = session.GetEntityId(databaseUser);
                    sessionInfo.UserGuid = databaseUser.Uuid;
                    sessionInfo.UserId = databaseUser.Id;
                    // IsNamedUserLicenseAssigned true gives NamedUserClient, and false gives
                    // FloatingClient.
                    sessionInfo.LicenseKind = databaseUser.IsNamedUserLicenseAssigned ? LicenseKind.NamedUserClient: LicenseKind.FloatingClient;

                    // UserEntityId stays unset when the user has no organization users. When there
                    // are several, the first one is used.
                    if (databaseUser.OrganizationUsers.Count > 0)
                    {
                        sessionInfo.UserEntityId = session.GetEntityId(databaseUser.OrganizationUsers.FirstOrDefault());
                    }

                    // Falls back to the login when FullName is null or empty. For example,
                    // FullName "" and Login "u1" give the display name "u1".
                    sessionInfo.UserName = !string.IsNullOrEmpty(databaseUser.FullName) ? databaseUser.FullName : databaseUser.Login;

                    // Commits only after every field has been set. Any exception above, including
                    // the LoginExceptions, goes to the catch instead.
                    session.Commit();
                }
                catch (Exception)
                {
                    // Rolls back, then uses a bare throw so the caller gets the original exception
                    // and stack trace unchanged.
                    session.Rollback();
                    throw;
                }
            }

            return sessionInfo;
        }


        /// <summary>
        /// Sets application function access for the current context for the current project user or application user.
        /// </summary>
        /// <param name="session"> The current transaction. </param>
        /// <param name="sessionInfo"> The session info to be updated. </param>
        public override void SetContextDefaultAccessKind(RiaSession session, SessionInfo sessionInfo)
        {
            // Without a database user on the session, the base class decides the default access.
            DatabaseUser databaseUser = session.GetDatabaseUserOrDefault();

            if (databaseUser == null)
            {
                base.SetContextDefaultAccessKind(session, sessionInfo);
                return;
            }

            // A Project context is tested first, then an Organization context. Any other context,
            // or a null context, falls through to the base class.
            IElement context = session.GetContextOrDefault();
            Project contextProject = context as Project;

            if (contextProject != null)
            {
                // The user's project user for this project is passed to the admin check along with
                // the project.
                ProjectUser projectUser = databaseUser.GetProjectUser(contextProject);
                // Access is all or nothing: All for an admin in this context, otherwise None.
                sessionInfo.ContextDefaultAccessKind = databaseUser.IsAdminInContext(contextProject, projectUser) ? AccessKind.All : AccessKind.None;
            }
            else
            {
                Organization organization = context as Organization;

                if (organization != null)
                {
                    sessionInfo.ContextDefaultAccessKind = databaseUser.IsAdminInContext(organization) ? AccessKind.All : AccessKind.None;
                }
                else
                {
                    base.SetContextDefaultAccessKind(session, sessionInfo);
                }
            }
        }


        /// <summary>
        /// Tells is the database user for the session admin.
        /// </summary>
        /// <param name="session"> A transaction. </param>
        /// <returns> <c>true</c> if the user account has administrator privileges, <c>false</c> otherwise. </returns>
        public override bool IsDatabaseUserAdmin(RiaSession session)
        {
            DatabaseUser databaseUser = session.GetDatabaseUserOrDefault();

            if (databaseUser == null)
            {
                // A session with no database user counts as not admin rather than throwing.
                return false;
            }

            return databaseUser.IsAdministrator;
        }


        /// <summary>
        /// Returns the non-core components available for the session, taking the active profile into account.
        /// </summary>
        public override ComponentRegistries GetComponentRegistries(SessionInfo sessionInfo)
        {
            if (sessionInfo == null)
            {
                throw new ArgumentNullException("sessionInfo");
            }

            // Keys are component paths and values are always empty strings. Dictionary.Add throws
            // ArgumentException if two components share a path.
            var componentRegistries =
                new ComponentRegistries()
                {
                    Components = new Dictionary<string, string>()
                };

            // A direct cast, so any SessionInfo that is not an ObjectifSessionInfo throws
            // InvalidCastException.
            ObjectifSessionInfo objectifSessionInfo = (ObjectifSessionInfo)sessionInfo;

            // With a context entity, components come from the database and the profile. Without
            // one, they come from the assemblies AssemblyReader has found.
            if (objectifSessionInfo.ContextEntityId != null)
            {
                using(var session = new RiaSession(sessionInfo))
                {
                    // Reads the component and profile rows under ReadCommitted isolation.
                    session.BeginTransaction(IsolationLevel.ReadCommitted);

                    IList<Component> components = 
                        session
                        .GetNHibernateSession()
                        .CreateCriteria <Component>()
                        .List <Component>();

                    // This empty default means that with no profile id, or a profile that is not
                    // found, every non-core component with a path is listed.
                    IEnumerable <ProfileComponent> profileComponents = new List <ProfileComponent>();

                    if (objectifSessionInfo.ProfileEntityId != null)
                    {
                        Profile profile = 
                            session
                                .GetNHibernateSession()
                                .CreateCriteria(typeof(Profile))
                                .Add(Restrictions.IdEq(objectifSessionInfo.ProfileEntityId.Id))
                                .UniqueResult<Profile>(); 

                        if (profile != null) 
                        { 
                            profileComponents = profile.ProfileComponents; 
                        } 
                    }

                    foreach (Component component in components)
                    {
                        if (!component.IsCoreComponent)
                        {
                            // Matches the profile entry by component UUID, and the first match
                            // wins.
                            var profileComponent = profileComponents.FirstOrDefault((ProfileComponent pc) => pc.ComponentUuid == component.ComponentUuid);

                            // A component is kept when the profile has no entry for it or its
                            // entry is active. For example, an inactive entry for A and no entry
                            // for B lists B only.
                            if (profileComponent == null || profileComponent.IsActive)
                            {
                                // Components with a null or empty path are skipped, so they never
                                // become empty keys.
                                if (!string.IsNullOrEmpty(component.ComponentPath))
                                {
                                    componentRegistries.Components.Add(component.ComponentPath, string.Empty);
                                }
                            }
                        }
                    }                    
                }
            }
            else
            {
                // Lists every non-core assembly component, with no profile filter and no check for
                // an empty path.
                foreach (ComponentInfo componentInfo in AssemblyReader.AvailableComponentInfos)
                {
                    if (!AssemblyReader.IsCoreComponent(componentInfo))
                    {
                        componentRegistries.Components.Add(componentInfo.ComponentRelativePath, string.Empty);
                    }
                }
            }

            return componentRegistries;
        }


        /// <summary>
        /// Log given message in the session info service log, if logging enabled. Messages are logged in usage statistics style.
        /// </summary>
        /// <param name="sessionInfo"> Session info of session in which the message occured. </param>
        /// <param name="message"> Message to be logged. </param>
        protected override void OnLogSessionInfoMessage(SessionInfo sessionInfo, string message)
        {
            // Only the "All" log level sets _logInfos, so "Sessions" alone suppresses these lines.
            if (!_logInfos)
            {
                return;
            }

            ObjectifSessionInfo objectifSessionInfo = (ObjectifSessionInfo)sessionInfo;

            if (_obfuscateUserInfoInLog)
            {
                // Writes three comma-separated fields: user ("?" when masked), message, context
                // name. The fields are inserted as they are.
                _logger.InfoFormat("{0},{1},{2}",
                    "?",
                    message,
                    objectifSessionInfo.ContextName);
            }
            else
            {
                _logger.InfoFormat("{0},{1},{2}",
                    sessionInfo.UserId,
                    message,
                    objectifSessionInfo.ContextName);
            }
        }


        /// <summary>
        /// Called when the client has successfully setup a session, and is ready to connect.
        /// </summary>
        /// <param name="sessionInfo"> The session info of the session. </param>
        protected override void OnSessionConnected(SessionInfo sessionInfo)
        {
            // Logs only when the level was "All" or "Sessions".
            if (!_logSessions)
            {
                return;
            }

            ObjectifSessionInfo objectifSessionInfo = (ObjectifSessionInfo)sessionInfo;

            if (_obfuscateUserInfoInLog)
            {
                // When masked, both the user id and the user name are written as "?".
                _logger.InfoFormat("{0},Connected,{1}",
                        "?",
                        "?");
            }
            else
            {
                // Commas in the user name become spaces so the line keeps its field count. For
                // example, "A, B" becomes "A  B".
                _logger.InfoFormat("{0},Connected,{1}",
                        sessionInfo.UserId,
                        objectifSessionInfo.UserName.Replace(',', ' '));
            }
        }


        /// <summary>
        /// Called when the client has successfully reauthenticated a session that has timed out.
        /// </summary>
        /// <param name="sessionInfo"> The session info of the session. </param>
        protected override void OnSessionReauthenticated(SessionInfo sessionInfo)
        {
            if (!_logSessions)
            {
                return;
            }

            ObjectifSessionInfo objectifSessionInfo = (ObjectifSessionInfo)sessionInfo;

            if (_obfuscateUserInfoInLog)
            {
                // Writes four fields: user, the ReAuthenticated marker, context name and profile
                // name. Only the user field is masked.
                _logger.InfoFormat("{0},ReAuthenticated,{1},{2}",
                        "?",
                        objectifSessionInfo.ContextName,
                        objectifSessionInfo.ProfileName);
            }
            else
            {
                _logger.InfoFormat("{0},ReAuthenticated,{1},{2}",
                        sessionInfo.UserId,
                        objectifSessionInfo.ContextName,
                        objectifSessionInfo.ProfileName);
            }
        }


        /// <summary>
        /// Called by the server when the client timed out the session.
        /// </summary>
        /// <param name="sessionInfo"> The session info of the session. </param>
        protected override void OnSessionDisconnected(SessionInfo sessionInfo)
        {
            if (!_logSessions)
            {
                return;
            }
            
            ObjectifSessionInfo objectifSessionInfo = (ObjectifSessionInfo)sessionInfo;
            // The time since the session started, less the timeout. For example, a session started
            // at 10:00 that is disconnected at 11:00 with a 20-minute timeout logs 00:40:00.
            TimeSpan duration = DateTime.Now - sessionInfo.Started - sessionInfo.TimedOutAfter;

            if (_obfuscateUserInfoInLog)
            {
                // Writes user, duration, context, profile and the timeout span. Only the user
                // field is masked.
                _logger.InfoFormat("{0},Disconnected,{1},{2},{3},{4}",
                        "?",
                        duration,
                        objectifSessionInfo.ContextName,
                        objectifSessionInfo.ProfileName,
                        sessionInfo.TimedOutAfter);
            }
            else
            {
                _logger.InfoFormat("{0},Disconnected,{1},{2},{3},{4}",
                        sessionInfo.UserId,
                        duration,
                        objectifSessionInfo.ContextName,
                        objectifSessionInfo.ProfileName,
                        sessionInfo.TimedOutAfter);
            }
        }


        /// <summary>
        /// Returns the usage-statistics level from app settings. A missing key or any read failure
        /// yields "OFF" instead of an exception.
        /// </summary>
        private static string GetUsagesStatisticsLogLevel()
        {
            try
            {
                var appSettingsReader = new AppSettingsReader();
                return (string)appSettingsReader.GetValue("UsageStatisticsLogLevel", typeof(string));
            }
            catch
            {
                return "OFF";
            }
        }


        /// <summary>
        /// A missing key, a value that does not parse as a boolean, or any other failure yields
        /// false, which leaves user details unmasked.
        /// </summary>
        private static bool GetObfuscateUserInfoInLog()
        {
            try
            {
                var appSettingsReader = new AppSettingsReader();
                return (bool)appSettingsReader.GetValue("ObfuscateUserInfoInLog", typeof(bool));
            }
            catch
            {
                return false;
            }
        }


        #region Private fields


        /// <summary>
        /// These three flags are written only by the static constructor and shared by every
        /// instance in the process.
        /// </summary>
        private static bool _logSessions = false;
        private static bool _logInfos = false;
        private static bool _obfuscateUserInfoInLog = false;
        /// <summary>
        /// One logger, named after this type, receives every usage-statistics line.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ObjectifSessionInfoService));


        #endregion
    }
}
