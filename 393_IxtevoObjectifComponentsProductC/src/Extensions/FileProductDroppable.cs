/*
 * Decides whether a dragged FileProduct view model may be dropped on a target view model, and what
 * access the drag source needs for a move. IsDroppableOn first rejects any drag that is not a
 * FileProduct entity. It then tries targets in a fixed order: activities on move, element group
 * trees, then per drop type requirement dialogs, directory products, and requirement, test case or
 * use case views and nodes. Each accepted target is gated by a function-scope right, except
 * element group trees. Targets are matched by full view model type-name strings, so renaming those
 * classes elsewhere silently breaks these matches.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Extensions
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Represents an extension for FileProduct drag and drop.
    /// </summary>
    public class FileProductDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        // viewmodel full type names
        private static readonly string SystemRequirementViewName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel";

        private static readonly string RequirementDialogName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementDialogModel";

        private static readonly string RequirementsHierarchyRequirementViewName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.RequirementsHierarchyRequirementViewModel";

        private static readonly string TestCaseViewName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel";

        private static readonly string UseCaseViewName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseViewModel";

        private static readonly string RequirementNodeViewName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel";

        private static readonly string TestCaseNodeViewName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseNodeViewModel";

        private static readonly string UseCaseNodeViewName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel";

        private static readonly string FileProductModelName = "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel";

        /// <summary>
        /// Gets if the extension supports drag and drop with drag&amp;drop key pressed.
        /// </summary>
        public override bool IsCopyAllowed => true;

        /// <summary>
        /// Returns the first matching rule's answer, so the order of checks decides which right
        /// applies when a target matches several rules.
        /// </summary>
        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // A drag with no entity id is refused before EntityTypeId is read, which also keeps
            // the next check from dereferencing null.
            if (dragViewModel.EntityId == null || dragViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")
            {
                return false;
            }

            // targetViewModel.EntityId is checked for null here, as in the directory checks below.
            if (targetViewModel.EntityId != null && targetViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity" && dropType == DragDropType.Move)
            {
                // Only a Move onto an activity reaches here. A Copy onto an activity falls through
                // and ends as false unless the target is an element group tree.
                return DragDropElementExtensions.HasFunctionScopeRightToCreateActivityPort();
            }

            // Element group trees accept every drop type with no rights check.
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return true;
            }

            switch (dropType)
            {
                case DragDropType.Move:
                    EntityId entityId;
                    if (targetViewModel.TryGetContextViewModelEntityId(RequirementDialogName, out entityId)) // must be checked first, as dialog model also holds the node ViewModel semantic element id
                    {
                        return !targetViewModel.IsReadOnlyRequirementDialogModel() && DragDropElementExtensions.HasFunctionScopeRightToCreateRequirementAttachRship();
                    } 

                    // Moving a file into the directory that already holds it is refused, because
                    // HasSameParent returns true for it.
                    if (targetViewModel.EntityId != null && targetViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")
                    {
                        return !dragViewModel.HasSameParent(targetViewModel) && DragDropElementExtensions.HasFunctionScopeRightToCreateFileProduct();
                    }

                    // Requirement views and requirement diagram nodes share one right. The out
                    // value entityId is only a match flag here and is not read afterwards.
                    if (targetViewModel.TryGetContextViewModelEntityId(SystemRequirementViewName, out entityId) ||
                             targetViewModel.TryGetContextViewModelEntityId(RequirementsHierarchyRequirementViewName, out entityId) ||
                             targetViewModel.TryGetNodeSemanticElement(RequirementNodeViewName, out entityId))
                    {
                        return DragDropElementExtensions.HasFunctionScopeRightToCreateRequirementAttachRship();
                    }

                    if (targetViewModel.TryGetContextViewModelEntityId(TestCaseViewName, out entityId) ||
                        targetViewModel.TryGetNodeSemanticElement(TestCaseNodeViewName, out entityId))
                    {
                        return DragDropElementExtensions.HasFunctionScopeRightToCreateTestCaseAttachRship();
                    }

                    if (targetViewModel.TryGetContextViewModelEntityId(UseCaseViewName, out entityId) ||
                        targetViewModel.TryGetNodeSemanticElement(UseCaseNodeViewName, out entityId))
                    {
                        return DragDropElementExtensions.HasFunctionScopeRightToCreateUseCaseAttachRship();
                    }

                    // A Move onto a target matching none of the rules above leaves the switch and
                    // returns false.
                    break;
                case DragDropType.Copy:
                    // Copy is only allowed into a directory product. For example, a Copy onto a
                    // requirement view returns false even though the same Move would be accepted.
                    return targetViewModel.EntityId != null && targetViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct" && DragDropElementExtensions.HasFunctionScopeRightToCreateFileProduct();
            }

            return false;
        }

        /// <summary>
        /// Moves onto the three requirement views named here need Create access on the dragged file
        /// product, not the base class's default. Requirement and use case nodes are not in this
        /// list, so they fall through to the base rule.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (targetViewModel.IsViewModel(RequirementDialogName) ||
                targetViewModel.IsViewModel(SystemRequirementViewName) ||
                targetViewModel.IsViewModel(RequirementsHierarchyRequirementViewName))
            {
                return AccessKind.Create;
            }

            // Mirrors the activity branch of IsDroppableOn, but only when the dragged view model
            // is a FileProductViewModel. Other FileProduct view models dropped on an activity use
            // the base rule.
            if (dragViewModel.IsViewModel(FileProductModelName) && targetViewModel.EntityId != null && targetViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                return AccessKind.Create;
            }

            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }
    }
}
