/*
 * Edits one calculated functional scope configuration: a Name plus two child lists, stereotype
 * configurations and further configurations of this same type, so configurations can nest.
 * CopyFromViewData sets Name and rebuilds both lists from the view data with this instance as
 * parent. CopyToViewData writes Name back and builds fresh view-data collections from the
 * children. Outside code sees only read-only wrappers and changes the lists through the Create and
 * Remove methods or the framework's AddChild.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  /// <summary>
  /// The attribute ties this view model to CalculatedFunctionalScopeConfigViewData; the copy
  /// methods cast to that type, so any other view data object throws an InvalidCastException.
  /// </summary>
  [ViewModel(typeof(CalculatedFunctionalScopeConfigViewData))]
  public class CalculatedFunctionalScopeConfigViewModel : ValidatingViewModel
  {
    #region Name
    private string _name;
    public string Name
    {
      get { return _name; }
      set 
      {
        // An equal value does nothing, so copying the same view data again neither revalidates nor
        // raises PropertyChanged.
        if (_name != value)
        {
          _name = value;
          // Validation runs before the notification, so listeners reacting to Name already see the
          // refreshed error state.
          Validate();
          FirePropertyChanged(nameof(Name));
        }
      }
    }
    #endregion Name
    
    #region CalculatedStereotypeConfigurations
    private readonly ViewModelCollection<FunctionalScopeConfigurationStereoTypeViewModel> _calculatedStereotypeConfigurations = new ViewModelCollection<FunctionalScopeConfigurationStereoTypeViewModel>();
    public System.Collections.ObjectModel.ReadOnlyObservableCollection<FunctionalScopeConfigurationStereoTypeViewModel> CalculatedStereotypeConfigurations { get; private set; }
    /// <summary>
    /// With localInitialization true the child is built without view data and initialised with this
    /// entity id and this parent; otherwise ViewModelService creates it. Either way it is appended
    /// through Add(this, retVal), so the caller gets an instance already in the list.
    /// </summary>
    public FunctionalScopeConfigurationStereoTypeViewModel CreateItemInCalculatedStereotypeConfigurations(bool localInitialization)
    {
      FunctionalScopeConfigurationStereoTypeViewModel retVal;
      if (localInitialization)
      {
        // Do not create view data
        retVal = new FunctionalScopeConfigurationStereoTypeViewModel();
        retVal.InitNew(EntityId, this);
      }
      else
      {
        retVal = ViewModelService.InitViewModel<FunctionalScopeConfigurationStereoTypeViewModel>(this);
      }

      _calculatedStereotypeConfigurations.Add(this, retVal);

      return retVal;
    }

    public void RemoveItemFromCalculatedStereotypeConfigurations(FunctionalScopeConfigurationStereoTypeViewModel item)
    {
      _calculatedStereotypeConfigurations.Remove(item);
    }
    #endregion CalculatedStereotypeConfigurations
    #region IncludedCalculatedFunctionalScopeConfigs
    /// <summary>
    /// Children of this very type, which is what lets one configuration include others recursively.
    /// </summary>
    private readonly ViewModelCollection<CalculatedFunctionalScopeConfigViewModel> _includedCalculatedFunctionalScopeConfigs = new ViewModelCollection<CalculatedFunctionalScopeConfigViewModel>();
    public System.Collections.ObjectModel.ReadOnlyObservableCollection<CalculatedFunctionalScopeConfigViewModel> IncludedCalculatedFunctionalScopeConfigs { get; private set; }
    public CalculatedFunctionalScopeConfigViewModel CreateItemInIncludedCalculatedFunctionalScopeConfigs(bool localInitialization)
    {
      CalculatedFunctionalScopeConfigViewModel retVal;
      if (localInitialization)
      {
        // Do not create view data
        retVal = new CalculatedFunctionalScopeConfigViewModel();
        retVal.InitNew(EntityId, this);
      }
      else
      {
        retVal = ViewModelService.InitViewModel<CalculatedFunctionalScopeConfigViewModel>(this);
      }

      _includedCalculatedFunctionalScopeConfigs.Add(this, retVal);

      return retVal;
    }

    public void RemoveItemFromIncludedCalculatedFunctionalScopeConfigs(CalculatedFunctionalScopeConfigViewModel item)
    {
      _includedCalculatedFunctionalScopeConfigs.Remove(item);
    }
    #endregion IncludedCalculatedFunctionalScopeConfigs
    
    /// <summary>
    /// Both wrappers must be built here because their properties have private setters and would
    /// otherwise stay null; the stereotype list is handed to ObserveChildren.
    /// </summary>
    public CalculatedFunctionalScopeConfigViewModel()
    {
      CalculatedStereotypeConfigurations = new System.Collections.ObjectModel.ReadOnlyObservableCollection<FunctionalScopeConfigurationStereoTypeViewModel>(_calculatedStereotypeConfigurations);
      IncludedCalculatedFunctionalScopeConfigs = new System.Collections.ObjectModel.ReadOnlyObservableCollection<CalculatedFunctionalScopeConfigViewModel>(_includedCalculatedFunctionalScopeConfigs);
      ObserveChildren(_calculatedStereotypeConfigurations);
    }
    
    /// <summary>
    /// Runs the three per-property checks in turn; each passes a null error, which clears any error
    /// recorded for that property.
    /// </summary>
    protected override void Validate()
    {
      ValidateName();
      ValidateCalculatedStereotypeConfigurations();
      ValidateIncludedCalculatedFunctionalScopeConfigs();
    }

    private void ValidateName()
    {
      var error = (string)null;
      ;
      SetValidationError(nameof(Name), error);
    }

    private void ValidateCalculatedStereotypeConfigurations()
    {
      var error = (string)null;
      ;
      SetValidationError(nameof(CalculatedStereotypeConfigurations), error);
    }

    private void ValidateIncludedCalculatedFunctionalScopeConfigs()
    {
      var error = (string)null;
      ;
      SetValidationError(nameof(IncludedCalculatedFunctionalScopeConfigs), error);
    }

    /// <summary>
    /// Returns the base children, then all stereotype configurations, then all included
    /// configurations, in that order.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> retVal = base.GetChildren();
      retVal.AddRange(_calculatedStereotypeConfigurations.Cast<ViewModel>());
      retVal.AddRange(_includedCalculatedFunctionalScopeConfigs.Cast<ViewModel>());
      return retVal;
    }

    /// <summary>
    /// The cast throws if the child's type does not match the named property. The parent link is
    /// set on every branch, including children handled by the base class.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case nameof(CalculatedStereotypeConfigurations):
          _calculatedStereotypeConfigurations.Add((FunctionalScopeConfigurationStereoTypeViewModel)childViewModel);
          break;
        case nameof(IncludedCalculatedFunctionalScopeConfigs):
          _includedCalculatedFunctionalScopeConfigs.Add((CalculatedFunctionalScopeConfigViewModel)childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Name goes through its setter, so a different incoming name triggers Validate and
    /// PropertyChanged; both lists are then refilled with this instance as parent.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (CalculatedFunctionalScopeConfigViewData)viewData;
      Name = data.Name;
      _calculatedStereotypeConfigurations.CopyFromViewDataCollection(this, data.CalculatedStereotypeConfigurations);
      _includedCalculatedFunctionalScopeConfigs.CopyFromViewDataCollection(this, data.IncludedCalculatedFunctionalScopeConfigs);
    }

    /// <summary>
    /// Both collections are replaced by new ones built from the current children, not merged into
    /// what the view data held.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (CalculatedFunctionalScopeConfigViewData)viewData;
      data.Name = Name;
      data.CalculatedStereotypeConfigurations = _calculatedStereotypeConfigurations.GetViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>();
      data.IncludedCalculatedFunctionalScopeConfigs = _includedCalculatedFunctionalScopeConfigs.GetViewDataCollection<CalculatedFunctionalScopeConfigViewData>();
    }

    /// <summary>
    /// Yields this view model's EntityId when set; an instance without an id yields an empty
    /// sequence.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
  }
}
