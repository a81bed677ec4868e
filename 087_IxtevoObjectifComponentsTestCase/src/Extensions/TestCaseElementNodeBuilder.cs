/*
 * Turns a TestCaseViewModel dropped onto a requirement or use case diagram into a test case node.
 * CanAddElementToDiagram accepts only TestCaseViewModel. BuildNode creates the node, adds it to
 * the diagram, binds a query-only TestCase view model to the dragged element's id, and places it
 * at the given coordinates. The two name properties tell which semantic entity type and stereotype
 * these nodes show.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions;

[AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
public class TestCaseElementNodeBuilder : DiagramElementNodeBuilder<TestCaseNodeViewModel>
{
    /// <summary>
    /// True only when the element is a TestCaseViewModel; the target diagram is not inspected.
    /// </summary>
    public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel)
    {
        var result = false;
        if (elementViewModel is TestCaseViewModel)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Returns null for anything that is not a TestCaseViewModel. Otherwise the node takes the drop
    /// coordinates before SetNodeBaseProperties runs.
    /// </summary>
    public override GraphNodeViewModel? BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX, double nodePositionY)
    {
        if (elementViewModel is TestCaseViewModel)
        {
            var graphNodeViewModel = BuildTestCaseNode(targetDiagramViewModel, elementViewModel);
            graphNodeViewModel.X = nodePositionX;
            graphNodeViewModel.Y = nodePositionY;
            SetNodeBaseProperties(graphNodeViewModel);
            return graphNodeViewModel;
        }

        return null;
    }

    /// <summary>
    /// The node is added to the diagram before its TestCase is assigned. The TestCase refers to the
    /// dragged element only by EntityId.
    /// </summary>
    private TestCaseNodeViewModel BuildTestCaseNode(DiagramViewModel diagramViewModel, ViewModel dragViewModel)
    {
        var goalNodeViewModel = new TestCaseNodeViewModel();
        goalNodeViewModel.InitNew(diagramViewModel.EntityId);
        AddNodeToDiagram(diagramViewModel, goalNodeViewModel);

        goalNodeViewModel.TestCase = new TestCaseNodeTestCaseViewModel();
        goalNodeViewModel.TestCase.IsQueryOnly = true;
        goalNodeViewModel.TestCase.Init(dragViewModel.EntityId, null);
        return goalNodeViewModel;
    }

    /// <summary>
    /// Full type name of the test case entity whose nodes this builder shows.
    /// </summary>
    public override IEnumerable<string> VisibleSemanticEntityTypeNames
    {
        get { yield return "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase"; }
    }

    public override IEnumerable<string> SemanticStereotypeNames
    {
        get { yield return "TestCase"; }
    }
}
