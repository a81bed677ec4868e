/*
 * Moves the organization shown in the context view model under another organization the user picks
 * in a dialog. QueryDialog builds the selection dialog through the backstage service, and
 * ProcessSelection then receives it with the user's choice. The move runs as the
 * MoveOrganizationToOrganization operation of the organization browser service, named by the two
 * overridden id properties. ProcessSelection returns null on every path.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// The move needs write access; the position orders it among the commands on the same view.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(1800)]
    public class OrganizationBrowserOrganizationViewMoveOrganizationCommand : SelectFromDialogAndProcessCmd<OrganizationBrowserOrganizationViewModel, SelectOrganizationDialogModel>
    {
        public override IEnumerable<ViewModel> ProcessSelection(OrganizationBrowserOrganizationViewModel contextViewModel, SelectOrganizationDialogModel dialogModel)
        {
            // No organization was picked, so nothing is moved.
            if (dialogModel.SelectedElement == null)
            {
                return null;
            }

            // Picking the current owner is a no-op. The comparison ignores versions, so an owner
            // id and a selected id for the same entity but different versions still match and skip
            // the move.
            if (contextViewModel.OwnerEntityId.EqualsIgnoreVersion(dialogModel.SelectedElement.EntityId))
            {
                return null;
            }

            // Passes the selected element as the target first and the organization being moved
            // second.
            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, dialogModel.SelectedElement, contextViewModel);

            return null;
        }

        /// <summary>
        /// The context view model is passed twice as operation arguments. A result that is not a
        /// SelectOrganizationDialogModel becomes null through the `as` cast.
        /// </summary>
        public override SelectOrganizationDialogModel QueryDialog(OrganizationBrowserOrganizationViewModel contextViewModel)
        {
            return ViewModelService.InitViewModelByExecuteOperation(QuerySelectOrganizationDialogModelServiceId, QuerySelectOrganizationDialogOperationId, contextViewModel, contextViewModel) as SelectOrganizationDialogModel;
        }

        /// <summary>
        /// Service and operation ids are plain strings, so they must match the registered names
        /// exactly.
        /// </summary>
        private string QuerySelectOrganizationDialogModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.BackstageService";
            }
        }

        private string QuerySelectOrganizationDialogOperationId
        {
            get
            {
                return "QuerySelectOrganizationDialog";
            }
        }

        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices.OrganizationBrowerService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "MoveOrganizationToOrganization";
            }
        }
    }
}
