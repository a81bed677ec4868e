/*
 * Reads and writes backstage content choices at two levels. The global dashboard is kept as a uuid
 * string in a global setting group, and per-user choices are kept on the user's first
 * ApplicationSettings entity. The update methods turn client EntityIds into uuid strings. The read
 * methods parse those uuids back, query the elements, and return EntityId and name pairs through
 * GetBackstageContentDashBoard and GetBackstageContentOpenContext. CanAccessContext gates project
 * and organization contexts both when saving and when reading. A stored choice that no longer
 * resolves is downgraded in the returned values only; reads never rewrite the stored settings.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils
{
    public static class BackstageSettingsService
    {

        /// <summary>
        /// Name of the global setting group. UpdateBackstageContentGeneralSettings creates a group
        /// with this name the first time it saves.
        /// </summary>
        private const string SettingGroup_BackstageContentSettings = "BackstageContentSettingsGroup";

        /// <summary>
        /// Key of the single setting in that group. Its value is a dashboard uuid string, or null
        /// when the last save chose no usable dashboard.
        /// </summary>
        private const string Setting_ContentDashBoardUuid = "ContentDashBoardUuid";

        /// <summary>
        /// Message keys of the refusals sent to the client as "_MESSAGE_|key|user|context".
        /// </summary>
        private static class Message
        {
            /// <summary>
            /// Which key is thrown depends on whether the refused open-on-login context is a
            /// Project (this key) or an Organization (the next key).
            /// </summary>
            public const string UserNotAllowedToOpenProject = "BackstageSettings_Exceptions_UserNotAllowedToOpenProject";

            public const string UserNotAllowedToOpenOrganization = "BackstageSettings_Exceptions_UserNotAllowedToOpenOrganization";
        }

        /// <summary>
        /// Global settings only ever yield ShowDashBoard or ShowDefault. When no group, no uuid,
        /// or no usable dashboard exists, the result falls back to ShowDefault with null id
        /// and name.
        /// </summary>
        public static void GetBackstageContentGeneralSettings(RiaSession session, out BackstageContentKind backstageContentKind, out EntityId backstageContentDashBoardId, out string backstageContentDashBoardName)
        {
            // All outs are assigned up front. They are also the result when no setting group
            // exists.
            backstageContentKind = BackstageContentKind.ShowDefault;
            backstageContentDashBoardId = null;
            backstageContentDashBoardName = null;
            // An empty uuid makes GetBackstageContentDashBoard return false at once, so a missing
            // group yields ShowDefault with null id and name.
            string contentDashBoardUuid = string.Empty;

            GlobalSettingGroup backstageContentSettingGroup = SettingsServices.GetGlobalSettingGroup(session, SettingGroup_BackstageContentSettings);
            if (backstageContentSettingGroup != null)
            {
                // The stored value can be null when no dashboard was saved. The dashboard lookup
                // treats null the same as an empty string.
                contentDashBoardUuid = SettingsServices.GetStringSettingValue(backstageContentSettingGroup, Setting_ContentDashBoardUuid);
            }

            // The lookup writes the id and name outs directly and sets both to null when it fails.
            // The kind is therefore the only value chosen here.
            bool contentDashBoardFound = GetBackstageContentDashBoard(session, contentDashBoardUuid, out backstageContentDashBoardId, out backstageContentDashBoardName);
            if (contentDashBoardFound)
            {
                backstageContentKind = BackstageContentKind.ShowDashBoard;
            }
            else
            {
                // if no dashboard is found, the GUI needs a defined kind of backstage content, else the wizard won't remove the content of the dialog
                backstageContentKind = BackstageContentKind.ShowDefault;
            }
        }

        /// <summary>
        /// Per-user variant. With no ApplicationSettings row, everything stays NotDefined / NoContext /
        /// null. A stored Context is kept only if the user can still open it, and a stored
        /// DashBoard kind is dropped if the dashboard no longer resolves.
        /// </summary>
        public static void GetBackstageContentUserSettings(RiaSession session, DatabaseUser databaseUser, out BackstageContentKind backstageContentKind, out EntityId backstageContentDashBoardId, out string backstageContentDashBoardName, out OpenContextKind openLastContextAfterLogin, out EntityId backstageContentOpenContextId, out string backstageContentOpenContextName)
        {
            // Uses NotDefined rather than ShowDefault, which marks a user with no own choice,
            // unlike the global read.
            backstageContentKind = BackstageContentKind.NotDefined;
            openLastContextAfterLogin = OpenContextKind.ShowNoContext;
            backstageContentDashBoardId = null;
            backstageContentDashBoardName = null;
            backstageContentOpenContextName = null;
            backstageContentOpenContextId = null;
            string contentDashBoardUuid = string.Empty;

            // Only the first ApplicationSettings of the user is read.
            // UpdateBackstageContentUserSettings writes to the same first entity.
            ApplicationSettings appSettings = databaseUser.GetApplicationSettings(session).FirstOrDefault();
            if (appSettings != null)
            {
                backstageContentKind = (BackstageContentKind)appSettings.BackstageContentKind;
                openLastContextAfterLogin = (OpenContextKind)appSettings.OpenContextKind;
                // The dashboard uuid is read whatever the stored kind is. A resolvable dashboard's
                // id and name are therefore returned even when the kind is not ShowDashBoard.
                contentDashBoardUuid = appSettings.BackstageContentDashBoardUuid;

                if (openLastContextAfterLogin == OpenContextKind.ShowSelectedContext)
                {
                    // check if the defined context to open is still accessible
                    string openContextUuid = appSettings.OpenContextUuidAfterLogin;

                    // The helper fills the id and name as soon as the element is found, before its
                    // access check. A false result can therefore still leave both outs set.
                    bool openContextOpened = GetBackstageContentOpenContext(session, openContextUuid, out backstageContentOpenContextId,
                        out backstageContentOpenContextName);

                    if (openContextOpened)
                    {
                        openLastContextAfterLogin = OpenContextKind.ShowSelectedContext;
                    }
                    else
                    {
                        // the defined context is not accessible. Don't show it as the defined context to be shown on login in the GUI
                        backstageContentOpenContextName = null;
                        // Clearing here removes the id and name the helper left for a context the
                        // user may no longer open.
                        backstageContentOpenContextId = null;
                        openLastContextAfterLogin = OpenContextKind.ShowNoContext;
                    }
                }
            }

            // check if the defined dashboard is still accessible
            bool contentDashBoardFound = GetBackstageContentDashBoard(session, contentDashBoardUuid, out backstageContentDashBoardId, out backstageContentDashBoardName);
            // Only the ShowDashBoard kind depends on the lookup. For example, a stored
            // ShowDashBoard whose dashboard was deleted becomes NotDefined, while any other kind
            // keeps its value and just gets a null id and name.
            if (backstageContentKind == BackstageContentKind.ShowDashBoard
                && contentDashBoardFound == false)
            {
                // if the dashboard is not found, no dashboard should be used as backstage content, else the GUI can not initialize
                backstageContentKind = BackstageContentKind.NotDefined;
            }
        }

        /// <summary>
        /// Resolves a uuid string to a dashboard id and name. A null, blank or unparsable string
        /// returns false with both outs null; for example, "abc" fails Guid.TryParse.
        /// </summary>
        public static bool GetBackstageContentDashBoard(RiaSession session, string contentDashBoardUuid,
            out EntityId backstageContentDashBoardId, out string backstageContentDashBoardName)
        {
            backstageContentDashBoardId = null;
            backstageContentDashBoardName = null;

            if (!string.IsNullOrWhiteSpace(contentDashBoardUuid) && Guid.TryParse(contentDashBoardUuid, out Guid guid))
            {
                // Any IElement with this uuid is accepted. Only its existence and its element
                // context are checked below.
                IElement dashBoard = session.QueryElement<IElement>(guid);
                if (dashBoard != null // the dashboard could have been deleted
                      && dashBoard.GetElementContext() is Organization // backstage content only allows dashboards of project/organization and not a dashboard of library
                )
                {
                    backstageContentDashBoardId = session.GetEntityId(dashBoard);
                    backstageContentDashBoardName = dashBoard.Name;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Saves only the dashboard uuid, not the kind. Reads derive ShowDashBoard from whether
        /// that uuid still resolves.
        /// </summary>
        public static void UpdateBackstageContentGeneralSettings(RiaSession session, BackstageContentSettingsViewData backstageContentSettings)
        {
            // A null view data leaves the stored global setting unchanged.
            if (backstageContentSettings == null)
            {
                return;
            }

            GlobalSettingGroup backstageContentSettingGroup = SettingsServices.GetGlobalSettingGroup(session, SettingGroup_BackstageContentSettings);
            if (backstageContentSettingGroup == null)
            {
                // The group is created and saved on first use, so the setting write at the end
                // always has a group to write into.
                backstageContentSettingGroup = new GlobalSettingGroup()
                {
                    Name = SettingGroup_BackstageContentSettings
                };
                session.SaveOrUpdate(backstageContentSettingGroup);
            }

            // Null is saved unless the kind is ShowDashBoard and the id resolves. Choosing any
            // other kind, or a dashboard that no longer exists, therefore clears the global
            // dashboard.
            string contentDashBoardUuid = null;
            if (backstageContentSettings.BackstageContentKind == BackstageContentKind.ShowDashBoard
                && backstageContentSettings.ContentDashBoardId != null)
            {
                IElement dashBoard = session.QueryEntity<IElement>(backstageContentSettings.ContentDashBoardId);
                if (dashBoard != null)
                {
                    contentDashBoardUuid = dashBoard.Uuid.ToString();
                }
            }

            SettingsServices.SaveOrUpdateGlobalSetting(backstageContentSettingGroup, Setting_ContentDashBoardUuid, contentDashBoardUuid, session);
        }

        /// <summary>
        /// Writes the backstage kind, dashboard uuid, open-context kind and open-context uuid onto
        /// the user's first ApplicationSettings. A null view data changes nothing.
        /// </summary>
        public static void UpdateBackstageContentUserSettings(RiaSession session, DatabaseUser databaseUser, BackstageContentSettingsViewData backstageContentSettings)
        {
            if (backstageContentSettings == null)
            {
                return;
            }

            ApplicationSettings appSettings = databaseUser.GetApplicationSettings(session).FirstOrDefault();
            if (appSettings == null)
            {
                // A new entity gets the user, an empty name and the global ApplicationSettings
                // stereotype. It is saved before the fields below are assigned.
                appSettings = new ApplicationSettings(session);
                appSettings.DatabaseUser = databaseUser;
                appSettings.Name = string.Empty;
                appSettings.StereoType = session.GetGlobalStereoTypeByType(typeof(ApplicationSettings));
                
                session.SaveOrUpdate(appSettings);
            }
            
            appSettings.BackstageContentKind = (int)backstageContentSettings.BackstageContentKind;
            // Unlike the global update, a null dashboard id keeps the previously stored uuid. A
            // non-null id that no longer resolves stores null.
            if (backstageContentSettings.ContentDashBoardId != null)
            {
                IElement dashBoard = session.QueryEntity<IElement>(backstageContentSettings.ContentDashBoardId);
                appSettings.BackstageContentDashBoardUuid = dashBoard != null ? dashBoard.Uuid.ToString() : null;
            }
                
            appSettings.OpenContextKind = (int)backstageContentSettings.OpenContextKind;
            // Reset before the checks, so another kind, a null id, or an id that does not resolve
            // all end with no stored context.
            appSettings.OpenContextUuidAfterLogin = null;
            if (backstageContentSettings.OpenContextKind == OpenContextKind.ShowSelectedContext
                && backstageContentSettings.OpenContextIdAfterLogin != null)
            {
                IElement openContextAfterLogin = session.QueryEntity<IElement>(backstageContentSettings.OpenContextIdAfterLogin);
                if (openContextAfterLogin != null)
                {
                    // if the current user is allowed to open the context -> save it, else ignore it
                    if (CanAccessContext(openContextAfterLogin, backstageContentSettings.OpenContextIdAfterLogin, databaseUser) == true)
                    {
                        appSettings.OpenContextUuidAfterLogin = openContextAfterLogin.Uuid.ToString();
                    }
                    else
                    {
                        // Throwing here ends the update after the kind and dashboard fields of
                        // appSettings have already been assigned.
                        if (openContextAfterLogin is Project)
                        {
                            throw new Exception($"_MESSAGE_|{Message.UserNotAllowedToOpenProject}|{databaseUser.FullName}|{openContextAfterLogin.Name}");
                        }
                        else if (openContextAfterLogin is Organization)
                        {
                            throw new Exception($"_MESSAGE_|{Message.UserNotAllowedToOpenOrganization}|{databaseUser.FullName}|{openContextAfterLogin.Name}");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a context uuid to an id and name, then checks whether the session's current
        /// user may open it. A null, blank or unparsable string gives false with null outs. A
        /// context that is found but refused gives false with the outs still set.
        /// </summary>
        public static bool GetBackstageContentOpenContext(RiaSession session, string contentOpenContextUuid, out EntityId backstageContentOpenContextId, out string backstageContentOpenContextName)
        {
            backstageContentOpenContextId = null;
            backstageContentOpenContextName = null;

            DatabaseUser currentUser = session.GetDatabaseUser();

            if (!string.IsNullOrWhiteSpace(contentOpenContextUuid) && Guid.TryParse(contentOpenContextUuid, out Guid contextUuid))
            {
                IElement openContext = session.QueryElement<IElement>(contextUuid);
                if (openContext != null)
                {
                    backstageContentOpenContextId = session.GetEntityId(openContext);
                    backstageContentOpenContextName = openContext.Name;
                    // if the current user is allowed to open the context -> allowed it to be shown in the gui for the user, else don't show it to the user
                    if (CanAccessContext(openContext, backstageContentOpenContextId, currentUser) == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Compares the EntityId type string with the full type names of Project and Organization,
        /// and casts only after a match. A Project id whose CanOpenProject is false returns false
        /// at the first test. Any other type returns true without a check.
        /// </summary>
        private static bool CanAccessContext(IElement openContext, EntityId entityId, DatabaseUser currentUser)
        {
            if (entityId.EntityTypeId == typeof(Project).ToString() && currentUser.CanOpenProject((Project)openContext) == false)
            {
                return false;
            }
            if (entityId.EntityTypeId == typeof(Organization).ToString() && currentUser.CanOpenOrganization((Organization)openContext) == false)
            {
                return false;
            }

            return true;
        }
    }
}
