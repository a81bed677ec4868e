/*
 * Creates a requirement derived from a goal after the user picks a target package in a
 * select-target dialog. Execute shows that dialog and then either opens a form or requirement
 * dialog for the new requirement, or creates it straight away through a requirement service
 * operation. The direct path is taken when the dialog offers the open-dialog choice and the user
 * does not take it. InitDialog prefers a form dialog from CreateWithFormService and falls back to
 * InitRequirementDialog. Each init step sets a strong cursor override and resets it in finally,
 * and any exception in Execute goes to ErrorProvider instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class GoalCommandsDeriveRequirementCommand : GenericViewModelCommand
    {
        /// <summary>
        /// This service and operation produce the requirement dialog data used by
        /// InitRequirementDialog.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";
        private const string OperationId = "QueryCreateFromGoalDerivedRequirementDialogData";
        /// <summary>
        /// This settings query returns the select-target dialog built in InitSelectTarget.
        /// </summary>
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        private const string QuerySelectTargetOperationId = "QuerySelectTargetWithSettings";
        /// <summary>
        /// This pair creates the requirement directly, without a dialog, in CreateWithoutDialog.
        /// </summary>
        private const string WithoutDialogModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
        private const string WithoutDialogOperationId = "CreateFromGoalDerivedRequirement";

        public SelectTargetDialogModel InitSelectTarget(ViewModel contextViewModel)
        {
            ViewModelService.CursorService.StronglyOverrideCursor();
            SelectTargetDialogModel selectTargetDialog;
            try
            {
                // A new setting view model, named after the requirement type, is passed as the
                // data of the settings query.
                SelectTargetSettingViewModel settingViewModel = new SelectTargetSettingViewModel();
                settingViewModel.InitNew();
                settingViewModel.Name = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";

                selectTargetDialog = (SelectTargetDialogModel)ViewModelService.ExecuteOperation(SettingServiceId, QuerySelectTargetOperationId,
                    contextViewModel, DevianceContextEntityId, settingViewModel, Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>());

                // A null result is returned unchanged, with no filter or open-dialog options set.
                if (selectTargetDialog != null)
                {
                    // Limits targets to packages and offers the open-dialog choice that Execute
                    // reads after the dialog closes.
                    selectTargetDialog.SelectTargetFilter = GetTypeFilter();
                    selectTargetDialog.IsOpenDialogSelectable = true;
                    selectTargetDialog.OpenDialogLocalizationKey = "SelectTargetDialog_OpenDialog";
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            return selectTargetDialog;
        }

        public ViewModel InitDialog(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {
            // Returns before the cursor is overridden, so there is nothing to reset when no target
            // was chosen.
            if (selectTargetDialog.SelectedTargetId == null)
            {
                return null;
            }

            ViewModelService.CursorService.StronglyOverrideCursor();
            ViewModel requirementDialog;
            try
            {
                // Finds the setting entry for the chosen target by TargetId; when none matches,
                // null is returned and the finally block still resets the cursor.
                SelectTargetDialogSettingElementViewModel selectedViewModel = selectTargetDialog.SettingElementViews.
                    FirstOrDefault(se => se.TargetId == selectTargetDialog.SelectedTargetId);
                if (selectedViewModel == null)
                {
                    return null;
                }
                // The form dialog for "Requirement" / "DeriveReqFromGoal" wins when the service
                // returns one; otherwise ?? falls back to InitRequirementDialog, which sets and
                // resets its own cursor override inside this one.
                requirementDialog = CreateWithFormService.InitFormDialog(contextViewModel,
                    "Requirement", "DeriveReqFromGoal", selectedViewModel.TargetId, DevianceContextEntityId) ??
                    InitRequirementDialog(contextViewModel, selectTargetDialog);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            return requirementDialog;
        }

        public RequirementDialogModel InitRequirementDialog(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {

            if (selectTargetDialog.SelectedTargetId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor();
                RequirementDialogModel requirementDialog;
                try
                {
                    SelectTargetDialogSettingElementViewModel selectedViewModel = selectTargetDialog.SettingElementViews.
                        FirstOrDefault(se => se.TargetId == selectTargetDialog.SelectedTargetId);
                    // The matching setting element is the data for the dialog query, and an empty
                    // list is passed as the last argument.
                    requirementDialog = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                        contextViewModel, DevianceContextEntityId, selectedViewModel, new List<ViewModel>()) as RequirementDialogModel;
                    // Marks the dialog as a goal-derived creation and makes it editable.
                    requirementDialog.IsCreateFromGoalDerivedRequirementDialog = true;
                    requirementDialog.IsReadOnly = false;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }

                return requirementDialog;
            }

            return null;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                SelectTargetDialogModel selectTargetDialog = InitSelectTarget(contextViewModel);

                bool? success = ViewModelService.ViewService.ShowDialog(selectTargetDialog, contextView);
                if (success == true)
                {
                    // A dialog opens when the choice is not offered at all or when the user ticked
                    // it. Example: IsOpenDialogSelectable true and IsOpenDialog false gives the
                    // direct creation below.
                    if (!selectTargetDialog.IsOpenDialogSelectable || selectTargetDialog.IsOpenDialog)
                    {
                        CreateWithFormService.ShowDialog(InitDialog(contextViewModel, selectTargetDialog), contextViewModel);
                    }
                    else
                    {
                        CreateWithoutDialog(contextViewModel, selectTargetDialog);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from the settings query, the dialogs or the creation are reported here
                // instead of being thrown to the caller.
                ErrorProvider.Instance.AddError(ex);
            }
        }

        public void CreateWithoutDialog(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {
            // The active project is the primary view model for the creation; the goal's context
            // view model stands in when no project is active.
            ViewModel activeProject = WorkspaceService.GetActiveProject() ?? contextViewModel;

            // A simple element initialised with DevianceContextEntityId travels with the
            // select-target dialog as secondary view models, so the service gets both the source
            // and the chosen target.
            SimpleElementViewModel simpleElement = new SimpleElementViewModel();
            simpleElement.Init(DevianceContextEntityId);

            List<ViewModel> secondaryViewModels = new List<ViewModel> { simpleElement, selectTargetDialog };

            ViewModelService.ExecuteOperation(
                WithoutDialogModelServiceId,
                WithoutDialogOperationId,
                activeProject,
                secondaryViewModels,
                new List<ViewModel>(),
                executeAsync: false);
        }

        /// <summary>
        /// A combined condition with a single IsOfType predicate, so elements from any collection
        /// pass only if they are packages.
        /// </summary>
        private static Filter GetTypeFilter()
        {
            return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new CombinedCondition()
                .AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                })
            };
        }
    }
}
