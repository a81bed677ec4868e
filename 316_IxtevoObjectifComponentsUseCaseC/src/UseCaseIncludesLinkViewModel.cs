/*
 * Diagram edge view model for a use case "includes" link, built on GraphEdgeViewModel. It holds
 * the edge's layout state (label visibility, label positions and anchors, waypoint string, join
 * kind), the source and target node ids with their intermediary ids, a stereotype id and name, and
 * two child view models: the semantic IncludesRelationship and the LinkEdgeLabelView.
 * CopyFromViewData fills all of this from a UseCaseIncludesLinkViewData through the setters,
 * creating or reusing the children with ViewModelFactory.GetOrCreate. CopyToViewData converts the
 * state back, including the semantic child's own view data. Each setter that stores a value runs
 * Validate, which calls one validator per property, and the children-management overrides let the
 * framework enumerate and attach the two children by property name.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// IncludesLink
    /// </summary>
    [ViewModel(typeof(UseCaseIncludesLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic
                              | SupportedExtendedViewModelCommandKind.GenericDynamic
                              | SupportedExtendedViewModelCommandKind.Generic)]
    public class UseCaseIncludesLinkViewModel : GraphEdgeViewModel

    {
        /// <summary>
        /// The constructor is empty. Every field starts at its default: false, 0.0, null or the
        /// first enum value until CopyFromViewData fills it.
        /// </summary>
        public UseCaseIncludesLinkViewModel()
        { }

        #region ViewModel Properties

        public override bool IsEdgeLabelVisible
        {
            get { return _isEdgeLabelVisible; }
            // Each overridden layout property uses the same pattern: return early on an equal
            // value, store it, run Validate, then notify. This keeps repeated loads from raising
            // redundant notifications.
            set
            {
                if (_isEdgeLabelVisible == value)
                    return;
                var oldValue = _isEdgeLabelVisible;
                _isEdgeLabelVisible = value;
                Validate();
                FirePropertyChanged("IsEdgeLabelVisible");
            }
        }
        private bool _isEdgeLabelVisible;

        public override bool IsSourceLabelVisible
        {
            get { return _isSourceLabelVisible; }
            set
            {
                if (_isSourceLabelVisible == value)
                    return;
                var oldValue = _isSourceLabelVisible;
                _isSourceLabelVisible = value;
                Validate();
                FirePropertyChanged("IsSourceLabelVisible");
            }
        }
        private bool _isSourceLabelVisible;

        public override bool IsTargetLabelVisible
        {
            get { return _isTargetLabelVisible; }
            set
            {
                if (_isTargetLabelVisible == value)
                    return;
                var oldValue = _isTargetLabelVisible;
                _isTargetLabelVisible = value;
                Validate();
                FirePropertyChanged("IsTargetLabelVisible");
            }
        }
        private bool _isTargetLabelVisible;

        public override string WaypointsAsString
        {
            get { return _waypointsAsString; }
            // The string == compares by value and ordinally, so only a real change to the waypoint
            // text triggers validation and notification.
            set
            {
                if (_waypointsAsString == value)
                    return;
                var oldValue = _waypointsAsString;
                _waypointsAsString = value;
                Validate();
                FirePropertyChanged("WaypointsAsString");
            }
        }
        private string _waypointsAsString;

        public override double EdgeLabelX
        {
            get { return _edgeLabelX; }
            // For doubles, == treats 0.0 and -0.0 as equal, so changing the sign of a zero is not
            // stored. NaN never equals itself, so assigning NaN when the value is already NaN
            // still stores it, validates and notifies each time. The other label coordinates below
            // share this behaviour.
            set
            {
                if (_edgeLabelX == value)
                    return;
                var oldValue = _edgeLabelX;
                _edgeLabelX = value;
                Validate();
                FirePropertyChanged("EdgeLabelX");
            }
        }
        private double _edgeLabelX;

        public override double EdgeLabelY
        {
            get { return _edgeLabelY; }
            set
            {
                if (_edgeLabelY == value)
                    return;
                var oldValue = _edgeLabelY;
                _edgeLabelY = value;
                Validate();
                FirePropertyChanged("EdgeLabelY");
            }
        }
        private double _edgeLabelY;

        public override double SourceLabelX
        {
            get { return _sourceLabelX; }
            set
            {
                if (_sourceLabelX == value)
                    return;
                var oldValue = _sourceLabelX;
                _sourceLabelX = value;
                Validate();
                FirePropertyChanged("SourceLabelX");
            }
        }
        private double _sourceLabelX;

        public override double SourceLabelY
        {
            get { return _sourceLabelY; }
            set
            {
                if (_sourceLabelY == value)
                    return;
                var oldValue = _sourceLabelY;
                _sourceLabelY = value;
                Validate();
                FirePropertyChanged("SourceLabelY");
            }
        }
        private double _sourceLabelY;

        public override double TargetLabelX
        {
            get { return _targetLabelX; }
            set
            {
                if (_targetLabelX == value)
                    return;
                var oldValue = _targetLabelX;
                _targetLabelX = value;
                Validate();
                FirePropertyChanged("TargetLabelX");
            }
        }
        private double _targetLabelX;

        public override double TargetLabelY
        {
            get { return _targetLabelY; }
            set
            {
                if (_targetLabelY == value)
                    return;
                var oldValue = _targetLabelY;
                _targetLabelY = value;
                Validate();
                FirePropertyChanged("TargetLabelY");
            }
        }
        private double _targetLabelY;

        public override LabelAnchorKind SourceLabelAnchor
        {
            get { return _sourceLabelAnchor; }
            // Enum values compare by their underlying number, so only a different anchor kind
            // passes the early return.
            set
            {
                if (_sourceLabelAnchor == value)
                    return;
                var oldValue = _sourceLabelAnchor;
                _sourceLabelAnchor = value;
                Validate();
                FirePropertyChanged("SourceLabelAnchor");
            }
        }
        private LabelAnchorKind _sourceLabelAnchor;

        public override LabelAnchorKind TargetLabelAnchor
        {
            get { return _targetLabelAnchor; }
            set
            {
                if (_targetLabelAnchor == value)
                    return;
                var oldValue = _targetLabelAnchor;
                _targetLabelAnchor = value;
                Validate();
                FirePropertyChanged("TargetLabelAnchor");
            }
        }
        private LabelAnchorKind _targetLabelAnchor;

        public override LabelAnchorKind EdgeLabelAnchor
        {
            get { return _edgeLabelAnchor; }
            set
            {
                if (_edgeLabelAnchor == value)
                    return;
                var oldValue = _edgeLabelAnchor;
                _edgeLabelAnchor = value;
                Validate();
                FirePropertyChanged("EdgeLabelAnchor");
            }
        }
        private LabelAnchorKind _edgeLabelAnchor;

        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            set
            {
                if (_currentEdgeJoinKind == value)
                    return;
                var oldValue = _currentEdgeJoinKind;
                _currentEdgeJoinKind = value;
                Validate();
                FirePropertyChanged("CurrentEdgeJoinKind");
            }
        }
        private EdgeJoinKind _currentEdgeJoinKind;

        public override EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            // There is no early return here, so the field is replaced and validated on every
            // assignment. The notification fires when null becomes non-null, or when a non-null
            // old id is not EqualsIgnoreVersion to the new one. A version-only change is stored
            // silently, and so is null to null. TargetNodeId and StereoTypeId follow the same
            // rule.
            set
            {
                var oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                if ((oldValue == null && _sourceNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                    FirePropertyChanged("SourceNodeId");
            }
        }
        private EntityId _sourceNodeId;

        public override EntityId TargetNodeId
        {
            get { return _targetNodeId; }
            set
            {
                var oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if ((oldValue == null && _targetNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
                    FirePropertyChanged("TargetNodeId");
            }
        }
        private EntityId _targetNodeId;

        /// <summary>
        /// This is declared here rather than overridden, but it takes part in validation, view data
        /// copying and the observed-id list like the node ids.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                    FirePropertyChanged("StereoTypeId");
            }
        }
        private EntityId _stereoTypeId;

        public UseCaseIncludesLinkSingleSemanticViewModel IncludesRelationship
        {
            get { return _includesRelationship; }
            // The early return compares references with ==. A new non-null child is told this edge
            // is its parent before Validate and the notification run. Setting null does not clear
            // the old child's parent link.
            set
            {
                if (_includesRelationship == value)
                    return;
                _includesRelationship = value;
                if (_includesRelationship != null)
                    _includesRelationship.SetParentViewModel(this);
                Validate();
                FirePropertyChanged("IncludesRelationship");
            }
        }
        private UseCaseIncludesLinkSingleSemanticViewModel _includesRelationship;

        /// <summary>
        /// The validators run in a fixed order covering every property, including the inherited
        /// intermediary ids, SemanticElement and LinkEdgeLabelView. Any validator added later has
        /// to be listed here or it never runs.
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
            ValidateSourceNodeId();
            ValidateTargetNodeId();
            ValidateStereoTypeId();
            ValidateIncludesRelationship();
            ValidateStereoTypeName();
            ValidateSemanticElement();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidateLinkEdgeLabelView();
        }

        /// <summary>
        /// The validators all share this shape: pass the property name and a null message to
        /// SetValidationError.
        /// </summary>
        private void ValidateIsEdgeLabelVisible()
        {
            string newValue = null;
            SetValidationError("IsEdgeLabelVisible", newValue);
        }

        private void ValidateIsSourceLabelVisible()
        {
            string newValue = null;
            SetValidationError("IsSourceLabelVisible", newValue);
        }

        private void ValidateIsTargetLabelVisible()
        {
            string newValue = null;
            SetValidationError("IsTargetLabelVisible", newValue);
        }

        private void ValidateWaypointsAsString()
        {
            string newValue = null;
            SetValidationError("WaypointsAsString", newValue);
        }

        private void ValidateEdgeLabelX()
        {
            string newValue = null;
            SetValidationError("EdgeLabelX", newValue);
        }

        private void ValidateEdgeLabelY()
        {
            string newValue = null;
            SetValidationError("EdgeLabelY", newValue);
        }

        private void ValidateSourceLabelX()
        {
            string newValue = null;
            SetValidationError("SourceLabelX", newValue);
        }

        private void ValidateSourceLabelY()
        {
            string newValue = null;
            SetValidationError("SourceLabelY", newValue);
        }

        private void ValidateTargetLabelX()
        {
            string newValue = null;
            SetValidationError("TargetLabelX", newValue);
        }

        private void ValidateTargetLabelY()
        {
            string newValue = null;
            SetValidationError("TargetLabelY", newValue);
        }

        private void ValidateSourceLabelAnchor()
        {
            string newValue = null;
            SetValidationError("SourceLabelAnchor", newValue);
        }

        private void ValidateTargetLabelAnchor()
        {
            string newValue = null;
            SetValidationError("TargetLabelAnchor", newValue);
        }

        private void ValidateEdgeLabelAnchor()
        {
            string newValue = null;
            SetValidationError("EdgeLabelAnchor", newValue);
        }

        private void ValidateCurrentEdgeJoinKind()
        {
            string newValue = null;
            SetValidationError("CurrentEdgeJoinKind", newValue);
        }

        private void ValidateSourceNodeId()
        {
            string newValue = null;
            SetValidationError("SourceNodeId", newValue);
        }

        private void ValidateTargetNodeId()
        {
            string newValue = null;
            SetValidationError("TargetNodeId", newValue);
        }

        private void ValidateStereoTypeId()
        {
            string newValue = null;
            SetValidationError("StereoTypeId", newValue);
        }

        private void ValidateIncludesRelationship()
        {
            string newValue = null;
            SetValidationError("IncludesRelationship", newValue);
        }

        #endregion ViewModel Properties
        #region Children Management

        /// <summary>
        /// The two single children are appended to the base list as they are, so the framework sees
        /// the semantic relationship and the edge label view alongside the inherited children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_includesRelationship);
            children.Add(_linkEdgeLabelView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The cases assign the backing fields directly instead of the properties, so attaching
            // a child this way skips the early-return check, Validate and FirePropertyChanged. The
            // string cases must match the property names exactly, otherwise the child falls to the
            // base class.
            switch (propertyName)
            {
                case "IncludesRelationship":
                    _includesRelationship = (UseCaseIncludesLinkSingleSemanticViewModel)childViewModel;
                    break;
                case "LinkEdgeLabelView":
                    _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Because the fields were set directly, this is the only place a child attached
            // through AddChild gets its parent set. It runs for the default case as well.
            childViewModel.SetParentViewModel(this);
        }

        #endregion Children Management
        #region DTO Mapping

        /// <summary>
        /// The scalar values are copied first through the setters, so each one notifies only if it
        /// changed. StereoTypeName uses its internal setter. The two children come last: a null in
        /// the view data clears the property, otherwise GetOrCreate supplies a view model with this
        /// edge passed as its parent argument.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var newViewData = (UseCaseIncludesLinkViewData)viewData;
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
            StereoTypeId = newViewData.StereoTypeId;
            StereoTypeName = newViewData.StereoTypeName;
            SourceNodeIntermediaryId = newViewData.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = newViewData.TargetNodeIntermediaryId;

            // Going through the IncludesRelationship setter means an instance that is the same
            // reference as before causes no notification, while a different one is reparented,
            // validated and announced.
            IncludesRelationship = newViewData.IncludesRelationship == null ? null : ViewModelFactory.GetOrCreate<UseCaseIncludesLinkSingleSemanticViewModel>(this, newViewData.IncludesRelationship);
            LinkEdgeLabelView = newViewData.LinkEdgeLabelView == null ? null : ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, newViewData.LinkEdgeLabelView);
        }

        /// <summary>
        /// This writes every layout value, both node ids, the stereotype id and both intermediary
        /// ids. StereoTypeName and LinkEdgeLabelView are not written back.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var newViewData = (UseCaseIncludesLinkViewData)viewData;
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
            newViewData.StereoTypeId = StereoTypeId;
            // The semantic child is serialized through its own GetViewData into a
            // UseCaseIncludesLinkSingleSemanticViewData. A null child leaves the view data's
            // IncludesRelationship null.
            newViewData.IncludesRelationship = IncludesRelationship == null ? null : IncludesRelationship.GetViewData<UseCaseIncludesLinkSingleSemanticViewData>();
            newViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            newViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }

        /// <summary>
        /// This lazy iterator yields the edge's own id, then the source, target and stereotype ids,
        /// and skips any that are null.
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

        #endregion DTO Mapping
        #region OwnerEntityId Management

        private void ValidateParentDiagramViewDataType()
        {
            string newValue = null;
            SetValidationError("ParentDiagramViewDataType", newValue);
        }

        #endregion OwnerEntityId Management

        #region ViewModel Properties

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // The internal setter only notifies. It does not call Validate, unlike the edge layout
            // setters. Outside the assembly it is filled only from view data.
            internal set
            {
                if (_stereoTypeName == value)
                    return;
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }
        private string _stereoTypeName;

        private void ValidateStereoTypeName()
        {
            string newValue = null;
            SetValidationError("StereoTypeName", newValue);
        }

        /// <summary>
        /// The inherited semantic-element slot is an alias for IncludesRelationship, so reads and
        /// writes go through that property's parenting, validation and notification. The cast lets
        /// null through but throws InvalidCastException for any other view model type.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get { return IncludesRelationship; }
            set { IncludesRelationship = (UseCaseIncludesLinkSingleSemanticViewModel)value; }
        }
        private void ValidateSemanticElement()
        {
            string newValue = null;
            SetValidationError("SemanticElement", newValue);
        }

        public override string SourceNodeIntermediaryId
        {
            get { return _sourceNodeIntermediaryId; }
            // This follows the same value-compare, validate and notify pattern as the layout
            // strings. CopyFromViewData and CopyToViewData both carry it, so it round-trips with
            // the view data.
            set
            {
                if (_sourceNodeIntermediaryId == value)
                    return;
                var oldValue = _sourceNodeIntermediaryId;
                _sourceNodeIntermediaryId = value;
                Validate();
                FirePropertyChanged("SourceNodeIntermediaryId");
            }
        }
        private string _sourceNodeIntermediaryId;

        public override string TargetNodeIntermediaryId
        {
            get { return _targetNodeIntermediaryId; }
            set
            {
                if (_targetNodeIntermediaryId == value)
                    return;
                var oldValue = _targetNodeIntermediaryId;
                _targetNodeIntermediaryId = value;
                Validate();
                FirePropertyChanged("TargetNodeIntermediaryId");
            }
        }
        private string _targetNodeIntermediaryId;

        private void ValidateSourceNodeIntermediaryId()
        {
            string newValue = null;
            SetValidationError("SourceNodeIntermediaryId", newValue);
        }

        private void ValidateTargetNodeIntermediaryId()
        {
            string newValue = null;
            SetValidationError("TargetNodeIntermediaryId", newValue);
        }

        #endregion ViewModel Properties
        #region ViewModel Branches

        /// <summary>
        /// The private setter means outside code cannot assign the label view. It is set only by
        /// CopyFromViewData through this setter, or by AddChild directly on the field.
        /// </summary>
        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get { return _linkEdgeLabelView; }
            private set
            {
                if (_linkEdgeLabelView == value)
                    return;
                _linkEdgeLabelView = value;
                // A new non-null label view is reparented to this edge before validation and
                // notification. Assigning null only clears the field.
                if (_linkEdgeLabelView != null)
                    _linkEdgeLabelView.SetParentViewModel(this);
                Validate();
                FirePropertyChanged("LinkEdgeLabelView");
            }
        }
        private LinkEdgeLabelViewModel _linkEdgeLabelView;

        private void ValidateLinkEdgeLabelView()
        {
            string newValue = null;
            SetValidationError("LinkEdgeLabelView", newValue);
        }

        #endregion ViewModel Branches
    }
}
