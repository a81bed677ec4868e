/*
 * A view model for a dialog that holds two child view models, the sources view and the dialog
 * settings, and keeps them in step with an AddTestSetExecutionSourcesDialogData object.
 * CopyFromViewData gets the children from ViewModelFactory and assigns them through the property
 * setters. Those setters re-parent each child, run Validate and raise PropertyChanged.
 * CopyToViewData writes each child's view data back, GetChildren and AddChild handle the same two
 * children by property name, and the custom width and height are read from the dialog settings
 * child.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
  /// <summary>
  ///   Data model of the AddTestSetExecutionSourcesDialogData
  /// </summary>
  [ViewModel(typeof(AddTestSetExecutionSourcesDialogData))]
  public class AddTestSetExecutionSourcesDialogModel : ValidatingViewModel, IResizableDialogModel
  {
    private CreateTestSetExecutionDialogSourcesViewModel _sourcesView;
    private DialogSettingsViewModel _dialogSettings;

    /// <summary>
    /// Resizable child dialog (regions: Requirements, TestCases, ChildTestSetExecutions, MasterTestSetExecutions)
    /// </summary>
    public CreateTestSetExecutionDialogSourcesViewModel SourcesView
    {
      get
      {
        return _sourcesView;
      }
      set
      {
        // Assigning the same instance again does nothing: there is no re-parenting, no validation
        // and no change event.
        if (_sourcesView != value)
        {
          _sourcesView = value;
          if (_sourcesView != null)
          {
            // Setting the parent here ties the child to this dialog even when it was created
            // elsewhere; assigning null clears the field without touching the old child's parent.
            _sourcesView.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged("SourcesView");
        }
      }
    }

    /// <summary>
    ///   Initializes a new instance of the AddTestSetExecutionSourcesDialogModel class.
    /// </summary>
    public AddTestSetExecutionSourcesDialogModel()
    {
    }

    // Generated validation methods follow
    protected override void Validate()
    {
      ValidateSourcesView();
      ValidateDialogSettings();
    }

    private void ValidateSourcesView()
    {
      string message = null;
      SetValidationError("SourcesView", message);
    }

    protected override List<ViewModel> GetChildren()
    {
      var childViewModels = base.GetChildren();
      childViewModels.Add(_sourcesView);
      childViewModels.Add(_dialogSettings);
      return childViewModels;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "SourcesView":
          // The child is stored in the field directly, not through the setter, so restoring a
          // child by property name neither validates nor raises PropertyChanged; the parent is set
          // after the switch for every branch.
          _sourcesView = (CreateTestSetExecutionDialogSourcesViewModel)childViewModel;
          break;
        case "DialogSettings":
          _dialogSettings = (DialogSettingsViewModel)childViewModel;
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (AddTestSetExecutionSourcesDialogData)viewData;
      // A missing child in the view data clears the property to null; otherwise the child comes
      // from ViewModelFactory.GetOrCreate with this model as parent, and the setter then validates
      // and notifies.
      SourcesView = data.SourcesView != null ? ViewModelFactory.GetOrCreate<CreateTestSetExecutionDialogSourcesViewModel>(this, data.SourcesView) : null;
      DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (AddTestSetExecutionSourcesDialogData)viewData;
      // This reverses CopyFromViewData: each present child is turned back into its own view data
      // type, and a null child gives null.
      data.SourcesView = SourcesView != null ? SourcesView.GetViewData<CreateTestSetExecutionDialogSourcesViewData>() : null;
      data.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<CoreComponent.CoreViewDatas.DialogSettingsViewData>() : null;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null) yield return EntityId;
    }

    /// <summary>
    /// Settings
    /// </summary>
    public DialogSettingsViewModel DialogSettings
    {
      get
      {
        return _dialogSettings;
      }
      set
      {
        if (_dialogSettings != value)
        {
          _dialogSettings = value;
          if (_dialogSettings != null)
          {
            _dialogSettings.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged("DialogSettings");
        }
      }
    }

    private void ValidateDialogSettings()
    {
      string message = null;
      SetValidationError("DialogSettings", message);
    }
    // Generated validation methods end

    public long GetCustomWidth()
    {
      // The null-conditional access and ?? 0L give 0 when no dialog settings are loaded; with
      // settings whose Width is 800, the result is 800.
      return DialogSettings?.Width ?? 0L;
    }
    public long GetCustomHeight()
    {
      return DialogSettings?.Height ?? 0L;
    }
  }
 }
