/*
 * Handles moving file products onto an activity by asking, through a dialog, which activity port
 * target they go to, then calling the activity drop service. CanHandleDrop accepts only a Move
 * dropped onto an Activity entity with write access, where every dragged item is a FileProduct.
 * CreateDialogForDropOn checks the sources again, also requiring write access on each item and the
 * same context id as the target, and returns a cached SelectActivityPortTargetDialogModel.
 * ProcessDialogResultOfDropOn refuses reference activities and passes the dialog model followed by
 * the dragged items to the AddActivityPorts operation.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Extensions
{
  [CLSCompliant(false)]
  public class FileProductOnActivityDropExtension : ViewModelDropWithDialogExtension<ViewModel>
  {
    private const string ActivityDropService = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDropService";
    private const string AddActivityPortsOperationId = "AddActivityPorts";

    public override int Priority => 1;

    public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
      DragDropLocation dragDropPosition, DragDropType dropType)
    {
      return false;
    }

    public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
      DragDropLocation dragDropPosition, DragDropType dropType)
    {
      // A null target or entity id ends the check early so the type comparison below cannot
      // dereference null.
      if (targetViewModel == null ||
        targetViewModel.EntityId == null)
      {
        return false;
      }

      // Only a Move onto the node itself qualifies; Above or Below positions and Copy drops are
      // refused.
      if ((dragDropPosition != DragDropLocation.On) ||
        (dropType != DragDropType.Move))
      {
        return false;
      }

      if (targetViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
      {
        return false;
      }

      if (!CanHandleFileProduct(targetViewModel, remainingDragViewModels))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Needs write access on the target activity and a FileProduct entity id on every dragged item;
    /// an empty drag list passes, since Any finds nothing to reject.
    /// </summary>
    private bool CanHandleFileProduct(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels)
    {
      if (!targetViewModel.HasWriteAccessKind)
      {
        return false;
      }

      if (remainingDragViewModels.Any(viewModel => (viewModel.EntityId == null ||
                                                viewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")))
      {
        return false;
      }

      return true;
    }

    public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      base.DropOn(targetViewModel, ref remainingDragViewModels, dropType);
    }

    /// <summary>
    /// The dialog is set up as an input port selection that also shows the target directory.
    /// </summary>
    private SelectActivityPortTargetDialogModel InitSelectActivityPortTargetDialogModel()
    {
      var result = new SelectActivityPortTargetDialogModel();
      result.InitNew();
      result.ShowTargetDirectory = true;
      result.IsInput = true;

      return result;
    }

    /// <summary>
    /// ActivityKind is read by reflection from the runtime type; any non-zero kind counts as a
    /// reference activity, while a missing property or a value of another type counts as not one.
    /// </summary>
    private bool IsReferenceActivity(ViewModel activityViewModel)
    {
      var property = activityViewModel.GetType().GetProperty("ActivityKind", BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy | BindingFlags.GetProperty);
      if (property != null)
      {
        var activityKind = property.GetValue(activityViewModel, null);
        if (activityKind is ActivityKind)
        {
          return (ActivityKind)activityKind != 0;
        }
      }

      return false;
    }

    /// <summary>
    /// All remaining items are marked as handled in one step by emptying the list.
    /// </summary>
    protected override void RemoveHandledItemsFromRemainingDragViewModels(List<ViewModel> remainingDragViewModels)
    {
      remainingDragViewModels.Clear();
    }

    public override ViewModel CreateDialogForDropOn(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dragDropType, long initialDragViewModelsCount)
    {
      // A starting count of 0 is refused even if the list has items; null entries and null entity
      // ids are caught here, so the later checks can dereference vm.EntityId.
      if ((initialDragViewModelsCount == 0) ||
          remainingDragViewModels.Any(vm => vm == null || vm.EntityId == null || vm.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct"))
      {
        throw new Exception(LocalizationService.Localize("DragDrop_FileProductOnReferenceActivity_InvalidSources_Error").ToString());
      }

      if (remainingDragViewModels.Any(vm => !vm.HasWriteAccessKind))
      {
        throw new Exception(LocalizationService.Localize("DragDrop_FileProductOnReferenceActivity_InsufficientPermission_Error").ToString());
      }

      // Every file product must share the target activity's context id; a single item from another
      // context fails the whole drop.
      if (remainingDragViewModels.Any(vm => !(vm.EntityId.ContextId == targetViewModel.EntityId.ContextId)))
      {
        throw new Exception(LocalizationService.Localize("DragDrop_FileProductOnReferenceActivity_Error").ToString());
      }

      var viewModel = InitSelectActivityPortTargetDialogModel();
      viewModel.InputFileProducts = new List<ViewModel>(remainingDragViewModels);
      viewModel.TargetActivity = targetViewModel;
      // The dialog model is put into ViewModelCache before it is returned.
      ViewModelCache.CacheViewModel(viewModel);

      return viewModel;
    }

    public override void ProcessDialogResultOfDropOn(ViewModel selectDialogModel, ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      // Reference activities are refused here, after the dialog has been shown.
      if (IsReferenceActivity(targetViewModel))
      {
        throw new Exception(LocalizationService.Localize("ActivityCommands_Exception_DragAndDropIsForbidden").ToString());
      }

      // A dialog result of any other type is reported with the invalid-sources message.
      var targetSelection = selectDialogModel as SelectActivityPortTargetDialogModel;
      if (targetSelection == null)
      {
        throw new Exception(LocalizationService.Localize("DragDrop_FileProductOnReferenceActivity_InvalidSources_Error").ToString());
      }

      // The operation receives the dialog model first and the dragged items after it; for example,
      // two files give the list [dialog, file1, file2].
      var vms = new List<ViewModel>();
      vms.Add(targetSelection);
      vms.AddRange(remainingDragViewModels);
      ViewModelService.ExecuteOperation(ActivityDropService, AddActivityPortsOperationId, targetViewModel, vms);
      // Clearing the list marks every dragged item as handled.
      remainingDragViewModels.Clear();
    }
  }
}
