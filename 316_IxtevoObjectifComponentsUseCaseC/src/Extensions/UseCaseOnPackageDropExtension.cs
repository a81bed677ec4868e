/*
 * Decides whether use-case view models dragged onto a package tree node can be dropped there,
 * offers a dialog of the drop operations the user is allowed to run, and carries out the chosen
 * one. CreateDialogForDropOn stores the singular or plural create-reference item name in a field,
 * and ProcessDialogResultOfDropOn later compares the selection against it, so both calls must go
 * to the same instance in that order. Move and create-reference run directly as service
 * operations. Deriving a requirement instead goes through the context-dialog methods, which hand
 * off to UseCaseOnPackageDropExtensionHelper.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    /// <summary>
    /// Handles drop of useCaseViewModels in packageViewModel Tree.
    /// </summary>
    public class UseCaseOnPackageDropExtension :
        ViewModelDropWithDialogExtension<ViewModel>
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService";
        private const string UseCaseModelServiceId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseDragDropService";
        private const string MoveEntityOperationName = "MoveEntity";
        private const string DropUseCasesOnPackageCreateReferenceOperationName = "DropUseCasesOnPackageCreateReference";
        private const string SelectDropOperationDeriveRequirementOperationName = "SelectDropOperation_UseCaseOnPackage_CreateDerivedRequirement";
        private const string SelectDropOperationDialogMoveOperationName = "SelectDropOperation_Move";
        /// <summary>
        /// Set on every CreateDialogForDropOn call, so it reflects the drag count of the most
        /// recent dialog.
        /// </summary>
        private string _selectDropOperationDialogCreateReferenceOperationName;

        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Only move drags are handled; copy or link drags are left to other extensions.
            if (dropType != DragDropType.Move)
                return false;

            // Dropping before or after a tree node is rejected; only a drop directly on the node
            // counts.
            if (dragDropPosition != DragDropLocation.On)
                return false;

            // The target must be an existing package entity the user may write to.
            if (targetViewModel.EntityId == null || targetViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" || !targetViewModel.EntityId.HasWriteAccessKind())
                return false;

            var useCaseViewModels = GetUseCaseViewModels(remainingDragViewModels);

            if (!useCaseViewModels.Any())
                return false;

            // Moving needs read access on every dragged use case.
            var canDropMove = useCaseViewModels.All(vm => vm.HasReadAccessKind);
            var hasScopeRightToCreateUc = DragDropElementExtensions.HasFunctionalScopeRightToCreateStereoTypeInContext("UseCaseReference", targetViewModel.EntityId.ContextId);
            // Creating is possible if the context grants either the use-case-reference or the
            // requirement stereotype right.
            var canCreate = hasScopeRightToCreateUc || DragDropElementExtensions.HasFunctionalScopeRightToCreateStereoTypeInContext("Requirement", targetViewModel.EntityId.ContextId);

            // A drop is accepted when at least one of the offered operations could run; which ones
            // appear is decided when the dialog is built.
            return canDropMove || canCreate;
        }

        public override ViewModel CreateDialogForDropOn(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropType dragDropType, long initialDragViewModelsCount)
        {
            // The drop counts as read-only if the target or any dragged entity lies outside the
            // current session context; this suppresses only the move item.
            var isInReadOnly =
                !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(targetViewModel.EntityId) ||
                remainingDragViewModels.Any(dragView => dragView.EntityId != null && !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(dragView.EntityId));
            var useCaseViewModels = GetUseCaseViewModels(remainingDragViewModels);
            // Any() is needed because All() on an empty sequence returns true.
            var canDropMove = useCaseViewModels.Any() && useCaseViewModels.All(vm => vm.HasReadAccessKind);
            var hasScopeRightToCreateUc = DragDropElementExtensions.HasFunctionalScopeRightToCreateStereoTypeInContext("UseCaseReference", targetViewModel.EntityId.ContextId);
            var hasScopeRightToCreateReq = DragDropElementExtensions.HasFunctionalScopeRightToCreateStereoTypeInContext("Requirement", targetViewModel.EntityId.ContextId);

            // Counts every remaining dragged model, not just use cases: dragging two items gives
            // "SelectDropOperation_CreateReferences", one gives the singular name.
            _selectDropOperationDialogCreateReferenceOperationName = remainingDragViewModels.Count > 1
              ? "SelectDropOperation_CreateReferences"
              : "SelectDropOperation_CreateReference";
            var selectDialog = new SelectDropOperationDialogModel();

            selectDialog.InitNew(null);

            if (canDropMove && !isInReadOnly)
            {
                var itemInDrop = selectDialog.CreateItemInDropOperations(true);
                itemInDrop.Name = SelectDropOperationDialogMoveOperationName;
            }

            if (hasScopeRightToCreateUc)
            {
                var itemInDrop = selectDialog.CreateItemInDropOperations(true);
                itemInDrop.Name = _selectDropOperationDialogCreateReferenceOperationName;
            }

            // Deriving a requirement is offered only when exactly one item was dragged at the
            // start, whatever remains now.
            if (hasScopeRightToCreateReq && initialDragViewModelsCount == 1)
            {
                var itemInDrop = selectDialog.CreateItemInDropOperations(true);
                itemInDrop.Name = SelectDropOperationDeriveRequirementOperationName;
            }

            return selectDialog;
        }

        public override void ProcessDialogResultOfDropOn(ViewModel dialogModel, ViewModel targetViewModel,
          ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var useCaseViewModel = dialogModel as SelectDropOperationDialogModel;

            if (useCaseViewModel?.SelectedDropOperation == null)
                return; // dialog was closed without any result
            var useCaseViewModels = GetUseCaseViewModels(remainingDragViewModels).ToList();
            // The derived-requirement choice matches neither branch here; it is run through the
            // context-dialog methods instead.
            if (useCaseViewModel.SelectedDropOperation.Name == _selectDropOperationDialogCreateReferenceOperationName)
            {
                ViewModelService.ExecuteOperation(UseCaseModelServiceId, DropUseCasesOnPackageCreateReferenceOperationName,
                                                                                  targetViewModel, useCaseViewModels, new List<ViewModel> { targetViewModel }, false);
            }
            else if (useCaseViewModel.SelectedDropOperation.Name == SelectDropOperationDialogMoveOperationName)
            {
                ViewModelService.ExecuteOperation(ModelServiceId, MoveEntityOperationName,
                                                                                  targetViewModel, useCaseViewModels, new List<ViewModel> { targetViewModel }, false);
            }

            // Runs for any non-null selection, including derived requirement, and leaves
            // non-use-case models in the list.
            RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
        }

        protected override void RemoveHandledItemsFromRemainingDragViewModels(List<ViewModel> remainingDragViewModels)
        {
            // ToList takes a snapshot of the matching models before RemoveAll starts changing the
            // same list the filter reads from.
            remainingDragViewModels.RemoveAll(GetUseCaseViewModels(remainingDragViewModels).ToList().Contains);
        }

        public override bool HasContextDialogForExecuteDropOn(ViewModel selectActionOrDropOnDialogModel)
        {
            var useCaseViewModel = selectActionOrDropOnDialogModel as SelectDropOperationDialogModel;

            if (useCaseViewModel?.SelectedDropOperation == null)
                return false;

            // Only the derived-requirement operation needs a second dialog; move and
            // create-reference are done in ProcessDialogResultOfDropOn.
            if (useCaseViewModel.SelectedDropOperation.Name == SelectDropOperationDeriveRequirementOperationName)
            {
                return true;
            }

            return false;
        }

        /// <returns>Only returns usecase view models that can actually be handled by this extension.</returns>
        private IEnumerable<ViewModel> GetUseCaseViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            // The filter is lazy, so every enumeration re-reads the list as it is at that moment.
            return remainingDragViewModels.Where(viewModel => viewModel.EntityId != null &&
                                                              viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase");
        }

        public override ViewModel GetContextDialogForExecuteDropOn(ViewModel selectActionOrDropOnDialogModel,
            ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            var dialogModel = selectActionOrDropOnDialogModel as SelectDropOperationDialogModel;

            if (dialogModel?.SelectedDropOperation == null)
                return null;

            // Only the first dragged use case is used, matching the single-item rule for offering
            // this operation.
            var dragUseCaseViewModel = GetUseCaseViewModels(remainingDragViewModels).FirstOrDefault();

            if (dragUseCaseViewModel == null)
                return null;

            UseCaseOnPackageDropExtensionHelper.UseCaseOnPackageDropOperation? operation;
            if (dialogModel.SelectedDropOperation.Name == SelectDropOperationDeriveRequirementOperationName)
            {
                operation = UseCaseOnPackageDropExtensionHelper.UseCaseOnPackageDropOperation.DropOperationCreateDerivedRequirement;
            }
            else
            {
                return null;
            }

            // The cast is safe because every path that reaches here has assigned operation.
            return UseCaseOnPackageDropExtensionHelper.GetContextDialogForExecuteDropOn((UseCaseOnPackageDropExtensionHelper.UseCaseOnPackageDropOperation)operation, targetViewModel, dragUseCaseViewModel);
        }

        public override void ShowContextDialogForExecuteDropOn(ViewModel contextDialogModel)
        {
            // No extra argument is passed, so the dialog is shown with the framework's defaults
            // for that parameter.
            CreateWithFormService.ShowDialog(contextDialogModel, null);
        }
    }
}
