/*
 * Presents one diagram edge that links a test case to a requirement it verifies, and converts it
 * to and from TestCaseVerifyReqLinkViewData. CopyFromViewData pushes every value through the
 * public setters, so each changed value reruns Validate and raises PropertyChanged. The two child
 * view models come from ViewModelFactory with this edge as parent. CopyToViewData writes the
 * layout values, node ids and the semantic child back. Every setter except the stereotype ones
 * calls Validate, which runs all per-property validators. GetChildren and AddChild keep the two
 * child references tied to this parent.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
  /// <summary>
  /// The ViewModel attribute pairs this class with TestCaseVerifyReqLinkViewData, the type that
  /// CopyFromViewData and CopyToViewData cast their argument to, so a ViewData not of that type
  /// makes those casts throw InvalidCastException.
  /// </summary>
  [ViewModel( typeof( TestCaseVerifyReqLinkViewData ) )]
  [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.Generic )]
  public class TestCaseVerifyReqLinkViewModel : GraphEdgeViewModel
  {
    /// <summary>
    /// Gets or sets the semantic element.
    /// </summary>
    public override ViewModel SemanticElement
    {
      // SemanticElement is a second name for TestCaseVerifyReqRshp: reading it returns the same
      // object, so code typed against the base class sees the verify link child.
      get
      {
        return TestCaseVerifyReqRshp;
      }

      // The cast lets null through but throws InvalidCastException for any other ViewModel type;
      // the assignment then goes through TestCaseVerifyReqRshp, so parenting, Validate and
      // PropertyChanged all happen in that setter.
      set
      {
        TestCaseVerifyReqRshp = ( TestCaseVerifyReqLinkSemanticViewModel )value;
      }
    }

    /// <summary>
    /// Leaves every field at its language default (false, 0, null, the enum's zero value); real
    /// values arrive later through CopyFromViewData or AddChild.
    /// </summary>
    public TestCaseVerifyReqLinkViewModel()
    {
    }

    /// <summary>
    /// Gets or sets IsEdgeLabelVisible
    /// </summary>
    public override bool IsEdgeLabelVisible
    {
      get
      {
        return _isEdgeLabelVisible;
      }

      // Same pattern as the layout setters below: an equal value returns at once, so reapplying
      // identical view data raises nothing; a new value is stored first so Validate sees it, and
      // the event is raised last.
      set
      {
        if ( _isEdgeLabelVisible != value )
        {
          _isEdgeLabelVisible = value;
          Validate();
          FirePropertyChanged( "IsEdgeLabelVisible" );
        }
      }
    }

    /// <summary>
    /// Gets or sets IsSourceLabelVisible
    /// </summary>
    public override bool IsSourceLabelVisible
    {
      get
      {
        return _isSourceLabelVisible;
      }

      set
      {
        if ( _isSourceLabelVisible != value )
        {
          _isSourceLabelVisible = value;
          Validate();
          FirePropertyChanged( "IsSourceLabelVisible" );
        }
      }
    }

    /// <summary>
    /// Gets or sets IsTargetLabelVisible
    /// </summary>
    public override bool IsTargetLabelVisible
    {
      get
      {
        return _isTargetLabelVisible;
      }

      set
      {
        if ( _isTargetLabelVisible != value )
        {
          _isTargetLabelVisible = value;
          Validate();
          FirePropertyChanged( "IsTargetLabelVisible" );
        }
      }
    }

    /// <summary>
    /// Gets or sets WaypointsAsString
    /// </summary>
    public override string WaypointsAsString
    {
      get
      {
        return _waypointsAsString;
      }

      // String != compares contents, so an equal string copied in from new view data counts as no
      // change and raises no event.
      set
      {
        if ( _waypointsAsString != value )
        {
          _waypointsAsString = value;
          Validate();
          FirePropertyChanged( "WaypointsAsString" );
        }
      }
    }

    /// <summary>
    /// Gets or sets EdgeLabelX
    /// </summary>
    public override double EdgeLabelX
    {
      get
      {
        return _edgeLabelX;
      }

      // Exact double comparison: 10.0 followed by 10.0 raises nothing, while 10.0 followed by
      // 10.000001 raises EdgeLabelX. NaN never equals itself, so assigning NaN over NaN still
      // counts as a change.
      set
      {
        if ( _edgeLabelX != value )
        {
          _edgeLabelX = value;
          Validate();
          FirePropertyChanged( "EdgeLabelX" );
        }
      }
    }

    /// <summary>
    /// Gets or sets EdgeLabelY
    /// </summary>
    public override double EdgeLabelY
    {
      get
      {
        return _edgeLabelY;
      }

      set
      {
        if ( _edgeLabelY != value )
        {
          _edgeLabelY = value;
          Validate();
          FirePropertyChanged( "EdgeLabelY" );
        }
      }
    }

    /// <summary>
    /// Gets or sets SourceLabelX
    /// </summary>
    public override double SourceLabelX
    {
      get
      {
        return _sourceLabelX;
      }

      set
      {
        if ( _sourceLabelX != value )
        {
          _sourceLabelX = value;
          Validate();
          FirePropertyChanged( "SourceLabelX" );
        }
      }
    }

    /// <summary>
    /// Gets or sets SourceLabelY
    /// </summary>
    public override double SourceLabelY
    {
      get
      {
        return _sourceLabelY;
      }

      set
      {
        if ( _sourceLabelY != value )
        {
          _sourceLabelY = value;
          Validate();
          FirePropertyChanged( "SourceLabelY" );
        }
      }
    }

    /// <summary>
    /// Gets or sets TargetLabelX
    /// </summary>
    public override double TargetLabelX
    {
      get
      {
        return _targetLabelX;
      }

      set
      {
        if ( _targetLabelX != value )
        {
          _targetLabelX = value;
          Validate();
          FirePropertyChanged( "TargetLabelX" );
        }
      }
    }

    /// <summary>
    /// Gets or sets TargetLabelY
    /// </summary>
    public override double TargetLabelY
    {
      get
      {
        return _targetLabelY;
      }

      set
      {
        if ( _targetLabelY != value )
        {
          _targetLabelY = value;
          Validate();
          FirePropertyChanged( "TargetLabelY" );
        }
      }
    }

    /// <summary>
    /// Gets or sets SourceLabelAnchor
    /// </summary>
    public override LabelAnchorKind SourceLabelAnchor
    {
      get
      {
        return _sourceLabelAnchor;
      }

      set
      {
        if ( _sourceLabelAnchor != value )
        {
          _sourceLabelAnchor = value;
          Validate();
          FirePropertyChanged( "SourceLabelAnchor" );
        }
      }
    }

    /// <summary>
    /// Gets or sets TargetLabelAnchor
    /// </summary>
    public override LabelAnchorKind TargetLabelAnchor
    {
      get
      {
        return _targetLabelAnchor;
      }

      set
      {
        if ( _targetLabelAnchor != value )
        {
          _targetLabelAnchor = value;
          Validate();
          FirePropertyChanged( "TargetLabelAnchor" );
        }
      }
    }

    /// <summary>
    /// Gets or sets EdgeLabelAnchor
    /// </summary>
    public override LabelAnchorKind EdgeLabelAnchor
    {
      get
      {
        return _edgeLabelAnchor;
      }

      set
      {
        if ( _edgeLabelAnchor != value )
        {
          _edgeLabelAnchor = value;
          Validate();
          FirePropertyChanged( "EdgeLabelAnchor" );
        }
      }
    }

    /// <summary>
    /// Gets or sets CurrentEdgeJoinKind
    /// </summary>
    public override EdgeJoinKind CurrentEdgeJoinKind
    {
      get
      {
        return _currentEdgeJoinKind;
      }

      set
      {
        if ( _currentEdgeJoinKind != value )
        {
          _currentEdgeJoinKind = value;
          Validate();
          FirePropertyChanged( "CurrentEdgeJoinKind" );
        }
      }
    }

    /// <summary>
    /// Gets or sets SourceNodeId
    /// </summary>
    public override EntityId SourceNodeId
    {
      get
      {
        return _sourceNodeId;
      }

      // Unlike the setters above, this stores the value and runs Validate on every call, and only
      // the event depends on a change. The test ignores the id's version: A version 1 replaced by
      // A version 2 is stored silently, null replaced by A raises SourceNodeId, and null replaced
      // by null raises nothing.
      set
      {
        var oldValue = _sourceNodeId;
        _sourceNodeId = value;
        Validate();
        if ( ( oldValue == null && _sourceNodeId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion( _sourceNodeId ) ) )
        {
          FirePropertyChanged( "SourceNodeId" );
        }
      }
    }

    /// <summary>
    /// Gets or sets TargetNodeId
    /// </summary>
    public override EntityId TargetNodeId
    {
      get
      {
        return _targetNodeId;
      }

      // Same rules as SourceNodeId: stored and validated on each call, announced only when the id
      // changes other than by version.
      set
      {
        var oldValue = _targetNodeId;
        _targetNodeId = value;
        Validate();
        if ( ( oldValue == null && _targetNodeId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion( _targetNodeId ) ) )
        {
          FirePropertyChanged( "TargetNodeId" );
        }
      }
    }

    /// <summary>
    /// Gets or sets SourceNodeIntermediaryId
    /// </summary>
    public override string SourceNodeIntermediaryId
    {
      get
      {
        return _sourceNodeIntermediaryId;
      }

      set
      {
        if ( _sourceNodeIntermediaryId != value )
        {
          _sourceNodeIntermediaryId = value;
          Validate();
          FirePropertyChanged( "SourceNodeIntermediaryId" );
        }
      }
    }

    /// <summary>
    /// Gets or sets TargetNodeIntermediaryId
    /// </summary>
    public override string TargetNodeIntermediaryId
    {
      get
      {
        return _targetNodeIntermediaryId;
      }

      set
      {
        if ( _targetNodeIntermediaryId != value )
        {
          _targetNodeIntermediaryId = value;
          Validate();
          FirePropertyChanged( "TargetNodeIntermediaryId" );
        }
      }
    }

    /// <summary>
    /// Gets or sets TestCaseVerifyReqRshp
    /// </summary>
    public TestCaseVerifyReqLinkSemanticViewModel TestCaseVerifyReqRshp
    {
      get
      {
        return _testCaseVerifyReqRshp;
      }

      // When a different object arrives, it is first made a child of this edge, then validated and
      // announced. Null clears the reference without any parent call, and nothing here detaches
      // the object being replaced.
      set
      {
        if ( _testCaseVerifyReqRshp != value )
        {
          _testCaseVerifyReqRshp = value;
          if ( _testCaseVerifyReqRshp != null )
          {
            _testCaseVerifyReqRshp.SetParentViewModel( this );
          }
          Validate();
          FirePropertyChanged( "TestCaseVerifyReqRshp" );
        }
      }
    }

    /// <summary>
    /// Reruns every per-property validator, not only the one for the changed property, so one
    /// setter call refreshes all validation entries, including those for the stereotype pair and
    /// the label view.
    /// </summary>
    protected override void Validate()
    {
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
      ValidateSourceNodeId();
      ValidateTargetNodeId();
      ValidateSourceNodeIntermediaryId();
      ValidateTargetNodeIntermediaryId();
      ValidateTestCaseVerifyReqRshp();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateLinkEdgeLabelView();
    }

    /// <summary>
    /// Each ValidateX method passes a null error under its own property name; a rule added to one
    /// of them runs on every setter call that triggers Validate.
    /// </summary>
    private void ValidateSemanticElement()
    {
      string validationError = null;
      SetValidationError( "SemanticElement", validationError );
    }

    private void ValidateIsEdgeLabelVisible()
    {
      string validationError = null;
      SetValidationError( "IsEdgeLabelVisible", validationError );
    }

    private void ValidateIsSourceLabelVisible()
    {
      string validationError = null;
      SetValidationError( "IsSourceLabelVisible", validationError );
    }

    private void ValidateIsTargetLabelVisible()
    {
      string validationError = null;
      SetValidationError( "IsTargetLabelVisible", validationError );
    }

    private void ValidateWaypointsAsString()
    {
      string validationError = null;
      SetValidationError( "WaypointsAsString", validationError );
    }

    private void ValidateEdgeLabelX()
    {
      string validationError = null;
      SetValidationError( "EdgeLabelX", validationError );
    }

    private void ValidateEdgeLabelY()
    {
      string validationError = null;
      SetValidationError( "EdgeLabelY", validationError );
    }

    private void ValidateSourceLabelX()
    {
      string validationError = null;
      SetValidationError( "SourceLabelX", validationError );
    }

    private void ValidateSourceLabelY()
    {
      string validationError = null;
      SetValidationError( "SourceLabelY", validationError );
    }

    private void ValidateTargetLabelX()
    {
      string validationError = null;
      SetValidationError( "TargetLabelX", validationError );
    }

    private void ValidateTargetLabelY()
    {
      string validationError = null;
      SetValidationError( "TargetLabelY", validationError );
    }

    private void ValidateSourceLabelAnchor()
    {
      string validationError = null;
      SetValidationError( "SourceLabelAnchor", validationError );
    }

    private void ValidateTargetLabelAnchor()
    {
      string validationError = null;
      SetValidationError( "TargetLabelAnchor", validationError );
    }

    private void ValidateEdgeLabelAnchor()
    {
      string validationError = null;
      SetValidationError( "EdgeLabelAnchor", validationError );
    }

    private void ValidateCurrentEdgeJoinKind()
    {
      string validationError = null;
      SetValidationError( "CurrentEdgeJoinKind", validationError );
    }

    private void ValidateSourceNodeId()
    {
      string validationError = null;
      SetValidationError( "SourceNodeId", validationError );
    }

    private void ValidateTargetNodeId()
    {
      string validationError = null;
      SetValidationError( "TargetNodeId", validationError );
    }

    private void ValidateSourceNodeIntermediaryId()
    {
      string validationError = null;
      SetValidationError( "SourceNodeIntermediaryId", validationError );
    }

    private void ValidateTargetNodeIntermediaryId()
    {
      string validationError = null;
      SetValidationError( "TargetNodeIntermediaryId", validationError );
    }

    private void ValidateTestCaseVerifyReqRshp()
    {
      string validationError = null;
      SetValidationError( "TestCaseVerifyReqRshp", validationError );
    }

    /// <summary>
    /// Extends the base list with the verify link child and the label view; both fields are
    /// appended as they are, so an unset child appears as a null entry.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.Add( _testCaseVerifyReqRshp );
      children.Add( _linkEdgeLabelView );
      return children;
    }

    /// <summary>
    /// Attaches a child by property name. The two known names write the backing field directly and
    /// skip the setters, so no Validate or PropertyChanged runs; other names go to the base. Every
    /// branch then makes this edge the child's parent, so a null childViewModel throws
    /// NullReferenceException at that call.
    /// </summary>
    protected override void AddChild( ViewModel childViewModel, string propertyName )
    {
      if ( propertyName == "TestCaseVerifyReqRshp" )
      {
        _testCaseVerifyReqRshp = (TestCaseVerifyReqLinkSemanticViewModel)childViewModel;
      }
      else if ( propertyName == "LinkEdgeLabelView" )
      {
        _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
      }
      else
      {
        base.AddChild( childViewModel, propertyName );
      }
      childViewModel.SetParentViewModel( this );
    }

    /// <summary>
    /// Assigns through the properties, not the fields, so each differing value raises its own
    /// PropertyChanged and most run a full Validate. The two node ids run Validate even when
    /// unchanged. Scalars are copied first and the children last.
    /// </summary>
    protected override void CopyFromViewData( ViewData viewData )
    {
      var newViewData = (TestCaseVerifyReqLinkViewData)viewData;
      IsEdgeLabelVisible = newViewData.IsEdgeLabelVisible;
      IsSourceLabelVisible = newViewData.IsSourceLabelVisible;
      IsTargetLabelVisible = newViewData.IsTargetLabelVisible;
      WaypointsAsString = newViewData.WaypointsAsString;
      EdgeLabelX = newViewData.EdgeLabelX;
      EdgeLabelY = newViewData.EdgeLabelY;
      SourceLabelX = newViewData.SourceLabelX;
      SourceLabelY = newViewData.SourceLabelY;
      TargetLabelX = newViewData.TargetLabelX;
      TargetLabelY = newViewData.TargetLabelY;
      SourceLabelAnchor = newViewData.SourceLabelAnchor;
      TargetLabelAnchor = newViewData.TargetLabelAnchor;
      EdgeLabelAnchor = newViewData.EdgeLabelAnchor;
      CurrentEdgeJoinKind = newViewData.CurrentEdgeJoinKind;
      SourceNodeId = newViewData.SourceNodeId;
      TargetNodeId = newViewData.TargetNodeId;
      SourceNodeIntermediaryId = newViewData.SourceNodeIntermediaryId;
      TargetNodeIntermediaryId = newViewData.TargetNodeIntermediaryId;
      StereoTypeName = newViewData.StereoTypeName;
      StereoTypeId = newViewData.StereoTypeId;
      // A null child in the view data clears the reference. Otherwise ViewModelFactory.GetOrCreate
      // supplies the child for this parent, and the setter parents, validates and announces it if
      // it differs from the current one.
      TestCaseVerifyReqRshp = newViewData.TestCaseVerifyReqRshp != null ? ViewModelFactory.GetOrCreate<TestCaseVerifyReqLinkSemanticViewModel>( this, newViewData.TestCaseVerifyReqRshp ) : null;
      LinkEdgeLabelView = newViewData.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>( this, newViewData.LinkEdgeLabelView ) : null;
    }

    /// <summary>
    /// Writes the edge's state into the caller's view data object. StereoTypeName, StereoTypeId and
    /// LinkEdgeLabelView are read in CopyFromViewData but not written here, so this method leaves
    /// those members of viewData as they were.
    /// </summary>
    protected override void CopyToViewData( ViewData viewData )
    {
      var newViewData = (TestCaseVerifyReqLinkViewData)viewData;
      newViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
      newViewData.IsSourceLabelVisible = IsSourceLabelVisible;
      newViewData.IsTargetLabelVisible = IsTargetLabelVisible;
      newViewData.WaypointsAsString = WaypointsAsString;
      newViewData.EdgeLabelX = EdgeLabelX;
      newViewData.EdgeLabelY = EdgeLabelY;
      newViewData.SourceLabelX = SourceLabelX;
      newViewData.SourceLabelY = SourceLabelY;
      newViewData.TargetLabelX = TargetLabelX;
      newViewData.TargetLabelY = TargetLabelY;
      newViewData.SourceLabelAnchor = SourceLabelAnchor;
      newViewData.TargetLabelAnchor = TargetLabelAnchor;
      newViewData.EdgeLabelAnchor = EdgeLabelAnchor;
      newViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
      newViewData.SourceNodeId = SourceNodeId;
      newViewData.TargetNodeId = TargetNodeId;
      // The semantic child is exported as its own view data through GetViewData; a missing child
      // writes null.
      newViewData.TestCaseVerifyReqRshp = TestCaseVerifyReqRshp != null ? TestCaseVerifyReqRshp.GetViewData<TestCaseVerifyReqLinkSemanticViewData>() : null;
      newViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
      newViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
    }

    /// <summary>
    /// An iterator: nothing runs until it is enumerated, and the ids are read at that moment. Null
    /// ids are skipped and duplicates are kept, so an edge whose source and target share one id
    /// yields it twice.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if ( EntityId != null )
      {
        yield return EntityId;
      }
      if ( SourceNodeId != null )
      {
        yield return SourceNodeId;
      }
      if ( TargetNodeId != null )
      {
        yield return TargetNodeId;
      }
      if ( StereoTypeId != null )
      {
        yield return StereoTypeId;
      }
    }

    /// <summary>
    /// Gets or sets the value of StereoTypeName.
    /// </summary>
    public string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }
      // Internal, and unlike the edge properties it raises PropertyChanged without calling
      // Validate.
      internal set
      {
        if ( _stereoTypeName != value )
        {
          _stereoTypeName = value;
          FirePropertyChanged( "StereoTypeName" );
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of StereoTypeId.
    /// </summary>
    public EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      // Stored on every call and announced only when the id changes other than by version, like
      // SourceNodeId, but without running Validate.
      internal set
      {
        var oldValue = _stereoTypeId;
        _stereoTypeId = value;
        if ( ( oldValue == null && value != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion( value ) ) )
        {
          FirePropertyChanged( "StereoTypeId" );
        }
      }
    }

    private void ValidateStereoTypeName()
    {
      string validationError = null;
      SetValidationError( "StereoTypeName", validationError );
    }

    private void ValidateStereoTypeId()
    {
      string validationError = null;
      SetValidationError( "StereoTypeId", validationError );
    }

    /// <summary>
    /// Gets LinkEdgeLabelView.
    /// </summary>
    public LinkEdgeLabelViewModel LinkEdgeLabelView
    {
      get
      {
        return _linkEdgeLabelView;
      }

      // Private, so among the members here only CopyFromViewData sets it through this setter;
      // AddChild writes the field directly. A new label view is parented before it is validated
      // and announced.
      private set
      {
        if ( _linkEdgeLabelView != value )
        {
          _linkEdgeLabelView = value;
          if ( _linkEdgeLabelView != null )
          {
            _linkEdgeLabelView.SetParentViewModel( this );
          }
          Validate();
          FirePropertyChanged( "LinkEdgeLabelView" );
        }
      }
    }

    private void ValidateLinkEdgeLabelView()
    {
      string validationError = null;
      SetValidationError( "LinkEdgeLabelView", validationError );
    }

    /// <summary>
    /// Backing fields for the overridden edge properties; apart from the child fields, they are
    /// read and written only through those properties.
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

    /// <summary>
    /// Its setter compares with EqualsIgnoreVersion, so a version-only difference replaces this
    /// reference without notifying.
    /// </summary>
    private EntityId _sourceNodeId;

    private EntityId _targetNodeId;

    private string _sourceNodeIntermediaryId;

    private string _targetNodeIntermediaryId;

    /// <summary>
    /// Written directly by AddChild and read directly by GetChildren; otherwise changed through
    /// TestCaseVerifyReqRshp or SemanticElement.
    /// </summary>
    private TestCaseVerifyReqLinkSemanticViewModel _testCaseVerifyReqRshp;

    private string _stereoTypeName;

    private EntityId _stereoTypeId;

    /// <summary>
    /// A linkEdgeLabel that belongs with this Link
    /// </summary>
    private LinkEdgeLabelViewModel _linkEdgeLabelView;
  }
}
