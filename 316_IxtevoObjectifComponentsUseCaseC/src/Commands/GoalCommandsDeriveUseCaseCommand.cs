/*
 * Derives a use case from a goal, in one of two ways. Execute first builds a target-selection
 * dialog through the setting service, with the selectable targets restricted to packages, and
 * shows it. If the user confirms and opens a dialog, or the open-dialog choice is not offered,
 * InitDialog prepares a form dialog and falls back to the derive service's use-case dialog.
 * Otherwise CreateWithoutDialog asks the derive service to create the use case directly. The Init
 * methods override the busy cursor and reset it in a finally block. Exceptions raised in Execute
 * are reported to ErrorProvider instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class GoalCommandsDeriveUseCaseCommand : GenericViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.DeriveService";
        /// <summary>
        /// Derive-service operation that returns the dialog model used by InitUseCaseDialog.
        /// </summary>
        private const string OperationId = "QueryCreateFromGoalDerivedUseCaseDialogData";
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        /// <summary>
        /// Setting-service operation that builds the target-selection dialog in InitSelectTarget.
        /// </summary>
        private const string QuerySelectTargetOperationId = "QuerySelectTargetWithSettings";
        private const string WithoutDialogModelServiceId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.DeriveService";
        private const string WithoutDialogOperationId = "CreateFromGoalDerivedUseCase";

        public SelectTargetDialogModel InitSelectTarget(ViewModel contextViewModel)
        {
            // The reset sits in the finally block, so the cursor is restored even when
            // ExecuteOperation or the cast below throws.
            ViewModelService.CursorService.StronglyOverrideCursor();

            try
            {
                var settingViewModel = new SelectTargetSettingViewModel();
                // The new setting is named after the use-case entity type and passed to the
                // setting service as the operation's input view model.
                settingViewModel.InitNew(null);
                settingViewModel.Name = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
                
                // A direct cast: a null result passes through, but a result of another type throws
                // InvalidCastException, which Execute catches and reports.
                var selectTargetDialog = (SelectTargetDialogModel)ViewModelService.ExecuteOperation(SettingServiceId, QuerySelectTargetOperationId, contextViewModel, DevianceContextEntityId, settingViewModel, Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>(), false, null);
                if (selectTargetDialog != null)
                {
                    // Only packages can be chosen as targets. IsOpenDialogSelectable lets the user
                    // choose between opening the use-case dialog and creating directly, and
                    // Execute reads that choice back.
                    selectTargetDialog.SelectTargetFilter = GetTypeFilter();
                    selectTargetDialog.IsOpenDialogSelectable = true;
                    selectTargetDialog.OpenDialogLocalizationKey = "SelectTargetDialog_OpenDialog";
                }
                return selectTargetDialog;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public ViewModel InitDialog(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {

            // Returning here, before the cursor is overridden, means there is no cursor state to
            // reset.
            if (selectTargetDialog.SelectedTargetId == null)
            {
                return null;
            }
            ViewModelService.CursorService.StronglyOverrideCursor();
            try
            {
                // Finds the setting row for the chosen target. A target id with no matching row
                // gives null and no dialog.
                var selSett = selectTargetDialog.SettingElementViews.FirstOrDefault(se => se.TargetId == selectTargetDialog.SelectedTargetId);
                if (selSett == null)
                {
                    return null;
                }
                // The form dialog is tried first. When CreateWithFormService returns null, the
                // plain use-case dialog from the derive service is used instead.
                return CreateWithFormService.InitFormDialog(contextViewModel, "UseCase", "DeriveUseCaseFromGoal", selSett.TargetId, DevianceContextEntityId) ?? InitUseCaseDialog(contextViewModel, selectTargetDialog);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

        }

        public UseCaseDialogModel InitUseCaseDialog(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {
            if (selectTargetDialog.SelectedTargetId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor();
                try
                {
                    var selSett = selectTargetDialog.SettingElementViews.FirstOrDefault(se => se.TargetId == selectTargetDialog.SelectedTargetId);
                    // The matched setting row is the operation's input. With the as-cast, a result
                    // of another type becomes null, and the next line then throws.
                    var useCaseDialog = ViewModelService.ExecuteOperation(
                        ModelServiceId,
                        OperationId,
                        contextViewModel,
                        DevianceContextEntityId,
                        selSett,
                        new List<ViewModel>(),
                        false,
                        null) as UseCaseDialogModel;
                    // Marks the dialog as derived from a goal and leaves it editable.
                    useCaseDialog.IsCreateFromGoalDerivedUseCaseDialog = true;
                    useCaseDialog.IsReadOnly = false;
                    return useCaseDialog;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
            return null;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                var selectTargetDialog = InitSelectTarget(contextViewModel);
                // Nothing happens unless ShowDialog returns true.
                if (ViewModelService.ViewService.ShowDialog(selectTargetDialog, contextView))
                {
                    // Example: when IsOpenDialogSelectable is false, a dialog is always shown.
                    // When it is true and IsOpenDialog is false, the use case is created without a
                    // dialog.
                    if (!selectTargetDialog.IsOpenDialogSelectable || selectTargetDialog.IsOpenDialog)
                    {
                        var useCaseDialog = InitDialog(contextViewModel, selectTargetDialog);
                        CreateWithFormService.ShowDialog(useCaseDialog, contextViewModel);
                    }
                    else
                    {
                        CreateWithoutDialog(contextViewModel, selectTargetDialog);
                    }
                }
            }
            catch (Exception exception)
            {
                // Every exception in the flow above is reported here and not rethrown, including
                // cast failures and null dialogs.
                ErrorProvider.Instance.AddError(exception);
            }
        }
        public void CreateWithoutDialog(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {
            // The operation runs against the active project when there is one, otherwise against
            // the context view model.
            var workspace = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService.GetActiveProject() ?? contextViewModel;

            var settingsViewModel = new SimpleElementViewModel();
            settingsViewModel.Init(DevianceContextEntityId);
            // The service gets both the deviance context element and the selection dialog itself,
            // from which it can read the chosen target.
            var parameters = new List<ViewModel> { settingsViewModel, selectTargetDialog };
            _ = ViewModelService.ExecuteOperation(WithoutDialogModelServiceId, WithoutDialogOperationId, workspace, parameters, new List<ViewModel>(), false, null);
        }
        /// <summary>
        /// Builds a filter over all IElement collections ("*") whose combined condition keeps only
        /// elements of type IPackage.
        /// </summary>
        private static Filter GetTypeFilter()
        {
            var baseTypeFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            var typeFilter = new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            };
            baseTypeFilter.Condition = new CombinedCondition().AddSubCondition(typeFilter);
            return baseTypeFilter;
        }
    }
}
