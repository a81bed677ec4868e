using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  /// <summary>
  /// Simple <see cref="BaseSemanticStateMachine"/> used to collapse/expand a graph node in a diagram.
  /// </summary>
  /// <remarks>
  ///   In general state machines are <em>not</em> reusable through inheritance since
  ///   they are bound to certain view models (<see cref="AddHandlerDiagramContextAttributeBase"/> better <see cref="AddHandlerDiagramContextAttribute"/>)
  ///   which are decorated with the according state machine.
  /// </remarks>
  public class CollapseExpandNodeStateMachine : BaseSemanticStateMachine
  {
    #region public class ClickEventParams : BaseSemanticEventParams
    public class ClickEventParams : BaseSemanticEventParams
    {
      /// <summary>
      /// Gets or sets the height of the collapsed node.
      /// </summary>
      /// <value>
      /// The height of the collapsed node.
      /// </value>
      public Double CollapsedHeight { get; set; }
    }
    #endregion

    // keep track of the select view model
    GraphNodeViewModel _nodeViewModel = null;

    /// <summary>
    /// Height the node gets when collapsed, taken from the click that triggered the toggle.
    /// </summary>
    double _collapsedHeight;

    /// <see cref="BaseSemanticStateMachine" />
    public override bool ViewRequiresWriteAccessKind
    {
      get
      {
        return true;
      }
    }

    // public methods
    #region public override HandlerResponse Click(BaseSemanticEventParams baseEventParams)

    /// <summary>
    /// Collapses/expands the node in the parent diagram.
    /// </summary>
    /// <param name="baseEventParams">The event params.</param>
    /// <returns>
    /// Returns <see cref="HandlerResponse.Handled"/> if the node was collapsed or expanded, otherwise
    /// <see cref="HandlerResponse.Unhandled"/>.
    /// </returns>
    [SemanticEventHandler(SemanticEvents.Click)]
    public override HandlerResponse Click(BaseSemanticEventParams baseEventParams)
    {
      ClickEventParams eventParams = baseEventParams as ClickEventParams;
      if (eventParams == null || !(eventParams.ViewModel is GraphNodeViewModel))
        return HandlerResponse.Unhandled;

      GraphNodeViewModel graphNodeViewModel = eventParams.ViewModel as GraphNodeViewModel;

      // Read-only nodes and contexts this machine may not act on are left unchanged.
      if (!CanInvokeForContextViewModel(graphNodeViewModel) || graphNodeViewModel.IsNodeReadOnly)
        return HandlerResponse.Unhandled;

      _nodeViewModel = graphNodeViewModel;
      _collapsedHeight = eventParams.CollapsedHeight;

      DiagramViewModel diagram = _nodeViewModel.ParentDiagram;

      IRoutingStrategy routing = diagram.RoutingStrategy;
      // Collapsing moves the bottom edge, so connected edges must be re-routed; without a routing
      // strategy the toggle cannot proceed.
      if (routing == null)
        throw new Exception("no routing strategy");

      RoutingParam param;
      if (diagram.TryGetRoutingParameters(_nodeViewModel, ResizeMode.Bottom, out param))
      {
        // DY is the change of the bottom edge: negative when collapsing, e.g. height 200 and
        // collapsed height 40 give -160, and +160 when expanding.
        param.DY = _nodeViewModel.IsExpanded ? _collapsedHeight - _nodeViewModel.Height : _nodeViewModel.Height - _collapsedHeight;

        // Routing reads the target state, so both flags are set before routing runs; the node's
        // own flag is only flipped afterwards.
        param.NodeExpanded = !_nodeViewModel.IsExpanded;
        param.NodeCollapsed = _nodeViewModel.IsExpanded;
        routing.RouteEdgesAndMoveNodes(param);

        _nodeViewModel.IsExpanded = param.NodeExpanded;
        diagram.BringToFront(_nodeViewModel);

        // Everything moved or re-routed by the toggle is saved together with the moved nodes.
        List<ViewModel> viewModelsToPersist = new List<ViewModel>();
        viewModelsToPersist.AddRange(param.NodesToMove.Cast<ViewModel>());
        viewModelsToPersist.AddRange(param.EdgePartsToMove.Cast<ViewModel>());
        viewModelsToPersist.AddRange(param.EdgePartsToRoute.Cast<ViewModel>());

        try
        {
          // Shows a busy cursor while saving; the finally block always resets it.
          ViewModelService.CursorService.StronglyOverrideCursor(CursorState.NoModification, _nodeViewModel.GetType());
          ViewModelService.UpdateAndQueryViewModels(viewModelsToPersist, viewModelsToPersist, false);
        }
        catch (MultiUserException)
        {
          Cancel();
          ErrorProvider.Instance.AddError(new Exception("_MESSAGE_|CoreComponent_Exceptions_DiagramModifiedByAnotherUser"));
          ViewModelService.RefreshViewModel(diagram, query: false);
        }
        catch (Exception)
        {
          Cancel();
          ErrorProvider.Instance.AddError(new Exception("_MESSAGE_|CoreComponent_Exceptions_UnknownDiagramError"));
          ViewModelService.RefreshViewModel(diagram, query: false);
        }
        finally
        {
          ViewModelService.CursorService.ResetOverrideCursor();
        }
      }
      else
      {
        // If the diagram has no routing parameters for the node, nothing is toggled.
        ViewModelService.CursorService.ResetOverrideCursor();
        return HandlerResponse.Unhandled;
      }

      // SkipAndUpdate is returned after the save, including when saving failed and the diagram was
      // refreshed.
      return HandlerResponse.Handled;
    }

    #endregion
  }
}
