/*
 * Base for edge-creation state machines: it declares the event parameter types, the scenario kinds
 * and the shared state, and derived classes override the empty creation and split hooks. The
 * machine is active exactly while SourceNode is set. Cancel deselects the source node, the clicked
 * edge part and the predecessors before it resets the scenario.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  /// <summary>
  /// Base state machine for adding new edges.
  /// </summary>
  public abstract class BaseAddEdgeStateMachine : BaseSemanticStateMachine
  {
    #region public class LeftButtonDownEventParams : BaseSemanticEventParams
    public class LeftButtonDownEventParams : BaseSemanticEventParams
    {
    }

    #endregion

    #region public class EnterEventParams : BaseSemanticEventParams
    public class EnterEventParams : BaseSemanticEventParams
    {
      public int WaypointIndex { get; set; }
      public bool IsWaypointClicked { get; set; }
    }

    #endregion

    #region public class LeaveEventParams : BaseSemanticEventParams
    public class LeaveEventParams : BaseSemanticEventParams
    {
      public bool CursorIsStillInside { get; set; }
    }

    #endregion

    protected virtual EdgeJoinConstraintKind EdgeJoinConstraint { get { return EdgeJoinConstraintKind.None; } }

    /// <summary>
    /// How the pending edge is built; NotSet means no scenario is chosen, and Cancel always returns
    /// to it.
    /// </summary>
    protected enum ScenarioKind
    {
      NotSet,
      CreateSimpleEdge,
      SplitSimpleEdge,
      SplitTopmostSharedPart,
      SplitInnerSharedPart,
      SplitUniquePart,
      AppendToSharedPart
    }

    protected ScenarioKind Scenario { get; set; }
    protected bool JoinTowardsTarget { get; set; }
    protected GraphNodeViewModel SourceNode { get; set; }
    protected GraphEdgePartViewModel ClickedEdgePart { get; set; }
    protected GraphEdgePartViewModel EnteredEdgePart { get; set; }
    protected int WaypointIndex { get; set; }
    protected bool IsWaypointClicked { get; set; }
    /// <summary>
    /// Shared parts tied to the pending edge; Cancel deselects each one and clears the list.
    /// </summary>
    protected IList<MultiEdgeSharedPartViewModel> Predecessors { get; set; }

    protected CursorState CursorState { get; set; }

    protected BaseAddEdgeStateMachine()
    {

    }

    protected virtual void CreateEdge(GraphNodeViewModel targetNode)
    {
    }

    protected virtual void SplitSimpleEdgeTowardsSourceNode()
    {
    }

    protected virtual void SplitSimpleEdgeTowardsTargetNode(GraphNodeViewModel targetNode)
    {
    }

    protected virtual void HandleSharedPartTowardsSourceNode()
    {
    }


    protected virtual void HandleSharedPartTowardsTargetNode(GraphNodeViewModel targetNode)
    {
    }

    /// <summary>
    /// Depends on SourceNode alone, and the setter ignores any value, so assigning IsActive has no
    /// effect.
    /// </summary>
    public override bool IsActive
    {
      get
      {
        return SourceNode != null;
      }
      protected set
      {
      }
    }

    public override void Cancel()
    {
      if (IsActive)
      {
        SourceNode.IsSelected = false;
        SourceNode = null;

        if (ClickedEdgePart != null)
        {
          ClickedEdgePart.IsSelected = false;
          ClickedEdgePart = null;
        }

        if (null != Predecessors)
        {
          foreach (MultiEdgeSharedPartViewModel predecessor in Predecessors)
          {
            predecessor.IsSelected = false;
          }
          Predecessors = null;
        }
      }
      // Reset even when the machine is inactive, so no scenario outlives a cancel.
      Scenario = ScenarioKind.NotSet;
    }
  }
}
