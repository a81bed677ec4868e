/*
 * Edge view model for a derived-requirement link between a goal and a requirement on a diagram,
 * holding label positions, visibility, anchors, waypoints, join kind, endpoint ids and a child
 * semantic view model. Data arrives from a GoalDerivedReqLinkViewData through CopyFromViewData,
 * which assigns through the public setters, and each changed property reruns Validate before
 * raising its change notification. CopyToViewData writes the values back, turning child view
 * models into view data through GetViewData. Child view models are reached through GetChildren and
 * rebuilt through AddChild, and both paths make this edge their parent. GetObservedEntityIds
 * reports the edge, endpoint and stereotype ids so the edge can follow changes to those entities.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// Edge view model of a goal's derived requirement link, drawn as an additional edge of a goal diagram.
  /// </summary>
  [ViewModelAttribute(typeof(GoalDerivedReqLinkViewData))]
  [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic)]
  public class GoalDerivedReqLinkViewModel : GraphEdgeViewModel
  {
    /// <summary>
    /// Parameterless so the framework can create the edge before filling it from view data.
    /// </summary>
    public GoalDerivedReqLinkViewModel()
    {
    }

    /// <summary>
    /// The label, anchor, waypoint and join-kind setters below share one pattern: a change is made
    /// only when the new value differs, then the full Validate pass runs, then the change
    /// notification fires, so listeners already see updated validation state when notified.
    /// </summary>
    public override bool IsEdgeLabelVisible
    {
      get
      {
        return _isEdgeLabelVisible;
      }
      set
      {
        // Equal values return at once, so assigning the same value twice fires no notification and
        // runs no validation.
        if (_isEdgeLabelVisible != value)
        {
          {
            bool oldValue = _isEdgeLabelVisible;
            _isEdgeLabelVisible = value;
            Validate();
            FirePropertyChanged("IsEdgeLabelVisible");
          }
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
          {
            bool oldValue = _isSourceLabelVisible;
            _isSourceLabelVisible = value;
            Validate();
            FirePropertyChanged("IsSourceLabelVisible");
          }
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
          {
            bool oldValue = _isTargetLabelVisible;
            _isTargetLabelVisible = value;
            Validate();
            FirePropertyChanged("IsTargetLabelVisible");
          }
        }
      }
    }

    /// <summary>
    /// Waypoints are kept as a single string, and the comparison is by string value, so an
    /// identical string rebuilt elsewhere counts as no change.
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
          {
            string oldValue = _waypointsAsString;
            _waypointsAsString = value;
            Validate();
            FirePropertyChanged("WaypointsAsString");
          }
        }
      }
    }

    /// <summary>
    /// Doubles are compared with exact equality, so even a tiny positional difference such as 10.0
    /// versus 10.0000001 counts as a change and raises a notification.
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
          {
            double oldValue = _edgeLabelX;
            _edgeLabelX = value;
            Validate();
            FirePropertyChanged("EdgeLabelX");
          }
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
          {
            double oldValue = _edgeLabelY;
            _edgeLabelY = value;
            Validate();
            FirePropertyChanged("EdgeLabelY");
          }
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
          {
            double oldValue = _sourceLabelX;
            _sourceLabelX = value;
            Validate();
            FirePropertyChanged("SourceLabelX");
          }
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
          {
            double oldValue = _sourceLabelY;
            _sourceLabelY = value;
            Validate();
            FirePropertyChanged("SourceLabelY");
          }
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
          {
            double oldValue = _targetLabelX;
            _targetLabelX = value;
            Validate();
            FirePropertyChanged("TargetLabelX");
          }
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
          {
            double oldValue = _targetLabelY;
            _targetLabelY = value;
            Validate();
            FirePropertyChanged("TargetLabelY");
          }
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
          {
            LabelAnchorKind oldValue = _sourceLabelAnchor;
            _sourceLabelAnchor = value;
            Validate();
            FirePropertyChanged("SourceLabelAnchor");
          }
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
          {
            LabelAnchorKind oldValue = _targetLabelAnchor;
            _targetLabelAnchor = value;
            Validate();
            FirePropertyChanged("TargetLabelAnchor");
          }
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
          {
            LabelAnchorKind oldValue = _edgeLabelAnchor;
            _edgeLabelAnchor = value;
            Validate();
            FirePropertyChanged("EdgeLabelAnchor");
          }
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
          {
            EdgeJoinKind oldValue = _currentEdgeJoinKind;
            _currentEdgeJoinKind = value;
            Validate();
            FirePropertyChanged("CurrentEdgeJoinKind");
          }
        }
      }
    }

    /// <summary>
    /// Unlike the value setters, this always stores the new id and always runs Validate; only the
    /// notification is conditional.
    /// </summary>
    public override EntityId TargetNodeId
    {
      get
      {
        return _targetNodeId;
      }
      set
      {
        {
          EntityId oldValue = _targetNodeId;
          _targetNodeId = value;
          Validate();
          // Notification fires when the id goes from null to non-null, or when the old id is not
          // the same entity ignoring version; a newer version of the same target entity is stored
          // silently, and null to null fires nothing.
          if ((oldValue == null && _targetNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
          {
            FirePropertyChanged("TargetNodeId");
          }
        }
      }
    }

    /// <summary>
    /// Same rule as TargetNodeId: the id is always stored and validated, but a version-only change
    /// raises no notification.
    /// </summary>
    public override EntityId SourceNodeId
    {
      get
      {
        return _sourceNodeId;
      }
      set
      {
        {
          EntityId oldValue = _sourceNodeId;
          _sourceNodeId = value;
          Validate();
          if ((oldValue == null && _sourceNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
          {
            FirePropertyChanged("SourceNodeId");
          }
        }
      }
    }

    /// <summary>
    /// The child semantic view model of the link; SemanticElement reads and writes through this
    /// property.
    /// </summary>
    public GoalDerivedReqLinkSemanticViewModel GoalDeriveReqRshp
    {
      get
      {
        return _goalDeriveReqRshp;
      }
      set
      {
        // Compared by reference, so a different instance with the same content still counts as a
        // change.
        if (_goalDeriveReqRshp != value)
        {
          _goalDeriveReqRshp = value;
          if (_goalDeriveReqRshp != null)
          {
            // Parenting the child ties it into this edge's view model tree; a null value skips
            // this step but still validates and notifies.
            _goalDeriveReqRshp.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged("GoalDeriveReqRshp");
        }
      }
    }

    /// <summary>
    /// Reruns every property validator on each change, so the cost grows with the property count
    /// rather than with what changed.
    /// </summary>
    protected override void Validate()
    {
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
      ValidateTargetNodeId();
      ValidateSourceNodeId();
      ValidateGoalDeriveReqRshp();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateSourceNodeIntermediaryId();
      ValidateTargetNodeIntermediaryId();
      ValidateSemanticElement();
      ValidateLinkEdgeLabelView();
    }

    /// <summary>
    /// Each validator below reports a null message under its own property name through
    /// SetValidationError.
    /// </summary>
    private void ValidateIsEdgeLabelVisible()
    {
      string result = null;
      SetValidationError("IsEdgeLabelVisible", result);
    }

    private void ValidateIsSourceLabelVisible()
    {
      string result = null;
      SetValidationError("IsSourceLabelVisible", result);
    }

    private void ValidateIsTargetLabelVisible()
    {
      string result = null;
      SetValidationError("IsTargetLabelVisible", result);
    }

    private void ValidateWaypointsAsString()
    {
      string result = null;
      SetValidationError("WaypointsAsString", result);
    }

    private void ValidateEdgeLabelX()
    {
      string result = null;
      SetValidationError("EdgeLabelX", result);
    }

    private void ValidateEdgeLabelY()
    {
      string result = null;
      SetValidationError("EdgeLabelY", result);
    }

    private void ValidateSourceLabelX()
    {
      string result = null;
      SetValidationError("SourceLabelX", result);
    }

    private void ValidateSourceLabelY()
    {
      string result = null;
      SetValidationError("SourceLabelY", result);
    }

    private void ValidateTargetLabelX()
    {
      string result = null;
      SetValidationError("TargetLabelX", result);
    }

    private void ValidateTargetLabelY()
    {
      string result = null;
      SetValidationError("TargetLabelY", result);
    }

    private void ValidateSourceLabelAnchor()
    {
      string result = null;
      SetValidationError("SourceLabelAnchor", result);
    }

    private void ValidateTargetLabelAnchor()
    {
      string result = null;
      SetValidationError("TargetLabelAnchor", result);
    }

    private void ValidateEdgeLabelAnchor()
    {
      string result = null;
      SetValidationError("EdgeLabelAnchor", result);
    }

    private void ValidateCurrentEdgeJoinKind()
    {
      string result = null;
      SetValidationError("CurrentEdgeJoinKind", result);
    }

    private void ValidateTargetNodeId()
    {
      string result = null;
      SetValidationError("TargetNodeId", result);
    }


    private void ValidateGoalDeriveReqRshp()
    {
      string result = null;
      SetValidationError("GoalDeriveReqRshp", result);
    }

    /// <summary>
    /// Extends the base children with the semantic element and the edge label view, so framework
    /// code that walks the tree also reaches these two.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.Add(_goalDeriveReqRshp);
      children.Add(_linkEdgeLabelView);
      return children;
    }

    /// <summary>
    /// Used when rebuilding the tree: known names write the backing field directly, skipping
    /// Validate and notifications, and any other name goes to the base class.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "GoalDeriveReqRshp":
          {
            _goalDeriveReqRshp = (GoalDerivedReqLinkSemanticViewModel)childViewModel;
            break;
          }
        case "LinkEdgeLabelView":
          {
            _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
            break;
          }
        default:
          {
            base.AddChild(childViewModel, propertyName);
            break;
          }
      }
      // Runs for every branch, including names the base class handled, so each added child ends up
      // parented to this edge.
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Assigning through the setters means unchanged values raise nothing, while changed ones
    /// validate and notify one property at a time in this order.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (GoalDerivedReqLinkViewData)viewData;
      IsEdgeLabelVisible = data.IsEdgeLabelVisible;
      IsSourceLabelVisible = data.IsSourceLabelVisible;
      IsTargetLabelVisible = data.IsTargetLabelVisible;
      WaypointsAsString = data.WaypointsAsString;
      EdgeLabelX = data.EdgeLabelX;
      EdgeLabelY = data.EdgeLabelY;
      SourceLabelX = data.SourceLabelX;
      SourceLabelY = data.SourceLabelY;
      TargetLabelX = data.TargetLabelX;
      TargetLabelY = data.TargetLabelY;
      SourceLabelAnchor = data.SourceLabelAnchor;
      TargetLabelAnchor = data.TargetLabelAnchor;
      EdgeLabelAnchor = data.EdgeLabelAnchor;
      CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
      // Endpoint ids follow the version-ignoring rule, so reloading data that differs only in
      // entity version updates the ids without notifying.
      TargetNodeId = data.TargetNodeId;
      SourceNodeId = data.SourceNodeId;
      // StereoTypeName and StereoTypeId have internal setters and are filled only here in this
      // class.
      StereoTypeName = data.StereoTypeName;
      StereoTypeId = data.StereoTypeId;
      SourceNodeIntermediaryId = data.SourceNodeIntermediaryId;
      TargetNodeIntermediaryId = data.TargetNodeIntermediaryId;
      // Nested view data becomes a view model through ViewModelFactory.GetOrCreate with this edge
      // as parent; null data gives a null child.
      GoalDeriveReqRshp = data.GoalDeriveReqRshp != null ? ViewModelFactory.GetOrCreate<GoalDerivedReqLinkSemanticViewModel>(this, data.GoalDeriveReqRshp) : null;
      LinkEdgeLabelView = data.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, data.LinkEdgeLabelView) : null;
    }

    /// <summary>
    /// Reverse of CopyFromViewData for the fields listed here, writing current values into the
    /// given view data object.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (GoalDerivedReqLinkViewData)viewData;
      data.IsEdgeLabelVisible = IsEdgeLabelVisible;
      data.IsSourceLabelVisible = IsSourceLabelVisible;
      data.IsTargetLabelVisible = IsTargetLabelVisible;
      data.WaypointsAsString = WaypointsAsString;
      data.EdgeLabelX = EdgeLabelX;
      data.EdgeLabelY = EdgeLabelY;
      data.SourceLabelX = SourceLabelX;
      data.SourceLabelY = SourceLabelY;
      data.TargetLabelX = TargetLabelX;
      data.TargetLabelY = TargetLabelY;
      data.SourceLabelAnchor = SourceLabelAnchor;
      data.TargetLabelAnchor = TargetLabelAnchor;
      data.EdgeLabelAnchor = EdgeLabelAnchor;
      data.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
      data.TargetNodeId = TargetNodeId;
      data.SourceNodeId = SourceNodeId;
      // The semantic child is turned back into view data through GetViewData, and a null child
      // writes null.
      data.GoalDeriveReqRshp = GoalDeriveReqRshp != null ? GoalDeriveReqRshp.GetViewData<GoalDerivedReqLinkSemanticViewData>() : null;
      data.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
      data.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
    }

    /// <summary>
    /// Yields lazily, so ids are read when the caller enumerates; null ids are skipped, leaving
    /// zero to four ids.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (TargetNodeId != null)
      {
        yield return TargetNodeId;
      }
      if (SourceNodeId != null)
      {
        yield return SourceNodeId;
      }
      if (StereoTypeId != null)
      {
        yield return StereoTypeId;
      }
    }

    private void ValidateSourceNodeId()
    {
      string result = null;
      SetValidationError("SourceNodeId", result);
    }


    /// <summary>
    /// Internal setter with a change check and notification but no Validate call.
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
      // Always stores the id; the notification follows the same version-ignoring rule as the node
      // ids, without a Validate call.
      internal set
      {
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }

    private void ValidateStereoTypeName()
    {
      string result = null;
      SetValidationError("StereoTypeName", result);
    }

    private void ValidateStereoTypeId()
    {
      string result = null;
      SetValidationError("StereoTypeId", result);
    }

    /// <summary>
    /// Both intermediary ids follow the plain string pattern: value comparison, validate, then
    /// notify.
    /// </summary>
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
          {
            string oldValue = _sourceNodeIntermediaryId;
            _sourceNodeIntermediaryId = value;
            Validate();
            FirePropertyChanged("SourceNodeIntermediaryId");
          }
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
          {
            string oldValue = _targetNodeIntermediaryId;
            _targetNodeIntermediaryId = value;
            Validate();
            FirePropertyChanged("TargetNodeIntermediaryId");
          }
        }
      }
    }

    private void ValidateSourceNodeIntermediaryId()
    {
      string result = null;
      SetValidationError("SourceNodeIntermediaryId", result);
    }

    private void ValidateTargetNodeIntermediaryId()
    {
      string result = null;
      SetValidationError("TargetNodeIntermediaryId", result);
    }

    /// <summary>
    /// Exposes the semantic child under the base class's general name, so base code can reach it
    /// without knowing its concrete type.
    /// </summary>
    public override ViewModel SemanticElement
    {
      get
      {
        return GoalDeriveReqRshp;
      }
      set
      {
        // The explicit cast throws InvalidCastException for a view model of any other type; null
        // passes through and clears the child.
        GoalDeriveReqRshp = (GoalDerivedReqLinkSemanticViewModel)value;
      }
    }

    private void ValidateSemanticElement()
    {
      string result = null;
      SetValidationError("SemanticElement", result);
    }

    /// <summary>
    /// The private setter leaves CopyFromViewData and AddChild, which writes the field directly, as
    /// the only places that change this value.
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
            _linkEdgeLabelView.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged("LinkEdgeLabelView");
        }
      }
    }

    private void ValidateLinkEdgeLabelView()
    {
      string result = null;
      SetValidationError("LinkEdgeLabelView", result);
    }

    /// <summary>
    /// Backing fields for the properties above; the setters are the only writers except AddChild,
    /// which sets the two child fields directly.
    /// </summary>
    bool _isEdgeLabelVisible;
    bool _isSourceLabelVisible;
    bool _isTargetLabelVisible;
    string _waypointsAsString;
    double _edgeLabelX;
    double _edgeLabelY;
    double _sourceLabelX;
    double _sourceLabelY;
    double _targetLabelX;
    double _targetLabelY;
    LabelAnchorKind _sourceLabelAnchor;
    LabelAnchorKind _targetLabelAnchor;
    LabelAnchorKind _edgeLabelAnchor;
    EdgeJoinKind _currentEdgeJoinKind;
    EntityId _targetNodeId;
    EntityId _sourceNodeId;
    GoalDerivedReqLinkSemanticViewModel _goalDeriveReqRshp;
    string _stereoTypeName;
    EntityId _stereoTypeId;
    string _sourceNodeIntermediaryId;
    string _targetNodeIntermediaryId;
    LinkEdgeLabelViewModel _linkEdgeLabelView;
  }
}
