/*
 * Represents one refines link drawn as a diagram edge. It keeps the link's layout (label
 * visibility, label positions and anchors, waypoints, join kind), its source and target node ids
 * and intermediary ids, its stereotype, and two child view models: the semantic link
 * RefinesReqRship, also exposed as SemanticElement, and an edge label view. CopyFromViewData fills
 * everything from RequirementRefinesLinkViewData and obtains the children through
 * ViewModelFactory.GetOrCreate. CopyToViewData writes the layout, node ids, intermediary ids and
 * the semantic child's view data back, but not the stereotype or the label child. Most setters
 * store the value, rerun Validate across every per-property validator and raise a property change,
 * while AddChild and GetChildren keep the two child fields and their parent links in step with the
 * base class.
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
  [ViewModelAttribute(typeof(RequirementRefinesLinkViewData))]
  [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
  public class RequirementRefinesLinkViewModel : GraphEdgeViewModel
  {
    public RequirementRefinesLinkViewModel()
    {
    }

    public override bool IsEdgeLabelVisible
    {
      get
      {
        return _isEdgeLabelVisible;
      }
      // The layout setters below share this pattern: do nothing when the value is unchanged,
      // otherwise store it, rerun the full Validate and then raise the change, so listeners see
      // refreshed validation state.
      set
      {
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

    public override string WaypointsAsString
    {
      get
      {
        return _waypointsAsString;
      }
      // Uses ordinal string comparison, so null and an empty string count as different values and
      // switching between them validates and fires.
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

    public override double EdgeLabelX
    {
      get
      {
        return _edgeLabelX;
      }
      // Doubles compare with !=, so assigning an identical value is ignored. NaN never equals
      // itself, so setting NaN again stores, validates and fires every time.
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

    public override EntityId TargetNodeId
    {
      get
      {
        return _targetNodeId;
      }
      // Unlike the value-typed setters, this one always stores and validates, then fires only on
      // an identity change. Null to an id fires and null to null is silent. When
      // EqualsIgnoreVersion reports the old and new ids as matching, the new id is kept without an
      // event.
      set
      {
        {
          EntityId oldValue = _targetNodeId;
          _targetNodeId = value;
          Validate();
          if ((oldValue == null && _targetNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
          {
            FirePropertyChanged("TargetNodeId");
          }
        }
      }
    }

    public override EntityId SourceNodeId
    {
      get
      {
        return _sourceNodeId;
      }
      // Follows the same storing, validation and event rule as TargetNodeId.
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

    public RequirementRefinesLinkSingleSemanticViewModel RefinesReqRship
    {
      get
      {
        return _refinesReqRship;
      }
      // Compares by reference, so assigning the same instance does nothing. A new non-null child
      // is parented to this edge before Validate runs. Assigning null clears the field without
      // touching the previous child's parent link.
      set
      {
        if (_refinesReqRship != value)
        {
          _refinesReqRship = value;
          if (_refinesReqRship != null)
          {
            _refinesReqRship.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged("RefinesReqRship");
        }
      }
    }

    /// <summary>
    /// Calls the per-property validators in a fixed order. Each hands SetValidationError a null
    /// message under its property name, including names that are not backing fields here, such as
    /// SemanticElement.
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
      ValidateRefinesReqRship();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateSourceNodeIntermediaryId();
      ValidateTargetNodeIntermediaryId();
      ValidateSemanticElement();
      ValidateLinkEdgeLabelView();
    }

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

    private void ValidatePackDiagSourceNodeId()
    {
      string result = null;
      SetValidationError("PackDiagSourceNodeId", result);
    }

    private void ValidateRefinesReqRship()
    {
      string result = null;
      SetValidationError("RefinesReqRship", result);
    }

    /// <summary>
    /// Extends the base list with both child fields as they stand, so an entry is null whenever
    /// that child is unset.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.Add(_refinesReqRship);
      children.Add(_linkEdgeLabelView);
      return children;
    }

    /// <summary>
    /// Attaches a child by property name. The two known names go straight into the fields and
    /// bypass the setters, so neither Validate nor a change event runs; any other name goes to the
    /// base class. The child is then parented to this edge in every case, so childViewModel must
    /// not be null.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "RefinesReqRship":
          {
            _refinesReqRship = (RequirementRefinesLinkSingleSemanticViewModel)childViewModel;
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
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// The scalar setters run first, and then the children are resolved. StereoTypeName and
    /// StereoTypeId go through internal setters that skip validation, while every other setter here
    /// validates, so one copy can run Validate many times.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (RequirementRefinesLinkViewData)viewData;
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
      TargetNodeId = data.TargetNodeId;
      SourceNodeId = data.SourceNodeId;
      StereoTypeName = data.StereoTypeName;
      StereoTypeId = data.StereoTypeId;
      SourceNodeIntermediaryId = data.SourceNodeIntermediaryId;
      TargetNodeIntermediaryId = data.TargetNodeIntermediaryId;
      // GetOrCreate builds or reuses the child with this edge as owner. A null child in the view
      // data sets the property to null, which goes through the setter's parenting and validation.
      RefinesReqRship = data.RefinesReqRship != null ? ViewModelFactory.GetOrCreate<RequirementRefinesLinkSingleSemanticViewModel>(this, data.RefinesReqRship) : null;
      LinkEdgeLabelView = data.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, data.LinkEdgeLabelView) : null;
    }

    /// <summary>
    /// Writes back everything the edge can change. StereoTypeName, StereoTypeId and
    /// LinkEdgeLabelView are not copied, and the semantic child is serialized through its own
    /// GetViewData, or as null when it is absent.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (RequirementRefinesLinkViewData)viewData;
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
      data.RefinesReqRship = RefinesReqRship != null ? RefinesReqRship.GetViewData<RequirementRefinesLinkSingleSemanticViewData>() : null;
      data.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
      data.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
    }

    /// <summary>
    /// Yields up to four ids in order and skips nulls; ids held inside the semantic child, such as
    /// its TargetRequirementId, are not yielded here. For example, an edge with EntityId and
    /// SourceNodeId set but no target or stereotype yields two ids.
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

    private void ValidateParentDiagramViewDataType()
    {
      string result = null;
      SetValidationError("ParentDiagramViewDataType", result);
    }

    public string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }
      // Internal setter with no Validate call. It fires only when the string differs by ordinal
      // value.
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
      // Follows the same identity rule for events as the node id setters, but without validation.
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
    /// Exposes the semantic child through the base edge type. The getter returns RefinesReqRship
    /// and the setter casts, so assigning a view model of another type throws InvalidCastException,
    /// while null passes the cast and clears the child.
    /// </summary>
    public override ViewModel SemanticElement
    {
      get
      {
        return RefinesReqRship;
      }
      set
      {
        RefinesReqRship = (RequirementRefinesLinkSingleSemanticViewModel)value;
      }
    }

    private void ValidateSemanticElement()
    {
      string result = null;
      SetValidationError("SemanticElement", result);
    }

    public LinkEdgeLabelViewModel LinkEdgeLabelView
    {
      get
      {
        return _linkEdgeLabelView;
      }
      // Private, so within this class only CopyFromViewData changes it. It uses the same reference
      // check, parenting and validation as RefinesReqRship.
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
    /// <summary>
    /// Written both by the RefinesReqRship setter and directly by AddChild, which skips validation
    /// and change notification; GetChildren reads it as is.
    /// </summary>
    RequirementRefinesLinkSingleSemanticViewModel _refinesReqRship;
    string _stereoTypeName;
    EntityId _stereoTypeId;
    string _sourceNodeIntermediaryId;
    string _targetNodeIntermediaryId;
    LinkEdgeLabelViewModel _linkEdgeLabelView;
  }
}
