/*
 * Controls tree drops of an internal block diagram: it can never be moved, and it can be copied
 * only onto a block that owns it.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class TreeViewInternalBlockDiagramIsDroppable : TreeViewDiagramDroppable<InternalBlockDiagramViewModel, ViewModel>
    {
        private const string BlockViewName = "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockViewModel";

        /// <summary>
        /// Moving is disabled outright, so the only drop outcome this class can permit is a copy.
        /// </summary>
        public override bool IsDiagramMoveAllowed => false;

        /// <summary>
        /// Names the view model type for the created link as a string.
        /// </summary>
        public override string CreatedLinkViewModelType => "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagramReference";

        public override bool CanExecuteDiagramCopy(InternalBlockDiagramViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Unlike the other droppables here, an owned diagram may be copied only onto its own
            // owner; any other target fails. A diagram with no owner skips this check.
            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // The copy also needs read access to the diagram, write access to the target, and a
            // functional-scope right to create the diagram's entity type.
            return targetViewModel.IsViewModel(BlockViewName) && (dragViewModel.HasReadAccessKind && targetViewModel.HasWriteAccessKind && dragViewModel.EntityId.EntityTypeId.HasFunctionalScopeRightToCreate());
        }
    }
}
