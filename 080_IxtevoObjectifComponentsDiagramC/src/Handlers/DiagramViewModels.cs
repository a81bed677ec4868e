/*
 * Two diagram state machines let a user add a note node and an explains link to each diagram type
 * named in their attributes. AddNoteNodeStateMachine creates a temporary note at the rounded mouse
 * position. On Save it checks overlap with the diagram's regions, inserts the note through
 * ViewModelService, refreshes the context of any region or lane containing it, and requests focus
 * for it. AddExplainsLinkStateMachine accepts only a pair made of one note and one other node that
 * are not yet linked in either direction. It turns on all three labels of the temporary edge and
 * saves the edge under a wait cursor.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Handlers
{
  using System.Collections.Generic;
using System.Linq;
  using global::Ixtevo.RiaFramework.RiaAccessScopes;
  using global::Ixtevo.RiaFramework.RiaDiagram;
  using global::Ixtevo.RiaFramework.RiaDiagram.Handler;
  using global::Ixtevo.RiaFramework.RiaViewModel;
  using global::Ixtevo.RiaFramework.RiaViewModel.Handler;

  
/// <summary>
/// Registers the handler under the name AdditionalNodes for each of the ten diagram window models
/// listed.
/// </summary>
[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalNodes")]
[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalNodes")]
[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalNodes")]
[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalNodes")]
[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalNodes")]
[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalNodes")]
[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineDiagramWindowModel", "AdditionalNodes")]
[AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
public  class AddNoteNodeStateMachine : AddNodeStateMachine<NoteNodeViewModel>
  {
    // The node is built with base.CreateNode and given an empty note, so a note left blank
    // qualifies for the direct delete path of NoteNodeViewDeleteSymbolCommand. It is also brought
    // to the front of the diagram.
    protected override NoteNodeViewModel CreateTmpNode()
    {
      NoteNodeViewModel tmpNode = base.CreateNode();
      tmpNode.Note = string.Empty;
      this.Diagram.BringToFront(tmpNode);
      return tmpNode;
    }

    // When a diagram is present, the temporary node must satisfy the overlap constraint against
    // all of the diagram's regions; otherwise Save throws with a message key before anything is
    // inserted. The note is then inserted into the diagram under OwnerPropertyName at index 0.
    protected override List<ViewModel> Save()
    {
      List<ViewModel> handlerResult = new List<ViewModel>();

      if (this.Diagram != null)
      {
        if (!this.TmpNode.SatisfiesNodeOverlapConstraint(this.Diagram.Regions.ToList()))
        {
          throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
        }
      }

      NoteNodeViewModel newNode = ViewModelService.InsertViewModelAndQueryResult<NoteNodeViewModel>(this.Diagram, this.TmpNode, this.OwnerPropertyName, 0, false, null);

      if (newNode != null)
      {
        if (this.Diagram != null)
        {
          // Region context is refreshed only when the diagram has regions and the temporary node
          // lies in at least one region or lane. Containment is tested on TmpNode, whose position
          // was set during the drag. The containing view models and the new node are refreshed
          // together. The containing view models are then updated only if the macro owner set
          // comes back non-empty.
          if (this.Diagram.Regions.Any())
          {
            List<ViewModel> concernedDiagramViewModels = this.Diagram.GetNodeContainingRegionOrLane(this.TmpNode);

            if (concernedDiagramViewModels.Count > 0)
            {
              IList<ViewModel> newNodeAsList = new List<ViewModel>() { newNode };
              HashSet<NodeReferenceViewModel> unreflectedMacroOwner = new HashSet<NodeReferenceViewModel>();
              HashSet<NodeReferenceViewModel> unreflectedMicroOwner = new HashSet<NodeReferenceViewModel>();
              this.Diagram.RefreshNodeContext(concernedDiagramViewModels.Union(newNodeAsList).ToList(), unreflectedMacroOwner, unreflectedMicroOwner);
              if (unreflectedMacroOwner.Any())
              {
                ViewModelService.UpdateAndQueryViewModels(concernedDiagramViewModels, concernedDiagramViewModels, false, null);
              }
            }
          }
        }
      }

      // The returned list holds the new node, or is empty when the insert returned null.
      if (newNode != null)
      {
        handlerResult.Add(newNode);
        newNode.RequestFocus = true;
      }

      return handlerResult;
    }

    // Coordinates are rounded to whole units with Math.Round, which rounds halves to even: a mouse
    // position of 120.5, 45.7 gives X 120 and Y 46. The note starts collapsed.
    protected override void SetTmpNodePosition(SemanticPoint mousePosition)
    {
      base.TmpNode.X = Math.Round(mousePosition.X);
      base.TmpNode.Y = Math.Round(mousePosition.Y);
      base.TmpNode.IsExpanded = false;
    }

    public override AccessKind GetRequiredAccessKind()
    {
      return AccessKind.Create;
    }

    public override HandlerResponse SaveHandlerResponse
    {
      get
      {
        return HandlerResponse.Handled | HandlerResponse.HandledReleaseCapture | HandlerResponse.Cancel;
      }
    }

    /// <summary> Constructor </summary>
    public AddNoteNodeStateMachine()
      : base()
    {
    }
  }
}

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Handlers
{
  using global::Ixtevo.RiaFramework.RiaAccessScopes;
  using global::Ixtevo.RiaFramework.RiaDiagram;
  using global::Ixtevo.RiaFramework.RiaDiagram.Handler;
  using global::Ixtevo.RiaFramework.RiaDiagramEnums;
  using global::Ixtevo.RiaFramework.RiaViewModel;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Registers the handler under AdditionalEdges for the same ten diagram window models as the note
  /// handler.
  /// </summary>
  [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalEdges")]
  [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "AdditionalEdges")]
  [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalEdges")]
  [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel", "AdditionalEdges")]
  [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalEdges")]
  [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "AdditionalEdges")]
  [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalEdges")]
  [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel", "AdditionalEdges")]
  [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineDiagramWindowModel", "AdditionalEdges")]
  [AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalEdges")]
  public class AddExplainsLinkStateMachine : AddEdgeStateMachine<ExplainsLinkViewModel>
  {
    protected override EdgeJoinConstraintKind EdgeJoinConstraint
    {
      get { return EdgeJoinConstraintKind.OnePerDiagram; }
    }

    // When the drag starts on a note, SwapSourceAndTarget is applied to the temporary edge and
    // targetNode. HasExplainsLink in the note delete command compares only an edge's TargetNodeId.
    protected override void CreateEdge(GraphNodeViewModel targetNode)
    {
      if (this.SourceNode is NoteNodeViewModel)
      {
        SwapSourceAndTarget(this.TmpEdgeViewModel, ref targetNode);
      }

      // All three labels are switched on before InitAllLabels runs on the edge. The label hide
      // commands can later clear each flag on its own.
      this.TmpEdgeViewModel.IsSourceLabelVisible = true;
      this.TmpEdgeViewModel.IsTargetLabelVisible = true;
      this.TmpEdgeViewModel.IsEdgeLabelVisible = true;

      ParentDiagram.RoutingStrategy.InitAllLabels(this.TmpEdgeViewModel);


      // ClearTempViewModels and the cursor reset sit in finally, so the temporary edge is cleared
      // and the wait cursor released even when Save throws.
      try
      {
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ExplainsLinkViewModel));
        Save();
      }
      finally
      {
        ClearTempViewModels();
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    // Any node may start a link; the pairing rules are checked in
    // CanHaveAsTargetNodeForSourceNode.
    protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
    {

      string sourceType = sourceNode.GetType().FullName;


      bool result = true;



      return result;
    }

    // The result starts as true and can only be lowered. It becomes false for the same entity
    // (version ignored), for an existing explains link between the two nodes in either direction,
    // or for a pair that is not exactly one note and one other node. Example: note to block with
    // no existing link gives true. Block to class, note to note, or block to note when note to
    // block already exists each give false.
    protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
    {
      string tagert = targetNode.GetType().FullName;

      string source = sourceNode.GetType().FullName;


      bool result = false;

      result = true;
      if (sourceNode.EntityId.EqualsIgnoreVersion(targetNode.EntityId))
      {
        result = false;
      }

      foreach (ExplainsLinkViewModel tmpEdge in sourceNode.ParentDiagram.GetEdges<ExplainsLinkViewModel>())
      {

        if (tmpEdge.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) &&
            tmpEdge.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId))
        {
          result = false;
        }

        if (tmpEdge.SourceNodeId.EqualsIgnoreVersion(targetNode.EntityId) &&
            tmpEdge.TargetNodeId.EqualsIgnoreVersion(sourceNode.EntityId))
        {
          result = false;
        }
      }

      bool inconsistent = !(sourceNode is NoteNodeViewModel) && !(targetNode is NoteNodeViewModel);
      bool anoternConfict = (sourceNode is NoteNodeViewModel) && (targetNode is NoteNodeViewModel);

      if (inconsistent || anoternConfict)
      {
        result = false;
      }

      return result;
    }

    // Create access is required on the semantic elements at both ends of the link.
    protected override AccessKind GetSourceNodeSemanticElementRequiredAccessKind(GraphNodeViewModel sourceNodeViewModel)
    {
      return AccessKind.Create;
    }

    protected override AccessKind GetTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNodeViewModel)
    {
      return AccessKind.Create;
    }

    /// <summary> Constructor </summary>
    public AddExplainsLinkStateMachine()
      : base()
    {
    }
  }
}
