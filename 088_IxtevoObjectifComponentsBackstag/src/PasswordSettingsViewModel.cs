/*
 * Holds a password policy as nullable flags and day or count limits, filled from and written back
 * to PasswordSettingsViewData field by field. Whenever a value changes, its setter reruns the
 * whole Validate pass before raising the change notification. Rules that involve two fields, such
 * as the minimal age against the maximal age, are therefore rechecked when either side changes.
 * Each numeric limit is checked only while its enabling flag is true, except the minimal length,
 * which is checked on every pass. IsValid propagates dialog validation before it reads the base
 * result, while SelfAndChildrenAreValid reads that result directly.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(PasswordSettingsViewData))]
    public class PasswordSettingsViewModel : ValidatingViewModel
    {
        #region attributes

        /// <summary>
        /// Each flag here is paired with the number it enables. A flag that is null or false turns
        /// off every check on its partner, because the validators test for == true.
        /// </summary>
        private Boolean? _passwordHasMaximalAge;
        private Int64? _maximalPasswordAgeInDays;
        private Boolean? _passwordHasMinimalAge;
        private Int64? _minimalPasswordAgeInDays;

        /// <summary>
        /// The minimal length has no enabling flag and is validated on every pass, including when
        /// it is null. The three content flags below have no paired values.
        /// </summary>
        private Int64? _passwordMinimalLength;
        private Boolean? _passwordHasToContainANumber;
        private Boolean? _passwordHasToContainASpecialCharacter;
        private Boolean? _passwordHasToContainASmallAndACapitalLetter;

        /// <summary>
        /// This flag gates the range check on the failed login count.
        /// </summary>
        private Boolean? _lockAccountAfterSpecifiedNumberOfFailedLogins;
        private Int64? _allowedNumberOfFailedLoginsBeforeLockingAccount;

        /// <summary>
        /// This flag gates the check on the history period. The two-factor flag that follows has no
        /// paired value and no rule.
        /// </summary>
        private Boolean? _passwordHasToBeDifferentToPasswordHistory;
        private Int64? _validationPeriodOfStoredPasswordHistoryInDays;
        private Boolean? _isTwoFactorAuthenticationObligatory;
        #endregion
        #region properties

        public bool? PasswordHasMaximalAge
        {
            get
            {
                return _passwordHasMaximalAge;
            }
            set
            {
                // The nullable comparison counts null to false as a change. Validate runs before
                // the notification, so handlers of the event already see the updated errors.
                if (_passwordHasMaximalAge != value)
                {
                    _passwordHasMaximalAge = value;
                    this.Validate();
                    this.FirePropertyChanged("PasswordHasMaximalAge");
                }
            }
        }

        public long? MaximalPasswordAgeInDays
        {
            get
            {
                return _maximalPasswordAgeInDays;
            }
            set
            {
                if (_maximalPasswordAgeInDays != value)
                {
                    // Changing the maximal age reruns the full pass, which also rechecks the
                    // minimal age against the new maximum.
                    _maximalPasswordAgeInDays = value;
                    this.Validate();
                    this.FirePropertyChanged("MaximalPasswordAgeInDays");
                }
            }
        }

        public bool? PasswordHasMinimalAge
        {
            get
            {
                return _passwordHasMinimalAge;
            }
            set
            {
                if (_passwordHasMinimalAge != value)
                {
                    // Turning this flag off makes the next pass skip every check on the minimal
                    // age, which clears any error it had.
                    _passwordHasMinimalAge = value;
                    this.Validate();
                    this.FirePropertyChanged("PasswordHasMinimalAge");
                }
            }
        }

        public long? MinimalPasswordAgeInDays
        {
            get
            {
                return _minimalPasswordAgeInDays;
            }
            set
            {
                if (_minimalPasswordAgeInDays != value)
                {
                    // A new minimal age is checked against both its own range and the current
                    // maximal age in the same pass.
                    _minimalPasswordAgeInDays = value;
                    this.Validate();
                    this.FirePropertyChanged("MinimalPasswordAgeInDays");
                }
            }
        }

        public long? PasswordMinimalLength
        {
            get
            {
                return _passwordMinimalLength;
            }
            set
            {
                if (_passwordMinimalLength != value)
                {
                    // The length is rechecked on every change, whatever any flag says.
                    _passwordMinimalLength = value;
                    this.Validate();
                    this.FirePropertyChanged("PasswordMinimalLength");
                }
            }
        }

        public bool? PasswordHasToContainANumber
        {
            get
            {
                return _passwordHasToContainANumber;
            }
            set
            {
                if (_passwordHasToContainANumber != value)
                {
                    // The content flags carry no rule, but the full pass still runs so that every
                    // other field's error stays current.
                    _passwordHasToContainANumber = value;
                    this.Validate();
                    this.FirePropertyChanged("PasswordHasToContainANumber");
                }
            }
        }

        public bool? PasswordHasToContainASpecialCharacter
        {
            get
            {
                return _passwordHasToContainASpecialCharacter;
            }
            set
            {
                if (_passwordHasToContainASpecialCharacter != value)
                {
                    _passwordHasToContainASpecialCharacter = value;
                    this.Validate();
                    this.FirePropertyChanged("PasswordHasToContainASpecialCharacter");
                }
            }
        }

        public bool? PasswordHasToContainASmallAndACapitalLetter
        {
            get
            {
                return _passwordHasToContainASmallAndACapitalLetter;
            }
            set
            {
                if (_passwordHasToContainASmallAndACapitalLetter != value)
                {
                    _passwordHasToContainASmallAndACapitalLetter = value;
                    this.Validate();
                    this.FirePropertyChanged("PasswordHasToContainASmallAndACapitalLetter");
                }
            }
        }

        public bool? LockAccountAfterSpecifiedNumberOfFailedLogins
        {
            get
            {
                return _lockAccountAfterSpecifiedNumberOfFailedLogins;
            }
            set
            {
                if (_lockAccountAfterSpecifiedNumberOfFailedLogins != value)
                {
                    // Switching this flag off clears any range error on the failed login count,
                    // because that check is skipped unless the flag is true.
                    _lockAccountAfterSpecifiedNumberOfFailedLogins = value;
                    this.Validate();
                    this.FirePropertyChanged("LockAccountAfterSpecifiedNumberOfFailedLogins");
                }
            }
        }

        public long? AllowedNumberOfFailedLoginsBeforeLockingAccount
        {
            get
            {
                return _allowedNumberOfFailedLoginsBeforeLockingAccount;
            }
            set
            {
                if (_allowedNumberOfFailedLoginsBeforeLockingAccount != value)
                {
                    // A new count is checked against the 1 to 1000 range only while the lock flag
                    // is true.
                    _allowedNumberOfFailedLoginsBeforeLockingAccount = value;
                    this.Validate();
                    this.FirePropertyChanged("AllowedNumberOfFailedLoginsBeforeLockingAccount");
                }
            }
        }

        public bool? PasswordHasToBeDifferentToPasswordHistory
        {
            get
            {
                return _passwordHasToBeDifferentToPasswordHistory;
            }
            set
            {
                if (_passwordHasToBeDifferentToPasswordHistory != value)
                {
                    // Switching this flag off clears any error on the history period in the same
                    // pass.
                    _passwordHasToBeDifferentToPasswordHistory = value;
                    this.Validate();
                    this.FirePropertyChanged("PasswordHasToBeDifferentToPasswordHistory");
                }
            }
        }

        public long? ValidationPeriodOfStoredPasswordHistoryInDays
        {
            get
            {
                return _validationPeriodOfStoredPasswordHistoryInDays;
            }
            set
            {
                if (_validationPeriodOfStoredPasswordHistoryInDays != value)
                {
                    // The period is range checked only while the history flag is true.
                    _validationPeriodOfStoredPasswordHistoryInDays = value;
                    this.Validate();
                    this.FirePropertyChanged("ValidationPeriodOfStoredPasswordHistoryInDays");
                }
            }
        }
        public bool? IsTwoFactorAuthenticationObligatory
        {
            get
            {
                return _isTwoFactorAuthenticationObligatory;
            }
            set
            {
                if (_isTwoFactorAuthenticationObligatory != value)
                {
                    // This flag has no rule of its own, but the change still triggers the full
                    // validation pass.
                    _isTwoFactorAuthenticationObligatory = value;
                    this.Validate();
                    this.FirePropertyChanged("IsTwoFactorAuthenticationObligatory");
                }
            }
        }

        #endregion
        #region constructors

        public PasswordSettingsViewModel()
            : base()
        {
        }
        #endregion
        #region validation

        /// <summary>
        /// Runs every per-property check. Each one writes or clears its own property's error with
        /// SetValidationError, so a full pass leaves no stale error behind. The order of the calls
        /// does not change the outcome, because each check reads the fields directly rather than
        /// the results of other checks.
        /// </summary>
        protected override void Validate()
        {
            this.ValidatePasswordHasMaximalAge();
            this.ValidateMaximalPasswordAgeInDays();
            this.ValidatePasswordHasMinimalAge();
            this.ValidateMinimalPasswordAgeInDays();
            this.ValidatePasswordMinimalLength();
            this.ValidatePasswordHasToContainANumber();
            this.ValidatePasswordHasToContainASpecialCharacter();
            this.ValidatePasswordHasToContainASmallAndACapitalLetter();
            this.ValidateLockAccountAfterSpecifiedNumberOfFailedLogins();
            this.ValidateAllowedNumberOfFailedLoginsBeforeLockingAccount();
            this.ValidatePasswordHasToBeDifferentToPasswordHistory();
            this.ValidateValidationPeriodOfStoredPasswordHistoryInDays();
            this.ValidateIsTwoFactorAuthenticationObligatory();
        }

        /// <summary>
        /// The flag validators always clear their error. The actual rules sit on the values that
        /// the flags enable.
        /// </summary>
        private void ValidatePasswordHasMaximalAge()
        {
            String validationError = null;

            this.SetValidationError("PasswordHasMaximalAge", validationError);
        }

        private void ValidateMaximalPasswordAgeInDays()
        {
            String validationError = null;

            // On a bool?, == true treats null and false alike, so an unset flag disables the
            // checks below just as false does.
            if (_passwordHasMaximalAge == true)
            {
                if (_maximalPasswordAgeInDays == null)
                {
                    // Null is reported before the range tests run. Those tests would be false for
                    // a null long?, so without this check a null value would pass.
                    validationError = LocalizationService.Localize("GenericDialog_Validation_Null");
                }
                else if (_maximalPasswordAgeInDays < 1)
                {
                    // The limit in this message, 1, matches the bound tested just above. The upper
                    // limit in the next branch, 365, is handled the same way. For example, 0 and
                    // 400 fail, while 90 passes.
                    validationError = LocalizationService.Localize("_MESSAGE_|PasswordSettings_Validation_PasswordMaximalAgeTooShort|1");
                }
                else if (_maximalPasswordAgeInDays > 365)
                {
                    validationError = LocalizationService.Localize("_MESSAGE_|PasswordSettings_Validation_PasswordMaximalAgeTooLong|365");
                }
            }

            this.SetValidationError("MaximalPasswordAgeInDays", validationError);
        }

        private void ValidatePasswordHasMinimalAge()
        {
            String validationError = null;

            this.SetValidationError("PasswordHasMinimalAge", validationError);
        }

        private void ValidateMinimalPasswordAgeInDays()
        {
            String validationError = null;

            // The minimal age follows the same pattern as the maximal age, but with a range of 1
            // to 30. It then adds a cross check that runs only when the value is in range and a
            // maximal age is enabled and set.
            if (_passwordHasMinimalAge == true)
            {
                if (_minimalPasswordAgeInDays == null)
                {
                    validationError = LocalizationService.Localize("GenericDialog_Validation_Null");
                }
                else if (_minimalPasswordAgeInDays < 1)
                {
                    validationError = LocalizationService.Localize("_MESSAGE_|PasswordSettings_Validation_PasswordMinimalAgeTooShort|1");
                }
                else if (_minimalPasswordAgeInDays > 30)
                {
                    validationError = LocalizationService.Localize("_MESSAGE_|PasswordSettings_Validation_PasswordMaximalAgeTooLong|30");
                }
                else if (_passwordHasMaximalAge == true && _maximalPasswordAgeInDays != null)
                {
                    // Both values are known to be non-null here, so this is a plain numeric
                    // comparison. Equal ages pass.
                    if (_minimalPasswordAgeInDays > _maximalPasswordAgeInDays)
                    {
                        validationError = LocalizationService.Localize("GenericDialog_Validation_minimalAgeBiggerThanMaximalAge");
                    }
                }
            }

            this.SetValidationError("MinimalPasswordAgeInDays", validationError);
        }

        /// <summary>
        /// This check runs unconditionally. Null fails, 3 fails as smaller than four, 256 fails as
        /// bigger than 255, and any value from 4 through 255 passes.
        /// </summary>
        private void ValidatePasswordMinimalLength()
        {
            String validationError = null;

            if (_passwordMinimalLength == null)
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_Null");
            }
            else if (_passwordMinimalLength < 4)
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_SmallerThanFour");
            }
            else if (_passwordMinimalLength > 255)
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_BiggerThan255");
            }

            this.SetValidationError("PasswordMinimalLength", validationError);
        }

        private void ValidatePasswordHasToContainANumber()
        {
            String validationError = null;

            this.SetValidationError("PasswordHasToContainANumber", validationError);
        }

        private void ValidatePasswordHasToContainASpecialCharacter()
        {
            String validationError = null;

            this.SetValidationError("PasswordHasToContainASpecialCharacter", validationError);
        }

        private void ValidatePasswordHasToContainASmallAndACapitalLetter()
        {
            String validationError = null;

            this.SetValidationError("PasswordHasToContainASmallAndACapitalLetter", validationError);
        }

        private void ValidateLockAccountAfterSpecifiedNumberOfFailedLogins()
        {
            String validationError = null;

            this.SetValidationError("LockAccountAfterSpecifiedNumberOfFailedLogins", validationError);
        }

        private void ValidateAllowedNumberOfFailedLoginsBeforeLockingAccount()
        {
            String validationError = null;

            // The count is checked only while the lock flag is true. It accepts 1 to 1000, so 0
            // fails as too small and 1001 fails as too big. Null fails whenever the flag is true.
            if (_lockAccountAfterSpecifiedNumberOfFailedLogins == true)
            {
                if (_allowedNumberOfFailedLoginsBeforeLockingAccount == null)
                {
                    validationError = LocalizationService.Localize("GenericDialog_Validation_Null");
                }
                else if (_allowedNumberOfFailedLoginsBeforeLockingAccount < 1)
                {
                    validationError = LocalizationService.Localize("_MESSAGE_|PasswordSettings_Validation_PasswordFailedLoginsTooSmall|1");
                }
                else if (_allowedNumberOfFailedLoginsBeforeLockingAccount > 1000)
                {
                    validationError = LocalizationService.Localize("_MESSAGE_|PasswordSettings_Validation_PasswordFailedLoginsTooBig|1000");
                }
            }

            this.SetValidationError("AllowedNumberOfFailedLoginsBeforeLockingAccount", validationError);
        }
        
        private void ValidatePasswordHasToBeDifferentToPasswordHistory()
        {
            String validationError = null;

            this.SetValidationError("PasswordHasToBeDifferentToPasswordHistory", validationError);
        }

        private void ValidateValidationPeriodOfStoredPasswordHistoryInDays()
        {
            String validationError = null;

            // The period is checked only while the history flag is true. It accepts 1 to 365 days
            // and reports null and out-of-range values the same way the maximal age does.
            if (_passwordHasToBeDifferentToPasswordHistory == true)
            {
                if (_validationPeriodOfStoredPasswordHistoryInDays == null)
                {
                    validationError = LocalizationService.Localize("GenericDialog_Validation_Null");
                }
                else if (_validationPeriodOfStoredPasswordHistoryInDays < 1)
                {
                    validationError = LocalizationService.Localize("_MESSAGE_|PasswordSettings_Validation_PasswordHistoryStorageTooShort|1");
                }
                else if (_validationPeriodOfStoredPasswordHistoryInDays > 365)
                {
                    validationError = LocalizationService.Localize("_MESSAGE_|PasswordSettings_Validation_PasswordHistoryStorageTooLong|365");
                }
            }

            this.SetValidationError("ValidationPeriodOfStoredPasswordHistoryInDays", validationError);
        }

        /// <summary>
        /// The two-factor flag has no paired value and no rule, so its error is always cleared.
        /// </summary>
        private void ValidateIsTwoFactorAuthenticationObligatory()
        {
            String validationError = null;

            this.SetValidationError("IsTwoFactorAuthenticationObligatory", validationError);
        }

        #endregion
        #region viewdata management

        /// <summary>
        /// Each assignment goes through its property setter, so every changed field triggers a full
        /// Validate. The last changed assignment sees all earlier fields already copied and the
        /// later ones unchanged, so the final errors reflect the complete view data. If nothing
        /// differs from the current values, no validation pass runs.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            PasswordSettingsViewData data = (PasswordSettingsViewData)viewData;

            this.PasswordHasMaximalAge = data.PasswordHasMaximalAge;
            this.MaximalPasswordAgeInDays = data.MaximalPasswordAgeInDays;
            this.PasswordHasMinimalAge = data.PasswordHasMinimalAge;
            this.MinimalPasswordAgeInDays = data.MinimalPasswordAgeInDays;
            this.PasswordMinimalLength = data.PasswordMinimalLength;
            this.PasswordHasToContainANumber = data.PasswordHasToContainANumber;
            this.PasswordHasToContainASpecialCharacter = data.PasswordHasToContainASpecialCharacter;
            this.PasswordHasToContainASmallAndACapitalLetter = data.PasswordHasToContainASmallAndACapitalLetter;
            this.LockAccountAfterSpecifiedNumberOfFailedLogins = data.LockAccountAfterSpecifiedNumberOfFailedLogins;
            this.AllowedNumberOfFailedLoginsBeforeLockingAccount = data.AllowedNumberOfFailedLoginsBeforeLockingAccount;
            this.PasswordHasToBeDifferentToPasswordHistory = data.PasswordHasToBeDifferentToPasswordHistory;
            this.ValidationPeriodOfStoredPasswordHistoryInDays = data.ValidationPeriodOfStoredPasswordHistoryInDays;
            this.IsTwoFactorAuthenticationObligatory = data.IsTwoFactorAuthenticationObligatory;
        }

        /// <summary>
        /// All thirteen values are copied back as they are, nulls included, and nothing here checks
        /// validity first.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            PasswordSettingsViewData data = (PasswordSettingsViewData)viewData;

            data.PasswordHasMaximalAge = this.PasswordHasMaximalAge;
            data.MaximalPasswordAgeInDays = this.MaximalPasswordAgeInDays;
            data.PasswordHasMinimalAge = this.PasswordHasMinimalAge;
            data.MinimalPasswordAgeInDays = this.MinimalPasswordAgeInDays;
            data.PasswordMinimalLength = this.PasswordMinimalLength;
            data.PasswordHasToContainANumber = this.PasswordHasToContainANumber;
            data.PasswordHasToContainASpecialCharacter = this.PasswordHasToContainASpecialCharacter;
            data.PasswordHasToContainASmallAndACapitalLetter = this.PasswordHasToContainASmallAndACapitalLetter;
            data.LockAccountAfterSpecifiedNumberOfFailedLogins = this.LockAccountAfterSpecifiedNumberOfFailedLogins;
            data.AllowedNumberOfFailedLoginsBeforeLockingAccount = this.AllowedNumberOfFailedLoginsBeforeLockingAccount;
            data.PasswordHasToBeDifferentToPasswordHistory = this.PasswordHasToBeDifferentToPasswordHistory;
            data.ValidationPeriodOfStoredPasswordHistoryInDays = this.ValidationPeriodOfStoredPasswordHistoryInDays;
            data.IsTwoFactorAuthenticationObligatory = this.IsTwoFactorAuthenticationObligatory;
        }

        /// <summary>
        /// Only this view model's own id is observed, and nothing is yielded when that id is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        #endregion

        /// <summary>
        /// Returns the base validity without the propagation step that IsValid performs.
        /// </summary>
        public bool SelfAndChildrenAreValid { get { return base.IsValid; } }

        /// <summary>
        /// PropagateDialogValidation runs before the base result is read, so the answer includes
        /// whatever that step contributes. Every read of IsValid repeats that step.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }
    }
}
