/*
 * Holds the editable state of one satisfies-requirement link drawn on a class diagram: label
 * visibility, positions and anchors, waypoints, join kind, stereotype, the two end node ids, and
 * two child view models for the semantic relationship and the edge label. CopyFromViewData fills
 * the properties from a ClassDiagramSatisfiesReqLinkViewData through their setters, and
 * CopyToViewData writes most of them back. Most setters follow one pattern: skip an unchanged
 * value, store it, re-run Validate for every property, then raise PropertyChanged. Child view
 * models are given this instance as their parent whether they arrive through a property setter,
 * AddChild or the factory in CopyFromViewData.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  using System.Collections.Generic;

  using Ixtevo.RiaFramework.RiaDiagramEnums;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaDiagram;

  using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
  using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

  [ViewModelAttribute(typeof(ClassDiagramSatisfiesReqLinkViewData))]
  [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.All)]
  public partial class ClassDiagramSatisfiesReqLinkViewModel : GraphEdgeViewModel
  {
    /// <summary>
    /// Fieldnames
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
    /// <summary>
    /// The entity id fields are compared with EqualsIgnoreVersion in their setters, so two ids that
    /// differ only by version count as the same for change notification.
    /// </summary>
    EntityId _stereoTypeId;
    EntityId _sourceNodeId;
    EntityId _targetNodeId;
    /// <summary>
    /// Child view model for the semantic relationship; SemanticElement reads and writes this same
    /// field through the SatisfiesReqRship property.
    /// </summary>
    ClassDiagramSatisfiesReqLinkSingleSemanticViewModel _satisfiesReqRship;


    public ClassDiagramSatisfiesReqLinkViewModel() : base()
    {
    }

    #region Properties
    public override  bool IsEdgeLabelVisible
    {
      get { return _isEdgeLabelVisible; }
      set
      {
        // Only a real change passes this check. Validate runs before PropertyChanged, so a
        // listener reacting to the event already sees the validation state that matches the new
        // value.
        if (_isEdgeLabelVisible != value)
        {
          var oldValue = _isEdgeLabelVisible;
          _isEdgeLabelVisible = value;
          Validate();
          FirePropertyChanged("IsEdgeLabelVisible");
        }
      }
    }

    public override  bool IsSourceLabelVisible
    {
      get { return _isSourceLabelVisible; }
      set
      {
        if (_isSourceLabelVisible != value)
        {
          var oldValue = _isSourceLabelVisible;
          _isSourceLabelVisible = value;
          Validate();
          FirePropertyChanged("IsSourceLabelVisible");
        }
      }
    }

    public override  bool IsTargetLabelVisible
    {
      get { return _isTargetLabelVisible; }
      set
      {
        if (_isTargetLabelVisible != value)
        {
          var oldValue = _isTargetLabelVisible;
          _isTargetLabelVisible = value;
          Validate();
          FirePropertyChanged("IsTargetLabelVisible");
        }
      }
    }

    public override  string WaypointsAsString
    {
      get { return _waypointsAsString; }
      set
      {
        // Strings compare by value, so assigning an equal string from another instance raises no
        // event, while switching between null and an empty string counts as a change.
        if (_waypointsAsString != value)
        {
          var oldValue = _waypointsAsString;
          _waypointsAsString = value;
          Validate();
          FirePropertyChanged("WaypointsAsString");
        }
      }
    }

    public override  double EdgeLabelX
    {
      get { return _edgeLabelX; }
      set
      {
        // Doubles compare with !=, and since NaN != NaN is true, assigning NaN re-runs Validate
        // and raises the event on every set, even when the field already holds NaN.
        if (_edgeLabelX != value)
        {
          var oldValue = _edgeLabelX;
          _edgeLabelX = value;
          Validate();
          FirePropertyChanged("EdgeLabelX");
        }
      }
    }

    public override  double EdgeLabelY
    {
      get { return _edgeLabelY; }
      set
      {
        if (_edgeLabelY != value)
        {
          var oldValue = _edgeLabelY;
          _edgeLabelY = value;
          Validate();
          FirePropertyChanged("EdgeLabelY");
        }
      }
    }

    public override  double SourceLabelX
    {
      get { return _sourceLabelX; }
      set
      {
        if (_sourceLabelX != value)
        {
          var oldValue = _sourceLabelX;
          _sourceLabelX = value;
          Validate();
          FirePropertyChanged("SourceLabelX");
        }
      }
    }

    public override  double SourceLabelY
    {
      get { return _sourceLabelY; }
      set
      {
        if (_sourceLabelY != value)
        {
          var oldValue = _sourceLabelY;
          _sourceLabelY = value;
          Validate();
          FirePropertyChanged("SourceLabelY");
        }
      }
    }

    public override  double TargetLabelX
    {
      get { return _targetLabelX; }
      set
      {
        if (_targetLabelX != value)
        {
          var oldValue = _targetLabelX;
          _targetLabelX = value;
          Validate();
          FirePropertyChanged("TargetLabelX");
        }
      }
    }

    public override  double TargetLabelY
    {
      get { return _targetLabelY; }
      set
      {
        if (_targetLabelY != value)
        {
          var oldValue = _targetLabelY;
          _targetLabelY = value;
          Validate();
          FirePropertyChanged("TargetLabelY");
        }
      }
    }

    public override  LabelAnchorKind SourceLabelAnchor
    {
      get { return _sourceLabelAnchor; }
      set
      {
        // Enum values compare by their underlying value, so re-assigning the same anchor kind is a
        // no-op.
        if (_sourceLabelAnchor != value)
        {
          var oldValue = _sourceLabelAnchor;
          _sourceLabelAnchor = value;
          Validate();
          FirePropertyChanged("SourceLabelAnchor");
        }
      }
    }

    public override  LabelAnchorKind TargetLabelAnchor
    {
      get { return _targetLabelAnchor; }
      set
      {
        if (_targetLabelAnchor != value)
        {
          var oldValue = _targetLabelAnchor;
          _targetLabelAnchor = value;
          Validate();
          FirePropertyChanged("TargetLabelAnchor");
        }
      }
    }

    public override  LabelAnchorKind EdgeLabelAnchor
    {
      get { return _edgeLabelAnchor; }
      set
      {
        if (_edgeLabelAnchor != value)
        {
          var oldValue = _edgeLabelAnchor;
          _edgeLabelAnchor = value;
          Validate();
          FirePropertyChanged("EdgeLabelAnchor");
        }
      }
    }

    public override  EdgeJoinKind CurrentEdgeJoinKind
    {
      get { return _currentEdgeJoinKind; }
      set
      {
        if (_currentEdgeJoinKind != value)
        {
          var oldValue = _currentEdgeJoinKind;
          _currentEdgeJoinKind = value;
          Validate();
          FirePropertyChanged("CurrentEdgeJoinKind");
        }
      }
    }

    public  EntityId StereoTypeId
    {
      get { return _stereoTypeId; }
      internal set
      {
        // Stores the new id every time but, unlike the node id setters, runs no Validate. The
        // event fires when the id goes from null to non-null or when EqualsIgnoreVersion reports a
        // difference; for example, replacing an id with the same id at a newer version updates the
        // field silently.
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }

    public override  EntityId SourceNodeId
    {
      get { return _sourceNodeId; }
      set
      {
        EntityId oldValue = _sourceNodeId;
        _sourceNodeId = value;
        // Validate runs on every assignment here, even when the id is unchanged, because it comes
        // before the change check; the notification still depends on EqualsIgnoreVersion.
        Validate();
        if ((oldValue == null && _sourceNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
        {
          FirePropertyChanged("SourceNodeId");
        }
      }
    }

    public override  EntityId TargetNodeId
    {
      get { return _targetNodeId; }
      set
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

    public  ClassDiagramSatisfiesReqLinkSingleSemanticViewModel SatisfiesReqRship
    {
      get { return _satisfiesReqRship; }
      set
      {
        // A new non-null child is told this instance is its parent before validation and
        // notification; assigning null just clears the field.
        if (_satisfiesReqRship != value)
        {
          _satisfiesReqRship = value;
          if (_satisfiesReqRship != null) _satisfiesReqRship.SetParentViewModel(this);
          Validate();
          FirePropertyChanged("SatisfiesReqRship");
        }
      }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Every per-property validator passes null to SetValidationError, so a Validate call clears
    /// any error recorded under these property names. Each validating setter calls this method, so
    /// the whole list runs once per change.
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
      ValidateStereoTypeId();
      ValidateSourceNodeId();
      ValidateTargetNodeId();
      ValidateSatisfiesReqRship();
      ValidateStereoTypeName();
      ValidateSemanticElement();
      ValidateSourceNodeIntermediaryId();
      ValidateTargetNodeIntermediaryId();
      ValidateLinkEdgeLabelView();
    }

    void ValidateIsEdgeLabelVisible()
    {
      string validationError = null;
      SetValidationError("IsEdgeLabelVisible", validationError);
    }

    void ValidateIsSourceLabelVisible()
    {
      string validationError = null;
      SetValidationError("IsSourceLabelVisible", validationError);
    }

    void ValidateIsTargetLabelVisible()
    {
      string validationError = null;
      SetValidationError("IsTargetLabelVisible", validationError);
    }

    void ValidateWaypointsAsString()
    {
      string validationError = null;
      SetValidationError("WaypointsAsString", validationError);
    }

    void ValidateEdgeLabelX()
    {
      string validationError = null;
      SetValidationError("EdgeLabelX", validationError);
    }

    void ValidateEdgeLabelY()
    {
      string validationError = null;
      SetValidationError("EdgeLabelY", validationError);
    }

    void ValidateSourceLabelX()
    {
      string validationError = null;
      SetValidationError("SourceLabelX", validationError);
    }

    void ValidateSourceLabelY()
    {
      string validationError = null;
      SetValidationError("SourceLabelY", validationError);
    }

    void ValidateTargetLabelX()
    {
      string validationError = null;
      SetValidationError("TargetLabelX", validationError);
    }

    void ValidateTargetLabelY()
    {
      string validationError = null;
      SetValidationError("TargetLabelY", validationError);
    }

    void ValidateSourceLabelAnchor()
    {
      string validationError = null;
      SetValidationError("SourceLabelAnchor", validationError);
    }

    void ValidateTargetLabelAnchor()
    {
      string validationError = null;
      SetValidationError("TargetLabelAnchor", validationError);
    }

    void ValidateEdgeLabelAnchor()
    {
      string validationError = null;
      SetValidationError("EdgeLabelAnchor", validationError);
    }

    void ValidateCurrentEdgeJoinKind()
    {
      string validationError = null;
      SetValidationError("CurrentEdgeJoinKind", validationError);
    }

    void ValidateStereoTypeId()
    {
      string validationError = null;
      SetValidationError("StereoTypeId", validationError);
    }

    void ValidateSourceNodeId()
    {
      string validationError = null;
      SetValidationError("SourceNodeId", validationError);
    }

    void ValidateTargetNodeId()
    {
      string validationError = null;
      SetValidationError("TargetNodeId", validationError);
    }

    void ValidateSatisfiesReqRship()
    {
      string validationError = null;
      SetValidationError("SatisfiesReqRship", validationError);
    }

    /// <summary>
    /// Extends the base child list with the semantic relationship and the edge label fields, so a
    /// walk over children through this method reaches both.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.Add(_satisfiesReqRship);
      children.Add(_linkEdgeLabelView);
      return children;
    }

    /// <summary>
    /// Attaches a child by the name of the property it belongs to. The two known names write the
    /// backing fields directly, skipping the setters, so neither Validate nor PropertyChanged runs;
    /// any other name is passed to the base class. The casts throw InvalidCastException for a child
    /// of the wrong type, and SetParentViewModel is called for every name, including those handled
    /// by the base.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "SatisfiesReqRship":
          _satisfiesReqRship = (ClassDiagramSatisfiesReqLinkSingleSemanticViewModel)childViewModel;
          break;
        case "LinkEdgeLabelView":
          _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // A direct cast, so a ViewData of another type throws InvalidCastException.
      ClassDiagramSatisfiesReqLinkViewData typedViewData = (ClassDiagramSatisfiesReqLinkViewData)viewData;
      // Each value goes through its property setter, so only changed values raise PropertyChanged,
      // and the validating setters re-run Validate as they load.
      IsEdgeLabelVisible = typedViewData.IsEdgeLabelVisible;
      IsSourceLabelVisible = typedViewData.IsSourceLabelVisible;
      IsTargetLabelVisible = typedViewData.IsTargetLabelVisible;
      WaypointsAsString = typedViewData.WaypointsAsString;
      EdgeLabelX = typedViewData.EdgeLabelX;
      EdgeLabelY = typedViewData.EdgeLabelY;
      SourceLabelX = typedViewData.SourceLabelX;
      SourceLabelY = typedViewData.SourceLabelY;
      TargetLabelX = typedViewData.TargetLabelX;
      TargetLabelY = typedViewData.TargetLabelY;
      SourceLabelAnchor = typedViewData.SourceLabelAnchor;
      TargetLabelAnchor = typedViewData.TargetLabelAnchor;
      EdgeLabelAnchor = typedViewData.EdgeLabelAnchor;
      CurrentEdgeJoinKind = typedViewData.CurrentEdgeJoinKind;
      // StereoTypeName and the two intermediary ids are assigned before the node ids.
      StereoTypeId = typedViewData.StereoTypeId;
      StereoTypeName = typedViewData.StereoTypeName;
      SourceNodeIntermediaryId = typedViewData.SourceNodeIntermediaryId;
      TargetNodeIntermediaryId = typedViewData.TargetNodeIntermediaryId;
      SourceNodeId = typedViewData.SourceNodeId;
      TargetNodeId = typedViewData.TargetNodeId;
      // ViewModelFactory.GetOrCreate turns the child view data into a view model owned by this
      // instance, and the setter then sets its parent; a null child in the view data clears the
      // property.
      SatisfiesReqRship = (typedViewData.SatisfiesReqRship == null) ? null : ViewModelFactory.GetOrCreate<ClassDiagramSatisfiesReqLinkSingleSemanticViewModel>(this, typedViewData.SatisfiesReqRship);
      LinkEdgeLabelView = (typedViewData.LinkEdgeLabelView == null) ? null : ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, typedViewData.LinkEdgeLabelView);
    }

    /// <summary>
    /// Writes back the state that can be edited here. StereoTypeId, StereoTypeName and
    /// LinkEdgeLabelView are read in CopyFromViewData but are not written to the view data by this
    /// method.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      ClassDiagramSatisfiesReqLinkViewData typedViewData = (ClassDiagramSatisfiesReqLinkViewData)viewData;
      typedViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
      typedViewData.IsSourceLabelVisible = IsSourceLabelVisible;
      typedViewData.IsTargetLabelVisible = IsTargetLabelVisible;
      typedViewData.WaypointsAsString = WaypointsAsString;
      typedViewData.EdgeLabelX = EdgeLabelX;
      typedViewData.EdgeLabelY = EdgeLabelY;
      typedViewData.SourceLabelX = SourceLabelX;
      typedViewData.SourceLabelY = SourceLabelY;
      typedViewData.TargetLabelX = TargetLabelX;
      typedViewData.TargetLabelY = TargetLabelY;
      typedViewData.SourceLabelAnchor = SourceLabelAnchor;
      typedViewData.TargetLabelAnchor = TargetLabelAnchor;
      typedViewData.EdgeLabelAnchor = EdgeLabelAnchor;
      typedViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
      typedViewData.SourceNodeId = SourceNodeId;
      typedViewData.TargetNodeId = TargetNodeId;
      // The semantic child is turned back into its typed view data through GetViewData, or null
      // when no child is set.
      typedViewData.SatisfiesReqRship = (SatisfiesReqRship == null) ? null : SatisfiesReqRship.GetViewData<ClassDiagramSatisfiesReqLinkSingleSemanticViewData>();
      typedViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
      typedViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
    }

    /// <summary>
    /// Yields only non-null ids, starting with the link's own EntityId from the base class. For
    /// example, a link with no stereotype but both ends set yields EntityId, SourceNodeId and
    /// TargetNodeId.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null) yield return EntityId;
      if (StereoTypeId != null) yield return StereoTypeId;
      if (SourceNodeId != null) yield return SourceNodeId;
      if (TargetNodeId != null) yield return TargetNodeId;
    }
    void ValidateParentDiagramViewDataType()
    {
      string validationError = null;
      SetValidationError("ParentDiagramViewDataType", validationError);
    }
    #endregion
  }

  public partial class ClassDiagramSatisfiesReqLinkViewModel
  {

    /// <summary>
    /// The setter is internal and skips Validate. String comparison suppresses a repeat event for
    /// an equal name.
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

    void ValidateStereoTypeName()
    {
      string validationError = null;
      SetValidationError("StereoTypeName", validationError);
    }

    /// <summary>
    /// Exposes SatisfiesReqRship through the base type's semantic slot. The setter casts, so
    /// assigning a ViewModel of any other type throws InvalidCastException, while null clears the
    /// child.
    /// </summary>
    public override ViewModel SemanticElement
    {
      get
      {
        return (ViewModel)this.SatisfiesReqRship;
      }
      set
      {
        this.SatisfiesReqRship = (ClassDiagramSatisfiesReqLinkSingleSemanticViewModel)value;
      }
    }

    void ValidateSemanticElement()
    {
      string validationError = null;
      SetValidationError("SemanticElement", validationError);
    }

    /// <summary>
    /// A plain string kept alongside SourceNodeId. It follows the validating setter pattern and
    /// travels both ways in CopyFromViewData and CopyToViewData.
    /// </summary>
    public override string SourceNodeIntermediaryId
    {
      get { return _sourceNodeIntermediaryId; }
      set
      {
        if (_sourceNodeIntermediaryId != value)
        {
          var oldValue = _sourceNodeIntermediaryId;
          _sourceNodeIntermediaryId = value;
          Validate();
          FirePropertyChanged("SourceNodeIntermediaryId");
        }
      }
    }

    public override string TargetNodeIntermediaryId
    {
      get { return _targetNodeIntermediaryId; }
      set
      {
        if (_targetNodeIntermediaryId != value)
        {
          var oldValue = _targetNodeIntermediaryId;
          _targetNodeIntermediaryId = value;
          Validate();
          FirePropertyChanged("TargetNodeIntermediaryId");
        }
      }
    }

    void ValidateSourceNodeIntermediaryId()
    {
      string validationError = null;
      SetValidationError("SourceNodeIntermediaryId", validationError);
    }

    void ValidateTargetNodeIntermediaryId()
    {
      string validationError = null;
      SetValidationError("TargetNodeIntermediaryId", validationError);
    }

    /// <summary>
    /// The setter is private, so only this class replaces the edge label model: through
    /// CopyFromViewData via the setter, or through AddChild, which writes the field directly
    /// without an event.
    /// </summary>
    public LinkEdgeLabelViewModel LinkEdgeLabelView
    {
      get { return _linkEdgeLabelView; }
      private set
      {
        if (_linkEdgeLabelView != value)
        {
          _linkEdgeLabelView = value;
          if (_linkEdgeLabelView != null) _linkEdgeLabelView.SetParentViewModel(this);
          Validate();
          FirePropertyChanged("LinkEdgeLabelView");
        }
      }
    }

    void ValidateLinkEdgeLabelView()
    {
      string validationError = null;
      SetValidationError("LinkEdgeLabelView", validationError);
    }
  }

  #region Fields
  public partial class ClassDiagramSatisfiesReqLinkViewModel
  {
    #region Fields
    /// <summary>
    /// Backing fields for StereoTypeName and the two intermediary ids, declared in a separate part
    /// of the partial class.
    /// </summary>
    string _stereoTypeName;
    string _sourceNodeIntermediaryId;
    string _targetNodeIntermediaryId;
    #endregion
    #region Methods
    #endregion
  }

  public partial class ClassDiagramSatisfiesReqLinkViewModel
  {
    #region Fields
    /// <summary>
    /// Backing field shared by the LinkEdgeLabelView property, GetChildren, AddChild and
    /// CopyFromViewData.
    /// </summary>
    LinkEdgeLabelViewModel _linkEdgeLabelView;
    #endregion
    #region Methods
    #endregion
  }
  #endregion
}
