#region


#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

public partial class DatabaseUserPasswordResetViewModel
{
    /// <summary>
    /// UI state only: neither field is copied to or from the view data.
    /// </summary>
    private bool _isResettingPassword;
    private string _errorMessage;

    /// <summary>
    /// Get or sets a value whether the password is currently been reset.
    /// </summary>
    /// <value>true if the password is beeing reseted otherwise, false.</value>
    public bool IsResettingPassword
    {
        get => this._isResettingPassword;
        // Does not call Validate, so toggling the busy state never changes validation.
        set
        {
            if (this._isResettingPassword == value)
            {
                return;
            }

            this._isResettingPassword = value;
            this.FirePropertyChanged(nameof(this.IsResettingPassword));
        }
    }

    /// <summary>
    /// Get or sets the error message.
    /// </summary>
    public string ErrorMessage
    {
        get => this._errorMessage;
        set
        {
            if (this._errorMessage == value)
            {
                return;
            }

            this._errorMessage = value;
            this.FirePropertyChanged(nameof(this.ErrorMessage));
        }
    }

    private void ValidateIsResettingPassword()
    {
        // Neither the busy flag nor the error text has a rule, so their errors are always cleared.
        const string validationError = null;
        this.SetValidationError(nameof(this.IsResettingPassword), validationError);
    }

    private void ValidateErrorMessage()
    {
        const string validationError = null;
        this.SetValidationError(nameof(this.ErrorMessage), validationError);
    }
}
