/*
 * Copies the thirteen password policy values from a PasswordSettings object onto a
 * PasswordSettingsViewData, each to the property of the same name, so the view data mirrors the
 * stored policy. It keeps no state and returns nothing; the caller supplies both objects.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.DataObjects;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Helper
{
    public static class PasswordSettingsHelper
    {
        /// <summary>
        /// Both arguments must be non-null, because every property is read or written without a
        /// check. View data properties not listed here keep their old values, so a new setting on
        /// PasswordSettings needs its own line here before it reaches the view.
        /// </summary>
        public static void InitPasswordSettingsViewData(PasswordSettings passwordSettings, PasswordSettingsViewData passwordSettingsViewData)
        {
            passwordSettingsViewData.PasswordHasMaximalAge = passwordSettings.PasswordHasMaximalAge;
            passwordSettingsViewData.MaximalPasswordAgeInDays = passwordSettings.MaximalPasswordAgeInDays;
            passwordSettingsViewData.PasswordHasMinimalAge = passwordSettings.PasswordHasMinimalAge;
            passwordSettingsViewData.MinimalPasswordAgeInDays = passwordSettings.MinimalPasswordAgeInDays;
            passwordSettingsViewData.PasswordMinimalLength = passwordSettings.PasswordMinimalLength;
            passwordSettingsViewData.PasswordHasToContainANumber = passwordSettings.PasswordHasToContainANumber;
            passwordSettingsViewData.PasswordHasToContainASpecialCharacter = passwordSettings.PasswordHasToContainASpecialCharacter;
            passwordSettingsViewData.PasswordHasToContainASmallAndACapitalLetter = passwordSettings.PasswordHasToContainASmallAndACapitalLetter;
            passwordSettingsViewData.LockAccountAfterSpecifiedNumberOfFailedLogins = passwordSettings.LockAccountAfterSpecifiedNumberOfFailedLogins;
            passwordSettingsViewData.AllowedNumberOfFailedLoginsBeforeLockingAccount = passwordSettings.AllowedNumberOfFailedLoginsBeforeLockingAccount;
            passwordSettingsViewData.PasswordHasToBeDifferentToPasswordHistory = passwordSettings.PasswordHasToBeDifferentToPasswordHistory;
            passwordSettingsViewData.ValidationPeriodOfStoredPasswordHistoryInDays = passwordSettings.ValidationPeriodOfStoredPasswordHistoryInDays;
            passwordSettingsViewData.IsTwoFactorAuthenticationObligatory = passwordSettings.IsTwoFactorAuthenticationObligatory;
        }
    }
}
