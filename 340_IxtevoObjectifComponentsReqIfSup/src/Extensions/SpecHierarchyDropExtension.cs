/*
 * Decides whether requirements or spec hierarchies dragged onto a spec hierarchy may be dropped
 * there, supplies the confirmation caption and question, and hands the drop to a named operation
 * of a drop service. CanHandleDrop gates every drop. The relationship scope is the target itself
 * for a drop on it, or the target's parent for a drop above or below it. DropOn either moves
 * hierarchies or adds new ones. DropAbove and DropBelow share one insert path that passes the
 * parent as context. Each drop method empties the shared list of remaining drag items once its
 * operation returns.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Extensions
{
    /// <summary>
    /// Provides drag and drop functionalities for specification hierarchies.
    /// This drop extension operates on the select spec tree (not all spec hierarchies tree).
    /// </summary>
    public class SpecHierarchyDropExtension : ViewModelDropExtension<ViewModel>
    {
        /// <summary>
        /// Entity type names are compared against view models, and the service and operation names
        /// are passed to ViewModelService.ExecuteOperation as strings, so changing one changes
        /// which operation is requested.
        /// </summary>
        private const string RequrementEntityName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private const string SpecHierarchyEntityName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy";
        private const string ReqIfDropServiceName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfDropService";
        private const string AddSpecHierarchyOperationName = "AddSpecHierarchies";
        private const string MoveSpecHierarchiesOperationName = "MoveSpecHierarchies";
        private const string InsertElementAboveOperationName = "InsertSpecHierarchyAbove";
        private const string InsertElementBelowOperationName = "InsertSpecHierarchyBelow";

        /// <inheritdoc/>
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            bool isDropOn = dragDropPosition == DragDropLocation.On;
            // Any target other than a spec hierarchy is refused at once, so this extension never
            // acts when the drop target is a requirement or a specification.
            if (!targetViewModel.IsEntity(SpecHierarchyEntityName))
            {
                return false;
            }

            // Items of other types are filtered out rather than refusing the drop, so a selection
            // mixing one requirement with an unrelated item still passes if the requirement passes
            // the checks below.
            List<ViewModel> requirementViewModels = remainingDragViewModels
                .Where(vm => vm.IsEntity(RequrementEntityName) || vm.IsEntity(SpecHierarchyEntityName))
                .ToList();
            if (requirementViewModels.Count == 0)
            {
                return false;
            }

            // A drop on the target nests the items under it, while above or below places them
            // beside it, so the parent owns them. For example, dropping below hierarchy H with
            // parent P checks CanCreateRelationship(P, item, "SpecHierarchy") for each item. A
            // target with no parent cannot take an above or below drop.
            ViewModel contextToCheckScope = isDropOn ? targetViewModel : targetViewModel.ParentViewModel;
            if (contextToCheckScope == null)
            {
                return false;
            }

            // All, not Any: a single item that cannot be related to the scope blocks the whole
            // drop.
            return requirementViewModels
                .All(vm => DragDropElementExtensions.CanCreateRelationship(contextToCheckScope.EntityId, vm.EntityId, "SpecHierarchy"));
        }

        /// <inheritdoc/>
        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // A move that includes at least one hierarchy gets the move wording whatever the
            // count. Otherwise the singular or plural requirement wording follows the number of
            // remaining items.
            if (dropType == DragDropType.Move && remainingDragViewModels.Any(vm => vm.IsEntity(SpecHierarchyEntityName)))
            {
                return LocalizationService.Localize("Move_SpecHierarchies_ConfirmCaption");
            }

            if (remainingDragViewModels.Count > 1)
            {
                return LocalizationService.Localize("Requirements_To_SpecHierarchy_ConfirmCaption");
            }

            return LocalizationService.Localize("Requirement_To_SpecHierarchy_ConfirmCaption");
        }

        /// <inheritdoc/>
        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (dropType == DragDropType.Move && remainingDragViewModels.Any(vm => vm.IsEntity(SpecHierarchyEntityName)))
            {
                // Only here does the count matter for the move wording: one item gets the singular
                // question, two or more get the plural.
                return remainingDragViewModels.Count > 1
                    ? LocalizationService.Localize("Move_SpecHierarchies_ConfirmQuestion")
                    : LocalizationService.Localize("Move_SpecHierarchy_ConfirmQuestion");
            }

            if (remainingDragViewModels.Count > 1)
            {
                return LocalizationService.Localize("Requirements_To_SpecHierarchy_ConfirmQuestion");
            }

            return LocalizationService.Localize("Requirement_To_SpecHierarchy_ConfirmQuestion");
        }

        /// <inheritdoc/>
        public override void DropAbove(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // The list is cleared only after the operation returns, so no dragged item remains
            // after this drop.
            SpecHierarchyDropExtension.DropBetween(targetViewModel, remainingDragViewModels, InsertElementAboveOperationName);
            remainingDragViewModels.Clear();
        }

        /// <inheritdoc/>
        public override void DropBelow(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            SpecHierarchyDropExtension.DropBetween(targetViewModel, remainingDragViewModels, InsertElementBelowOperationName);
            remainingDragViewModels.Clear();
        }

        /// <summary>
        /// Above and below differ only in the operation name. The target's parent is sent as the
        /// single context view model, matching the parent scope that CanHandleDrop checked for
        /// these positions.
        /// </summary>
        private static void DropBetween(ViewModel targetViewModel, IEnumerable<ViewModel> remainingDragViewModels, string operationName)
        {
            List<ViewModel> contextRelationshipViewModels = new List<ViewModel>();
            contextRelationshipViewModels.Add(targetViewModel.ParentViewModel);

            ViewModelService.ExecuteOperation(ReqIfDropServiceName,
                operationName,
                targetViewModel,
                remainingDragViewModels,
                contextRelationshipViewModels);
        }

        /// <inheritdoc/>
        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // The wait cursor is set inside try so that finally always resets it, even when the
            // operation throws. In that case the exception leaves before the list is cleared.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(RiaFramework.RiaViewModel.CursorState.Wait, typeof(SpecHierarchyViewModel));

                // A move of dragged hierarchies relocates them, while any other drop, including a
                // move of requirements only, adds new ones under the target.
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

            // Clearing after the try block means the remaining items are emptied only when the
            // operation succeeded.
            remainingDragViewModels.Clear();
        }

        private bool IsSpecification(ViewModel viewModel)
        {
            return viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification";
        }


        private bool IsSpecHierarchy(ViewModel viewModel)
        {
            return viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == SpecHierarchyEntityName;
        }

        private bool IsRequirement(ViewModel viewModel)
        {
            return viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == RequrementEntityName;
        }
    }
}
