/*
 * Allows copying a resource pool onto an organization in the same context; any other drag is
 * refused.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Extensions
{
    public class ResourcePoolDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            //only interested in copy
            if (dropType != DragDropType.Copy)
            {
                return false;
            }

            //drag only interested in ResourcePool
            if (dragViewModel.EntityId?.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool")
            {
                return false;
            }

            //target only allows ressource pool in an organization
            if (targetViewModel.EntityId?.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
            {
                return false;
            }

            // Both EntityIds are non-null here, because the checks above rejected null ones. A
            // pool from another context returns false.
            return dragViewModel.EntityId.ContextId == targetViewModel.EntityId.ContextId;
        }

        public override bool IsCopyAllowed => true;
    }
}
