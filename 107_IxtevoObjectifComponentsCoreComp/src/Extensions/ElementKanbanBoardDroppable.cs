/*
 * Decides whether a kanban element may be dragged and onto which state group it may be dropped. A
 * drop is allowed only within the same top-most pane. The target group must name a state of the
 * element's current state machine, and that state must be reachable from the element's current
 * state. Copying is disallowed: a move needs ChangeState on the element and Write on the target.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    /// <summary>
    /// Provides move-only and no-copy <see cref="IViewModelDroppable"/> facilities.
    /// </summary>
    /// <remarks>
    /// This DnD type is for use with <see cref="ElementKanbanBoardPaneElementViewModel"/>
    /// </remarks>
    public class ElementKanbanBoardDroppable : ViewModelDroppable<ElementKanbanBoardPaneElementViewModel, ElementKanbanBoardPaneStateGroupViewModel>
    {
        /// <inheritdoc/>
        public override bool IsDraggable(ElementKanbanBoardPaneElementViewModel dragViewModel, DragDropType dropType)
        {
            // Only elements whose top-most view model is the kanban pane can be dragged.
            return dragViewModel != null && dragViewModel.TopMostViewModel is ElementKanbanBoardPaneModel && dragViewModel != null;
        }

        /// <inheritdoc/>
        public override bool IsDroppableOn(ElementKanbanBoardPaneElementViewModel dragViewModel, ElementKanbanBoardPaneStateGroupViewModel targetViewModel, DragDropType dropType)
        {
            // Reference comparison, so dropping onto a group of a different board is refused.
            if (dragViewModel.TopMostViewModel != targetViewModel.TopMostViewModel)
            {
                return false;
            }

            // Reading the current-state id and checking the transition must both succeed.
            if (TryGetCurrentStateId(dragViewModel, out var currentStateId) && IsTransitionToStateAllowed(currentStateId, targetViewModel, dragViewModel.StereoTypeId.Id))
            {
                return true;
            }

            return false;
        }

        private bool IsTransitionToStateAllowed(EntityId currentStateId, ElementKanbanBoardPaneStateGroupViewModel targetViewModel, string stereoTypeId)
        {
            // Cached lookup by state id and the element's stereotype id. The transition is refused
            // when no StateViewModel is found or its parent is not a state machine.
            if (ApplicationService.WorkspaceMenu.GetStateByIdFromCache(currentStateId, stereoTypeId) is not StateViewModel currentState)
            {
                return false;
            }

            if (currentState.ParentViewModel is not AvailableStateMachineViewModel currentStateMachine)
            {
                return false;
            }

            var allowedStates = (ApplicationService.WorkspaceMenu.GetStateByIdFromCache(currentStateId, stereoTypeId) as StateViewModel).GetAccessibleStates();

            // The first of the group's StateNames, in the group's own order, that names a state of
            // the current machine becomes the target. For example, a group [Review, Done] whose
            // machine has only Done gives Done.
            var targetStateName = targetViewModel.StateNames.FirstOrDefault(s => currentStateMachine.States.OrderBy(sms => sms.Position).Any(sms => sms.Name == s));
            if (string.IsNullOrEmpty(targetStateName))
            {
                return false;
            }

            // The drop is allowed only if the target name exactly matches a state reachable from
            // the current one (ordinal, case-sensitive comparison).
            return allowedStates.Any(s => s.Name.Equals(targetStateName));
        }

        /// <summary>
        /// Reads the public CurrentStateId property by reflection. It returns true whenever the
        /// property exists, even when its value is null or not an EntityId; currentStateId is then
        /// null.
        /// </summary>
        private bool TryGetCurrentStateId(ViewModel contextViewModel, out EntityId currentStateId)
        {
            currentStateId = null;
            var names = new List<string> { "CurrentStateId" };
            foreach (var name in names)
            {
                var currentStatePropertyInfo = contextViewModel.GetType().GetProperty(name);
                if (currentStatePropertyInfo != null)
                {
                    currentStateId = currentStatePropertyInfo.GetValue(contextViewModel) as EntityId;
                    return true;
                }
            }
            return false;
        }

        /// <inheritdoc/>
        public override bool IsCopyAllowed => false;

        /// <inheritdoc/>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A move needs the ChangeState right on the dragged element.
            return AccessKind.ChangeState;
        }

        /// <inheritdoc/>
        public override AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A move needs the Write right on the target group.
            return AccessKind.Write;
        }
    }
}
