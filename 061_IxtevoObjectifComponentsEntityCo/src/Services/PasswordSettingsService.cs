/*
 * Builds a PasswordSettings object from the GlobalSetting entries of the password settings group,
 * or from fixed defaults when no such group exists. The RiaSession overload finds the group by
 * name. The group overload then chooses between defaults and stored values. InitPasswordSettings
 * parses each recognised setting into its matching property. Unrecognised names are ignored.
 * Properties with no stored setting stay null; they do not receive defaults.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.Constants;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.DataObjects;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.Services
{
    public static class PasswordSettingsService
    {
        /// <summary>
        /// GetGlobalSettingGroup loads all groups and picks the first whose Name matches. If none
        /// matches it returns null, which routes to the default settings.
        /// </summary>
        public static PasswordSettings GetGlobalPasswordSettings(this RiaSession session)
        {
            GlobalSettingGroup settingsGroup = session.GetGlobalSettingGroup(GeneralPasswordSettings.PasswordSettingsGroupName);
            return settingsGroup.GetGlobalPasswordSettings();
        }

        /// <summary>
        /// A null group yields defaults. An existing group yields only its stored values, so a
        /// group missing some entries leaves those properties null.
        /// </summary>
        public static PasswordSettings GetGlobalPasswordSettings(this GlobalSettingGroup settingsGroup)
        {
            if (settingsGroup == null)
            {
                return InitNewPasswordSettings();
            }

            return settingsGroup.GetExistingPasswordSettings();
        }

        /// <summary>
        /// The group must be non-null, because its GlobalSettings are read directly. Callers
        /// needing the null fallback use GetGlobalPasswordSettings.
        /// </summary>
        public static PasswordSettings GetExistingPasswordSettings(this GlobalSettingGroup settingsGroup)
        {
            var generalPasswordSettings = new PasswordSettings();
            settingsGroup.InitPasswordSettings(generalPasswordSettings);
            return generalPasswordSettings;
        }

        /// <summary>
        /// Fills the given object in place. If two settings share a name, the later one in
        /// GlobalSettings wins. Properties whose names never appear keep whatever value they
        /// already had.
        /// </summary>
        public static void InitPasswordSettings(this GlobalSettingGroup settingsGroup, PasswordSettings generalPasswordSettings)
        {
            foreach (GlobalSetting globalSetting in settingsGroup.GlobalSettings)
            {
                switch (globalSetting.Name)
                {
                    case GeneralPasswordSettings.PasswordMinimalLengthName:
                        // int.Parse throws FormatException for non-numeric text and
                        // OverflowException outside the Int32 range. For example, "12" gives 12
                        // but "12.5" throws. The int is then widened into the long? property.
                        generalPasswordSettings.PasswordMinimalLength = int.Parse(globalSetting.Value);
                        break;
                    case GeneralPasswordSettings.PasswordHasToContainANumberName:
                        // bool.Parse ignores case and surrounding whitespace, so " true " gives
                        // true. Values such as "1" or "yes" throw FormatException, and a null
                        // Value throws ArgumentNullException.
                        generalPasswordSettings.PasswordHasToContainANumber = bool.Parse(globalSetting.Value);
                        break;
                    case GeneralPasswordSettings.PasswordHasToContainASpecialCharacterName:
                        generalPasswordSettings.PasswordHasToContainASpecialCharacter = bool.Parse(globalSetting.Value);
                        break;
                    case GeneralPasswordSettings.PasswordHasToContainASmallAndACapitalLetterName:
                        generalPasswordSettings.PasswordHasToContainASmallAndACapitalLetter = bool.Parse(globalSetting.Value);
                        break;
                    case GeneralPasswordSettings.PasswordHasMaximalAgeName:
                        generalPasswordSettings.PasswordHasMaximalAge = bool.Parse(globalSetting.Value);
                        break;
                    case GeneralPasswordSettings.MaximalPasswordAgeInDaysName:
                        generalPasswordSettings.MaximalPasswordAgeInDays = int.Parse(globalSetting.Value);
                        break;
                    case GeneralPasswordSettings.LockAccountAfterSpecifiedNumberOfFailedLoginsName:
                        generalPasswordSettings.LockAccountAfterSpecifiedNumberOfFailedLogins = bool.Parse(globalSetting.Value);
                        break;
                    case GeneralPasswordSettings.AllowedNumberOfFailedLoginsBeforeLockingAccountName:
                        generalPasswordSettings.AllowedNumberOfFailedLoginsBeforeLockingAccount = int.Parse(globalSetting.Value);
                        break;
                    case GeneralPasswordSettings.PasswordHasToBeDifferentToPasswordHistoryName:
                        generalPasswordSettings.PasswordHasToBeDifferentToPasswordHistory = bool.Parse(globalSetting.Value);
                        break;
                    case GeneralPasswordSettings.ValidationPeriodOfStoredPasswordHistoryInDaysName:
                        generalPasswordSettings.ValidationPeriodOfStoredPasswordHistoryInDays = int.Parse(globalSetting.Value);
                        break;
                    case GeneralPasswordSettings.IsTwoFactorAuthenticationObligatoryName:
                        generalPasswordSettings.IsTwoFactorAuthenticationObligatory = bool.Parse(globalSetting.Value);
                        break;
                    case GeneralPasswordSettings.PasswordHasMinimalAgeName:
                        generalPasswordSettings.PasswordHasMinimalAge = bool.Parse(globalSetting.Value);
                        break;
                    case GeneralPasswordSettings.MinimalPasswordAgeInDaysName:
                        generalPasswordSettings.MinimalPasswordAgeInDays = int.Parse(globalSetting.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Reached only from GetGlobalPasswordSettings when no settings group exists.
        /// </summary>
        private static PasswordSettings InitNewPasswordSettings()
        {
            var passwordSettings = new PasswordSettings();
            InitNewPasswordSettingsViewData(passwordSettings);
            return passwordSettings;
        }

        /// <summary>
        /// Overwrites every property of the given object, whatever it held before. Minimal length
        /// becomes 8, every flag becomes false, and every day or count value becomes null.
        /// </summary>
        public static void InitNewPasswordSettingsViewData(PasswordSettings passwordSettingsViewData)
        {
            // This is the only numeric property given a value. The age, login-count and
            // history-period values below are all set to null.
            passwordSettingsViewData.PasswordMinimalLength = 8;
            passwordSettingsViewData.PasswordHasToContainANumber = false;
            passwordSettingsViewData.PasswordHasToContainASpecialCharacter = false;
            passwordSettingsViewData.PasswordHasToContainASmallAndACapitalLetter = false;
            passwordSettingsViewData.PasswordHasMaximalAge = false;
            passwordSettingsViewData.MaximalPasswordAgeInDays = null;
            passwordSettingsViewData.LockAccountAfterSpecifiedNumberOfFailedLogins = false;
            passwordSettingsViewData.AllowedNumberOfFailedLoginsBeforeLockingAccount = null;
            passwordSettingsViewData.PasswordHasToBeDifferentToPasswordHistory = false;
            passwordSettingsViewData.ValidationPeriodOfStoredPasswordHistoryInDays = null;
            passwordSettingsViewData.IsTwoFactorAuthenticationObligatory = false;
            passwordSettingsViewData.PasswordHasMinimalAge = false;
            passwordSettingsViewData.MinimalPasswordAgeInDays = null;
        }
    }
}
