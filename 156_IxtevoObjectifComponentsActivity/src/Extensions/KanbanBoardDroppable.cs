/*
 * Decides whether a board requirement view model may be dragged onto a Kanban board column.
 * Dragging needs the item to sit under a KanbanBoardPaneModel. Dropping needs a requirement-type
 * entity, the same top-most view model as the target, and a transition in the active project's
 * state machine from the item's current state to a state of the target column. Copy is disallowed.
 * Move drops check change-state access on the item's current state context entity when one is set.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    using System;
    using System.Linq;
    using System.Reflection;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class KanbanBoardDroppable : ViewModelDroppable<UserStoryBoardRealizeRequirementViewModel, KanbanBoardPaneStateGroupViewModel>
    {
        public override bool IsDraggable(UserStoryBoardRealizeRequirementViewModel dragViewModel, DragDropType dropType)
        {
            return dragViewModel != null
                   && dragViewModel.TopMostViewModel is KanbanBoardPaneModel
                   && dragViewModel != null;
        }

        protected override bool CanExecuteDropOnMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // When a current state context entity is set, its change-state access alone decides;
            // otherwise the base rule applies.
            var contextEntityId = (dragViewModel as UserStoryBoardRealizeRequirementViewModel).CurrentStateContextEntityId;
            if (contextEntityId != null)
            {
                return contextEntityId.HasChangeStateAccessKind();
            }

            return base.CanExecuteDropOnMove(dragViewModel, targetViewModel, dropType);
        }

        public override bool IsDroppableOn(UserStoryBoardRealizeRequirementViewModel dragViewModel, KanbanBoardPaneStateGroupViewModel targetViewModel, DragDropType dropType)
        {
            if (this.IsRequirement(dragViewModel) == false)
            {
                return false;
            }

            // Reference comparison, so an item from another board or pane tree is rejected.
            if (dragViewModel.TopMostViewModel != targetViewModel.TopMostViewModel)
            {
                return false;
            }
            if (TryGetCurrentStateId(dragViewModel, out var currentStateId) && this.IsTransitionToStateAllowed(currentStateId, targetViewModel))
            {
                return true;
            }

            return false;
        }
        private bool IsTransitionToStateAllowed(EntityId currentStateId, KanbanBoardPaneStateGroupViewModel targetViewModel)
        {
            // Without an active project no transition can be checked, so the drop is refused.
            if (!(CoreComponent.CoreViewServices.WorkspaceService.GetActiveProject() is ProjectViewModel project))
            {
                return false;
            }

            // The state machine is found by searching the project's machines for one containing
            // the current state id; if none contains it, the drop is refused.
            var currentStateMachine =
                project.AvailableStateMachines.FirstOrDefault(sm => sm.States.Any(s => s.EntityId == currentStateId));
            if (currentStateMachine == null)
            {
                return false;
            }
            // FirstOrDefault finds the state here, because the machine was chosen for containing
            // it.
            var transitionToStates =
                currentStateMachine.States.FirstOrDefault(s => s.EntityId == currentStateId)
                    .GetAccessibleStates();

            // Takes the first name in the column's list that the machine also contains. The
            // ordering does not change the result of Any. If no name matches, targetStateName is
            // null and the Equals check below fails.
            var targetStateName = targetViewModel.StateNames.FirstOrDefault(s =>
                currentStateMachine.States.OrderBy(sms => sms.Position)
                    .Any(sms => sms.Name == s));

            return transitionToStates.Any(s => s.Name.Equals(targetStateName));
        }

        private bool TryGetCurrentStateId(ViewModel contextViewModel, out EntityId currentStateId)
        {
            currentStateId = null;

            // Tried in this order; the first property that exists wins.
            var propNames = new[] { "CurrentStateId", "RequirementCurrentStateId" };
            foreach (var propName in propNames)
            {
                var property = contextViewModel.GetType().GetProperty(propName);
                if (property != null)
                {
                    // Returns true once the property exists, even if its value is null or not an
                    // EntityId; currentStateId is then null, and the transition check finds no
                    // matching machine.
                    currentStateId = property.GetValue(contextViewModel, null) as EntityId;
                    return true;
                }
            }

            return false;
        }

        private bool IsRequirement(ViewModel viewModel)
        {
            try
            {
                // True only for Requirement, ActivityRealizeReqRship and RequirementReference
                // entity ids. Any exception reading EntityId makes it false.
                return viewModel.EntityId != null
                       && (viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"
                           || viewModel.EntityId != null
                           && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship"
                           || viewModel.EntityId != null
                           && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copy drops are switched off for every item.
        /// </summary>
        public override bool IsCopyAllowed => false;
    }
}
