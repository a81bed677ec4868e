/*
 * Adds a test case node to requirement and use case diagrams as an additional node for a given
 * semantic element id. The node is created, added to the diagram, and then given a query-only
 * TestCase view model bound to that id, always placed to the right.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions;

[AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
public class GoalNodeContextBuilder : DiagramNodeContextBuilder<TestCaseNodeTestCaseViewModel>
{
    /// <summary>
    /// Every direction name gives Right.
    /// </summary>
    public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName) => Direction.Right;

    public override GraphNodeViewModel? BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
    {
        var testCaseNodeViewModel = new TestCaseNodeViewModel();
        testCaseNodeViewModel.InitNew(diagram.EntityId, diagram);
        AddNodeToDiagram(diagram, testCaseNodeViewModel);

        testCaseNodeViewModel.TestCase = new TestCaseNodeTestCaseViewModel();
        testCaseNodeViewModel.TestCase.Init(semanticElementId, null);
        testCaseNodeViewModel.TestCase.IsQueryOnly = true;


        // X and Y are set to NaN, not to a coordinate, so the node carries no position of its own.
        testCaseNodeViewModel.X = double.NaN;
        testCaseNodeViewModel.Y = double.NaN;
        return testCaseNodeViewModel;
    }
}
