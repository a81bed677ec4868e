namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.DataObjects
{
    /// <summary>
    /// DataObject to contain the password related settings from <see cref="GlobalSettingGroup"/>.
    /// </summary>
    public class PasswordSettings
    {
        /// <summary>
        /// Gets or sets a value indicating whether password has maximal age.
        /// </summary>
        public bool? PasswordHasMaximalAge { get; set; }

        /// <summary>
        /// Gets or sets maximal password age in days.
        /// </summary>
        public long? MaximalPasswordAgeInDays { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether password has minimal age.
        /// </summary>
        public bool? PasswordHasMinimalAge { get; set; }

        /// <summary>
        /// Gets or sets minimal password age in days.
        /// </summary>
        public long? MinimalPasswordAgeInDays { get; set; }

        /// <summary>
        /// Gets or sets password minimal length.
        /// </summary>
        public long? PasswordMinimalLength { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether password has to contain a number.
        /// </summary>
        public bool? PasswordHasToContainANumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether password has to contain a special character.
        /// </summary>
        public bool? PasswordHasToContainASpecialCharacter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether password has to contain a small and a capital letter.
        /// </summary>
        public bool? PasswordHasToContainASmallAndACapitalLetter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether lock account after specified number of failed logins.
        /// </summary>
        public bool? LockAccountAfterSpecifiedNumberOfFailedLogins { get; set; }

        /// <summary>
        /// Gets or sets allowed number of failed logins before lock the account.
        /// </summary>
        public long? AllowedNumberOfFailedLoginsBeforeLockingAccount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether password has to be different to password history.
        /// </summary>
        public bool? PasswordHasToBeDifferentToPasswordHistory { get; set; }

        /// <summary>
        /// Gets or sets validation period of stored password history in days.
        /// </summary>
        public long? ValidationPeriodOfStoredPasswordHistoryInDays { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether two factor authentication is obligatory.
        /// </summary>
        public bool? IsTwoFactorAuthenticationObligatory { get; set; }
    }
}
