/*
 * Decides whether one dragged view model may be dropped onto a pattern view group. The drag item
 * must be readable. The target's enclosing pattern view model must exist and be writable. If the
 * drag item sits under a pattern, it must be the same pattern. The drag item must have an entity
 * type that is not a pattern navigation bar item type, and its runtime type must be listed among
 * the valid navigation bar view model types. A move requires ChangeState access on the dragged
 * item.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Extensions
{
    /// <summary>
    /// Allows dragging and dropping a navigation bar item to a other part of the HSP 
    /// </summary>
    public class PatternViewGroupDroppable : ViewModelDroppable<ViewModel, PatternViewGroupViewModel>
    {
        /// <summary>
        /// Full type name used to look up the enclosing pattern view model through
        /// FindParentViewModel.
        /// </summary>
        private static readonly string PatternViewModelType = "Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel";

        public override bool IsDroppableOn(ViewModel dragViewModel, PatternViewGroupViewModel targetViewModel, DragDropType dropType)
        {
            if (!dragViewModel.HasReadAccessKind)
            {
                return false;
            }

            //-:cnd:noCoverage
            ViewModel patternViewModel = ViewModelNavigationService.FindParentViewModel(targetViewModel, PatternViewModelType);
            if (patternViewModel == null || !patternViewModel.HasWriteAccessKind)
            {
                return false;
            }

            ViewModel dragPatternViewModel = ViewModelNavigationService.FindParentViewModel(dragViewModel, PatternViewModelType);
            // A drag item with no pattern ancestor passes this check; only a drag from a different
            // pattern, compared by Id, is refused.
            if (dragPatternViewModel != null && dragPatternViewModel.Id != patternViewModel.Id)
            {
                return false;
            }
            //+:cnd:noCoverage

            var dragEntityType = dragViewModel.EntityId?.EntityTypeId;
            if (dragEntityType == null)
            {
                return false;
            }

            if (NavigationBarTypes.PatternNavigationBarItemTypes.Contains(dragEntityType))
            {
                return false;
            }

            //-:cnd:noCoverage
            string dragViewModelType = dragViewModel.GetType().FullName;
            // All is true when no listed type name equals the drag item's full runtime type name,
            // and the drop is then refused. If the list is empty, All returns true, so every drag
            // item is refused.
            bool needsAllNavigationBarTypes = NavigationBarTypes.GetValidNavigationBarViewModelTypes().All(type => type != dragViewModelType);
            if (needsAllNavigationBarTypes)
            {
                return false;
            }
            //+:cnd:noCoverage

            return true;
        }

        /// <summary>
        /// Returns ChangeState for every argument.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            //-:cnd:noCoverage
            return AccessKind.ChangeState;
            //+:cnd:noCoverage
        }

    }
}
