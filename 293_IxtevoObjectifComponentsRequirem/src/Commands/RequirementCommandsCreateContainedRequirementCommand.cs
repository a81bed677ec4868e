/*
 * Creates a requirement inside the current context entity in two stages. Execute first shows a
 * target-and-stereotype selection dialog built by InitSelectTarget. If the user accepts it,
 * Execute either opens a creation form through InitDialog, which falls back to
 * InitRequirementDialog when no exact form exists, or creates the requirement directly through
 * CreateWithoutDialog. Each Init method holds a wait cursor while it calls the server and resets
 * it in a finally block, so an exception still restores the cursor. Any exception escaping Execute
 * is reported to ErrorProvider instead of being thrown.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

    /// <summary>
    /// The Create Contained Requirement command.
    /// </summary>
    [CommandPosition(800)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class RequirementCommandsCreateContainedRequirementCommand : GenericViewModelCommand
    {
        #region Constants

        /// <summary>
        /// The model service id.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";

        /// <summary>
        /// The operation id.
        /// </summary>
        private const string OperationId = "QueryCreateContainedRequirementDialogData";

        /// <summary>
        /// The model service id.
        /// </summary>
        private const string WithoutDialogModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";

        /// <summary>
        /// The operation id.
        /// </summary>
        private const string WithoutDialogOperationId = "CreateContainedRequirement";

        /// <summary>
        /// The setting service id.
        /// </summary>
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";

        /// <summary>
        /// The query target and stereotype settings operation id.
        /// </summary>
        private const string QuerySelectTargetOperationId = "QuerySelectTargetAndStereoTypeSettings";

        #endregion

        #region Public methods

        /// <summary>
        /// Gets view model which should be opened.
        /// </summary>
        /// <param name="contextViewModel">The current context view model.</param>
        /// <returns>A <see cref="SelectTargetAndStereoTypeDialogModel"/>.</returns>
        public SelectTargetAndStereoTypeDialogModel InitSelectTarget(ViewModel contextViewModel)
        {
            // The wait cursor is overridden for the whole server round trip, and the finally block
            // below resets it even when the operation throws.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // The settings view model tells the setting service which entity type the
                // selection is for and which stereotype the context has.
                var settings = new SelectTargetAndStereoTypeSettingViewModel();
                settings.InitNew();
                settings.Name = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
                settings.ContextStereoTypeName = "Requirement";

                // The active project is the operation context when there is one; otherwise the
                // command's own context view model is used.
                var context = WorkspaceService.GetActiveProject() ?? contextViewModel;

                // DevianceContextEntityId is wrapped in a view model so it can be passed to the
                // server operation as an input.
                var contextArgVm = new SimpleElementViewModel();
                contextArgVm.Init(this.DevianceContextEntityId);

                // The context argument goes first and the settings second; InitRequirementDialog
                // uses the same layout with targetOwner in the second place.
                var inputViewModels = new List<ViewModel> { contextArgVm, settings };

                // The result is cast directly, so any other result type throws
                // InvalidCastException, which Execute catches and reports.
                var selectTargetDialog = (SelectTargetAndStereoTypeDialogModel)ViewModelService.ExecuteOperation(SettingServiceId, QuerySelectTargetOperationId, context, inputViewModels, Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>());

                // Only packages can be chosen as targets; see GetTypeFilter.
                selectTargetDialog.SelectTargetFilters = GetTypeFilter();
                selectTargetDialog.StereoTypeLabelLocalizationKey = "RefineRequirement_SelectTargetAndStereoTypeDialog_StereoTypeCheckBoxLabel";
                // Only targets in the "Package" stereotype hierarchy are accepted.
                selectTargetDialog.AcceptedTargetStereoTypeHierarchies = new List<string> { "Package" };

                // This lets the user choose between opening the form and creating directly, and
                // Execute reads that choice from IsOpenDialog.
                selectTargetDialog.IsOpenDialogSelectable = true;
                selectTargetDialog.OpenDialogLocalizationKey = "SelectTargetDialog_OpenDialog";

                // Backlog requirement references get the refine-requirement labels, and every
                // other context gets the generic target-package labels.
                if (contextViewModel is RequirementsBacklogRequirementReferenceViewModel)
                {
                    selectTargetDialog.TargetLabelLocalizationKey = "RefineRequirement_SelectTargetAndStereoTypeDialog_TargetLabel";
                    selectTargetDialog.ReferenceTargetLabelLocalizationKey = "RefineRequirement_SelectTargetAndStereoTypeDialog_ReferenceTargetLabel";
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
        /// Gets the Create Contained Requirement dialog from select target dialog.
        /// </summary>
        /// <param name="contextViewModel">The current context view model.</param>
        /// <param name="selectTargetDialog">Select target dialog.</param>
        /// <returns>A <see cref="ViewModel"/>.</returns>
        public ViewModel InitDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog)
        {
            // With no target selected there is nothing to create in, so null is returned and later
            // passed on to CreateWithFormService.ShowDialog.
            if (selectTargetDialog.SelectedTargetId == null)
            {
                return null;
            }

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // Without a resolvable target owner no dialog is built; the cursor is still reset
                // by the finally block.
                var targetOwner = selectTargetDialog.GetTargetOwner();
                if (targetOwner == null)
                {
                    return null;
                }

                string stereoTypeName;
                // When stereotype selection is off or nothing was picked, the context entity's own
                // stereotype is used. If its name is not among the dialog's StereoTypeViews, for
                // example a stereotype the target does not offer, the name falls back to
                // "Requirement".
                if (!selectTargetDialog.IsSelectStereoType || selectTargetDialog.SelectedStereoTypeId == null)
                {
                    var selectedStereoType = ViewModelService.QueryViewModel<StereoTypeViewModel>(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType", this.DevianceContextEntityId.StereoTypeId));
                    stereoTypeName = selectedStereoType.Name;
                    if (!selectTargetDialog.StereoTypeViews.Any(st => st.Name == stereoTypeName))
                    {
                        stereoTypeName = "Requirement";
                    }
                }
                else
                {
                    // An explicitly chosen stereotype is resolved to its name from the workspace
                    // menu cache by id.
                    stereoTypeName = ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(selectTargetDialog.SelectedStereoTypeId.Id);
                }

                // The form key is built as "CreateContainedReq|" plus the stereotype name, for
                // example "CreateContainedReq|Requirement". The reference target id is passed only
                // when reference-target selection is on.
                var createWithFormService = CreateWithFormService.InitFormDialog(contextViewModel, stereoTypeName, "CreateContainedReq" + "|" + stereoTypeName, targetOwner.TargetId, this.DevianceContextEntityId, selectTargetDialog.IsSelectReferenceTarget ? selectTargetDialog.SelectedReferenceTargetId : null)

                    // No exact form, initialize normally
                    ?? this.InitRequirementDialog(contextViewModel, selectTargetDialog, targetOwner);

                // Set new dialog model behavior
                if (createWithFormService is IFormDialogModel createWithFormDialog)
                {
                    // Only dialogs implementing IFormDialogModel get the flag that reinitializes
                    // them on save-and-new.
                    createWithFormDialog.ReinitDialogOnSaveAndNew = true;
                }

                return createWithFormService;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Gets the Create Contained Requirement dialog from select target dialog.
        /// </summary>
        /// <param name="contextViewModel">The current context view model.</param>
        /// <param name="selectTargetDialog">Select target dialog.</param>
        /// <param name="targetOwner">Target owner.</param>
        /// <returns>A <see cref="RequirementDialogModel"/>.</returns>
        public RequirementDialogModel InitRequirementDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog, SelectTargetDialogSettingElementViewModel targetOwner)
        {
            // This method is public and can be called without InitDialog, so it repeats the target
            // check and returns null at the end when no target is selected.
            if (selectTargetDialog.SelectedTargetId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                try
                {
                    var context = WorkspaceService.GetActiveProject() ?? contextViewModel;

                    var contextArgVm = new SimpleElementViewModel();
                    contextArgVm.Init(this.DevianceContextEntityId);

                    // Unlike InitSelectTarget, the second input here is the chosen target owner
                    // and not the settings view model.
                    var inputViewModels = new List<ViewModel> { contextArgVm, targetOwner };
                    // The as cast yields null when the operation returns any other type.
                    var dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, context, inputViewModels, new List<ViewModel>()) as RequirementDialogModel;

                    // The stereotype from the server is overridden only when the selection dialog
                    // reports a chosen one.
                    if (selectTargetDialog.TryGetSelectedStereoType(out var stereoTypeId))
                    {
                        dialogModel.Element.StereoTypeId = stereoTypeId;
                    }

                    // These flags mark the dialog as a create-contained dialog and keep it
                    // editable.
                    dialogModel.IsCreateContainedRequirementDialog = true;
                    dialogModel.IsReadOnly = false;
                    // The reference parent id is set only when the user opted to select a
                    // reference target; otherwise it is cleared to null.
                    dialogModel.ParentIdForCreateReference = selectTargetDialog.IsSelectReferenceTarget ? selectTargetDialog.SelectedReferenceTargetId : null;

                    return dialogModel;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }

            return null;
        }

        #endregion

        #region Overriden methods

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // A requirement node is replaced by its underlying Requirement, so every later
                // step works on the requirement view model.
                if (contextViewModel is RequirementNodeViewModel)
                {
                    contextViewModel = ((RequirementNodeViewModel)contextViewModel).Requirement;
                }

                // The selection dialog must be built and shown before any creation path runs,
                // because both paths read its selections.
                var selectTargetDialog = this.InitSelectTarget(contextViewModel);

                if (ViewService.ShowDialog(selectTargetDialog, contextView))
                {
                    // The form opens when no open-dialog choice was offered or when the user chose
                    // it; otherwise the requirement is created without a form.
                    if (!selectTargetDialog.IsOpenDialogSelectable || selectTargetDialog.IsOpenDialog)
                    {
                        var dialog = this.InitDialog(contextViewModel, selectTargetDialog);
                        CreateWithFormService.ShowDialog(dialog, contextViewModel);
                    }
                    else
                    {
                        this.CreateWithoutDialog(contextViewModel, selectTargetDialog);
                    }
                }
                else
                {
                    // A cancelled selection dialog is removed from the view model factory; on the
                    // accepted path it is not removed here.
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(selectTargetDialog);
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from building, showing or creating are reported to ErrorProvider and
                // not rethrown.
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// Method creates contained requirement without dialog.
        /// </summary>
        /// <param name="contextViewModel">Context view model.</param>
        /// <param name="selectTargetDialog">Select target dialog.</param>
        public void CreateWithoutDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog)
        {
            // Direct creation is delegated to RequirementDropHelper using the RequirementService
            // operation CreateContainedRequirement.
            RequirementDropHelper.CreateWithoutDialog(contextViewModel, selectTargetDialog, WithoutDialogModelServiceId, WithoutDialogOperationId, this.DevianceContextEntityId);
        }

        #endregion

        #region Privates methods

        /// <summary>
        /// The get type filter.
        /// </summary>
        /// <returns>
        /// The <see cref="List{Filter}"/>.
        /// </returns>
        private static List<Filter> GetTypeFilter()
        {
            // The combined condition holds a single IsOfType predicate for IPackage.
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });

            return new List<Filter>
                   {
                       new Filter
                       {
                           // The filter applies to IElement contexts across every collection
                           // ("*"), keeping only package elements selectable.
                           ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                           CollectionName = "*",
                           Condition = condition
                       }
                   };
        }

        #endregion
    }
}
