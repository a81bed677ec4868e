/*
 * Handles drops of requirement-like view models onto a user story board state, running
 * DropRequirementsOnState on the user story board service after a write-rights check.
 * GetRequirementViewModels merges three filters from ActivityRealizeDropExtension and is reused by
 * the handling, confirm-text and IsRequirement paths. Requirement items are removed from the
 * remaining drag list whether the drop is refused, succeeds or throws. The dialog caption and
 * question depend on whether one or several requirements are dragged.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
    public class UserStoryBoardDropExtension: ViewModelDropExtension<UserStoryBoardStateViewModel>
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserStoryBoardService";
        private const string OperationId = "DropRequirementsOnState";

        public override bool CanHandleDrop(UserStoryBoardStateViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
                                           DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Accepts any drop location and drop type as long as at least one dragged item counts
            // as a requirement.
            return GetRequirementViewModels(remainingDragViewModels).Any();
        }

        public override void DropOn(UserStoryBoardStateViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels,
                                    DragDropType dropType)
        {
            var dropedRequirementViewModels = GetRequirementViewModels(remainingDragViewModels);
            // If any requirement lacks the right to change state, nothing is executed: the
            // requirement items are consumed and a single write-access error is reported instead.
            if (!dropedRequirementViewModels.Any() || !dropedRequirementViewModels.All(HasChangeStateRight))
            {
                remainingDragViewModels.RemoveAll(IsRequirement);
                ErrorProvider.Instance.AddError(
                    new InsufficientAccessRightsException(AccessKind.Write,
                                               AccessKind.None));
                return;
            }

            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ActivityRealizeActivityViewModel));
                // Passes an empty set of view models to notify, so no view model is named for
                // notification by this call.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, targetViewModel, dropedRequirementViewModels, Enumerable.Empty<ViewModel>());
            }
            finally
            {
                // In finally so the requirement items leave the drag list even when the operation
                // throws.
                remainingDragViewModels.RemoveAll(IsRequirement);
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        private bool IsRequirement(ViewModel viewModel)
        {
            // Reuses the same three filters on a one-item array, so removal matches exactly what
            // was counted as dropped.
            return GetRequirementViewModels(new[] { viewModel }).Any();
        }

        private bool HasChangeStateRight(ViewModel viewModel)
        {
            var requirementViewModel = viewModel as UserStoryBoardRealizeRequirementViewModel;
            if (requirementViewModel == null)
            {
                // Referencing and realize view models are not checked here and always pass.
                return true;
            }

            // An access kind of None is allowed; otherwise the Write flag must be set, so
            // Read|Write passes while Read alone fails.
            return requirementViewModel.RequirementElementAccessKind == AccessKind.None
                 || requirementViewModel.RequirementElementAccessKind.HasFlag(AccessKind.Write);
        }

        private IEnumerable<ViewModel> GetRequirementViewModels(IEnumerable<ViewModel> viewModels)
        {
            // The three results are concatenated without removing duplicates.
            var requirementViewModels = ActivityRealizeDropExtension.GetRequirementViewModels(viewModels).ToList();
            requirementViewModels.AddRange(ActivityRealizeDropExtension.GetRequirementReferencingViewModels(viewModels));
            requirementViewModels.AddRange(ActivityRealizeDropExtension.GetRealizeViewModels(viewModels));
            return requirementViewModels;
        }

        public override bool IsConfirmEnabled(
            ViewModel targetViewModel,
            List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition,
            DragDropType dropType)
        {
            // Confirmation is always enabled for this extension, whatever the drop.
            return true;
        }

        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
                                                 DragDropType dropType)
        {
            // Only a drop that contains requirements gets the board-specific caption; anything
            // else falls back to the base caption.
            if (GetRequirementViewModels(remainingDragViewModels).Any())
            {
                return LocalizationService.Localize("UserStoryBoard_Requirements_To_State_ConfirmCaption");
            }

            return base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
                                                  DragDropType dropType)
        {
            var dropedRequirementViewModels = GetRequirementViewModels(remainingDragViewModels);
            // The name is empty when the target is not a user story board state view model.
            var targetName = targetViewModel is UserStoryBoardStateViewModel targetViewModelState ? targetViewModelState.Name : string.Empty;
            if (dropedRequirementViewModels.Any())
            {
                // More than one requirement selects the plural question text, and exactly one
                // selects the singular text; both are formatted with the target name.
                if (dropedRequirementViewModels.Count() > 1)
                {

                    return string.Format(LocalizationService.Localize("UserStoryBoard_Requirements_To_State_ConfirmQuestion"),
                                         targetName);
                }
                return string.Format(LocalizationService.Localize("UserStoryBoard_Requirement_To_State_ConfirmQuestion"),
                                                     targetName);
            }

            return base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }
    }
}
