/*
 * Holds the editable state of a diagram edge: label visibility, positions and anchors for the
 * edge, source and target labels, a waypoint string, a join kind, the ids of its end nodes and
 * stereotype, and two child view models. CopyFromViewData fills it from a
 * BlockDiagramSatisfiesReqLinkViewData through the property setters. Each changed value therefore
 * re-runs the whole Validate pass and raises its own change notification. CopyToViewData writes
 * most of those values back. The semantic child can be reached both as SatisfiesReqRship and
 * through the base SemanticElement property, and both children are reported by GetChildren and
 * parented to this edge when set.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// Binds the class to BlockDiagramSatisfiesReqLinkViewData, the type that CopyFromViewData and
  /// CopyToViewData cast their argument to; passing any other ViewData type makes those casts throw
  /// InvalidCastException.
  /// </summary>
  [ViewModelAttribute(typeof(BlockDiagramSatisfiesReqLinkViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public class BlockDiagramSatisfiesReqLinkViewModel : GraphEdgeViewModel
  {
    #region Member Variables
    /// <summary>
    /// Private backing fields for the properties below; outside their setters, only AddChild writes
    /// any of them, and it assigns _satisfiesReqRship and _linkEdgeLabelView directly.
    /// </summary>
    private bool _isEdgeLabelVisible;
    private bool _isSourceLabelVisible;
    private bool _isTargetLabelVisible;
    private string _waypointsAsString;
    private double _edgeLabelX;
    private double _edgeLabelY;
    private double _sourceLabelX;
    private double _sourceLabelY;
    private double _targetLabelX;
    private double _targetLabelY;
    private LabelAnchorKind _sourceLabelAnchor;
    private LabelAnchorKind _targetLabelAnchor;
    private LabelAnchorKind _edgeLabelAnchor;
    private EdgeJoinKind _currentEdgeJoinKind;
    private string _stereoTypeName;
    /// <summary>
    /// The EntityId fields are compared with EqualsIgnoreVersion in their setters, so an id that
    /// differs only in version counts as unchanged for notification purposes.
    /// </summary>
    private EntityId _stereoTypeId;
    private EntityId _targetNodeId;
    private EntityId _sourceNodeId;
    private string _sourceNodeIntermediaryId;
    private string _targetNodeIntermediaryId;
    private BlockDiagramSatisfiesReqLinkSemanticViewModel _satisfiesReqRship;
    private LinkEdgeLabelViewModel _linkEdgeLabelView;

    #endregion

    #region Constructor
    public BlockDiagramSatisfiesReqLinkViewModel()
      : base()
    {

    }
    #endregion

    #region Properties
    /// <summary>
    /// Exposes the semantic child under the base-class name. The setter casts, so assigning a
    /// ViewModel of another type throws InvalidCastException, while null passes the cast and clears
    /// SatisfiesReqRship.
    /// </summary>
    public override ViewModel SemanticElement
    {
      get
      {
        return SatisfiesReqRship;
      }
      set
      {
        SatisfiesReqRship = (BlockDiagramSatisfiesReqLinkSemanticViewModel)value;
      }
    }

    /// <summary>
    /// The plain setters in this class share one pattern: do nothing on an equal value, otherwise
    /// store it, run the full Validate pass, then raise the notification, so listeners are told
    /// only after validation state is updated.
    /// </summary>
    public override bool IsEdgeLabelVisible
    {
      get
      {
        return _isEdgeLabelVisible;
      }
      set
      {
        if (_isEdgeLabelVisible != value)
        {
          _isEdgeLabelVisible = value;
          Validate();
          FirePropertyChanged("IsEdgeLabelVisible");
        }
      }
    }

    public override bool IsSourceLabelVisible
    {
      get
      {
        return _isSourceLabelVisible;
      }
      set
      {
        if (_isSourceLabelVisible != value)
        {
          _isSourceLabelVisible = value;
          Validate();
          FirePropertyChanged("IsSourceLabelVisible");
        }
      }
    }

    public override bool IsTargetLabelVisible
    {
      get
      {
        return _isTargetLabelVisible;
      }
      set
      {
        if (_isTargetLabelVisible != value)
        {
          _isTargetLabelVisible = value;
          Validate();
          FirePropertyChanged("IsTargetLabelVisible");
        }
      }
    }

    /// <summary>
    /// String comparison here is by value, so assigning an equal string held in a different
    /// instance is a no-op and raises nothing.
    /// </summary>
    public override string WaypointsAsString
    {
      get
      {
        return _waypointsAsString;
      }
      set
      {
        if (_waypointsAsString != value)
        {
          _waypointsAsString = value;
          Validate();
          FirePropertyChanged("WaypointsAsString");
        }
      }
    }

    /// <summary>
    /// Coordinates use exact double inequality, so 1.0 followed by 1.0000001 counts as a change;
    /// NaN is never equal to itself, so assigning NaN again re-validates and notifies every time.
    /// </summary>
    public override double EdgeLabelX
    {
      get
      {
        return _edgeLabelX;
      }
      set
      {
        if (_edgeLabelX != value)
        {
          _edgeLabelX = value;
          Validate();
          FirePropertyChanged("EdgeLabelX");
        }
      }
    }

    public override double EdgeLabelY
    {
      get
      {
        return _edgeLabelY;
      }
      set
      {
        if (_edgeLabelY != value)
        {
          _edgeLabelY = value;
          Validate();
          FirePropertyChanged("EdgeLabelY");
        }
      }
    }

    public override double SourceLabelX
    {
      get
      {
        return _sourceLabelX;
      }
      set
      {
        if (_sourceLabelX != value)
        {
          _sourceLabelX = value;
          Validate();
          FirePropertyChanged("SourceLabelX");
        }
      }
    }

    public override double SourceLabelY
    {
      get
      {
        return _sourceLabelY;
      }
      set
      {
        if (_sourceLabelY != value)
        {
          _sourceLabelY = value;
          Validate();
          FirePropertyChanged("SourceLabelY");
        }
      }
    }

    public override double TargetLabelX
    {
      get
      {
        return _targetLabelX;
      }
      set
      {
        if (_targetLabelX != value)
        {
          _targetLabelX = value;
          Validate();
          FirePropertyChanged("TargetLabelX");
        }
      }
    }

    public override double TargetLabelY
    {
      get
      {
        return _targetLabelY;
      }
      set
      {
        if (_targetLabelY != value)
        {
          _targetLabelY = value;
          Validate();
          FirePropertyChanged("TargetLabelY");
        }
      }
    }

    public override LabelAnchorKind SourceLabelAnchor
    {
      get
      {
        return _sourceLabelAnchor;
      }
      set
      {
        if (_sourceLabelAnchor != value)
        {
          _sourceLabelAnchor = value;
          Validate();
          FirePropertyChanged("SourceLabelAnchor");
        }
      }
    }

    public override LabelAnchorKind TargetLabelAnchor
    {
      get
      {
        return _targetLabelAnchor;
      }
      set
      {
        if (_targetLabelAnchor != value)
        {
          _targetLabelAnchor = value;
          Validate();
          FirePropertyChanged("TargetLabelAnchor");
        }
      }
    }

    public override LabelAnchorKind EdgeLabelAnchor
    {
      get
      {
        return _edgeLabelAnchor;
      }
      set
      {
        if (_edgeLabelAnchor != value)
        {
          _edgeLabelAnchor = value;
          Validate();
          FirePropertyChanged("EdgeLabelAnchor");
        }
      }
    }

    public override EdgeJoinKind CurrentEdgeJoinKind
    {
      get
      {
        return _currentEdgeJoinKind;
      }
      set
      {
        if (_currentEdgeJoinKind != value)
        {
          _currentEdgeJoinKind = value;
          Validate();
          FirePropertyChanged("CurrentEdgeJoinKind");
        }
      }
    }

    /// <summary>
    /// Unlike the overridden properties, this internal setter raises the notification without
    /// calling Validate.
    /// </summary>
    public string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }
      internal set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;

          FirePropertyChanged("StereoTypeName");
        }
      }
    }

    public EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      internal set
      {
        // The new id is stored before the comparison and whatever its outcome, so a version-only
        // change is kept but stays silent; this setter, like StereoTypeName's, skips Validate.
        EntityId oldValue = _stereoTypeId;

        _stereoTypeId = value;

        // Notifies when going from null to an id, or when the old id differs from the new one
        // ignoring version; null followed by null raises nothing.
        if (oldValue == null && _stereoTypeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }

    public override EntityId TargetNodeId
    {
      get
      {
        return _targetNodeId;
      }
      set
      {
        // Stores and validates on every assignment, even when the id is equal; only the
        // notification below is gated by the version-insensitive comparison.
        EntityId oldValue = _targetNodeId;

        _targetNodeId = value;
        Validate();

        if (oldValue == null && _targetNodeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
        {
          FirePropertyChanged("TargetNodeId");
        }
      }
    }

    public override EntityId SourceNodeId
    {
      get
      {
        return _sourceNodeId;
      }
      set
      {
        // Same rules as TargetNodeId: always stored and validated, and notified only on a
        // version-insensitive change.
        EntityId oldValue = _sourceNodeId;

        _sourceNodeId = value;
        Validate();

        if (oldValue == null && _sourceNodeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
        {
          FirePropertyChanged("SourceNodeId");
        }
      }
    }

    public override string SourceNodeIntermediaryId
    {
      get
      {
        return _sourceNodeIntermediaryId;
      }
      set
      {
        if (_sourceNodeIntermediaryId != value)
        {
          _sourceNodeIntermediaryId = value;
          Validate();
          FirePropertyChanged("SourceNodeIntermediaryId");
        }
      }
    }

    public override string TargetNodeIntermediaryId
    {
      get
      {
        return _targetNodeIntermediaryId;
      }
      set
      {
        if (_targetNodeIntermediaryId != value)
        {
          _targetNodeIntermediaryId = value;
          Validate();
          FirePropertyChanged("TargetNodeIntermediaryId");
        }
      }
    }

    public BlockDiagramSatisfiesReqLinkSemanticViewModel SatisfiesReqRship
    {
      get
      {
        return _satisfiesReqRship;
      }
      set
      {
        // A null value clears the child without any parent call; a non-null child is parented to
        // this edge before Validate runs and the notification fires.
        if (_satisfiesReqRship != value)
        {
          _satisfiesReqRship = value;
          
          if (_satisfiesReqRship != null)
          {
            _satisfiesReqRship.SetParentViewModel(this);
          }

          Validate();
          FirePropertyChanged("SatisfiesReqRship");
        }
      }
    }

    #endregion

    #region Validation
    /// <summary>
    /// Called by the setters after every accepted change, so each single property change re-runs
    /// all of these validators.
    /// </summary>
    protected override void Validate()
    {
      // Each Validate* method below computes validationError as null and records it for its one
      // property name, so a full pass clears any error stored under these names.
      ValidateSemanticElement();
      ValidateIsEdgeLabelVisible();
      ValidateIsSourceLabelVisible();
      ValidateIsTargetLabelVisible();
      ValidateWaypointsAsString();
      ValidateEdgeLabelX();
      ValidateEdgeLabelY();
      ValidateSourceLabelX();
      ValidateSourceLabelY();
      ValidateTargetLabelX();
      ValidateTargetLabelY();
      ValidateSourceLabelAnchor();
      ValidateTargetLabelAnchor();
      ValidateEdgeLabelAnchor();
      ValidateCurrentEdgeJoinKind();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateTargetNodeId();
      ValidateSourceNodeId();
      ValidateSourceNodeIntermediaryId();
      ValidateTargetNodeIntermediaryId();
      ValidateSatisfiesReqRship();
      ValidateLinkEdgeLabelView();
    }

    private void ValidateSemanticElement()
    {
      System.String validationError = null;

      SetValidationError("SemanticElement", validationError);
    }

    private void ValidateIsEdgeLabelVisible()
    {
      System.String validationError = null;

      SetValidationError("IsEdgeLabelVisible", validationError);
    }

    private void ValidateIsSourceLabelVisible()
    {
      System.String validationError = null;

      SetValidationError("IsSourceLabelVisible", validationError);
    }

    private void ValidateIsTargetLabelVisible()
    {
      System.String validationError = null;

      SetValidationError("IsTargetLabelVisible", validationError);
    }

    private void ValidateWaypointsAsString()
    {
      System.String validationError = null;

      SetValidationError("WaypointsAsString", validationError);
    }

    private void ValidateEdgeLabelX()
    {
      System.String validationError = null;

      SetValidationError("EdgeLabelX", validationError);
    }

    private void ValidateEdgeLabelY()
    {
      System.String validationError = null;

      SetValidationError("EdgeLabelY", validationError);
    }

    private void ValidateSourceLabelX()
    {
      System.String validationError = null;

      SetValidationError("SourceLabelX", validationError);
    }

    private void ValidateSourceLabelY()
    {
      System.String validationError = null;

      SetValidationError("SourceLabelY", validationError);
    }

    private void ValidateTargetLabelX()
    {
      System.String validationError = null;

      SetValidationError("TargetLabelX", validationError);
    }

    private void ValidateTargetLabelY()
    {
      System.String validationError = null;

      SetValidationError("TargetLabelY", validationError);
    }

    private void ValidateSourceLabelAnchor()
    {
      System.String validationError = null;

      SetValidationError("SourceLabelAnchor", validationError);
    }

    private void ValidateTargetLabelAnchor()
    {
      System.String validationError = null;

      SetValidationError("TargetLabelAnchor", validationError);
    }

    private void ValidateEdgeLabelAnchor()
    {
      System.String validationError = null;

      SetValidationError("EdgeLabelAnchor", validationError);
    }

    private void ValidateCurrentEdgeJoinKind()
    {
      System.String validationError = null;

      SetValidationError("CurrentEdgeJoinKind", validationError);
    }

    private void ValidateStereoTypeName()
    {
      System.String validationError = null;

      SetValidationError("StereoTypeName", validationError);
    }

    private void ValidateStereoTypeId()
    {
      System.String validationError = null;

      SetValidationError("StereoTypeId", validationError);
    }

    private void ValidateTargetNodeId()
    {
      System.String validationError = null;

      SetValidationError("TargetNodeId", validationError);
    }

    private void ValidateSourceNodeId()
    {
      System.String validationError = null;

      SetValidationError("SourceNodeId", validationError);
    }

    private void ValidateSourceNodeIntermediaryId()
    {
      System.String validationError = null;

      SetValidationError("SourceNodeIntermediaryId", validationError);
    }

    private void ValidateTargetNodeIntermediaryId()
    {
      System.String validationError = null;

      SetValidationError("TargetNodeIntermediaryId", validationError);
    }

    private void ValidateSatisfiesReqRship()
    {
      System.String validationError = null;

      SetValidationError("SatisfiesReqRship", validationError);
    }

    #endregion

    #region Composite
    /// <summary>
    /// Adds the two child fields to the list returned by base.GetChildren without null checks, so
    /// the result can contain null entries when either child is unset.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();

      children.Add(_satisfiesReqRship);
      children.Add(_linkEdgeLabelView);

      return children;
    }

    /// <summary>
    /// Routes a child to its field by property name. These direct assignments skip the setters, so
    /// they cause no Validate call and no change notification; any other name is passed to the base
    /// class.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "SatisfiesReqRship")
      {
        // Casts by name, so a child of the wrong type for "SatisfiesReqRship" or
        // "LinkEdgeLabelView" throws InvalidCastException.
        _satisfiesReqRship = (BlockDiagramSatisfiesReqLinkSemanticViewModel)childViewModel;
      }
      else if (propertyName == "LinkEdgeLabelView")
      {
        _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      // Runs in every branch, including the base one, so childViewModel must not be null.
      childViewModel.SetParentViewModel(this);
    }
    #endregion

    #region CopyData
    /// <summary>
    /// Assigns through the setters in this order, so each changed value validates and notifies one
    /// at a time; for example, an incoming EdgeLabelX equal to the current one causes neither.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var concreteViewData = (BlockDiagramSatisfiesReqLinkViewData)viewData;

      IsEdgeLabelVisible = concreteViewData.IsEdgeLabelVisible;
      IsSourceLabelVisible = concreteViewData.IsSourceLabelVisible;
      IsTargetLabelVisible = concreteViewData.IsTargetLabelVisible;
      WaypointsAsString = concreteViewData.WaypointsAsString;
      EdgeLabelX = concreteViewData.EdgeLabelX;
      EdgeLabelY = concreteViewData.EdgeLabelY;
      SourceLabelX = concreteViewData.SourceLabelX;
      SourceLabelY = concreteViewData.SourceLabelY;
      TargetLabelX = concreteViewData.TargetLabelX;
      TargetLabelY = concreteViewData.TargetLabelY;
      SourceLabelAnchor = concreteViewData.SourceLabelAnchor;
      TargetLabelAnchor = concreteViewData.TargetLabelAnchor;
      EdgeLabelAnchor = concreteViewData.EdgeLabelAnchor;
      CurrentEdgeJoinKind = concreteViewData.CurrentEdgeJoinKind;
      StereoTypeName = concreteViewData.StereoTypeName;
      StereoTypeId = concreteViewData.StereoTypeId;
      TargetNodeId = concreteViewData.TargetNodeId;
      SourceNodeId = concreteViewData.SourceNodeId;
      SourceNodeIntermediaryId = concreteViewData.SourceNodeIntermediaryId;
      TargetNodeIntermediaryId = concreteViewData.TargetNodeIntermediaryId;
      // Children are resolved with ViewModelFactory.GetOrCreate, passing this edge and the child's
      // view data; a null child view data sets the child to null through its setter.
      SatisfiesReqRship = concreteViewData.SatisfiesReqRship != null ? ViewModelFactory.GetOrCreate<BlockDiagramSatisfiesReqLinkSemanticViewModel>(this, concreteViewData.SatisfiesReqRship) : null;
      LinkEdgeLabelView = concreteViewData.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, concreteViewData.LinkEdgeLabelView) : null;
    }

    /// <summary>
    /// Writes the edge's state back into the view data. StereoTypeName, StereoTypeId and
    /// LinkEdgeLabelView are read in CopyFromViewData but are not written here.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var concreteViewData = (BlockDiagramSatisfiesReqLinkViewData)viewData;

      concreteViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
      concreteViewData.IsSourceLabelVisible = IsSourceLabelVisible;
      concreteViewData.IsTargetLabelVisible = IsTargetLabelVisible;
      concreteViewData.WaypointsAsString = WaypointsAsString;
      concreteViewData.EdgeLabelX = EdgeLabelX;
      concreteViewData.EdgeLabelY = EdgeLabelY;
      concreteViewData.SourceLabelX = SourceLabelX;
      concreteViewData.SourceLabelY = SourceLabelY;
      concreteViewData.TargetLabelX = TargetLabelX;
      concreteViewData.TargetLabelY = TargetLabelY;
      concreteViewData.SourceLabelAnchor = SourceLabelAnchor;
      concreteViewData.TargetLabelAnchor = TargetLabelAnchor;
      concreteViewData.EdgeLabelAnchor = EdgeLabelAnchor;
      concreteViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
      concreteViewData.TargetNodeId = TargetNodeId;
      concreteViewData.SourceNodeId = SourceNodeId;
      // The semantic child is converted with GetViewData into its own view data type; a null child
      // writes null.
      concreteViewData.SatisfiesReqRship = SatisfiesReqRship != null ? SatisfiesReqRship.GetViewData<BlockDiagramSatisfiesReqLinkSemanticViewData>() : null;
      concreteViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
      concreteViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
    }
    #endregion

    #region Messaging
    /// <summary>
    /// Iterator: ids are produced lazily in this order and nulls are skipped, so an edge with only
    /// EntityId and SourceNodeId set yields two ids; equal ids are not merged.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null) yield return EntityId;
      if (StereoTypeId != null) yield return StereoTypeId;
      if (TargetNodeId != null) yield return TargetNodeId;
      if (SourceNodeId != null) yield return SourceNodeId;
    }
    #endregion Messaging

    /// <summary>
    /// Changed only inside the class: by CopyFromViewData through this setter, or by AddChild
    /// directly on the field.
    /// </summary>
    public LinkEdgeLabelViewModel LinkEdgeLabelView
    {
      get
      {
        return _linkEdgeLabelView;
      }
      private set
      {
        if (_linkEdgeLabelView != value)
        {
          _linkEdgeLabelView = value;

          if (_linkEdgeLabelView != null)
          {
            // A non-null value is parented to this edge before validation and notification; null
            // clears the child without a parent call.
            _linkEdgeLabelView.SetParentViewModel(this);
          }

          Validate();
          FirePropertyChanged("LinkEdgeLabelView");
        }
      }
    }
    /// <summary>
    /// Called last in Validate; like the other validators it records a null error for its property
    /// name.
    /// </summary>
    private void ValidateLinkEdgeLabelView()
    {
      System.String validationError = null;

      SetValidationError("LinkEdgeLabelView", validationError);
    }

  }
}
