/*
 * Holds the list of stereotype child view models for one entity. The list is kept in a private
 * ViewModelCollection and shown to bindings only through the read-only StereoTypes wrapper. Items
 * join the list in three ways: CreateItemInStereoTypes builds a new one, AddChild attaches
 * children routed by the StereoTypes property name, and CopyFromViewData refreshes the list from
 * the view data's StereoTypes collection. GetChildren appends the same items to the base children,
 * so walks over the view model tree reach them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
  [ViewModelAttribute(typeof(ApplicationStereotypesViewData))]
  public class ApplicationStereotypesViewModel : ViewModel
  {
    #region --- Fields ---
    /// <summary>
    /// The only changeable store of items; StereoTypes wraps this instance, so adds and removes
    /// made here show up in the wrapper without copying.
    /// </summary>
    private readonly ViewModelCollection<ApplicationSystemStereoTypeViewModel> _stereoTypes = new ViewModelCollection<ApplicationSystemStereoTypeViewModel>();
    #endregion
    #region --- Constructors ---
    public ApplicationStereotypesViewModel()
    {
      // The wrapper is built once here; ReadOnlyObservableCollection forwards the change
      // notifications of the collection it wraps.
      StereoTypes = new ReadOnlyObservableCollection<ApplicationSystemStereoTypeViewModel>(_stereoTypes);
    }
    #endregion
    #region --- Properties ---

    public ReadOnlyObservableCollection<ApplicationSystemStereoTypeViewModel> StereoTypes { get; private set; }
    #endregion
    #region --- Methods ---

    public ApplicationSystemStereoTypeViewModel CreateItemInStereoTypes(bool localInitialization)
    {
      ApplicationSystemStereoTypeViewModel newItem;
      // With local initialization the item is built here and given this view model's EntityId and
      // this as parent; otherwise the view model service initializes it. In both cases the item is
      // added with this as owner.
      if (localInitialization)
      {
        newItem = new ApplicationSystemStereoTypeViewModel();
        newItem.InitNew(EntityId, this);
      }
      else
      {
        newItem = ViewModelService.InitViewModel<ApplicationSystemStereoTypeViewModel>(this);
      }
      _stereoTypes.Add(this, newItem);
      return newItem;
    }

    public void RemoveItemFromStereoTypes(ApplicationSystemStereoTypeViewModel item)
    {
      _stereoTypes.Remove(item);
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      // Base children come first and stereotypes follow in list order.
      children.AddRange(_stereoTypes.Cast<ViewModel>());
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Only children named StereoTypes go into the list; any other name is left to the base. The
      // parent link is set afterwards in both cases.
      if (propertyName == nameof(StereoTypes))
      {
        _stereoTypes.Add((ApplicationSystemStereoTypeViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var castViewData = (ApplicationStereotypesViewData)viewData;
      // Passes this as owner so the items built from the view data are attached to this view
      // model.
      _stereoTypes.CopyFromViewDataCollection<ApplicationSystemStereoTypeViewData>(this, castViewData.StereoTypes);
    }

    /// <summary>
    /// Get EntityIds of the Entity that is/are presented in this ViewModel (observed)
    /// </summary>
    /// <returns>Observed EntityIds</returns>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // A null EntityId yields nothing, so nothing is observed.
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
    #endregion
  }
}
