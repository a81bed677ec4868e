/*
 * Holds one drawn diagram link: label visibility, positions and anchors, the waypoint string, the
 * join style, source and target node ids and intermediary ids. It also owns two child view models:
 * the semantic control-link model and an edge label model. CopyFromViewData pushes view data
 * through the setters, most of which rerun the full Validate pass before notifying, and obtains
 * the children from ViewModelFactory. CopyToViewData writes the values back and asks the semantic
 * child for its own view data. SemanticElement is an alias for the semantic child. GetChildren and
 * AddChild keep the two child fields and their parent links together, and GetObservedEntityIds
 * lists the ids this edge depends on.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
/// <summary>
/// Custom ViewModel for TestCaseControlLink.
/// </summary>
[ViewModel(typeof(TestCaseControlLinkViewData))]
[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic| SupportedExtendedViewModelCommandKind.GenericDynamic)]
public class TestCaseControlLinkViewModel : GraphEdgeViewModel
{    
    #region Member fields
     
    /// <summary>
    /// Backing fields for the overridden edge properties. Coordinates default to 0.0, flags to
    /// false, strings and ids to null, and enums to their zero member.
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
    private EntityId _sourceNodeId;
    private EntityId _targetNodeId;
    private EntityId _stereoTypeId;
    private string _sourceNodeIntermediaryId;
    private string _targetNodeIntermediaryId;
    /// <summary>
    /// The two child view models. GetChildren reports both, and AddChild or the setters assign them
    /// and set this edge as their parent.
    /// </summary>
    private TestCaseControlLinkSemanticViewModel _testCaseControlFlow;
    private LinkEdgeLabelViewModel _linkEdgeLabelView;

    #endregion

    #region Public attributes
    /// <summary>
    /// Lets code that only knows GraphEdgeViewModel reach TestCaseControlFlow. Assigning a view
    /// model of any other type throws InvalidCastException, while null passes the cast and clears
    /// the child.
    /// </summary>
    public override ViewModel SemanticElement 
    { 
        get { return TestCaseControlFlow; } 
        set { TestCaseControlFlow = (TestCaseControlLinkSemanticViewModel)value; } 
    }
    /// <summary>
    /// Flags, the waypoint string, label anchors and the join kind share one pattern. An equal
    /// value is ignored; otherwise the field is stored, Validate rechecks all properties, and then
    /// the change is announced.
    /// </summary>
    public override bool IsEdgeLabelVisible 
    { 
        get { return _isEdgeLabelVisible; } 
        set
        {
            if (_isEdgeLabelVisible != value)
            {
                var _oldvalue = _isEdgeLabelVisible; 
                _isEdgeLabelVisible = value;
                Validate();
                FirePropertyChanged("IsEdgeLabelVisible");
            }
        }                      
    }              
    
    public override bool IsSourceLabelVisible 
    { 
        get { return _isSourceLabelVisible; } 
        set
        {
            if (_isSourceLabelVisible != value)
            {
                var _oldvalue = _isSourceLabelVisible; 
                _isSourceLabelVisible = value;
                Validate();
                FirePropertyChanged("IsSourceLabelVisible");
            }
        }                      
    }              
    
    public override bool IsTargetLabelVisible 
    { 
        get { return _isTargetLabelVisible; } 
        set
        {
            if (_isTargetLabelVisible != value)
            {
                var _oldvalue = _isTargetLabelVisible; 
                _isTargetLabelVisible = value;
                Validate();
                FirePropertyChanged("IsTargetLabelVisible");
            }
        }                      
    }              
    
    /// <summary>
    /// Compared by string value, so an equal waypoint string in a different instance raises
    /// nothing.
    /// </summary>
    public override string WaypointsAsString 
    { 
        get { return _waypointsAsString; } 
        set
        {
            if (_waypointsAsString != value)
            {
                var _oldvalue = _waypointsAsString; 
                _waypointsAsString = value;
                Validate();
                FirePropertyChanged("WaypointsAsString");
            }
        }                      
    }              
    
    /// <summary>
    /// Compared with !=, so assigning 12.5 twice only acts once. double.NaN never equals itself,
    /// however, so every NaN assignment revalidates and notifies again.
    /// </summary>
    public override double EdgeLabelX 
    { 
        get { return _edgeLabelX; } 
        set
        {
            if (_edgeLabelX != value)
            {
                var _oldvalue = _edgeLabelX; 
                _edgeLabelX = value;
                Validate();
                FirePropertyChanged("EdgeLabelX");
            }
        }                      
    }              
    
    public override double EdgeLabelY 
    { 
        get { return _edgeLabelY; } 
        set
        {
            if (_edgeLabelY != value)
            {
                var _oldvalue = _edgeLabelY; 
                _edgeLabelY = value;
                Validate();
                FirePropertyChanged("EdgeLabelY");
            }
        }                      
    }              
    
    /// <summary>
    /// Same equality-guarded store, validate and notify steps as EdgeLabelX.
    /// </summary>
    public override double SourceLabelX 
    { 
        get { return _sourceLabelX; } 
        set
        {
            if (_sourceLabelX != value)
            {
                var _oldvalue = _sourceLabelX; 
                _sourceLabelX = value;
                Validate();
                FirePropertyChanged("SourceLabelX");
            }
        }                      
    }              
    
    public override double SourceLabelY 
    { 
        get { return _sourceLabelY; } 
        set
        {
            if (_sourceLabelY != value)
            {
                var _oldvalue = _sourceLabelY; 
                _sourceLabelY = value;
                Validate();
                FirePropertyChanged("SourceLabelY");
            }
        }                      
    }              
    
    /// <summary>
    /// Same steps as EdgeLabelX, including the NaN behaviour of the != comparison.
    /// </summary>
    public override double TargetLabelX 
    { 
        get { return _targetLabelX; } 
        set
        {
            if (_targetLabelX != value)
            {
                var _oldvalue = _targetLabelX; 
                _targetLabelX = value;
                Validate();
                FirePropertyChanged("TargetLabelX");
            }
        }                      
    }              
    
    public override double TargetLabelY 
    { 
        get { return _targetLabelY; } 
        set
        {
            if (_targetLabelY != value)
            {
                var _oldvalue = _targetLabelY; 
                _targetLabelY = value;
                Validate();
                FirePropertyChanged("TargetLabelY");
            }
        }                      
    }              
    
    public override LabelAnchorKind SourceLabelAnchor 
    { 
        get { return _sourceLabelAnchor; } 
        set
        {
            if (_sourceLabelAnchor != value)
            {
                var _oldvalue = _sourceLabelAnchor; 
                _sourceLabelAnchor = value;
                Validate();
                FirePropertyChanged("SourceLabelAnchor");
            }
        }                      
    }              
    
    public override LabelAnchorKind TargetLabelAnchor 
    { 
        get { return _targetLabelAnchor; } 
        set
        {
            if (_targetLabelAnchor != value)
            {
                var _oldvalue = _targetLabelAnchor; 
                _targetLabelAnchor = value;
                Validate();
                FirePropertyChanged("TargetLabelAnchor");
            }
        }                      
    }              
    
    public override LabelAnchorKind EdgeLabelAnchor 
    { 
        get { return _edgeLabelAnchor; } 
        set
        {
            if (_edgeLabelAnchor != value)
            {
                var _oldvalue = _edgeLabelAnchor; 
                _edgeLabelAnchor = value;
                Validate();
                FirePropertyChanged("EdgeLabelAnchor");
            }
        }                      
    }              
    
    public override EdgeJoinKind CurrentEdgeJoinKind 
    { 
        get { return _currentEdgeJoinKind; } 
        set
        {
            if (_currentEdgeJoinKind != value)
            {
                var _oldvalue = _currentEdgeJoinKind; 
                _currentEdgeJoinKind = value;
                Validate();
                FirePropertyChanged("CurrentEdgeJoinKind");
            }
        }                      
    }              
    
    /// <summary>
    /// The internal setter skips Validate. CopyFromViewData fills it and CopyToViewData does not
    /// write it, so it only flows in from view data.
    /// </summary>
    public string StereoTypeName 
    { 
        get { return _stereoTypeName; } 
        internal set
        {
            if (_stereoTypeName != value)
            {
                _stereoTypeName = value; 
                FirePropertyChanged("StereoTypeName");
            }
        }                      
    }              

    /// <summary>
    /// Stores and validates on every assignment, even an equal one, but notifies only when the id
    /// changes ignoring version. Null to an id fires; a new id that EqualsIgnoreVersion matches to
    /// the old one replaces the field silently.
    /// </summary>
    public override EntityId SourceNodeId 
    { 
        get { return _sourceNodeId; } 
        set 
        {
            var _oldvalue = _sourceNodeId; 
            _sourceNodeId = value;
            Validate();
            if (_oldvalue==null && _sourceNodeId!=null ||
                _oldvalue!=null && !_oldvalue.EqualsIgnoreVersion(_sourceNodeId))
            {
                FirePropertyChanged("SourceNodeId");
            }
        }
    }
      
    /// <summary>
    /// Same version-insensitive notification rule as SourceNodeId.
    /// </summary>
    public override EntityId TargetNodeId 
    { 
        get { return _targetNodeId; } 
        set 
        {
            var _oldvalue = _targetNodeId; 
            _targetNodeId = value;
            Validate();
            if (_oldvalue==null && _targetNodeId!=null ||
                _oldvalue!=null && !_oldvalue.EqualsIgnoreVersion(_targetNodeId))
            {
                FirePropertyChanged("TargetNodeId");
            }
        }
    }
      
    /// <summary>
    /// Same version-insensitive notification rule as SourceNodeId. This id is also reported by
    /// GetObservedEntityIds.
    /// </summary>
    public EntityId StereoTypeId 
    { 
        get { return _stereoTypeId; } 
        set 
        {
            var _oldvalue = _stereoTypeId; 
            _stereoTypeId = value;
            Validate();
            if (_oldvalue==null && _stereoTypeId!=null ||
                _oldvalue!=null && !_oldvalue.EqualsIgnoreVersion(_stereoTypeId))
            {
                FirePropertyChanged("StereoTypeId");
            }
        }
    }
      
    /// <summary>
    /// Plain strings rather than EntityIds, so they are compared by value and are not reported by
    /// GetObservedEntityIds.
    /// </summary>
    public override string SourceNodeIntermediaryId 
    { 
        get { return _sourceNodeIntermediaryId; } 
        set
        {
            if (_sourceNodeIntermediaryId != value)
            {
                var _oldvalue = _sourceNodeIntermediaryId; 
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
                var _oldvalue = _targetNodeIntermediaryId; 
                _targetNodeIntermediaryId = value;
                Validate();
                FirePropertyChanged("TargetNodeIntermediaryId");
            }
        }                      
    }              
    
    /// <summary>
    /// A different instance is stored and given this edge as its parent before Validate and the
    /// notification run, so handlers see a child that is already attached. Assigning null only
    /// clears the field.
    /// </summary>
    public TestCaseControlLinkSemanticViewModel TestCaseControlFlow 
    { 
        get { return _testCaseControlFlow;  }
        set
        {
            if (_testCaseControlFlow != value)
            {
                _testCaseControlFlow = value;
                if (_testCaseControlFlow!=null)
                {
                    _testCaseControlFlow.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged("TestCaseControlFlow");
            }
        }
    }

    #endregion
    #region Constructors
    /// <summary>
    /// Both child properties stay null until CopyFromViewData, AddChild or the TestCaseControlFlow
    /// setter fills them.
    /// </summary>
    public TestCaseControlLinkViewModel()
    {
    }
    #endregion
    #region Validation

    /// <summary>
    /// Checks all properties of this view model, sets validation errors for properties having invalid values.    
    /// </summary>
    protected override void Validate()
    {
        // Runs 23 checks, one per property, including SemanticElement and both children. Every
        // setter except StereoTypeName's calls this, so any single change re-records errors for
        // all of them.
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
        ValidateSourceNodeId();
        ValidateTargetNodeId();
        ValidateStereoTypeId();
        ValidateSourceNodeIntermediaryId();
        ValidateTargetNodeIntermediaryId();
        ValidateTestCaseControlFlow();
        ValidateLinkEdgeLabelView();
    }

    /// <summary>
    /// Like every check here, it passes a null error to SetValidationError under the property's
    /// name.
    /// </summary>
    private void ValidateSemanticElement()
    {
        string newValidationError = null;
        
        SetValidationError("SemanticElement", newValidationError);      
    }
    private void ValidateIsEdgeLabelVisible()
    {
        string newValidationError = null;
        
        SetValidationError("IsEdgeLabelVisible", newValidationError);      
    }
    private void ValidateIsSourceLabelVisible()
    {
        string newValidationError = null;
        
        SetValidationError("IsSourceLabelVisible", newValidationError);      
    }
    private void ValidateIsTargetLabelVisible()
    {
        string newValidationError = null;
        
        SetValidationError("IsTargetLabelVisible", newValidationError);      
    }
    private void ValidateWaypointsAsString()
    {
        string newValidationError = null;
        
        SetValidationError("WaypointsAsString", newValidationError);      
    }
    private void ValidateEdgeLabelX()
    {
        string newValidationError = null;
        
        SetValidationError("EdgeLabelX", newValidationError);      
    }
    private void ValidateEdgeLabelY()
    {
        string newValidationError = null;
        
        SetValidationError("EdgeLabelY", newValidationError);      
    }
    private void ValidateSourceLabelX()
    {
        string newValidationError = null;
        
        SetValidationError("SourceLabelX", newValidationError);      
    }
    private void ValidateSourceLabelY()
    {
        string newValidationError = null;
        
        SetValidationError("SourceLabelY", newValidationError);      
    }
    private void ValidateTargetLabelX()
    {
        string newValidationError = null;
        
        SetValidationError("TargetLabelX", newValidationError);      
    }
    private void ValidateTargetLabelY()
    {
        string newValidationError = null;
        
        SetValidationError("TargetLabelY", newValidationError);      
    }
    private void ValidateSourceLabelAnchor()
    {
        string newValidationError = null;
        
        SetValidationError("SourceLabelAnchor", newValidationError);      
    }
    private void ValidateTargetLabelAnchor()
    {
        string newValidationError = null;
        
        SetValidationError("TargetLabelAnchor", newValidationError);      
    }
    private void ValidateEdgeLabelAnchor()
    {
        string newValidationError = null;
        
        SetValidationError("EdgeLabelAnchor", newValidationError);      
    }
    private void ValidateCurrentEdgeJoinKind()
    {
        string newValidationError = null;
        
        SetValidationError("CurrentEdgeJoinKind", newValidationError);      
    }
    private void ValidateStereoTypeName()
    {
        string newValidationError = null;
        
        SetValidationError("StereoTypeName", newValidationError);      
    }
    private void ValidateSourceNodeId()
    {
        string newValidationError = null;
        
        SetValidationError("SourceNodeId", newValidationError);      
    }
    private void ValidateTargetNodeId()
    {
        string newValidationError = null;
        
        SetValidationError("TargetNodeId", newValidationError);      
    }
    private void ValidateStereoTypeId()
    {
        string newValidationError = null;
        
        SetValidationError("StereoTypeId", newValidationError);      
    }
    private void ValidateSourceNodeIntermediaryId()
    {
        string newValidationError = null;
        
        SetValidationError("SourceNodeIntermediaryId", newValidationError);      
    }
    private void ValidateTargetNodeIntermediaryId()
    {
        string newValidationError = null;
        
        SetValidationError("TargetNodeIntermediaryId", newValidationError);      
    }
    /// <summary>
    /// Validate runs this check just before the LinkEdgeLabelView check.
    /// </summary>
    private void ValidateTestCaseControlFlow()
    {
        string newValidationError = null;
        
        SetValidationError("TestCaseControlFlow", newValidationError);      
    }

    #endregion

    #region Aggregation management
    /// <summary>
    /// Starts from the base class list and appends both child fields as they stand. A child that is
    /// not yet assigned therefore shows up as a null entry.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
        var _children = base.GetChildren();
        _children.Add(_testCaseControlFlow);
        _children.Add(_linkEdgeLabelView);
        return _children;
    }

    /// <summary>
    /// Routes a child by the name of the property it belongs to. The two known names set the fields
    /// directly, bypassing the setters, so no Validate or change notification happens here. Any
    /// other name goes to the base class.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        if (propertyName == "TestCaseControlFlow")
        {
            _testCaseControlFlow = (TestCaseControlLinkSemanticViewModel)childViewModel;
        }
        else if (propertyName == "LinkEdgeLabelView")
        {
            _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
        }
        else
        {
            base.AddChild(childViewModel,propertyName);
        }
        // Runs for every branch, including the base one, so the parent link is set for all added
        // children.
        childViewModel.SetParentViewModel(this);
    }

    #endregion 
    #region Tracking changes in ViewData

    protected override void CopyFromViewData(ViewData viewData)
    {
        // The cast throws InvalidCastException for any other view data type.
        var _vData = (TestCaseControlLinkViewData)viewData;
        // Values are assigned through the setters, so each one that changes is validated and
        // announced. The two children are assigned last.
        IsEdgeLabelVisible = _vData.IsEdgeLabelVisible;
        IsSourceLabelVisible = _vData.IsSourceLabelVisible;
        IsTargetLabelVisible = _vData.IsTargetLabelVisible;
        WaypointsAsString = _vData.WaypointsAsString;
        EdgeLabelX = _vData.EdgeLabelX;
        EdgeLabelY = _vData.EdgeLabelY;
        SourceLabelX = _vData.SourceLabelX;
        SourceLabelY = _vData.SourceLabelY;
        TargetLabelX = _vData.TargetLabelX;
        TargetLabelY = _vData.TargetLabelY;
        SourceLabelAnchor = _vData.SourceLabelAnchor;
        TargetLabelAnchor = _vData.TargetLabelAnchor;
        EdgeLabelAnchor = _vData.EdgeLabelAnchor;
        CurrentEdgeJoinKind = _vData.CurrentEdgeJoinKind;
        StereoTypeName = _vData.StereoTypeName;
        SourceNodeId = _vData.SourceNodeId;
        TargetNodeId = _vData.TargetNodeId;
        StereoTypeId = _vData.StereoTypeId;
        SourceNodeIntermediaryId = _vData.SourceNodeIntermediaryId;
        TargetNodeIntermediaryId = _vData.TargetNodeIntermediaryId;
        // Non-null child view data is turned into a view model by ViewModelFactory.GetOrCreate,
        // which is given this edge. Null view data clears the child, and the setter then sets the
        // parent link.
        TestCaseControlFlow=_vData.TestCaseControlFlow!=null?ViewModelFactory.GetOrCreate<TestCaseControlLinkSemanticViewModel>(this,_vData.TestCaseControlFlow):null;
        // Apart from AddChild, this is the only place the label child is assigned, because the
        // LinkEdgeLabelView setter is private.
        LinkEdgeLabelView=_vData.LinkEdgeLabelView!=null?ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this,_vData.LinkEdgeLabelView):null;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        // The cast throws InvalidCastException for any other view data type.
        var _vData = (TestCaseControlLinkViewData)viewData;
        // StereoTypeName and LinkEdgeLabelView are not written here.
        _vData.IsEdgeLabelVisible=IsEdgeLabelVisible;
        _vData.IsSourceLabelVisible=IsSourceLabelVisible;
        _vData.IsTargetLabelVisible=IsTargetLabelVisible;
        _vData.WaypointsAsString=WaypointsAsString;
        _vData.EdgeLabelX=EdgeLabelX;
        _vData.EdgeLabelY=EdgeLabelY;
        _vData.SourceLabelX=SourceLabelX;
        _vData.SourceLabelY=SourceLabelY;
        _vData.TargetLabelX=TargetLabelX;
        _vData.TargetLabelY=TargetLabelY;
        _vData.SourceLabelAnchor=SourceLabelAnchor;
        _vData.TargetLabelAnchor=TargetLabelAnchor;
        _vData.EdgeLabelAnchor=EdgeLabelAnchor;
        _vData.CurrentEdgeJoinKind=CurrentEdgeJoinKind;
        _vData.SourceNodeId=SourceNodeId;
        _vData.TargetNodeId=TargetNodeId;
        _vData.StereoTypeId=StereoTypeId;
        // The semantic child is written as the view data it produces through GetViewData, or as
        // null when there is no child.
        _vData.TestCaseControlFlow=TestCaseControlFlow!=null?TestCaseControlFlow.GetViewData<TestCaseControlLinkSemanticViewData>():null;
        _vData.SourceNodeIntermediaryId=SourceNodeIntermediaryId;
        _vData.TargetNodeIntermediaryId=TargetNodeIntermediaryId;
        }

    /// <summary>
    /// Lazily yields the base EntityId when present, then each non-null id among source, target and
    /// stereotype, in that order. For example, a link with both nodes set but no stereotype yields
    /// EntityId, SourceNodeId, TargetNodeId. Ids held by the semantic child are not listed here.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (EntityId != null)
        {
            yield return EntityId;
        }
            
        if (SourceNodeId != null)
        {
            yield return SourceNodeId;
        }
        if (TargetNodeId != null)
        {
            yield return TargetNodeId;
        }
        if (StereoTypeId != null)
        {
            yield return StereoTypeId;
        }
    }

    #endregion Tracking changes in ViewData
    /// <summary>
    /// The private setter has the same attach, Validate and notify steps as TestCaseControlFlow, so
    /// only this class can replace the label child.
    /// </summary>
    public LinkEdgeLabelViewModel LinkEdgeLabelView 
    { 
        get { return _linkEdgeLabelView;  }
        private set
        {
            if (_linkEdgeLabelView != value)
            {
                _linkEdgeLabelView = value;
                if (_linkEdgeLabelView!=null)
                {
                    _linkEdgeLabelView.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged("LinkEdgeLabelView");
            }
        }
    }
    /// <summary>
    /// Declared after the other checks, but Validate still calls it, as its last step.
    /// </summary>
    private void ValidateLinkEdgeLabelView()
    {
        string newValidationError = null;
        
        SetValidationError("LinkEdgeLabelView", newValidationError);      
    }

}
}
