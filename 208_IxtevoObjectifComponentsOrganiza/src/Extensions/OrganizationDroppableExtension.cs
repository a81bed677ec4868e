/*
 * Decides whether a dragged organization node may be moved onto a target view model in the
 * browser.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Extensions
{
    public class OrganizationDroppableExtension : ViewModelDroppable<OrganizationBrowserOrganizationViewModel, ViewModel>
    {
        public override bool IsDroppableOn(OrganizationBrowserOrganizationViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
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

            //organization cannot be moved into itself
            if (ReferenceEquals(dragViewModel, targetViewModel) || (dragViewModel.EntityId != null && dragViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId)))
            {
                return false;
            }

            // Only the browser root or another organization can receive it. For example, a project
            // node as target ends at false.
            if (targetViewModel is OrganizationBrowserViewModel || targetViewModel is OrganizationBrowserOrganizationViewModel)
            { 
                return true;
            }

            return false;
        }
    }
}
