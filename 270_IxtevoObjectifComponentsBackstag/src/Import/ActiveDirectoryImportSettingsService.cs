/*
 * Keeps the mapping of Active Directory import keys to values as global settings under one named
 * settings group. Reading starts from the helper's default mappings and lays any stored settings
 * over them. Updating finds or creates the group, adds or updates a setting for each non-blank
 * mapping, then deletes every stored setting that no such mapping matched. Both methods find the
 * group by loading all setting groups and comparing names in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using NHibernate;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Import
{
    public static class ActiveDirectoryImportSettingsService
    {
        /// <summary>
        /// Both methods look the group up by this exact name, so if it changes, settings stored
        /// under the old name are no longer found.
        /// </summary>
        public const string ActiveDirectoryImportSettingsGroupName = "ActiveDirectoryImportSettingsGroup";

        public static Dictionary<string, string> ReadActiveDirectoryImportMappings(RiaSession session)
        {
            ISession nHibernateSession = session.GetNHibernateSession();
            // Defaults come first so stored values replace them key by key; default keys with no
            // stored setting keep their default value, and stored keys not among the defaults are
            // added.
            var attributes = ActiveDirectoryImportHelper.GetDefaultActiveDirectoryImportMappings();

            var mappingGroup = nHibernateSession
                .CreateCriteria<GlobalSettingGroup>()
                .List<GlobalSettingGroup>()
                .FirstOrDefault(g => g.Name == ActiveDirectoryImportSettingsGroupName);

            // With no group saved yet, the defaults are returned unchanged.
            if (mappingGroup != null)
            {
                foreach (var gs in mappingGroup.GlobalSettings)
                {
                    attributes[gs.Name] = gs.Value;
                }
            }

            return attributes;
        }

        public static void UpdateActiveDirectoryImportMappings(RiaSession session, Dictionary<string, string> mappings)
        {
            var mappingGroup = session.GetNHibernateSession()
                .CreateCriteria<GlobalSettingGroup>()
                .List<GlobalSettingGroup>()
                .FirstOrDefault(g => g.Name == ActiveDirectoryImportSettingsGroupName);

            if (mappingGroup == null)
            {
                mappingGroup = new GlobalSettingGroup()
                {
                    Name = ActiveDirectoryImportSettingsGroupName,
                };
                session.SaveOrUpdate(mappingGroup);
            }

            // A copy, so removing matched entries from it leaves the group's own collection
            // intact; whatever is still in the list after the loop had no matching non-blank
            // mapping and is deleted.
            var mappingSettingsToRemove = mappingGroup.GlobalSettings.ToList();
            foreach (var mapping in mappings)
            {
                CreateOrUpdateSetting(session, mappingGroup, mappingSettingsToRemove, mapping.Key, mapping.Value);
            }

            foreach (var mappingToRemove in mappingSettingsToRemove)
            {
                mappingToRemove.Remove();
            }
        }

        private static void CreateOrUpdateSetting(RiaSession session, GlobalSettingGroup settingGroup, List<GlobalSetting> settingsToRemove,
            string settingName, string settingValue)
        {
            // A blank value creates nothing and leaves any stored setting of that name in the
            // removal list, so blanking a mapping deletes its stored setting.
            if (string.IsNullOrWhiteSpace(settingValue))
            {
                return;
            }

            // The name match ignores case and only searches settings not yet matched, so a stored
            // "Key" is updated by an incoming "key" and keeps its stored name, while a second
            // incoming key differing only by case creates a new setting.
            var globalSetting = settingsToRemove.FirstOrDefault(s => string.Equals(s.Name, settingName, StringComparison.InvariantCultureIgnoreCase));
            if (globalSetting == null)
            {
                globalSetting = new GlobalSetting
                {
                    Name = settingName,
                    Value = settingValue,
                    GlobalSettingGroup = settingGroup
                };

            }
            else
            {
                globalSetting.Value = settingValue;
                settingsToRemove.Remove(globalSetting);
            }

            session.SaveOrUpdate(globalSetting);
        }
    }
}
