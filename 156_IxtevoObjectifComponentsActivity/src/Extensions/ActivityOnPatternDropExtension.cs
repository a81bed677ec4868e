/*
 * Copies activity view models dropped onto a Pattern entity by calling a named service operation.
 * CanHandleDrop accepts only a Copy drop placed directly On a target whose entity type is Pattern.
 * It then hands the choice of items and the final check to ActivityRealizeDropExtension.
 * ExecuteCopy runs the copy under a wait cursor and removes the copied activities from the list.
 * DropOn then empties the caller's whole drag list.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;

    public class ActivityOnPatternDropExtension : ViewModelDropExtension<ViewModel>
    {
        private const string ActivityDropService = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDropService";
        private const string CopyActivityOperation = "CopyActivities";

        public override int Priority => 3;

        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            if (dragDropPosition != DragDropLocation.On)
            {
                return false;
            }

            if (dropType != DragDropType.Copy)
            {
                return false;
            }

            // A null target, a null EntityId or any other entity type all compare unequal here, so
            // each of them rejects the drop.
            if (targetViewModel?.EntityId?.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
            {
                return false;
            }

            var dragViewModels = ActivityRealizeDropExtension.GetActivityViewModels(remainingDragViewModels);
            return ActivityRealizeDropExtension.CanHandleActivities(targetViewModel, dragViewModels, dropType);
        }

        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> dragViewModels, DragDropType dropType)
        {
            ExecuteCopy(targetViewModel, ref dragViewModels);
            // Clear runs even when ExecuteCopy returned early with nothing copied, so every
            // remaining item counts as consumed, including items that are not activities.
            dragViewModels.Clear();
        }

        private static void ExecuteCopy(ViewModel targetViewModel, ref List<ViewModel> dropViewModels)
        {
            var activityViewModels = ActivityRealizeDropExtension.GetActivityViewModels(dropViewModels);

            // Returning here leaves dropViewModels unchanged.
            if (activityViewModels.Count == 0)
            {
                return;
            }

            var canHandleActivitiesForCopy = ActivityRealizeDropExtension.CanHandleActivitiesForCopy(targetViewModel, activityViewModels);
            if (!canHandleActivitiesForCopy)
            {
                return;
            }

            // The target is passed both as the operation's context and as its only parameter.
            List<ViewModel> parameterViewModels = new List<ViewModel>{targetViewModel};
            
            try
            {
                RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait,
                    typeof(ViewModel));
                RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(ActivityDropService, CopyActivityOperation, targetViewModel, activityViewModels,parameterViewModels, false);
                // Only the items sent to the service are removed, and only when ExecuteOperation
                // returned without throwing.
                dropViewModels.RemoveAll(activityViewModels.Contains);
            }
            finally
            {
                // Runs in finally, so the wait cursor is reset even if the operation throws.
                RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // No confirmation step is offered for any input.
            return false;
        }
    }
}
