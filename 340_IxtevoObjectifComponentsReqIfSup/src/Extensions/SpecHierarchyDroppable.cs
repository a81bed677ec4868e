using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Extensions
{
    /// <summary>
    /// Drag drop functionality for Specification Hierachy view model.
    /// This droppable operates on the all spec hierarchies tree (not only select spec tree).
    /// </summary>
    public class SpecHierarchyDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        private static readonly string RequirementEntityName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private static readonly string SpecificationEntityName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification";
        private static readonly string SpecHierarchyEntityName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy";

        /// <inheritdoc/>
        public override bool IsDraggable(ViewModel dragViewModel, DragDropType dropType)
        {
            return this.IsSpecHierarchy(dragViewModel);
        }

        /// <inheritdoc/>
        public override bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return this.IsDroppableAboveOrBelow(dragViewModel, targetViewModel, dropType);
        }

        /// <inheritdoc/>
        public override bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return this.IsDroppableAboveOrBelow(dragViewModel, targetViewModel, dropType);
        }

        private bool IsDroppableAboveOrBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // only move is allowed (no copy)
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            // target must always be a hierarchy
            if (!this.IsSpecHierarchy(targetViewModel))
            {
                return false;
            }

            // drag element is either hierarchy or requirement
            var isDragSpecHierarchy = this.IsSpecHierarchy(dragViewModel);
            // A hierarchy check comes first, so an item is never counted as both a hierarchy and a
            // requirement.
            var isDragRequirement = !isDragSpecHierarchy && this.IsRequirement(dragViewModel);
            if (!isDragSpecHierarchy && !isDragRequirement)
            {
                return false;
            }

            // a requirement must be allowed to be related to the target hierarchy
            if (isDragRequirement)
            {
                return DragDropElementExtensions.CanCreateRelationship(targetViewModel.EntityId, dragViewModel.EntityId, "SpecHierarchy");
            }

            // the dragged hierarchy needs write access, as does the target (same parent) or the target's parent
            if (!dragViewModel.HasWriteAccessKind)
            {
                return false;
            }

            // Siblings are reordered within the same parent, so the target's write access is
            // enough. Otherwise the item is inserted under the target's parent, which then needs
            // write access.
            return dragViewModel.ParentViewModel == targetViewModel.ParentViewModel
                ? targetViewModel.HasWriteAccessKind
                : targetViewModel.ParentViewModel.HasWriteAccessKind;
        }

        /// <inheritdoc/>
        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Moving an item onto its own parent would change nothing, so the drop is refused.
            // Version is ignored, so a newer copy of the same parent still counts as the same.
            if (dropType == DragDropType.Move && dragViewModel.ParentViewModel.EntityId != null && dragViewModel.ParentViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            if (!this.IsSpecHierarchy(dragViewModel))
            {
                return false;
            }

            if (!this.IsSpecHierarchy(targetViewModel) && !this.IsSpecification(targetViewModel))
            {
                return false;
            }

            // A move is accepted without a relationship check, while a copy needs a new
            // relationship and must pass it.
            return dropType == DragDropType.Move || DragDropElementExtensions.CanCreateRelationship(targetViewModel.EntityId, dragViewModel.EntityId, "SpecHierarchy");
        }

        /// <inheritdoc/>
        public override bool IsCopyAllowed
        {
            get
            {
                // we allow copy of spec hierarchies on the all spec hierarchy tree
                return true;
            }
        }

        private bool IsRequirement(ViewModel viewModel)
        {
            return viewModel.IsEntity(RequirementEntityName);
        }

        private bool IsSpecification(ViewModel viewModel)
        {
            return viewModel.IsEntity(SpecificationEntityName);
        }

        private bool IsSpecHierarchy(ViewModel viewModel)
        {
            return viewModel.IsEntity(SpecHierarchyEntityName);
        }

        /// <inheritdoc/>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // We need always write access to the requirement that has been dragged because the requirement is being moved (removed from old parent and added to new parent).
            if (this.IsRequirement(dragViewModel))
            {
                return AccessKind.Write;
            }

            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }

        /// <inheritdoc/>
        public override AccessKind GetRequiredDragViewModelAccessKindForMoveAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // We need always write access to the requirement that has been dragged because the requirement is being moved (removed from old parent and added to new parent).
            if (this.IsRequirement(dragViewModel))
            {
                return AccessKind.Write;
            }

            return base.GetRequiredDragViewModelAccessKindForMoveAbove(dragViewModel, targetViewModel, dropType);
        }

        /// <inheritdoc/>
        public override AccessKind GetRequiredDragViewModelAccessKindForMoveBelow(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // We need always write access to the requirement that has been dragged because the requirement is being moved (removed from old parent and added to new parent).
            if (this.IsRequirement(dragViewModel))
            {
                return AccessKind.Write;
            }

            return base.GetRequiredDragViewModelAccessKindForMoveBelow(dragViewModel, targetViewModel, dropType);
        }
    }
}
