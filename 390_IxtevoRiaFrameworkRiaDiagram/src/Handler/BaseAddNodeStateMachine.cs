/*
 * Abstract base that only declares the event parameter types for node-adding state machines: a
 * left button press with point and window, a mouse move with its point, and a leave with no data.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  public abstract class BaseAddNodeStateMachine : BaseSemanticStateMachine
  {
    #region public class LeftButtonDownEventParams : BaseSemanticEventParams
    public class LeftButtonDownEventParams : BaseSemanticEventParams
    {
      public SemanticPoint SemanticPoint { get; set; }
      public Object ContainerWindow { get; set; }
    }

    #endregion

    #region public class MouseMoveEventParams : BaseSemanticEventParams
    /// <summary>
    /// Move events carry only the point, without the window.
    /// </summary>
    public class MouseMoveEventParams : BaseSemanticEventParams
    {
      public SemanticPoint SemanticPoint { get; set; }
    }

    #endregion

    #region public class LeaveEventParams : BaseSemanticEventParams
    public class LeaveEventParams : BaseSemanticEventParams
    {
    }

    #endregion

    // C-Tor
    #region protected BaseAddNodeStateMachine()
    protected BaseAddNodeStateMachine()
    {
    }
    #endregion
  }
}
