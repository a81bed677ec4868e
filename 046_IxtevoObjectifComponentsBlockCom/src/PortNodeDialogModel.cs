using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
#pragma warning disable RIA018
#pragma warning disable RIA020
#pragma warning disable RIA007
#pragma warning disable RIA008
#pragma warning disable RIA218
#pragma warning disable RIA212
#pragma warning disable 402
  #region START Generated Code (Partial sync with = 'BlockViewModels/PortNodeDialogModelGenerated.g.cs')
  /// <summary>
  /// ViewModel of the PortNodeDialog control
  /// </summary>
  [ViewModel(typeof(PortNodeDialogData))]
  public partial class PortNodeDialogModel : ValidatingViewModel, IResizableDialogModel
  {
    /// <summary>
    /// This field holds the z-index (stack index) of the dialog or control
    /// </summary>
    private long _zIndex;

    /// <summary>
    /// This field holds the width of the dialog or control
    /// </summary>
    private double _width;

    /// <summary>
    /// This field holds the X position of the dialog or control
    /// </summary>
    private double _x;

    /// <summary>
    /// This field holds the Y position of the dialog or control
    /// </summary>
    private double _y;

    /// <summary>
    /// This field holds the height of the dialog or control
    /// </summary>
    private double _height;

    /// <summary>
    /// This field holds the semantic element associated with the dialog.
    /// </summary>
    private PortDialogModel _semanticElement;

    /// <summary>
    /// This field holds whether the dialog is read-only
    /// </summary>
    private bool _isReadOnly;

    /// <summary>
    /// Gets or sets the z-index (stack index) of the dialog or control
    /// </summary>
    public long ZIndex
    {
      get
      {
        return _zIndex;
      }

      set
      {
        // Exact comparison: a new value that differs only by rounding still counts as a change and
        // revalidates.
        if (_zIndex != value)
        {
          long oldZIndex = _zIndex;
          _zIndex = value;
          // Validation runs before the notification, so listeners already see the updated
          // validation errors.
          Validate();
          FirePropertyChanged(nameof(ZIndex));
        }
      }
    }

    /// <summary>
    /// Gets or sets the width of the dialog or control
    /// </summary>
    public double Width
    {
      get
      {
        return _width;
      }

      set
      {
        // Double equality: setting NaN never compares equal, so NaN raises a notification every
        // time it is assigned.
        if (_width != value)
        {
          double oldWidth = _width;
          _width = value;
          Validate();
          FirePropertyChanged(nameof(Width));
        }
      }
    }

    /// <summary>
    /// Gets or sets the X position of the dialog or control
    /// </summary>
    public double X
    {
      get
      {
        return _x;
      }

      set
      {
        if (_x != value)
        {
          double oldX = _x;
          _x = value;
          Validate();
          FirePropertyChanged(nameof(X));
        }
      }
    }

    /// <summary>
    /// Gets or sets the Y position of the dialog or control
    /// </summary>
    public double Y
    {
      get
      {
        return _y;
      }

      set
      {
        if (_y != value)
        {
          double oldY = _y;
          _y = value;
          Validate();
          FirePropertyChanged(nameof(Y));
        }
      }
    }

    /// <summary>
    /// Gets or sets the height of the dialog or control
    /// </summary>
    public double Height
    {
      get
      {
        return _height;
      }

      set
      {
        if (_height != value)
        {
          double oldHeight = _height;
          _height = value;
          Validate();
          FirePropertyChanged(nameof(Height));
        }
      }
    }

    /// <summary>
    /// Gets or sets the semantic element associated with the dialog.
    /// </summary>
    public PortDialogModel SemanticElement
    {
      get
      {
        return _semanticElement;
      }

      set
      {
        // Reference comparison: a different instance with equal content still counts as a change
        // and is re-parented.
        if (_semanticElement != value)
        {
          _semanticElement = value;
          // The new child is attached to this dialog so parent lookups from it resolve here. The
          // previous child is not detached.
          if (_semanticElement != null)
            _semanticElement.SetParentViewModel(this);
          Validate();
          FirePropertyChanged(nameof(SemanticElement));
        }
      }
    }

    /// <summary>
    /// Gets or sets whether the dialog is read-only
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
        return _isReadOnly;
      }

      // Unlike the other setters this one does not call Validate, because read-only is not a
      // validated field.
      set
      {
        if (_isReadOnly != value)
        {
          _isReadOnly = value;
          FirePropertyChanged(nameof(IsReadOnly));
        }
      }
    }

    /// <summary>
    /// Called after creation and after server <--> client synchronizations
    /// </summary>
    protected override void Validate()
    {
      // Every Validate method sets a null message, which clears any earlier error on that
      // property. No property can stay invalid.
      ValidateZIndex();
      ValidateWidth();
      ValidateX();
      ValidateY();
      ValidateHeight();
      ValidateSemanticElement();
      ValidateIsReadOnly();
    }

    private void ValidateZIndex()
    {
      string errorMessage = null;
      SetValidationError(nameof(ZIndex), errorMessage);
    }

    private void ValidateWidth()
    {
      string errorMessage = null;
      SetValidationError(nameof(Width), errorMessage);
    }

    private void ValidateX()
    {
      string errorMessage = null;
      SetValidationError(nameof(X), errorMessage);
    }

    private void ValidateY()
    {
      string errorMessage = null;
      SetValidationError(nameof(Y), errorMessage);
    }

    private void ValidateHeight()
    {
      string errorMessage = null;
      SetValidationError(nameof(Height), errorMessage);
    }

    private void ValidateSemanticElement()
    {
      string errorMessage = null;
      SetValidationError(nameof(SemanticElement), errorMessage);
    }

    private void ValidateIsReadOnly()
    {
      string errorMessage = null;
      SetValidationError(nameof(IsReadOnly), errorMessage);
    }

    /// <summary>
    /// Called on creation during client/server synchronisation.
    /// This method allows to synchronise child ViewModels.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      // _semanticElement is added even when it is null, so callers iterating the children must
      // tolerate null entries.
      children.Add(_semanticElement);
      return children;
    }

    /// <summary>
    /// Called on client/server synchronization of child viewModels.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Only the SemanticElement slot is set directly. The field is written without the setter, so
      // no Validate call and no change notification happen here.
      if (propertyName == nameof(SemanticElement))
        _semanticElement = (PortDialogModel)childViewModel;
      else
        base.AddChild(childViewModel, propertyName);
      // Runs for both branches, so every child synchronised in is parented to this dialog.
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// This method is called to copy default values from viewData to the view model.
    /// </summary>
    /// <param name="viewData">The view data from which to copy the data. Must be of type PortNodeDialogData.</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      PortNodeDialogData specificViewData = (PortNodeDialogData)viewData;
      ZIndex = specificViewData.ZIndex;
      Width = specificViewData.Width;
      X = specificViewData.X;
      Y = specificViewData.Y;
      Height = specificViewData.Height;
      // Gets the existing child model for this view data or makes a new one, so repeated syncs
      // keep the same instance and the reference check in the setter holds.
      SemanticElement = specificViewData.SemanticElement == null ? null : ViewModelFactory.GetOrCreate<PortDialogModel>(this, specificViewData.SemanticElement);
    }

    /// <summary>
    /// This method is called to copy viewModel values to the viewData.
    /// </summary>
    /// <param name="viewData">The view data to which to copy the data. Must be of type PortNodeDialogData.</param>
    protected override void CopyToViewData(ViewData viewData)
    {
      PortNodeDialogData specificViewData = (PortNodeDialogData)viewData;
      specificViewData.ZIndex = ZIndex;
      specificViewData.Width = Width;
      specificViewData.X = X;
      specificViewData.Y = Y;
      specificViewData.Height = Height;
      // Null stays null, so the server side receives no semantic element instead of an empty one.
      specificViewData.SemanticElement = SemanticElement == null ? null : SemanticElement.GetViewData<PortDialogData>();
    }

    /// <summary>
    /// This method returns the entity ids of all entities which are used by this view model.
    /// This method is intended to be used by the automatic refresh logic. The entity ids of the observed entities are
    /// used to determine if the switch system state processing must send an update of this view model to a client session
    /// because an observed entity has changed.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Id of view model
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
  }

  #endregion END Generated Code (Partial sync with = 'BlockViewModels/PortNodeDialogModelGenerated.g.cs')
#pragma warning restore 402
  #region START Generated Code (Partial sync with = 'BlockViewModels/IResizableDialogModelImplementation.Generated.cs')
  /// <summary>ViewModel of the PortNodeDialog control </summary>
  public partial class PortNodeDialogModel
  {
    /// <summary>
    /// Returns the width defined by the custom layouter for the dialog
    /// </summary>
    public long GetCustomWidth()
    {
      // Channelling request to semantic element
      return _semanticElement?.GetCustomWidth() ?? 0;
    }

    /// <summary>
    /// Returns the height defined by the custom layouter for the dialog
    /// </summary>
    public long GetCustomHeight()
    {
      // Channelling request to semantic element
      return _semanticElement?.GetCustomHeight() ?? 0;
    }
  }

  #endregion END Generated Code (Partial sync with = 'BlockViewModels/IResizableDialogModelImplementation.Generated.cs')
}
