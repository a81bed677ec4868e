/*
 * Moves requirement-like view models dropped onto a Kanban board state-group column by calling a
 * board service operation. It also supplies the confirmation caption, question and icon for that
 * drop. GetRequirementViewModels merges three ActivityRealizeDropExtension filters and is reused
 * by CanHandleDrop, IsRequirement and the confirm methods. DropOn first checks change-state rights
 * on every matching item, and whether it fails or succeeds it strips all requirement items from
 * the drag list. The question and icon compare the requirements already in the column's states,
 * plus one, against the column's work-in-progress limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

    public class KanbanBoardDropExtension : ViewModelDropExtension<KanbanBoardPaneStateGroupViewModel>
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.KanbanBoardService";
        private const string OperationId = "DropRequirementsOnState";

        /// <summary>
        /// Location and drop type are ignored; the drop is accepted whenever at least one item
        /// passes the combined filter.
        /// </summary>
        public override bool CanHandleDrop(KanbanBoardPaneStateGroupViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return this.GetRequirementViewModels(remainingDragViewModels).Any();
        }

        public override void DropOn(KanbanBoardPaneStateGroupViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var requirmentViewModels = this.GetRequirementViewModels(remainingDragViewModels);

            // All or nothing: if any single item lacks the change-state right, nothing is moved
            // and one access error is reported. An empty list takes this path as well.
            if (!requirmentViewModels.Any() || !requirmentViewModels.All(HasChangeStateRight))
            {
                // The requirement items are consumed even on failure; other items stay in the
                // list.
                remainingDragViewModels.RemoveAll(IsRequirement);
                ErrorProvider.Instance.AddError(new InsufficientAccessRightsException(AccessKind.ChangeState, AccessKind.None));
                return;
            }

            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ActivityRealizeActivityViewModel));
                // Parameter order is the target column first, then the requirement items. The
                // board is passed separately as the operation's context.
                var parametersViewModels = new List<ViewModel>();
                parametersViewModels.Add(targetViewModel);
                parametersViewModels.AddRange(requirmentViewModels);

                // The `as` cast yields null when the column's parent is not a
                // KanbanBoardPaneModel, and that null is passed to the operation unchanged.
                var boardViewModel = targetViewModel.ParentViewModel as KanbanBoardPaneModel;

                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, boardViewModel, parametersViewModels, Enumerable.Empty<ViewModel>(), false);
            }
            finally
            {
                // In finally, so the requirement items are removed even when the operation throws.
                remainingDragViewModels.RemoveAll(IsRequirement);
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Wraps the single item in an array so the same three-way filter decides.
        /// </summary>
        private bool IsRequirement(ViewModel viewModel)
        {
            return this.GetRequirementViewModels(new[] { viewModel }).Any();
        }
        /// <summary>
        /// Items that are not board requirement view models always pass. Board items pass when
        /// their access kind is None or carries the ChangeState flag. A value of None counts as
        /// allowed.
        /// </summary>
        private bool HasChangeStateRight(ViewModel viewModel)
        {
            var userStoryBoardViewModel = viewModel as UserStoryBoardRealizeRequirementViewModel;
            if (userStoryBoardViewModel == null)
            {
                return true;
            }

            return (userStoryBoardViewModel.RequirementElementAccessKind==AccessKind.None || userStoryBoardViewModel.RequirementElementAccessKind.HasFlag(AccessKind.ChangeState));
        }

        /// <summary>
        /// The three filter results are appended one after another and are not deduplicated.
        /// </summary>
        private IEnumerable<ViewModel> GetRequirementViewModels(IEnumerable<ViewModel> viewModels)
        {
            var viewModelList = ActivityRealizeDropExtension.GetRequirementViewModels(viewModels).ToList();
            viewModelList.AddRange(ActivityRealizeDropExtension.GetRequirementReferencingViewModels(viewModels));
            viewModelList.AddRange(ActivityRealizeDropExtension.GetRealizeViewModels(viewModels));

            return viewModelList;
        }

        /// <summary>
        /// Confirmation is enabled for every input.
        /// </summary>
        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return true;
        }

        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var requirementViewModels = GetRequirementViewModels(remainingDragViewModels);

            if (requirementViewModels.Any())
            {
                return LocalizationService.Localize("KanbanBoard_Requirements_To_StateGroup_ConfirmCaption");
            }
            else
            {
                return base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
            }
        }

        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var requirementViewModels = GetRequirementViewModels(remainingDragViewModels);
            // If the target is not a state group, the question is an empty string, even when
            // requirement items are present.
            var targetStateGroup = targetViewModel as KanbanBoardPaneStateGroupViewModel;
            if (targetStateGroup == null)
            {
                return string.Empty;
            }

            if (requirementViewModels.Any())
            {
                // Names the first state, by position, of the first item's state machine that
                // belongs to the target column; no state name is shown when the first item is not
                // a board requirement view model or no such state exists.
                var firstBoardRequirement = requirementViewModels.First() as UserStoryBoardRealizeRequirementViewModel;
                var sourceStateNode = firstBoardRequirement == null ? null : ViewModelService.QueryViewModel<AvailableStateMachineViewModel>(
                    ViewModelService.QueryViewModel<UserStoryBoardStateViewModel>(
                        firstBoardRequirement
                            .RequirementCurrentStateId, 0, null).StateMachineId, 0, null)
                    .States.OrderBy(sms => sms.Position).FirstOrDefault(sms => targetStateGroup.StateNames.Contains(sms.Name));
                // With more than one item the plural question is used and the WiP limit is not
                // checked.
                if (requirementViewModels.Count() > 1)
                {
                    return string.Format(LocalizationService.Localize("KanbanBoard_Requirements_To_StateGroup_ConfirmQuestion"), sourceStateNode?.Name);
                }
                else if (!targetStateGroup.HasDefinedWiPLimit)
                {
                    return string.Format(LocalizationService.Localize("KanbanBoard_Requirement_To_StateGroup_ConfirmQuestion"), sourceStateNode?.Name);
                }
                else
                {
                    // Counts the board's requirements whose current state belongs to this column;
                    // the ordering does not affect the count. With a limit of 3 and 3 items
                    // already in the column, 3+1 > 3 selects the warning text; with 2 items, 2+1 =
                    // 3 does not.
                    if ((targetStateGroup.ParentViewModel as KanbanBoardPaneModel).Requirements.Where(req => targetStateGroup.StateNames.Contains(req.RequirementCurrentStateName)).OrderBy(req => req.RequirementName).Count()+1 > targetStateGroup.WorkInProgressLimit)
                    {
                        return string.Format(LocalizationService.Localize("KanbanBoard_Requirement_To_StateGroup_WiPLimitOversteped_ConfirmQuestion"), sourceStateNode?.Name);
                    }
                    else
                    {
                        return string.Format(LocalizationService.Localize("KanbanBoard_Requirement_To_StateGroup_ConfirmQuestion"), sourceStateNode?.Name);
                    }
                }
            }
            else
            {
                return base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
            }
        }

        public override ConfirmImage GetConfirmIcon(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // No icon when the target is not a state group or nothing is being dragged.
            if (!(targetViewModel is KanbanBoardPaneStateGroupViewModel targetStateGroup) || !remainingDragViewModels.Any())
            {
                return ConfirmImage.None;
            }

            // The count adds one for the drop however many items are dragged.
            var count = (targetStateGroup.ParentViewModel as KanbanBoardPaneModel).Requirements.Where(x => targetStateGroup.StateNames.Contains(x.RequirementCurrentStateName)).OrderBy(req => req.RequirementName).Count();

            if(targetStateGroup.HasDefinedWiPLimit && count + 1 > targetStateGroup.WorkInProgressLimit)
            {
                return ConfirmImage.Exclamation;
            }

            return ConfirmImage.None;
        }
    }
}
