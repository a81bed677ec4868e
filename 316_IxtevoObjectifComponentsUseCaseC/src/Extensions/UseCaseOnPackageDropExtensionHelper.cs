/*
 * Drives creating a requirement derived from a dragged use case inside a target package. It first
 * builds a target-and-stereotype selection dialog through the setting service, preset to the
 * target package and restricted to packages. On the web client that dialog is returned unshown.
 * Otherwise it is shown modally, and the user's choices decide whether a form-based create dialog
 * is returned, with InitRequirementDialog as fallback, or whether the create operation runs at
 * once and null is returned. The query helpers switch to a busy cursor and reset it in a finally
 * block, so the cursor is restored even if a query throws.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    internal static class UseCaseOnPackageDropExtensionHelper
    {
        /// <summary>
        /// Only one operation exists; any other value would leave operationName null and yield no
        /// dialog.
        /// </summary>
        internal enum UseCaseOnPackageDropOperation
        {
            DropOperationCreateDerivedRequirement,
        }

        internal static ViewModel GetContextDialogForExecuteDropOn(UseCaseOnPackageDropOperation dropOperation, ViewModel targetViewModel, ViewModel dragUseCaseViewModel)
        {
            var modelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";

            string operationPrefix = null;
            string operationName = null;
            string commandName = null;
            string dialogId = null;
            string initializeOperation = null;

            // Sets the service operation names, controller and dialog id used by the rest of the
            // method.
            if (dropOperation is UseCaseOnPackageDropOperation.DropOperationCreateDerivedRequirement)
            {
                operationName = "QueryCreateFromUseCaseDerivedRequirementDialogData";
                operationPrefix = "CreateFromUseCaseDerivedRequirement";
                commandName = "Requirement.UseCaseCommandsController";
                dialogId = "DeriveRequirementCreateDialog";
                initializeOperation = "DeriveReqFromUseCase";
            }

            if (operationName == null)
                return null;
            var sessionInfo = ViewModelService.SessionInfo as ObjectifSessionInfo;
            var selectDialog = InitSelectTarget(dragUseCaseViewModel, targetViewModel, commandName, dialogId);
            // Gives up when the session is not an ObjectifSessionInfo or the queried dialog does
            // not allow picking a stereotype.
            if (sessionInfo == null || !selectDialog.IsStereoTypeSelectable)
                return null;

            // The web client gets the selection dialog model itself and handles showing it.
            if (sessionInfo.ClientKind == ClientKind.WebClient)
            {
                return selectDialog;
            }

            // A cancelled dialog or one with no stereotype chosen ends the drop with no dialog.
            if (!ViewModelService.ViewService.ShowDialog(selectDialog) || selectDialog.SelectedStereoTypeId == null)
                return null;

            string selectedStereoTypeName;
            // Falls back to "Requirement" when stereotype selection is turned off, or when the
            // chosen id matches none of StereoTypeViews.
            if (!selectDialog.IsSelectStereoType || selectDialog.SelectedStereoTypeId == null)
                selectedStereoTypeName = "Requirement";
            else
            {
                var selectedStereoType = selectDialog.StereoTypeViews.FirstOrDefault(st => st.EntityId.Id == selectDialog.SelectedStereoTypeId.Id);
                selectedStereoTypeName = selectedStereoType == null
                  ? "Requirement"
                  : selectedStereoType.Name;
            }

            // A reference target is passed on only when the user ticked that option.
            var selectedReferenceTarget = selectDialog.IsSelectReferenceTarget ? selectDialog.SelectedReferenceTargetId : null;

            //should formBasedcreate dialog beeing inited?
            if (!selectDialog.IsOpenDialogSelectable || selectDialog.IsOpenDialog)
            {
                // Opens a form when the open-dialog option is unavailable or ticked; with
                // stereotype "Requirement" the init string is "DeriveReqFromUseCase|Requirement".
                // If InitFormDialog returns null, the requirement dialog service query is used
                // instead.
                return CreateWithFormService.InitFormDialog(dragUseCaseViewModel, selectedStereoTypeName, $"{initializeOperation}|{selectedStereoTypeName}",
                    targetViewModel.EntityId, null, selectedReferenceTarget) ??
                       InitRequirementDialog(dragUseCaseViewModel, selectDialog, targetViewModel, "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService", operationName);
            }

            //else exeucute it
            var contextViewModel = WorkspaceService.GetActiveProject() ?? dragUseCaseViewModel;
            // Use case, target owner and selection dialog are passed in this order to the create
            // operation, which runs under operationPrefix as its name; null is returned because
            // there is nothing left to show.
            var remainingViewModels = new List<ViewModel> { dragUseCaseViewModel, selectDialog.GetTargetOwner(), selectDialog };
            ViewModelService.ExecuteOperation(modelServiceId, operationPrefix, contextViewModel,
                remainingViewModels, new List<ViewModel>());
            return null;
        }

        private static SelectTargetAndStereoTypeDialogModel InitSelectTarget(ViewModel contextViewModel, ViewModel targetPackageViewModel, string callbackController,
            string callbackAction)
        {
            SelectTargetAndStereoTypeDialogModel selectDialog;

            // Busy cursor during the synchronous settings query, undone in the finally block.
            ViewModelService.CursorService.StronglyOverrideCursor(RiaFramework.RiaViewModel.CursorState.Busy, typeof(ViewModel));
            try
            {
                var setting = new SelectTargetAndStereoTypeSettingViewModel();
                setting.InitNew(null);
                setting.Name = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
                setting.ContextStereoTypeName = "Requirement";
                setting.IsStereoTypeSelectable = true;

                // The settings query runs against the target package, or against the active
                // project when no target is given.
                var contextViewModel2 = targetPackageViewModel ?? WorkspaceService.GetActiveProject();
                var viewmodelList = new List<ViewModel> { contextViewModel, setting };
                selectDialog = (SelectTargetAndStereoTypeDialogModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService", "QuerySelectTargetAndStereoTypeSettings", contextViewModel2,
                                                                                                     viewmodelList, Enumerable.Empty<RiaFramework.RiaFilter.Filter>(), Enumerable.Empty<ViewModel>());
                selectDialog.IsReferenceTargetSelectable = true;
                if (!selectDialog.IsReferenceTargetSelectable)
                {
                    selectDialog.IsSelectReferenceTarget = false;
                }

                // Preselects the drop target as the package the requirement is created in.
                selectDialog.SelectedTargetId = targetPackageViewModel.EntityId;
                selectDialog.SelectTargetFilters = GetTypeFilter();
                selectDialog.StereoTypeLabelLocalizationKey = "DeriveRequirement_SelectTargetAndStereoTypeDialog_StereoTypeCheckBoxLabel";
                selectDialog.TargetLabelLocalizationKey = "SelectTargetDialog_TargetPackageLabel";
                selectDialog.ReferenceTargetLabelLocalizationKey = "SelectTargetDialog_SelectReferenceTargetComboBox";
                // The caller's command name and dialog id become the callback controller and
                // action.
                selectDialog.CallbackController = callbackController;
                selectDialog.CallbackAction = callbackAction;

                selectDialog.IsOpenDialogSelectable = true;
                selectDialog.OpenDialogLocalizationKey = "SelectTargetDialog_OpenDialog";
                // Puts "Requirement" in place as the stereotype when none was preselected.
                selectDialog.SelectDefaultStereoTypeIfEmpty("Requirement");
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            return selectDialog;
        }

        private static ViewModel InitRequirementDialog(ViewModel dragUseCaseViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog,
                                                       ViewModel targetViewModel, string modelServiceId, string operationId)
        {
            //shortcut to model query process
            ViewModelService.CursorService.StronglyOverrideCursor(RiaFramework.RiaViewModel.CursorState.Busy, typeof(ViewModel));
            try
            {
                // Queries the requirement dialog service with the use case as context, its entity
                // id and the selection dialog, and returns the resulting dialog model.
                return ViewModelService.ExecuteOperation(modelServiceId,
                     operationId,
                     dragUseCaseViewModel,
                     dragUseCaseViewModel.EntityId,
                     new List<ViewModel> { dragUseCaseViewModel, selectTargetDialog },
                     new List<ViewModel>());
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        private static List<RiaFramework.RiaFilter.Filter> GetTypeFilter()
        {
            // Covers elements in any collection, narrowed below to those that are packages, so the
            // target picker lists only packages.
            var containedElementsFilter = new RiaFramework.RiaFilter.Filter();
            containedElementsFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            containedElementsFilter.CollectionName = "*";

            var combinedPc = new RiaFramework.RiaFilter.CombinedCondition();
            combinedPc.AddSubCondition(new RiaFramework.RiaFilter.PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            containedElementsFilter.Condition = combinedPc;
            var filters = new List<RiaFramework.RiaFilter.Filter> { containedElementsFilter };
            return filters;
        }
    }
}
