/*
 * Handles the diagram-background side of adding elements. Mouse enter and leave switch between the
 * add-mode cursor and no override, and a right button release or Cancel drops the override.
 * Derived machines use the helpers to build a node through the first builder that accepts the
 * element, to remove temporary nodes and to raise a node within a z-index limit. Every cursor
 * change goes through SetCursorState, which records CursorState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  /// <summary>
  /// Implementation of a semantic state machine for the creation of new elements by clicking on an empty
  /// part of the diagram background.
  /// </summary>
  /// <remarks>
  ///   In general state machines are <em>not</em> reusable through inheritance since
  ///   they are bound to certain view models (<see cref="AddHandlerDiagramContextAttributeBase"/> better <see cref="AddHandlerDiagramContextAttribute"/>)
  ///   which are decorated with the according state machine. However, this state machine has a base implementation which can be used in inheritance
  ///   scenarios by providing <see cref="DiagramViewModel"/> as valid context view model.
  /// </remarks>
  public abstract class AddElementsStateMachine : BaseAddElementsStateMachine, IDiagramAddHandler
  {
    /// <summary>
    /// Last cursor state passed to SetCursorState; NoModification is never stored here.
    /// </summary>
    protected CursorState CursorState { get; set; }

    public void BringToFront(DiagramViewModel diagram, GraphNodeViewModel graphNode)
    {
      // Raising a node throws once the diagram reports 32667 or more z-index relevant nodes, so
      // callers must be ready to catch the exception.
      if (diagram.GetCountOfZIndexRelevantNodes() >= 32667)
        throw new InvalidOperationException("You can not add further Nodes, because the Maximum is reached.");
      diagram.BringToFront(graphNode);
    }

    public bool IsParentDiagramViewModelType(Type diagramViewModelType)
    {
      if (diagramViewModelType == null)
        throw new ArgumentNullException("diagramViewModelType");
      // Reads only attributes declared directly on the runtime type, and the attribute is marked
      // Inherited = false, so a subclass of a decorated handler matches nothing unless it carries
      // its own attribute.
      AddHandlerDiagramContextAttribute[] diagramAttributes =
        (AddHandlerDiagramContextAttribute[])GetType().GetCustomAttributes(typeof(AddHandlerDiagramContextAttribute), false);
      string diagramViewModelTypeFullName = diagramViewModelType.FullName;
      // Matches by exact full type name, so a type with no attributes or no matching one yields
      // false.
      return diagramAttributes.Any(a => a.DiagramViewModelTypeFullName == diagramViewModelTypeFullName);
    }

    protected GraphNodeViewModel BuildNodeByExtension(DiagramViewModel diagramViewModel, ViewModel elementViewModel, double nodePositionX, double nodePositionY)
    {
      // find node diagram element building extension point
      foreach (IDiagramElementNodeBuilder dengb in DiagramElementService.GetDiagramElementNodeBuilders(diagramViewModel))
      {
        // The first builder that accepts the element, in the order the service returns them,
        // builds the node and later builders are not asked; with no accepting builder the result
        // is null.
        if (dengb.CanAddElementToDiagram(diagramViewModel, elementViewModel))
        {
          return dengb.BuildNode(diagramViewModel, elementViewModel, nodePositionX, nodePositionY);
        }
      }
      // no extension available
      return null;
    }

    protected void RemoveTemporaryViewModels(DiagramViewModel diagramViewModel, List<ViewModel> temporaryNodes)
    {
      // Only graph nodes in the list are removed from the diagram; other view models are skipped
      // and the list itself is not changed.
      foreach (GraphNodeViewModel temporaryNode in temporaryNodes.OfType<GraphNodeViewModel>())
      {
        diagramViewModel.RemoveNode(temporaryNode);
      }
    }

    #region public override HandlerResponse Leave(BaseSemanticEventParams semanticEventParams)

    [SemanticEventHandler(SemanticEvents.MouseLeave)]
    public override HandlerResponse Leave(BaseSemanticEventParams semanticEventParams)
    {
      if (!(semanticEventParams is LeaveEventParams))
        throw new ArgumentException("EventParams must be LeaveEventParams");
      LeaveEventParams eventParams = semanticEventParams as LeaveEventParams;

      // Leaving the diagram removes the override cursor, while leaving a node, edge part, region
      // or lane restores the add-mode cursor; any other view model is left to other handlers.
      if (eventParams.ViewModel is DiagramViewModel)
      {
        ViewModelService.CursorService.DeleteOverrideCursor();
      }
      else if (eventParams.ViewModel is GraphNodeViewModel || eventParams.ViewModel is GraphEdgePartViewModel || eventParams.ViewModel is RegionViewModel || eventParams.ViewModel is LaneViewModel)
      {
        SetDiagramBackgroundCursor();
      }
      else
        return HandlerResponse.Unhandled;

      return HandlerResponse.Handled;
    }

    #endregion

    #region protected virtual bool IsValidAddElementsContextViewModel(ViewModel viewModel)

    protected virtual bool IsValidAddElementsContextViewModel(ViewModel viewModel)
    {
      return viewModel is DiagramViewModel;
    }

    #endregion

    #region public override HandlerResponse Enter(BaseSemanticEventParams semanticEventParams)

    [SemanticEventHandler(SemanticEvents.MouseEnter)]
    public override HandlerResponse Enter(BaseSemanticEventParams semanticEventParams)
    {
      if (!(semanticEventParams is EnterEventParams))
        throw new ArgumentException("EventParams must be EnterEventParams");
      EnterEventParams eventParams = semanticEventParams as EnterEventParams;

      if (eventParams == null)
        return HandlerResponse.Unhandled;

      // Subclasses widen the valid contexts by overriding IsValidAddElementsContextViewModel;
      // outside them the override cursor is reset rather than deleted.
      if (IsValidAddElementsContextViewModel(eventParams.ViewModel))
        SetDiagramBackgroundCursor();
      else
        ViewModelService.CursorService.ResetOverrideCursor();

      return HandlerResponse.Handled;
    }

    #endregion

    #region protected void SetDiagramBackgroundCursor()

    protected void SetDiagramBackgroundCursor()
    {
      SetCursorState(CursorState.DiagramBackgroundAddMode);
    }

    #endregion

    #region protected void SetCursorState(CursorState cursorState)

    protected void SetCursorState(CursorState cursorState)
    {
      // NoModification is still sent to the cursor service but leaves the stored CursorState
      // unchanged.
      if (cursorState != CursorState.NoModification)
        CursorState = cursorState;
      ViewModelService.CursorService.WeaklyOverrideCursor(cursorState, typeof(DiagramViewModel)); // Apply cursor when entering RightDiagramBackground
    }

    #endregion

    #region public override HandlerResponse PreviewRightButtonUp(BaseSemanticEventParams semanticEventParams)

    public override HandlerResponse PreviewRightButtonUp(BaseSemanticEventParams semanticEventParams)
    {
      // A right button release aborts the add and reports Cancel rather than Handled.
      Cancel();

      return HandlerResponse.Cancel;
    }

    #endregion

    #region public override void Cancel()

    public override void Cancel()
    {
      base.Cancel();
      // Runs after the base cancellation so that the override cursor set in add mode is removed.
      ViewModelService.CursorService.DeleteOverrideCursor();
    }

    #endregion
  }
}
