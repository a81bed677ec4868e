/*
 * Handles dropping kanban element view models onto a state group of the element kanban board pane
 * and builds the confirmation shown before the drop. DropOn first checks that every dragged
 * element allows a state change. If so, it sends the target group followed by the dragged items to
 * a model-service operation, with a busy cursor shown while that call runs. The confirmation
 * caption, question and icon are chosen from the dragged items and the target group. The question
 * and icon compare the group's current element count plus one against its work-in-progress limit.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    /// <summary>
    /// Extension for moving an <see cref="ElementKanbanBoardPaneElementViewModel"/> via drag and drop.
    /// </summary>
    public class ElementKanbanBoardDropExtension : ViewModelDropExtension<ElementKanbanBoardPaneStateGroupViewModel>
    {
        /// <summary>
        /// Service and operation identifiers passed to ExecuteOperation in DropOn; the actual move
        /// is carried out by that operation.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.ElementKanbanBoardService";
        private const string OperationId = "DropElementOnState";

        /// <summary>
        /// Pane owning the target group, reassigned at the start of every DropOn and passed as the
        /// operation context; it is null when the parent is not an ElementKanbanBoardPaneModel.
        /// </summary>
        private ElementKanbanBoardPaneModel _elementKanbanBoardPane;

        /// <inheritdoc/>
        public override bool CanHandleDrop(ElementKanbanBoardPaneStateGroupViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Every drop is accepted here; rejection for missing rights is reported later, inside
            // DropOn.
            return true;
        }

        /// <inheritdoc/>
        public override void DropOn(ElementKanbanBoardPaneStateGroupViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            _elementKanbanBoardPane = targetViewModel.ParentViewModel as ElementKanbanBoardPaneModel;

            var dragViewModels = remainingDragViewModels;
            // An empty drag list is treated like a missing right: the list is cleared, an
            // InsufficientAccessRightsException for ChangeState is reported, and no operation
            // runs.
            if (!dragViewModels.Any() || !dragViewModels.All(HasChangeStateRight))
            {
                // Emptying the ref list tells the caller that nothing is left to drop.
                remainingDragViewModels = [];
                ErrorProvider.Instance.AddError(new InsufficientAccessRightsException(AccessKind.ChangeState, AccessKind.None));
                return;
            }

            try
            {
                // The finally block resets this cursor even when ExecuteOperation throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ElementKanbanBoardPaneModel));

                // The target goes first, so dragging two elements sends the list [group, element1,
                // element2].
                var viewModels = new List<ViewModel>();
                viewModels.Add(targetViewModel);
                viewModels.AddRange(dragViewModels);

                ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    OperationId,
                    _elementKanbanBoardPane,
                    viewModels,
                    [],
                    [],
                    false,
                    null);
            }
            finally
            {
                // Cleared in finally, so the dragged items count as consumed whether or not the
                // operation succeeded.
                remainingDragViewModels = [];
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Items that are not kanban element view models pass. Elements pass when their access kind
        /// is None or includes the ChangeState flag.
        /// </summary>
        private bool HasChangeStateRight(ViewModel viewModel)
        {
            if (viewModel is not ElementKanbanBoardPaneElementViewModel elementKanbanBoardPaneElement)
            {
                return true;
            }

            return elementKanbanBoardPaneElement.ElementAccessKind == AccessKind.None ||
                    elementKanbanBoardPaneElement.ElementAccessKind.HasFlag(AccessKind.ChangeState);
        }

        /// <inheritdoc/>
        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragAndDrop.DragDropLocation dragDropPosition, DragAndDrop.DragDropType dropType)
        {
            // Confirmation can always be given for this drop.
            return true;
        }

        /// <inheritdoc/>
        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // Any dragged item selects the kanban caption; an empty list falls back to the base
            // caption.
            if (remainingDragViewModels.Any())
            {
                return LocalizationService.Localize("ElementKanbanBoard_Elements_To_StateGroup_ConfirmCaption");
            }

            return base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <inheritdoc/>
        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var dragViewModels = remainingDragViewModels;
            // For targets other than a pane state group, the question is empty rather than the
            // base question.
            if (targetViewModel is not ElementKanbanBoardPaneStateGroupViewModel targetStateGroup)
            {
                return string.Empty;
            }

            if (dragViewModels.Any())
            {
                // The state machine comes from the current state of the first dragged element. Its
                // states are ordered by Position, and the first whose name is in the group's
                // StateNames is named in the question.
                var dragViewModel = dragViewModels.First() as ElementKanbanBoardPaneElementViewModel;
                var targetState = ViewModelService.QueryViewModel<StateViewModel>(dragViewModel.CurrentStateId, 0, null).StateMachineId;
                var targetStateMachine = ViewModelService.QueryViewModel<AvailableStateMachineViewModel>(targetState, 0, null);

                var targetStateInMachine = targetStateMachine.States
                    .OrderBy(sms => sms.Position)
                    .FirstOrDefault(sms => targetStateGroup.StateNames.Contains(sms.Name));

                // With several elements, the plural question is used without any limit check. A
                // single element also gets a limit check when the group defines one.
                if(dragViewModels.Count() > 1)
                {
                    return string.Format(LocalizationService.Localize("ElementKanbanBoard_Elements_To_StateGroup_ConfirmQuestion"), targetStateInMachine.Name);
                }
                else
                {
                    if (!targetStateGroup.HasDefinedWiPLimit)
                    {
                        return string.Format(LocalizationService.Localize("ElementKanbanBoard_Element_To_StateGroup_ConfirmQuestion"), targetStateInMachine.Name);
                    }
                    else
                    {
                        // Counts the pane's elements whose current state name is one of the
                        // group's states and adds one for the dropped element; with a limit of 3
                        // and 3 elements already there, 4 > 3 selects the overstepped question.
                        var wipLimitNotExceeded = ((targetStateGroup.ParentViewModel as ElementKanbanBoardPaneModel).Elements.Where(el => targetStateGroup.StateNames.Contains(el.CurrentStateName)).OrderBy(el => el.Name).Count() + 1) <= targetStateGroup.WorkInProgressLimit;
                        return wipLimitNotExceeded
                            ? string.Format(LocalizationService.Localize("ElementKanbanBoard_Element_To_StateGroup_ConfirmQuestion"), targetStateInMachine.Name)
                            : string.Format(LocalizationService.Localize("ElementKanbanBoard_Element_To_StateGroup_WiPLimitOversteped_ConfirmQuestion"), targetStateInMachine.Name);
                    }
                }
            }

            return base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <inheritdoc/>
        public override ConfirmImage GetConfirmIcon(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // Non-group targets and empty drag lists get the plain question icon.
            if (targetViewModel is not ElementKanbanBoardPaneStateGroupViewModel targetStateGroup || !remainingDragViewModels.Any())
            {
                return ConfirmImage.Question;
            }

            var el = (targetStateGroup.ParentViewModel as ElementKanbanBoardPaneModel).Elements.Where(el => targetStateGroup.StateNames.Contains(el.CurrentStateName)).OrderBy(el => el.Name);
            // This uses the same count as the question and also adds only one, whatever the number
            // of dragged items; with a limit of 5 and 5 elements, 6 > 5 gives the exclamation
            // icon.
            var hasElups = targetStateGroup.HasDefinedWiPLimit && (el.Count() + 1) > targetStateGroup.WorkInProgressLimit;

            return hasElups ? ConfirmImage.Exclamation : ConfirmImage.Question;
        }
    }
}
