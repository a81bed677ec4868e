/*
 * Reads and writes per-user view settings and named global settings through an NHibernate-backed
 * session. Every view-settings getter and updater goes through GetViewSettings, which finds the
 * current user's record for a view by its UUID. The updaters create a record when none exists,
 * overwrite it when one does, and remove it when the incoming values are empty or all default.
 * Global settings are found by group name and then by setting name, and the extension getters fall
 * back to empty or false.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils
{
    public static class SettingsServices
    {
        /// <summary>
        /// Get the TabPositions of Dialog settings. 
        /// </summary>
        public static string GetTabPositionSettings(RiaSession session, DatabaseUser databaseUser, Type viewDataType)
        {
            // GetViewSettings returns null when no record exists, so the null-conditional access
            // yields null tab positions.
            ViewSettings viewSettings = GetViewSettings(session, databaseUser, viewDataType);
            return viewSettings?.TabPositions;
        }

        public static ViewSettings GetViewSettings(RiaSession session, DatabaseUser databaseUser, Type viewDataType)
        {
            var viewType = session.GetViewType(viewDataType);
            // Joins the element's properties under the alias "dep" and requires a ViewUuid
            // property whose string value equals the view's UUID. The subtype must be ViewSettings
            // and the owner the given user; if several rows match, the first in list order wins.
            IDomainElement viewSettings =
                session.GetNHibernateSession().CreateCriteria<IDomainElement>()
                .CreateAlias("DomainElementProperties", "dep")
                .Add(Restrictions.Eq("dep.PropertyName", "ViewUuid"))
                .Add(Restrictions.Eq("dep.ValueAsString", viewType.ViewUuid.ToString()))
                .Add(Restrictions.Eq("SubtypeName", typeof(ViewSettings).FullName))
                .Add(Restrictions.Eq("Owner", databaseUser))
                .List<IDomainElement>()
                .FirstOrDefault();

            // Wraps the raw domain element in the typed ViewSettings, or returns null when nothing
            // matched.
            return viewSettings == null ? null : new ViewSettings(session, viewSettings);
        }

        public static void UpdateViewSettings(RiaSession session, string tabPositionSettings, Type viewDataType)
        {
            var databaseUser = session.GetDatabaseUser();
            ViewSettings viewSettingsEle = GetViewSettings(session, databaseUser, viewDataType);

            // A null or empty value means clear: an existing record is removed and no new one is
            // created.
            if (string.IsNullOrEmpty(tabPositionSettings))
            {
                viewSettingsEle?.Instance.Remove();
                return;
            }

            if (viewSettingsEle == null)
            {
                // A new record gets the view UUID as a string, which is the value GetViewSettings
                // matches on.
                viewSettingsEle = new ViewSettings(session);
                viewSettingsEle.DatabaseUser = databaseUser;
                viewSettingsEle.Name = string.Empty;
                viewSettingsEle.StereoType = session.GetGlobalStereoTypeByType(typeof(ViewSettings));
                viewSettingsEle.ViewUuid = session.GetViewType(viewDataType).ViewUuid.ToString();
                viewSettingsEle.TabPositions = tabPositionSettings;
                session.SaveOrUpdate(viewSettingsEle);
            }
            else
            {
                viewSettingsEle.TabPositions = tabPositionSettings;
                session.SaveOrUpdate(viewSettingsEle);
            }
        }

        public static GlobalSettingGroup GetGlobalSettingGroup(RiaSession session, string settingGroupName)
        {
            // Loads every group and filters in memory with case-sensitive ordinal string equality;
            // returns null when no group has the name.
            return session.GetNHibernateSession()
                .CreateCriteria<GlobalSettingGroup>()
                .List<GlobalSettingGroup>()
                .FirstOrDefault(g => g.Name == settingGroupName);
        }

        public static string GetStringSettingValue(this GlobalSettingGroup settingsGroup, string settingName)
        {
            // A null group gives an empty string, so the result of GetGlobalSettingGroup can be
            // passed in without a check.
            if (settingsGroup == null)
                return string.Empty;

            GlobalSetting showTooltipNotifications = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == settingName);
            return showTooltipNotifications == null ? string.Empty : showTooltipNotifications.Value;
        }

        public static bool GetBoolSettingValue(this GlobalSettingGroup settingsGroup, string settingName)
        {
            if (settingsGroup == null)
                return false;

            GlobalSetting showTooltipNotifications = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == settingName);
            // A missing setting gives false. A present value goes through bool.Parse, which
            // accepts "true" or "false" in any letter case and throws FormatException otherwise,
            // so a stored "1" throws.
            return showTooltipNotifications != null && bool.Parse(showTooltipNotifications.Value);
        }

        public static void SaveOrUpdateGlobalSetting(GlobalSettingGroup settingsGroup, string settingName, string value, RiaSession session)
        {
            // The group is dereferenced without a null check, unlike in the getters, so callers
            // must pass an existing group.
            GlobalSetting setting = settingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == settingName);
            // Unlike UpdateViewSettings, a whitespace-only value also counts as a delete.
            if (string.IsNullOrWhiteSpace(value))
            {
                if (setting != null) setting.Remove();
                return;
            }
            if(setting == null)
            {
                // The new setting is linked to its group through GlobalSettingGroup and is saved
                // by the shared SaveOrUpdate call below.
                setting = new GlobalSetting
                {
                    Name = settingName,
                    Value = value,
                    GlobalSettingGroup = settingsGroup
                };
            }
            else
            {
                setting.Value = value;
            }

            session.SaveOrUpdate(setting);
        }

        /// <summary>
        /// Get the TabPositions of Dialog settings. Also the Width, Height, TabPositionSettings, IsMaximized and IsWebMaximized
        /// </summary>
        public static DialogSettingsViewData GetDialogSettings(RiaSession session, DatabaseUser databaseUser, Type viewDataType)
        {
            ViewSettings viewSettings = GetViewSettings(session, databaseUser, viewDataType);
            // With no record, the result has zero sizes, null tab positions and both flags false.
            // This is the all-default combination that UpdateDialogSettings treats as a delete, so
            // saving it back leaves no record.
            bool hasSettings = viewSettings != null;
            return new DialogSettingsViewData
            {
                Width = hasSettings ? viewSettings.Width : 0,
                Height = hasSettings ? viewSettings.Height : 0,
                WebClientWidth = hasSettings ? viewSettings.WebClientWidth : 0,
                WebClientHeight = hasSettings ? viewSettings.WebClientHeight : 0,
                TabPositionSettings = hasSettings ? viewSettings.TabPositions : null,
                IsMaximized = hasSettings && viewSettings.IsMaximized,
                WebIsMaximized = hasSettings && viewSettings.WebClientIsMaximized,
            };
        }

        public static void UpdateDialogSettings(RiaSession session, DialogSettingsViewData dialogSettings, Type viewDataType)
        {
            var databaseUser = session.GetDatabaseUser();
            ViewSettings viewSettingsEle = GetViewSettings(session, databaseUser, viewDataType);

            // For example, all four sizes 0, TabPositionSettings null and both flags false remove
            // any existing record. An empty tab-position string is not null, so it counts as a
            // real value here.
            if (dialogSettings.Width == 0 && dialogSettings.Height == 0 &&
                dialogSettings.WebClientWidth == 0 && dialogSettings.WebClientHeight == 0 &&
                dialogSettings.TabPositionSettings == null && !dialogSettings.IsMaximized && !dialogSettings.WebIsMaximized)
            {
                viewSettingsEle?.Instance.Remove();
                return;
            }

            // The create branch sets the lookup fields first and then all seven dialog values.
            if (viewSettingsEle == null)
            {
                viewSettingsEle = new ViewSettings(session);
                viewSettingsEle.DatabaseUser = databaseUser;
                viewSettingsEle.Name = string.Empty;
                viewSettingsEle.StereoType = session.GetGlobalStereoTypeByType(typeof(ViewSettings));
                viewSettingsEle.ViewUuid = session.GetViewType(viewDataType).ViewUuid.ToString();
                viewSettingsEle.TabPositions = dialogSettings.TabPositionSettings;
                viewSettingsEle.Width = dialogSettings.Width;
                viewSettingsEle.Height = dialogSettings.Height;
                viewSettingsEle.WebClientWidth = dialogSettings.WebClientWidth;
                viewSettingsEle.WebClientHeight = dialogSettings.WebClientHeight;
                viewSettingsEle.IsMaximized = dialogSettings.IsMaximized;
                viewSettingsEle.WebClientIsMaximized = dialogSettings.WebIsMaximized;
                session.SaveOrUpdate(viewSettingsEle);
            }
            else
            {
                // Every dialog field is overwritten, so a null TabPositionSettings clears
                // previously stored tab positions.
                viewSettingsEle.TabPositions = dialogSettings.TabPositionSettings;
                viewSettingsEle.Width = dialogSettings.Width;
                viewSettingsEle.Height = dialogSettings.Height;
                viewSettingsEle.WebClientWidth = dialogSettings.WebClientWidth;
                viewSettingsEle.WebClientHeight = dialogSettings.WebClientHeight;
                viewSettingsEle.IsMaximized = dialogSettings.IsMaximized;
                viewSettingsEle.WebClientIsMaximized = dialogSettings.WebIsMaximized;
                session.SaveOrUpdate(viewSettingsEle);
            }
        }
    }
}
