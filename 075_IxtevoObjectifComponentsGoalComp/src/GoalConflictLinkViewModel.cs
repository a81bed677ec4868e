/*
 * Holds the editable state of a diagram edge that links two nodes for a goal conflict. That state
 * covers label visibility, label positions and anchors, waypoints, join kind, and node and
 * stereotype ids, plus two child view models: the conflict relationship and the edge label.
 * CopyFromViewData loads every value through the setters, so each changed value runs Validate and
 * raises its own property-changed event, and CopyToViewData writes the values back into a
 * GoalConflictLinkViewData. Validate runs one check per property. Child view models are parented
 * to this object whether they arrive through a setter or AddChild, and GetObservedEntityIds
 * reports the ids this edge depends on.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// <see cref="GoalConflictLinkViewData"/> provides access to a ViewData object
    /// </summary>
    [ViewModel(typeof(GoalConflictLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class GoalConflictLinkViewModel : GraphEdgeViewModel
    {
        /// <summary>
        /// Backing fields for the edge properties; each is written through its setter, except the
        /// two child fields, which AddChild also assigns directly.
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

        /// <summary>
        /// Id fields are compared with EqualsIgnoreVersion in their setters, so a new id that
        /// differs only in version is stored without raising a change event.
        /// </summary>
        private EntityId _sourceNodeId;

        private EntityId _targetNodeId;

        private EntityId _stereoTypeId;

        private string _sourceNodeIntermediaryId;

        private string _targetNodeIntermediaryId;

        /// <summary>
        /// Child view model that doubles as SemanticElement; GetChildren returns it and AddChild
        /// fills it under the name "GoalConflictRelationship".
        /// </summary>
        private GoalConflictRelationshipViewModel _goalConflictRelationship;

        /// <summary>
        /// Label child; its setter is private, so within this class only CopyFromViewData and
        /// AddChild (under the name "LinkEdgeLabelView") assign it.
        /// </summary>
        private LinkEdgeLabelViewModel _linkEdgeLabelView;

        /// <see cref="Ixtevo.RiaFramework.RiaViewModel.ViewModel.SemanticElement" />
        public override ViewModel SemanticElement
        {
            // The semantic element is the conflict relationship itself, so reading or writing
            // SemanticElement goes through GoalConflictRelationship, including its parenting and
            // validation.
            get { return GoalConflictRelationship; }
            // The explicit cast throws InvalidCastException for a view model of any other type;
            // null passes through and clears the relationship.
            set { GoalConflictRelationship = (GoalConflictRelationshipViewModel) value; }
        }

        /// <summary>
        /// GoalConflictLinkViewModel constructor
        /// </summary>
        public GoalConflictLinkViewModel() { }

        /// <see cref="GoalConflictLinkViewData.IsEdgeLabelVisible" />
        public override bool IsEdgeLabelVisible
        {
            get { return _isEdgeLabelVisible; }
            set
            {
                // Assigning the same value does nothing: no validation and no event. On a change,
                // the field is stored before Validate runs, so validation sees the new value, and
                // the event fires last, after the validation errors are set.
                if (_isEdgeLabelVisible != value)
                {
                    var oldValue = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }

        /// <see cref="GoalConflictLinkViewData.IsSourceLabelVisible" />
        public override bool IsSourceLabelVisible
        {
            get { return _isSourceLabelVisible; }
            set
            {
                // Same guard as IsEdgeLabelVisible: store, validate, then notify.
                if (_isSourceLabelVisible != value)
                {
                    var oldValue = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsSourceLabelVisible");
                }
            }
        }

        /// <see cref="GoalConflictLinkViewData.IsTargetLabelVisible" />
        public override bool IsTargetLabelVisible
        {
            get { return _isTargetLabelVisible; }
            set
            {
                // Store, validate and notify only on a real change of the flag.
                if (_isTargetLabelVisible != value)
                {
                    var oldValue = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }

        /// <see cref="GraphEdgePartViewData.WaypointsAsString" />
        public override string WaypointsAsString
        {
            get { return _waypointsAsString; }
            set
            {
                // String != compares contents, so an equal string from another source raises no
                // event, while null versus empty string counts as a change.
                if (_waypointsAsString != value)
                {
                    var oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }

        /// <see cref="GraphEdgePartViewData.EdgeLabelX" />
        public override double EdgeLabelX
        {
            get { return _edgeLabelX; }
            set
            {
                // Doubles compare with !=, and NaN never equals itself, so assigning NaN while NaN
                // is stored still runs Validate and raises the event every time.
                if (_edgeLabelX != value)
                {
                    var oldValue = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelX");
                }
            }
        }

        /// <see cref="GraphEdgePartViewData.EdgeLabelY" />
        public override double EdgeLabelY
        {
            get { return _edgeLabelY; }
            set
            {
                // The Y coordinate of the edge label follows the same guard as its X coordinate.
                if (_edgeLabelY != value)
                {
                    var oldValue = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelY");
                }
            }
        }

        /// <see cref="GraphEdgePartViewData.SourceLabelX" />
        public override double SourceLabelX
        {
            get { return _sourceLabelX; }
            set
            {
                // Source label coordinates use the same compare, store, validate, notify order.
                if (_sourceLabelX != value)
                {
                    var oldValue = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged("SourceLabelX");
                }
            }
        }

        /// <see cref="GraphEdgePartViewData.SourceLabelY" />
        public override double SourceLabelY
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

        /// <see cref="GraphEdgePartViewData.TargetLabelX" />
        public override double TargetLabelX
        {
            get { return _targetLabelX; }
            set
            {
                // Target label coordinates use the same guarded order.
                if (_targetLabelX != value)
                {
                    var oldValue = _targetLabelX;
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged("TargetLabelX");
                }
            }
        }

        /// <see cref="GraphEdgePartViewData.TargetLabelY" />
        public override double TargetLabelY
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

        /// <see cref="GraphEdgePartViewData.SourceLabelAnchor" />
        public override LabelAnchorKind SourceLabelAnchor
        {
            get { return _sourceLabelAnchor; }
            set
            {
                // Enum values compare by underlying value; an unchanged anchor skips validation
                // and notification.
                if (_sourceLabelAnchor != value)
                {
                    var oldValue = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }

        /// <see cref="GraphEdgePartViewData.TargetLabelAnchor" />
        public override LabelAnchorKind TargetLabelAnchor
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

        /// <see cref="GraphEdgePartViewData.EdgeLabelAnchor" />
        public override LabelAnchorKind EdgeLabelAnchor
        {
            get { return _edgeLabelAnchor; }
            set
            {
                // The edge label anchor follows the same guard as the source and target anchors.
                if (_edgeLabelAnchor != value)
                {
                    var oldValue = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }

        /// <see cref="GraphEdgeViewData.CurrentEdgeJoinKind" />
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            set
            {
                // The join kind is guarded the same way: no event when the kind is reassigned
                // unchanged.
                if (_currentEdgeJoinKind != value)
                {
                    var oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }

        /// <see cref="GoalConflictRelationshipViewData.StereoTypeName" />
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // The internal setter limits writes to this assembly. Unlike the other setters it does
            // not call Validate, so a change here only raises the event.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <see cref="GoalConflictLinkViewData.SourceNodeId" />
        public override EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            set
            {
                // Unlike the guarded setters, the id is stored and validated before any
                // comparison, so even an equal id replaces the stored instance.
                var oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                // The event fires when the id goes from null to non-null, or when a non-null old
                // id differs from the new one ignoring version. Example: old id A version 1, new
                // id A version 2: version 2 is stored but nothing fires. Null to null also fires
                // nothing.
                if ((oldValue == null && _sourceNodeId != null)
                    || (oldValue != null && (!oldValue.EqualsIgnoreVersion(_sourceNodeId))))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }

        /// <see cref="GoalConflictLinkViewData.TargetNodeId" />
        public override EntityId TargetNodeId
        {
            get { return _targetNodeId; }
            set
            {
                // Same store-then-compare logic as SourceNodeId: the target id is always stored
                // and validated, and notified only on a version-independent change.
                var oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if ((oldValue == null && _targetNodeId != null)
                    || (oldValue != null && (!oldValue.EqualsIgnoreVersion(_targetNodeId))))
                {
                    FirePropertyChanged("TargetNodeId");
                }
            }
        }

        /// <see cref="GoalConflictLinkViewData.StereoTypeId" />
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // The stereotype id is declared here rather than overridden, but follows the same
                // store, validate, then version-independent compare order.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && (!oldValue.EqualsIgnoreVersion(_stereoTypeId))))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <see cref="GoalConflictLinkViewData.SourceNodeIntermediaryId" />
        public override string SourceNodeIntermediaryId
        {
            get { return _sourceNodeIntermediaryId; }
            set
            {
                // Intermediary ids are plain strings compared by content, so they use the ordinary
                // change guard.
                if (_sourceNodeIntermediaryId != value)
                {
                    var oldValue = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }

        /// <see cref="GoalConflictLinkViewData.TargetNodeIntermediaryId" />
        public override string TargetNodeIntermediaryId
        {
            get { return _targetNodeIntermediaryId; }
            set
            {
                // Same content-compared guard as SourceNodeIntermediaryId.
                if (_targetNodeIntermediaryId != value)
                {
                    var oldValue = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }

        /// <see cref="GoalConflictLinkViewData.GoalConflictRelationship" />
        public GoalConflictRelationshipViewModel GoalConflictRelationship
        {
            get { return _goalConflictRelationship; }
            set
            {
                // Compared with !=, so reassigning the same relationship instance does nothing.
                if (_goalConflictRelationship != value)
                {
                    _goalConflictRelationship = value;
                    //if not null - set this as parent
                    if (_goalConflictRelationship != null)
                    {
                        // Parenting happens before Validate and the event, so code reacting to the
                        // change already sees this link as the parent. Setting null leaves the
                        // previous child's parent untouched.
                        _goalConflictRelationship.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("GoalConflictRelationship");
                }
            }
        }

        /// <see cref="ValidatingViewModel.Validate" />
        protected override void Validate()
        {
            // Every setter calls this whole method, so one change refreshes the error entry of
            // every property, not only the one assigned.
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
            ValidateGoalConflictRelationship();
            ValidateLinkEdgeLabelView();
        }

        private void ValidateSemanticElement()
        {
            // Each check here passes default(string), which is null, as the error for its property
            // name; the names match those given to FirePropertyChanged.
            var error = default(string);
            SetValidationError("SemanticElement", error);
        }

        private void ValidateIsEdgeLabelVisible()
        {
            var error = default(string);
            SetValidationError("IsEdgeLabelVisible", error);
        }

        private void ValidateIsSourceLabelVisible()
        {
            var error = default(string);
            SetValidationError("IsSourceLabelVisible", error);
        }

        private void ValidateIsTargetLabelVisible()
        {
            var error = default(string);
            SetValidationError("IsTargetLabelVisible", error);
        }

        private void ValidateWaypointsAsString()
        {
            var error = default(string);
            SetValidationError("WaypointsAsString", error);
        }

        private void ValidateEdgeLabelX()
        {
            var error = default(string);
            SetValidationError("EdgeLabelX", error);
        }

        private void ValidateEdgeLabelY()
        {
            var error = default(string);
            SetValidationError("EdgeLabelY", error);
        }

        private void ValidateSourceLabelX()
        {
            var error = default(string);
            SetValidationError("SourceLabelX", error);
        }

        private void ValidateSourceLabelY()
        {
            var error = default(string);
            SetValidationError("SourceLabelY", error);
        }

        private void ValidateTargetLabelX()
        {
            var error = default(string);
            SetValidationError("TargetLabelX", error);
        }

        private void ValidateTargetLabelY()
        {
            var error = default(string);
            SetValidationError("TargetLabelY", error);
        }

        private void ValidateSourceLabelAnchor()
        {
            var error = default(string);
            SetValidationError("SourceLabelAnchor", error);
        }

        private void ValidateTargetLabelAnchor()
        {
            var error = default(string);
            SetValidationError("TargetLabelAnchor", error);
        }

        private void ValidateEdgeLabelAnchor()
        {
            var error = default(string);
            SetValidationError("EdgeLabelAnchor", error);
        }

        private void ValidateCurrentEdgeJoinKind()
        {
            var error = default(string);
            SetValidationError("CurrentEdgeJoinKind", error);
        }

        /// <summary>
        /// Checked here even though the StereoTypeName setter never calls Validate, so its entry is
        /// refreshed only when some other property changes.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            var error = default(string);
            SetValidationError("StereoTypeName", error);
        }

        /// <summary>
        /// Node and stereotype id checks run on every id assignment, since the id setters call
        /// Validate unconditionally.
        /// </summary>
        private void ValidateSourceNodeId()
        {
            var error = default(string);
            SetValidationError("SourceNodeId", error);
        }

        private void ValidateTargetNodeId()
        {
            var error = default(string);
            SetValidationError("TargetNodeId", error);
        }

        private void ValidateStereoTypeId()
        {
            var error = default(string);
            SetValidationError("StereoTypeId", error);
        }

        private void ValidateSourceNodeIntermediaryId()
        {
            var error = default(string);
            SetValidationError("SourceNodeIntermediaryId", error);
        }

        private void ValidateTargetNodeIntermediaryId()
        {
            var error = default(string);
            SetValidationError("TargetNodeIntermediaryId", error);
        }

        /// <summary>
        /// Relationship check; it runs after parenting in the GoalConflictRelationship setter.
        /// </summary>
        private void ValidateGoalConflictRelationship()
        {
            var error = default(string);
            SetValidationError("GoalConflictRelationship", error);
        }

        #region Child accessors

        /// <see cref="Ixtevo.RiaFramework.RiaViewModel.ViewModel.GetChildren" />
        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base class's children and appends both child fields, even when they
            // are null, so the returned list can contain null entries.
            var children = base.GetChildren();
            children.Add(_goalConflictRelationship);
            children.Add(_linkEdgeLabelView);

            return children;
        }

        /// <see cref="ViewModel.AddChild(ViewModel, string)" />
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Property names are matched exactly; any other name is handed to the base class.
            if (propertyName == "GoalConflictRelationship")
            {
                // Assigns the field directly, bypassing the setter, so neither Validate nor a
                // change event runs for this child.
                _goalConflictRelationship = (GoalConflictRelationshipViewModel) childViewModel;
            }
            else if (propertyName == "LinkEdgeLabelView")
            {
                // Same direct assignment for the label child, skipping its private setter.
                _linkEdgeLabelView = (LinkEdgeLabelViewModel) childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs after every branch, including names the base class handled, so the child is
            // parented to this link in all cases.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region ViewModel copying

        /// <see cref="Ixtevo.RiaFramework.RiaViewModel.ViewModel.CopyFromViewData" />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if any other view data type is passed in.
            var goalconflictlinkviewdata = (GoalConflictLinkViewData) viewData;

            // Each assignment goes through a setter, so every changed value validates the whole
            // model and raises its own event. One copy can raise one event per changed property.
            IsEdgeLabelVisible = goalconflictlinkviewdata.IsEdgeLabelVisible;
            IsSourceLabelVisible = goalconflictlinkviewdata.IsSourceLabelVisible;
            IsTargetLabelVisible = goalconflictlinkviewdata.IsTargetLabelVisible;
            WaypointsAsString = goalconflictlinkviewdata.WaypointsAsString;
            EdgeLabelX = goalconflictlinkviewdata.EdgeLabelX;
            EdgeLabelY = goalconflictlinkviewdata.EdgeLabelY;
            SourceLabelX = goalconflictlinkviewdata.SourceLabelX;
            SourceLabelY = goalconflictlinkviewdata.SourceLabelY;
            TargetLabelX = goalconflictlinkviewdata.TargetLabelX;
            TargetLabelY = goalconflictlinkviewdata.TargetLabelY;
            SourceLabelAnchor = goalconflictlinkviewdata.SourceLabelAnchor;
            TargetLabelAnchor = goalconflictlinkviewdata.TargetLabelAnchor;
            EdgeLabelAnchor = goalconflictlinkviewdata.EdgeLabelAnchor;
            CurrentEdgeJoinKind = goalconflictlinkviewdata.CurrentEdgeJoinKind;
            // The internal setter raises an event on change but does not validate.
            StereoTypeName = goalconflictlinkviewdata.StereoTypeName;
            // Id setters validate on every assignment, even when the copied id is unchanged.
            SourceNodeId = goalconflictlinkviewdata.SourceNodeId;
            TargetNodeId = goalconflictlinkviewdata.TargetNodeId;
            StereoTypeId = goalconflictlinkviewdata.StereoTypeId;
            SourceNodeIntermediaryId = goalconflictlinkviewdata.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = goalconflictlinkviewdata.TargetNodeIntermediaryId;
            // Child view data becomes a view model through ViewModelFactory.GetOrCreate, with this
            // link passed as the first argument; null view data clears the child. The setter then
            // parents and validates it.
            GoalConflictRelationship = goalconflictlinkviewdata.GoalConflictRelationship == null
                ? null
                : ViewModelFactory.GetOrCreate<GoalConflictRelationshipViewModel>(this,
                    goalconflictlinkviewdata.GoalConflictRelationship);
            // The label child is built the same way and assigned through its private setter.
            LinkEdgeLabelView = goalconflictlinkviewdata.LinkEdgeLabelView == null
                ? null
                : ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, goalconflictlinkviewdata.LinkEdgeLabelView);
        }

        /// <see cref="ViewModel.CopyToViewData" />
        protected override void CopyToViewData(ViewData viewData)
        {
            // Same cast rule as CopyFromViewData.
            var goalconflictlinkviewdata = (GoalConflictLinkViewData) viewData;
            goalconflictlinkviewdata.IsEdgeLabelVisible = IsEdgeLabelVisible;
            goalconflictlinkviewdata.IsSourceLabelVisible = IsSourceLabelVisible;
            goalconflictlinkviewdata.IsTargetLabelVisible = IsTargetLabelVisible;
            goalconflictlinkviewdata.WaypointsAsString = WaypointsAsString;
            goalconflictlinkviewdata.EdgeLabelX = EdgeLabelX;
            goalconflictlinkviewdata.EdgeLabelY = EdgeLabelY;
            goalconflictlinkviewdata.SourceLabelX = SourceLabelX;
            goalconflictlinkviewdata.SourceLabelY = SourceLabelY;
            goalconflictlinkviewdata.TargetLabelX = TargetLabelX;
            goalconflictlinkviewdata.TargetLabelY = TargetLabelY;
            goalconflictlinkviewdata.SourceLabelAnchor = SourceLabelAnchor;
            goalconflictlinkviewdata.TargetLabelAnchor = TargetLabelAnchor;
            goalconflictlinkviewdata.EdgeLabelAnchor = EdgeLabelAnchor;
            goalconflictlinkviewdata.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            goalconflictlinkviewdata.SourceNodeId = SourceNodeId;
            goalconflictlinkviewdata.TargetNodeId = TargetNodeId;
            goalconflictlinkviewdata.StereoTypeId = StereoTypeId;
            // The relationship child is converted back with GetViewData; a null child writes null.
            goalconflictlinkviewdata.GoalConflictRelationship = GoalConflictRelationship == null
                ? null
                : GoalConflictRelationship.GetViewData<GoalConflictRelationshipViewData>();
            goalconflictlinkviewdata.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            goalconflictlinkviewdata.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }

        #endregion

        #region Observable elements

        /// <see cref="ViewModel.GetObservedEntityIds" />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This is an iterator, so nothing runs until enumeration and each id is read at that
            // moment. The order is own id, source node, target node, then stereotype, with nulls
            // skipped. Example: with only EntityId and TargetNodeId set, it yields two ids,
            // EntityId then TargetNodeId.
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

        /// <see cref="GoalConflictLinkViewData.LinkEdgeLabelView" />
        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get { return _linkEdgeLabelView; }
            private set
            {
                // Compared with !=, so reassigning the same label instance does nothing.
                if (_linkEdgeLabelView != value)
                {
                    _linkEdgeLabelView = value;
                    // if not null - set this as parent
                    if (_linkEdgeLabelView != null)
                    {
                        // Parented before Validate and the event, matching the relationship
                        // setter.
                        _linkEdgeLabelView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("LinkEdgeLabelView");
                }
            }
        }

        /// <summary>
        /// Last check called from Validate; like the others, it passes a null error for its
        /// property name.
        /// </summary>
        private void ValidateLinkEdgeLabelView()
        {
            var error = default(string);
            SetValidationError("LinkEdgeLabelView", error);
        }
    }
}
