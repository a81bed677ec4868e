/*
 * Keeps the state of a diagram edge that connects a source node to a target node, with three
 * labels (edge, source end, target end), their positions, anchors and visibility, a waypoint
 * string, a join kind and the ids of the nodes and the stereotype. State is loaded from a
 * UseCaseCommunicatesLinkViewData in CopyFromViewData and written back in CopyToViewData. Each
 * setter that sees a changed value stores it, runs the whole Validate pass and then raises a
 * property-change notification. The view model also owns up to four child view models (the
 * semantic relationship and three label views), makes itself their parent and reports them through
 * GetChildren. GetObservedEntityIds hands out the entity ids whose changes concern this edge.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels {
    /// <summary>
    /// Bound to UseCaseCommunicatesLinkViewData, the view-data type that the CopyFromViewData and
    /// CopyToViewData overrides cast their argument to.
    /// </summary>
    [ViewModel(typeof(UseCaseCommunicatesLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class UseCaseCommunicatesLinkViewModel : GraphEdgeViewModel {
        /// <summary>
        /// Sets up nothing itself; fields keep their defaults (false, 0.0, null, the first enum
        /// value) until CopyFromViewData or the setters fill them.
        /// </summary>
        public UseCaseCommunicatesLinkViewModel() {
        }

        /// <summary>
        /// Backing fields for the overridden edge properties; the properties that use them write
        /// here only when the incoming value differs.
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
        /// Entity ids for the two nodes and the stereotype; their setters compare them with
        /// EqualsIgnoreVersion, not reference equality.
        /// </summary>
        private EntityId _sourceNodeId;
        private EntityId _targetNodeId;
        private EntityId _stereoTypeId;

        public override bool IsEdgeLabelVisible {
            get => _isEdgeLabelVisible;
            set {
                // The equality guard keeps repeated assignments of the same value from running
                // Validate and notifying listeners again, which matters because CopyFromViewData
                // assigns every property on each load.
                if (_isEdgeLabelVisible != value) {
                    var _oldValue = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }

        public override bool IsSourceLabelVisible {
            get => _isSourceLabelVisible;
            set {
                if (_isSourceLabelVisible != value) {
                    var _oldValue = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsSourceLabelVisible");
                }
            }
        }

        public override bool IsTargetLabelVisible {
            get => _isTargetLabelVisible;
            set {
                if (_isTargetLabelVisible != value) {
                    var _oldValue = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }

        /// <summary>
        /// String inequality in C# compares contents, so assigning a new string instance with the
        /// same waypoint text does not run Validate or raise a notification.
        /// </summary>
        public override string WaypointsAsString {
            get => _waypointsAsString;
            set {
                if (_waypointsAsString != value) {
                    var _oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }

        public override double EdgeLabelX {
            get => _edgeLabelX;
            set {
                // Double comparison with != treats NaN as unequal to itself, so assigning NaN when
                // the field already holds NaN still runs Validate and notifies each time; 0.0 and
                // -0.0 compare equal and do not.
                if (_edgeLabelX != value) {
                    var _oldValue = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelX");
                }
            }
        }

        public override double EdgeLabelY {
            get => _edgeLabelY;
            set {
                if (_edgeLabelY != value) {
                    var _oldValue = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelY");
                }
            }
        }

        public override double SourceLabelX {
            get => _sourceLabelX;
            set {
                if (_sourceLabelX != value) {
                    var _oldValue = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged("SourceLabelX");
                }
            }
        }

        public override double SourceLabelY {
            get => _sourceLabelY;
            set {
                if (_sourceLabelY != value) {
                    var _oldValue = _sourceLabelY;
                    _sourceLabelY = value;
                    Validate();
                    FirePropertyChanged("SourceLabelY");
                }
            }
        }

        public override double TargetLabelX {
            get => _targetLabelX;
            set {
                if (_targetLabelX != value) {
                    var _oldValue = _targetLabelX;
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged("TargetLabelX");
                }
            }
        }

        public override double TargetLabelY {
            get => _targetLabelY;
            set {
                if (_targetLabelY != value) {
                    var _oldValue = _targetLabelY;
                    _targetLabelY = value;
                    Validate();
                    FirePropertyChanged("TargetLabelY");
                }
            }
        }

        /// <summary>
        /// Enum values compare by their underlying number, so only a different anchor kind passes
        /// the guard.
        /// </summary>
        public override LabelAnchorKind SourceLabelAnchor {
            get => _sourceLabelAnchor;
            set {
                if (_sourceLabelAnchor != value) {
                    var _oldValue = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }

        public override LabelAnchorKind TargetLabelAnchor {
            get => _targetLabelAnchor;
            set {
                if (_targetLabelAnchor != value) {
                    var _oldValue = _targetLabelAnchor;
                    _targetLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("TargetLabelAnchor");
                }
            }
        }

        public override LabelAnchorKind EdgeLabelAnchor {
            get => _edgeLabelAnchor;
            set {
                if (_edgeLabelAnchor != value) {
                    var _oldValue = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }

        public override EdgeJoinKind CurrentEdgeJoinKind {
            get => _currentEdgeJoinKind;
            set {
                if (_currentEdgeJoinKind != value) {
                    var _oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }

        /// <summary>
        /// Unlike the value-type setters, this one stores the id and runs Validate on every
        /// assignment; only the notification is conditional.
        /// </summary>
        public override EntityId SourceNodeId {
            get => _sourceNodeId;
            set {
                var _oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                // Notifies when the id goes from null to a value, or when the old id is not equal
                // to the new one ignoring version; e.g. replacing an id with one that differs only
                // in its version stores the new object but raises no notification, and null
                // replaced by null raises none either.
                if ((_oldValue == null && _sourceNodeId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_sourceNodeId))) {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }

        public override EntityId TargetNodeId {
            get => _targetNodeId;
            set {
                var _oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if ((_oldValue == null && _targetNodeId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_targetNodeId))) {
                    FirePropertyChanged("TargetNodeId");
                }
            }
        }

        /// <summary>
        /// Not an override, unlike the two node ids; it follows the same store, validate, then
        /// version-insensitive notify pattern.
        /// </summary>
        public EntityId StereoTypeId {
            get => _stereoTypeId;
            set {
                var _oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((_oldValue == null && _stereoTypeId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <inheritdoc/>
        protected override void Validate() {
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
            ValidateStereoTypeId();
            // From here on the checks cover the members declared below the Validate helpers: the
            // semantic relationship, the stereotype name, the semantic element alias, the
            // intermediary ids and the three label views.
            ValidateCommunicatesRelationship();
            ValidateStereoTypeName();
            ValidateSemanticElement();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidateLinkEdgeLabelView();
            ValidateLinkTargetLabelView();
            ValidateLinkSourceLabelView();
        }

        /// <summary>
        /// Each Validate helper has the same shape: a local message left null and handed to
        /// SetValidationError keyed by the property name string.
        /// </summary>
        private void ValidateIsEdgeLabelVisible() {
            string _message = null;
            SetValidationError("IsEdgeLabelVisible", _message);
        }

        private void ValidateIsSourceLabelVisible() {
            string _message = null;
            SetValidationError("IsSourceLabelVisible", _message);
        }

        private void ValidateIsTargetLabelVisible() {
            string _message = null;
            SetValidationError("IsTargetLabelVisible", _message);
        }

        private void ValidateWaypointsAsString() {
            string _message = null;
            SetValidationError("WaypointsAsString", _message);
        }

        private void ValidateEdgeLabelX() {
            string _message = null;
            SetValidationError("EdgeLabelX", _message);
        }

        private void ValidateEdgeLabelY() {
            string _message = null;
            SetValidationError("EdgeLabelY", _message);
        }

        private void ValidateSourceLabelX() {
            string _message = null;
            SetValidationError("SourceLabelX", _message);
        }

        private void ValidateSourceLabelY() {
            string _message = null;
            SetValidationError("SourceLabelY", _message);
        }

        private void ValidateTargetLabelX() {
            string _message = null;
            SetValidationError("TargetLabelX", _message);
        }

        private void ValidateTargetLabelY() {
            string _message = null;
            SetValidationError("TargetLabelY", _message);
        }

        private void ValidateSourceLabelAnchor() {
            string _message = null;
            SetValidationError("SourceLabelAnchor", _message);
        }

        private void ValidateTargetLabelAnchor() {
            string _message = null;
            SetValidationError("TargetLabelAnchor", _message);
        }

        private void ValidateEdgeLabelAnchor() {
            string _message = null;
            SetValidationError("EdgeLabelAnchor", _message);
        }

        private void ValidateCurrentEdgeJoinKind() {
            string _message = null;
            SetValidationError("CurrentEdgeJoinKind", _message);
        }

        private void ValidateSourceNodeId() {
            string _message = null;
            SetValidationError("SourceNodeId", _message);
        }

        private void ValidateTargetNodeId() {
            string _message = null;
            SetValidationError("TargetNodeId", _message);
        }

        private void ValidateStereoTypeId() {
            string _message = null;
            SetValidationError("StereoTypeId", _message);
        }

        /// <summary>
        /// Keyed by the name "UseCaseCommunicatesRship", which is not one of the property names
        /// this class declares.
        /// </summary>
        private void ValidateUseCaseCommunicatesRship() {
            string _message = null;
            SetValidationError("UseCaseCommunicatesRship", _message);
        }

        /// <inheritdoc/>
        protected override List<ViewModel> GetChildren() {
            // Starts from the base list and appends the four owned children in a fixed order
            // (relationship, edge label, target label, source label); the fields are appended as
            // they stand, so an unset child appears as a null entry.
            var _result = base.GetChildren();
            _result.Add(_communicatesRelationship);
            _result.Add(_linkEdgeLabelView);
            _result.Add(_linkTargetLabelView);
            _result.Add(_linkSourceLabelView);
            return _result;
        }

        /// <inheritdoc/>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            // Routes a child by the property name it belongs to; the recognised names write
            // straight into the backing field, bypassing the public setters, so no Validate or
            // property-change notification happens here.
            switch (propertyName) {
                case "CommunicatesRelationship":
                    // The cast throws InvalidCastException if the child passed under this name is
                    // of another view-model type.
                    _communicatesRelationship = (UseCaseCommunicatesLinkSingleSemanticViewModel)childViewModel;
                    break;
                case "LinkEdgeLabelView":
                    _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
                    break;
                case "LinkTargetLabelView":
                    _linkTargetLabelView = (LinkTargetLabelViewModel)childViewModel;
                    break;
                case "LinkSourceLabelView":
                    _linkSourceLabelView = (LinkSourceLabelViewModel)childViewModel;
                    break;
                default:
                    // Names not handled here fall through to GraphEdgeViewModel, which decides
                    // where those children go.
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for every branch, including the fall-through to the base class, so any child
            // added through this method ends up with this view model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <inheritdoc/>
        protected override void CopyFromViewData(ViewData viewData) {
            // The direct cast throws InvalidCastException when handed any other view-data type, so
            // callers must pass the type named in the ViewModel attribute.
            var _viewData = (UseCaseCommunicatesLinkViewData)viewData;
            // Assigning through the properties rather than the fields means each changed value
            // runs Validate and raises its own notification; unchanged values are filtered by the
            // setters' guards.
            IsEdgeLabelVisible = _viewData.IsEdgeLabelVisible;
            IsSourceLabelVisible = _viewData.IsSourceLabelVisible;
            IsTargetLabelVisible = _viewData.IsTargetLabelVisible;
            WaypointsAsString = _viewData.WaypointsAsString;
            EdgeLabelX = _viewData.EdgeLabelX;
            EdgeLabelY = _viewData.EdgeLabelY;
            SourceLabelX = _viewData.SourceLabelX;
            SourceLabelY = _viewData.SourceLabelY;
            TargetLabelX = _viewData.TargetLabelX;
            TargetLabelY = _viewData.TargetLabelY;
            SourceLabelAnchor = _viewData.SourceLabelAnchor;
            TargetLabelAnchor = _viewData.TargetLabelAnchor;
            EdgeLabelAnchor = _viewData.EdgeLabelAnchor;
            CurrentEdgeJoinKind = _viewData.CurrentEdgeJoinKind;
            SourceNodeId = _viewData.SourceNodeId;
            TargetNodeId = _viewData.TargetNodeId;
            StereoTypeId = _viewData.StereoTypeId;
            // StereoTypeName has an internal setter, so it can be set here but not by code outside
            // this assembly.
            StereoTypeName = _viewData.StereoTypeName;
            SourceNodeIntermediaryId = _viewData.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = _viewData.TargetNodeIntermediaryId;
            // Children are resolved through ViewModelFactory.GetOrCreate with this view model as
            // owner; a null child in the view data clears the matching property to null instead.
            CommunicatesRelationship = _viewData.CommunicatesRelationship != null ? ViewModelFactory.GetOrCreate<UseCaseCommunicatesLinkSingleSemanticViewModel>(this, _viewData.CommunicatesRelationship) : null;
            // The label view properties have private setters, so this method is the only place in
            // the class that assigns them through the property.
            LinkEdgeLabelView = _viewData.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, _viewData.LinkEdgeLabelView) : null;
            LinkTargetLabelView = _viewData.LinkTargetLabelView != null ? ViewModelFactory.GetOrCreate<LinkTargetLabelViewModel>(this, _viewData.LinkTargetLabelView) : null;
            LinkSourceLabelView = _viewData.LinkSourceLabelView != null ? ViewModelFactory.GetOrCreate<LinkSourceLabelViewModel>(this, _viewData.LinkSourceLabelView) : null;
        }

        /// <inheritdoc/>
        protected override void CopyToViewData(ViewData viewData) {
            // Same cast rule as CopyFromViewData: any other view-data type throws.
            var _viewData = (UseCaseCommunicatesLinkViewData)viewData;
            _viewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
            _viewData.IsSourceLabelVisible = IsSourceLabelVisible;
            _viewData.IsTargetLabelVisible = IsTargetLabelVisible;
            _viewData.WaypointsAsString = WaypointsAsString;
            _viewData.EdgeLabelX = EdgeLabelX;
            _viewData.EdgeLabelY = EdgeLabelY;
            _viewData.SourceLabelX = SourceLabelX;
            _viewData.SourceLabelY = SourceLabelY;
            _viewData.TargetLabelX = TargetLabelX;
            _viewData.TargetLabelY = TargetLabelY;
            _viewData.SourceLabelAnchor = SourceLabelAnchor;
            _viewData.TargetLabelAnchor = TargetLabelAnchor;
            _viewData.EdgeLabelAnchor = EdgeLabelAnchor;
            _viewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            _viewData.SourceNodeId = SourceNodeId;
            _viewData.TargetNodeId = TargetNodeId;
            _viewData.StereoTypeId = StereoTypeId;
            // The semantic child is turned back into its own view-data object through GetViewData;
            // when no relationship is held the view data receives null.
            _viewData.CommunicatesRelationship = CommunicatesRelationship != null ? CommunicatesRelationship.GetViewData<UseCaseCommunicatesLinkSingleSemanticViewData>() : null;
            _viewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            _viewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }

        /// <inheritdoc/>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Yields lazily and skips nulls, so it returns between zero and four ids; e.g. an edge
            // with its own EntityId and SourceNodeId set but no target or stereotype yields
            // exactly those two, in that order.
            if (EntityId != null) {
                yield return EntityId;
            }

            if (SourceNodeId != null) {
                yield return SourceNodeId;
            }

            if (TargetNodeId != null) {
                yield return TargetNodeId;
            }

            if (StereoTypeId != null) {
                yield return StereoTypeId;
            }
        }
        /// <summary>
        /// Link to the represented single semantic use case communicates USE CASE COMMUNICATES LINK
        /// </summary>
        public UseCaseCommunicatesLinkSingleSemanticViewModel CommunicatesRelationship {
            // The semantic relationship child; SemanticElement reads and writes through this
            // property.
            get => _communicatesRelationship;
            set {
                // Reference inequality decides the change, so assigning the same instance again
                // does nothing.
                if (_communicatesRelationship != value) {
                    _communicatesRelationship = value;
                    // A newly assigned child is re-parented to this edge; a null assignment clears
                    // the field and still runs Validate and notifies.
                    if (_communicatesRelationship != null) {
                        _communicatesRelationship.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("CommunicatesRelationship");
                }
            }
        }

        /// <summary>
        /// Keyed by the name "ParentDiagramViewDataType" and shaped like the other checks, with a
        /// null message.
        /// </summary>
        private void ValidateParentDiagramViewDataType() {
            string _message = null;
            SetValidationError("ParentDiagramViewDataType", _message);
        }

        private void ValidateCommunicatesRelationship() {
            string _message = null;
            SetValidationError("CommunicatesRelationship", _message);
        }

        /// <summary>
        /// Backing field for CommunicatesRelationship; AddChild also writes it directly.
        /// </summary>
        private UseCaseCommunicatesLinkSingleSemanticViewModel _communicatesRelationship;
        /// <summary>
        /// The name of the use case communicates relationship ie USE CASE COMMUNICATES LINK
        /// </summary>
        public string StereoTypeName {
            // Only outside-facing getter; the value comes in through CopyFromViewData or other
            // code in the same assembly.
            get => _stereoTypeName;
            internal set {
                // Unlike the other setters, this one raises the notification without running
                // Validate.
                if (_stereoTypeName != value) {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private void ValidateStereoTypeName() {
            string _message = null;
            SetValidationError("StereoTypeName", _message);
        }

        /// <summary>
        /// Backing field for StereoTypeName, null until first set.
        /// </summary>
        private string _stereoTypeName;
        /// <summary>
        /// The semantic element of this link
        /// </summary>
        public override ViewModel SemanticElement {
            // An alias over CommunicatesRelationship, so reading it gives the same instance and
            // setting it runs that property's setter, including re-parenting, Validate and
            // notification.
            get => CommunicatesRelationship;
            // The cast throws InvalidCastException for any other view-model type; null passes the
            // cast and clears the relationship.
            set => CommunicatesRelationship = (UseCaseCommunicatesLinkSingleSemanticViewModel)value;
        }

        private void ValidateSemanticElement() {
            string _message = null;
            SetValidationError("SemanticElement", _message);
        }

        /// <summary>
        /// Backing field for the source node's intermediary id, stored as a string rather than an
        /// EntityId.
        /// </summary>
        private string _sourceNodeIntermediaryId;
        /// <summary>
        /// The intermediary ids to be used in case that the source node - target node entity ids does not exist when copying.
        /// </summary>
        public override string SourceNodeIntermediaryId {
            get => _sourceNodeIntermediaryId;
            set {
                // String contents are compared, so only different text, or a change between null
                // and text, runs Validate and notifies.
                if (_sourceNodeIntermediaryId != value) {
                    var _oldValue = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }

        /// <summary>
        /// Backing field for the target node's intermediary id, the counterpart of the source one.
        /// </summary>
        private string _targetNodeIntermediaryId;
        /// <summary>
        /// The intermediary ids to be used in case that the source node - target node entity ids does not exist when copying.
        /// </summary>
        public override string TargetNodeIntermediaryId {
            get => _targetNodeIntermediaryId;
            set {
                if (_targetNodeIntermediaryId != value) {
                    var _oldValue = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }

        private void ValidateSourceNodeIntermediaryId() {
            string _message = null;
            SetValidationError("SourceNodeIntermediaryId", _message);
        }

        private void ValidateTargetNodeIntermediaryId() {
            string _message = null;
            SetValidationError("TargetNodeIntermediaryId", _message);
        }

        /// <summary>
        /// Backing field for the edge label child; AddChild and the private setter both write it.
        /// </summary>
        private LinkEdgeLabelViewModel _linkEdgeLabelView;
        /// <summary>
        /// Link to the label for this edge.
        /// </summary>
        public LinkEdgeLabelViewModel LinkEdgeLabelView {
            get => _linkEdgeLabelView;
            // Private, so outside code can read the label child but only this class replaces it.
            private set {
                if (_linkEdgeLabelView != value) {
                    _linkEdgeLabelView = value;
                    if (_linkEdgeLabelView != null) {
                        // Re-parents only non-null children; assigning null still triggers
                        // Validate and the notification.
                        _linkEdgeLabelView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("LinkEdgeLabelView");
                }
            }
        }

        private void ValidateLinkEdgeLabelView() {
            string _message = null;
            SetValidationError("LinkEdgeLabelView", _message);
        }

        private void ValidateLinkTargetLabelView() {
            string _message = null;
            SetValidationError("LinkTargetLabelView", _message);
        }

        private void ValidateLinkSourceLabelView() {
            string _message = null;
            SetValidationError("LinkSourceLabelView", _message);
        }

        /// <summary>
        /// Backing field for the target-end label child.
        /// </summary>
        private LinkTargetLabelViewModel _linkTargetLabelView;
        /// <summary>
        /// Link to the target label for this edge.
        /// </summary>
        public LinkTargetLabelViewModel LinkTargetLabelView {
            get => _linkTargetLabelView;
            // Same pattern as LinkEdgeLabelView: reference comparison, re-parent when non-null,
            // then Validate and notify.
            private set {
                if (_linkTargetLabelView != value) {
                    _linkTargetLabelView = value;
                    if (_linkTargetLabelView != null) {
                        _linkTargetLabelView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("LinkTargetLabelView");
                }
            }
        }

        /// <summary>
        /// Backing field for the source-end label child.
        /// </summary>
        private LinkSourceLabelViewModel _linkSourceLabelView;
        /// <summary>
        /// Link to the source label for this edge.
        /// </summary>
        public LinkSourceLabelViewModel LinkSourceLabelView {
            get => _linkSourceLabelView;
            // Same pattern as the other label views; CopyFromViewData is the only caller in this
            // class that goes through this setter.
            private set {
                if (_linkSourceLabelView != value) {
                    _linkSourceLabelView = value;
                    if (_linkSourceLabelView != null) {
                        _linkSourceLabelView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("LinkSourceLabelView");
                }
            }
        }
    }
}
