/*
 * Handles projects and organizations dropped on an organization node and holds the static move
 * helpers that the browser-root drop extension also calls. Each helper keeps only items that have
 * an owner other than the target and asks the user once to confirm. On yes, it runs the matching
 * move operation of the organization browser service synchronously. DropOn calls both helpers in
 * turn and strips the handled kinds from the by-ref drag list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Extensions;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Extensions
{
    public class OrganizationDropExtension : ViewModelDropExtension<OrganizationBrowserOrganizationViewModel>
    {
        public override int Priority => 1;

        public override bool CanHandleDrop(OrganizationBrowserOrganizationViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Same acceptance rule as the root extension: any dragged project or organization is
            // enough.
            return remainingDragViewModels.OfType<OrganizationBrowserProjectViewModel>().Any() ||
                remainingDragViewModels.OfType<OrganizationBrowserOrganizationViewModel>().Any();
        }

        public override void DropOn(OrganizationBrowserOrganizationViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            // The lazy OfType sequence is materialized by ToList inside the helper, before the
            // RemoveAll below changes the list.
            DropProjectOnOrganization(targetViewModel,
                remainingDragViewModels.OfType<OrganizationBrowserProjectViewModel>());
            remainingDragViewModels.RemoveAll(cur => cur is OrganizationBrowserProjectViewModel);

            DropOrganizationOnOrganization(targetViewModel,
                remainingDragViewModels.OfType<OrganizationBrowserOrganizationViewModel>());
            remainingDragViewModels.RemoveAll(cur => cur is OrganizationBrowserOrganizationViewModel);
        }

        internal static void DropProjectOnOrganization(ViewModel targetViewModel, IEnumerable<OrganizationBrowserProjectViewModel> projectDragViewModels)
        {
            // Example: dragging three projects, one already owned by the target (compared ignoring
            // version) and one with no owner, leaves one project to move.
            List<OrganizationBrowserProjectViewModel> movedProjects =
                projectDragViewModels.Where(cur => cur.OwnerEntityId != null && !cur.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId)).ToList();

            // An empty result returns before any prompt, so dropping items onto their current
            // owner shows no dialog.
            if (movedProjects.Count == 0)
            {
                return;
            }

            var caption = LocalizationService.Localize("DragDropStateMachine_Move_ConfirmCaption");
            var question = LocalizationService.Localize("DragDropStateMachine_Move_ConfirmQuestion");
            if (ViewModelService.ViewService.Confirm(question, caption))
            {
                // The move runs synchronously. The filtered projects go in as the input list and
                // an empty array as the second view-model list.
                bool executeAsync = false;
                ViewModelService.ExecuteOperation(OrganizationBrowserModelServiceId, MoveProjectToOrganizationOperationId, targetViewModel, movedProjects, Array.Empty<ViewModel>(),
                    executeAsync);
            }
        }

        internal static void DropOrganizationOnOrganization(ViewModel targetViewModel,
            IEnumerable<OrganizationBrowserOrganizationViewModel> organizationDragViewModels)
        {
            // Same owner filter as for projects, applied to organizations.
            List<OrganizationBrowserOrganizationViewModel> movedOrganizations =
                organizationDragViewModels.Where(cur => cur.OwnerEntityId != null && !cur.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId)).ToList();

            if (movedOrganizations.Count == 0)
            {
                return;
            }

            var caption = LocalizationService.Localize("DragDropStateMachine_Move_ConfirmCaption");
            var question = LocalizationService.Localize("DragDropStateMachine_Move_ConfirmQuestion");
            if (ViewModelService.ViewService.Confirm(question, caption))
            {
                bool executeAsync = false;
                ViewModelService.ExecuteOperation(OrganizationBrowserModelServiceId, MoveOrganizationToOrganizationOperationId,
                    targetViewModel, movedOrganizations, Array.Empty<ViewModel>(), executeAsync);
            }
        }

        /// <summary>
        /// Service and operation identifiers that both helpers pass to ExecuteOperation.
        /// </summary>
        private static string OrganizationBrowserModelServiceId => "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices.OrganizationBrowerService";
        private static string MoveProjectToOrganizationOperationId => "MoveProjectToOrganization";
        private static string MoveOrganizationToOrganizationOperationId => "MoveOrganizationToOrganization";

        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropLocation, DragDropType dropType)
        {
            return false;
        }
    }
}
