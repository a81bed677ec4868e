/*
 * Mirrors one Name string between this view model and GoalDescriptiveLinkViewData, raising a
 * change notification when it differs. Validation runs on each change, but its only check always
 * passes null as the error for Name.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
  [ViewModel(typeof (GoalDescriptiveLinkViewData))]
  public class GoalDescriptiveLinkViewModel : ValidatingViewModel
  {
    private string _name;

    public GoalDescriptiveLinkViewModel()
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
        // An equal value returns before Validate and FirePropertyChanged, so repeated assignments
        // are silent.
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
      this.SetValidationError("Name", validationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // Routed through the setter, so loading view data validates and notifies only when the name
      // differs.
      this.Name = ((GoalDescriptiveLinkViewData) viewData).Name;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      ((GoalDescriptiveLinkViewData) viewData).Name = this.Name;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
    }
  }
}
