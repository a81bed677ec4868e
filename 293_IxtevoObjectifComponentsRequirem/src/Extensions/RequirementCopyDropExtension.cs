/*
 * Handles a copy-type drag-and-drop of requirements and requirement references onto a target.
 * CanHandleDrop accepts any copy drop on a non-null target unless the target is a project or
 * organization entity, and it never looks at the dragged items. DropOn collects the items to copy
 * and sends them to the copy operation of the requirement drag-drop service, together with the
 * target and the items' parents. It then removes the handled items from the shared remaining list,
 * so later drop extensions don't see them again.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    public class RequirementCopyDropExtension : ViewModelDropExtension<ViewModel>
    {
        private const string COPY_REQUIREMENT_OPERATION_NAME = "CopyRequirements";
        private const string REQUIREMENT_MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDragDropService";
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
            DragDropLocation dragDropPosition, DragDropType dropType)
        {
            if (targetViewModel == null)
            {
                return false;
            }

            if (dropType != DragDropType.Copy)
            {
                return false;
            }

            // A target without an EntityId yields null here, matches neither excluded type, and so
            // is accepted.
            var targetModelType = targetViewModel.EntityId?.EntityTypeId;

            if (targetModelType == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project" || targetModelType == "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
            {
                return false;
            }

            return true;
        }

        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels,
            DragDropType dropType)
        {
            if (dropType != DragDropType.Copy)
            {
                return;
            }

            // This must run before RemoveHandledItemsFromRemainingDragViewModels, because that
            // step rewrites the remaining list in place.
            var viewModelsToCopy = GetViewModelsToCopy(remainingDragViewModels);
            // The target comes first, followed by the parent of each item to copy; Distinct then
            // drops repeats. For example, three items under one parent P give [target, P, P, P],
            // which becomes [target, P].
            var viewModelsToGetModels = new List<ViewModel> { targetViewModel };
            viewModelsToGetModels.AddRange(viewModelsToCopy.Select(dragViewModel => dragViewModel.ParentViewModel));
            ViewModelService.ExecuteOperation(REQUIREMENT_MODEL_SERVICE_ID, COPY_REQUIREMENT_OPERATION_NAME, targetViewModel,
                viewModelsToCopy, viewModelsToGetModels.Distinct());
            RemoveHandledItemsFromRemainingDragViewModels(remainingDragViewModels);
        }

        /// <summary>
        /// Removes the copied items: the requirement references and the requirements, with
        /// relationships replaced by their associated requirements as the copy took them.
        /// </summary>
        private void RemoveHandledItemsFromRemainingDragViewModels(List<ViewModel> remainingDragViewModels)
        {
            // Unlike GetViewModelsToCopy, this runs on the caller's list itself, so the removal
            // below matches the same items that were copied.
            RequirementDropWithDialogExtension.ReplaceReqRshipsWithAssociatedRequirements(remainingDragViewModels);
            var copiedViewModels = RequirementDropWithDialogExtension.GetRequirementViewModels(remainingDragViewModels).ToList();
            // Every requirement reference is removed, along with each view model
            // GetRequirementViewModels returned; anything else stays for other extensions.
            remainingDragViewModels.RemoveAll(vm => copiedViewModels.Contains(vm) || IsRequirementReference(vm));
        }

        private IEnumerable<ViewModel> GetViewModelsToCopy(IEnumerable<ViewModel> remainingDragViewModels)
        {
            var requirementReferenceViewModels = remainingDragViewModels.Where(IsRequirementReference).ToList();
            // ToList makes a separate list, so the replacement below changes only this copy and
            // leaves remainingDragViewModels as it was until the removal step.
            var nonRequirementReferenceViewModel = remainingDragViewModels.Where(vm => !IsRequirementReference(vm)).ToList();
            RequirementDropWithDialogExtension.ReplaceReqRshipsWithAssociatedRequirements(nonRequirementReferenceViewModel);
            var requirementViewModels = RequirementDropWithDialogExtension.GetRequirementViewModels(nonRequirementReferenceViewModel).ToList();
            // Requirements taken from the non-reference items come first, and references are
            // appended after them.
            requirementViewModels.AddRange(requirementReferenceViewModels);
            return requirementViewModels;
        }

        private bool IsRequirementReference(ViewModel viewModel)
        {
            // A view model with no EntityId is never treated as a reference.
            return viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference";
        }
    }
}
