/*
 * Handles drops onto activity or pattern-activity view models the user can write to. CanHandleDrop
 * accepts a drop when any dragged group (requirements, activities, requirement-referencing items
 * or realize relationships) passes its ActivityRealizeDropExtension check. DropOn first lets that
 * helper process the non-activity groups, then sends activities through ExecuteMoveOrCopy;
 * DropAbove and DropBelow send only activities. ExecuteMoveOrCopy picks the view models to
 * refresh, runs the named operation on the activity drop service under a wait cursor, and removes
 * processed activities from the shared drag list.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    public class ProjectPlanAndPatternActivityDropExtension : ViewModelDropExtension<ViewModel>
    {
        /// <summary>
        /// These service and operation names are passed to ViewModelService.ExecuteOperation. The
        /// four insert and copy-insert names also mark positional drops, for which
        /// ExecuteMoveOrCopy checks and refreshes the target's parent.
        /// </summary>
        private const string ActivityDropService = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDropService";
        private const string MoveActivityOperation = "MoveActivities";
        private const string CopyActivityOperation = "CopyActivities";
        private const string InsertBelowActivityOperation = "InsertBelowActivity";
        private const string CopyActivityInsertAboveOperation = "CopyActivityInsertAbove";
        private const string CopyActivityInsertBelowOperation = "CopyActivityInsertBelow";
        private const string InsertAboveActivityOperation = "InsertAboveActivity";

        public override int Priority => 1;

        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition, DragDropType dropType)
        {
            bool targetViewModelIsActivity = targetViewModel is ActivityViewModel || targetViewModel is PatternActivityViewModel;
            // Rejects non-activity targets and targets without write access before any dragged
            // item is inspected.
            if (!targetViewModelIsActivity || !targetViewModel.HasWriteAccessKind)
            {
                return false;
            }

            // For a copy placed above or below the target, activity rules are checked against the
            // target's parent. Drops onto the target and positional moves check the target itself.
            ViewModel targetViewModelForCheckActivities = dragDropPosition != DragDropLocation.None &&
                                                          dropType == DragDropType.Copy
                ? targetViewModel.ParentViewModel
                : targetViewModel;
            // The ORs short-circuit, and each group is filtered out of the drag list and checked
            // in turn. The first group that can be handled accepts the whole drop, even when other
            // dragged items are unsupported.
            bool canHandleAnySupportedType = ActivityRealizeDropExtension.CanHandleRequirements(targetViewModel, ActivityRealizeDropExtension.GetRequirementViewModels(remainingDragViewModels))
                || ActivityRealizeDropExtension.CanHandleActivities(targetViewModelForCheckActivities, ActivityRealizeDropExtension.GetActivityViewModels(remainingDragViewModels), dropType)
                || ActivityRealizeDropExtension.CanHandleRequirementReferencingViewModels(targetViewModel, ActivityRealizeDropExtension.GetRequirementReferencingViewModels(remainingDragViewModels))
                || ActivityRealizeDropExtension.CanHandleRealizeViewModels(targetViewModel, ActivityRealizeDropExtension.GetRealizeViewModels(remainingDragViewModels), dropType);

            return targetViewModelIsActivity && canHandleAnySupportedType;
        }

        /// <summary>
        /// Above and below differ only in the operation name. A Move uses the insert operation and
        /// a Copy the copy-insert one; any other drop type does nothing.
        /// </summary>
        public override void DropAbove(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (dropType == DragDropType.Move)
            {
                ExecuteMoveOrCopy(targetViewModel, ref remainingDragViewModels, InsertAboveActivityOperation, dropType);
            }
            else if (dropType == DragDropType.Copy)
            {
                ExecuteMoveOrCopy(targetViewModel, ref remainingDragViewModels, CopyActivityInsertAboveOperation, dropType);
            }
        }

        public override void DropBelow(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (dropType == DragDropType.Move)
            {
                ExecuteMoveOrCopy(targetViewModel, ref remainingDragViewModels, InsertBelowActivityOperation, dropType);
            }
            else if (dropType == DragDropType.Copy)
            {
                ExecuteMoveOrCopy(targetViewModel, ref remainingDragViewModels, CopyActivityInsertBelowOperation, dropType);
            }
        }

        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> dragViewModels, DragDropType dropType)
        {
            // Non-activity items go to the realize helper first, leaving activities for the move
            // or copy below.
            ActivityRealizeDropExtension.HandleRequirementViewModels(dragViewModels, targetViewModel); 
            ActivityRealizeDropExtension.HandleRequirementReferencingViewModels(dragViewModels, targetViewModel);
            ActivityRealizeDropExtension.HandleRealizeViewModels(dragViewModels, targetViewModel, dropType); 

            if (dropType == DragDropType.Move)
            {
                ExecuteMoveOrCopy(targetViewModel, ref dragViewModels, MoveActivityOperation, dropType);
            }
            else if (dropType == DragDropType.Copy)
            {
                ExecuteMoveOrCopy(targetViewModel, ref dragViewModels, CopyActivityOperation, dropType);
            }
            // Clearing the list leaves no dragged item remaining for the caller, including any the
            // steps above did not process.
            dragViewModels.Clear();
        }

        /// <summary>
        /// Returns without touching dropViewModels when there are no activities or the move or copy
        /// check fails, so those activities stay in the list.
        /// </summary>
        private static void ExecuteMoveOrCopy(ViewModel targetViewModel, ref List<ViewModel> dropViewModels,
            string operationName, DragDropType dropType)
        {
            IList<ViewModel> activityViewModelsToProcess = ActivityRealizeDropExtension.GetActivityViewModels(dropViewModels);
            if (activityViewModelsToProcess.Count == 0)
            {
                return;
            }

            // For the four positional operations the move or copy check runs against the target's
            // parent. This matches CanHandleDrop for copies, while positional moves are checked
            // against the parent here too.
            var targetViewModelForActivityCheck = targetViewModel;
            if (operationName == CopyActivityInsertAboveOperation
                || operationName == CopyActivityInsertBelowOperation
                || operationName == InsertBelowActivityOperation
                || operationName == InsertAboveActivityOperation)
            {
                targetViewModelForActivityCheck = targetViewModel.ParentViewModel;
            }

            if (dropType == DragDropType.Move
                && !ActivityRealizeDropExtension.CanHandleActivitiesForMove(targetViewModelForActivityCheck,
                    activityViewModelsToProcess))
            {
                return;
            }
            if (dropType == DragDropType.Copy
                && !ActivityRealizeDropExtension.CanHandleActivitiesForCopy(targetViewModelForActivityCheck,
                    activityViewModelsToProcess))
            {
                return;
            }

            // Builds the list the service should refresh: the target, then its parent for
            // positional operations, then each dragged activity's parent not already listed.
            List<ViewModel> resultViewModels = new List<ViewModel> {targetViewModel};
            if (operationName == InsertBelowActivityOperation
                || operationName == InsertAboveActivityOperation
                || operationName == CopyActivityInsertAboveOperation
                || operationName == CopyActivityInsertBelowOperation)
            {
                resultViewModels.Add(targetViewModel.ParentViewModel);
            }

            // Where is evaluated lazily against the growing list, so a shared parent is added
            // once. For example, two activities under parent P dropped on T give [T, P].
            foreach (ViewModel activityViewModel in activityViewModelsToProcess
                                                    .Where(
                                                        activityToMove => !resultViewModels.Contains(activityToMove
                                                            .ParentViewModel)))
            {
                resultViewModels.Add(activityViewModel.ParentViewModel);
            }

            try
            {
                // The wait cursor is reset in finally, so a failing operation does not leave it
                // set.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

                ViewModel projectPlanViewModelToRefresh =
                    ProjectPlanViewModelUtil.GetSingleProjectPlanViewModelToRefresh(resultViewModels, out var containsSubProjectPlan);

                // When the helper returns a plan and reports no sub-plan, that plan alone replaces
                // the refresh list. Otherwise the detailed list is kept, though a returned plan is
                // still notified after the operation.
                if (projectPlanViewModelToRefresh != null && !containsSubProjectPlan)
                {
                    resultViewModels = new List<ViewModel> { projectPlanViewModelToRefresh };
                }

                ViewModelService.ExecuteOperation(ActivityDropService, operationName,
                    targetViewModel, activityViewModelsToProcess, resultViewModels);

                if (projectPlanViewModelToRefresh != null)
                {
                    ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModelToRefresh);
                }

                // Processed activities are removed only after the operation succeeds; on an
                // exception the drag list is left unchanged.
                dropViewModels.RemoveAll(activityViewModelsToProcess.Contains);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Confirmation is disabled for a move dropped onto an activity, rather than above or
            // below it, while activities are among the dragged items.
            if (dropType == DragDropType.Move && dragDropPosition == DragDropLocation.None)
            {
                IList<ViewModel> dragActivityViewModels = ActivityRealizeDropExtension.GetActivityViewModels(remainingDragViewModels);
                if (dragActivityViewModels.Any())
                {
                    return false;
                }
            }

            return base.IsConfirmEnabled(targetViewModel, remainingDragViewModels, dragDropPosition, dropType);
        }


        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // Uses a requirement-specific caption: more than one requirement selects the plural
            // key and exactly one the singular key. For example, 2 gives
            // Requirements_To_Activity_ConfirmCaption; with none, the base caption is used.
            IList<ViewModel> requirementViewModels = ActivityRealizeDropExtension.GetDraggedRequirementsForCaption(targetViewModel, remainingDragViewModels, dropType);
            if (requirementViewModels.Count > 0)
            {
                return LocalizationService.Localize(requirementViewModels.Count > 1 ? "Requirements_To_Activity_ConfirmCaption" : "Requirement_To_Activity_ConfirmCaption");
            }

            return base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // Uses the same requirement check as GetConfirmCaption and chooses between the plural
            // and singular question keys.
            IList<ViewModel> requirementViewModels = ActivityRealizeDropExtension.GetDraggedRequirementsForCaption(targetViewModel, remainingDragViewModels, dropType);
            if (requirementViewModels.Count > 0)
            {
                return LocalizationService.Localize(requirementViewModels.Count > 1 ? "Requirements_To_Activity_ConfirmQuestion" : "Requirement_To_Activity_ConfirmQuestion");
            }

            return base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }
    }

}
