/*
 * Holds the name entered in a dialog backed by CreateGoalUrlDialogData, and flags a localized
 * error while that name is null or empty. Setting Name validates before raising the change
 * notification. The two view-data copy methods move Name in each direction.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
  [ViewModel(typeof (CreateGoalUrlDialogData))]
  public class CreateGoalUrlDialogModel : ValidatingViewModel
  {
    private string _name;

    public CreateGoalUrlDialogModel()
    {
    }

    public string Name
    {
      get
      {
        return this._name;
      }
      set
      {
        // Assigning an equal string returns early, so validation and the notification run only on
        // a real change; string != compares by value.
        if (!(this._name != value))
          return;
        this._name = value;
        this.Validate();
        this.FirePropertyChanged("Name");
      }
    }

    protected override void Validate()
    {
      this.ValidateName();
    }

    private void ValidateName()
    {
      string validationError = null;
      // A name of only spaces is not null or empty, so it passes this check.
      if (string.IsNullOrEmpty(this._name))
        validationError = LocalizationService.Localize("GenericDialog_Validation_LinkIsEmpty");
      this.SetValidationError("Name", validationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // Going through the setter means loading view data also validates and notifies whenever the
      // incoming name differs.
      this.Name = ((CreateGoalUrlDialogData) viewData).Name;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      ((CreateGoalUrlDialogData) viewData).Name = this.Name;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
    }
  }
}
