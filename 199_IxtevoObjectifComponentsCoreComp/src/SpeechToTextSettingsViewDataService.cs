/*
 * Reads speech-to-text settings stored as global settings and copies them into the view data.
 * CopyFromEntity finds the settings group by name, then two helpers look up single settings in
 * that group by name. A missing group or setting gives an empty string for text values and false
 * for the flag.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Default IViewDataService implementation for SpeechToTextSettingsViewData.
    /// </summary>
    public class SpeechToTextSettingsViewDataService : EntityViewDataServiceBase<SpeechToTextSettingsViewData, object>
    {
        #region Protected Methods

        protected override void CopyFromEntity(RiaSession session, SpeechToTextSettingsViewData resultViewData,
            object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Loads every GlobalSettingGroup through an NHibernate criteria query with no
            // restriction, then picks the first one by name in memory; the result is null when
            // none matches.
            GlobalSettingGroup speechSettingsGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>()
                .List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "SpeechToTextSettingsGroup");

           
            // Each field reads the setting whose name matches the field name.
            resultViewData.SubscriptionKey = GetStringSettingValue(speechSettingsGroup, "SubscriptionKey");
            resultViewData.ServiceProvider = GetStringSettingValue(speechSettingsGroup, "ServiceProvider");
            resultViewData.ServiceRegion = GetStringSettingValue(speechSettingsGroup, "ServiceRegion");
            resultViewData.DefaultLanguage = GetStringSettingValue(speechSettingsGroup, "DefaultLanguage");
            resultViewData.IsFeatureActivated = GetBoolSettingValue(speechSettingsGroup, "IsFeatureActivated");
        }

        /// <summary>
        /// Parses the named setting as a boolean.
        /// </summary>
        private static bool GetBoolSettingValue(GlobalSettingGroup speechSettingsGroup, string settingName)
        {
            if (speechSettingsGroup == null)
            {
                return false;
            }
            GlobalSetting isFeatureActivated = speechSettingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == settingName);
            if (isFeatureActivated != null)
            {
                // Boolean.Parse accepts "True" or "false" in any letter case, with surrounding
                // whitespace; any other text throws FormatException, and a null value throws
                // ArgumentNullException.
                return Boolean.Parse(isFeatureActivated.Value);
            }
            return false;
        }
        private static string GetStringSettingValue(GlobalSettingGroup speechSettingsGroup, string settingName)
        {
            if (speechSettingsGroup == null)
            {
                return string.Empty;
            }
            // Returns the first setting with that name, so any later settings with the same name
            // are ignored.
            GlobalSetting setting = speechSettingsGroup.GlobalSettings.FirstOrDefault(gs => gs.Name == settingName);
            if (setting != null)
            {
                return setting.Value;
            }
            return string.Empty;
        }

        #endregion

    }
}
