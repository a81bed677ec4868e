/*
 * Lets the organization browser root accept dropped projects and organizations, passing each kind
 * to the shared move helpers of OrganizationDropExtension with the browser as target.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Extensions;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Extensions
{
    public class OrganizationBrowserDropExtension : ViewModelDropExtension<OrganizationBrowserViewModel>
    {
        public override int Priority => 1;

        public override bool CanHandleDrop(OrganizationBrowserViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // True if at least one project or organization is among the remaining dragged items;
            // location and drop type are ignored.
            return remainingDragViewModels.OfType<OrganizationBrowserProjectViewModel>().Any() ||
                remainingDragViewModels.OfType<OrganizationBrowserOrganizationViewModel>().Any();
        }

        public override void DropOn(OrganizationBrowserViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            // Projects are handled first, then organizations. Each helper asks for confirmation
            // separately, so a mixed drag can prompt twice.
            OrganizationDropExtension.DropProjectOnOrganization(targetViewModel,
                remainingDragViewModels.OfType<OrganizationBrowserProjectViewModel>());

            // Items of the handled kind leave the by-ref list whether or not they were moved or
            // confirmed, so only other kinds remain for the caller.
            remainingDragViewModels.RemoveAll(cur => cur is OrganizationBrowserProjectViewModel);

            OrganizationDropExtension.DropOrganizationOnOrganization(targetViewModel,
                remainingDragViewModels.OfType<OrganizationBrowserOrganizationViewModel>());

            remainingDragViewModels.RemoveAll(cur => cur is OrganizationBrowserOrganizationViewModel);
        }

        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropLocation, DragDropType dropType)
        {
            return false;
        }
    }
}
