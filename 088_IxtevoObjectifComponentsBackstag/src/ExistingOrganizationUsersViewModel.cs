/*
 * Keeps the list of existing organization users as child view models, exposed through a read-only
 * wrapper over a private writable collection. CopyFromViewData fills the list from the view data,
 * AddChild routes framework-created children into it, and GetChildren reports them back.
 * CreateItemInExistingOrganizationUsers and RemoveItemFromExistingOrganizationUsers let callers
 * add or drop entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  [ViewModel(typeof(ExistingOrganizationUsersViewData))]
  public class ExistingOrganizationUsersViewModel : ViewModel
  {
    private readonly ViewModelCollection<ExistingOrganizationUserViewModel> _existingOrganizationUsers = new ViewModelCollection<ExistingOrganizationUserViewModel>();

    public ReadOnlyObservableCollection<ExistingOrganizationUserViewModel> ExistingOrganizationUsers { get; private set; }

    public ExistingOrganizationUsersViewModel()
    {
      ExistingOrganizationUsers = new ReadOnlyObservableCollection<ExistingOrganizationUserViewModel>(_existingOrganizationUsers);
    }

    /// <summary>
    /// Local creation initialises the item with this model's id and this model as parent; otherwise
    /// ViewModelService initialises it. In both cases the item is added to the list and returned.
    /// </summary>
    public ExistingOrganizationUserViewModel CreateItemInExistingOrganizationUsers(bool localInitialization)
    {
      ExistingOrganizationUserViewModel organizationUserViewModel;
      if (localInitialization)
      {
        organizationUserViewModel = new ExistingOrganizationUserViewModel();
        organizationUserViewModel.InitNew(EntityId, this);
      }
      else
        organizationUserViewModel = ViewModelService.InitViewModel<ExistingOrganizationUserViewModel>(this, 0, null);
      _existingOrganizationUsers.Add(this, organizationUserViewModel);
      return organizationUserViewModel;
    }

    public void RemoveItemFromExistingOrganizationUsers(ExistingOrganizationUserViewModel item)
    {
      _existingOrganizationUsers.Remove(item);
    }

    /// <summary>
    /// Base children come first, followed by every entry of the list.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.AddRange(_existingOrganizationUsers.Cast<ViewModel>());
      return children;
    }

    /// <summary>
    /// Only children for the ExistingOrganizationUsers property land in the list, and every child
    /// gets this model as its parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == nameof (ExistingOrganizationUsers))
        _existingOrganizationUsers.Add((ExistingOrganizationUserViewModel) childViewModel);
      else
        base.AddChild(childViewModel, propertyName);
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      ExistingOrganizationUsersViewData organizationUsersViewData = (ExistingOrganizationUsersViewData) viewData;
      _existingOrganizationUsers.CopyFromViewDataCollection(this, organizationUsersViewData.ExistingOrganizationUsers);
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
    }
  }
}
