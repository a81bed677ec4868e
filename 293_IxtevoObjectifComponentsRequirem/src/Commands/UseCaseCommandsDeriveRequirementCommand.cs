/*
 * Derives a requirement from a use case. First it shows a target-and-stereotype dialog built by
 * the setting service. On confirmation it either opens a creation form or creates the requirement
 * directly on the server through RequirementDropHelper. The form path tries a configured form from
 * CreateWithFormService and falls back to a RequirementDialogModel queried from the requirement
 * dialog service. The inherited DevianceContextEntityId is passed as the context entity to each of
 * these server calls. Every round-trip overrides the cursor to Busy and resets it in a finally
 * block. Execute catches all exceptions and reports them to ErrorProvider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    public class UseCaseCommandsDeriveRequirementCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Service and operation that build the RequirementDialogModel on the form fallback path.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";
        private const string OperationId = "QueryCreateFromUseCaseDerivedRequirementDialogData";

        //For server-side modif
        private const string WithoutDialogModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
        /// <summary>
        /// Service and operation used by CreateWithoutDialog when the user chooses not to open a
        /// form.
        /// </summary>
        private const string WithoutDialogOperationId = "CreateFromUseCaseDerivedRequirement";

        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        /// <summary>
        /// Setting-service operation that builds the target-and-stereotype selection dialog.
        /// </summary>
        private const string QuerySelectTargetOperationId = "QuerySelectTargetAndStereoTypeSettings";

        /// <summary>
        /// Builds the selection dialog. A setting model for the Requirement wrapper type and a
        /// context entity are sent as models to update. The active project is used as the operation
        /// context and falls back to the context view model when no project is active. The cast
        /// throws if the server returns another type, and Execute catches that.
        /// </summary>
        public SelectTargetAndStereoTypeDialogModel InitSelectTarget(ViewModel contextViewModel)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
            try
            {
                var selectTargetAndStereoTypeSettingViewModel = ViewModelExtension.PrepareNew<SelectTargetAndStereoTypeSettingViewModel>(x => {
                    x.Name = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
                    x.ContextStereoTypeName = "Requirement";
                    x.IsMultiProjectTargetSelectable = true;
                }
                    );

                var activeProject = WorkspaceService.GetActiveProject() ?? contextViewModel;
                var contextEntity = ViewModelExtension.InitContextViewModel<SimpleElementViewModel>(DevianceContextEntityId);
                var modelsToUpdate = new List<ViewModel>() { contextEntity, selectTargetAndStereoTypeSettingViewModel };

                var dialogModel = (SelectTargetAndStereoTypeDialogModel)ViewModelService.ExecuteOperation(
                    SettingServiceId,
                    QuerySelectTargetOperationId,
                    activeProject,
                    modelsToUpdate);

                // The filters use the active project's id directly, with no fallback like the one
                // above, so the id passed on may be null.
                dialogModel.SelectTargetFilters = GetBrowserFilter(WorkspaceService.GetActiveProject()?.EntityId);
                dialogModel.StereoTypeLabelLocalizationKey = "DeriveRequirement_SelectTargetAndStereoTypeDialog_StereoTypeCheckBoxLabel";
                dialogModel.IsMultiProjectTargetSelectable = true;
                // Only targets in the Package stereotype hierarchy are accepted.
                dialogModel.AcceptedTargetStereoTypeHierarchies = new List<string>() { "Package" };
                dialogModel.IsOpenDialogSelectable = true;
                dialogModel.OpenDialogLocalizationKey = "SelectTargetDialog_OpenDialog";

                // Backlog use-case views and backlog use-case references get derive-specific
                // labels. All other contexts get the generic target labels.
                if (contextViewModel is RequirementsBacklogUseCaseViewModel || contextViewModel is RequirementsBacklogUseCaseReferenceViewModel)
                {
                    dialogModel.TargetLabelLocalizationKey = "DeriveRequirement_SelectTargetAndStereoTypeDialog_TargetLabel";
                    dialogModel.ReferenceTargetLabelLocalizationKey = "DeriveRequirement_SelectTargetAndStereoTypeDialog_ReferenceTargetLabel";
                }
                else
                {
                    dialogModel.TargetLabelLocalizationKey = "SelectTargetDialog_TargetPackageLabel";
                    dialogModel.ReferenceTargetLabelLocalizationKey = "SelectTargetDialog_SelectReferenceTargetComboBox";
                }

                dialogModel.SelectDefaultStereoTypeIfEmpty("Requirement");

                return dialogModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Returns null when no target is selected or the target owner cannot be resolved.
        /// Otherwise it returns a form dialog model or a requirement dialog model for the chosen
        /// target.
        /// </summary>
        public ViewModel InitDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog)
        {
            if (selectTargetDialog.SelectedTargetId is null)
            {
                return null;
            }
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
            try
            {
                var targetOwner = selectTargetDialog.GetTargetOwner();
                if (targetOwner is null)
                {
                    return null;
                }

                // The stereotype view's name is used only when stereotype selection is on and an
                // id is set. For example, if selection is off, or no view matches the id, the name
                // falls to "Requirement" and the form key becomes
                // "DeriveReqFromUseCase|Requirement".
                string stereotype = (selectTargetDialog.IsSelectStereoType && selectTargetDialog.SelectedStereoTypeId is not null) ? selectTargetDialog.StereoTypeViews.FirstOrDefault(st => st.EntityId.Id == selectTargetDialog.SelectedStereoTypeId.Id)?.Name : "Requirement";
                stereotype ??= "Requirement";

                // A reference target is passed only when the user enabled reference-target
                // selection.
                var referenceTarget = selectTargetDialog.IsSelectReferenceTarget ? selectTargetDialog.SelectedReferenceTargetId : null;
                // When no configured form applies, InitFormDialog yields null and the requirement
                // dialog from the dialog service is used instead.
                var viewModel = CreateWithFormService.InitFormDialog(contextViewModel, stereotype, $"DeriveReqFromUseCase|{stereotype}", targetOwner.TargetId, DevianceContextEntityId, referenceTarget)
                                ?? InitRequirementDialog(contextViewModel, selectTargetDialog);

                if(viewModel is IFormDialogModel formDialogModel)
                {
                    // Only form dialogs get ReinitDialogOnSaveAndNew. A RequirementDialogModel
                    // from the fallback is returned unchanged.
                    formDialogModel.ReinitDialogOnSaveAndNew = true;
                }
                
                return viewModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Returns null when no target is selected. The selection dialog is sent as a model to
        /// update, so the server sees the chosen target and stereotype. An as-cast turns any other
        /// result type into null.
        /// </summary>
        public RequirementDialogModel InitRequirementDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog)
        {
            if(selectTargetDialog.SelectedTargetId is not null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
                try
                {
                    var activeProject = WorkspaceService.GetActiveProject() ?? contextViewModel;
                    var contextEntity = ViewModelExtension.InitContextViewModel<SimpleElementViewModel>(DevianceContextEntityId);

                    var modelsToUpdate = new List<ViewModel>() { contextEntity, selectTargetDialog };

                    return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, activeProject, modelsToUpdate) as RequirementDialogModel;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
            return null;
        }

        /// <summary>
        /// If the dialog is confirmed and either the open-dialog option is not offered or the user
        /// ticked it, the form path runs; otherwise the requirement is created without a form. If
        /// the dialog is cancelled, its model is removed from the factory.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                var selectTargetDialog = InitSelectTarget(contextViewModel);

                if (ViewModelService.ViewService.ShowDialog(selectTargetDialog, contextView))
                {
                    if (!selectTargetDialog.IsOpenDialogSelectable || selectTargetDialog.IsOpenDialog)
                    {
                        CreateWithFormService.ShowDialog(InitDialog(contextViewModel, selectTargetDialog), contextViewModel);
                    }

                    else
                    {
                        CreateWithoutDialog(contextViewModel, selectTargetDialog);
                    }
                }
                else
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(selectTargetDialog, true);
                }
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
            }
        }
        public void CreateWithoutDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog)
        {
            // Delegates the direct server-side creation with the without-dialog service and
            // operation ids.
            RequirementDropHelper.CreateWithoutDialog(contextViewModel, selectTargetDialog, WithoutDialogModelServiceId, WithoutDialogOperationId, DevianceContextEntityId);
        }

        /// <summary>
        /// Builds a browser filter whose targets are organizations, projects, or packages that also
        /// pass ElementIsInProject. Two more filters keyed on the context entity id are then
        /// appended by extension methods.
        /// </summary>
        private static List<Filter> GetBrowserFilter(EntityId contextEntityId)
        {
            // This group is ORed onto the conditions before it. Inside it, IsOfType IPackage is
            // ANDed with ElementIsInProject.
            var packageInProjectCondition = new CombinedCondition
            {
                CombinationOperatorToPreviousCondition = Operator.OR,
            };
            packageInProjectCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            });
            packageInProjectCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementIsInProject",
                CombinationOperatorToPreviousCondition = Operator.AND,
            });

            // Organization OR Project OR the package group, so an element qualifies by matching
            // any one of the three.
            var elementCondition = new CombinedCondition();
            elementCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                CombinationOperatorToPreviousCondition = Operator.OR,
            });
            elementCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CombinationOperatorToPreviousCondition = Operator.OR,
            });
            elementCondition.AddSubCondition(packageInProjectCondition);

            var elementFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = elementCondition
            };

            var filters = new List<Filter> { elementFilter };
            filters.AddOrganizationsWithoutTemplatesFilter(contextEntityId);
            filters.AddProjectsWithoutTemplatesFilter(contextEntityId);

            return filters;
        }
    }
}
