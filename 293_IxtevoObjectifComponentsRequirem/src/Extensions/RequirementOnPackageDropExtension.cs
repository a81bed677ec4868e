/*
 * Offers and carries out the operations available when requirements are dragged onto a writable
 * package with a move drop. CreateDialogForDropOn fills a selection dialog with operation names.
 * It picks single- or multi-drop entries and leaves some out when the target or a dragged entity
 * lies outside the current session context. ProcessDialogResultOfDropOn runs the move, reference
 * and variant operations directly on the requirement drag-drop service. The derive, contain and
 * dependency entries go through GetContextDialogForExecuteDropOn, which builds a
 * select-target-and-stereotype dialog and then either returns a creation dialog or executes the
 * operation at once. The reference entry name is kept in an instance field, so this same instance
 * must build the dialog before it processes the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    /// <summary>
    /// Drop extension for requirements dropped on a package. The CanHandle overrides decide whether
    /// it applies, the dialog methods build and evaluate the operation choice, and the
    /// context-dialog methods collect target and stereotype before anything is created.
    /// </summary>
    public class RequirementOnPackageDropExtension : RequirementDropWithDialogExtension
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService";

        /// <summary>
        /// Service that receives the reference, move and variant drops in
        /// ProcessDialogResultOfDropOn and the derive call in ExecuteDeriveMultipleRequirements.
        /// </summary>
        private const string RequirementModelServiceId =
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService";

        /// <summary>
        /// Operation name on the requirement drag-drop service that creates references in the
        /// target package for the dropped requirements.
        /// </summary>
        private const string DropRequirementsOnPackageCreateReferenceOperationName =
            "DropRequirementsOnPackageCreateReference";

        private const string DropRequirementsOnPackageCreateVariantOperationName =
            "DropRequirementsOnPackageCreateVariant";

        /// <summary>
        /// Operation name on the requirement drag-drop service used for the move entry. The target
        /// package is passed both as the operation target and as the only context view model.
        /// </summary>
        private const string MoveRequirementsOperationName = "MoveRequirements";

        /// <summary>
        /// Dialog entry names below are compared by string equality in ProcessDialogResultOfDropOn,
        /// HasContextDialogForExecuteDropOn and GetContextDialogForExecuteDropOn. Renaming one here
        /// changes which branch a stored selection reaches.
        /// </summary>
        private const string SelectDropOperationDialogMoveOperationName = "SelectDropOperation_Move";

        // _selectDropOperationDialogCreateReferenceOperationName is initialized with "SelectDropOperation_CreateReferences"
        // or "SelectDropOperation_CreateReference" depending on the number of Drag View Models that are dropped.
        private string _selectDropOperationDialogCreateReferenceOperationName;

        private const string SelectDropOperationDialogCreateVariantOperationName = "SelectDropOperation_CreateVariant";
        
        /// <summary>
        /// The dialog entry of the derive operation; the context-dialog path runs the requirement
        /// drag-drop service's CreateMultipleDerivedRequirements for it with the select-target dialog.
        /// </summary>
        private const string SelectDropOperationDeriveOperationName =
            "SelectDropOperation_RequirementOnPackage_CreateDerivedRequirement";

        private const string SelectDropOperationContainOperationName =
            "SelectDropOperation_RequirementOnPackage_CreateContainedRequirement";

        private const string SelectDropOperationDependencyOperationName =
            "SelectDropOperation_RequirementOnPackage_CreateDependentRequirement";

        private const string SelectDropOperationDependentOnOperationName =
            "SelectDropOperation_RequirementOnPackage_CreateDependsOnRequirement";

        /// <summary>
        /// Single-drop entry for deriving one test case. Its plural sibling below is offered only
        /// for multi drops, and the two lead to different services.
        /// </summary>
        private const string SelectDropOperationDeriveTestCaseOperationName =
            "SelectDropOperation_RequirementOnPackage_CreateDerivedTestCase";

        private const string SelectDropOperationDeriveTestCasesOperationName =
            "SelectDropOperation_RequirementOnPackage_CreateDerivedTestCases";

        public object RequirementDragDropService { get; private set; }

        /// <summary>
        /// Accepts only move drops. Copy or other drop types are rejected before the base checks on
        /// target and dragged items run.
        /// </summary>
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return dropType == DragDropType.Move &&
                   base.CanHandleDrop(targetViewModel, remainingDragViewModels, dragDropPosition, dropType);
        }

        /// <summary>
        /// Requires at least one dragged item that has an entity id and is not a requirement
        /// reference, on top of the base class check. A drop made only of requirement references is
        /// not handled here.
        /// </summary>
        protected override bool CanHandleDragViewModels(List<ViewModel> remainingDragViewModels)
        {
            // ReSharper disable once ConvertPredicateToAnyCall (for better readablity)
            return remainingDragViewModels.Any(vm =>
                       vm.EntityId != null &&
                       vm.EntityId.EntityTypeId !=
                       "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference")
                   && base.CanHandleDragViewModels(remainingDragViewModels);
        }

        /// <summary>
        /// A context dialog is possible whenever at least one dragged item remains. For an empty
        /// list the method returns false.
        /// </summary>
        public override bool CanExecuteWithContextDialog(List<ViewModel> remainingDragViewModels)
        {
            return remainingDragViewModels.Count >= 1;
        }

        /// <summary>
        /// The target must be a package entity with write access. An item without an entity id is
        /// rejected before the type is compared.
        /// </summary>
        protected override bool CanHandleTargetViewModel(ViewModel targetViewModel)
        {
            if (targetViewModel.EntityId == null ||
                targetViewModel.EntityId.EntityTypeId !=
                "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
            {
                return false;
            }

            return targetViewModel.EntityId.HasWriteAccessKind();
        }

        /// <summary>
        /// Builds the operation-choice dialog. Its entries depend on the drop count, the session
        /// context and write access.
        /// </summary>
        public override ViewModel CreateDialogForDropOn(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropType dragDropType, long initialDragViewModelsCount)
        {
            // Uses the count of items still remaining, not the initial count, so the plural form
            // appears only when more than one item is left at this point.
            _selectDropOperationDialogCreateReferenceOperationName = remainingDragViewModels.Count > 1
                    ? "SelectDropOperation_CreateReferences"
                    : "SelectDropOperation_CreateReference";

            var selectDropOperationDialog = new SelectDropOperationDialogModel();
            selectDropOperationDialog.InitNew();

            // True when the target or any dragged item with an entity id is outside the current
            // session context. In that case the move, variant, contain, dependency and test-case
            // entries are withheld and only reference and derive stay available.
            var isMixedSessionContext = !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(targetViewModel.EntityId) ||
                                        remainingDragViewModels.Any(dragView =>
                                            dragView.EntityId != null &&
                                            !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(dragView.EntityId));

            // The branch is chosen by how many items were dragged at first, not by how many
            // remain. A drop that started with three items uses the multi-drop entries even if
            // only one is left.
            if (initialDragViewModelsCount > 1)
            {
                CreateMultiDropCommands(selectDropOperationDialog, remainingDragViewModels, targetViewModel, isMixedSessionContext);
                return selectDropOperationDialog;
            }

            CreateSingleDropCommands(selectDropOperationDialog, remainingDragViewModels,
                targetViewModel, isMixedSessionContext);
            return selectDropOperationDialog;
        }

        /// <summary>
        /// Adds multi-drop entries only when the dragged items, after relationship replacement,
        /// contain more than one requirement. With zero or one requirement the dialog is returned
        /// without entries.
        /// </summary>
        private void CreateMultiDropCommands(SelectDropOperationDialogModel selectDropOperationDialog, List<ViewModel> remainingDragViewModels, ViewModel targetViewModel, bool isMixedSessionContext)
        {
            // Works on a copy so the caller's remaining list is not altered while the entries are
            // computed.
            var modRemDragViewModels = remainingDragViewModels.ToList();
            // Replaces dragged requirement relationships with their associated requirements, so a
            // relationship counts as its requirement in the count and the access check below.
            ReplaceReqRshipsWithAssociatedRequirements(modRemDragViewModels);
            var reqViewModels = GetRequirementViewModels(modRemDragViewModels).ToList();

            // Move is offered only if every requirement is writable. An empty list counts as not
            // writable rather than as vacuously writable.
            var hasWriteAccessKind = reqViewModels.Count > 0 && reqViewModels.All(r => r.HasWriteAccessKind);

            if (reqViewModels.Count > 1)
            {
                if (!isMixedSessionContext)
                {
                    if (hasWriteAccessKind)
                    {
                        selectDropOperationDialog.CreateItemInDropOperations().Name = SelectDropOperationDialogMoveOperationName;
                    }
                }

                // The reference entry is always added for more than one requirement, even in a
                // mixed session context.
                selectDropOperationDialog.CreateItemInDropOperations().Name = _selectDropOperationDialogCreateReferenceOperationName;

                if (!isMixedSessionContext)
                {
                    selectDropOperationDialog.CreateItemInDropOperations().Name = SelectDropOperationDialogCreateVariantOperationName;
                }

                // Derive is also kept in a mixed session context. For a multi drop it leads to the
                // multiple-derive path with project selection.
                selectDropOperationDialog.CreateItemInDropOperations().Name =
                    SelectDropOperationDeriveOperationName;

                if (!isMixedSessionContext)
                {
                    selectDropOperationDialog.CreateItemInDropOperations().Name =
                        SelectDropOperationDeriveTestCasesOperationName;
                }
            }
        }

        /// <summary>
        /// Builds the single-drop entries in display order. Example: in one session with a writable
        /// item the order is Move, reference, variant, derive, contain, dependency, depends-on and
        /// derive test case, eight entries. A read-only item loses Move, contain and depends-on and
        /// leaves five. A mixed context leaves only reference and derive.
        /// </summary>
        private void CreateSingleDropCommands(SelectDropOperationDialogModel selectDropOperationDialog, List<ViewModel> remainingDragViewModels, ViewModel targetViewModel, bool isMixedSessionContext)
        {
            var dropReqViewModel = remainingDragViewModels.FirstOrDefault();
            // Write access is read from the first remaining item's entity id. A list with no items
            // gives false, so only entries that need no write access are added.
            var hasWriteAccessKind = dropReqViewModel != null && dropReqViewModel.EntityId.HasWriteAccessKind();
            if (!isMixedSessionContext)
            {
                if (hasWriteAccessKind)
                {
                    selectDropOperationDialog.CreateItemInDropOperations().Name = SelectDropOperationDialogMoveOperationName;
                }
            }
            selectDropOperationDialog.CreateItemInDropOperations().Name = _selectDropOperationDialogCreateReferenceOperationName;
            if (!isMixedSessionContext)
            {
                selectDropOperationDialog.CreateItemInDropOperations().Name = SelectDropOperationDialogCreateVariantOperationName;
            }

            selectDropOperationDialog.CreateItemInDropOperations().Name =
                SelectDropOperationDeriveOperationName;

            if (!isMixedSessionContext)
            {
                // Contain and depends-on both require write access on the dragged item, while the
                // plain dependency entry below does not.
                if (hasWriteAccessKind)
                {
                    selectDropOperationDialog.CreateItemInDropOperations().Name =
                        SelectDropOperationContainOperationName;
                }

                selectDropOperationDialog.CreateItemInDropOperations().Name =
                    SelectDropOperationDependencyOperationName;

                if (hasWriteAccessKind)
                {
                    selectDropOperationDialog.CreateItemInDropOperations().Name =
                        SelectDropOperationDependentOnOperationName;
                }
            }

            if (!isMixedSessionContext)
            {
                selectDropOperationDialog.CreateItemInDropOperations().Name =
                    SelectDropOperationDeriveTestCaseOperationName;
            }
        }

        /// <summary>
        /// Runs the operations that need no further dialog. A dialog that is not a selection
        /// dialog, or has nothing selected, leaves the remaining list untouched.
        /// </summary>
        public override void ProcessDialogResultOfDropOn(ViewModel dialogModel, ViewModel targetViewModel,
            ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var selectOp = dialogModel as SelectDropOperationDialogModel;
            if (selectOp?.SelectedDropOperation == null)
            {
                return;
            }

            // Relationships are turned into their requirements before the requirement view models
            // are collected, so all operations below act on requirements.
            ReplaceReqRshipsWithAssociatedRequirements(remainingDragViewModels);
            var reqViewModels = GetRequirementViewModels(remainingDragViewModels).ToList();
            // Compares against the name stored by CreateDialogForDropOn. If that method did not
            // run on this instance, the field is null and this branch is never taken.
            if (selectOp.SelectedDropOperation.Name == _selectDropOperationDialogCreateReferenceOperationName)
            {
                ViewModelService.ExecuteOperation(RequirementModelServiceId,
                    DropRequirementsOnPackageCreateReferenceOperationName,
                    targetViewModel, reqViewModels, new List<ViewModel> {targetViewModel});
            }
            else if (selectOp.SelectedDropOperation.Name == SelectDropOperationDeriveOperationName)
            {
                // The derive operation wants the select-target dialog's data before the requirements,
                // which the context-dialog path asks for and sends.
                ProcessDialogResultOfDropOnWithContextDialog(dialogModel, targetViewModel, ref remainingDragViewModels, dropType);
            }
            else if (selectOp.SelectedDropOperation.Name == SelectDropOperationDialogMoveOperationName)
            {
                // The same requirement list and the target-only context list are used as in the
                // reference branch. Only the operation name differs.
                ViewModelService.ExecuteOperation(RequirementModelServiceId, MoveRequirementsOperationName,
                    targetViewModel,  
                    reqViewModels, new List<ViewModel> {targetViewModel});
            } else if (selectOp.SelectedDropOperation.Name == SelectDropOperationDialogCreateVariantOperationName)
            {
                // Wraps every remaining item's entity id, not just the requirement subset, in a
                // fresh entity context view model. The selection is lazy, so the wrappers are
                // created only when the operation enumerates them.
                var entityContextViewModels =
                    remainingDragViewModels.Select(vm =>
                    {
                        var vmNew = new EntityContextViewModel();
                        vmNew.Init(vm.EntityId);
                        return vmNew;
                    });
                ViewModelService.ExecuteOperation(RequirementModelServiceId,
                    DropRequirementsOnPackageCreateVariantOperationName,
                    targetViewModel, entityContextViewModels, Enumerable.Empty<ViewModel>());
            }

            // Runs for every selection that reached this point, including ones that matched none
            // of the branches above. Dropped requirements are therefore removed from the remaining
            // list after any selected entry.
            RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
        }

        /// <summary>
        /// Removes the requirement view models from the remaining list, leaving any other dragged
        /// items for other extensions. Relationships are first replaced by their requirements so
        /// that those are removed as well.
        /// </summary>
        protected override void RemoveHandledItemsFromRemainingDragViewModels(List<ViewModel> remainingDragViewModels)
        {
            ReplaceReqRshipsWithAssociatedRequirements(remainingDragViewModels);
            var reqViewModels = GetRequirementViewModels(remainingDragViewModels).ToList();
            // Removal matches items by the list's equality test against the collected requirement
            // view models.
            remainingDragViewModels.RemoveAll(reqViewModels.Contains);
        }

        /// <summary>
        /// Returns true only for the six entries that need a target and stereotype choice: derive,
        /// contain, dependency, depends-on and the two test-case derives. Move, reference and
        /// variant return false.
        /// </summary>
        public override bool HasContextDialogForExecuteDropOn(ViewModel selectActionOrDropOnDialogModel)
        {
            if (!(selectActionOrDropOnDialogModel is SelectDropOperationDialogModel selectOp) ||
                selectOp.SelectedDropOperation == null)
            {
                return false;
            }

            var selectedOperation = selectOp.SelectedDropOperation.Name;
            if (selectedOperation == SelectDropOperationDeriveOperationName ||
                selectedOperation == SelectDropOperationContainOperationName ||
                selectedOperation == SelectDropOperationDependencyOperationName ||
                selectedOperation == SelectDropOperationDependentOnOperationName ||
                selectedOperation == SelectDropOperationDeriveTestCaseOperationName ||
                selectedOperation == SelectDropOperationDeriveTestCasesOperationName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Collects the service, operation and localization keys for the selected entry, shows or
        /// returns a select-target dialog, and then returns a creation dialog or executes directly.
        /// A null result means nothing more has to be shown by the caller.
        /// </summary>
        public override ViewModel GetContextDialogForExecuteDropOn(ViewModel selectActionOrDropOnDialogModel, ViewModel targetViewModel,
            ref List<ViewModel> remainingDragViewModels)
        {
            if (!(selectActionOrDropOnDialogModel is SelectDropOperationDialogModel selectOp) ||
                selectOp.SelectedDropOperation == null)
            {
                return null;
            }

            // Relationships are replaced in the caller's list itself, since it is passed by
            // reference. The first remaining item afterwards is the requirement that serves as
            // context.
            ReplaceReqRshipsWithAssociatedRequirements(remainingDragViewModels);
            var dragRequirementViewModel = remainingDragViewModels.FirstOrDefault();
            if (dragRequirementViewModel == null)
            {
                return null;
            }

            // Defaults for the requirement operations. The test-case cases overwrite the dialog
            // service and, for a single test case, the execute service as well.
            var modelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";
            string dialogOperationId = null;
            var executeOperationModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
            string executeOperationId = null;
            string targetQueryCommandsLocalizationKey = null;
            string localizationKeyCreateCommand = null;

            var requiresSelectProject = false;
            var requiresResetReq = false;

            switch (selectOp.SelectedDropOperation.Name)
            {
                // With one remaining item, derive uses the single-requirement dialog data and
                // execute operation. With more, the multiple-derive operation is used directly and
                // project selection is required, so no execute operation id is set.
                case SelectDropOperationDeriveOperationName:
                    if (remainingDragViewModels.Count == 1)
                    {
                        dialogOperationId = "QueryCreateDerivedRequirementDialogData";
                        executeOperationId = "CreateMultipleDerivedRequirements";
                        localizationKeyCreateCommand = "CreateDerivedRequirementCreateDialog";
                        targetQueryCommandsLocalizationKey = "CreateDerivedReq";
                    }
                    else
                    {
                        dialogOperationId = "CreateMultipleDerivedRequirements";
                        localizationKeyCreateCommand = "CreateMultipleDerivedRequirements";
                        requiresSelectProject = true;
                    }
                    break;

                case SelectDropOperationDeriveTestCaseOperationName:
                    modelServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDialogService";
                    dialogOperationId = "QueryCreateRequirementDerivedTestCaseDialogData";
                    executeOperationModelServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDeriveService";
                    executeOperationId = "CreateRequirementVerifyTestCase";
                    localizationKeyCreateCommand = "CreateDerivedTestCaseCreateDialog";
                    targetQueryCommandsLocalizationKey = "DeriveTestCaseFromReq";
                    requiresResetReq = true;
                    break;

                // Multi-drop test-case derive always runs through the test-case drag-drop service
                // with project selection. requiresResetReq makes the stereotype fallback
                // "TestCase".
                case SelectDropOperationDeriveTestCasesOperationName:
                    modelServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDragDropService";
                    dialogOperationId = "CreateMultipleDerivedTestCases";
                    localizationKeyCreateCommand = "CreateMultipleDerivedTestCases";
                    requiresSelectProject = true;
                    requiresResetReq = true;
                    break;

                case SelectDropOperationContainOperationName:
                    dialogOperationId = "QueryCreateContainedRequirementDialogData";
                    executeOperationId = "CreateContainedRequirement";
                    localizationKeyCreateCommand = "CreateContainedRequirementCreateDialog";
                    targetQueryCommandsLocalizationKey = "CreateContainedReq";
                    break;

                case SelectDropOperationDependencyOperationName:
                    dialogOperationId = "QueryCreateDependentRequirementDialogData";
                    executeOperationId = "CreateDependentRequirement";
                    localizationKeyCreateCommand = "CreateDependentRequirementCreateDialog";
                    targetQueryCommandsLocalizationKey = "CreateDependentReq";
                    break;

                case SelectDropOperationDependentOnOperationName:
                    dialogOperationId = "QueryCreateDependOnRequirementDialogData";
                    executeOperationId = "CreateDependOnRequirement";
                    localizationKeyCreateCommand = "CreateDependOnRequirementCreateDialog";
                    targetQueryCommandsLocalizationKey = "CreateDependOnReq";
                    break;

                default:
                    return null;
            }

            if (dialogOperationId == null)
            {
                return null;
            }

            // Session info must be of the Objectif kind. Otherwise nothing is shown or executed.
            var objectifSessionInfo = ViewModelService.SessionInfo as ObjectifSessionInfo;

            // The create-command localization key becomes the dialog's callback action.
            // requiresSelectProject switches the dialog to multi-derive mode.
            var selectDialog = InitSelectTarget(dragRequirementViewModel, targetViewModel, selectOp, localizationKeyCreateCommand, requiresSelectProject);
            if (requiresSelectProject)
            {
                // In multi mode the dialog carries the dragged items and the target itself, so the
                // caller of a returned dialog can complete the operation without this method.
                selectDialog.dragViewModels = remainingDragViewModels;
                selectDialog.targetViewModel = targetViewModel;
            }
            if (objectifSessionInfo == null || !selectDialog.IsStereoTypeSelectable)
            {
                return null;
            }

            // Clients other than ClientKind.Client get the unfilled select dialog back and perform
            // the remaining steps on their side. Only ClientKind.Client shows it modally here.
            if (objectifSessionInfo.ClientKind != ClientKind.Client)
            {
                return selectDialog;
            }

            // A cancelled dialog, or one closed without a stereotype, ends the drop with nothing
            // created.
            if (!ViewModelService.ViewService.ShowDialog(selectDialog) || selectDialog.SelectedStereoTypeId == null)
            {
                return null;
            }

            // A reference target is used only when the user chose to create a reference. Otherwise
            // the form service gets a null parent package.
            var targetPackageId = selectDialog.IsSelectReferenceTarget ? selectDialog.SelectedReferenceTargetId : null;
            var stereoTypeName = SetStereotypeName(selectDialog, dragRequirementViewModel, requiresResetReq);
            if (requiresSelectProject)
            {
                // Multi-drop path: test-case derives go to the selected dialog service,
                // requirement derives to the requirement drag-drop service. Both run at once and
                // return null.
                if (SelectDropOperationDeriveTestCaseOperationName == selectOp.SelectedDropOperation.Name
                    || SelectDropOperationDeriveTestCasesOperationName == selectOp.SelectedDropOperation.Name)
                {
                    ExecuteDeriveMultipleTestCases(selectDialog, targetViewModel, ref remainingDragViewModels, modelServiceId, dialogOperationId);
                }
                else
                {
                    ExecuteDeriveMultipleRequirements(selectDialog, targetViewModel, ref remainingDragViewModels, dialogOperationId);
                }

                return null;
            }

            if (SelectDropOperationDeriveTestCaseOperationName == selectOp.SelectedDropOperation.Name
                || SelectDropOperationDeriveTestCasesOperationName == selectOp.SelectedDropOperation.Name)
            {
                // If the user may not choose, or did choose to open a dialog, a form dialog is
                // tried first. When the form service returns null, the test-case dialog from the
                // dialog service is used instead.
                if (!selectDialog.IsOpenDialogSelectable || selectDialog.IsOpenDialog)
                {
                    return CreateWithFormService.InitFormDialog(dragRequirementViewModel, stereoTypeName, targetQueryCommandsLocalizationKey,
                               targetViewModel.EntityId, null, targetPackageId)
                           ?? InitTestCaseDialog(dragRequirementViewModel, selectDialog, targetViewModel, modelServiceId,
                               dialogOperationId);
                }

                // Without a dialog, the test case is created directly through the test-case derive
                // service, with the dragged requirement's entity id as context.
                RequirementDropHelper.CreateWithoutDialog(dragRequirementViewModel, selectDialog,
                    executeOperationModelServiceId, executeOperationId, dragRequirementViewModel.EntityId);
                return null;
            }

            if (!selectDialog.IsOpenDialogSelectable || selectDialog.IsOpenDialog)
            {
                // The localization key is the query key joined to the stereotype name. Example:
                // contain with stereotype "Requirement" gives "CreateContainedReq|Requirement",
                // whereas the test-case branch passes the key without a suffix.
                return CreateWithFormService.InitFormDialog(dragRequirementViewModel, stereoTypeName,
                           $"{targetQueryCommandsLocalizationKey}|{stereoTypeName}",
                           targetViewModel.EntityId, null, targetPackageId)
                       ?? InitRequirementDialog(dragRequirementViewModel, selectDialog, targetViewModel, modelServiceId,
                           dialogOperationId);
            }

            // Single-requirement derive without a dialog still goes through the multiple-derive
            // execution, using "CreateMultipleDerivedRequirements" as its operation id.
            if (SelectDropOperationDeriveOperationName == selectOp.SelectedDropOperation.Name)
            {
                ExecuteDeriveMultipleRequirements(selectDialog, targetViewModel, ref remainingDragViewModels, executeOperationId);
            }
            else
            {
                RequirementDropHelper.CreateWithoutDialog(dragRequirementViewModel, selectDialog,
                    executeOperationModelServiceId, executeOperationId, dragRequirementViewModel.EntityId);
            }

            return null;
        }

        /// <summary>
        /// Runs a derive on the requirement drag-drop service with the select dialog as first
        /// context item, followed by the dragged items. Union drops duplicates and keeps that
        /// order. A returned output message is shown in the output window.
        /// </summary>
        public static void ExecuteDeriveMultipleRequirements(SelectTargetAndStereoTypeDialogModel selectDialog, ViewModel targetViewModel,
            ref List<ViewModel> remainingDragViewModels, string operationId)
        {
            IList<ViewModel> viewSelectDialogs = new List<ViewModel> {selectDialog};
            if (ViewModelService.ExecuteOperation(RequirementModelServiceId, operationId, 
                targetViewModel,
                targetViewModel.EntityId, viewSelectDialogs.Union(remainingDragViewModels)) is OutputMessageViewModel
                message)
            {
                // Maps Info to Info and Warning to Warning. Any other message type is reported as
                // an error, and the message text is localized before display.
                OutputProvider.Instance.AddMessage(
                    message.MessageType == OutputMessageType.Info
                        ? MessageType.Info
                        : message.MessageType == OutputMessageType.Warning
                            ? MessageType.Warning
                            : MessageType.Error,
                    LocalizationService.Localize(message.Message));
            }
        }

        /// <summary>
        /// Same as the requirement variant, except that the service id is passed in.
        /// GetContextDialogForExecuteDropOn passes the test-case drag-drop service.
        /// </summary>
        public static void ExecuteDeriveMultipleTestCases(SelectTargetAndStereoTypeDialogModel selectDialog, 
            ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, string modelServiceId, string operationId)
        {
            IList<ViewModel> viewSelectDialogs = new List<ViewModel> { selectDialog };
            if (ViewModelService.ExecuteOperation(modelServiceId, operationId, 
                targetViewModel,
                targetViewModel.EntityId, viewSelectDialogs.Union(remainingDragViewModels)) is OutputMessageViewModel
                message)
            {
                OutputProvider.Instance.AddMessage(
                    message.MessageType == OutputMessageType.Info
                        ? MessageType.Info
                        : message.MessageType == OutputMessageType.Warning
                            ? MessageType.Warning
                            : MessageType.Error,
                    LocalizationService.Localize(message.Message));
            }
        }

        /// <summary>
        /// Decides the stereotype name for the creation form. Example: no stereotype chosen for a
        /// requirement whose own stereotype is "Goal" yields "Goal" if the dialog lists it,
        /// otherwise "Requirement". A chosen id not found in the list falls back to "TestCase" or
        /// "Requirement".
        /// </summary>
        public string SetStereotypeName(SelectTargetAndStereoTypeDialogModel selectDialog, ViewModel dragRequirementViewModel, bool isDeriveTestCase)
        {
            string stereoTypeName;
            if (!selectDialog.IsSelectStereoType || selectDialog.SelectedStereoTypeId == null)
            {
                if (isDeriveTestCase)
                {
                    stereoTypeName = "TestCase";
                }
                else
                {
                    // Looks up the dragged item's own stereotype through an entity id built from
                    // its stereotype id, with a zero third argument.
                    var stereoTypeVm = ViewModelService.QueryViewModel<StereoTypeViewModel>(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType",
                        dragRequirementViewModel.EntityId.StereoTypeId, 0));
                    stereoTypeName = stereoTypeVm.Name;
                    if (!selectDialog.StereoTypeViews.Any(st => st.Name == stereoTypeName))
                    {
                        stereoTypeName = "Requirement";
                    }
                }
            }
            else
            {
                // Stereotypes are matched by the Id part of their entity ids, not by whole
                // entity-id equality.
                var stereoType = selectDialog.StereoTypeViews.FirstOrDefault(st => st.EntityId.Id == selectDialog.SelectedStereoTypeId.Id);
                if (stereoType == null)
                {
                    stereoTypeName = isDeriveTestCase ? "TestCase" : "Requirement";
                }
                else
                {
                    stereoTypeName = stereoType.Name;
                }
            }
            return stereoTypeName;
        }

        /// <summary>
        /// Builds the select-target-and-stereotype dialog from the setting service, then configures
        /// labels, callback, filters and defaults for either a test-case or a requirement target.
        /// The wait cursor is reset in the finally block, even if the query or the cast throws.
        /// </summary>
        private SelectTargetAndStereoTypeDialogModel InitSelectTarget(ViewModel contextViewModel, ViewModel targetPackageViewModel,
            SelectDropOperationDialogModel selectDropOperationDialog, string callbackAction, bool isMultiDeriveRequirement)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
            SelectTargetAndStereoTypeDialogModel selectDialog = null;
            try
            {
                var selectTargetAndStereoType = new SelectTargetAndStereoTypeSettingViewModel();
                selectTargetAndStereoType.InitNew();
                selectTargetAndStereoType.IsStereoTypeSelectable = true;
                // The option to ignore doubles is offered only in multi-derive mode. It later
                // decides whether a doubles label is set.
                selectTargetAndStereoType.IsIgnoreRequirementDoublesSelectable = isMultiDeriveRequirement;
                if (selectDropOperationDialog.SelectedDropOperation.Name ==
                    SelectDropOperationDeriveTestCaseOperationName
                    || selectDropOperationDialog.SelectedDropOperation.Name == SelectDropOperationDeriveTestCasesOperationName)
                {
                    selectTargetAndStereoType.Name = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
                    selectTargetAndStereoType.ContextStereoTypeName = "TestCase";
                }
                else
                {
                    selectTargetAndStereoType.Name =
                        "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
                    selectTargetAndStereoType.ContextStereoTypeName = "Requirement";
                }

                // Falls back to the active project as the query's view model when no target
                // package is given.
                var viewModel = targetPackageViewModel ?? WorkspaceService.GetActiveProject();
                var contextViewModels = new List<ViewModel> {contextViewModel, selectTargetAndStereoType};
                // The explicit cast throws if the setting service returns a different view model
                // type.
                selectDialog = (SelectTargetAndStereoTypeDialogModel)ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService",
                    "QuerySelectTargetAndStereoTypeSettings",
                    viewModel, contextViewModels, Enumerable.Empty<Filter>(),
                    Enumerable.Empty<ViewModel>());

                selectDialog.IsReferenceTargetSelectable = true;
                if (!selectDialog.IsReferenceTargetSelectable)
                {
                    selectDialog.IsSelectReferenceTarget = false;
                }

                selectDialog.SelectedTargetId = targetPackageViewModel.EntityId;
                // Limits the selectable target to package elements through the filter built by
                // GetTypeFilter.
                selectDialog.SelectTargetFilters = GetTypeFilter();
                selectDialog.TargetLabelLocalizationKey = "SelectTargetDialog_TargetPackageLabel";
                selectDialog.CallbackAction = callbackAction;
                selectDialog.IsReferenceTargetSelectable = true;
                selectDialog.isMultiDeriveRequirement = isMultiDeriveRequirement;
                // Opening a dialog can be offered only for single operations listed in
                // GetIsOpenDialogSelectableForDropOperation. Multi-derive always executes without
                // a creation dialog.
                selectDialog.IsOpenDialogSelectable = !isMultiDeriveRequirement && GetIsOpenDialogSelectableForDropOperation(selectDropOperationDialog.SelectedDropOperation.Name);
                selectDialog.OpenDialogLocalizationKey = "SelectTargetDialog_OpenDialog";

                if (selectDropOperationDialog.SelectedDropOperation.Name == SelectDropOperationDeriveTestCaseOperationName ||
                    SelectDropOperationDeriveTestCasesOperationName == selectDropOperationDialog.SelectedDropOperation.Name)
                {
                    selectDialog.StereoTypeLabelLocalizationKey = "DeriveTestCase_SelectTargetAndStereoTypeDialog_StereoTypeCheckBoxLabel";
                    selectDialog.CallbackController = "TestCase.TestCaseCommandsController";
                    selectDialog.ReferenceTargetLabelLocalizationKey = "SelectTargetDialog_SelectTestCaseTargetComboBox";
                    // This must follow the assignment of true above. Otherwise test-case targets
                    // would again offer a reference target.
                    selectDialog.IsReferenceTargetSelectable = false;
                    if (selectTargetAndStereoType.IsIgnoreRequirementDoublesSelectable)
                    {
                        selectDialog.IgnoreRequirementDoublesLabelLocalizationKey =
                            "DeriveRequirement_SelectTargetAndStereoTypeDialog_IgnoreTestCaseDoublesLabel";
                    }

                    if (selectDialog.SelectedStereoTypeId == null && selectDialog.StereoTypeViews != null)
                    {
                        // Like the requirement branch, a stereotype list without "TestCase"
                        // leaves the selection null.
                        selectDialog.SelectedStereoTypeId = selectDialog.StereoTypeViews
                            .FirstOrDefault(st => st.Name == "TestCase")?.EntityId;
                    }
                }
                else
                {
                    selectDialog.StereoTypeLabelLocalizationKey = "DeriveRequirement_SelectTargetAndStereoTypeDialog_StereoTypeCheckBoxLabel";
                    selectDialog.CallbackController = "Requirement.RequirementCommandsController";
                    selectDialog.ReferenceTargetLabelLocalizationKey = "SelectTargetDialog_SelectReferenceTargetComboBox";
                    if (selectTargetAndStereoType.IsIgnoreRequirementDoublesSelectable)
                    {
                        selectDialog.IgnoreRequirementDoublesLabelLocalizationKey =
                            "DeriveRequirement_SelectTargetAndStereoTypeDialog_IgnoreRequirementDoublesLabel";
                    }

                    // Preselects the stereotype named "Requirement" when the settings did not
                    // select one. A list without that name leaves the selection null.
                    if (selectDialog.SelectedStereoTypeId == null && selectDialog.StereoTypeViews != null)
                    {
                        selectDialog.SelectedStereoTypeId = selectDialog.StereoTypeViews
                            .FirstOrDefault(st => st.Name == "Requirement")?.EntityId;
                    }
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            return selectDialog;
        }

        /// <summary>
        /// Asks the dialog service for a requirement dialog, with the dragged item and a target
        /// setting as context, then prepares it for creation. The wait cursor is reset in the
        /// finally block even on failure.
        /// </summary>
        public RequirementDialogModel InitRequirementDialog(ViewModel dragRequirementViewModel,
            SelectTargetAndStereoTypeDialogModel selectTargetDialog, ViewModel targetViewModel, string modelServiceId,
            string operationId)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
            RequirementDialogModel requirementDialog;
            try
            {
                var targetSetting = new SelectTargetDialogSettingElementViewModel();
                targetSetting.InitNew();
                // The target package's id travels to the dialog service inside this setting
                // element.
                targetSetting.TargetId = targetViewModel.EntityId;

                requirementDialog =
                    ViewModelService.ExecuteOperation(modelServiceId, operationId, dragRequirementViewModel,
                        dragRequirementViewModel.EntityId, new List<ViewModel> {dragRequirementViewModel, targetSetting}) as RequirementDialogModel;

                // Overrides the element's stereotype only when the select dialog reports a chosen
                // one.
                if (selectTargetDialog.TryGetSelectedStereoType(out var stereoTypeId))
                {
                    requirementDialog.Element.StereoTypeId = stereoTypeId;
                }

                // Exactly one of these flags is true for each known operation id. Any other id
                // leaves them all false.
                requirementDialog.IsCreateContainedRequirementDialog =
                    operationId == "QueryCreateContainedRequirementDialogData";
                requirementDialog.IsCreateDerivedRequirementDialog =
                    operationId == "QueryCreateDerivedRequirementDialogData";
                requirementDialog.IsCreateMultipleDerivedRequirementsDialog =
                    operationId == "CreateMultipleDerivedRequirements";
                requirementDialog.IsCreateDependentRequirementDialog =
                    operationId == "QueryCreateDependentRequirementDialogData";
                requirementDialog.IsCreateDependOnRequirementDialog =
                    operationId == "QueryCreateDependOnRequirementDialogData";
                requirementDialog.IsReadOnly = false;
                // A reference parent is set only if the user chose to create a reference.
                // Otherwise it is cleared to null.
                requirementDialog.ParentIdForCreateReference = selectTargetDialog.IsSelectReferenceTarget
                    ? selectTargetDialog.SelectedReferenceTargetId
                    : null;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            return requirementDialog;
        }

        /// <summary>
        /// Requests a test-case creation dialog with the target and the select dialog as context.
        /// The result type is not fixed, so reflection is used.
        /// </summary>
        private static ViewModel InitTestCaseDialog(ViewModel dragUseCaseViewModel,
            SelectTargetAndStereoTypeDialogModel selectTargetDialog, ViewModel targetViewModel, string modelServiceId,
            string operationId)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
            ViewModel dialog;
            try
            {
                dialog =
                    ViewModelService.ExecuteOperation(modelServiceId, operationId, dragUseCaseViewModel,
                        dragUseCaseViewModel.EntityId,
                        new List<ViewModel> { targetViewModel, selectTargetDialog });
                // Clears IsReadOnly through reflection when the returned dialog has such a
                // property. A null dialog or a missing property skips the assignment.
                dialog?.GetType()?.GetProperty("IsReadOnly")?.SetValue(dialog, false, null);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            return dialog;
        }

        /// <summary>
        /// Every context dialog returned by GetContextDialogForExecuteDropOn is shown through the
        /// create-with-form service.
        /// </summary>
        public override void ShowContextDialogForExecuteDropOn(ViewModel contextDialogModel)
        {
            CreateWithFormService.ShowDialog(contextDialogModel);
        }

        /// <summary>
        /// Builds a single filter over all element collections ("*") that keeps only elements of
        /// the package type. A new list is created on each call.
        /// </summary>
        private static List<Filter> GetTypeFilter()
        {
            var packageCondition = new CombinedCondition();
            packageCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });

            var packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = packageCondition
            };

            return new List<Filter>(){ packageFilter };
        }

        /// <summary>
        /// Lists the single operations whose creation can open a dialog. The multi-drop test-case
        /// derive is not listed, so it never offers one.
        /// </summary>
        private static bool GetIsOpenDialogSelectableForDropOperation(string selectedDropOperationName)
        {
            var allowed = new List<string>()
            {
                SelectDropOperationDependentOnOperationName,
                SelectDropOperationDependencyOperationName,
                SelectDropOperationContainOperationName,
                SelectDropOperationDeriveTestCaseOperationName,
                SelectDropOperationDeriveOperationName
            };

            return allowed.Contains(selectedDropOperationName);
        }
    }
}
