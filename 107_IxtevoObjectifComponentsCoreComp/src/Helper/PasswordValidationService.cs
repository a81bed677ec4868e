namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Helper
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Services;
    using Interfaces;
    using UiLocalization = UserInterfaceComponent.UiLocalization.LocalizationManager;
    using CommonUtils = UtilsComponent.CommonUtils;

    /// <summary>
    /// Checks new passwords against the configured rules and the history of earlier passwords.
    /// </summary>
    public static class PasswordValidationService
    {
        public static bool CheckHistoryForDuplicate(ReadOnlyObservableCollection<PasswordHistoryViewModel> passwordHistory, string password)
        {
            // With no history, no password can count as a duplicate.
            if (passwordHistory == null)
            {
                return false;
            }
            foreach (var passwordHistoryEntry in passwordHistory)
            {
                // Each entry is compared through its own hash and salt.
                if (CommonUtils.PasswordUtils.ArePasswordsEqual(passwordHistoryEntry.PasswordHash, passwordHistoryEntry.PasswordSalt, password))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool CheckHistoryForDuplicate(IPasswordValidationViewModel passwordValidationViewModel, string password)
        {
            return CheckHistoryForDuplicate(passwordValidationViewModel?.PasswordHistories, password);
        }

        /// <summary>
        ///   This method validate the new pasword in the way, that it will test the two properties SecurePassword and SecureVerificationPassword and set the errors
        ///   for the property SecurePasswordValidationError and SecureVerificationPasswordValidationError if there are some.
        ///   If something was invalid for the SecurePassword property, then the value of the SecureVerificationPasswordValidationError will also be set by this method.
        /// </summary>
        public static void ValidateSecurePassword(IPasswordValidationViewModel passwordValidationViewModel)
        {
            string securePassword, secureVerificationPassword;

            // Windows authentication uses no password here, so both errors are cleared and nothing
            // more is checked.
            if (passwordValidationViewModel.IsWindowsAuthenticationMode)
            {
                passwordValidationViewModel.SecurePasswordValidationError = null;
                passwordValidationViewModel.SecureVerificationPasswordValidationError = null;
                return;
            }

            securePassword = passwordValidationViewModel.SecurePassword != null ? PasswordService.ConvertToUnsecureString(passwordValidationViewModel.SecurePassword) : null;
            secureVerificationPassword = passwordValidationViewModel.SecureVerificationPassword != null ? PasswordService.ConvertToUnsecureString(passwordValidationViewModel.SecureVerificationPassword) : null;

            // The password is checked before the confirmation; the confirmation is always checked,
            // whatever the first result.
            InternalValidateSecurePassword(passwordValidationViewModel, securePassword);

            // now check the secure verification password also
            InternalValidateSecureVerificationPassword(passwordValidationViewModel, securePassword, secureVerificationPassword);
        }

        /// <summary>
        ///   This method validates the SecurePassword and the SecureVerificationPassword and set the errors
        ///   for the properties SecurePasswordValidationError and SecureVerificationPasswordValidationError if there are some.
        ///   It Doesn't matter if something is wrong with the SecurePassword itself. Every time the SecureVerificationPassword property will be checked also if it is the same.
        /// </summary>
        public static void ValidateSecureVerificationPassword(IPasswordValidationViewModel passwordValidationViewModel)
        {
            // A null model is ignored here, but ValidateSecurePassword has no such check.
            if (passwordValidationViewModel == null)
            {
                return;
            }

            string password = passwordValidationViewModel.SecurePassword != null ? PasswordService.ConvertToUnsecureString(passwordValidationViewModel.SecurePassword) : null;
            string validationPassword = passwordValidationViewModel.SecureVerificationPassword != null ? PasswordService.ConvertToUnsecureString(passwordValidationViewModel.SecureVerificationPassword) : null;

            InternalValidateSecureVerificationPassword(passwordValidationViewModel, password, validationPassword);

        }

        private static void InternalValidateSecurePassword(IPasswordValidationViewModel passwordValidationViewModel, string password)
        {
            var validationErrors = new List<string>();
            // An existing user who started with Windows authentication may keep an empty password.
            if (string.IsNullOrEmpty(password))
            {
                if (!passwordValidationViewModel.IsNew && passwordValidationViewModel.WasInitiallyWindowsAuthentication)
                {
                    passwordValidationViewModel.SecurePasswordValidationError = null;
                    return; // it is allowed for user to not have a password
                }
                passwordValidationViewModel.SecurePasswordValidationError = GetLocalizedError("PasswordValidation_PasswordMustNotBeNull");
                return;
            }

            // Invalid characters, then length, stop the checks with a single error.
            if (CommonUtils.PasswordUtils.PasswordContainsNotAllowedChars(password))
            {
                passwordValidationViewModel.SecurePasswordValidationError = GetLocalizedError("PasswordValidation_PasswordContainsNotAllowedChars");
                return;
            }

            if (!CommonUtils.PasswordUtils.PasswordHasMinimumLength(password, passwordValidationViewModel.PasswordMinimalLength))
            {
                passwordValidationViewModel.SecurePasswordValidationError = GetLocalizedError("PasswordValidation_PasswordMustHaveMinLength", passwordValidationViewModel.PasswordMinimalLength);
                return;
            }

            // The character rules are all collected and shown together, one per line.
            if (!CommonUtils.PasswordUtils.CheckPasswordContainsNumberConditionally(password, passwordValidationViewModel.PasswordHasToContainANumber))
            {
                validationErrors.Add(GetLocalizedError("PasswordValidation_MustContainNumber"));
            }

            if (!CommonUtils.PasswordUtils.CheckPasswordContainsSpecialCharacterConditionally(password, passwordValidationViewModel.PasswordHasToContainASpecialCharacter))
            {
                validationErrors.Add(GetLocalizedError("PasswordValidation_MustContainSpecialCharacter"));
            }

            if (!CommonUtils.PasswordUtils.PasswordContainsSmallAndACapitalLetterConditionally(password, passwordValidationViewModel.PasswordHasToContainASmallAndACapitalLetter))
            {
                validationErrors.Add(GetLocalizedError("PasswordValidation_MustContainSmallAndCapitalLetter"));
            }

            if (validationErrors.Count > 0)
            {
                passwordValidationViewModel.SecurePasswordValidationError = string.Join(System.Environment.NewLine, validationErrors);
                return;
            }

            // The history is searched only after all the rules have passed.
            passwordValidationViewModel.SecurePasswordValidationError = CheckHistoryForDuplicate(passwordValidationViewModel, password) ? GetLocalizedError("PasswordValidation_PasswordAlreadyUsed_Extended") : null;
        }

        private static void InternalValidateSecureVerificationPassword(IPasswordValidationViewModel passwordValidationViewModel, string password, string validationPassword)
        {
            if (passwordValidationViewModel == null)
            {
                return;
            }

            var isNotNewAndWasInitiallyWindowsAuthentication = !passwordValidationViewModel.IsNew && passwordValidationViewModel.WasInitiallyWindowsAuthentication;

            bool isPasswordConfirmationCorrect;
            // With no confirmation, or an empty one, the confirmation is accepted only when the
            // password is empty or the user may have no password.
            if (validationPassword == null)
            {
                // If no confirmation password exists then accept it. Actually it should be checked beforehand, if there password exists.
                // But if there is no validation password (the first is null) then this password has correct confirmation and could be accepted.
                isPasswordConfirmationCorrect = isNotNewAndWasInitiallyWindowsAuthentication || string.IsNullOrEmpty(password);
            }
            else if (validationPassword.Length == 0)
            {
                // If the confirmation password is empty, then accept it only if the current password is also empty. Otherwise the confirmation has to be corrected.
                isPasswordConfirmationCorrect = isNotNewAndWasInitiallyWindowsAuthentication || string.IsNullOrEmpty(password);
            }
            else
            {
                // An ordinal, case-sensitive comparison.
                isPasswordConfirmationCorrect = validationPassword.Equals(password);
            }

            passwordValidationViewModel.SecureVerificationPasswordValidationError =
                isPasswordConfirmationCorrect ? null : GetLocalizedError("PasswordValidation_SecurePasswordsMismatch");
        }

        private static string GetLocalizedError(this string localizationKey, long value)
        {
            // The localized text must hold a {0} placeholder for the value, such as the minimum
            // length.
            return string.Format(localizationKey.GetLocalizedError(), value);
        }

        private static string GetLocalizedError(this string localizationKey)
        {
            return (string)UiLocalization.Instance.Localize(localizationKey, true, false, false);
        }

        /// <summary>
        /// Localized error texts keyed by short names; the minimum length text is returned
        /// unformatted, with its placeholder.
        /// </summary>
        public static IDictionary<string, string> GetLocalizedValidationErrors()
        {
            return new Dictionary<string, string>
            {
                {"SecurePasswordsMismatch", "PasswordValidation_SecurePasswordsMismatch".GetLocalizedError()},
                {"PasswordMustNotBeNull", "PasswordValidation_PasswordMustNotBeNull".GetLocalizedError()},
                {"PasswordContainsNotAllowedChars", "PasswordValidation_PasswordContainsNotAllowedChars".GetLocalizedError()},
                {"PasswordMustHaveMinLength", "PasswordValidation_PasswordMustHaveMinLength".GetLocalizedError()},
                {"PasswordMustHaveNumber", "PasswordValidation_MustContainNumber".GetLocalizedError()},
                {"PasswordMustHaveSpecialSign", "PasswordValidation_MustContainSpecialCharacter".GetLocalizedError()},
                {"PasswordMustHaveSmallAndCapitalLetter", "PasswordValidation_MustContainSmallAndCapitalLetter".GetLocalizedError()},
                {"PasswordIsIdenticalToPasswordHistory", "PasswordValidation_PasswordAlreadyUsed_Extended".GetLocalizedError()}
            };
        }
    }
}
