/*
 * A state form control view model builds its own combo box child when it is constructed. That
 * combo box gets one binding whose Key is SelectedValue and whose Name is CurrentState. The model
 * adds no data of its own: the copy methods and Validate only defer to the base class. The
 * overrides below set which bound properties are always requested, which base properties are
 * hidden, and which are offered as frequently used.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
  [ViewModel(typeof (FormControlStateViewData))]
  [FormControl(UsabilityKind.Enabled, 9223372036854775807L, null, ToolboxGroupKind.Common, null, FormControlContextAvailabilityKind.All, FormControlSupportedUsageKind.EditElementProperties)]
  public class FormControlStateViewModel : FormControlViewModel
  {
    private readonly FormControlComboBoxViewModel _raiseEventComboBox;

    /// <summary>
    /// HorizontalSizing is set to Star first. The combo box is then initialized with no entity id
    /// and this model as parent, and its single binding is created and given its Key and Name.
    /// </summary>
    public FormControlStateViewModel()
    {
      this.HorizontalSizing = CellSizingKind.Star;
      this._raiseEventComboBox = new FormControlComboBoxViewModel();
      this._raiseEventComboBox.InitNew(null, this);
      BindingViewModel bindingViewModel = this._raiseEventComboBox.CreateItemInBindings(true);
      bindingViewModel.Key = "SelectedValue";
      bindingViewModel.Name = "CurrentState";
    }

    public FormControlComboBoxViewModel RaiseEventComboBox => this._raiseEventComboBox;

    protected  override void Validate()
    {
      base.Validate();
    }

    /// <summary>
    /// Only the base copy does work; the cast throws InvalidCastException when the record is not
    /// FormControlStateViewData.
    /// </summary>
    protected  override void CopyFromViewData(ViewData viewData)
    {
      base.CopyFromViewData(viewData);
      FormControlStateViewData stateViewData = (FormControlStateViewData) viewData;
    }

    protected  override void CopyToViewData(ViewData viewData)
    {
      base.CopyToViewData(viewData);
      FormControlStateViewData formControlStateViewData = (FormControlStateViewData) viewData;
    }

    protected  override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
      foreach (EntityId observedEntityId in base.GetObservedEntityIds())
        yield return observedEntityId;
    }

    /// <summary>
    /// Builds a fresh list on every read; the CurrentState entries use the same name as the combo
    /// box binding.
    /// </summary>
    public override IEnumerable<BindingViewModel> AlwaysRequestedProperties => new List<BindingViewModel>()
    {
      new BindingViewModel() { Name = "StereoType" },
      new BindingViewModel() { Name = "CurrentState" },
      new BindingViewModel() { Name = "CurrentState.Name" },
      new BindingViewModel() { Name = "CurrentState.Icon" }
    };

    /// <summary>
    /// Also a new list on every read; these base sizing, size and tooltip properties are listed as
    /// hidden for this control.
    /// </summary>
    internal override List<string> HiddenProperties => new List<string>()
    {
      "VerticalSizing",
      "VerticalAlignment",
      "Width",
      "Height",
      "ToolTip"
    };

    /// <summary>
    /// Names the two horizontal layout properties from the base class as frequently used.
    /// </summary>
    internal override List<string> FrequentlyUsedPropertiesFromBaseClass => new List<string>()
    {
      "HorizontalSizing",
      "HorizontalAlignment"
    };
  }
}
