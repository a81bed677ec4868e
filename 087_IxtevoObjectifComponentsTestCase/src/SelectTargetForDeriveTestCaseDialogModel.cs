using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
  /// <summary>
  ///   Data model of the SelectTargetForDeriveTestCaseDialogData
  /// </summary>
  [ViewModel(typeof(SelectTargetForDeriveTestCaseDialogData))]
  public class SelectTargetForDeriveTestCaseDialogModel : ValidatingViewModel
  {
    /// <summary>
    ///   The collection of entities of SelectTargetDialogSettingElement.<br/>
    /// </summary>
    private readonly ViewModelCollection<SelectTargetDialogSettingElementViewModel> _selectTargetDialogSettingElementView = new ViewModelCollection<SelectTargetDialogSettingElementViewModel>();

    /// <summary>
    /// Only SelectedTargetId and the element collection refer to other entities; the remaining
    /// fields are plain values.
    /// </summary>
    private EntityId _selectedTargetId;
    private string _settingName;
    private bool _onlyForRequirementsWithoutTestCase;
    private bool _deriveTestCaseFromRefinedRequirements;
    private Filter _selectTargetFilter;

    public EntityId SelectedTargetId
    {
      get
      {
        return _selectedTargetId;
      }
      set
      {
        // The old value is kept so that the comparison below can ignore the version part of the
        // id.
        EntityId old = _selectedTargetId;
        // The new value is always stored and validated, even when it matches the old one; only the
        // notification depends on the comparison.
        _selectedTargetId = value;
        Validate();
        // A notification fires for null to non-null, or when the entity differs ignoring its
        // version. Non-null to null is included only if EqualsIgnoreVersion(null) returns false.
        if (old == null && _selectedTargetId != null || old != null && !old.EqualsIgnoreVersion(_selectedTargetId))
        {
          FirePropertyChanged("SelectedTargetId");
        }
      }
    }
    public string SettingName
    {
      get
      {
        return _settingName;
      }
      set
      {
        if (_settingName != value)
        {
          _settingName = value;
          Validate();
          FirePropertyChanged("SettingName");
        }
      }
    }

    public bool OnlyForRequirementsWithoutTestCase
    {
      get
      {
        return _onlyForRequirementsWithoutTestCase;
      }
      set
      {
        if (_onlyForRequirementsWithoutTestCase != value)
        {
          _onlyForRequirementsWithoutTestCase = value;
          Validate();
          FirePropertyChanged("OnlyForRequirementsWithoutTestCase");
        }
      }
    }

    public bool DeriveTestCaseFromRefinedRequirements
    {
      get
      {
        return _deriveTestCaseFromRefinedRequirements;
      }
      set
      {
        if (_deriveTestCaseFromRefinedRequirements != value)
        {
          _deriveTestCaseFromRefinedRequirements = value;
          Validate();
          FirePropertyChanged("DeriveTestCaseFromRefinedRequirements");
        }
      }
    }

    /// <summary>
    ///   Gets the collection of entities of SelectTargetDialogSettingElement.<br/>
    /// </summary>
    public ReadOnlyObservableCollection<SelectTargetDialogSettingElementViewModel> SelectTargetDialogSettingElementView { get; private set; }

    /// <summary>
    ///   Creates a new item within the collection of entities of SelectTargetDialogSettingElement.<br/>
    /// </summary>
    /// <param name="localInitialization">
    ///   Create SelectTargetDialogSettingElement as local entity.
    ///   <para>
    ///   true - The naked default VM of specified type will be created using <see cref="ViewModel.InitNew"/>. The default for those VMs is to be created with a Random-Entity-Id for ViewModel instances. This way items can be added to a collection and deleted before they are saved to the server.
    ///   <para/>
    ///   false - VM will be created with <see cref="ViewModelService.InitViewModel{TViewModelType}(ViewModel,int,ConversationData)"/> <br/>
    ///   The data is later received from the server and inserted into the VM.
    ///   </para></param>
    /// <returns>The created SelectTargetDialogSettingElement.</returns>
    public SelectTargetDialogSettingElementViewModel CreateItemInSelectTargetDialogSettingElementView(bool localInitialization)
    {
      SelectTargetDialogSettingElementViewModel result;
      if (localInitialization)
      {
        // A local item is initialised with this model's EntityId, so it can be added and removed
        // again before anything is saved to the server.
        result = new SelectTargetDialogSettingElementViewModel();
        result.InitNew(EntityId, this);
      } else {
        // A non-local item is created empty; its data arrives later from the server.
        result = ViewModelService.InitViewModel<SelectTargetDialogSettingElementViewModel>(this);
      }
      // Passing this model lets the collection attach the new item to it as parent.
      _selectTargetDialogSettingElementView.Add(this, result);
      return result;
    }

    /// <summary>
    ///   Removes an item from the collection of entities of SelectTargetDialogSettingElement.<br/>
    /// </summary>
    /// <param name="item">The item to be removed.</param>
    /// <remarks>
    ///   This only marks the item as deleted.
    ///   It will be removed from the collection permanently when parent view model is saved.
    /// </remarks>
    public void RemoveItemFromSelectTargetDialogSettingElementView(SelectTargetDialogSettingElementViewModel item)
    {
      // Removal only marks the item as deleted; it stays in the collection until the parent is
      // saved.
      _selectTargetDialogSettingElementView.Remove(item);
    }

    // Generated validation methods follow
    protected override void Validate()
    {
      ValidateSelectedTargetId();
      ValidateSettingName();
      ValidateOnlyForRequirementsWithoutTestCase();
      ValidateDeriveTestCaseFromRefinedRequirements();
      ValidateSelectTargetDialogSettingElementView();
      // The filter's validator is called here even though the filter's own setter does not call
      // Validate.
      ValidateSelectTargetFilter();
    }

    private void ValidateSelectedTargetId()
    {
      string message = null;
      SetValidationError("SelectedTargetId", message);
    }

    private void ValidateSettingName()
    {
      string message = null;
      SetValidationError("SettingName", message);
    }

    private void ValidateOnlyForRequirementsWithoutTestCase()
    {
      string message = null;
      SetValidationError("OnlyForRequirementsWithoutTestCase", message);
    }

    private void ValidateDeriveTestCaseFromRefinedRequirements()
    {
      string message = null;
      SetValidationError("DeriveTestCaseFromRefinedRequirements", message);
    }

    private void ValidateSelectTargetDialogSettingElementView()
    {
      string message = null;
      SetValidationError("SelectTargetDialogSettingElementView", message);
    }

    protected override List<ViewModel> GetChildren()
    {
      var childViewModels = base.GetChildren();
      // Items marked as deleted are still listed as children, because Remove only marks them.
      childViewModels.AddRange(_selectTargetDialogSettingElementView.Cast<ViewModel>());
      return childViewModels;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "SelectTargetDialogSettingElementView":
          // Unlike CreateItem, this overload is not given the parent, so the SetParentViewModel
          // call below supplies it.
          _selectTargetDialogSettingElementView.Add((SelectTargetDialogSettingElementViewModel)childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (SelectTargetForDeriveTestCaseDialogData)viewData;
      SelectedTargetId = data.SelectedTargetId;
      SettingName = data.SettingName;
      OnlyForRequirementsWithoutTestCase = data.OnlyForRequirementsWithoutTestCase;
      DeriveTestCaseFromRefinedRequirements = data.DeriveTestCaseFromRefinedRequirements;
      // SelectTargetFilter is neither read here nor written in CopyToViewData, so it exists only
      // on the client and is not restored by a load.
      _selectTargetDialogSettingElementView.CopyFromViewDataCollection(this, data.SelectTargetDialogSettingElementView);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (SelectTargetForDeriveTestCaseDialogData)viewData;
      data.SelectedTargetId = SelectedTargetId;
      data.SettingName = SettingName;
      data.OnlyForRequirementsWithoutTestCase = OnlyForRequirementsWithoutTestCase;
      data.DeriveTestCaseFromRefinedRequirements = DeriveTestCaseFromRefinedRequirements;
      data.SelectTargetDialogSettingElementView = _selectTargetDialogSettingElementView.GetViewDataCollection<CoreComponent.CoreViewDatas.SelectTargetDialogSettingElementViewData>();
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null) yield return EntityId;
      // The selected target is observed as well, so changes to that entity reach this dialog.
      if(SelectedTargetId != null)
        yield return SelectedTargetId;
    }
    // Generated validation methods end

    public Filter SelectTargetFilter
    {
      get
      {
        return _selectTargetFilter;
      }
      set
      {
        if (_selectTargetFilter != value)
        {
          _selectTargetFilter = value;
          // Changing the filter notifies listeners but does not run Validate.
          FirePropertyChanged(nameof(SelectTargetFilter));
        }
      }
    }

    public SelectTargetForDeriveTestCaseDialogModel()
    {
      // The read-only wrapper is built once over the private collection, so consumers see every
      // change but can only modify it through the Create and Remove methods.
      SelectTargetDialogSettingElementView = new ReadOnlyObservableCollection<SelectTargetDialogSettingElementViewModel>(_selectTargetDialogSettingElementView);
    }

    private void ValidateSelectTargetFilter()
    {
      string message = null;
      SetValidationError("SelectTargetFilter", message);
    }
  }
}
