/*
 * Decides whether a hierarchical query dragged in a tree may be dropped onto another node. It
 * handles moves to a package or element group, copies out of a pattern and drops onto a pattern,
 * and it allows copying. It also raises the access needed on the dragged query when the target is
 * an element group.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions
{
    /// <summary>
    /// Diese Klasse ist für die DragAndDrop-Operationen zwischen den SystemHierarchicalQueryViewModels zuständig, innerhalb des Package-Browsers
    /// </summary>
    public class TreeViewHierarchicalQueryDroppable : ViewModelDroppable<SystemHierarchicalQueryViewModel, ViewModel>
    {
        public override bool IsDroppableOn(SystemHierarchicalQueryViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A drop onto the query's current owner is refused, with the entity ids compared
            // ignoring version.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // Since && binds tighter than ||, this reads: movable to the target and either a move
            // or a query under a pattern, or else a pattern target with a readable query and a
            // writable target. For example, a copy onto a package from outside a pattern fails.
            return (dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel)
                   && (dropType == DragDropType.Move
                       || dragViewModel.ParentViewModel != null && dragViewModel.ParentViewModel.IsViewModel("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")))
                   || targetViewModel.IsViewModel("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")
                   && dragViewModel.HasReadAccessKind
                   && targetViewModel.HasWriteAccessKind;
        }

        
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Moving into an element group needs write access on the dragged query; other targets
            // fall back to the base rule.
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Write;
            }

            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }

        public override bool IsCopyAllowed => true;
    }
}
