/*
 * Decides whether a dragged project node may be moved within the organization browser.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Extensions
{
    public class ProjectDroppableExtension : ViewModelDroppable<OrganizationBrowserProjectViewModel, ViewModel>
    {
        public override bool IsDroppableOn(OrganizationBrowserProjectViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            //only interested in move
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            //entity already in target context?
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // Projects cannot be dropped onto projects. Only organizations or the browser root
            // accept them, and any other target yields false.
            if (targetViewModel is OrganizationBrowserProjectViewModel)
            {
                return false;
            }

            if (targetViewModel is OrganizationBrowserOrganizationViewModel)
            {
                return true;
            }

            if (targetViewModel is OrganizationBrowserViewModel)
            {
                return true;
            }

            return false;
        }
    }
}
