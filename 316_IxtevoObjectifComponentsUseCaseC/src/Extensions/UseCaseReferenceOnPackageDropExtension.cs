/*
 * Handles moving use case references onto a writable package by offering a dialog of drop
 * operations: move, copy, or derive a requirement. CanHandleDrop decides whether to take the drop,
 * and CreateDialogForDropOn adds each option only when the user's rights and the contexts allow
 * it. ProcessDialogResultOfDropOn runs MoveUseCaseReferences or CopyUseCaseReferences on the use
 * case drag-drop service for the chosen option. Derive-requirement is the only choice for which
 * HasContextDialogForExecuteDropOn reports true. For that choice, GetContextDialogForExecuteDropOn
 * builds a helper dialog for the reference's associated element, and
 * ShowContextDialogForExecuteDropOn displays it. The handled references are then removed from the
 * shared remaining-drag list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    public class UseCaseReferenceOnPackageDropExtension : ViewModelDropWithDialogExtension<ViewModel>
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseDragDropService";

        private const string MoveEntityOperationName = "MoveUseCaseReferences";
        private const string CopyEntityOperationName = "CopyUseCaseReferences";

        private const string SelectDropOperationDialogMoveOperationName = "SelectDropOperation_Move";
        private const string SelectDropOperationDialogCopyOperationName = "SelectDropOperation_Copy";
        private const string SelectDropOperationDeriveRequirementOperationName = "SelectDropOperation_UseCaseOnPackage_CreateDerivedRequirement";

        /// <summary>
        /// The drop is accepted only when the target is a writable package and at least one
        /// reference is dragged. After that, any one of three rights is enough because they are
        /// combined with OR. For example, a user without write access on the references but with
        /// the right to create a Requirement in the package's context is still accepted.
        /// </summary>
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            if (dragDropPosition != DragDropLocation.On)
            {
                return false;
            }

            // Only the move drop type is handled; other drop types are left to other
            // extensions.
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            // The target is identified by its exact entity type id string.
            if (!(targetViewModel.EntityId != null &&
                  targetViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                  && targetViewModel.HasWriteAccessKind))
            {
                return false;
            }

            IList<ViewModel> contextUseCaseReferenceViewModels = GetUseCaseReferenceViewModels(remainingDragViewModels);
            if (!contextUseCaseReferenceViewModels.Any())
            {
                return false;
            }
            bool hasAllDraggedEntityWriteAccess = contextUseCaseReferenceViewModels.All(vm => vm.HasWriteAccessKind);

            // Each reference is checked against its own stereotype and its own context, not the
            // target's.
            bool hasFunctionalRightToCreateDraggedEntityReferences = contextUseCaseReferenceViewModels.All(vm =>
                DragDropElementExtensions.HasFunctionalScopeRightToCreateInContext(null, vm.EntityId.StereoTypeId, vm.EntityId.ContextId));

            // Requirement creation is checked in the target package's context.
            bool hasFunctionalRightToCreateRequirement = DragDropElementExtensions.HasFunctionalScopeRightToCreateStereoTypeInContext("Requirement", targetViewModel.EntityId.ContextId);
            return hasAllDraggedEntityWriteAccess || hasFunctionalRightToCreateDraggedEntityReferences || hasFunctionalRightToCreateRequirement;
        }

        public override ViewModel CreateDialogForDropOn(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dragDropType, long initialDragViewModelsCount)
        {
            IList<ViewModel> contextUseCaseReferenceViewModels = GetUseCaseReferenceViewModels(remainingDragViewModels);
            bool hasUseCaseReferences = contextUseCaseReferenceViewModels.Any();
            // The hasUseCaseReferences guard matters because All over an empty list returns true.
            bool useCaseReferencesFitModelContext = hasUseCaseReferences
                                                    && contextUseCaseReferenceViewModels.All(vm => vm.HasWriteAccessKind);

            bool useCaseReferencesCreationRightsFitTargetContext = hasUseCaseReferences
                                                                   && contextUseCaseReferenceViewModels.All(vm => DragDropElementExtensions.HasFunctionalScopeRightToCreateInContext(null, vm.EntityId.StereoTypeId, vm.EntityId.ContextId));
            
            bool hasFunctionalRightToCreateRequirement = DragDropElementExtensions.HasFunctionalScopeRightToCreateStereoTypeInContext("Requirement", targetViewModel.EntityId.ContextId);

            bool hasCreateTargetReferenceRight = DragDropElementExtensions.HasFunctionalScopeRightToCreateStereoTypeInContext("UseCaseReference", targetViewModel.EntityId.ContextId);

            // The drop counts as cross-context if the target, or any dragged item with an entity
            // id, lies outside the current session context. Dragged items with a null EntityId are
            // ignored here.
            bool isCrossContextDrop = !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(targetViewModel.EntityId) || 
                                      remainingDragViewModels.Any(dragView => dragView.EntityId != null && !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(dragView.EntityId));

            SelectDropOperationDialogModel dialogForCreateAction = new SelectDropOperationDialogModel();
            dialogForCreateAction.InitNew(null);

            // Move is offered only when every reference is writable and nothing crosses contexts.
            if (useCaseReferencesFitModelContext && !isCrossContextDrop)
            {
                dialogForCreateAction.CreateItemInDropOperations(true).Name = SelectDropOperationDialogMoveOperationName;
            }
            
            // Copy needs the right to create a UseCaseReference in the target's context, and the
            // target must share a context with the references.
            if (hasCreateTargetReferenceRight && targetViewModel.AreInSameContext(contextUseCaseReferenceViewModels))
            {
                dialogForCreateAction.CreateItemInDropOperations(true).Name = SelectDropOperationDialogCopyOperationName;
            }
            // Derive is offered only when initialDragViewModelsCount is exactly 1, so it never
            // appears for multi-item drags.
            if (hasFunctionalRightToCreateRequirement && initialDragViewModelsCount == 1)
            {
                dialogForCreateAction.CreateItemInDropOperations(true).Name = SelectDropOperationDeriveRequirementOperationName;
            }

            return dialogForCreateAction;
        }

        /// <summary>
        /// Only the derive-requirement choice needs a further dialog. Move, copy or no selection
        /// return false.
        /// </summary>
        public override bool HasContextDialogForExecuteDropOn(ViewModel selectActionOrDropOnDialogModel)
        {
            if (!(selectActionOrDropOnDialogModel is SelectDropOperationDialogModel dropOnModel) || dropOnModel.SelectedDropOperation == null)
            {
                return false;
            }
            if (dropOnModel.SelectedDropOperation.Name == SelectDropOperationDeriveRequirementOperationName)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the derive dialog from the first dragged reference only. The surrogate is first
        /// resolved to its associated element. Null is returned whenever a selection, a reference,
        /// an associated element or a matching operation is missing.
        /// </summary>
        public override ViewModel GetContextDialogForExecuteDropOn(ViewModel selectActionOrDropOnDialogModel, ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            if (!(selectActionOrDropOnDialogModel is SelectDropOperationDialogModel dropDialog) || dropDialog.SelectedDropOperation == null)
            {
                return null;
            }

            ViewModel useCaseReference = GetUseCaseReferenceViewModels(remainingDragViewModels).FirstOrDefault();
            if (useCaseReference == null)
            {
                return null;
            }
            ViewModel realUseCaseReference = SurrogateElementDropService.GetAssociatedElementOfSurrogate(useCaseReference);
            if (realUseCaseReference == null)
            {
                return null;
            }

            UseCaseOnPackageDropExtensionHelper.UseCaseOnPackageDropOperation dropOperation;
            if (dropDialog.SelectedDropOperation.Name == SelectDropOperationDeriveRequirementOperationName)
            {
                dropOperation = UseCaseOnPackageDropExtensionHelper.UseCaseOnPackageDropOperation.DropOperationCreateDerivedRequirement;
            }
            else
            {
                return null;
            }
            return UseCaseOnPackageDropExtensionHelper.GetContextDialogForExecuteDropOn(dropOperation, targetViewModel, realUseCaseReference);
        }

        /// <summary>
        /// A wait cursor is forced while the operations run and is reset in finally, so an
        /// exception still restores it. Move and copy test the same name, so at most one of them
        /// runs.
        /// </summary>
        public override void ProcessDialogResultOfDropOn(ViewModel dialogModel, ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (!(dialogModel is SelectDropOperationDialogModel dropDialog) || dropDialog.SelectedDropOperation == null)
            {
                return;
            }

            ViewModelService.CursorService.StronglyOverrideCursor(RiaFramework.RiaViewModel.CursorState.Wait, typeof(UseCaseReferenceOnPackageDropExtension));
            try
            {
                List<ViewModel> useCaseReferences = GetUseCaseReferenceViewModels(remainingDragViewModels).ToList();

                if (dropDialog.SelectedDropOperation.Name == SelectDropOperationDialogMoveOperationName)
                {
                    ViewModelService.ExecuteOperation(ModelServiceId,
                                                      MoveEntityOperationName,
                                                      targetViewModel,
                                                      useCaseReferences, new List<ViewModel> { targetViewModel });
                }
                if (dropDialog.SelectedDropOperation.Name == SelectDropOperationDialogCopyOperationName)
                {
                    ViewModelService.ExecuteOperation(ModelServiceId,
                                                      CopyEntityOperationName,
                                                      targetViewModel,
                                                      useCaseReferences, new List<ViewModel> { targetViewModel });                    
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
            // This runs after the finally block. It is reached for every selected option,
            // including derive, and is skipped only if an operation throws.
            RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
        }

        protected override void RemoveHandledItemsFromRemainingDragViewModels(List<ViewModel> remainingDragViewModels)
        {
            // The filter builds a fresh list, so RemoveAll can test membership without enumerating
            // the list it modifies. Every item whose type id is UseCaseReference is removed.
            remainingDragViewModels.RemoveAll(GetUseCaseReferenceViewModels(remainingDragViewModels).Contains);
        }

        private IList<ViewModel> GetUseCaseReferenceViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            // Matches the exact UseCaseReference type id and excludes null ids. ToList
            // materialises the result, so later removal from the source list is safe.
            return remainingDragViewModels.Where(viewModel => viewModel.EntityId != null 
                                                              && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference").ToList();
        }

        public override void ShowContextDialogForExecuteDropOn(ViewModel contextDialogModel)
        {
            // The context dialog is shown through CreateWithFormService, with null as the second
            // argument.
            CreateWithFormService.ShowDialog(contextDialogModel, null);
        }
    }

}
