/*
 * Creates a new requirement that depends on the current context entity, using two dialog steps.
 * Execute unwraps a requirement node to its requirement and builds a select-target dialog through
 * the setting service. It then shows that dialog. On cancel, the dialog view model is removed from
 * the factory. On accept, the requirement is either created directly through RequirementDropHelper
 * or through a second, editable dialog. The second dialog comes from CreateWithFormService, or
 * else from the requirement dialog service. Both Init methods hold a wait cursor and reset it in
 * finally, and any exception in Execute is passed to ErrorProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// The attributes tie this command to Requirement entities, declare that it creates
    /// Requirements, require write access and give it position 1100 among commands.
    /// </summary>
    [CommandPosition(1100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RequirementCommandsCreateDependentRequirementCommand : GenericViewModelCommand
    {
        /// <summary>
        /// InitRequirementDialog uses this service and operation to query the fallback requirement
        /// dialog when no form dialog is available.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";
        private const string OperationId = "QueryCreateDependentRequirementDialogData";
        /// <summary>
        /// CreateWithoutDialog passes this service and operation to RequirementDropHelper when the
        /// user chose not to open a dialog.
        /// </summary>
        private const string WithoutDialogModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
        private const string WithoutDialogOperationId = "CreateDependentRequirement";
        /// <summary>
        /// InitSelectTarget uses this service and operation to obtain the first dialog, where the
        /// user picks a target and a stereotype.
        /// </summary>
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        private const string QuerySelectTargetOperationId = "QuerySelectTargetAndStereoTypeSettings";

        /// <summary>
        /// The wait cursor is reset in finally, so it is restored even when the operation or the
        /// cast below throws.
        /// </summary>
        public SelectTargetAndStereoTypeDialogModel InitSelectTarget(ViewModel contextViewModel)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // The settings model names the Requirement entity type and the Requirement context
                // stereotype, and goes to the operation as its second argument.
                var workspaceService = new SelectTargetAndStereoTypeSettingViewModel();
                workspaceService.InitNew();
                workspaceService.Name = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
                workspaceService.ContextStereoTypeName = "Requirement";
                // When no project is active, the context view model is used as the operation's
                // context.
                var project = WorkspaceService.GetActiveProject() ?? contextViewModel;
                
                // The first operation argument wraps DevianceContextEntityId, the entity the new
                // requirement will depend on.
                var contextViewModel1 = new SimpleElementViewModel();
                contextViewModel1.Init(DevianceContextEntityId);
                var args = new List<ViewModel> { contextViewModel1, workspaceService};
                
                // If the operation returns another type, this cast throws, and Execute's catch
                // records the exception.
                var selectTargetDialog = (SelectTargetAndStereoTypeDialogModel)ViewModelService.ExecuteOperation
                    (SettingServiceId, QuerySelectTargetOperationId, project, args, Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>(), false);
                // Only packages can be chosen as targets, both through the IsOfType IPackage
                // filter and through the accepted hierarchy "Package".
                selectTargetDialog.SelectTargetFilters = GetTypeFilter();
                selectTargetDialog.StereoTypeLabelLocalizationKey = "DependRequirement_SelectTargetAndStereoTypeDialog_StereoTypeCheckBoxLabel";
                selectTargetDialog.AcceptedTargetStereoTypeHierarchies = new List<string>() { "Package" };
                selectTargetDialog.IsOpenDialogSelectable = true;
                selectTargetDialog.OpenDialogLocalizationKey = "SelectTargetDialog_OpenDialog";

                // Opened from a backlog requirement reference, the dialog uses labels specific to
                // dependent requirements; otherwise it uses the generic package labels.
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

                return selectTargetDialog;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Returns null when no target is selected or no target owner can be resolved; otherwise
        /// returns the form dialog or the fallback requirement dialog.
        /// </summary>
        public ViewModel InitDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog)
        {
            if (selectTargetDialog.SelectedTargetId == null)
            {
                return null;
            }

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                var targetOwner = selectTargetDialog.GetTargetOwner();
                if (targetOwner == null)
                {
                    return null;
                }

                string stereoTypeName;
                // Without an explicit stereotype choice, the context entity's own stereotype is
                // reused if the dialog offers it. For example, if the context's stereotype is not
                // among StereoTypeViews, the name falls back to "Requirement".
                if (!selectTargetDialog.IsSelectStereoType || selectTargetDialog.SelectedStereoTypeId == null)
                {
                    stereoTypeName = ViewModelService.QueryViewModel<StereoTypeViewModel>(new EntityId(
                               "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType", DevianceContextEntityId.StereoTypeId, 0L)).Name;

                    if (selectTargetDialog.StereoTypeViews.Any(st => st.Name == stereoTypeName) == false)
                    {
                        stereoTypeName = "Requirement";
                    }
                }
                else
                {
                    // An explicitly chosen stereotype is resolved to its name through the
                    // workspace menu cache.
                    stereoTypeName = ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(selectTargetDialog.SelectedStereoTypeId.Id);
                }

                // The reference target counts only when the user enabled reference selection.
                var referenceTarget = selectTargetDialog.IsSelectReferenceTarget ? selectTargetDialog.SelectedReferenceTargetId : null;

                // The form key is "CreateDependentReq|" plus the stereotype name, e.g.
                // "CreateDependentReq|Requirement". When InitFormDialog returns null, the plain
                // requirement dialog is built instead.
                var compositeFormDlg =
                    CreateWithFormService.InitFormDialog(contextViewModel,
                        stereoTypeName,
                        string.Format("{0}|{1}", "CreateDependentReq", stereoTypeName),
                        targetOwner.TargetId, DevianceContextEntityId, referenceTarget) ??
                    InitRequirementDialog(contextViewModel, selectTargetDialog, targetOwner);

                // Only form dialogs are set to re-initialise on save-and-new; the fallback
                // requirement dialog is left unchanged.
                if (compositeFormDlg is IFormDialogModel formDialogModel)
                {
                    formDialogModel.ReinitDialogOnSaveAndNew = true;
                }

                return compositeFormDlg;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Returns null when no target is selected. Otherwise it queries the requirement dialog
        /// with the context element and the target owner as arguments.
        /// </summary>
        public RequirementDialogModel InitRequirementDialog(ViewModel contextViewModel,
            SelectTargetAndStereoTypeDialogModel selectTargetDialog,
            SelectTargetDialogSettingElementViewModel targetOwner)
        {
            if (selectTargetDialog.SelectedTargetId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                try
                {
                    var project = WorkspaceService.GetActiveProject() ?? contextViewModel;
                    var contextViewModel1 = new SimpleElementViewModel();
                    contextViewModel1.Init(DevianceContextEntityId);
                    var args = new List<ViewModel> { contextViewModel1, targetOwner };
                    var requirementDlg = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, project, args, new List<ViewModel>(), false) as RequirementDialogModel;

                    // The stereotype on the new element is overwritten only when the select dialog
                    // reports a selected stereotype.
                    if (selectTargetDialog.TryGetSelectedStereoType(out var stereoTypeId))
                    {
                        requirementDlg.Element.StereoTypeId = stereoTypeId;
                    }

                    // These settings mark the dialog as creating a dependent requirement, make it
                    // editable and pass on the parent for the reference, or null when reference
                    // selection is off.
                    requirementDlg.IsCreateDependentRequirementDialog = true;
                    requirementDlg.IsReadOnly = false;
                    requirementDlg.ParentIdForCreateReference = selectTargetDialog.IsSelectReferenceTarget ? selectTargetDialog.SelectedReferenceTargetId : null;
                    return requirementDlg;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }

            return null;
        }

        /// <summary>
        /// Flow: build and show the select-target dialog, then either create directly or open the
        /// second dialog. The whole sequence is wrapped so that exceptions are recorded rather than
        /// propagated.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // A tree node is replaced by the requirement it holds, so the later steps always
                // work on the requirement view model.
                if (contextViewModel is RequirementNodeViewModel node)
                {
                    contextViewModel = node.Requirement;
                }

                var selectTargetDialog = InitSelectTarget(contextViewModel);

                // the first dialog (SelectTargetDialog) provides following user input
                // TargetId(where to create the requirement(deviance))
                // StereoTypeId (which stereotype)
                // ReferenceTargetId
                if (ViewModelService.ViewService.ShowDialog(selectTargetDialog, contextView))
                {
                    // IsOpenDialogSelectable is set to true in InitSelectTarget, so this branch
                    // depends on whether the user unchecked "open dialog"; unchecked means direct
                    // creation.
                    if (selectTargetDialog.IsOpenDialogSelectable && !selectTargetDialog.IsOpenDialog)
                    {
                        CreateWithoutDialog(contextViewModel, selectTargetDialog);
                    }
                    else
                    {
                        var compositeForm = InitDialog(contextViewModel, selectTargetDialog);
                        CreateWithFormService.ShowDialog(compositeForm, contextViewModel);
                    }
                }
                else
                {
                    // get rid of the created VM's
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(selectTargetDialog, true);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any step, including the dialog queries and the casts, end up
                // here.
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// Direct creation passes the service service and operation constants and the context
        /// entity id on to the shared drop helper.
        /// </summary>
        public void CreateWithoutDialog(ViewModel contextViewModel,
            SelectTargetAndStereoTypeDialogModel selectTargetDialog)
        {
            Extensions.RequirementDropHelper.CreateWithoutDialog(contextViewModel, selectTargetDialog, WithoutDialogModelServiceId, WithoutDialogOperationId, DevianceContextEntityId);
        }

        /// <summary>
        /// Builds a single filter over IElement in every collection ("*") that keeps only elements
        /// of type IPackage.
        /// </summary>
        private static List<Filter> GetTypeFilter()
        {
            var baseCondition = new CombinedCondition();
            baseCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });

            var baseFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = baseCondition
            };

            return new List<Filter>
            {
                baseFilter
            };
        }
    }
}
