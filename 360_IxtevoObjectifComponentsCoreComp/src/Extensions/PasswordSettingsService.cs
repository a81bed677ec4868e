/*
 * Fills a password-settings view from the global password settings read through the session and
 * returns the loaded settings object. Any setting that is unset is replaced by a default on the
 * view. The history variant reuses that first step and also reads the history flag. Only when that
 * flag is true does it copy the retention period and load the user's password history for that
 * period.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Interfaces;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.DataObjects;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.Services;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions
{
    public static class PasswordSettingsService
    {
        /// <summary>
        ///     Initializes the password settings with the values retrieved from data base.
        /// </summary>
        /// <param name="passwordSettingsView">The password settings view.</param>
        /// <param name="session">The session.</param>
        /// <returns>The password settings loaded from database</returns>
        public static PasswordSettings InitPasswordSettingsView(this IPasswordSettingsViewData passwordSettingsView, RiaSession session)
        {
            // The name is fully qualified because this class shares its name with the entity-level
            // service, so an unqualified call would resolve to this class.
            var passwordSettingsFileWrapper =
                EntityComponent.EntityExtensions.Services.PasswordSettingsService.GetGlobalPasswordSettings(session);

            // An unset minimal length falls back to 8, and each unset character rule below falls
            // back to false, meaning not required.
            passwordSettingsView.PasswordMinimalLength = passwordSettingsFileWrapper.PasswordMinimalLength ?? 8;
            passwordSettingsView.PasswordHasToContainANumber = passwordSettingsFileWrapper.PasswordHasToContainANumber ?? false;
            passwordSettingsView.PasswordHasToContainASmallAndACapitalLetter =
                passwordSettingsFileWrapper.PasswordHasToContainASmallAndACapitalLetter ?? false;
            passwordSettingsView.PasswordHasToContainASpecialCharacter = passwordSettingsFileWrapper.PasswordHasToContainASpecialCharacter ?? false;
            // Callers get the raw settings, whose nullable values are not replaced by the defaults
            // written to the view.
            return passwordSettingsFileWrapper;
        }

        public static PasswordSettings InitPasswordSettingsViewWithPasswordHistoryView(
            this IPasswordSettingsViewWithPasswordHistoryViewData passwordSettingsView, RiaSession session, DatabaseUser databaseUser, out IEnumerable<PasswordHistory> passwordHistory)
        {
            // This is assigned first, so the out parameter holds an empty list whenever the method
            // returns early.
            passwordHistory = new List<PasswordHistory>();
            // The base initialisation is shared, so the length and character defaults apply here
            // too.
            var passwordSettingsFileWrapper = InitPasswordSettingsView(passwordSettingsView, session);
            passwordSettingsView.PasswordHasToBeDifferentToPasswordHistory =
                passwordSettingsFileWrapper.PasswordHasToBeDifferentToPasswordHistory ?? false;

            // With history checking off, the retention period on the view is left as it was and no
            // history is loaded.
            if (!passwordSettingsView.PasswordHasToBeDifferentToPasswordHistory)
            {
                return passwordSettingsFileWrapper;
            }

            // This requires the period to be set whenever the history flag is true, because
            // Nullable.Value throws InvalidOperationException on null.
            passwordSettingsView.ValidationPeriodOfStoredPasswordHistoryInDays =
                passwordSettingsFileWrapper.ValidationPeriodOfStoredPasswordHistoryInDays.Value;
            // The period is read back from the view, so it is the value just copied from the
            // settings.
            passwordHistory = databaseUser.GetPasswordHistoryListInPeriod(passwordSettingsView.ValidationPeriodOfStoredPasswordHistoryInDays);

            return passwordSettingsFileWrapper;
        }
    }
}
