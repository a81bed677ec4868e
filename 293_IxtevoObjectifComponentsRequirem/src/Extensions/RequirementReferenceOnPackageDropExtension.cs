/*
 * Handles moving requirement reference items onto a writable package. It offers a list of drop
 * operations in a selection dialog, then either moves or copies the references through the
 * requirement drag-drop service, or builds a follow-up requirement dialog for a derived,
 * contained, dependent or depends-on relation. The operation names written into the dialog in
 * CreateDialogForDropOn are read back by ProcessDialogResultOfDropOn,
 * HasContextDialogForExecuteDropOn and GetContextDialogForExecuteDropOn. These later methods use
 * the names to choose between executing a move or copy and returning a relation dialog, so the
 * name constants tie all these steps together.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    public class RequirementReferenceOnPackageDropExtension : ViewModelDropWithDialogExtension<ViewModel>
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService";
        private const string DialogServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";
        private const string MoveEntityOperationName = "MoveRequirementReferences";
        private const string CopyEntityOperationName = "CopyRequirementReferences";

        private const string PackageEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
        private const string RequirementReferenceEntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference";

        private const string SelectDropOperationDialogMoveOperationName = "SelectDropOperation_Move";
        private const string SelectDropOperationDialogCopyOperationName = "SelectDropOperation_Copy";
        
        private const string SelectDropOperationDeriveOperationName = "SelectDropOperation_RequirementOnPackage_CreateDerivedRequirement";
        private const string SelectDropOperationContainOperationName = "SelectDropOperation_RequirementOnPackage_CreateContainedRequirement";
        private const string SelectDropOperationDependencyOperationName = "SelectDropOperation_RequirementOnPackage_CreateDependentRequirement";
        private const string SelectDropOperationDependOnOperationName = "SelectDropOperation_RequirementOnPackage_CreateDependsOnRequirement";
        
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Checked first, so drops before or after an item are rejected without touching the
            // target's entity id.
            if (dragDropPosition != DragDropLocation.On)
                return false;

            // The target must be a package entity with write access; a read-only package never
            // accepts the drop.
            bool isPackageVm = targetViewModel.EntityId != null &&
                      targetViewModel.EntityId.EntityTypeId == PackageEntityTypeId &&
                      targetViewModel.HasWriteAccessKind;
            bool hasReqRefVms = GetRequirementReferenceViewModels(remainingDragViewModels).Any();

            // Only moves are accepted, and at least one dragged item must be a requirement
            // reference; other dragged items do not block the drop.
            return dropType == DragDropType.Move && isPackageVm && hasReqRefVms;
        }

        private IList<ViewModel> GetRequirementReferenceViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            // Materialized with ToList so callers can take Count and iterate more than once
            // without filtering again.
            return remainingDragViewModels.Where(viewModel =>
                viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == RequirementReferenceEntityTypeId)
                .ToList();
        }

        public override ViewModel CreateDialogForDropOn(ViewModel targetViewModel,
            List<ViewModel> remainingDragViewModels, DragDropType dragDropType, long initialDragViewModelsCount)
        {
            var selectDropOperationDialog = new SelectDropOperationDialogModel();
            selectDropOperationDialog.InitNew();

            // The context counts as mixed when the target, or any dragged item that has an entity
            // id, lies outside the current session context; dragged items without an entity id are
            // ignored here.
            var isMixedSessionContext = !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(targetViewModel.EntityId) || remainingDragViewModels.Any(dragView =>
                dragView.EntityId != null && !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(dragView.EntityId));

            CreateMultiDropCommands(selectDropOperationDialog, remainingDragViewModels, targetViewModel,
                isMixedSessionContext);

            // nothing more to do for multi drop
            if (initialDragViewModelsCount != 1)
                return selectDropOperationDialog;

            // Relation operations are added only when exactly one item was dragged at the start.
            // For example, dragging three references offers at most Move and Copy, while dragging
            // one can also offer Derive, Contain, Dependency and DependOn.
            CreateSingleDropCommands(selectDropOperationDialog, remainingDragViewModels, targetViewModel,
                isMixedSessionContext);

            return selectDropOperationDialog;
        }

        private void CreateMultiDropCommands(SelectDropOperationDialogModel selectDropOperationDialog, IList<ViewModel> remainingDragViewModels, ViewModel targetViewModel, bool isMixedSessionContext)
        {
            var reqRefVms = GetRequirementReferenceViewModels(remainingDragViewModels);
            var requirementReferenceViewModelsCount = reqRefVms.Count;

            // Move needs a non-mixed context and write access on every dragged requirement
            // reference; the count check keeps All from returning true for an empty set.
            if (!isMixedSessionContext)
            {
                var hasWriteRights = requirementReferenceViewModelsCount > 0 && reqRefVms.All(rr => rr.HasWriteAccessKind);
                if (hasWriteRights)
                {
                    selectDropOperationDialog.CreateItemInDropOperations(true).Name = SelectDropOperationDialogMoveOperationName;
                }
            }

            // Copy is offered whenever the target and the references share a context, even when
            // the session context is mixed and Move was withheld.
            var sameContext = targetViewModel.AreInSameContext(reqRefVms);
            if(!sameContext)
                return;

            selectDropOperationDialog.CreateItemInDropOperations(true).Name = SelectDropOperationDialogCopyOperationName;
        }

        private void CreateSingleDropCommands(SelectDropOperationDialogModel selectDropOperationDialog, IList<ViewModel> remainingDragViewModels, ViewModel targetViewModel, bool isMixedSessionContext)
        {
            // Derive is added before the mixed-context check, so it is the only relation operation
            // offered across session contexts.
            var derive = selectDropOperationDialog.CreateItemInDropOperations(true);
            derive.Name = SelectDropOperationDeriveOperationName;

            if (isMixedSessionContext)
                return;

            // Only the first remaining drag item is inspected, which fits the single-item case
            // this method is called for.
            var dragVm = remainingDragViewModels.FirstOrDefault();

            var containsVm = CanCreateContainRelation(dragVm);
            if (containsVm)
            {
                var contain = selectDropOperationDialog.CreateItemInDropOperations(true);
                contain.Name = SelectDropOperationContainOperationName;
            }

            // Dependency is always added in a non-mixed context, unlike Contain and DependOn,
            // which depend on the write check.
            var dependency = selectDropOperationDialog.CreateItemInDropOperations(true);
            dependency.Name = SelectDropOperationDependencyOperationName;

            var dependOnVm = CanCreateDependOnRelation(dragVm);
            if (dependOnVm)
            {
                var dependOn = selectDropOperationDialog.CreateItemInDropOperations(true);
                dependOn.Name = SelectDropOperationDependOnOperationName;
            }
        }
        
        private bool CanCreateContainRelation(ViewModel viewModel)
        {
            // For both requirement reference kinds, the result is whether the referenced
            // requirement has write access; any other non-null item is allowed, and a null item is
            // not.
            if (viewModel is RequirementReferenceViewModel rrvm)
            {
                return rrvm.RequirementId.HasWriteAccessKind();
            }
            if (viewModel is RequirementsBacklogRequirementReferenceViewModel rrbvm)
            {
                return rrbvm.RequirementId.HasWriteAccessKind();
            }

            return viewModel != null;
        }

        private bool CanCreateDependOnRelation(ViewModel viewModel)
        {
            // Applies the same rule as CanCreateContainRelation.
            if (viewModel is RequirementReferenceViewModel rrvm)
            {
                return rrvm.RequirementId.HasWriteAccessKind();
            }
            if (viewModel is RequirementsBacklogRequirementReferenceViewModel rrbvm)
            {
                return rrbvm.RequirementId.HasWriteAccessKind();
            }

            return viewModel != null;
        }

        public override void ProcessDialogResultOfDropOn(ViewModel dialogModel, ViewModel targetViewModel,
            ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var selectDropOperationDialogModel = dialogModel as SelectDropOperationDialogModel;
            // With no dialog of the expected type or no selected operation, nothing runs and the
            // drag items are not removed from the remaining list.
            if (selectDropOperationDialogModel?.SelectedDropOperation == null)
                return;

            var dropOperationName = selectDropOperationDialogModel.SelectedDropOperation.Name;

            // The wait cursor is overridden for the service call and reset in finally, so an
            // exception does not leave it in the wait state.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RequirementReferenceOnPackageDropExtension));
            try
            {
                var reqRefVms = GetRequirementReferenceViewModels(remainingDragViewModels).ToList();

                // Only Move and Copy are executed here; the four relation operations fall through
                // and are picked up by HasContextDialogForExecuteDropOn instead.
                if (dropOperationName == SelectDropOperationDialogMoveOperationName)
                {
                    // The service receives the target as context, the filtered requirement
                    // references as the items, and the target again in a one-element list.
                    ViewModelService.ExecuteOperation(ModelServiceId, MoveEntityOperationName, targetViewModel, reqRefVms,
                        new List<ViewModel>{targetViewModel});
                }
                else if (dropOperationName == SelectDropOperationDialogCopyOperationName)
                {
                    ViewModelService.ExecuteOperation(ModelServiceId, CopyEntityOperationName, targetViewModel, reqRefVms,
                        new List<ViewModel>{targetViewModel});
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            // Runs for every selected operation, including the relation ones, but is skipped if
            // the service call throws.
            RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
        }

        /// <summary>
        /// The filter result is built once before RemoveAll starts, so its Contains checks against
        /// a fixed snapshot while the list is modified; only requirement references are removed,
        /// and other items stay.
        /// </summary>
        protected override void RemoveHandledItemsFromRemainingDragViewModels(List<ViewModel> remainingDragViewModels) 
        {
            // remove dangling vms to omit further processing by other extensions
            remainingDragViewModels.RemoveAll(GetRequirementReferenceViewModels(remainingDragViewModels).Contains);
        }

        public override bool HasContextDialogForExecuteDropOn(ViewModel selectActionOrDropOnDialogModel)
        {
            var selectDropOperationDialogModel = selectActionOrDropOnDialogModel as SelectDropOperationDialogModel;
            if (selectDropOperationDialogModel?.SelectedDropOperation == null)
                return false;

            var operationName = selectDropOperationDialogModel.SelectedDropOperation.Name;

            // Move and Copy return false because ProcessDialogResultOfDropOn already executes
            // them; only the four relation operations need a further dialog.
            switch (operationName)
            {
                case SelectDropOperationDeriveOperationName:
                case SelectDropOperationContainOperationName:
                case SelectDropOperationDependencyOperationName:
                case SelectDropOperationDependOnOperationName:
                    return true;
            }

            return false;
        }

        public override ViewModel GetContextDialogForExecuteDropOn(ViewModel selectActionOrDropOnDialogModel,
            ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
        {
            //Guard always should be executed
            var selectDropOperationDialog = selectActionOrDropOnDialogModel as SelectDropOperationDialogModel;
            if (selectDropOperationDialog?.SelectedDropOperation == null)
                return null;

            var dragReqRefVm = remainingDragViewModels.FirstOrDefault();
            // The relation dialogs are built for exactly one dragged item; with none or several,
            // no dialog is created.
            if (remainingDragViewModels.Count != 1 || dragReqRefVm == null)
            {
                return null;
            }

            var operationName = selectDropOperationDialog.SelectedDropOperation.Name;

            string createDialogOperationName = null;
            bool isContainDialog = false;
            bool isDeriveDialog = false;
            bool isDependentRequirementDialog = false;
            bool isDependsOnRequirementDialog = false;

            // Each relation operation maps to one dialog query operation and sets exactly one of
            // the four flags; an unknown name leaves the query name null and no dialog is
            // returned.
            switch (operationName)
            {
                case SelectDropOperationDeriveOperationName:
                    createDialogOperationName = "QueryCreateDerivedRequirementDialogDataForRequirementReference";
                    isDeriveDialog = true;
                    break;
                case SelectDropOperationContainOperationName:
                    createDialogOperationName = "QueryCreateContainedRequirementDialogDataForRequirementReference";
                    isContainDialog = true;
                    break;
                case SelectDropOperationDependencyOperationName:
                    createDialogOperationName = "QueryCreateDependentRequirementDialogDataForRequirementReference";
                    isDependentRequirementDialog = true;
                    break;
                case SelectDropOperationDependOnOperationName:
                    createDialogOperationName = "QueryCreateDependOnRequirementDialogDataForRequirementReference";
                    isDependsOnRequirementDialog = true;
                    break;
            }
            
            if (createDialogOperationName == null)
                return null;

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // The settings element carries the package's entity id as the target for the
                // dialog query.
                var selectTargetDialogSettingElementViewModel = new SelectTargetDialogSettingElementViewModel();
                selectTargetDialogSettingElementViewModel.InitNew();
                selectTargetDialogSettingElementViewModel.TargetId = targetViewModel.EntityId;

                // The dragged reference is passed both as the context view model and by its entity
                // id, with an empty list as the last argument.
                var createdDialog = 
                ViewModelService.ExecuteOperation(
                    DialogServiceId,
                    createDialogOperationName,
                    dragReqRefVm,
                    dragReqRefVm.EntityId,
                    selectTargetDialogSettingElementViewModel,
                    new List<ViewModel>()) as RequirementDialogModel;

                // Exactly one of these flags is true, matching the chosen operation, and the
                // dialog is set to editable.
                createdDialog.IsCreateContainedRequirementDialog = isContainDialog;
                createdDialog.IsCreateDerivedRequirementDialog = isDeriveDialog;
                createdDialog.IsCreateDependentRequirementDialog = isDependentRequirementDialog;
                createdDialog.IsCreateDependOnRequirementDialog = isDependsOnRequirementDialog;
                createdDialog.IsReadOnly = false;

                return createdDialog;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void ShowContextDialogForExecuteDropOn(ViewModel contextDialogModel)
        {
            // Shows the relation dialog by opening it as a floating pane.
            WpfViewService.PaneService.OpenFloatingPane(contextDialogModel);
        }
    }
}
