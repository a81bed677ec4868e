/*
 * Creates a new requirement that depends on the context requirement, in up to two dialog steps.
 * Execute replaces a requirement node with its requirement and calls InitSelectTarget, which asks
 * the setting service for a target-and-stereotype dialog limited to packages and shows it. If the
 * user accepts, the command either builds a creation form with InitDialog (a configured form
 * first, then InitRequirementDialog as a fallback) and shows it through CreateWithFormService, or
 * creates the requirement at once through CreateWithoutDialog. If the user cancels, the dialog
 * instance is removed from the view model factory. Each Init method forces the wait cursor only
 * while its query runs.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(3100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class RequirementCommandsCreateDependOnRequirementCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Service and operation that build the default requirement creation dialog in
        /// InitRequirementDialog.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";
        private const string OperationId = "QueryCreateDependOnRequirementDialogData";

        /// <summary>
        /// Service and operation used for direct creation, which CreateWithoutDialog hands to
        /// RequirementDropHelper.
        /// </summary>
        private const string WithoutDialogModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
        private const string WithoutDialogOperationId = "CreateDependOnRequirement";

        /// <summary>
        /// Service and operation queried by InitSelectTarget for the target and stereotype
        /// selection dialog.
        /// </summary>
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        private const string QuerySelectTargetOperationId = "QuerySelectTargetAndStereoTypeSettings";

        /// <summary>
        /// The wait cursor is reset in finally, so a failing settings query still restores the
        /// cursor before the exception reaches Execute's handler.
        /// </summary>
        public SelectTargetAndStereoTypeDialogModel InitSelectTarget(ViewModel contextViewModel)
        {
            RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(Ixtevo.RiaFramework.RiaViewModel.ViewModel));

            SelectTargetAndStereoTypeDialogModel selectTargetDialog;
            try
            {
                // A new setting element carries the requirement entity type and the "Requirement"
                // context stereotype as an input to the settings query.
                var modelElementViewModel = new SelectTargetAndStereoTypeSettingViewModel();
                modelElementViewModel.InitNew();
                modelElementViewModel.Name = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
                modelElementViewModel.ContextStereoTypeName = "Requirement";
                //Project to save
                ViewModel project = WorkspaceService.GetActiveProject() ?? contextViewModel;

                // Wraps DevianceContextEntityId as a view model so it can be passed as the first
                // operation input.
                var deviantContextModel = new SimpleElementViewModel();
                deviantContextModel.Init(DevianceContextEntityId);

                var inputs = new List<ViewModel> { deviantContextModel, modelElementViewModel };

                // The result is cast directly, so any other result type throws an
                // InvalidCastException, which Execute catches and reports.
                selectTargetDialog = (SelectTargetAndStereoTypeDialogModel)RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(SettingServiceId, QuerySelectTargetOperationId, project, inputs, Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>());

                // Target choices are limited to IPackage elements by GetTypeFilter, and the
                // accepted stereotype hierarchy is "Package".
                selectTargetDialog.SelectTargetFilters = GetTypeFilter();
                selectTargetDialog.StereoTypeLabelLocalizationKey = "DependOnRequirement_SelectTargetAndStereoTypeDialog_StereoTypeCheckBoxLabel";
                selectTargetDialog.AcceptedTargetStereoTypeHierarchies = new List<string> { @"Package" };
                selectTargetDialog.IsOpenDialogSelectable = true;
                selectTargetDialog.OpenDialogLocalizationKey = "SelectTargetDialog_OpenDialog";

                // A requirements backlog reference gets requirement-specific target labels, and
                // every other context gets package labels.
                if (contextViewModel is RequirementsBacklogRequirementReferenceViewModel)
                {
                    selectTargetDialog.TargetLabelLocalizationKey = "DependRequirement_SelectTargetAndStereoTypeDialog_TargetLabel";
                    selectTargetDialog.ReferenceTargetLabelLocalizationKey = "DependRequirement_SelectTargetAndStereoTypeDialog_ReferenceTargetLabel";
                }
                else
                {
                    selectTargetDialog.TargetLabelLocalizationKey = "SelectTargetDialog_TargetPackageLabel";
                    selectTargetDialog.ReferenceTargetLabelLocalizationKey = "SelectTargetDialog_SelectReferenceTargetComboBox";
                }
            }
            finally
            {
                RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
            }

            return selectTargetDialog;
        }

        /// <summary>
        /// Returns null when no target is selected or its owner can't be resolved; the early return
        /// inside try still passes through finally, which resets the cursor.
        /// </summary>
        public ViewModel InitDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog)
        {
            if (selectTargetDialog.SelectedTargetId == null)
                return null;

            RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(Ixtevo.RiaFramework.RiaViewModel.ViewModel));

            ViewModel viewContextViewModel;
            try
            {
                var targetOwner = selectTargetDialog.GetTargetOwner();
                if (targetOwner == null)
                    return null;

                // Get Stereotype
                string stereoTypeName;
                // An explicitly selected stereotype is looked up by name in the workspace menu
                // cache. Otherwise the context entity's stereotype is queried and kept only if the
                // dialog offers it. For example, a context stereotype that is missing from
                // StereoTypeViews falls back to "Requirement".
                if (selectTargetDialog.IsSelectStereoType && selectTargetDialog.SelectedStereoTypeId != null)
                {
                    stereoTypeName = ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(selectTargetDialog.SelectedStereoTypeId.Id);
                }
                else
                {
                    var entityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType", this.DevianceContextEntityId.StereoTypeId, 0);
                    var stereoType = RiaFramework.RiaViewModel.ViewModelService.QueryViewModel<StereoTypeViewModel>(entityId, 0);
                    stereoTypeName = stereoType.Name;
                    // Check if it's in the available StereoTypes for a Requirement
                    if (!selectTargetDialog.StereoTypeViews.Any(st => st.Name == stereoTypeName))
                        stereoTypeName = "Requirement";
                }

                // A reference parent is passed only when the user chose to select a reference
                // target; otherwise it is null.
                var parentIdForCreateReference = selectTargetDialog.IsSelectReferenceTarget
                    ? selectTargetDialog.SelectedReferenceTargetId
                    : null;

                // First try to create a model by using a configured dialog
                // Search for a set of create with form dialogs, registered for the specific type by Collection '{REQUIREMENT}|{STEREOTYPE}' e.g. "REQUIREMENT|Requirement" or "REQUIREMENT|User Story"
                viewContextViewModel = CreateWithFormService.InitFormDialog(contextViewModel, stereoTypeName, $"{RequirementFormContextsEnum.CreateDependOnReq}|{stereoTypeName}", targetOwner.TargetId, DevianceContextEntityId, parentIdForCreateReference);
                if (viewContextViewModel == null)
                {
                    // Not available or cannot find setting - fallback to default dialog
                    viewContextViewModel = InitRequirementDialog(contextViewModel, selectTargetDialog, targetOwner);
                }

                // Only results that implement IFormDialogModel get ReinitDialogOnSaveAndNew set,
                // whether they came from the configured form or the fallback.
                if (viewContextViewModel is IFormDialogModel formDialogModel)
                {
                    formDialogModel.ReinitDialogOnSaveAndNew = true;
                }
            }
            finally
            {
                RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
            }

            return viewContextViewModel;
        }

        /// <summary>
        /// Builds the default creation dialog, using the deviance context and the resolved target
        /// owner as inputs. Returns null without a query when no target is selected.
        /// </summary>
        public RequirementDialogModel InitRequirementDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog, SelectTargetDialogSettingElementViewModel targetOwner)
        {
            if (selectTargetDialog.SelectedTargetId != null)
            {
                RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(Ixtevo.RiaFramework.RiaViewModel.ViewModel));
                RequirementDialogModel requirementDialog;
                try
                {
                    //Project to save
                    ViewModel project = WorkspaceService.GetActiveProject() ?? contextViewModel;

                    var deviantContextModel = new SimpleElementViewModel();
                    deviantContextModel.Init(DevianceContextEntityId);

                    var inputs = new List<ViewModel> { deviantContextModel, targetOwner };

                    requirementDialog = RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId, project, inputs, new List<ViewModel>()) as RequirementDialogModel;

                    // The dialog's element keeps the stereotype from the query unless the
                    // selection dialog reports a chosen one.
                    if (selectTargetDialog.TryGetSelectedStereoType(out var stereoTypeId))
                    {
                        requirementDialog.Element.StereoTypeId = stereoTypeId;
                    }

                    // Marks the dialog as a dependent-requirement creation and makes it editable.
                    // The reference parent follows the same rule as in InitDialog.
                    requirementDialog.IsCreateDependOnRequirementDialog = true;
                    requirementDialog.IsReadOnly = false;
                    requirementDialog.ParentIdForCreateReference = selectTargetDialog.IsSelectReferenceTarget
                        ? selectTargetDialog.SelectedReferenceTargetId
                        : null;
                }
                finally
                {
                    RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
                }


                return requirementDialog;
            }
            return null;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // A node is replaced by its requirement, so every later step, including project
                // fallback and label choice, works on the requirement.
                if (contextViewModel is RequirementNodeViewModel requirementNodeViewModel)
                {
                    contextViewModel = requirementNodeViewModel.Requirement;
                }

                var dialog = InitSelectTarget(contextViewModel);
                // ShowDialog returning true means the user accepted the selection dialog.
                if (ViewModelService.ViewService.ShowDialog(dialog, contextView))
                {
                    // Create directly when IsOpenDialog is false and currently possible to create without further dialog (Req Backlog or Diagram)
                    if (!dialog.IsOpenDialogSelectable || dialog.IsOpenDialog)
                    {
                        // InitDialog can return null when no target or owner is available, and
                        // that null is passed to CreateWithFormService.ShowDialog unchanged.
                        var newDialog = InitDialog(contextViewModel, dialog);
                        CreateWithFormService.ShowDialog(newDialog, contextViewModel);
                    }
                    else
                    {
                        CreateWithoutDialog(contextViewModel, dialog);
                    }
                }
                else
                {
                    // Removes the cancelled dialog from the view model factory; no creation
                    // happens.
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog, true);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialog queries or creation is reported to ErrorProvider
                // instead of being rethrown.
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// Creates the requirement without a form, passing the direct-creation service, operation
        /// and deviance context to RequirementDropHelper.
        /// </summary>
        public void CreateWithoutDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog)
        {
            RequirementDropHelper.CreateWithoutDialog(contextViewModel, selectTargetDialog, WithoutDialogModelServiceId, WithoutDialogOperationId, DevianceContextEntityId);
        }

        /// <summary>
        /// Builds a new single-filter list that matches IElement entries in any collection ("*")
        /// whose type is IPackage.
        /// </summary>
        private static List<Filter> GetTypeFilter()
        {
            var packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            packageFilter.Condition = condition;

            return new List<Filter> { packageFilter };
        }
    }
}
