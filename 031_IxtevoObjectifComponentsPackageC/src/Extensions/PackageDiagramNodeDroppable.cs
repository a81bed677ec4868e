/*
 * Builds the node that appears when a package diagram, or an existing package diagram node, is
 * dropped onto one of the diagrams named in the attributes. Each attribute pairs a diagram window
 * model type name with the name of a node collection property on it. BuildNode creates and
 * initialises the node and adds it to the target diagram. It then links the node to a package
 * diagram, taken either from the dragged entity itself or from the node being copied.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
  using Ixtevo.RiaFramework.RiaDiagram;
  using Ixtevo.RiaFramework.RiaViewModel;

  [AddNodeDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "ChildReqPackageDiagramNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
  public class PackageDiagramNodeDroppable : DiagramNodeDroppable<RequirementPackageDiagramNodeViewModel>
  {
    /// <summary>
    /// Full type name that BuildNode tests the dragged view model against; only entities of this
    /// type take the first branch.
    /// </summary>
    protected override string ValidDiagramEntityTypeFullName
    {
      get
      {
        return "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram";
      }
    }

    public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY)
    {
      var newNode = new RequirementPackageDiagramNodeViewModel();
      // The new node is bound to the target diagram's entity id.
      newNode.InitNew(targetDiagramViewModel.EntityId);

      this.AddNodeToDiagram(targetDiagramViewModel, newNode);

      // The dragged item is a package diagram entity, so the node is linked directly to that
      // entity's id.
      if (dragViewModel.IsEntity(ValidDiagramEntityTypeFullName))
      {
        newNode.InitTempSemanticElement(dragViewModel.EntityId);
        newNode.CreationSemanticElementId = dragViewModel.EntityId;
        this.SetNodeBaseProperties(newNode);
      }
      else if (dragViewModel is RequirementPackageDiagramNodeViewModel)
      {
        // A dragged package diagram node is copied. The new node points at the same package
        // diagram, keeps its expanded state, and takes its base properties offset by the drop
        // deltas.
        var sourceDiagramNode = (RequirementPackageDiagramNodeViewModel)dragViewModel;

        newNode.InitTempSemanticElement(sourceDiagramNode.PackageDiagram.EntityId);
        newNode.CreationSemanticElementId = sourceDiagramNode.PackageDiagram.EntityId;
        newNode.IsExpanded = sourceDiagramNode.IsExpanded;

        this.CopyNodeBaseProperties(sourceDiagramNode, dropDeltaX, dropDeltaY, newNode);
      }

      // If the dragged model matches neither case, the node is still returned and stays in the
      // diagram without a semantic element.
      return newNode;
    }
  }
}
