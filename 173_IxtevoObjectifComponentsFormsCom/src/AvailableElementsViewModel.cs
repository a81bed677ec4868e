/*
 * A view model holds a list of AvailableElementViewModel children and maps it to and from
 * AvailableElementsViewData. Items enter through CreateItemInAvailableElements or AddChild and
 * leave through RemoveItemFromAvailableElements. All of these work on one private collection,
 * which the read-only AvailableElements view and GetChildren both expose.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
  [ViewModel(typeof (AvailableElementsViewData))]
  public class AvailableElementsViewModel : ValidatingViewModel
  {
    private readonly ViewModelCollection<AvailableElementViewModel> _availableElements = new ViewModelCollection<AvailableElementViewModel>();

    public ReadOnlyObservableCollection<AvailableElementViewModel> AvailableElements { get; private set; }

    /// <summary>
    /// When localInitialization is true, the child is built here with this model's EntityId and
    /// this model as parent; when it is false, ViewModelService sets it up. In both cases the child
    /// is then appended to the list.
    /// </summary>
    public AvailableElementViewModel CreateItemInAvailableElements(bool localInitialization)
    {
      AvailableElementViewModel viewModel;
      if (localInitialization)
      {
        viewModel = new AvailableElementViewModel();
        viewModel.InitNew(this.EntityId, this);
      }
      else
        viewModel = ViewModelService.InitViewModel<AvailableElementViewModel>(this, 0, null);
      this._availableElements.Add(this, viewModel);
      return viewModel;
    }

    public void RemoveItemFromAvailableElements(AvailableElementViewModel item)
    {
      this._availableElements.Remove(item);
    }

    public AvailableElementsViewModel()
    {
      this.AvailableElements = new ReadOnlyObservableCollection<AvailableElementViewModel>(_availableElements);
    }

    /// <summary>
    /// Only the collection check runs, and it passes null as the error for AvailableElements.
    /// </summary>
    protected  override void Validate()
    {
      this.ValidateAvailableElements();
    }

    private void ValidateAvailableElements()
    {
      base.SetValidationError("AvailableElements", null);
    }

    protected  override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.AddRange(this._availableElements.Cast<ViewModel>());
      return children;
    }

    /// <summary>
    /// Children named AvailableElements go into the list after a cast that throws on any other
    /// type; any other name goes to the base, and the parent link is set in both cases.
    /// </summary>
    protected  override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "AvailableElements":
          this._availableElements.Add((AvailableElementViewModel) childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }

    protected  override void CopyFromViewData(ViewData viewData)
    {
      AvailableElementsViewData availableElementsViewData = (AvailableElementsViewData) viewData;
      this._availableElements.CopyFromViewDataCollection<AvailableElementViewData>(this, availableElementsViewData.AvailableElements);
    }

    /// <summary>
    /// Replaces the record's AvailableElements with a view data collection built from the current
    /// children.
    /// </summary>
    protected  override void CopyToViewData(ViewData viewData)
    {
      ((AvailableElementsViewData) viewData).AvailableElements = this._availableElements.GetViewDataCollection<AvailableElementViewData>();
    }

    /// <summary>
    /// Only this model's own id is observed; the ids of the children are not listed here.
    /// </summary>
    protected  override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
    }
  }
}
