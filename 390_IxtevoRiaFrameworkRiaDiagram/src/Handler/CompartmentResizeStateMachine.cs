using System;
using System.Collections;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{

  /// <summary>
  /// Drags the slider between compartment SliderIndex and SliderIndex+1, moving height from one to
  /// the other while the total stays the same.
  /// </summary>
  public class CompartmentResizeStateMachine : BaseSemanticStateMachine
  {
    #region Property SliderIndex
    /// <summary>
    /// Gets or sets the slider index.
    /// </summary>
    /// <value>
    /// The index of the slider.
    /// </value>
    public int SliderIndex { get; set; }
    #endregion
    #region Property CompartmentNames
    /// <summary>
    /// Gets or sets the names of the compartments.
    /// </summary>
    /// <value>
    /// The names of the compartments.
    /// </value>
    public ArrayList CompartmentNames { get; set; }
    #endregion
    #region Property CompartmentHeightPropertyNames
    /// <summary>
    /// Gets or sets the names of the compartment height properties.
    /// </summary>
    /// <value>
    /// The names of the compartment height properties.
    /// </value>
    public ArrayList CompartmentHeightPropertyNames { get; set; }
    #endregion

    /// <summary>
    /// Set on each left button down from CompartmentNames.Count; -1 until then.
    /// </summary>
    int _numberOfCompartments =-1;

    // keep track of the select view model
    private bool _isReady;
    private double _oldPosition;
    /// <summary>
    /// Drag distance that could not be applied because the compartments on that side are already at
    /// zero; it must be used up by dragging back before heights change again.
    /// </summary>
    private double _virtualDelta;
    private GraphNodeViewModel _nodeViewModel = null;

    #region public class LeftButtonDownEventParams : BaseSemanticEventParams
    public class LeftButtonDownEventParams : BaseSemanticEventParams
    {
      public Double PositionY { get; set; }
    }
    #endregion
    #region public class MouseMoveEventParams : BaseSemanticEventParams
    public class MouseMoveEventParams : BaseSemanticEventParams
    {
      public Double PositionY { get; set; }
      public bool IsLeftButtonDown { get; set; }
      public Double[] CompartmentHeights { get; set; }
    }
    #endregion
    #region public class LeftButtonUpEventParams : BaseSemanticEventParams
    public class LeftButtonUpEventParams : BaseSemanticEventParams
    {

    }
    #endregion
    #region public class LeaveEventParams : BaseSemanticEventParams
    public class LeaveEventParams : BaseSemanticEventParams
    {

    }
    #endregion

    /// <see cref="BaseSemanticStateMachine" />
    public override bool ViewRequiresWriteAccessKind
    {
      get
      {
        return true;
      }
    }
    #region public override HandlerResponse LeftButtonDown(BaseSemanticEventParams baseEventParams)

    /// <summary>
    /// Left mouse button down. Prepares resizing the compartments of the node.
    /// </summary>
    /// <param name="baseEventParams">The semantic event params.</param>
    /// <returns>
    /// HandlerResponse.Handled if the resizing was prepared, HandlerResponse.Unhandled otherwise
    /// </returns>
    [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
    public override HandlerResponse LeftButtonDown(BaseSemanticEventParams baseEventParams)
    {
      LeftButtonDownEventParams eventParams = baseEventParams as LeftButtonDownEventParams;

      // A negative slider index means no slider was hit.
      if (!(eventParams.ViewModel is GraphNodeViewModel) || SliderIndex < 0)
        return HandlerResponse.Unhandled;

      GraphNodeViewModel graphNodeViewModel = eventParams.ViewModel as GraphNodeViewModel;

      if (!CanInvokeForContextViewModel(graphNodeViewModel) || graphNodeViewModel.IsNodeReadOnly)
        return HandlerResponse.Unhandled;

      _nodeViewModel = graphNodeViewModel;

      _oldPosition = eventParams.PositionY;

      _virtualDelta = 0;
      _isReady = true;
      // CompartmentNames must be set before the drag starts.
      _numberOfCompartments = CompartmentNames.Count;

      return HandlerResponse.Handled;
    }

    #endregion

    #region public override HandlerResponse Move(BaseSemanticEventParams baseEventParams)

    /// <summary>
    /// Mouse move. Resizes the compartments while the left button is down.
    /// </summary>
    /// <param name="baseEventParams">The semantic event params.</param>
    /// <returns>
    /// HandlerResponse.Handled if the event concerns the node being resized, HandlerResponse.Unhandled otherwise
    /// </returns>
    [SemanticEventHandler(SemanticEvents.MouseMove)]
    public override HandlerResponse Move(BaseSemanticEventParams baseEventParams)
    {
      MouseMoveEventParams eventParams = baseEventParams as MouseMoveEventParams;

      if (eventParams.ViewModel != _nodeViewModel)
        return HandlerResponse.Unhandled;

      if (_isReady && eventParams.IsLeftButtonDown)
      {
        Double dy = eventParams.PositionY - _oldPosition;

        // Zero movement does not activate the machine, so a click without a drag is not saved on
        // button up.
        if (dy == 0.0)
          return HandlerResponse.Handled;

        IsActive = true;

        ResizeCompartment(eventParams.CompartmentHeights, dy);

        _oldPosition = eventParams.PositionY;

      }

      return HandlerResponse.Handled;
    }
    private void ResizeCompartment(double[] compartmentHeights, Double dy)
    {
      // The last compartment has no slider below it, so nothing changes for that index.
      if (SliderIndex < (_numberOfCompartments - 1))
      {
        double totalHeight = 0;
        for (int i = 0; i < _numberOfCompartments; i++)
        {
          totalHeight += compartmentHeights[i];
        }
        // With a zero total, relative heights cannot be computed.
        if (totalHeight == 0)
        {
          return;
        }
        if (dy < 0)//decrease height of _sliderIndex compartment and increase height of _sliderIndex+1 compartment
        {
          double yShift = -dy;
          double yTodo = yShift;
          // A surplus from dragging down past the end is spent first; e.g. surplus 10 and an
          // upward drag of 15 leave 5 to apply.
          if (_virtualDelta > 0)
          {
            if (yShift > _virtualDelta)
            {
              yShift = yShift - _virtualDelta;
              yTodo = yShift;
              _virtualDelta = 0;
            }
            else
            {
              _virtualDelta -= yShift;
              yShift = 0;
            }
          }
          if (yShift != 0)
          {
            // Shrinks compartments from the slider upwards, emptying each before taking from the
            // next one above.
            for (int i = SliderIndex; i >= 0; i--)
            {
              if (yShift > compartmentHeights[i])
              {
                yShift -= compartmentHeights[i];
                compartmentHeights[i] = 0;
                if (i == 0)
                {
                  // The top compartment is also empty, so the rest is remembered as a negative
                  // surplus.
                  _virtualDelta -= yShift;
                }
              }
              else
              {
                compartmentHeights[i] -= yShift;
                yShift = 0;
                break;
              }
            }
            if (yTodo - yShift != 0)
            {
              // Whatever was taken from above is given to the compartment just below the slider.
              compartmentHeights[SliderIndex + 1] += yTodo - yShift;
            }
          }
        }
        else //increase height of _sliderIndex compartment and decrease height of _sliderIndex+1 compartment
        {
          double yShift = dy;
          double yTodo = yShift;
          if (_virtualDelta < 0)
          {
            if (yShift > -_virtualDelta)
            {
              yShift = yShift + _virtualDelta;
              yTodo = yShift;
              _virtualDelta = 0;
            }
            else
            {
              _virtualDelta += yShift;
              yShift = 0;
            }
          }
          if (yShift != 0)
          {
            // Shrinks compartments below the slider downwards, emptying each before moving to the
            // next.
            for (int i = SliderIndex; i < (_numberOfCompartments - 1); i++)
            {
              if (yShift > compartmentHeights[i + 1])
              {
                yShift -= compartmentHeights[i + 1];
                compartmentHeights[i + 1] = 0;
                if ((i + 2) == _numberOfCompartments)
                {
                  // The bottom compartment is also empty, so the rest is remembered as a positive
                  // surplus.
                  _virtualDelta += yShift;
                }
              }
              else
              {
                compartmentHeights[i + 1] -= yShift;
                yShift = 0;
                break;
              }
            }
            if (yTodo - yShift != 0)
            {
              compartmentHeights[SliderIndex] += yTodo - yShift;
            }

          }
        }
        double[] relCompartmentHeights = new double[_numberOfCompartments];
        for (int i = 0; i < _numberOfCompartments; i++)
        {
          // Heights are stored as fractions of the total, rounded to 4 places; e.g. 30 of 120
          // gives 0.25.
          relCompartmentHeights[i] = Math.Round(compartmentHeights[i] / totalHeight, 4);
        }
        _nodeViewModel.RelativeCompartmentHeightsAsArray = relCompartmentHeights;
      }
    }

    /// <summary>
    /// Runs one resize step outside a mouse drag; any surplus from earlier is cleared first.
    /// </summary>
    public void ResizeCompartment(GraphNodeViewModel contextViewModel, int numberOfCompartments, int sliderIndex, double[] compartmentHeights, double deltaY)
    {
      _nodeViewModel = contextViewModel;
      _numberOfCompartments = numberOfCompartments;
      SliderIndex = sliderIndex;
      _virtualDelta = 0;
      ResizeCompartment(compartmentHeights, deltaY);
    }
    #endregion

    #region public override HandlerResponse LeftButtonUp(BaseSemanticEventParams baseEventParams)
    /// <summary>
    /// Left mouse button up. Persists the resized node.
    /// </summary>
    /// <param name="baseEventParams">The semantic event params.</param>
    /// <returns>
    /// HandlerResponse.Handled if the event concerns the node being resized, HandlerResponse.Unhandled otherwise
    /// </returns>
    [SemanticEventHandler(SemanticEvents.MouseLeftButtonUp)]
    public override HandlerResponse LeftButtonUp(BaseSemanticEventParams baseEventParams)
    {
      LeftButtonUpEventParams eventParams = baseEventParams as LeftButtonUpEventParams;

      if (eventParams.ViewModel != this._nodeViewModel)
        return HandlerResponse.Unhandled;

      // Only saves when an actual move happened; a plain click just ends the gesture.
      if (this.IsActive)
      {
        this.IsActive = false;
        _virtualDelta = 0;
        ViewModel viewModel = this._nodeViewModel;
        _isReady = false;
        PersistDiagramElements(viewModel);
      }

      _isReady = false;

      return HandlerResponse.Handled;
    }
    public void PersistDiagramElements(ViewModel contextViewModel)
    {
      // Busy cursor during the save; the override is reset even if the update throws.
      ViewModelService.CursorService.StronglyOverrideCursor(CursorState.NoModification, contextViewModel.GetType());
      try
      {
        ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
      }
    }
    #endregion
  }
}
