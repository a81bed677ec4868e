/*
 * Backs a database-user password reset form with password policy flags, a plain Password, a
 * collection of PasswordHistoryViewModel children, and two SecureString entries with their own
 * error texts. CopyFromViewData loads the policy values and history through the property setters,
 * and each setter reruns the full Validate pass. It then drops any secure input and asks
 * PasswordValidationService to check the secure password once. The secure properties bypass
 * Validate and call PasswordValidationService directly. The two error-text properties register
 * their values as validation errors under their own names, and CopyToViewData sends back only the
 * history collection and an empty Password.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Security;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

[ViewModel(typeof(DatabaseUserPasswordResetViewData))]
public partial class DatabaseUserPasswordResetViewModel : ValidatingViewModel, IPasswordValidationViewModel
{
    /// <summary>
    /// Names of the two error-text properties, taken with nameof so that a rename keeps these
    /// entries in step.
    /// </summary>
    private static readonly string[] _additionalIgnoredPropertiesForSettingDirtyFlag =
        {
            nameof(SecurePasswordValidationError),
            nameof(SecureVerificationPasswordValidationError)
        };

    private long _passwordMinimalLength;

    private bool _passwordHasToContainANumber;

    private bool _passwordHasToContainASpecialCharacter;

    private bool _passwordHasToContainASmallAndACapitalLetter;

    private bool _passwordHasToBeDifferentToPasswordHistory;

    private string _password;
    private SecureString _securePassword;
    private string _securePasswordValidationError;
    private SecureString _secureVerificationPassword;
    private string _secureVerificationPasswordValidationError;

    public long PasswordMinimalLength
    {
        get => this._passwordMinimalLength;
        // Works like the other plain setters here: an equal value returns early; otherwise the
        // field is set, Validate reruns every check, and only then is PropertyChanged raised.
        set
        {
            if (this._passwordMinimalLength == value)
            {
                return;
            }

            _ = this._passwordMinimalLength;

            this._passwordMinimalLength = value;
            this.Validate();
            this.FirePropertyChanged(nameof(this.PasswordMinimalLength));
        }
    }

    public bool PasswordHasToContainANumber
    {
        get => this._passwordHasToContainANumber;
        set
        {
            if (this._passwordHasToContainANumber == value)
            {
                return;
            }

            _ = this._passwordHasToContainANumber;

            this._passwordHasToContainANumber = value;
            this.Validate();
            this.FirePropertyChanged(nameof(this.PasswordHasToContainANumber));
        }
    }

    public bool PasswordHasToContainASpecialCharacter
    {
        get => this._passwordHasToContainASpecialCharacter;
        set
        {
            if (this._passwordHasToContainASpecialCharacter == value)
            {
                return;
            }

            _ = this._passwordHasToContainASpecialCharacter;

            this._passwordHasToContainASpecialCharacter = value;
            this.Validate();
            this.FirePropertyChanged(nameof(this.PasswordHasToContainASpecialCharacter));
        }
    }

    public bool PasswordHasToContainASmallAndACapitalLetter
    {
        get => this._passwordHasToContainASmallAndACapitalLetter;
        set
        {
            if (this._passwordHasToContainASmallAndACapitalLetter == value)
            {
                return;
            }

            _ = this._passwordHasToContainASmallAndACapitalLetter;

            this._passwordHasToContainASmallAndACapitalLetter = value;
            this.Validate();
            this.FirePropertyChanged(nameof(this.PasswordHasToContainASmallAndACapitalLetter));
        }
    }

    public bool PasswordHasToBeDifferentToPasswordHistory
    {
        get => this._passwordHasToBeDifferentToPasswordHistory;
        set
        {
            if (this._passwordHasToBeDifferentToPasswordHistory == value)
            {
                return;
            }

            _ = this._passwordHasToBeDifferentToPasswordHistory;

            this._passwordHasToBeDifferentToPasswordHistory = value;
            this.Validate();
            this.FirePropertyChanged(nameof(this.PasswordHasToBeDifferentToPasswordHistory));
        }
    }

    public string Password
    {
        get => this._password;
        set
        {
            // This is a plain string compare, so an equal string causes no validation pass and no
            // event.
            if (this._password == value)
            {
                return;
            }

            _ = this._password;

            this._password = value;
            this.Validate();
            this.FirePropertyChanged(nameof(this.Password));
        }
    }

    /// <summary>
    /// Owned list of history children. Callers only see it through PasswordHistories, so additions
    /// and removals go through the methods below or through AddChild.
    /// </summary>
    private readonly ViewModelCollection<PasswordHistoryViewModel> _passwordHistories = new();

    public ReadOnlyObservableCollection<PasswordHistoryViewModel> PasswordHistories { get; }

    /// <summary>
    /// With localInitialization true, the item is built here and InitNew gets this model's EntityId
    /// and this model as parent; otherwise InitViewModel creates it. Either way, Add(this, item)
    /// puts it in the collection, which PasswordHistories reflects.
    /// </summary>
    public PasswordHistoryViewModel CreateItemInPasswordHistories(bool localInitialization)
    {
        PasswordHistoryViewModel newInstance;

        if (localInitialization)
        {
            newInstance = new PasswordHistoryViewModel();
            newInstance.InitNew(this.EntityId, this);
        }
        else
        {
            newInstance = this.InitViewModel<PasswordHistoryViewModel>(this);
        }

        this._passwordHistories.Add(this, newInstance);

        return newInstance;
    }

    public void RemoveItemFromPasswordHistories(PasswordHistoryViewModel item)
    {
        // The result of Remove is discarded, so removing an item that is not in the list passes
        // silently.
        _ = this._passwordHistories.Remove(item);
    }

    public SecureString SecurePassword
    {
        get => this._securePassword;
        set
        {
            // SecureString has no value equality, so only the same instance counts as unchanged; a
            // new instance with identical characters still triggers validation and an event.
            if (ReferenceEquals(_securePassword, value))
            {
                return;
            }

            this._securePassword = value;
            // The secure entry is checked by PasswordValidationService with this model, not
            // through Validate, so the Validate pass does not rerun here.
            PasswordValidationService.ValidateSecurePassword(this);
            this.FirePropertyChanged(nameof(this.SecurePassword));
        }
    }

    public SecureString SecureVerificationPassword
    {
        get => this._secureVerificationPassword;
        set
        {
            if (ReferenceEquals(_secureVerificationPassword, value))
            {
                return;
            }

            this._secureVerificationPassword = value;
            // The verification entry follows the same path, using the service's separate
            // verification check.
            PasswordValidationService.ValidateSecureVerificationPassword(this);
            this.FirePropertyChanged(nameof(this.SecureVerificationPassword));
        }
    }

    public string SecurePasswordValidationError
    {
        get => this._securePasswordValidationError;
        set
        {
            if (this._securePasswordValidationError == value)
            {
                return;
            }

            this._securePasswordValidationError = value;
            // Assigning a text registers it as this property's validation error; assigning null
            // passes null, as the per-property validators do.
            this.SetValidationError(nameof(this.SecurePasswordValidationError), value);
            this.FirePropertyChanged(nameof(this.SecurePasswordValidationError));
        }
    }

    public string SecureVerificationPasswordValidationError
    {
        get => this._secureVerificationPasswordValidationError;
        set
        {
            if (this._secureVerificationPasswordValidationError == value)
            {
                return;
            }

            this._secureVerificationPasswordValidationError = value;
            // Mirrors SecurePasswordValidationError for the verification entry.
            this.SetValidationError(nameof(this.SecureVerificationPasswordValidationError), value);
            this.FirePropertyChanged(nameof(this.SecureVerificationPasswordValidationError));
        }
    }

    public bool WasInitiallyWindowsAuthentication { get; }
}


public partial class DatabaseUserPasswordResetViewModel
{
    /// <summary>
    /// The read-only view wraps the private collection once, so it reflects every later Add and
    /// Remove made on that collection.
    /// </summary>
    public DatabaseUserPasswordResetViewModel()
    {
        this.PasswordHistories =
            new ReadOnlyObservableCollection<PasswordHistoryViewModel>(this._passwordHistories);
    }

    /// <summary>
    /// Runs every per-property check in a fixed order, including IsResettingPassword and
    /// ErrorMessage from the other part of this class. Each check records a null error for its
    /// property, except the two error-text validators, which record nothing.
    /// </summary>
    protected override void Validate()
    {
        this.ValidatePasswordMinimalLength();
        this.ValidatePasswordHasToContainANumber();
        this.ValidatePasswordHasToContainASpecialCharacter();
        this.ValidatePasswordHasToContainASmallAndACapitalLetter();
        this.ValidatePasswordHasToBeDifferentToPasswordHistory();
        this.ValidatePassword();
        this.ValidatePasswordHistories();
        this.ValidateValidationPeriodOfStoredPasswordHistoryInDays();
        this.ValidateSecurePassword();
        this.ValidateSecureVerificationPassword();
        this.ValidateSecurePasswordValidationError();
        this.ValidateSecureVerificationPasswordValidationError();
        this.ValidateIsResettingPassword();
        this.ValidateErrorMessage();
    }

    private void ValidatePasswordMinimalLength()
    {
        string validationError = null;

        this.SetValidationError(nameof(this.PasswordMinimalLength), validationError);
    }

    private void ValidatePasswordHasToContainANumber()
    {
        string validationError = null;

        this.SetValidationError(nameof(this.PasswordHasToContainANumber), validationError);
    }

    private void ValidatePasswordHasToContainASpecialCharacter()
    {
        string validationError = null;

        this.SetValidationError(nameof(this.PasswordHasToContainASpecialCharacter), validationError);
    }

    private void ValidatePasswordHasToContainASmallAndACapitalLetter()
    {
        string validationError = null;

        this.SetValidationError(nameof(this.PasswordHasToContainASmallAndACapitalLetter), validationError);
    }

    private void ValidatePasswordHasToBeDifferentToPasswordHistory()
    {
        string validationError = null;

        this.SetValidationError(nameof(this.PasswordHasToBeDifferentToPasswordHistory), validationError);
    }

    private void ValidatePassword()
    {
        string validationError = null;

        this.SetValidationError(nameof(this.Password), validationError);
    }

    private void ValidatePasswordHistories()
    {
        string validationError = null;

        this.SetValidationError(nameof(this.PasswordHistories), validationError);
    }

    /// <summary>
    /// Adds the history items after the base children, so callers of GetChildren also receive them.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
        List<ViewModel> children = base.GetChildren();

        children.AddRange(this._passwordHistories.Cast<ViewModel>());

        return children;
    }

    /// <summary>
    /// A child for PasswordHistories goes into the history list, and any other property name is
    /// handed to the base. In both cases the child then gets this model as its parent.
    /// </summary>
    protected override void AddChild(
        ViewModel childViewModel,
        string propertyName)
    {
        switch (propertyName)
        {
            case nameof(this.PasswordHistories):
                // Unlike CreateItemInPasswordHistories, this Add call passes no parent; the parent
                // is set after the switch.
                this._passwordHistories.Add((PasswordHistoryViewModel)childViewModel);
                break;
            default:
                base.AddChild(childViewModel, propertyName);
                break;
        }

        childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        DatabaseUserPasswordResetViewData viewDataTyped = (DatabaseUserPasswordResetViewData)viewData;

        // Each assignment goes through a setter, so every changed value reruns the full Validate
        // pass and raises its own event.
        this.PasswordMinimalLength = viewDataTyped.PasswordMinimalLength;
        this.PasswordHasToContainANumber = viewDataTyped.PasswordHasToContainANumber;
        this.PasswordHasToContainASpecialCharacter = viewDataTyped.PasswordHasToContainASpecialCharacter;
        this.PasswordHasToContainASmallAndACapitalLetter = viewDataTyped.PasswordHasToContainASmallAndACapitalLetter;
        this.PasswordHasToBeDifferentToPasswordHistory = viewDataTyped.PasswordHasToBeDifferentToPasswordHistory;
        this.Password = viewDataTyped.Password;
        this.ValidationPeriodOfStoredPasswordHistoryInDays = viewDataTyped.ValidationPeriodOfStoredPasswordHistoryInDays;
        // Fills the history children from the view data's PasswordHistories, passing this model
        // along.
        this._passwordHistories.CopyFromViewDataCollection(this, viewDataTyped.PasswordHistories);

        // These fields are cleared directly rather than through the setters, so no change events
        // or per-entry service calls fire for them. A single ValidateSecurePassword call follows,
        // with both entries null.
        this._securePassword = null;
        this._secureVerificationPassword = null;
        PasswordValidationService.ValidateSecurePassword(this);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        DatabaseUserPasswordResetViewData viewDataTyped = (DatabaseUserPasswordResetViewData)viewData;

        // Only the history collection and the Password field are written; the policy values and
        // the secure entries are not.
        viewDataTyped.PasswordHistories = this._passwordHistories.GetViewDataCollection<PasswordHistoryViewData>();
        // Password is sent back as an empty string rather than the value held here.
        viewDataTyped.Password = string.Empty;
    }

    /// <summary>
    /// Empty when EntityId is null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (this.EntityId != null)
        {
            yield return this.EntityId;
        }
    }
}

public partial class DatabaseUserPasswordResetViewModel
{
    private long _validationPeriodOfStoredPasswordHistoryInDays;

    public long ValidationPeriodOfStoredPasswordHistoryInDays
    {
        get => this._validationPeriodOfStoredPasswordHistoryInDays;
        // Works like the other plain setters: an equal value returns early; otherwise Validate
        // runs, then PropertyChanged is raised.
        set
        {
            if (this._validationPeriodOfStoredPasswordHistoryInDays == value)
            {
                return;
            }

            _ = this._validationPeriodOfStoredPasswordHistoryInDays;

            this._validationPeriodOfStoredPasswordHistoryInDays = value;
            this.Validate();
            this.FirePropertyChanged(nameof(this.ValidationPeriodOfStoredPasswordHistoryInDays));
        }
    }

    private void ValidateValidationPeriodOfStoredPasswordHistoryInDays()
    {
        string validationError = null;

        this.SetValidationError(nameof(this.ValidationPeriodOfStoredPasswordHistoryInDays), validationError);
    }

    public bool IsNew { get; }

    public bool IsWindowsAuthenticationMode { get; }

    private void ValidateSecurePassword()
    {
        string validationError = null;
        this.SetValidationError(nameof(this.SecurePassword), validationError);
    }

    private void ValidateSecureVerificationPassword()
    {
        string validationError = null;
        this.SetValidationError(nameof(this.SecureVerificationPassword), validationError);
    }

    /// <summary>
    /// The error-text properties register their values in their own setters, so this step records
    /// nothing.
    /// </summary>
    private void ValidateSecurePasswordValidationError()
    {
        // Nothing to do here.
        string validationError = null;
    }

    private void ValidateSecureVerificationPasswordValidationError()
    {
        // Nothing to do here.
        string validationError = null;
    }
}
