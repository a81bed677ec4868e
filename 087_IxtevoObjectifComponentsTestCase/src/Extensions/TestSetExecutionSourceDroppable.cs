/*
 * Lets test sources be dropped onto a test set execution artifact. Test cases, requirements, use
 * cases, use case references and requirement surrogates are accepted; any other dragged item or
 * target is refused. For a move, the dragged item needs only read access. The permission check
 * asks only whether the user may create the Test stereotype, whatever the dragged item and target
 * are.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
    public class TestSetExecutionSourceDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        /// <summary>
        /// Entity type ids that IsEntity compares against each dragged item.
        /// </summary>
        private static readonly string TestCaseEntityName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";
        private static readonly string RequirementEntityName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
        private static readonly string UseCaseEntityName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
        private static readonly string UseCaseReferenceEntityName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";

        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (!IsTestSetExecution(targetViewModel))
            {
                return false;
            }

            bool isTestSource = false;

            // The checks run in sequence and later ones are skipped once a match is found; the
            // result equals a single or over all five kinds.
            if (dragViewModel.IsEntity(TestCaseEntityName) || dragViewModel.IsEntity(RequirementEntityName) || dragViewModel.IsEntity(UseCaseEntityName))
            {
                isTestSource = true;
            }

            if (!isTestSource && dragViewModel.IsEntity(UseCaseReferenceEntityName))
            {
                isTestSource = true;
            }

            if (!isTestSource && SurrogateElementDropService.IsRequirementSurrogate(dragViewModel))
            {
                isTestSource = true;
            }

            return isTestSource;
        }

        private bool IsTestSetExecution(ViewModel viewModel)
        {
            // A null EntityId or a type other than Artifact ends the check before the stereotype
            // cache is consulted.
            if (viewModel.EntityId == null || viewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact")
            {
                return false;
            }

            var stereoTypeName = CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(viewModel.EntityId.StereoTypeId);

            // Stricter than a plain suffix test: the hierarchy must be exactly
            // TestSetExecution|Artifact or end in |TestSetExecution|Artifact, so
            // Nightly|TestSetExecution|Artifact passes while XTestSetExecution|Artifact does not.
            return stereoTypeName.Equals("TestSetExecution|Artifact") || stereoTypeName.EndsWith("|TestSetExecution|Artifact");
        }

        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return AccessKind.Read;
        }

        public override bool HasDragViewModelFunctionalScopeRightForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
        {
            return DragDropElementExtensions.HasFunctionalScopeRightToCreateStereoType("Test");
        }
    }
}
