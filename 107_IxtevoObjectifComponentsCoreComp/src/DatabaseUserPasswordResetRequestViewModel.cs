/*
 * Wraps the single NewPassword string of a DatabaseUserPasswordResetRequestViewData. The value is
 * copied in and out unchanged. Each real change reruns Validate and then raises PropertyChanged,
 * and ValidateNewPassword always records a null error for the property.
 */
#region

using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

[ViewModel(typeof(DatabaseUserPasswordResetRequestViewData))]
public partial class DatabaseUserPasswordResetRequestViewModel : ValidatingViewModel
{
    private string _newPassword;

    public string NewPassword
    {
        get => this._newPassword;
        set
        {
            // String == compares contents, so assigning an equal string, or null over null,
            // triggers no validation and no event.
            if (this._newPassword == value)
            {
                return;
            }

            _ = this._newPassword;

            this._newPassword = value;
            this.Validate();
            this.FirePropertyChanged(nameof(this.NewPassword));
        }
    }

    protected override void Validate()
    {
        this.ValidateNewPassword();
    }

    private void ValidateNewPassword()
    {
        string validationError = null;

        this.SetValidationError(nameof(this.NewPassword), validationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        // The cast throws InvalidCastException for any other ViewData type, and the assignment
        // goes through the setter.
        DatabaseUserPasswordResetRequestViewData viewDataTyped = (DatabaseUserPasswordResetRequestViewData)viewData;

        this.NewPassword = viewDataTyped.NewPassword;
    }

    /// <summary>
    /// Writes the current value straight back without a validation step of its own.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
        DatabaseUserPasswordResetRequestViewData viewDataTyped = (DatabaseUserPasswordResetRequestViewData)viewData;

        viewDataTyped.NewPassword = this.NewPassword;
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
