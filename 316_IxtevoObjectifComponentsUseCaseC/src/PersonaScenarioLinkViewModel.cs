/*
 * Models one persona-scenario link drawn as a diagram edge: label visibility, positions and
 * anchors, waypoints, join kind, end node ids, intermediary ids, a cached stereo-type, and two
 * child view models, the semantic link PersonaScenarioRshp (also exposed as SemanticElement) and
 * an edge label view. CopyFromViewData loads scalars through their setters, then gets the children
 * from ViewModelFactory; CopyToViewData writes values back. The child setters and AddChild make
 * this edge the parent of each child, and GetChildren adds both to the base list. Every setter
 * except StereoTypeName calls Validate, which re-checks all 23 entries.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(PersonaScenarioLinkViewData))]
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettings(Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic)]
    public class PersonaScenarioLinkViewModel : GraphEdgeViewModel
    {
        #region PRIVATE_MEMBERS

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
        /// The two node ids are stored as EntityId and compared ignoring version in their setters,
        /// unlike the intermediary ids below, which are plain strings compared by value.
        /// </summary>
        private EntityId _targetNodeId;
        private EntityId _sourceNodeId;
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        /// <summary>
        /// Semantic child, set either through PersonaScenarioRshp, which validates and notifies, or
        /// directly by AddChild, which only links the parent.
        /// </summary>
        private PersonaScenarioLinkSemanticViewModel _personaScenarioRshp;
        
        /// <summary>
        /// caches the name of the stereo-type
        /// </summary>
        private string _stereoTypeName;

        /// <summary>
        /// caches the ID of the stereo-type
        /// </summary>
        private EntityId _stereoTypeId;

        /// <summary>
        /// caches the view model for the <see cref="LinkEdgeLabelView"/> property.
        /// </summary>
        private Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel
            _linkEdgeLabelView;

        #endregion

        #region PUBLIC_PROPERTIES
        /// <summary>
        /// Routes the base SemanticElement to PersonaScenarioRshp; the setter casts, so a view
        /// model of another type throws InvalidCastException while null is accepted and clears the
        /// child.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get { return PersonaScenarioRshp; }
            set { PersonaScenarioRshp = (PersonaScenarioLinkSemanticViewModel)value; }
        }
        #endregion   
        #region [Constructor]
        public PersonaScenarioLinkViewModel()
        {
        }
        #endregion
        public override bool IsEdgeLabelVisible
        {
            get
            {
                return _isEdgeLabelVisible;
            }
            // Equal values are ignored, so re-applying the stored flag neither validates nor
            // notifies; the simple setters below follow the same pattern, and each event name is a
            // literal string that has to match its property name by hand.
            set
            {if (_isEdgeLabelVisible != value)
    {
    bool oldValue = _isEdgeLabelVisible;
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
            {if (_isSourceLabelVisible != value)
    {
    bool oldValue = _isSourceLabelVisible;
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
            {if (_isTargetLabelVisible != value)
    {
    bool oldValue = _isTargetLabelVisible;
    _isTargetLabelVisible = value;
    Validate();
    FirePropertyChanged("IsTargetLabelVisible");
    }
            }
        }
        public override string WaypointsAsString
        {
            get
            {
                return _waypointsAsString;
            }
            set
            {if (_waypointsAsString != value)
    {
    string oldValue = _waypointsAsString;
    _waypointsAsString = value;
    Validate();
    FirePropertyChanged("WaypointsAsString");
    }
            }
        }
        public override double EdgeLabelX
        {
            get
            {
                return _edgeLabelX;
            }
            // The double comparison is exact: setting 10.0 over 10.0 is skipped, but NaN never
            // equals itself, so assigning NaN validates and notifies every time.
            set
            {if (_edgeLabelX != value)
    {
    double oldValue = _edgeLabelX;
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
            {if (_edgeLabelY != value)
    {
    double oldValue = _edgeLabelY;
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
            {if (_sourceLabelX != value)
    {
    double oldValue = _sourceLabelX;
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
            {if (_sourceLabelY != value)
    {
    double oldValue = _sourceLabelY;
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
            {if (_targetLabelX != value)
    {
    double oldValue = _targetLabelX;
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
            {if (_targetLabelY != value)
    {
    double oldValue = _targetLabelY;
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
            // Enum values compare by their underlying value, so re-selecting the current anchor
            // does nothing.
            set
            {if (_sourceLabelAnchor != value)
    {
   LabelAnchorKind oldValue = _sourceLabelAnchor;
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
            {if (_targetLabelAnchor != value)
    {
   LabelAnchorKind oldValue = _targetLabelAnchor;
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
            {if (_edgeLabelAnchor != value)
    {
   LabelAnchorKind oldValue = _edgeLabelAnchor;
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
            {if (_currentEdgeJoinKind != value)
    {
   EdgeJoinKind oldValue = _currentEdgeJoinKind;
    _currentEdgeJoinKind = value;
    Validate();
    FirePropertyChanged("CurrentEdgeJoinKind");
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
                // The node id is always stored and validated, but the event fires only for null to
                // non-null or when EqualsIgnoreVersion reports a different entity; pointing the
                // edge at a newer version of the same node updates the field silently.
                var oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if ((oldValue == null && _targetNodeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
                {
                    FirePropertyChanged(nameof(TargetNodeId));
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
                var oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                if ((oldValue == null && _sourceNodeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged(nameof(SourceNodeId));
                }
            }
        }
        public override string SourceNodeIntermediaryId
        {
            get
            {
                return _sourceNodeIntermediaryId;
            }
            // String comparison is by value, so an equal string from another source neither
            // re-validates nor notifies.
            set
            {if (_sourceNodeIntermediaryId != value)
    {
    string oldValue = _sourceNodeIntermediaryId;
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
            {if (_targetNodeIntermediaryId != value)
    {
    string oldValue = _targetNodeIntermediaryId;
    _targetNodeIntermediaryId = value;
    Validate();
    FirePropertyChanged("TargetNodeIntermediaryId");
    }
            }
        }
       public PersonaScenarioLinkSemanticViewModel PersonaScenarioRshp
        {
            get
            {
                return _personaScenarioRshp;
            }
            set
            {
                // The change test is by reference, so a distinct instance with equal contents
                // still counts as new; a non-null child is made a child of this edge before
                // Validate runs and the notification fires.
                if (!ReferenceEquals(_personaScenarioRshp, value))
                {
                    _personaScenarioRshp = value;
                    if (!ReferenceEquals(_personaScenarioRshp, null))
                    {
                        _personaScenarioRshp.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("PersonaScenarioRshp");
                }
            }
        }
        #region PRIVATE_METHODS
        /// <summary>
        /// Runs all 23 checks on each property change, including entries for SemanticElement, the
        /// stereo-type fields and LinkEdgeLabelView; each passes a null message to
        /// SetValidationError under its property name.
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
            ValidateTargetNodeId();
            ValidateSourceNodeId();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidatePersonaScenarioRshp();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateLinkEdgeLabelView();
        }

        private void ValidateSemanticElement()
        {
            string errorMessage = null;
            SetValidationError("SemanticElement", errorMessage);
        }
        private void ValidateIsEdgeLabelVisible()
        {
            string errorMessage = null;
            SetValidationError("IsEdgeLabelVisible", errorMessage);
        }
        private void ValidateIsSourceLabelVisible()
        {
            string errorMessage = null;
            SetValidationError("IsSourceLabelVisible", errorMessage);
        }
        private void ValidateIsTargetLabelVisible()
        {
            string errorMessage = null;
            SetValidationError("IsTargetLabelVisible", errorMessage);
        }
        private void ValidateWaypointsAsString()
        {
            string errorMessage = null;
            SetValidationError("WaypointsAsString", errorMessage);
        }
        private void ValidateEdgeLabelX()
        {
            string errorMessage = null;
            SetValidationError("EdgeLabelX", errorMessage);
        }
        private void ValidateEdgeLabelY()
        {
            string errorMessage = null;
            SetValidationError("EdgeLabelY", errorMessage);
        }
        private void ValidateSourceLabelX()
        {
            string errorMessage = null;
            SetValidationError("SourceLabelX", errorMessage);
        }
        private void ValidateSourceLabelY()
        {
            string errorMessage = null;
            SetValidationError("SourceLabelY", errorMessage);
        }
        private void ValidateTargetLabelX()
        {
            string errorMessage = null;
            SetValidationError("TargetLabelX", errorMessage);
        }
        private void ValidateTargetLabelY()
        {
            string errorMessage = null;
            SetValidationError("TargetLabelY", errorMessage);
        }
        private void ValidateSourceLabelAnchor()
        {
            string errorMessage = null;
            SetValidationError("SourceLabelAnchor", errorMessage);
        }
        private void ValidateTargetLabelAnchor()
        {
            string errorMessage = null;
            SetValidationError("TargetLabelAnchor", errorMessage);
        }
        private void ValidateEdgeLabelAnchor()
        {
            string errorMessage = null;
            SetValidationError("EdgeLabelAnchor", errorMessage);
        }
        private void ValidateCurrentEdgeJoinKind()
        {
            string errorMessage = null;
            SetValidationError("CurrentEdgeJoinKind", errorMessage);
        }
        private void ValidateTargetNodeId()
        {
            string errorMessage = null;
            SetValidationError("TargetNodeId", errorMessage);
        }
        private void ValidateSourceNodeId()
        {
            string errorMessage = null;
            SetValidationError("SourceNodeId", errorMessage);
        }
        private void ValidateSourceNodeIntermediaryId()
        {
            string errorMessage = null;
            SetValidationError("SourceNodeIntermediaryId", errorMessage);
        }
        private void ValidateTargetNodeIntermediaryId()
        {
            string errorMessage = null;
            SetValidationError("TargetNodeIntermediaryId", errorMessage);
        }
        private void ValidatePersonaScenarioRshp()
        {
            string errorMessage = null;
            SetValidationError("PersonaScenarioRshp", errorMessage);
        }
        #endregion
        /// <summary>
        /// The two known children are stored straight into their fields, bypassing the setters, so
        /// neither Validate nor PropertyChanged runs; any other property name goes to the base
        /// class. The parent link at the end is set on every branch, including the base one.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "PersonaScenarioRshp")
            {
                _personaScenarioRshp = (PersonaScenarioLinkSemanticViewModel)childViewModel;
            }
            else if (propertyName == "LinkEdgeLabelView")
            {
                _linkEdgeLabelView = (Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.
                    LinkEdgeLabelViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        #region VIEWDATA_LOADING_METHOD
        /// <summary>
        /// Scalars are loaded before the children, each through its setter, so each changed value
        /// validates and raises its own notification.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if any other view data type is passed.
            var typedViewData = (PersonaScenarioLinkViewData)viewData;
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
            TargetNodeId = typedViewData.TargetNodeId;
            SourceNodeId = typedViewData.SourceNodeId;
            SourceNodeIntermediaryId = typedViewData.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = typedViewData.TargetNodeIntermediaryId;
            StereoTypeName = typedViewData.StereoTypeName;
            StereoTypeId = typedViewData.StereoTypeId;

            // A null child in the view data clears the child; otherwise
            // ViewModelFactory.GetOrCreate, given this edge and the child view data, supplies the
            // view model, and the setter then links its parent.
            PersonaScenarioRshp = typedViewData.PersonaScenarioRshp != null ?
                ViewModelFactory.GetOrCreate<PersonaScenarioLinkSemanticViewModel>(this,
                typedViewData.PersonaScenarioRshp) : null;
            // LinkEdgeLabelView has a private setter, so this load is the only place in the class
            // that sets it through the property; AddChild writes the field directly.
            LinkEdgeLabelView = (typedViewData.LinkEdgeLabelView != null
                ? ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel>(
                    this, typedViewData.LinkEdgeLabelView)
                : null);
        }
        #endregion
        #region VIEWDATA_SAVING_METHOD
        /// <summary>
        /// Writes every scalar except StereoTypeName, and of the two children only the semantic
        /// link; LinkEdgeLabelView is not written back here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (PersonaScenarioLinkViewData)viewData;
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
            typedViewData.TargetNodeId = TargetNodeId;
            typedViewData.SourceNodeId = SourceNodeId;
            typedViewData.StereoTypeId = StereoTypeId;

            // A null semantic child writes null; otherwise the child supplies its own view data
            // through GetViewData.
            typedViewData.PersonaScenarioRshp = (PersonaScenarioRshp != null
            ? PersonaScenarioRshp.GetViewData<PersonaScenarioLinkSemanticViewData>() : null);
            typedViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            typedViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }
        #endregion
        protected override List<ViewModel> GetChildren()
        {
            // The list from the base class is extended in place and returned.
            var children = base.GetChildren();

            // Both child fields are appended even when null, so callers of GetChildren may receive
            // null entries.
            children.Add(_personaScenarioRshp);
            children.Add(_linkEdgeLabelView);

            return children;
        }
        #region OBSERVED_ENTITY_IDS_METHOD
        /// <summary>
        /// Yields the edge's own EntityId, then target, source and stereo-type ids, skipping nulls;
        /// ids held by the semantic child are not included here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) { yield return EntityId; }
            if (TargetNodeId != null) { yield return TargetNodeId; }
            if (SourceNodeId != null) { yield return SourceNodeId; }
            if (StereoTypeId != null) { yield return StereoTypeId; }
        }
        #endregion

        /// <summary>
        /// Gets the cached name of the stereo-type
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // The internal setter does not call Validate and only notifies on change; the value is
            // loaded from view data but never written back.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value; 
                    FirePropertyChanged(nameof(StereoTypeName));
                    
                }
            }
        }

        /// <summary>
        /// Gets or sets the ID of the stereo-type
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // Same rule as the node ids: always stored and validated, notified only when the
                // stereo-type really differs, ignoring version.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// These two keys use nameof, so they follow a rename of the property, unlike the literal
        /// strings used by the other checks.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError(nameof(StereoTypeName), errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError(nameof(StereoTypeId), errorMessage);
        }

        public 
            Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel
            LinkEdgeLabelView
        {
            get
            {
                return _linkEdgeLabelView;
            }
            private set
            {
                // Same pattern as PersonaScenarioRshp: change test by reference, parent link for a
                // non-null value, then Validate and the notification.
                if (!ReferenceEquals(_linkEdgeLabelView, value))
                {
                    _linkEdgeLabelView = value;
                    if (!ReferenceEquals(_linkEdgeLabelView, null))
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
            string errorMessage = null;

            SetValidationError("LinkEdgeLabelView", errorMessage);
        }
    }
}
