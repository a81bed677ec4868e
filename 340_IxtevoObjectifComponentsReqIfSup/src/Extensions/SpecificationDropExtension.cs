/*
 * Handles requirements and spec hierarchies dropped onto a specification: it checks whether the
 * drop is allowed, supplies the confirmation texts, and runs an add or move operation on a drop
 * service. Only the on-drop behaviour is defined here. CanHandleDrop accepts a drag set only if
 * every item is a requirement or a hierarchy. DropOn picks the operation from the drop type and
 * the dragged types, then empties the shared list.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Extensions
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Provides drag and drop functionalities for specifications.
    /// </summary>
    public class SpecificationDropExtension : ViewModelDropExtension<ViewModel>
    {
        private const string RequrementEntityName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string SpecificationEntityName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification";
        private const string SpecHierarchyEntityName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy";
        private const string ReqIfDropServiceName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfDropService";
        private const string AddSpecHierarchyOperationName = "AddSpecHierarchies";
        private const string MoveSpecHierarchiesOperationName = "MoveSpecHierarchies";

        /// <inheritdoc/>
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Only specification targets are handled, so a drop onto a hierarchy or a requirement
            // is refused here.
            if (!targetViewModel.IsEntity(SpecificationEntityName))
            {
                return false;
            }

            // The count comparison below refuses mixed selections. With three dragged items of
            // which two are requirements, the filtered count 2 differs from 3 and the drop is
            // refused. An empty drag list gives 0 and is refused too.
            var requirementsOrHierarchies = this.GetRequirementsOrHierarchies(remainingDragViewModels);

            // all must be requirements or hierarchies, no other types mixed in
            if (requirementsOrHierarchies.Count == 0 || requirementsOrHierarchies.Count != remainingDragViewModels.Count)
            {
                return false;
            }

            // The specification itself is the owner checked for each new relationship, since
            // dropped items land directly under it. One item that fails blocks the whole drop.
            return requirementsOrHierarchies.All(vm => DragDropElementExtensions.CanCreateRelationship(targetViewModel.EntityId, vm.EntityId, "SpecHierarchy"));
        }

        /// <inheritdoc/>
        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // A move containing any hierarchy uses the move wording. Copies, and moves of
            // requirements only, use the requirement wording, chosen by the singular or plural
            // count.
            if (dropType == DragDropType.Move && remainingDragViewModels.Any(vm => vm.IsEntity(SpecHierarchyEntityName)))
            {
                return LocalizationService.Localize("Move_SpecHierarchies_ConfirmCaption");
            }

            if (remainingDragViewModels.Count > 1)
            {
                return LocalizationService.Localize("Requirements_To_Specification_ConfirmCaption");
            }

            return LocalizationService.Localize("Requirement_To_Specification_ConfirmCaption");
        }

        /// <inheritdoc/>
        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (dropType == DragDropType.Move && remainingDragViewModels.Any(vm => vm.IsEntity(SpecHierarchyEntityName)))
            {
                return remainingDragViewModels.Count > 1
                    ? LocalizationService.Localize("Move_SpecHierarchies_ConfirmQuestion")
                    : LocalizationService.Localize("Move_SpecHierarchy_ConfirmQuestion");
            }

            if (remainingDragViewModels.Count > 1)
            {
                return LocalizationService.Localize("Requirements_To_Specification_ConfirmQuestion");
            }

            return LocalizationService.Localize("Requirement_To_Specification_ConfirmQuestion");
        }

        /// <inheritdoc/>
        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            try
            {
                // The wait cursor is keyed on the target's runtime type, and the finally block
                // resets it even if the operation throws.
                ViewModelService.CursorService.StronglyOverrideCursor(RiaFramework.RiaViewModel.CursorState.Wait, targetViewModel.GetType());

                // A move of dragged hierarchies relocates them. Any other drop, including a move
                // of requirements only, adds new hierarchies under the specification.
                ViewModelService.ExecuteOperation(ReqIfDropServiceName,
                    dropType == DragDropType.Move && remainingDragViewModels.Any(vm => vm.IsEntity(SpecHierarchyEntityName))
                        ? MoveSpecHierarchiesOperationName
                        : AddSpecHierarchyOperationName,
                    targetViewModel,
                    remainingDragViewModels);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            // Reached only when the operation returned normally, so the remaining items are
            // emptied only after a successful drop.
            remainingDragViewModels.Clear();
        }

        /// <summary>
        /// Keeps the drag order and returns a new list, so the count can be compared with the
        /// original list.
        /// </summary>
        private IList<ViewModel> GetRequirementsOrHierarchies(List<ViewModel> remainingDragViewModels)
        {
            return remainingDragViewModels
                .Where(vm => vm.IsEntity(RequrementEntityName) || vm.IsEntity(SpecHierarchyEntityName))
                .ToList();
        }
    }
}
