/*
 * Presents one node of a goal diagram. It keeps the node's layout (position, size, z-order,
 * expansion, compartment heights), its stereotype data and two child view models. CopyFromViewData
 * loads all of this from GoalDiagramNodeViewData and obtains the children through
 * ViewModelFactory, while CopyToViewData writes only a subset back. Most setters store a changed
 * value, run Validate and then raise PropertyChanged. SetDefaultSize runs at construction and
 * after every load, replacing a zero or negative width or height with a default.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
  #region Begin CuTi Marker Section: Local Usings
  #endregion  // End CuTi Marker Section: Local Usings

  /// <summary>
  /// Pairs the class with GoalDiagramNodeViewData, the type both copy methods cast to, and enables
  /// the Generic and Dynamic command kinds for it.
  /// </summary>
  [ViewModelAttribute(typeof(GoalDiagramNodeViewData))]
  [ViewModelCommandSettingsAttribute(
    SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic)]
  public class GoalDiagramNodeViewModel : GraphNodeViewModel
  {

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="GoalDiagramNodeViewModel"/> class.
    /// </summary>
    public GoalDiagramNodeViewModel()
    {
      // The local size fields start at zero, so this gives a new node 200 by 200. CollapsedHeight
      // becomes 58 unless the base already holds a positive value.
      SetDefaultSize();
      InitializeNodeElements();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Commands on this node are limited to the Atomic and EntityOperations kinds, combined as
    /// flags.
    /// </summary>
    public override CommandExtensionKind ValidCommandExtensionKinds
    {
      get {
        return
          CommandExtensionKind.Atomic |
          CommandExtensionKind.EntityOperations;
      }
    }

    public override long ZIndex
    {
      get
      {
        return _zIndex;
      }
      set
      {
        if (_zIndex != value)
        {
          _zIndex = value;
          // Validate runs before the notification, so a listener reacting to the change already
          // sees the refreshed validation state; the later setters follow the same order.
          Validate();
          FirePropertyChanged("ZIndex");
        }
      }
    }
    private long _zIndex;

    public override bool IsExpanded
    {
      get
      {
        return _isExpanded;
      }
      set
      {
        if (_isExpanded != value)
        {
          _isExpanded = value;
          Validate();
          FirePropertyChanged("IsExpanded");
        }
      }
    }
    private bool _isExpanded;

    public override string RelativeCompartmentHeightsAsString
    {
      get
      {
        return _relativeCompartmentHeightsAsString;
      }
      set
      {
        if (_relativeCompartmentHeightsAsString != value)
        {
          _relativeCompartmentHeightsAsString = value;
          Validate();
          FirePropertyChanged("RelativeCompartmentHeightsAsString");
        }
      }
    }
    private string _relativeCompartmentHeightsAsString;

    public override double Width
    {
      get
      {
        return _width;
      }
      set
      {
        if (_width != value)
        {
          _width = value;
          Validate();
          FirePropertyChanged("Width");
        }
      }
    }
    private double _width;

    public override double X
    {
      get
      {
        return _x;
      }
      set
      {
        if (_x != value)
        {
          _x = value;
          Validate();
          FirePropertyChanged("X");
        }
      }
    }
    private double _x;

    public override double Y
    {
      get
      {
        return _y;
      }
      set
      {
        if (_y != value)
        {
          _y = value;
          Validate();
          FirePropertyChanged("Y");
        }
      }
    }
    private double _y;

    public override double Height
    {
      get
      {
        return _height;
      }
      set
      {
        if (_height != value)
        {
          _height = value;
          Validate();
          FirePropertyChanged("Height");
        }
      }
    }
    private double _height;

    public override string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }
      // Unlike the other setters declared here, this one skips Validate. CopyToViewData does not
      // write the name back either.
      protected set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged("StereoTypeName");
        }
      }
    }
    private string _stereoTypeName;

    public EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      set
      {
        // The field is replaced and Validate runs on every assignment, even an unchanged one. Only
        // the notification is guarded: ids that EqualsIgnoreVersion reports equal raise nothing.
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        Validate();
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }
    private EntityId _stereoTypeId;

    public override string IntermediaryId
    {
      get
      {
        return _intermediaryId;
      }
      set
      {
        if (_intermediaryId != value)
        {
          _intermediaryId = value;
          Validate();
          FirePropertyChanged("IntermediaryId");
        }
      }
    }
    private string _intermediaryId;

    /// <summary>
    /// Gets the <see cref="GoalDiagram"/>
    /// </summary>
    /// <remarks>
    /// This element is an intermediary element for presenting the model 
    /// and must not be add to the corresponding solution.
    /// </remarks>
    public GoalDiagramNodeGoalDiagramViewModel GoalDiagram
    {
      get
      {
        return _goalDiagram;
      }
      // The setter is private, so the property changes only through CopyFromViewData or
      // InitTempSemanticElement. AddChild writes the field directly instead.
      private set
      {
        // The comparison is by reference, so assigning the same instance again neither re-parents
        // it nor revalidates.
        if (!ReferenceEquals(_goalDiagram, value))
        {
          _goalDiagram = value;
          if (_goalDiagram != null)
          {
            _goalDiagram.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged("GoalDiagram");
        }
      }
    }
    private GoalDiagramNodeGoalDiagramViewModel _goalDiagram;

    /// <summary>
    /// Creates a skeleton for the <see cref="GoalDiagram"/> property.
    /// </summary>
    /// <remarks>
    /// Is used when converting a static diagram to a live diagram.
    /// </remarks>
    public void InitTempSemanticElement(EntityId semanticElementId)
    {
      // Expects no GoalDiagram to exist yet. Both assertions check this only in debug builds.
      Debug.Assert(_goalDiagram == null);
      // Going through the setter parents the new child, runs Validate and announces GoalDiagram
      // before Init is called. After that, SemanticElementId returns this child's EntityId.
      GoalDiagram = new GoalDiagramNodeGoalDiagramViewModel();
      GoalDiagram.Init(semanticElementId, null);
      Debug.Assert(_goalDiagram != null);
    }

    /// <summary>
    /// Gets the <see cref="GoalDiagramSimpleView"/>
    /// </summary>
    /// <remarks>
    /// This element is an intermediary element for presenting the model 
    /// and must not be add to the corresponding solution.
    /// </remarks>
    public GoalDiagramSimpleViewModel GoalDiagramSimpleView
    {
      get
      {
        return _goalDiagramSimpleView;
      }
      private set
      {
        if (!ReferenceEquals(_goalDiagramSimpleView, value))
        {
          _goalDiagramSimpleView = value;
          if (_goalDiagramSimpleView != null)
          {
            _goalDiagramSimpleView.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged("GoalDiagramSimpleView");
        }
      }
    }
    private GoalDiagramSimpleViewModel _goalDiagramSimpleView;

    #endregion

    #region Methods

    /// <summary>
    /// Calls one checker per property in a fixed order. Each checker shown passes a null error for
    /// its own property name. Every setter declared here calls this, except the StereoTypeName
    /// setter.
    /// </summary>
    protected override void Validate()
    {
      ValidateZIndex();
      ValidateIsExpanded();
      ValidateRelativeCompartmentHeightsAsString();
      ValidateWidth();
      ValidateX();
      ValidateY();
      ValidateHeight();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateIntermediaryId();
      ValidateGoalDiagram();
      ValidateGoalDiagramSimpleView();
      ValidateCreationSemanticElementId();
      ValidateStereoTypeCustomColor();
    }

    /// <summary>
    /// Sets a null error under the same property name that the matching setter notifies with. The
    /// checkers below follow the same pattern.
    /// </summary>
    private void ValidateZIndex()
    {
      string validationError = null;
      SetValidationError("ZIndex", validationError);
    }

    private void ValidateIsExpanded()
    {
      string validationError = null;
      SetValidationError("IsExpanded", validationError);
    }

    private void ValidateRelativeCompartmentHeightsAsString()
    {
      string validationError = null;
      SetValidationError("RelativeCompartmentHeightsAsString", validationError);
    }

    private void ValidateWidth()
    {
      string validationError = null;
      SetValidationError("Width", validationError);
    }

    private void ValidateX()
    {
      string validationError = null;
      SetValidationError("X", validationError);
    }

    private void ValidateY()
    {
      string validationError = null;
      SetValidationError("Y", validationError);
    }

    private void ValidateHeight()
    {
      string validationError = null;
      SetValidationError("Height", validationError);
    }

    private void ValidateStereoTypeName()
    {
      string validationError = null;
      SetValidationError("StereoTypeName", validationError);
    }

    private void ValidateStereoTypeId()
    {
      string validationError = null;
      SetValidationError("StereoTypeId", validationError);
    }

    private void ValidateIntermediaryId()
    {
      string validationError = null;
      SetValidationError("IntermediaryId", validationError);
    }

    private void ValidateGoalDiagram()
    {
      string validationError = null;
      SetValidationError("GoalDiagram", validationError);
    }

    private void ValidateGoalDiagramSimpleView()
    {
      string validationError = null;
      SetValidationError("GoalDiagramSimpleView", validationError);
    }

    /// <summary>
    /// Appends GoalDiagram and then GoalDiagramSimpleView after the base's list, whether or not
    /// either is set.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.Add(_goalDiagram);
      children.Add(_goalDiagramSimpleView);
      return children;
    }

    /// <summary>
    /// The two known children go straight into their fields, bypassing the setters, so neither
    /// Validate nor PropertyChanged runs. Any other property name is passed to the base.
    /// SetParentViewModel then runs for the child whichever branch handled it.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "GoalDiagram")
      {
        _goalDiagram = (GoalDiagramNodeGoalDiagramViewModel)childViewModel;
      }
      else if (propertyName == "GoalDiagramSimpleView")
      {
        _goalDiagramSimpleView = (GoalDiagramSimpleViewModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// The order matters: plain values first, then the children, and SetDefaultSize last. A loaded
    /// Width of 0 is first assigned, notifying listeners, and is then raised to 200. A loaded Width
    /// of 150 stays 150.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var concreteViewData = (GoalDiagramNodeViewData)viewData;

      ZIndex = concreteViewData.ZIndex;
      IsExpanded = concreteViewData.IsExpanded;
      RelativeCompartmentHeightsAsString = concreteViewData.RelativeCompartmentHeightsAsString;
      Width = concreteViewData.Width;
      X = concreteViewData.X;
      Y = concreteViewData.Y;
      Height = concreteViewData.Height;
      StereoTypeName = concreteViewData.StereoTypeName;
      StereoTypeId = concreteViewData.StereoTypeId;
      IntermediaryId = concreteViewData.IntermediaryId;
      CreationSemanticElementId = concreteViewData.CreationSemanticElementId;
      StereoTypeCustomColor = concreteViewData.StereoTypeCustomColor;
      // ViewModelFactory.GetOrCreate receives this node and the child view data. A null child in
      // the view data clears the property instead.
      GoalDiagram = concreteViewData.GoalDiagram != null ? ViewModelFactory.GetOrCreate<GoalDiagramNodeGoalDiagramViewModel>(this, concreteViewData.GoalDiagram) : null;
      GoalDiagramSimpleView = concreteViewData.GoalDiagramSimpleView != null ? ViewModelFactory.GetOrCreate<GoalDiagramSimpleViewModel>(this, concreteViewData.GoalDiagramSimpleView) : null;
      SetDefaultSize();
    }

    /// <summary>
    /// Writes back position, size, z-order, expansion, compartment heights, StereoTypeId,
    /// IntermediaryId and CreationSemanticElementId. StereoTypeName, StereoTypeCustomColor and the
    /// two children are not copied.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var concreteViewData = (GoalDiagramNodeViewData)viewData;
      concreteViewData.ZIndex = ZIndex;
      concreteViewData.IsExpanded = IsExpanded;
      concreteViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
      concreteViewData.Width = Width;
      concreteViewData.X = X;
      concreteViewData.Y = Y;
      concreteViewData.Height = Height;
      concreteViewData.StereoTypeId = StereoTypeId;
      concreteViewData.IntermediaryId = IntermediaryId;
      concreteViewData.CreationSemanticElementId = CreationSemanticElementId;
    }
    
    /// <summary>
    /// Yields up to three ids (this node's, the stereotype's and the creation semantic element's),
    /// skipping any that are null. The GoalDiagram child's id is not among them.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
      if (StereoTypeId != null)
        yield return StereoTypeId;
      if (CreationSemanticElementId != null)
        yield return CreationSemanticElementId;
    }

    #endregion


    private void InitializeNodeElements()
    {
    }

    /// <summary>
    /// Read-only and derived: it is the GoalDiagram child's EntityId, or null while no child
    /// exists. It therefore follows whatever CopyFromViewData, AddChild or InitTempSemanticElement
    /// put there.
    /// </summary>
    public override EntityId SemanticElementId
    {
      get
      {
        if (_goalDiagram != null)
        {
          return _goalDiagram.EntityId;
        }
        return null;
      }
    }

    /// <summary>
    /// Fills only non-positive values, so sizes already set stay as they are. For example, Height
    /// -1 becomes 200 and Height 80 is left alone. Width and Height go through their setters, so
    /// each fill also runs Validate and raises a notification.
    /// </summary>
    private void SetDefaultSize()
    {
      if (CollapsedHeight <= 0)
      {
        CollapsedHeight = 58;
      }

      if (Width <= 0)
      {
        Width = 200;
      }

      if (Height <= 0)
      {
        Height = 200;
      }
    }

    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
      // Yields nothing when GoalDiagram is not set.
      if (GoalDiagram != null)
        yield return GoalDiagram.EntityId;
    }

    public EntityId CreationSemanticElementId
    {
      get
      {
        return _creationSemanticElementId;
      }
      set
      {
        // Follows the same pattern as StereoTypeId: the id is stored and validated on every
        // assignment, but a notification fires only on a change as EqualsIgnoreVersion judges it.
        EntityId oldValue = _creationSemanticElementId;
        _creationSemanticElementId = value;
        Validate();
        if ((oldValue == null && _creationSemanticElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_creationSemanticElementId)))
        {
          FirePropertyChanged("CreationSemanticElementId");
        }
      }
    }
    private EntityId _creationSemanticElementId;

    private void ValidateCreationSemanticElementId()
    {
      string validationError = null;
      SetValidationError("CreationSemanticElementId", validationError);
    }

    public long? StereoTypeCustomColor
    {
      get
      {
        return _stereoTypeCustomColor;
      }
      set
      {
        // The nullable comparison treats null and any number as different and two nulls as equal,
        // so clearing a color raises a notification.
        if (_stereoTypeCustomColor != value)
        {
          _stereoTypeCustomColor = value;
          Validate();
          FirePropertyChanged("StereoTypeCustomColor");
        }
      }
    }
    private long? _stereoTypeCustomColor;

    private void ValidateStereoTypeCustomColor()
    {
      string validationError = null;
      SetValidationError("StereoTypeCustomColor", validationError);
    }
  }
}
