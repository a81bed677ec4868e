/*
 * Models a diagram edge that draws either a goal OR relationship or a shared line part, holding
 * the edge's label positions, anchors, waypoints and the ids of the nodes it joins. Two child view
 * models, GoalOrRelationship and TopmostGoalOrSharedPart, are owned by the edge: their setters,
 * AddChild and CopyFromViewData each make this edge their parent. The base-class members
 * SemanticElement, TopmostSharedPart and CommonNodeId are mapped onto these goal-specific
 * properties by casting or delegating. A constructor handler re-announces changes to
 * TopmostGoalOrSharedPart under the base name TopmostSharedPart. State moves in from a
 * GoalOrLinkViewData through the validating setters and back out through CopyToViewData, with
 * children converted by ViewModelFactory.GetOrCreate and GetViewData.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// Graph edge visualizing a <see cref="GoalOrRelationshipViewModel">relationship</see> or a <see cref="GoalOrSharedPartViewModel">shared line part</see> semantic model element.
    /// </summary>
    [ViewModel(typeof(GoalOrLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class GoalOrLinkViewModel : GraphEdgeViewModel
    {
        /// <summary>
        /// Flags for whether the label in the middle of the edge and the labels at its source and
        /// target ends are shown.
        /// </summary>
        private bool _isEdgeLabelVisible;
        private bool _isSourceLabelVisible;
        private bool _isTargetLabelVisible;
        /// <summary>
        /// The edge's bend points kept as one string; this class stores and copies it without
        /// parsing.
        /// </summary>
        private string _waypointsAsString;
        /// <summary>
        /// Label coordinates, each pair paired with one of the three visibility flags and anchors.
        /// </summary>
        private double _edgeLabelX;
        private double _edgeLabelY;
        private double _sourceLabelX;
        private double _sourceLabelY;
        private double _targetLabelX;
        private double _targetLabelY;
        /// <summary>
        /// Where each label attaches; the type is an enum from the diagram framework.
        /// </summary>
        private LabelAnchorKind _sourceLabelAnchor;
        private LabelAnchorKind _targetLabelAnchor;
        private LabelAnchorKind _edgeLabelAnchor;
        private EdgeJoinKind _currentEdgeJoinKind;
        private string _stereoTypeName;
        /// <summary>
        /// Ids of the connected nodes; CommonGoalNodeId also serves as the base class's
        /// CommonNodeId.
        /// </summary>
        private EntityId _sourceNodeId;
        private EntityId _targetNodeId;
        private EntityId _commonGoalNodeId;
        private EntityId _stereoTypeId;
        /// <summary>
        /// String ids for the node ends, kept apart from the EntityId fields and compared with
        /// plain string inequality.
        /// </summary>
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        /// <summary>
        /// Child view models owned by this edge; AddChild writes these fields directly.
        /// </summary>
        private GoalOrRelationshipViewModel _goalOrRelationship;
        private GoalOrSharedPartViewModel _topmostGoalOrSharedPart;
        private string _commonNodeIntermediaryId;

        /// <inheritdoc />
        public override ViewModel SemanticElement {
            // Exposes GoalOrRelationship under the base-class name. Setting a value of another
            // ViewModel type throws InvalidCastException, while null passes the cast and clears
            // the relationship.
            get => GoalOrRelationship;
            set => GoalOrRelationship = (GoalOrRelationshipViewModel)value; 
        }
        /// <inheritdoc />
        public override MultiEdgeSharedPartViewModel TopmostSharedPart {
            // Same mapping for the shared part: reads return TopmostGoalOrSharedPart, writes cast
            // to GoalOrSharedPartViewModel.
            get => TopmostGoalOrSharedPart;
            set => TopmostGoalOrSharedPart = (GoalOrSharedPartViewModel)value; 
        }

        public GoalOrLinkViewModel()
        {
            // TopmostSharedPart has no setter of its own that raises events, so this handler
            // listens to the edge's own notifications and raises TopmostSharedPart whenever
            // TopmostGoalOrSharedPart changes. Bindings to either name therefore update together.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(TopmostGoalOrSharedPart))
                {
                    FirePropertyChanged(nameof(TopmostSharedPart));
                }
            };
        }

        /// <inheritdoc />
        public override bool IsEdgeLabelVisible
        {
            get => _isEdgeLabelVisible;
            set
            {
                // Every setter of this pattern does nothing on an equal value; on a change it
                // stores, validates all properties, then raises the event under the property's own
                // name.
                if (_isEdgeLabelVisible != value)
                {
                    var oldValue = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsEdgeLabelVisible));
                }
            }
        }
        /// <inheritdoc />
        public override bool IsSourceLabelVisible
        {
            get => _isSourceLabelVisible;
            set
            {
                if (_isSourceLabelVisible != value)
                {
                    var oldValue = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsSourceLabelVisible));
                }
            }
        }
        /// <inheritdoc />
        public override bool IsTargetLabelVisible
        {
            get => _isTargetLabelVisible;
            set
            {
                if (_isTargetLabelVisible != value)
                {
                    var oldValue = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsTargetLabelVisible));
                }
            }
        }
        /// <inheritdoc />
        public override string WaypointsAsString
        {
            get => _waypointsAsString;
            set
            {
                // String inequality is ordinal, so changing only the case of a waypoint string
                // counts as a change.
                if (_waypointsAsString != value)
                {
                    var oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged(nameof(WaypointsAsString));
                }
            }
        }
        /// <inheritdoc />
        public override double EdgeLabelX
        {
            get => _edgeLabelX;
            set
            {
                // Double inequality treats NaN as unequal to itself, so assigning NaN when NaN is
                // already stored still validates and raises EdgeLabelX each time.
                if (_edgeLabelX != value)
                {
                    var oldValue = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged(nameof(EdgeLabelX));
                }
            }
        }
        /// <inheritdoc />
        public override double EdgeLabelY
        {
            get => _edgeLabelY;
            set
            {
                if (_edgeLabelY != value)
                {
                    var oldValue = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged(nameof(EdgeLabelY));
                }
            }
        }
        /// <inheritdoc />
        public override double SourceLabelX
        {
            get => _sourceLabelX;
            set
            {
                if (_sourceLabelX != value)
                {
                    var oldValue = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceLabelX));
                }
            }
        }
        /// <inheritdoc />
        public override double SourceLabelY
        {
            get => _sourceLabelY;
            set
            {
                if (_sourceLabelY != value)
                {
                    var oldValue = _sourceLabelY;
                    _sourceLabelY = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceLabelY));
                }
            }
        }
        /// <inheritdoc />
        public override double TargetLabelX
        {
            get => _targetLabelX;
            set
            {
                if (_targetLabelX != value)
                {
                    var oldValue = _targetLabelX;
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetLabelX));
                }
            }
        }
        /// <inheritdoc />
        public override double TargetLabelY
        {
            get => _targetLabelY;
            set
            {
                if (_targetLabelY != value)
                {
                    var oldValue = _targetLabelY;
                    _targetLabelY = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetLabelY));
                }
            }
        }
        /// <inheritdoc />
        public override LabelAnchorKind SourceLabelAnchor
        {
            get => _sourceLabelAnchor;
            set
            {
                // Enum values are compared by their underlying number.
                if (_sourceLabelAnchor != value)
                {
                    var oldValue = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceLabelAnchor));
                }
            }
        }
        /// <inheritdoc />
        public override LabelAnchorKind TargetLabelAnchor
        {
            get => _targetLabelAnchor;
            set
            {
                if (_targetLabelAnchor != value)
                {
                    var oldValue = _targetLabelAnchor;
                    _targetLabelAnchor = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetLabelAnchor));
                }
            }
        }
        /// <inheritdoc />
        public override LabelAnchorKind EdgeLabelAnchor
        {
            get => _edgeLabelAnchor;
            set
            {
                if (_edgeLabelAnchor != value)
                {
                    var oldValue = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged(nameof(EdgeLabelAnchor));
                }
            }
        }
        /// <inheritdoc />
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get => _currentEdgeJoinKind;
            set
            {
                if (_currentEdgeJoinKind != value)
                {
                    var oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged(nameof(CurrentEdgeJoinKind));
                }
            }
        }
        /// <summary />
        public string StereoTypeName
        {
            get => _stereoTypeName;
            // Settable only inside the assembly; it skips Validate and only raises the change
            // event.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        /// <inheritdoc />
        public override EntityId SourceNodeId
        {
            get => _sourceNodeId;
            set
            {
                // Unlike the value-type setters, the id is always stored and validation always
                // runs; only the event is conditional.
                var oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                // The event fires for null to a value, or when the old id names a different
                // entity. Swapping node 3 version 1 for node 3 version 2 stores the newer id
                // without any event; swapping it for node 4 raises SourceNodeId.
                if (((oldValue == null && _sourceNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId))))
                {
                    FirePropertyChanged(nameof(SourceNodeId));
                }
            }
        }
        /// <inheritdoc />
        public override EntityId TargetNodeId
        {
            get => _targetNodeId;
            set
            {
                var oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if (((oldValue == null && _targetNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId))))
                {
                    FirePropertyChanged(nameof(TargetNodeId));
                }
            }
        }
        /// <summary />
        public EntityId CommonGoalNodeId
        {
            get => _commonGoalNodeId;
            set
            {
                // Same store-then-compare rule as the other id setters, ignoring version
                // differences.
                var oldValue = _commonGoalNodeId;
                _commonGoalNodeId = value;
                Validate();
                if (((oldValue == null && _commonGoalNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_commonGoalNodeId))))
                {
                    FirePropertyChanged(nameof(CommonGoalNodeId));
                }
            }
        }
        /// <inheritdoc />
        public override EntityId CommonNodeId {
            // Delegates both ways to CommonGoalNodeId, so any change is announced under the name
            // CommonGoalNodeId.
            get => CommonGoalNodeId;
            set => CommonGoalNodeId = value; 
        }
        /// <summary />
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        /// <inheritdoc />
        public override string SourceNodeIntermediaryId
        {
            get => _sourceNodeIntermediaryId;
            set
            {
                // Plain string comparison, not EqualsIgnoreVersion, because these are strings
                // rather than EntityIds.
                if (_sourceNodeIntermediaryId != value)
                {
                    var oldValue = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceNodeIntermediaryId));
                }
            }
        }
        /// <inheritdoc />
        public override string TargetNodeIntermediaryId
        {
            get => _targetNodeIntermediaryId;
            set
            {
                if (_targetNodeIntermediaryId != value)
                {
                    var oldValue = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetNodeIntermediaryId));
                }
            }
        }
        /// <summary />
        public GoalOrRelationshipViewModel GoalOrRelationship
        {
            get => _goalOrRelationship;
            set
            {
                // The new child is stored before SetParentViewModel runs, so it is in place when
                // validation and the event follow.
                if (_goalOrRelationship != value)
                {
                    _goalOrRelationship = value;
                    // Assigning null clears the field and skips the parent call.
                    if (_goalOrRelationship != null)
                        _goalOrRelationship.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(GoalOrRelationship));
                }
            }
        }
        /// <summary />
        public GoalOrSharedPartViewModel TopmostGoalOrSharedPart
        {
            get => _topmostGoalOrSharedPart;
            set
            {
                if (_topmostGoalOrSharedPart != value)
                {
                    // Storing a new shared part and raising its event also triggers the
                    // constructor's handler, which raises TopmostSharedPart.
                    _topmostGoalOrSharedPart = value;
                    if (_topmostGoalOrSharedPart != null)
                        _topmostGoalOrSharedPart.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(TopmostGoalOrSharedPart));
                }
            }
        }

        /// <inheritdoc />
        protected override void Validate()
        {
            // Calls the check for every property, including the mapped base-class names, so a
            // change anywhere refreshes the recorded error state of all of them.
            ValidateSemanticElement();
            ValidateTopmostSharedPart();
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
            ValidateCommonGoalNodeId();
            ValidateStereoTypeId();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidateGoalOrRelationship();
            ValidateTopmostGoalOrSharedPart();
            ValidateCommonNodeId();
            ValidateCommonNodeIntermediaryId();
        }
        private void ValidateSemanticElement()
        {
            // Each check in this class records a null error for its property name.
            string validationError = null;
            SetValidationError(nameof(SemanticElement), validationError);
        }
        private void ValidateTopmostSharedPart()
        {
            string validationError = null;
            SetValidationError(nameof(TopmostSharedPart), validationError);
        }
        private void ValidateIsEdgeLabelVisible()
        {
            string validationError = null;
            SetValidationError(nameof(IsEdgeLabelVisible), validationError);
        }
        private void ValidateIsSourceLabelVisible()
        {
            string validationError = null;
            SetValidationError(nameof(IsSourceLabelVisible), validationError);
        }
        private void ValidateIsTargetLabelVisible()
        {
            string validationError = null;
            SetValidationError(nameof(IsTargetLabelVisible), validationError);
        }
        private void ValidateWaypointsAsString()
        {
            string validationError = null;
            SetValidationError(nameof(WaypointsAsString), validationError);
        }
        private void ValidateEdgeLabelX()
        {
            string validationError = null;
            SetValidationError(nameof(EdgeLabelX), validationError);
        }
        private void ValidateEdgeLabelY()
        {
            string validationError = null;
            SetValidationError(nameof(EdgeLabelY), validationError);
        }
        private void ValidateSourceLabelX()
        {
            string validationError = null;
            SetValidationError(nameof(SourceLabelX), validationError);
        }
        private void ValidateSourceLabelY()
        {
            string validationError = null;
            SetValidationError(nameof(SourceLabelY), validationError);
        }
        private void ValidateTargetLabelX()
        {
            string validationError = null;
            SetValidationError(nameof(TargetLabelX), validationError);
        }
        private void ValidateTargetLabelY()
        {
            string validationError = null;
            SetValidationError(nameof(TargetLabelY), validationError);
        }
        private void ValidateSourceLabelAnchor()
        {
            string validationError = null;
            SetValidationError(nameof(SourceLabelAnchor), validationError);
        }
        private void ValidateTargetLabelAnchor()
        {
            string validationError = null;
            SetValidationError(nameof(TargetLabelAnchor), validationError);
        }
        private void ValidateEdgeLabelAnchor()
        {
            string validationError = null;
            SetValidationError(nameof(EdgeLabelAnchor), validationError);
        }
        private void ValidateCurrentEdgeJoinKind()
        {
            string validationError = null;
            SetValidationError(nameof(CurrentEdgeJoinKind), validationError);
        }
        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }
        private void ValidateSourceNodeId()
        {
            string validationError = null;
            SetValidationError(nameof(SourceNodeId), validationError);
        }
        private void ValidateTargetNodeId()
        {
            string validationError = null;
            SetValidationError(nameof(TargetNodeId), validationError);
        }
        private void ValidateCommonGoalNodeId()
        {
            string validationError = null;
            SetValidationError(nameof(CommonGoalNodeId), validationError);
        }
        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }
        private void ValidateSourceNodeIntermediaryId()
        {
            string validationError = null;
            SetValidationError(nameof(SourceNodeIntermediaryId), validationError);
        }
        private void ValidateTargetNodeIntermediaryId()
        {
            string validationError = null;
            SetValidationError(nameof(TargetNodeIntermediaryId), validationError);
        }
        private void ValidateGoalOrRelationship()
        {
            string validationError = null;
            SetValidationError(nameof(GoalOrRelationship), validationError);
        }
        private void ValidateTopmostGoalOrSharedPart()
        {
            string validationError = null;
            SetValidationError(nameof(TopmostGoalOrSharedPart), validationError);
        }

        /// <inheritdoc />
        protected override List<ViewModel> GetChildren()
        {
            // Appends the relationship and then the shared part to the children collected by the
            // base class.
            var result = base.GetChildren();
            result.Add(_goalOrRelationship);
            result.Add(_topmostGoalOrSharedPart);
            return result;
        }
        /// <inheritdoc />
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Chooses the field by property name. The fields are assigned directly, so no Validate
            // or change event runs here; other names fall through to the base class.
            if (propertyName == nameof(GoalOrRelationship))
            {
                _goalOrRelationship = (GoalOrRelationshipViewModel)childViewModel;
            }
            else if (propertyName == nameof(TopmostGoalOrSharedPart))
            {
                _topmostGoalOrSharedPart = (GoalOrSharedPartViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, including the base-class one, so each added child ends up
            // with this edge as its parent.
            childViewModel.SetParentViewModel(this);
        }
        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other ViewData type.
            var goalOrLinkViewData = (GoalOrLinkViewData)viewData;
            // The plain values go through their setters first, so each changed one validates and
            // raises its event.
            IsEdgeLabelVisible = goalOrLinkViewData.IsEdgeLabelVisible;
            IsSourceLabelVisible = goalOrLinkViewData.IsSourceLabelVisible;
            IsTargetLabelVisible = goalOrLinkViewData.IsTargetLabelVisible;
            WaypointsAsString = goalOrLinkViewData.WaypointsAsString;
            EdgeLabelX = goalOrLinkViewData.EdgeLabelX;
            EdgeLabelY = goalOrLinkViewData.EdgeLabelY;
            SourceLabelX = goalOrLinkViewData.SourceLabelX;
            SourceLabelY = goalOrLinkViewData.SourceLabelY;
            TargetLabelX = goalOrLinkViewData.TargetLabelX;
            TargetLabelY = goalOrLinkViewData.TargetLabelY;
            SourceLabelAnchor = goalOrLinkViewData.SourceLabelAnchor;
            TargetLabelAnchor = goalOrLinkViewData.TargetLabelAnchor;
            EdgeLabelAnchor = goalOrLinkViewData.EdgeLabelAnchor;
            CurrentEdgeJoinKind = goalOrLinkViewData.CurrentEdgeJoinKind;
            StereoTypeName = goalOrLinkViewData.StereoTypeName;
            SourceNodeId = goalOrLinkViewData.SourceNodeId;
            TargetNodeId = goalOrLinkViewData.TargetNodeId;
            CommonGoalNodeId = goalOrLinkViewData.CommonGoalNodeId;
            StereoTypeId = goalOrLinkViewData.StereoTypeId;
            SourceNodeIntermediaryId = goalOrLinkViewData.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = goalOrLinkViewData.TargetNodeIntermediaryId;
            CommonNodeIntermediaryId = goalOrLinkViewData.CommonNodeIntermediaryId;
            // The children come last. A null child in the view data clears the property; otherwise
            // ViewModelFactory.GetOrCreate supplies a view model with this edge given as its
            // parent, and the setter then stores it and sets the parent again.
            GoalOrRelationship = goalOrLinkViewData.GoalOrRelationship == null ? null : ViewModelFactory.GetOrCreate<GoalOrRelationshipViewModel>(this, goalOrLinkViewData.GoalOrRelationship);
            TopmostGoalOrSharedPart = goalOrLinkViewData.TopmostGoalOrSharedPart == null ? null : ViewModelFactory.GetOrCreate<GoalOrSharedPartViewModel>(this, goalOrLinkViewData.TopmostGoalOrSharedPart);
        }
        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            // Mirrors CopyFromViewData in reverse, writing the current property values into the
            // given view data.
            var goalOrLinkViewData = (GoalOrLinkViewData)viewData;
            goalOrLinkViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
            goalOrLinkViewData.IsSourceLabelVisible = IsSourceLabelVisible;
            goalOrLinkViewData.IsTargetLabelVisible = IsTargetLabelVisible;
            goalOrLinkViewData.WaypointsAsString = WaypointsAsString;
            goalOrLinkViewData.EdgeLabelX = EdgeLabelX;
            goalOrLinkViewData.EdgeLabelY = EdgeLabelY;
            goalOrLinkViewData.SourceLabelX = SourceLabelX;
            goalOrLinkViewData.SourceLabelY = SourceLabelY;
            goalOrLinkViewData.TargetLabelX = TargetLabelX;
            goalOrLinkViewData.TargetLabelY = TargetLabelY;
            goalOrLinkViewData.SourceLabelAnchor = SourceLabelAnchor;
            goalOrLinkViewData.TargetLabelAnchor = TargetLabelAnchor;
            goalOrLinkViewData.EdgeLabelAnchor = EdgeLabelAnchor;
            goalOrLinkViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            goalOrLinkViewData.SourceNodeId = SourceNodeId;
            goalOrLinkViewData.TargetNodeId = TargetNodeId;
            goalOrLinkViewData.CommonGoalNodeId = CommonGoalNodeId;
            goalOrLinkViewData.StereoTypeId = StereoTypeId;
            // Children are turned back into their own view data through GetViewData, and a null
            // child stays null.
            goalOrLinkViewData.GoalOrRelationship = GoalOrRelationship == null ? null : GoalOrRelationship.GetViewData<GoalOrRelationshipViewData>();
            goalOrLinkViewData.TopmostGoalOrSharedPart = TopmostGoalOrSharedPart == null ? null : TopmostGoalOrSharedPart.GetViewData<GoalOrSharedPartViewData>();
            goalOrLinkViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            goalOrLinkViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
            goalOrLinkViewData.CommonNodeIntermediaryId = CommonNodeIntermediaryId;
        }
        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields lazily, in order, the edge's own EntityId and then the source, target, common
            // and stereotype ids, skipping nulls.
            if (EntityId != null) { yield return EntityId; }
            if (SourceNodeId != null) { yield return SourceNodeId; }
            if (TargetNodeId != null) { yield return TargetNodeId; }
            if (CommonGoalNodeId != null) { yield return CommonGoalNodeId; }
            if (StereoTypeId != null) { yield return StereoTypeId; }
        }
        private void ValidateCommonNodeId()
        {
            string validationError = null;
            SetValidationError(nameof(CommonNodeId), validationError);
        }

        /// <inheritdoc />
        public override string CommonNodeIntermediaryId
        {
            get => _commonNodeIntermediaryId;
            set
            {
                // Same change-only pattern as the other string properties: equal values are
                // ignored, a real change validates and raises CommonNodeIntermediaryId.
                if (_commonNodeIntermediaryId != value)
                {
                    var oldValue = _commonNodeIntermediaryId;
                    _commonNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(CommonNodeIntermediaryId));
                }
            }
        }
        private void ValidateCommonNodeIntermediaryId()
        {
            string validationError = null;
            SetValidationError(nameof(CommonNodeIntermediaryId), validationError);
        }
    }
}
