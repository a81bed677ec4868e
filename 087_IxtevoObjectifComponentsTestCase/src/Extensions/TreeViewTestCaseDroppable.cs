/*
 * Decides where a test case can be dropped in the tree view, and what access and functional rights
 * such a move needs. Targets are matched by full type name string through IsViewModel and related
 * lookups, so a renamed target type no longer matches. Grouping targets (element group, test case,
 * package) accept the drop outright. Use case and requirement targets accept it only if a verify
 * relationship could be created. The access and rights overrides require write access and the
 * matching create-relationship right for exactly these relationship targets, and defer to the base
 * class otherwise.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions;

public class TreeViewTestCaseDroppable : ViewModelDroppable<TestCaseViewModel, ViewModel>
{
    private const string ElementGroupViewTypeName = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupViewModel";
    private const string TestCaseViewTypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel";
    private const string PackageViewTypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";
    private const string RequirementViewTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel";
    private const string RequirementNodeTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel";
    private const string RequirementReferenceViewTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementReferenceViewModel";
    private const string RequirementSliceViewTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementSliceViewModel";
    private const string UseCaseViewTypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseViewModel";
    private const string UseCaseNodeViewTypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel";

    /// <summary>
    /// Checks run in order and the first match decides. Dropping onto the current owner is refused;
    /// for example, a test case owned by package P dropped on P gives false before the package rule
    /// is reached. Use case and requirement targets are found either as a context view model or as
    /// a diagram node's semantic element. Any target not matched gives false.
    /// </summary>
    public override bool IsDroppableOn(TestCaseViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
        if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            return false;

        if (targetViewModel.IsViewModel(ElementGroupViewTypeName) ||
            targetViewModel.IsViewModel(TestCaseViewTypeName) ||
            targetViewModel.IsViewModel(PackageViewTypeName))
        {
            return true;
        }
        if (targetViewModel.TryGetContextViewModelEntityId(UseCaseViewTypeName, out var useCaseEntityId) ||
            targetViewModel.TryGetNodeSemanticElement(UseCaseNodeViewTypeName, out useCaseEntityId))
        {
            return dragViewModel.EntityId.CanCreateRelationship(useCaseEntityId, VerifyUseCaseRelationships.TestCaseVerifyUseCaseRshp, true);
        }
        if (targetViewModel.TryGetContextViewModelEntityId(RequirementViewTypeName, out var requirementElementId) ||
            targetViewModel.TryGetNodeSemanticElement(RequirementNodeTypeName, out requirementElementId))
        {
            return dragViewModel.EntityId.CanCreateRelationship(requirementElementId, VerifyRequirementRelationships.TestCaseVerifyReqRshp, true);
        }
        if (targetViewModel.IsViewModel(RequirementReferenceViewTypeName))
        {
            // For a requirement reference, the requirement id is read from its RequirementId
            // property, not from the reference's own EntityId. The result of TryGetEntityId is not
            // checked.
            targetViewModel.TryGetEntityId("RequirementId", out requirementElementId);
            return dragViewModel.EntityId.CanCreateRelationship(requirementElementId, VerifyRequirementRelationships.TestCaseVerifyReqRshp, true); ;
        }
        if (targetViewModel.IsViewModel(RequirementSliceViewTypeName))
        {
            // A slice's own EntityId is used as the requirement. The drop is also refused when the
            // slice already lists this test case, so a test case is not added twice.
            return dragViewModel.EntityId.CanCreateRelationship(targetViewModel.EntityId, VerifyRequirementRelationships.TestCaseVerifyReqRshp, true) &&
                   !SliceContainsTestCase(targetViewModel, targetViewModel.GetType(), dragViewModel);
        }
        return false;
    }

    /// <summary>
    /// Reads the public TestCases property by reflection; the target type must have it. Any other
    /// value type gives false. Each item is cast to RequirementSliceVerifyingTestCaseModel and
    /// matched on SourceTestCaseId, ignoring version.
    /// </summary>
    private static bool SliceContainsTestCase(ViewModel targetViewModel, Type targetViewModelType, TestCaseViewModel dragViewModel)
    {
        if (targetViewModelType.GetProperty("TestCases")!.GetValue(targetViewModel) is not ReadOnlyObservableCollection<ViewModel>
        verifyingTestCases)
            return false;
        return verifyingTestCases.Any(testCase => ((RequirementSliceVerifyingTestCaseModel)testCase).SourceTestCaseId.EqualsIgnoreVersion(dragViewModel.EntityId));
    }

    /// <summary>
    /// Moving into an element group needs write access to the dragged test case; other targets use
    /// the base rule.
    /// </summary>
    public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
        if (targetViewModel.IsViewModel(ElementGroupViewTypeName))
            return AccessKind.Write;

        return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
    }

    /// <summary>
    /// Every target that creates a verify relationship, and an element group, needs write access on
    /// the target itself.
    /// </summary>
    public override AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel,
                                                                           ViewModel castedTargetViewModel,
                                                                           DragDropType dropType)
    {
        if (castedTargetViewModel.IsViewModel(UseCaseViewTypeName) ||
            castedTargetViewModel.IsViewModel(UseCaseNodeViewTypeName) ||
            castedTargetViewModel.IsViewModel(RequirementViewTypeName) ||
            castedTargetViewModel.IsViewModel(RequirementNodeTypeName) ||
            castedTargetViewModel.IsViewModel(RequirementReferenceViewTypeName) ||
            castedTargetViewModel.IsViewModel(RequirementSliceViewTypeName)
           )
            return AccessKind.Write;

        if (castedTargetViewModel.IsViewModel(ElementGroupViewTypeName))
            return AccessKind.Write;


        return base.GetRequiredTargetViewModelAccessKindForMove(dragViewModel, castedTargetViewModel, dropType);
    }

    /// <summary>
    /// Use case targets need the right to create the test-case-verifies-use-case relationship. The
    /// four requirement target kinds need the right for the test-case-verifies-requirement
    /// relationship. Any other target uses the base check.
    /// </summary>
    public override bool HasTargetViewModelFunctionalScopeRightForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel,
                                                                       DragDropType dropType)
    {
        if (castedTargetViewModel.IsViewModel(UseCaseViewTypeName) ||
            castedTargetViewModel.IsViewModel(UseCaseNodeViewTypeName))
            return DragDropElementExtensions.HasFunctionScopeRightToCreateTestCaseVerifyUseCaseRshp();
        if (castedTargetViewModel.IsViewModel(RequirementViewTypeName) ||
            castedTargetViewModel.IsViewModel(RequirementNodeTypeName) ||
            castedTargetViewModel.IsViewModel(RequirementReferenceViewTypeName) ||
            castedTargetViewModel.IsViewModel(RequirementSliceViewTypeName)
           )
            return DragDropElementExtensions.HasFunctionScopeRightToCreateTestCaseVerifyReqRshp();

        return base.HasTargetViewModelFunctionalScopeRightForMove(dragViewModel, castedTargetViewModel, dropType);
    }
}
