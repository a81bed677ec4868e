/*
 * Holds the top-level list of calculated functional scope configurations for one entity.
 * CopyFromViewData rebuilds the list from CalculatedFunctionalScopesCollectionViewData with this
 * instance as parent, CopyToViewData writes a freshly built collection back, and the Create and
 * Remove methods change the list between those copies. Each item is a
 * CalculatedFunctionalScopeConfigViewModel, which may in turn include further configurations.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  [ViewModel(typeof(CalculatedFunctionalScopesCollectionViewData))]
  public class CalculatedFunctionalScopesCollectionViewModel : ValidatingViewModel
  {
    private readonly ViewModelCollection<CalculatedFunctionalScopeConfigViewModel> _calculatedFunctionalScopes = new ViewModelCollection<CalculatedFunctionalScopeConfigViewModel>();
    public System.Collections.ObjectModel.ReadOnlyObservableCollection<CalculatedFunctionalScopeConfigViewModel> CalculatedFunctionalScopes { get; private set; }
    /// <summary>
    /// Local initialization builds the item without view data and ties it to this entity id and
    /// parent; otherwise ViewModelService creates it. The item is added to the list before it is
    /// returned.
    /// </summary>
    public CalculatedFunctionalScopeConfigViewModel CreateItemInCalculatedFunctionalScopes(bool localInitialization)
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

      _calculatedFunctionalScopes.Add(this, retVal);

      return retVal;
    }

    public void RemoveItemFromCalculatedFunctionalScopes(CalculatedFunctionalScopeConfigViewModel item)
    {
      _calculatedFunctionalScopes.Remove(item);
    }
    
    /// <summary>
    /// The read-only wrapper over the private list is the only public view of the items.
    /// </summary>
    public CalculatedFunctionalScopesCollectionViewModel()
    {
      CalculatedFunctionalScopes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<CalculatedFunctionalScopeConfigViewModel>(_calculatedFunctionalScopes);
    }
    /// <summary>
    /// Only one check runs, and it passes a null error, so this collection carries no validation
    /// error of its own.
    /// </summary>
    protected override void Validate()
    {
      ValidateCalculatedFunctionalScopes();
    }

    private void ValidateCalculatedFunctionalScopes()
    {
      var error = (string)null;
      ;
      SetValidationError(nameof(CalculatedFunctionalScopes), error);
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> retVal = base.GetChildren();
      retVal.AddRange(_calculatedFunctionalScopes.Cast<ViewModel>());
      return retVal;
    }

    /// <summary>
    /// Items for CalculatedFunctionalScopes must be CalculatedFunctionalScopeConfigViewModel or the
    /// cast throws; other property names go to the base class, and every child gets this instance
    /// as parent afterwards.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case nameof(CalculatedFunctionalScopes):
          _calculatedFunctionalScopes.Add((CalculatedFunctionalScopeConfigViewModel)childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (CalculatedFunctionalScopesCollectionViewData)viewData;
      _calculatedFunctionalScopes.CopyFromViewDataCollection(this, data.CalculatedFunctionalScopes);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (CalculatedFunctionalScopesCollectionViewData)viewData;
      data.CalculatedFunctionalScopes = _calculatedFunctionalScopes.GetViewDataCollection<CalculatedFunctionalScopeConfigViewData>();
    }

    /// <summary>
    /// Observes only this view model's own EntityId, and nothing while it has none.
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
