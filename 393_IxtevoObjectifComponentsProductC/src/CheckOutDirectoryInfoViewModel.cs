/*
 * Holds, for one directory, a list of child view models for the files that are not checked out,
 * and keeps it in step with a CheckOutDirectoryInfoViewData. CopyFromViewData fills the private
 * collection from the view data, and CopyToViewData writes it back. Outside code reads the items
 * only through the read-only NotCheckedOutFiles wrapper. Items enter through AddChild, keyed by
 * property name, or through CreateItemInNotCheckedOutFiles, and leave through
 * RemoveItemFromNotCheckedOutFiles.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  [ViewModel(typeof(CheckOutDirectoryInfoViewData))]
  public class CheckOutDirectoryInfoViewModel : ValidatingViewModel
  {
    /// <summary>
    /// The only writable store for the file items; every add and remove in this class goes through
    /// it, and the NotCheckedOutFiles wrapper built in the constructor reads from it.
    /// </summary>
    private readonly ViewModelCollection<CheckOutFileInfoViewModel> _notCheckedOutFiles = new ViewModelCollection<CheckOutFileInfoViewModel>();

    public CheckOutDirectoryInfoViewModel()
    {
      NotCheckedOutFiles = new ReadOnlyObservableCollection<CheckOutFileInfoViewModel>(_notCheckedOutFiles);
    }

    protected override void Validate()
    {
      ValidateNotCheckedOutFiles();
    }

    private void ValidateNotCheckedOutFiles()
    {
      string validationError = null;
      SetValidationError("NotCheckedOutFiles", validationError);
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      // The file items are appended after whatever the base class reports, so anything that walks
      // the children sees them too.
      children.AddRange(_notCheckedOutFiles.Cast<ViewModel>());
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // The name must match exactly; any other property name falls through to the base class, and
      // in both branches the child gets this view model as its parent afterwards.
      if (propertyName == "NotCheckedOutFiles")
      {
        _notCheckedOutFiles.Add((CheckOutFileInfoViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      CheckOutDirectoryInfoViewData directoryInfoViewData = (CheckOutDirectoryInfoViewData)viewData;
      _notCheckedOutFiles.CopyFromViewDataCollection(this, directoryInfoViewData.NotCheckedOutFiles);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      ((CheckOutDirectoryInfoViewData)viewData).NotCheckedOutFiles = _notCheckedOutFiles.GetViewDataCollection<CheckOutFileInfoViewData>();
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
    }

    public ReadOnlyObservableCollection<CheckOutFileInfoViewModel> NotCheckedOutFiles { get; private set; }

    public CheckOutFileInfoViewModel CreateItemInNotCheckedOutFiles(bool localInitialization)
    {
      CheckOutFileInfoViewModel viewModel;
      // True builds and initializes the item here with this directory's EntityId and this view
      // model as parent; false asks ViewModelService to create it with no conversation.
      if (localInitialization)
      {
        viewModel = new CheckOutFileInfoViewModel();
        viewModel.InitNew(EntityId, this);
      }
      else
      {
        viewModel = ViewModelService.InitViewModel<CheckOutFileInfoViewModel>(this, ConversationId.None);
      }
      _notCheckedOutFiles.Add(this, viewModel);
      return viewModel;
    }

    public void RemoveItemFromNotCheckedOutFiles(CheckOutFileInfoViewModel item)
    {
      _notCheckedOutFiles.Remove(item);
    }
  }
}
