/*
 * Holds the editable state of a depends edge between two class nodes in a diagram. That state
 * covers visibility, position and anchor for the edge, source and target labels, the waypoint
 * string, the join kind, end node and intermediary ids, a stereotype name and id, and two child
 * view models for the relationship and the edge label. Every public setter stores the value,
 * reruns the full Validate pass and then raises a change event named after the property.
 * CopyFromViewData fills the model through those setters from
 * ClassDependsRelationshipLinkViewData, and CopyToViewData writes it back. GetObservedEntityIds
 * reports which entities the edge follows.
 */
#region using

using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

#endregion

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    #region ViewModelClassDeclaration

    /// <summary>
    /// Diagram edge view model for a depends link between two class nodes; it holds label layout,
    /// waypoints, end nodes, stereotype and the semantic relationship shown by the edge.
    /// </summary>
    [ViewModel(typeof(ClassDependsRelationshipLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ClassDependsRelationshipLinkViewModel : GraphEdgeViewModel
    {
        #region Constructors

        /// <summary>
        /// The constructor sets nothing, so every field starts at its type default until
        /// CopyFromViewData or the setters fill it.
        /// </summary>
        public ClassDependsRelationshipLinkViewModel()
        {
        }

        #endregion

        #region Properties and Validation

        /// <summary>
        /// The edge label starts hidden. This setter shows the sequence the other value setters
        /// repeat: compare, store, Validate, then notify, so no event fires before the validation
        /// state is refreshed.
        /// </summary>
        private bool _isEdgeLabelVisible;
        public override bool IsEdgeLabelVisible
        {
            get { return _isEdgeLabelVisible; }
            set
            {
                if (_isEdgeLabelVisible != value)
                {
                    // oldValue is captured but never read in this setter.
                    bool oldValue = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }

        /// <summary>
        /// The source, target and edge label flags are independent, so any one of the three labels
        /// can be shown or hidden alone.
        /// </summary>
        private bool _isSourceLabelVisible;
        public override bool IsSourceLabelVisible
        {
            get { return _isSourceLabelVisible; }
            set
            {
                if (_isSourceLabelVisible != value)
                {
                    bool oldValue = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsSourceLabelVisible");
                }
            }
        }

        private bool _isTargetLabelVisible;
        public override bool IsTargetLabelVisible
        {
            get { return _isTargetLabelVisible; }
            set
            {
                if (_isTargetLabelVisible != value)
                {
                    bool oldValue = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }

        private string _waypointsAsString;
        /// <summary>
        /// Waypoints are held as one string; equality is ordinal string comparison, so any change
        /// in formatting counts as a change.
        /// </summary>
        public override string WaypointsAsString
        {
            get { return _waypointsAsString; }
            set
            {
                if (_waypointsAsString != value)
                {
                    string oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }

        /// <summary>
        /// Label coordinates start at 0.0, and each axis has its own setter, so moving a label
        /// diagonally raises two events and runs Validate twice.
        /// </summary>
        private double _edgeLabelX;
        public override double EdgeLabelX
        {
            get { return _edgeLabelX; }
            set
            {
                // Exact double comparison: a setter call with the same value is silent, and a NaN
                // value never compares equal, so it notifies on every assignment.
                if (_edgeLabelX != value)
                {
                    double oldValue = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelX");
                }
            }
        }

        private double _edgeLabelY;
        public override double EdgeLabelY
        {
            get { return _edgeLabelY; }
            set
            {
                if (_edgeLabelY != value)
                {
                    double oldValue = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelY");
                }
            }
        }

        /// <summary>
        /// The source label position follows the same exact-comparison and notify rules as
        /// EdgeLabelX.
        /// </summary>
        private double _sourceLabelX;
        public override double SourceLabelX
        {
            get { return _sourceLabelX; }
            set
            {
                if (_sourceLabelX != value)
                {
                    double oldValue = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged("SourceLabelX");
                }
            }
        }

        private double _sourceLabelY;
        public override double SourceLabelY
        {
            get { return _sourceLabelY; }
            set
            {
                if (_sourceLabelY != value)
                {
                    double oldValue = _sourceLabelY;
                    _sourceLabelY = value;
                    Validate();
                    FirePropertyChanged("SourceLabelY");
                }
            }
        }

        /// <summary>
        /// The target label position follows the same rules as the source label pair.
        /// </summary>
        private double _targetLabelX;
        public override double TargetLabelX
        {
            get { return _targetLabelX; }
            set
            {
                if (_targetLabelX != value)
                {
                    double oldValue = _targetLabelX;
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged("TargetLabelX");
                }
            }
        }

        private double _targetLabelY;
        public override double TargetLabelY
        {
            get { return _targetLabelY; }
            set
            {
                if (_targetLabelY != value)
                {
                    double oldValue = _targetLabelY;
                    _targetLabelY = value;
                    Validate();
                    FirePropertyChanged("TargetLabelY");
                }
            }
        }

        /// <summary>
        /// Anchors are enum values compared by value, and each starts at the enum's default member.
        /// </summary>
        private LabelAnchorKind _sourceLabelAnchor;
        public override LabelAnchorKind SourceLabelAnchor
        {
            get { return _sourceLabelAnchor; }
            set
            {
                if (_sourceLabelAnchor != value)
                {
                    LabelAnchorKind oldValue = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }

        private LabelAnchorKind _targetLabelAnchor;
        public override LabelAnchorKind TargetLabelAnchor
        {
            get { return _targetLabelAnchor; }
            set
            {
                if (_targetLabelAnchor != value)
                {
                    LabelAnchorKind oldValue = _targetLabelAnchor;
                    _targetLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("TargetLabelAnchor");
                }
            }
        }

        private LabelAnchorKind _edgeLabelAnchor;
        public override LabelAnchorKind EdgeLabelAnchor
        {
            get { return _edgeLabelAnchor; }
            set
            {
                if (_edgeLabelAnchor != value)
                {
                    LabelAnchorKind oldValue = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }

        /// <summary>
        /// The join kind uses the same compare, store, validate and notify sequence and starts at
        /// the default EdgeJoinKind member.
        /// </summary>
        private EdgeJoinKind _currentEdgeJoinKind;
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            set
            {
                if (_currentEdgeJoinKind != value)
                {
                    EdgeJoinKind oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }

        /// <summary>
        /// The stereotype name starts null; the ordinal comparison treats null and empty text as
        /// different, so switching between them notifies.
        /// </summary>
        private string _stereoTypeName;
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Internal setter with no Validate call, so only code in this assembly sets it and
            // that does not trigger the full validation pass.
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
        /// End node ids start null, so until they are loaded the edge observes at most its own
        /// entity id.
        /// </summary>
        private EntityId _sourceNodeId;
        public override EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            set
            {
                // Same identity-change rule as the other id setters: notify on null to non-null or
                // a different entity ignoring version, never on a version-only change.
                EntityId oldEx = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                if (oldEx == null && _sourceNodeId != null
                  || oldEx != null && !oldEx.EqualsIgnoreVersion(_sourceNodeId))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }

        private EntityId _targetNodeId;
        public override EntityId TargetNodeId
        {
            get { return _targetNodeId; }
            set
            {
                // Example: if the old and new ids name the same entity at different versions,
                // EqualsIgnoreVersion returns true, and the field takes the new version without an
                // event. Validate still runs, because it comes before the check.
                EntityId oldEx = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if (oldEx == null && _targetNodeId != null
                  || oldEx != null && !oldEx.EqualsIgnoreVersion(_targetNodeId))
                {
                    FirePropertyChanged("TargetNodeId");
                }
            }
        }

        /// <summary>
        /// The stereotype id starts null and appears in GetObservedEntityIds only once it is set.
        /// </summary>
        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            // Settable only within this assembly and, unlike the node ids, it does not run
            // Validate.
            internal set
            {
                EntityId oldEx = _stereoTypeId;
                _stereoTypeId = value;
                if (oldEx == null && _stereoTypeId != null
                  || oldEx != null && !oldEx.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// The semantic child starts null and is also reachable through SemanticElement.
        /// </summary>
        private ClassDependsRelationshipLinkSemanticViewModel _dependsRelationship;
        public ClassDependsRelationshipLinkSemanticViewModel DependsRelationship
        {
            get { return _dependsRelationship; }
            set
            {
                // Reference comparison; reassigning the same semantic instance does nothing.
                if (_dependsRelationship != value)
                {
                    _dependsRelationship = value;
                    if (null != _dependsRelationship)
                    {
                        // Parent link is set before Validate and the change event so listeners see
                        // the child already attached.
                        _dependsRelationship.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("DependsRelationship");
                }
            }
        }

        /// <summary>
        /// Outside AddChild, which writes the field directly, only CopyFromViewData uses the
        /// private setter of this label child.
        /// </summary>
        private LinkEdgeLabelViewModel _linkEdgeLabelView;
        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get { return _linkEdgeLabelView; }
            private set
            {
                // Reference comparison, as with DependsRelationship, so a distinct but equal
                // instance counts as a change.
                if (_linkEdgeLabelView != value)
                {
                    _linkEdgeLabelView = value;
                    if (null != _linkEdgeLabelView)
                    {
                        _linkEdgeLabelView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("LinkEdgeLabelView");
                }
            }
        }

        #endregion

        #region Extends ValidatingViewModel

        /// <summary>
        /// Every property check runs on each change, including those declared in the
        /// GraphEdgeViewModel region below.
        /// </summary>
        protected override void Validate()
        {
            // Each check overwrites the error stored under its own property name, so the order of
            // calls does not affect the result.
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
            ValidateDependsRelationship();
            ValidateLinkEdgeLabelView();
            ValidateSemanticElement();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
        }

        /// <summary>
        /// A null message records no error for this property, and every check below has the same
        /// shape.
        /// </summary>
        private void ValidateIsEdgeLabelVisible()
            {
            string message = null;
            SetValidationError("IsEdgeLabelVisible", message);
            }

        private void ValidateIsSourceLabelVisible()
            {
            string message = null;
            SetValidationError("IsSourceLabelVisible", message);
            }

        private void ValidateIsTargetLabelVisible()
            {
            string message = null;
            SetValidationError("IsTargetLabelVisible", message);
            }

        private void ValidateWaypointsAsString()
            {
            string message = null;
            SetValidationError("WaypointsAsString", message);
            }

        private void ValidateEdgeLabelX()
            {
            string message = null;
            SetValidationError("EdgeLabelX", message);
            }

        private void ValidateEdgeLabelY()
            {
            string message = null;
            SetValidationError("EdgeLabelY", message);
            }

        private void ValidateSourceLabelX()
            {
            string message = null;
            SetValidationError("SourceLabelX", message);
            }

        private void ValidateSourceLabelY()
            {
            string message = null;
            SetValidationError("SourceLabelY", message);
            }

        private void ValidateTargetLabelX()
            {
            string message = null;
            SetValidationError("TargetLabelX", message);
            }

        private void ValidateTargetLabelY()
            {
            string message = null;
            SetValidationError("TargetLabelY", message);
            }

        private void ValidateSourceLabelAnchor()
            {
            string message = null;
            SetValidationError("SourceLabelAnchor", message);
            }

        private void ValidateTargetLabelAnchor()
            {
            string message = null;
            SetValidationError("TargetLabelAnchor", message);
            }

        private void ValidateEdgeLabelAnchor()
            {
            string message = null;
            SetValidationError("EdgeLabelAnchor", message);
            }

        private void ValidateCurrentEdgeJoinKind()
            {
            string message = null;
            SetValidationError("CurrentEdgeJoinKind", message);
            }

        private void ValidateStereoTypeName()
            {
            string message = null;
            SetValidationError("StereoTypeName", message);
            }

        private void ValidateSourceNodeId()
            {
            string message = null;
            SetValidationError("SourceNodeId", message);
            }

        private void ValidateTargetNodeId()
            {
            string message = null;
            SetValidationError("TargetNodeId", message);
            }

        private void ValidateStereoTypeId()
            {
            string message = null;
            SetValidationError("StereoTypeId", message);
            }

        private void ValidateDependsRelationship()
            {
            string message = null;
            SetValidationError("DependsRelationship", message);
            }

        private void ValidateLinkEdgeLabelView()
            {
            string message = null;
            SetValidationError("LinkEdgeLabelView", message);
            }

        #endregion

        #region Extends ViewModel

        /// <summary>
        /// The semantic child is added even when null, so the list may contain a null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // Base children come first, followed by the relationship and the label view model in
            // that order.
            List<ViewModel> result = base.GetChildren();
            result.Add(_dependsRelationship);
            result.Add(_linkEdgeLabelView);
            return result;
        }

        /// <summary>
        /// Sets the field directly without the setter's validation or change event; other names
        /// fall through to the base edge model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Property names must match exactly and case-sensitively; any other name goes to
            // GraphEdgeViewModel.AddChild.
            if (propertyName == "DependsRelationship")
            {
                _dependsRelationship = (ClassDependsRelationshipLinkSemanticViewModel)childViewModel;
            }
            else if (propertyName == "LinkEdgeLabelView")
            {
                _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // This line runs in every branch, so childViewModel must be non-null.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loading goes through each setter, so one call may raise many change events and rerun
        /// Validate many times.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException if it is handed view data of any other type.
            ClassDependsRelationshipLinkViewData viewModelViewData = (ClassDependsRelationshipLinkViewData)viewData;

            // Visibility flags are copied first. Each changed flag fires its event at once, while
            // the later properties still hold their previous values.
            IsEdgeLabelVisible = viewModelViewData.IsEdgeLabelVisible;

            IsSourceLabelVisible = viewModelViewData.IsSourceLabelVisible;

            IsTargetLabelVisible = viewModelViewData.IsTargetLabelVisible;

            WaypointsAsString = viewModelViewData.WaypointsAsString;

            EdgeLabelX = viewModelViewData.EdgeLabelX;

            EdgeLabelY = viewModelViewData.EdgeLabelY;

            SourceLabelX = viewModelViewData.SourceLabelX;

            SourceLabelY = viewModelViewData.SourceLabelY;

            TargetLabelX = viewModelViewData.TargetLabelX;

            TargetLabelY = viewModelViewData.TargetLabelY;

            SourceLabelAnchor = viewModelViewData.SourceLabelAnchor;

            TargetLabelAnchor = viewModelViewData.TargetLabelAnchor;

            EdgeLabelAnchor = viewModelViewData.EdgeLabelAnchor;

            CurrentEdgeJoinKind = viewModelViewData.CurrentEdgeJoinKind;

            // StereoTypeName and StereoTypeId are read from view data but never written back in
            // CopyToViewData.
            StereoTypeName = viewModelViewData.StereoTypeName;

            // Node ids are assigned after the label and stereotype values, and each id setter runs
            // Validate even when the id does not change.
            SourceNodeId = viewModelViewData.SourceNodeId;

            TargetNodeId = viewModelViewData.TargetNodeId;

            StereoTypeId = viewModelViewData.StereoTypeId;

            // The intermediary id setters are overrides declared later in this class and use
            // ordinal string comparison.
            SourceNodeIntermediaryId = viewModelViewData.SourceNodeIntermediaryId;

            TargetNodeIntermediaryId = viewModelViewData.TargetNodeIntermediaryId;

            // The semantic child is created or reused with this edge as owner; null in the view
            // data clears it.
            DependsRelationship = (viewModelViewData.DependsRelationship != null)
               ? ViewModelFactory.GetOrCreate<ClassDependsRelationshipLinkSemanticViewModel>(this, viewModelViewData.DependsRelationship)
               : null;

            // The label child is loaded last, using this edge as the owner for the factory lookup,
            // and null in the view data clears it.
            LinkEdgeLabelView = (viewModelViewData.LinkEdgeLabelView != null)
               ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, viewModelViewData.LinkEdgeLabelView)
               : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Throws InvalidCastException for any other view data type; the given object is filled
            // in place.
            ClassDependsRelationshipLinkViewData viewModelViewData = (ClassDependsRelationshipLinkViewData)viewData;

            viewModelViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;

            viewModelViewData.IsSourceLabelVisible = IsSourceLabelVisible;

            viewModelViewData.IsTargetLabelVisible = IsTargetLabelVisible;

            viewModelViewData.WaypointsAsString = WaypointsAsString;

            viewModelViewData.EdgeLabelX = EdgeLabelX;

            viewModelViewData.EdgeLabelY = EdgeLabelY;

            viewModelViewData.SourceLabelX = SourceLabelX;

            viewModelViewData.SourceLabelY = SourceLabelY;

            viewModelViewData.TargetLabelX = TargetLabelX;

            viewModelViewData.TargetLabelY = TargetLabelY;

            viewModelViewData.SourceLabelAnchor = SourceLabelAnchor;

            viewModelViewData.TargetLabelAnchor = TargetLabelAnchor;

            viewModelViewData.EdgeLabelAnchor = EdgeLabelAnchor;

            viewModelViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;

            // Node ids are written exactly as held, null included.
            viewModelViewData.SourceNodeId = SourceNodeId;

            viewModelViewData.TargetNodeId = TargetNodeId;

            // The relationship child is converted to its own view data, or null when absent.
            viewModelViewData.DependsRelationship = (DependsRelationship != null) ? DependsRelationship.GetViewData<ClassDependsRelationshipLinkSemanticViewData>() : null;

            viewModelViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;

            viewModelViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;

            // The label child is written last, in the same way.
            viewModelViewData.LinkEdgeLabelView = (LinkEdgeLabelView != null) ? LinkEdgeLabelView.GetViewData<LinkEdgeLabelViewData>() : null;
        }

        /// <summary>
        /// Observes the edge itself, both end nodes and the stereotype, skipping nulls; the
        /// intermediary ids are strings and never appear here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A lazy iterator: the ids are read on each enumeration, so callers see the current
            // values rather than a snapshot taken when the method was called.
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

        #endregion

        #region Extends GraphEdgeViewModel

        /// <summary>
        /// Exposes the typed relationship through the base edge contract. Assigning a value of any
        /// other view model type throws InvalidCastException; null passes the cast and clears the
        /// relationship.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get { return DependsRelationship; }
            set { DependsRelationship = (ClassDependsRelationshipLinkSemanticViewModel)value; }
        }

        /// <summary>
        /// SemanticElement shares its value with DependsRelationship but records its validation
        /// under its own key.
        /// </summary>
        private void ValidateSemanticElement()
            {
            string message = null;
            SetValidationError("SemanticElement", message);
            }

        /// <summary>
        /// The intermediary ids are strings compared ordinally, unlike the EntityId node ids, which
        /// ignore version.
        /// </summary>
        private string _sourceNodeIntermediaryId;
        public override string SourceNodeIntermediaryId
            {
            get { return _sourceNodeIntermediaryId; }
            set
                {
                    // Ordinal comparison, so null and empty text are different values and
                    // switching between them notifies.
                    if (_sourceNodeIntermediaryId != value)
                    {
                        string oldValue = _sourceNodeIntermediaryId;
                        _sourceNodeIntermediaryId = value;
                        Validate();
                        FirePropertyChanged("SourceNodeIntermediaryId");
                    }
                }
            }

        /// <summary>
        /// The target intermediary id follows the same rules as the source one.
        /// </summary>
        private string _targetNodeIntermediaryId;
        public override string TargetNodeIntermediaryId
            {
            get { return _targetNodeIntermediaryId; }
            set
                {
                    if (_targetNodeIntermediaryId != value)
                    {
                        string oldValue = _targetNodeIntermediaryId;
                        _targetNodeIntermediaryId = value;
                        Validate();
                        FirePropertyChanged("TargetNodeIntermediaryId");
                    }
                }
            }

        /// <summary>
        /// Both intermediary checks run last in Validate and record no error.
        /// </summary>
        private void ValidateSourceNodeIntermediaryId()
            {
            string message = null;
            SetValidationError("SourceNodeIntermediaryId", message);
            }

        private void ValidateTargetNodeIntermediaryId()
            {
            string message = null;
            SetValidationError("TargetNodeIntermediaryId", message);
            }

        #endregion
    }
    #endregion
}
