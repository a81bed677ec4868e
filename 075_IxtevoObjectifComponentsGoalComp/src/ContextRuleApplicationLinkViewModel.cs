using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// The main view model class of <see cref="ContextRuleApplicationLinkViewData"/>.
    /// </summary>
    [ViewModel(typeof(ContextRuleApplicationLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic
        |SupportedExtendedViewModelCommandKind.Dynamic)]
    public class ContextRuleApplicationLinkViewModel : global::Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel
    {     
        /// <summary>
        /// Backing field for the IsEdgeLabelVisible property.
        /// </summary>
        private bool _isEdgeLabelVisible;
        /// <summary>
        /// Backing field for the IsSourceLabelVisible property.
        /// </summary>
        private bool _isSourceLabelVisible;
        /// <summary>
        /// Backing field for the IsTargetLabelVisible property.
        /// </summary>
        private bool _isTargetLabelVisible;
        /// <summary>
        /// Backing field for the WaypointsAsString property.
        /// </summary>
        private string _waypointsAsString;
        /// <summary>
        /// Backing field for the EdgeLabelX property.
        /// </summary>
        private double _edgeLabelX;
        /// <summary>
        /// Backing field for the EdgeLabelY property.
        /// </summary>
        private double _edgeLabelY;
        /// <summary>
        /// Backing field for the SourceLabelX property.
        /// </summary>
        private double _sourceLabelX;
        /// <summary>
        /// Backing field for the SourceLabelY property.
        /// </summary>
        private double _sourceLabelY;
        /// <summary>
        /// Backing field for the TargetLabelX property.
        /// </summary>
        private double _targetLabelX;
        /// <summary>
        /// Backing field for the TargetLabelY property.
        /// </summary>
        private double _targetLabelY;
        /// <summary>
        /// Backing field for the SourceLabelAnchor property.
        /// </summary>
        private LabelAnchorKind _sourceLabelAnchor;
        /// <summary>
        /// Backing field for the TargetLabelAnchor property.
        /// </summary>
        private LabelAnchorKind _targetLabelAnchor;
        /// <summary>
        /// Backing field for the EdgeLabelAnchor property.
        /// </summary>
        private LabelAnchorKind _edgeLabelAnchor;
        /// <summary>
        /// Backing field for the CurrentEdgeJoinKind property.
        /// </summary>
        private EdgeJoinKind _currentEdgeJoinKind;
        /// <summary>
        /// Backing field for the StereoTypeName property.
        /// </summary>
        private string _stereoTypeName;
        /// <summary>
        /// Backing field for the SourceNodeId property.
        /// </summary>
        private EntityId _sourceNodeId;
        /// <summary>
        /// Backing field for the TargetNodeId property.
        /// </summary>
        private EntityId _targetNodeId;
        /// <summary>
        /// Backing field for the StereoTypeId property.
        /// </summary>
        private EntityId _stereoTypeId;
        /// <summary>
        /// Backing field for the SourceNodeIntermediaryId property.
        /// </summary>
        private string _sourceNodeIntermediaryId;
        /// <summary>
        /// Backing field for the TargetNodeIntermediaryId property.
        /// </summary>
        private string _targetNodeIntermediaryId;
        /// <summary>
        /// Backing field for the ContextRuleApplication property.
        /// </summary>
        private global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationRelationshipViewModel _contextRuleApplication;
        /// <summary>
        /// Backing field for the <see cref="LinkEdgeLabelView"/> property.
        /// </summary>
        /// <remarks>
        /// This is a read-only property.
        /// </remarks>
        private global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel _linkEdgeLabelView;

        /// <summary>
        /// The viewmodel's semantic element, which is the <c>ContextRuleApplication</c>.
        /// </summary>
        public override global::Ixtevo.RiaFramework.RiaViewModel.ViewModel SemanticElement 
        { 
            // Returns the relationship view model itself, so the diagram element and its meaning
            // stay one object rather than a copy.
            get { return ContextRuleApplication; }
            // The cast throws InvalidCastException for any value that is not a
            // ContextRuleApplicationRelationshipViewModel; null passes through and clears the
            // relationship.
            set { ContextRuleApplication = (global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationRelationshipViewModel)value; } 
        }
                
        /// <summary>
        /// Accessor for the property <c>IsEdgeLabelVisible</c>.
        /// </summary>
        public override bool IsEdgeLabelVisible 
        { 
            get
            {
                return _isEdgeLabelVisible;
            }
            set
            {
                // Doubles and booleans are compared with !=. For a double, NaN never equals
                // itself, so assigning NaN again always re-validates and raises a change.
                if (_isEdgeLabelVisible != value)
                {
                    bool old = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>IsSourceLabelVisible</c>.
        /// </summary>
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
                    bool old = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsSourceLabelVisible");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>IsTargetLabelVisible</c>.
        /// </summary>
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
                    bool old = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>WaypointsAsString</c>.
        /// </summary>
        public override string WaypointsAsString 
        { 
            get
            {
                return _waypointsAsString;
            }
            set
            {
                // C# compares strings by value, so an equal string from another source raises no
                // change.
                if (_waypointsAsString != value)
                {
                    string old = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>EdgeLabelX</c>.
        /// </summary>
        public override double EdgeLabelX 
        { 
            get
            {
                return _edgeLabelX;
            }
            set
            {
                // A NaN position is never equal to the stored one, so each assignment of NaN
                // counts as a change.
                if (_edgeLabelX != value)
                {
                    double old = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelX");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>EdgeLabelY</c>.
        /// </summary>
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
                    double old = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelY");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>SourceLabelX</c>.
        /// </summary>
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
                    double old = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged("SourceLabelX");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>SourceLabelY</c>.
        /// </summary>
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
                    double old = _sourceLabelY;
                    _sourceLabelY = value;
                    Validate();
                    FirePropertyChanged("SourceLabelY");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>TargetLabelX</c>.
        /// </summary>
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
                    double old = _targetLabelX;
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged("TargetLabelX");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>TargetLabelY</c>.
        /// </summary>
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
                    double old = _targetLabelY;
                    _targetLabelY = value;
                    Validate();
                    FirePropertyChanged("TargetLabelY");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>SourceLabelAnchor</c>.
        /// </summary>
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
                    LabelAnchorKind old = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>TargetLabelAnchor</c>.
        /// </summary>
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
                    LabelAnchorKind old = _targetLabelAnchor;
                    _targetLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("TargetLabelAnchor");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>EdgeLabelAnchor</c>.
        /// </summary>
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
                    LabelAnchorKind old = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>CurrentEdgeJoinKind</c>.
        /// </summary>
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
                    EdgeJoinKind old = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>StereoTypeName</c>.
        /// </summary>
        public string StereoTypeName 
        {
            get
            {
                return _stereoTypeName;
            } 
            // Unlike the other setters, this one raises the change without calling Validate.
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
        /// Accessor for the property <c>SourceNodeId</c>.
        /// </summary>
        public override EntityId SourceNodeId 
        { 
            get
            {
                return _sourceNodeId;
            }
            set
            {
                // Identifier setters always store the new value and run validation, even when it
                // equals the old one.
                var old = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                // Change is raised only when the identity differs ignoring version. An identifier
                // that differs only in version is stored silently. Null to null raises nothing;
                // null to a value always raises.
                if ((old == null && _sourceNodeId != null) || (old != null && !old.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>TargetNodeId</c>.
        /// </summary>
        public override EntityId TargetNodeId 
        { 
            get
            {
                return _targetNodeId;
            }
            set
            {
                // Same rule as SourceNodeId: stored and validated always, announced only on a
                // version-insensitive change or on leaving null.
                var old = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if ((old == null && _targetNodeId != null) || (old != null && !old.EqualsIgnoreVersion(_targetNodeId)))
                {
                    FirePropertyChanged("TargetNodeId");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>StereoTypeId</c>.
        /// </summary>
        public EntityId StereoTypeId 
        { 
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // Same rule as SourceNodeId: stored and validated always, announced only on a
                // version-insensitive change or on leaving null.
                var old = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((old == null && _stereoTypeId != null) || (old != null && !old.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>SourceNodeIntermediaryId</c>.
        /// </summary>
        public override string SourceNodeIntermediaryId 
        { 
            get
            {
                return _sourceNodeIntermediaryId;
            }
            set
            {
                // Compared by string value; moving between null and empty text counts as a change.
                if (_sourceNodeIntermediaryId != value)
                {
                    string old = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>TargetNodeIntermediaryId</c>.
        /// </summary>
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
                    string old = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }
        
        /// <summary>
        /// Accessor for the property <c>ContextRuleApplication</c>.
        /// </summary>
        public ContextRuleApplicationRelationshipViewModel ContextRuleApplication 
        {
            get
            {
                return _contextRuleApplication;
            } 
            set
            {
                // Compared by reference, so a distinct but equal instance still replaces the field
                // and is re-parented to this link.
                if (!ReferenceEquals(_contextRuleApplication, value))
                {
                    _contextRuleApplication = value;
                    if(_contextRuleApplication != null)
                    {
                        // Reparenting keeps the relationship's parent pointing at this link; a
                        // null value leaves no parent to update.
                        _contextRuleApplication.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ContextRuleApplication");
                }
            }
        }
        
        /// <summary>
        /// Performs validation of the view model object and all its children.
        /// </summary>
        protected override void Validate()
        {
            // Runs every property check in turn. Each setter calls this, so one property change
            // rechecks all properties.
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
            ValidateContextRuleApplication();
            ValidateLinkEdgeLabelView();
        }
        
        /// <summary>
        /// Performs validation of the <c>SemanticElement</c> property.
        /// </summary>
        private void ValidateSemanticElement()
        {
            // A null message is passed for this property on every run.
            string message = null;
            SetValidationError("SemanticElement", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>IsEdgeLabelVisible</c> property.
        /// </summary>
        private void ValidateIsEdgeLabelVisible()
        {
            string message = null;
            SetValidationError("IsEdgeLabelVisible", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>IsSourceLabelVisible</c> property.
        /// </summary>
        private void ValidateIsSourceLabelVisible()
        {
            string message = null;
            SetValidationError("IsSourceLabelVisible", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>IsTargetLabelVisible</c> property.
        /// </summary>
        private void ValidateIsTargetLabelVisible()
        {
            string message = null;
            SetValidationError("IsTargetLabelVisible", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>WaypointsAsString</c> property.
        /// </summary>
        private void ValidateWaypointsAsString()
        {
            string message = null;
            SetValidationError("WaypointsAsString", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>EdgeLabelX</c> property.
        /// </summary>
        private void ValidateEdgeLabelX()
        {
            string message = null;
            SetValidationError("EdgeLabelX", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>EdgeLabelY</c> property.
        /// </summary>
        private void ValidateEdgeLabelY()
        {
            string message = null;
            SetValidationError("EdgeLabelY", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>SourceLabelX</c> property.
        /// </summary>
        private void ValidateSourceLabelX()
        {
            string message = null;
            SetValidationError("SourceLabelX", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>SourceLabelY</c> property.
        /// </summary>
        private void ValidateSourceLabelY()
        {
            string message = null;
            SetValidationError("SourceLabelY", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>TargetLabelX</c> property.
        /// </summary>
        private void ValidateTargetLabelX()
        {
            string message = null;
            SetValidationError("TargetLabelX", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>TargetLabelY</c> property.
        /// </summary>
        private void ValidateTargetLabelY()
        {
            string message = null;
            SetValidationError("TargetLabelY", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>SourceLabelAnchor</c> property.
        /// </summary>
        private void ValidateSourceLabelAnchor()
        {
            string message = null;
            SetValidationError("SourceLabelAnchor", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>TargetLabelAnchor</c> property.
        /// </summary>
        private void ValidateTargetLabelAnchor()
        {
            string message = null;
            SetValidationError("TargetLabelAnchor", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>EdgeLabelAnchor</c> property.
        /// </summary>
        private void ValidateEdgeLabelAnchor()
        {
            string message = null;
            SetValidationError("EdgeLabelAnchor", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>CurrentEdgeJoinKind</c> property.
        /// </summary>
        private void ValidateCurrentEdgeJoinKind()
        {
            string message = null;
            SetValidationError("CurrentEdgeJoinKind", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>StereoTypeName</c> property.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string message = null;
            SetValidationError("StereoTypeName", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>SourceNodeId</c> property.
        /// </summary>
        private void ValidateSourceNodeId()
        {
            string message = null;
            SetValidationError("SourceNodeId", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>TargetNodeId</c> property.
        /// </summary>
        private void ValidateTargetNodeId()
        {
            string message = null;
            SetValidationError("TargetNodeId", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>StereoTypeId</c> property.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string message = null;
            SetValidationError("StereoTypeId", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>SourceNodeIntermediaryId</c> property.
        /// </summary>
        private void ValidateSourceNodeIntermediaryId()
        {
            string message = null;
            SetValidationError("SourceNodeIntermediaryId", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>TargetNodeIntermediaryId</c> property.
        /// </summary>
        private void ValidateTargetNodeIntermediaryId()
        {
            string message = null;
            SetValidationError("TargetNodeIntermediaryId", message);
        }
        
        /// <summary>
        /// Performs validation of the <c>ContextRuleApplication</c> property.
        /// </summary>
        private void ValidateContextRuleApplication()
        {
            string message = null;
            SetValidationError("ContextRuleApplication", message);
        }
        
        /// <summary>
        /// Gets the children of this object.
        /// </summary>
        /// <returns>The list of children objects.</returns>
        protected override List<ViewModel> GetChildren()
        {
            // The base list is extended in place. A null relationship or label field is still
            // added, so the list can contain nulls.
            List<ViewModel> children = base.GetChildren();
            children.Add(_contextRuleApplication);
            children.Add(_linkEdgeLabelView);
            return children;
        }
        
        /// <summary>
        /// Adds the given child view model object to this object.
        /// </summary>
        /// <param name="childViewModel">The child <see cref="ViewModel"/> object.</param>
        /// <param name="propertyName">The name of the property in the view model corresponding to the new child <see cref="ViewModel"/> object.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Assigns the fields directly rather than through the setters, so adding a child runs
            // no validation and raises no property change.
            if (propertyName == "ContextRuleApplication")
            {
                _contextRuleApplication = (global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationRelationshipViewModel)childViewModel;
            }
            else if (propertyName == "LinkEdgeLabelView")
            {
                _linkEdgeLabelView = (global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel)childViewModel;
            }
            else
            {
                // Names other than the two children handled here go to the base class unchanged.
                base.AddChild(childViewModel, propertyName);
            }
            // Every added child is parented to this link, including those the base class stored. A
            // null child throws here.
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// Copies properties from a given <see cref="ContextRuleApplicationLinkViewData"/>.
        /// </summary>
        /// <param name="viewData">The <see cref="ContextRuleApplicationLinkViewData"/> to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException when given view data of another type.
            var contextRuleApplicationLinkViewData = (ContextRuleApplicationLinkViewData)viewData;
            // Each assignment goes through its setter, so loading validates once per property and
            // may raise one change per value that differs.
            IsEdgeLabelVisible = contextRuleApplicationLinkViewData.IsEdgeLabelVisible;
            IsSourceLabelVisible = contextRuleApplicationLinkViewData.IsSourceLabelVisible;
            IsTargetLabelVisible = contextRuleApplicationLinkViewData.IsTargetLabelVisible;
            WaypointsAsString = contextRuleApplicationLinkViewData.WaypointsAsString;
            EdgeLabelX = contextRuleApplicationLinkViewData.EdgeLabelX;
            EdgeLabelY = contextRuleApplicationLinkViewData.EdgeLabelY;
            SourceLabelX = contextRuleApplicationLinkViewData.SourceLabelX;
            SourceLabelY = contextRuleApplicationLinkViewData.SourceLabelY;
            TargetLabelX = contextRuleApplicationLinkViewData.TargetLabelX;
            TargetLabelY = contextRuleApplicationLinkViewData.TargetLabelY;
            SourceLabelAnchor = contextRuleApplicationLinkViewData.SourceLabelAnchor;
            TargetLabelAnchor = contextRuleApplicationLinkViewData.TargetLabelAnchor;
            EdgeLabelAnchor = contextRuleApplicationLinkViewData.EdgeLabelAnchor;
            CurrentEdgeJoinKind = contextRuleApplicationLinkViewData.CurrentEdgeJoinKind;
            // The setter is internal, so stored data is the normal way this value reaches the view
            // model. It performs no validation.
            StereoTypeName = contextRuleApplicationLinkViewData.StereoTypeName;
            // Under the identifier rule, a stored identifier that differs only in version replaces
            // the current one without a change notification.
            SourceNodeId = contextRuleApplicationLinkViewData.SourceNodeId;
            TargetNodeId = contextRuleApplicationLinkViewData.TargetNodeId;
            StereoTypeId = contextRuleApplicationLinkViewData.StereoTypeId;
            SourceNodeIntermediaryId = contextRuleApplicationLinkViewData.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = contextRuleApplicationLinkViewData.TargetNodeIntermediaryId;
            // The factory is given this link as owner, so a reused or new child view model is tied
            // to this link. A missing relationship in the data clears the property.
            ContextRuleApplication = contextRuleApplicationLinkViewData.ContextRuleApplication == null ? null : ViewModelFactory.GetOrCreate<global::Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.ContextRuleApplicationRelationshipViewModel>(this, contextRuleApplicationLinkViewData.ContextRuleApplication);
            // This is the only place the label view is set from outside the class, because its
            // setter is private.
            LinkEdgeLabelView = contextRuleApplicationLinkViewData.LinkEdgeLabelView == null ? null : ViewModelFactory.GetOrCreate<global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel>(this, contextRuleApplicationLinkViewData.LinkEdgeLabelView);
            // Writes the intermediary identifiers back after all setters have run, so the stored
            // data holds the same values the view model ended with.
            contextRuleApplicationLinkViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            contextRuleApplicationLinkViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }
        
        /// <summary>
        /// Copies properties to a <see cref="ContextRuleApplicationLinkViewData"/>.
        /// </summary>
        /// <param name="viewData">The <see cref="ContextRuleApplicationLinkViewData"/> to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Throws InvalidCastException when given view data of another type.
            var contextRuleApplicationLinkViewData = (ContextRuleApplicationLinkViewData)viewData;
            contextRuleApplicationLinkViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
            contextRuleApplicationLinkViewData.IsSourceLabelVisible = IsSourceLabelVisible;
            contextRuleApplicationLinkViewData.IsTargetLabelVisible = IsTargetLabelVisible;
            contextRuleApplicationLinkViewData.WaypointsAsString = WaypointsAsString;
            contextRuleApplicationLinkViewData.EdgeLabelX = EdgeLabelX;
            contextRuleApplicationLinkViewData.EdgeLabelY = EdgeLabelY;
            contextRuleApplicationLinkViewData.SourceLabelX = SourceLabelX;
            contextRuleApplicationLinkViewData.SourceLabelY = SourceLabelY;
            contextRuleApplicationLinkViewData.TargetLabelX = TargetLabelX;
            contextRuleApplicationLinkViewData.TargetLabelY = TargetLabelY;
            contextRuleApplicationLinkViewData.SourceLabelAnchor = SourceLabelAnchor;
            contextRuleApplicationLinkViewData.TargetLabelAnchor = TargetLabelAnchor;
            contextRuleApplicationLinkViewData.EdgeLabelAnchor = EdgeLabelAnchor;
            contextRuleApplicationLinkViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            contextRuleApplicationLinkViewData.SourceNodeId = SourceNodeId;
            contextRuleApplicationLinkViewData.TargetNodeId = TargetNodeId;
            contextRuleApplicationLinkViewData.StereoTypeId = StereoTypeId;
            // The relationship is exported as its own view data. A null relationship stores null.
            contextRuleApplicationLinkViewData.ContextRuleApplication = ContextRuleApplication == null ? null : ContextRuleApplication.GetViewData<ContextRuleApplicationRelationshipViewData>();
            contextRuleApplicationLinkViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            contextRuleApplicationLinkViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }
        
        /// <summary>
        /// Finds the entity IDs in this object and all child objects.
        /// </summary>
        /// <returns>The list of entities.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Ids are produced lazily in a fixed order: own entity, source node, target node,
            // stereotype. Null ids are skipped, so an unlinked edge yields fewer items.
            if(EntityId != null)
            {
                yield return EntityId;
            }
            if(SourceNodeId != null) 
            {
                yield return SourceNodeId;
            }
            if(TargetNodeId != null) 
            {
                yield return TargetNodeId;
            }
            if(StereoTypeId != null) 
            {
                yield return StereoTypeId;
            }
        }
        
        /// <summary>
        /// Accessor for the <see cref="LinkEdgeLabelView"/> property.
        /// </summary>
        public global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel LinkEdgeLabelView 
        {
            get
            {
                return _linkEdgeLabelView;
            } 
            // Private, so outside code changes the label view only through loading from view data
            // or through AddChild.
            private set
            {
                // Compared by reference; assigning the same instance again does nothing, and a new
                // instance is re-parented to this link.
                if (!ReferenceEquals(_linkEdgeLabelView, value))
                {
                    _linkEdgeLabelView = value;
                    if(_linkEdgeLabelView != null)
                    {
                        _linkEdgeLabelView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("LinkEdgeLabelView");
                }
            }
        }
        
        /// <summary>
        /// Performs validation of the <c>LinkEdgeLabelView</c> property.
        /// </summary>
        private void ValidateLinkEdgeLabelView()
        {
            string message = null;
            SetValidationError("LinkEdgeLabelView", message);
        }
    }
}
