/*
 * Declares only the event parameter types used by the element-adding state machines, with no state
 * or behaviour of its own.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  public class BaseAddElementsStateMachine : BaseSemanticStateMachine
  {
    public BaseAddElementsStateMachine()
    {
    }


    #region public class LeftButtonDownEventParams : BaseSemanticEventParams
    /// <summary>
    /// Carries the press point and the hosting window, typed as object, for a left button press.
    /// </summary>
    public class LeftButtonDownEventParams : BaseSemanticEventParams
    {
      public SemanticPoint SemanticPoint { get; set; }
      public Object ContainerWindow { get; set; }
    }
    #endregion

    #region public class EnterEventParams : BaseSemanticEventParams
    public class EnterEventParams : BaseSemanticEventParams
    {
    }
    #endregion

    #region public class LeaveEventParams : BaseSemanticEventParams
    public class LeaveEventParams : BaseSemanticEventParams
    {
    }
    #endregion
  }
}
