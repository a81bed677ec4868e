/*
 * Derives a test case from a requirement in two stages. Execute first asks the settings service
 * for a target-selection dialog, limits its browser to packages through PackageFilter, and shows
 * it. When the user confirms, the open-dialog choice on that dialog decides the path: InitDialog
 * builds a configured form dialog, or a plain test case dialog as fallback, and hands it to
 * CreateWithFormService, while CreateWithoutDialog runs the derive operation directly against the
 * chosen owner. Each Init method sets a wait cursor and resets it in a finally block, so an
 * exception from a service call does not leave the cursor stuck. Parallel methods handle a
 * SelectTargetAndStereoTypeDialogModel, which adds a stereotype choice that decides the form and
 * stereotype of the new test case.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Creates an test case for a requirement
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandPosition(100)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class RequirementCommandsDeriveTestCaseCommand : GenericExecuteCmd
    {
        /// <summary>
        /// The service id is used when without dialog the operation gets executed.
        /// </summary>
        private const string WithoutDialogModelServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDeriveService";

        /// <summary>
        /// The operation id is used when without dialog the operation gets executed.
        /// </summary>
        private const string WithoutDialogOperationId = "CreateRequirementVerifyTestCase";

        /// <summary>
        /// Defines the service id to query the settings
        /// </summary>
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";

        /// <summary>
        /// Defines the operation id to query the settings
        /// </summary>
        private const string QuerySelectTargetOperationId = "QuerySelectTargetWithSettings";

        /// <summary>
        /// Defines what service the operation is run on.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDialogService";

        /// <summary>
        /// Defines the dialogservice operation id for the execute method.
        /// </summary>
        protected override string OperationId => "QueryCreateRequirementVerifyTestCaseDialogData";

        /// <summary>
        /// Gets the viewmodels to the refresh.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Only the view model the command ran on is refreshed after execution; the owner that
            // receives the new test case is not in this list.
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        /// <summary>
        /// Gets execute async.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // Defers to the base class unchanged, so whether the command runs asynchronously is
            // decided there.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Executes the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The selection dialog may list earlier targets as setting entries; nothing is created
            // unless the user confirms it.
            var selectTargetDialog = this.InitSelectTarget(contextViewModel);
            if (ViewModelService.ViewService.ShowDialog(selectTargetDialog, contextView))
            {
                // For a dialog built by InitSelectTarget, IsOpenDialogSelectable is true, so the
                // user's IsOpenDialog choice decides: set opens the form dialog, unset creates the
                // test case at once without further input.
                if (!selectTargetDialog.IsOpenDialogSelectable || selectTargetDialog.IsOpenDialog)
                {
                    // InitDialog returns null when no target is selected or the selected id has no
                    // matching setting entry.
                    var dialog = this.InitDialog(contextViewModel, selectTargetDialog);
                    CreateWithFormService.ShowDialog(dialog, contextViewModel);
                }
                else
                {
                    // No editing dialog is shown here; the derive service creates the test case
                    // from the selection alone.
                    this.CreateWithoutDialog(contextViewModel, selectTargetDialog);
                }
            }
        }

        /// <summary>
        /// Creates the comming from the overlay
        /// </summary>
        /// <param name="contextViewModel">the context viewmodel</param>
        /// <param name="selectTargetDialog">Possible other dialog viewmodel</param>
        public void CreateWithoutDialog(ViewModel contextViewModel, ViewModel selectTargetDialog)
        {
            // When the workspace has no active project, the context view model itself becomes the
            // context of the operation.
            var project = WorkspaceService.GetActiveProject() ?? contextViewModel;
            // A minimal element view model initialised with DevianceContextEntityId passes that id
            // to the derive operation as the first view model.
            var contextElementDialog = new SimpleElementViewModel();
            contextElementDialog.Init(this.DevianceContextEntityId);
            ViewModel targetOwner = null;
            // Both dialog model kinds expose GetTargetOwner; any other type leaves targetOwner
            // null.
            if (selectTargetDialog is SelectTargetDialogModel model)
            {
                targetOwner = model.GetTargetOwner();
            }
            else if (selectTargetDialog is SelectTargetAndStereoTypeDialogModel dialog)
            {
                targetOwner = dialog.GetTargetOwner();
            }

            // Without an owner the operation is skipped and the method returns without any
            // message.
            if (targetOwner == null)
            {
                return;
            }
            // The service operation receives these three view models by position: element, owner
            // entry, then the selection dialog itself.
            var viewModels = new List<ViewModel>()
            {
                contextElementDialog,
                targetOwner,
                selectTargetDialog,
            };

            ViewModelService.ExecuteOperation(
                WithoutDialogModelServiceId,
                WithoutDialogOperationId,
                project,
                viewModels,
                new List<ViewModel>());
        }

        /// <summary>
        /// Inits the select target.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>New select target dialog</returns>
        public SelectTargetDialogModel InitSelectTarget(ViewModel contextViewModel)
        {
            // Forces the wait cursor while the settings are queried; the finally block below
            // restores it even if the query throws.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // The query argument is a new setting view model named after the requirement
                // entity type, the same type the command attribute binds this command to.
                var initArgs = new SelectTargetSettingViewModel();
                initArgs.InitNew();
                initArgs.Name = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";

                var selectTargetDialog = ViewModelService.ExecuteOperation(
                        SettingServiceId,
                        QuerySelectTargetOperationId,
                        contextViewModel,
                        this.DevianceContextEntityId,
                        initArgs) as SelectTargetDialogModel;
                // Because of the as cast, a result of any other type becomes null and is returned
                // without configuration.
                if (selectTargetDialog != null)
                {
                    // Limits the target browser to packages and offers the user the choice between
                    // the form dialog and direct creation, which Execute reads back afterwards.
                    selectTargetDialog.SelectTargetFilter = PackageFilter();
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

        /// <summary>
        /// Inits the dialog.
        /// good place to init the dialogargs
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="selectTargetDialog">the select target dialog</param>
        /// <returns>Createwith formdialog viewmodel for testcase</returns>
        public ViewModel InitDialog(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {
            // Returns null before any wait cursor is set when no target has been chosen.
            if (selectTargetDialog.SelectedTargetId == null)
            {
                return null;
            }
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // Resolves the selected id against the setting entries; an id with no matching
                // entry also gives null.
                var targetOwner = selectTargetDialog.SettingElementViews.FirstOrDefault(se =>
                    se.TargetId == selectTargetDialog.SelectedTargetId);
                if (targetOwner == null)
                {
                    return null;
                }

                // The form is requested with the strings "TestCase" and "DeriveTestCaseFromReq"
                // under the owner's TargetId; if InitFormDialog returns null, the dialog service
                // builds a plain test case dialog instead.
                var newViewModel = CreateWithFormService.InitFormDialog(
                        contextViewModel,
                        "TestCase",
                        "DeriveTestCaseFromReq",
                        targetOwner.TargetId,
                        this.DevianceContextEntityId) ?? this.InitTestCaseDialog(contextViewModel, selectTargetDialog);

                // Only results that implement IFormDialogModel get ReinitDialogOnSaveAndNew turned
                // on; other results are returned as they are.
                if (newViewModel is IFormDialogModel dialog)
                {
                    dialog.ReinitDialogOnSaveAndNew = true;
                }

                return newViewModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Inits the testcase for dialog.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="selectTargetDialog">the select target dialog.</param>
        /// <returns>testcase dialog model</returns>
        public ViewModel InitTestCaseDialog(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {
            // With no selected target the method returns null without contacting the dialog
            // service.
            if (selectTargetDialog.SelectedTargetId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

                try
                {
                    // The setting entry whose TargetId equals the selected id is passed as the
                    // argument of the dialog query.
                    var selection = selectTargetDialog.SettingElementViews.FirstOrDefault(se =>
                        se.TargetId == selectTargetDialog.SelectedTargetId);

                    var dialogModel = ViewModelService.ExecuteOperation(
                            this.ModelServiceId,
                            this.OperationId,
                            contextViewModel,
                            this.DevianceContextEntityId,
                            selection,
                            new List<ViewModel>()) as TestCaseDialogModel;
                    // Makes the dialog editable and flags it as the verify-test-case dialog for
                    // requirements, the same flags the stereotype variant sets.
                    dialogModel.IsReadOnly = false;
                    dialogModel.IsCreateVerifyTestCaseRequirementDialog = true;
                    return dialogModel;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }

            return null;
        }

        /// <summary>
        /// Inits the dialog with select target and stereo type dialog model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="selectTargetDialog">The select target dialog.</param>
        /// <returns>Createwith formdialog viewmodel for testcase</returns>
        public ViewModel InitDialogWithSelectTargetAndStereoTypeDialogModel(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog)
        {
            // Returns null before any wait cursor is set when no target has been chosen.
            if (selectTargetDialog.SelectedTargetId == null)
            {
                return null;
            }
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // Unlike InitDialog, the owner comes from the dialog's GetTargetOwner rather than
                // from a lookup in SettingElementViews.
                var targetOwner = selectTargetDialog.GetTargetOwner();
                if (targetOwner == null)
                {
                    return null;
                }
                string configuredStereoTypeName;
                // The stereotype name defaults to "TestCase". Example: IsSelectStereoType true and
                // a StereoTypeViews entry whose EntityId.Id equals SelectedStereoTypeId.Id and
                // whose Name is X gives X; selection off, no selected id, or no matching entry all
                // give "TestCase".
                if (!selectTargetDialog.IsSelectStereoType || selectTargetDialog.SelectedStereoTypeId == null)
                {
                    configuredStereoTypeName = "TestCase";
                }
                else
                {
                    // Only the Id parts of the entity ids are compared.
                    var selectedStereoTypeViewModel = selectTargetDialog.StereoTypeViews.FirstOrDefault(st => st.EntityId.Id == selectTargetDialog.SelectedStereoTypeId.Id);
                    if (selectedStereoTypeViewModel == null)
                    {
                        configuredStereoTypeName = "TestCase";
                    }
                    else
                    {
                        configuredStereoTypeName = selectedStereoTypeViewModel.Name;
                    }
                }

                // Same fallback as InitDialog, but the form is looked up by the resolved
                // stereotype name and the fallback receives the owner resolved above;
                // ReinitDialogOnSaveAndNew is not set on this path.
                var newViewModel = CreateWithFormService.InitFormDialog(
                        contextViewModel,
                        configuredStereoTypeName,
                        "DeriveTestCaseFromReq",
                        targetOwner.TargetId,
                        this.DevianceContextEntityId) ?? this.InitTestCaseDialogWithSelectTargetAndStereoTypeDialogModel(contextViewModel, selectTargetDialog, targetOwner);
                return newViewModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Inits the dialog with select target and stereo type dialog model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="targetOwner">The Testcases owner</param>
        /// <param name="selectTargetDialog">The select target dialog.</param>
        /// <returns>testcasedialog with select target and stereo type dialog model</returns>
        public ViewModel InitTestCaseDialogWithSelectTargetAndStereoTypeDialogModel(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog, SelectTargetDialogSettingElementViewModel targetOwner)
        {
            // With no selected target the method returns null without contacting the dialog
            // service.
            if (selectTargetDialog.SelectedTargetId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

                try
                {
                    // Re-checks the owner on the dialog, yet the targetOwner parameter is what the
                    // query receives.
                    if (selectTargetDialog.GetTargetOwner() == null)
                    {
                        return null;
                    }

                    // The query uses the same dialog service and operation as InitTestCaseDialog,
                    // with the owner entry as argument.
                    var dialogModel = ViewModelService.ExecuteOperation(
                            this.ModelServiceId,
                            this.OperationId,
                            contextViewModel,
                            this.DevianceContextEntityId,
                            targetOwner,
                            new List<ViewModel>()) as TestCaseDialogModel;
                    // When the stereotype is selectable, the dialog's stereotype is replaced only
                    // if TryGetSelectedStereoType succeeds, otherwise the one set by the dialog
                    // service stays; when it is not selectable, the cached "TestCase" stereotype
                    // is always applied.
                    if (selectTargetDialog.IsStereoTypeSelectable)
                    {
                        if (selectTargetDialog.TryGetSelectedStereoType(out var stereoTypeId))
                        {
                            dialogModel.Element.StereoTypeId = stereoTypeId;
                        }
                    }
                    else
                    {
                        dialogModel.Element.StereoTypeId = ApplicationService
                            .WorkspaceMenu
                            .GetStereotypeByNameFromCache("TestCase")
                            .EntityId;
                    }

                    // Makes the dialog editable and flags it as the verify-test-case dialog for
                    // requirements.
                    dialogModel.IsReadOnly = false;
                    dialogModel.IsCreateVerifyTestCaseRequirementDialog = true;
                    return dialogModel;
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }

            return null;
        }

        /// <summary>
        /// This filter removes all non package Entities from select target dialog
        /// </summary>
        /// <returns>The queyr filter for opensearches</returns>
        private static Filter PackageFilter()
        {
            // The filter covers every collection ("*") of IElement contexts.
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };
            // A combined condition holding a single IsOfType predicate for IPackage, so the target
            // browser offers packages only.
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            filter.Condition = condition;
            return filter;
        }
    }
}
