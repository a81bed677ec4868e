/*
 * Opens the organization navigation bar edit dialog and, when the user confirms, passes the edited
 * dialog model to the NavigationBarService UpdateNavigationBar operation. InitDialog builds the
 * dialog model through the QueryEditOrganizationNavigationBarDialog operation, reusing the package
 * and type filters built by NavigationBarViewEditNavigationBarCommand. The dialog model is marked
 * read-only when it lacks write access, and it is removed from the view model factory whether the
 * dialog is confirmed or cancelled.
 */
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class OrganizationNavigationBarViewEditNavigationBarCommand : ExecuteWithDialogCmd<OrganizationNavigationBarViewModel, OrganizationNavigationBarDialogModel>
    {
        public override void Execute(OrganizationNavigationBarViewModel contextViewModel, object contextView)
        {
            var dialog = InitDialog(contextViewModel);
            // A true result from ShowDialog leads to the update; any other result only removes the
            // dialog from the factory and discards the edits.
            if (ViewModelService.ViewService.ShowDialog(dialog, contextView))
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog, true); //disconnect the dialog from the holder

                // The dialog is removed from the factory before this call but is still passed as
                // the edited model, together with the context view model and an empty list.
                ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.NavigationBarService",
                    "UpdateNavigationBar",
                    contextViewModel,
                    dialog,
                    new List<ViewModel>());
            }
            else
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog, true); //disconnect the dialog from the holder
            }
        }

        public OrganizationNavigationBarDialogModel InitDialog(OrganizationNavigationBarViewModel contextViewModel)
        {
            var packageFilter = NavigationBarViewEditNavigationBarCommand.BuildPackageFilter();
            var typeFilter = NavigationBarViewEditNavigationBarCommand.BuildTypeFilter();

            // The context view model is passed twice and the filters go in type-then-package
            // order; the cast throws when the operation returns any type other than
            // OrganizationNavigationBarDialogModel.
            var result = (OrganizationNavigationBarDialogModel)ViewModelService.InitViewModelByExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, new[] { typeFilter, packageFilter });

            // Without write access the dialog opens read-only, so the command can run with only
            // read rights.
            result.IsReadOnly = !result.HasWriteAccessKind;

            return result;
        }

        /// <summary>
        /// ModelServiceId and OperationId feed InitDialog; the update in Execute names the service
        /// and its operation directly.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.NavigationBarService"; }
        }

        protected override string OperationId
        {
            get { return "QueryEditOrganizationNavigationBarDialog"; }
        }

        /// <summary>
        /// Defers to the base class without changing its result.
        /// </summary>
        protected override bool GetExecuteAsync(OrganizationNavigationBarViewModel contextViewModel, OrganizationNavigationBarDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
    }
}
