using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using System.Security;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
    /// <summary>
    /// Password and verification are held as SecureString, so their text is not exposed as an
    /// ordinary string on this contract. Each field has its own error message, so both can be shown
    /// at once. The policy values are read-only here; only the entered passwords and the errors are
    /// settable. IsWindowsAuthenticationMode and WasInitiallyWindowsAuthentication are separate, so
    /// a user's original mode can be compared with the system's mode.
    /// </summary>
    public interface IPasswordValidationViewModel
    {
        /// <summary>
        /// <code>true</code> if this is a new System User.
        /// </summary>
        bool IsNew { get; }

        /// <summary>
        /// <code>true</code> if the system uses windows authentication
        /// </summary>
        bool IsWindowsAuthenticationMode { get; }

        /// <summary>
        /// The minimal length of the password in the password policy
        /// </summary>
        long PasswordMinimalLength { get; }

        /// <summary>
        /// Wheter the password has to contain a number in the password policy
        /// </summary>
        bool PasswordHasToContainANumber { get; }

        /// <summary>
        /// Wheter the password has to contain a special character in the password policy
        /// </summary>
        bool PasswordHasToContainASpecialCharacter { get; }

        /// <summary>
        /// Wheter the password has to contain a small character and a capital character in the password policy
        /// </summary>
        bool PasswordHasToContainASmallAndACapitalLetter { get; }

        /// <summary>
        /// Gets the read only password history
        /// </summary>
        ReadOnlyObservableCollection<PasswordHistoryViewModel> PasswordHistories { get; }

        /// <summary>
        /// The secure text of the password property.
        /// </summary>
        SecureString SecurePassword { get; set; }

        /// <summary>
        /// The secure text of the password verification property.
        /// </summary>
        SecureString SecureVerificationPassword { get; set; }

        /// <summary>
        /// The validation error message of the password field.
        /// </summary>
        string SecurePasswordValidationError { get; set; }

        /// <summary>
        /// The validation error message of the verification password field.
        /// </summary>
        string SecureVerificationPasswordValidationError { get; set; }

        /// <summary>
        /// Determines if the system user was initially a windows authentication system user.
        /// </summary>
        bool WasInitiallyWindowsAuthentication { get; }
    }
}
