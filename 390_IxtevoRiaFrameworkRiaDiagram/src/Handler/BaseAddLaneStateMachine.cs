using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  /// <summary>
  /// Implementation of a semantic state machine for the creation of new Lane Viewmodels.
  /// </summary>
  public abstract class BaseAddLaneStateMachine : BaseSemanticStateMachine
  {
    #region public class AddLaneEventParams : BaseSemanticEventParams

    /// <summary>
    /// Base implementation of the event params for the creation of new lanes.
    /// Used for left button down and mouse drag.
    /// </summary>
    /// <remarks>
    /// Defines the properties that are needed for the creation of new Lane Viewmodels.
    /// </remarks>
    public abstract class AddLaneEventParams : BaseSemanticEventParams
    {
      #region Coordinate property

      /// <summary>
      /// Gets or sets the coordinate of event position, depending on whether the lane is horizontal or vertical.
      /// </summary>
      /// <value>
      /// The coordinate.
      /// </value>
      public double Coordinate { get; set; }

      #endregion

      #region IsVertical property

      /// <summary>
      /// Gets or sets if the Lane to be created is Vertical.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is vertical; otherwise, <c>false</c>.
      /// </value>
      public bool IsVertical { get; set; }

      #endregion
    }

    #endregion

    #region public class LeftButtonDownEventParams : AddLaneEventParams

    /// <summary>
    /// Event params for the left mouse button down event.
    /// </summary>
    public class LeftButtonDownEventParams : AddLaneEventParams
    {
    }

    #endregion

    #region public class MoveEventParams : AddLaneEventParams

    /// <summary>
    /// Event params for the mouse move event.
    /// </summary>
    public class MoveEventParams : AddLaneEventParams
    {
    }

    #endregion

    #region public class LeaveEventParams : BaseSemanticEventParams

    /// <summary>
    /// Inherited event params class used for the mouse leave event.
    /// </summary>
    public class LeaveEventParams : BaseSemanticEventParams
    {
    }

    #endregion

    // C-Tor
    #region protected BaseAddLaneStateMachine()

    /// <summary>
    /// Default c-tor.
    /// </summary>
    protected BaseAddLaneStateMachine()
    {
    }

    #endregion

    // public methods
    #region public virtual bool HasRightToCreateSemanticElement()

    /// <summary>
    /// Determines whether who or what has the right to create a lane at this moment.
    /// </summary>
    /// <returns>Returns by default true.</returns>
    public virtual bool HasRightToCreateSemanticElement()
    {
      // Derived machines override this to block lane creation, for example when the user lacks
      // rights.
      return true;
    }

    #endregion
  }
}
