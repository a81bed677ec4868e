/*
 * Lets several diagram types add a node that shows a package diagram, with each registration
 * naming the diagram and the node collection it uses. CanAddElementToDiagram and BuildNode share
 * the same test, so a node is built only for a PackageDiagramViewModel, and any other element,
 * including null, gives false or null. BuildNode creates and registers the node, places it at the
 * given coordinates and then applies base properties. The two name properties give the semantic
 * entity type and stereotype this builder stands for.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions;

using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

/// <summary>
/// The package diagram adds to ChildReqPackageDiagramNodes, and every other diagram adds to a
/// collection named "AdditionalNodes" by string.
/// </summary>
[AddNodeDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", nameof(PackageDiagramWindowModel.ChildReqPackageDiagramNodes))]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
[AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]

public class RequirementPackageDiagramElementNodeBuilder : DiagramElementNodeBuilder<RequirementPackageDiagramNodeViewModel>
{
    /// <summary>
    /// Uses the same type test as BuildNode, so the two always agree.
    /// </summary>
    public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel)
    {
        bool canAddElement = false;

        if (elementViewModel is PackageDiagramViewModel)
        {
            canAddElement = true;
        }

        return canAddElement;
    }

    /// <summary>
    /// Builds node for the semantic package in the diagram.
    /// </summary>
    /// <param name="targetDiagramViewModel">Diagram viewmodel</param>
    /// <param name="elementViewModel">View model of the semantic package or is null if called from palette</param>
    /// <param name="nodePositionX">X coordinate position</param>
    /// <param name="nodePositionY">Y coordinate position</param>
    /// <returns>Node which visualizes the package</returns>
    public override GraphNodeViewModel? BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel, double nodePositionX, double nodePositionY)
    {
        // A null element from the palette fails the type test, so the palette gets null here.
        if (elementViewModel is PackageDiagramViewModel)
        {
            GraphNodeViewModel newNode = this.BuildRequirementPackageDiagramNode(targetDiagramViewModel, elementViewModel);
            newNode.X = nodePositionX;
            newNode.Y = nodePositionY;
            // Runs after X and Y are set.
            this.SetNodeBaseProperties(newNode);
            return newNode;
        }
        return null;
    }

    /// <summary>
    /// The node is initialised with the diagram's id and added to the diagram before its temporary
    /// semantic element is set from the dragged item's id. That same id is also kept as
    /// CreationSemanticElementId.
    /// </summary>
    private RequirementPackageDiagramNodeViewModel BuildRequirementPackageDiagramNode(DiagramViewModel diagramViewModel, ViewModel dragViewModel)
    {
        var newNode = new RequirementPackageDiagramNodeViewModel();
        newNode.InitNew(diagramViewModel.EntityId);
        this.AddNodeToDiagram(diagramViewModel, newNode);
        newNode.InitTempSemanticElement(dragViewModel.EntityId);
        newNode.CreationSemanticElementId = dragViewModel.EntityId;
        return newNode;
    }

    public override IEnumerable<string> VisibleSemanticEntityTypeNames
    {
        get
        {
            yield return "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram";
        }
    }

    public override IEnumerable<string> SemanticStereotypeNames
    {
        get
        {
            yield return "PackageDiagram";
        }
    }
}
