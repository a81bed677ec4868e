/*
 * Lets an activity diagram element be placed as a node on the activity diagram window and on the
 * goal, system context, block, class, internal block, package, requirements and use case diagram
 * windows named in the attributes. CanAddElementToDiagram admits only ActivityDiagramViewModel
 * elements. BuildNode then creates the node, ties it to the dropped element and places it at the
 * given point. The two properties name the stereotype and the entity wrapper type this builder
 * handles.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions
{
  /// <summary>
  /// Each attribute names a diagram window model by its full type name and the collection that
  /// receives the node: ChildActivityDiagramNodes on the activity diagram window, AdditionalNodes
  /// on all the others.
  /// </summary>
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "ChildActivityDiagramNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
  [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
  public class ActivityDiagramNodeBuilder : DiagramElementNodeBuilder<ActivityDiagramNodeViewModel>
  {
    #region Overrides of DiagramNodeBuilder<ActivityDiagramNodeViewModel>

    public override bool CanAddElementToDiagram(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel)
    {
      return elementViewModel is ActivityDiagramViewModel;
    }

    public override GraphNodeViewModel BuildNode(DiagramViewModel targetDiagramViewModel, ViewModel elementViewModel,
                                                 double nodePositionX, double nodePositionY)
    {
      // Repeats the CanAddElementToDiagram test, so a direct call with any other view model gets
      // null instead of a node.
      if (elementViewModel is ActivityDiagramViewModel)
      {
        GraphNodeViewModel requirementDiagramNode = BuildRequirementDiagramNode(targetDiagramViewModel, elementViewModel);
        requirementDiagramNode.X = nodePositionX;
        requirementDiagramNode.Y = nodePositionY;
        // X and Y are already set from the drop point when SetNodeBaseProperties runs.
        SetNodeBaseProperties(requirementDiagramNode);
        return requirementDiagramNode;
      }
      return null;
    }

    /// <summary>
    /// The node is first initialised with the owning diagram's EntityId and added to that diagram.
    /// Only after that is its temporary semantic element set from the dragged element's EntityId,
    /// and the same id is also kept as CreationSemanticElementId.
    /// </summary>
    private ActivityDiagramNodeViewModel BuildRequirementDiagramNode(DiagramViewModel diagramViewModel, ViewModel dragViewModel)
    {
      var diagramNodeViewModel = new ActivityDiagramNodeViewModel();
      diagramNodeViewModel.InitNew(diagramViewModel.EntityId);

      AddNodeToDiagram(diagramViewModel, diagramNodeViewModel);
      diagramNodeViewModel.InitTempSemanticElement(dragViewModel.EntityId);
      diagramNodeViewModel.CreationSemanticElementId = dragViewModel.EntityId;
      return diagramNodeViewModel;
    }

    #endregion
    #region Overrides of DiagramElementNodeBuilder<ActivityDiagramNodeViewModel>

    public override IEnumerable<string> SemanticStereotypeNames
    {
      get
      {
        yield return "ActivityDiagram";
      }
    }

    public override IEnumerable<string> VisibleSemanticEntityTypeNames
    {
      get
      {
        yield return "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram";
      }
    }

    #endregion
  }
}
