/*
 * Holds the names under which password settings are stored as GlobalSetting entries.
 * PasswordSettingsService looks up the GlobalSettingGroup by the group-name constant. It then
 * matches each setting's Name against the other constants in a switch to choose which
 * PasswordSettings property to fill.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.Constants
{
    /// <summary>
    /// Contains constants for GlobalSetting names.
    /// </summary>
    public class GeneralPasswordSettings
    {
        /// <summary>
        /// This is a group name, not a setting name. If no group has this name,
        /// GetGlobalPasswordSettings falls back to defaults.
        /// </summary>
        public const string PasswordSettingsGroupName = "PasswordSettingsGroup";
        /// <summary>
        /// These strings are used as switch case labels. If one no longer equals a stored setting's
        /// Name, that setting is silently ignored and its property stays null.
        /// </summary>
        public const string PasswordMinimalLengthName = "PasswordMinimalLength";
        public const string PasswordHasToContainANumberName = "PasswordHasToContainANumber";
        public const string PasswordHasToContainASpecialCharacterName = "PasswordHasToContainASpecialCharacter";
        public const string PasswordHasToContainASmallAndACapitalLetterName = "PasswordHasToContainASmallAndACapitalLetter";
        public const string PasswordHasMaximalAgeName = "PasswordHasMaximalAge";
        public const string MaximalPasswordAgeInDaysName = "MaximalPasswordAgeInDays";
        public const string LockAccountAfterSpecifiedNumberOfFailedLoginsName = "LockAccountAfterSpecifiedNumberOfFailedLogins";
        public const string AllowedNumberOfFailedLoginsBeforeLockingAccountName = "AllowedNumberOfFailedLoginsBeforeLockingAccount";
        public const string PasswordHasToBeDifferentToPasswordHistoryName = "PasswordHasToBeDifferentToPasswordHistory";
        public const string ValidationPeriodOfStoredPasswordHistoryInDaysName = "ValidationPeriodOfStoredPasswordHistoryInDays";
        public const string IsTwoFactorAuthenticationObligatoryName = "IsTwoFactorAuthenticationObligatory";
        public const string PasswordHasMinimalAgeName = "PasswordHasMinimalAge";
        public const string MinimalPasswordAgeInDaysName = "MinimalPasswordAgeInDays";
    }
}
