/*
 * Controls dropping onto requirement and use case diagrams, where the dragged item is either an
 * existing test case node or a test case entity. IsDroppable checks access and context. BuildNode
 * then makes a new node in the target diagram whose query-only TestCase refers to the same test
 * case id. A dragged node keeps its base properties shifted by the drop delta, while an entity
 * gets default base properties.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions;

[AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
public class TestCaseNodeDroppable : DiagramNodeDroppable<TestCaseNodeViewModel>
{
    protected override string ValidDiagramEntityTypeFullName => "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";

    /// <summary>
    /// All three conditions must hold: write access to the diagram, a dragged item that is a test
    /// case entity with read access, and the same context as the diagram. For example, a readable
    /// test case from another context is refused.
    /// </summary>
    public override bool IsDroppable(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel)
    {
        if (!targetDiagramViewModel.HasWriteAccessKind)
            return false;
        var hasCorrectEntityType = false;
        if (dragViewModel.IsEntity(ValidDiagramEntityTypeFullName))
        {
            hasCorrectEntityType = dragViewModel.HasReadAccessKind;
        }
        return hasCorrectEntityType && IsSameContext(dragViewModel, targetDiagramViewModel);
    }

    /// <summary>
    /// An existing node is checked first and takes its test case id from its TestCase. Any other
    /// item that is a test case entity uses its own EntityId. Anything else gives null.
    /// </summary>
    public override GraphNodeViewModel? BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
    {
        if (dragViewModel is TestCaseNodeViewModel testCaseNodeDragViewModel)
        {
            var graphNodeViewModel = BuildTestCaseNode(targetDiagramViewModel, testCaseNodeDragViewModel);
            CopyNodeBaseProperties(testCaseNodeDragViewModel, dropDeltaX, dropDeltaY, graphNodeViewModel);
            return graphNodeViewModel;
        }

        if (dragViewModel.IsEntity(ValidDiagramEntityTypeFullName))
        {
            var graphNodeViewModel = BuildTestCaseNode(targetDiagramViewModel, dragViewModel.EntityId);
            SetNodeBaseProperties(graphNodeViewModel);
            return graphNodeViewModel;
        }

        return null;
    }

    private GraphNodeViewModel BuildTestCaseNode(DiagramViewModel diagramViewModel, EntityId dragViewModelEntityId)
    {
        var testCaseNodeViewModel = new TestCaseNodeViewModel();
        testCaseNodeViewModel.InitNew(diagramViewModel.EntityId);
        AddNodeToDiagram(diagramViewModel, testCaseNodeViewModel);

        testCaseNodeViewModel.TestCase = new TestCaseNodeTestCaseViewModel();
        testCaseNodeViewModel.TestCase.Init(dragViewModelEntityId, null);
        testCaseNodeViewModel.TestCase.IsQueryOnly = true;
        return testCaseNodeViewModel;
    }

    /// <summary>
    /// Same steps as the overload above, but the id comes from the dragged node's TestCase, so the
    /// new node shows the same test case as the dragged one.
    /// </summary>
    private GraphNodeViewModel BuildTestCaseNode(DiagramViewModel diagramViewModel,
                                                 TestCaseNodeViewModel dragViewModel)
    {
        var testCaseNodeViewModel = new TestCaseNodeViewModel();
        testCaseNodeViewModel.InitNew(diagramViewModel.EntityId);
        AddNodeToDiagram(diagramViewModel, testCaseNodeViewModel);

        testCaseNodeViewModel.TestCase = new TestCaseNodeTestCaseViewModel();
        testCaseNodeViewModel.TestCase.Init(dragViewModel.TestCase.EntityId, null);
        testCaseNodeViewModel.TestCase.IsQueryOnly = true;
        return testCaseNodeViewModel;
    }
}
