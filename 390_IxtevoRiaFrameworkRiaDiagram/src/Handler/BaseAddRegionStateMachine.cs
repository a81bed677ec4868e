using System;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  /// <summary>
  /// Implementation of a semantic state machine for the creation of new Region Viewmodels.
  /// </summary>
  public abstract class BaseAddRegionStateMachine : BaseSemanticStateMachine
  {
    #region public class LeftButtonDownEventParams : BaseSemanticEventParams
    // There are 2 kinds of events processed by this class: first the LeftButtonDownEventParams
    // which are necessary to determine if the first point's Semantic Point has to be saved as route base.
    public class LeftButtonDownEventParams : BaseSemanticEventParams
    {
      /// <summary>
      /// Point of the first click, kept as the base from which the region is spanned.
      /// </summary>
      public SemanticPoint SemanticPoint { get; set; }
      public Object ContainerWindow { get; set; }
      /// <summary>
      /// Container size is passed along with the click so a derived machine can relate the region
      /// to its container.
      /// </summary>
      public Double ContainerHeight { get; set; }
      public Double ContainerWidth { get; set; }
    }
    #endregion

    #region public class MouseMoveEventParams : BaseSemanticEventParams
    // And on the other hand the MouseMoveEventParams. These ones are necessary to keep track of the region
    // being modified. So a preview of the new size can be shown by resizing the ViewModel.
    public class MouseMoveEventParams : BaseSemanticEventParams
    {
      public SemanticPoint SemanticPoint { get; set; }
      /// <summary>
      /// Move events only resize the preview while the left button is held.
      /// </summary>
      public bool IsLeftButtonDown { get; set; }
    }

    #endregion

    #region public class LeftButtonUpEventParams : BaseSemanticEventParams
    public class LeftButtonUpEventParams : BaseSemanticEventParams
    {
      public SemanticPoint SemanticPoint { get; set; }
      public Object ContainerWindow { get; set; }
    }

    #endregion

    #region public class LeaveEventParams : BaseSemanticEventParams
    public class LeaveEventParams : BaseSemanticEventParams
    {
    }

    #endregion

    // C-Tor
    #region protected BaseAddRegionStateMachine()

    protected BaseAddRegionStateMachine()
    {
    }

    #endregion

    // public methods
    #region public virtual bool HasRightToCreateSemanticElement()

    /// <summary>
    /// Determines whether who or what has the right to create a region at this moment.
    /// </summary>
    /// <returns>Returns by default true.</returns>
    public virtual bool HasRightToCreateSemanticElement()
    {
      // Derived machines override this to block region creation.
      return true;
    }

    #endregion
  }
}
