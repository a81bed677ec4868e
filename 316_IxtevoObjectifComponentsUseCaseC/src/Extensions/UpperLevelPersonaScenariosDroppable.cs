using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    /// <summary>
    /// Scenario steps can be reordered only among steps that share the same parent.
    /// </summary>
    public class ListViewScenarioStepDroppable: ListViewDroppable<UseCaseFlowStepViewModel>
    {
        private bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            // Dropping next to anything other than a flow step is refused.
            if (!(targetViewModel is UseCaseFlowStepViewModel target))
            {
                return false;
            }

            // Parents are compared by reference, so a step cannot be moved into another flow or
            // scenario.
            return target.ParentViewModel == dragViewModel.ParentViewModel;
        }

        /// <inheritdoc/>
        public override bool IsDroppableAbove(UseCaseFlowStepViewModel dragViewModel, ViewModel targetViewModel)
        {
            return IsDroppable(dragViewModel, targetViewModel);
        }

        /// <inheritdoc/>
        public override bool IsDroppableBelow(UseCaseFlowStepViewModel dragViewModel, ViewModel targetViewModel)
        {
            return IsDroppable(dragViewModel, targetViewModel);
        }

        /// <inheritdoc/>
        public override void OnAfterDrop(UseCaseFlowStepViewModel dragViewModel, ViewModel targetViewModel)
        {
            // This only reads the parents and changes nothing after a drop.
            if (dragViewModel.ParentViewModel is UseCaseFlowStepViewModel sourceScenario && 
                targetViewModel.ParentViewModel is UseCaseFlowStepViewModel targetScenario)
            {
                var parent = targetViewModel.ParentViewModel;
            }
        }
        
    }

    /// <summary>
    /// A TreeViewPersonaScenarioDroppable for dropping persona scenario view model into another persona scenario view model 
    /// on a tree view.
    /// </summary>
    public class TreeViewPersonaScenarioDroppable : ViewModelDroppable<PersonaScenarioViewModel, ViewModel>
    {
        /// <summary>
        /// Gets a value whether or not the persona scenario view model can be dropped onto given view model.
        /// </summary>
        /// <param name="dragViewModel">The dragged persona scenario view model.</param>
        /// <param name="targetViewModel">The view model onto which the drop action is made.</param>
        /// <param name="dropType">The type of the drag drop operation.</param>
        /// <returns>True, if dropping is allowed, otherwise false.</returns>
        public override bool IsDroppableOn(PersonaScenarioViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Dropping onto its current owner would move a scenario to where it already is, so it
            // is refused. A scenario with no owner skips this check.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                //The scenario cannot be dropped onto its own owner.
                return false;
            }
            // Any other target is allowed only where the scenario itself could be moved onto that
            // package or element group.
            return dragViewModel.CanExecuteMoveOnPackageOrElementGroup(targetViewModel);
        }

        /// <inheritdoc/>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Moving into an element group in a tree requires write access to the dragged
            // scenario; other targets use the base rule.
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Write;
            }
            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }
    }
}
