/*
 * Presents one goal "owns" link as an edge on a diagram. It holds the edge's layout state: label
 * visibility, label positions and anchors, waypoints and join kind. It also holds the ids of the
 * source node, target node and stereotype, and two child view models: the owns relationship, which
 * doubles as the edge's semantic element, and an edge label. CopyFromViewData loads state from
 * GoalOwnsLinkViewData through the property setters, so each value that changes re-runs Validate
 * and raises a change notification one at a time. CopyToViewData writes state back to the same
 * view data type. GetObservedEntityIds reports the ids the edge depends on.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// The attribute ties this view model to GoalOwnsLinkViewData, the type CopyFromViewData and
    /// CopyToViewData cast their argument to. Passing any other ViewData to either method throws
    /// InvalidCastException at the cast.
    /// </summary>
    [ViewModel(typeof(GoalOwnsLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class GoalOwnsLinkViewModel : GraphEdgeViewModel
    {
        private bool _isEdgeLabelVisible;
        private bool _isSourceLabelVisible;
        private bool _isTargetLabelVisible;
        /// <summary>
        /// Waypoints are kept as one opaque string and compared by string value, so two equivalent
        /// routes written differently still count as a change.
        /// </summary>
        private string _waypointsAsString;
        private double _edgeLabelX;
        private double _sourceLabelX;
        private double _targetLabelX;
        private double _edgeLabelY;
        private double _sourceLabelY;
        private double _targetLabelY;
        /// <summary>
        /// The three anchor fields are enum values compared with !=, so only a different member
        /// triggers validation and notification.
        /// </summary>
        private LabelAnchorKind _sourceLabelAnchor;
        private LabelAnchorKind _targetLabelAnchor;
        private LabelAnchorKind _edgeLabelAnchor;
        private EdgeJoinKind _currentEdgeJoinKind;
        /// <summary>
        /// These EntityId fields are compared with EqualsIgnoreVersion rather than !=, so a new
        /// version of the same entity can be stored without raising PropertyChanged.
        /// </summary>
        private EntityId _targetNodeId;
        private EntityId _sourceNodeId;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        /// <summary>
        /// The semantic child of the edge, also reachable through SemanticElement; GetChildren and
        /// AddChild treat it as a child view model.
        /// </summary>
        private GoalOwnsRelationshipViewModel _ownsRelationship;
        /// <summary>
        /// The label child has no public setter; it is filled from view data or through AddChild.
        /// </summary>
        private LinkEdgeLabelViewModel _linkEdgeLabelView;

        /// <summary>
        /// Initializes a new instance of the <see cref="GoalOwnsLinkViewModel"/>.
        /// </summary>
        public GoalOwnsLinkViewModel()
        {
        }

        #region Abstract properties


        /// <summary>
        /// SemanticElement forwards to OwnsRelationship. The setter casts, so assigning any other
        /// ViewModel subtype throws InvalidCastException, while null passes the cast and clears the
        /// relationship.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get => OwnsRelationship;
            set => OwnsRelationship = (GoalOwnsRelationshipViewModel)value;
        }
        public override bool IsEdgeLabelVisible
        {
            get => _isEdgeLabelVisible;
            set
            {
                // Every simple setter follows the same pattern: return early when the value is
                // unchanged, store it, run the full Validate, then fire PropertyChanged. Because
                // of this order, listeners that react to the notification already see refreshed
                // validation state.
                if (_isEdgeLabelVisible != value)
                {
                    var oldValue_ = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsEdgeLabelVisible));
                }
            }
        }

        public override bool IsSourceLabelVisible
        {
            get => _isSourceLabelVisible;
            set
            {
                if (_isSourceLabelVisible != value)
                {
                    var oldValue_ = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsSourceLabelVisible));
                }
            }
        }

        public override bool IsTargetLabelVisible
        {
            get => _isTargetLabelVisible;
            set
            {
                if (_isTargetLabelVisible != value)
                {
                    var oldValue_ = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsTargetLabelVisible));
                }
            }
        }

        public override string WaypointsAsString
        {
            get => _waypointsAsString;
            set
            {
                // String != compares by value, and null and the empty string count as different,
                // so switching between them fires a notification.
                if (_waypointsAsString != value)
                {
                    var oldValue_ = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged(nameof(WaypointsAsString));
                }
            }
        }

        public override double EdgeLabelX
        {
            get => _edgeLabelX;
            set
            {
                // Coordinates use double !=, so NaN never equals itself. Assigning NaN again and
                // again re-runs Validate and fires a notification every time.
                if (_edgeLabelX != value)
                {
                    var oldValue_ = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged(nameof(EdgeLabelX));
                }
            }
        }

        public override double EdgeLabelY
        {
            get => _edgeLabelY;
            set
            {
                if (_edgeLabelY != value)
                {
                    var oldValue_ = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged(nameof(EdgeLabelY));
                }
            }
        }

        public override double SourceLabelX
        {
            get => _sourceLabelX;
            set
            {
                if (_sourceLabelX != value)
                {
                    var oldValue_ = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceLabelX));
                }
            }
        }

        public override double SourceLabelY
        {
            get => _sourceLabelY;
            set
            {
                if (_sourceLabelY != value)
                {
                    var oldValue_ = _sourceLabelY;
                    _sourceLabelY = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceLabelY));
                }
            }
        }

        public override double TargetLabelX
        {
            get => _targetLabelX;
            set
            {
                if (_targetLabelX != value)
                {
                    var oldValue_ = _targetLabelX;
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetLabelX));
                }
            }
        }

        public override double TargetLabelY
        {
            get => _targetLabelY;
            set
            {
                if (_targetLabelY != value)
                {
                    var oldValue_ = _targetLabelY;
                    _targetLabelY = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetLabelY));
                }
            }
        }

        public override LabelAnchorKind SourceLabelAnchor
        {
            get => _sourceLabelAnchor;
            set
            {
                if (_sourceLabelAnchor != value)
                {
                    var oldValue_ = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceLabelAnchor));
                }
            }
        }

        public override LabelAnchorKind TargetLabelAnchor
        {
            get => _targetLabelAnchor;
            set
            {
                if (_targetLabelAnchor != value)
                {
                    var oldValue_ = _targetLabelAnchor;
                    _targetLabelAnchor = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetLabelAnchor));
                }
            }
        }

        public override LabelAnchorKind EdgeLabelAnchor
        {
            get => _edgeLabelAnchor;
            set
            {
                if (_edgeLabelAnchor != value)
                {
                    var oldValue_ = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged(nameof(EdgeLabelAnchor));
                }
            }
        }

        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get => _currentEdgeJoinKind;
            set
            {
                if (_currentEdgeJoinKind != value)
                {
                    var oldValue_ = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged(nameof(CurrentEdgeJoinKind));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Entity Id of the Target Node of the edge
        /// </summary>
        public override EntityId TargetNodeId
        {
            get => _targetNodeId;
            set
            {
                // Unlike the simple setters, this one always stores the value and runs Validate
                // before it decides whether to notify. It notifies when the id goes from null to
                // non-null, or when the old id is non-null and EqualsIgnoreVersion says the new
                // one differs. Because && binds tighter than ||, these are the only two cases.
                // Example: replacing id A version 1 with id A version 2 stores version 2 but
                // raises no event, and null to null raises none either.
                var oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if (oldValue == null && _targetNodeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
                {
                    FirePropertyChanged(nameof(TargetNodeId));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Entity Id of the Source Node of the edge
        /// </summary>
        public override EntityId SourceNodeId
        {
            get => _sourceNodeId;
            set
            {
                // Same store-validate-then-compare logic as TargetNodeId, applied to the source
                // end of the edge.
                var oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                if (oldValue == null && _sourceNodeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged(nameof(SourceNodeId));
                }
            }
        }

        /// <summary>
        /// Gets the stereo type name of the <see cref="GoalOwnsLinkViewModel"/>
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            // The setter is internal and, unlike its siblings, does not call Validate.
            // ValidateStereoTypeName therefore only runs when some other property triggers
            // Validate.
            internal set
            {
                if(_stereoTypeName!= value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }       
            }
        }

        /// <summary>
        /// Gets or sets the Entity Id of the stereo type node of the edge. Stereotype
        /// indicate the semantic type of the edge.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                // Stereotype ids follow the same version-insensitive notification rule as the node
                // ids, and Validate still runs on every assignment.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Source Node Intermediary Id of the edge
        /// </summary>
        public override string SourceNodeIntermediaryId
        {
            get => _sourceNodeIntermediaryId;
            set
            {
                if (_sourceNodeIntermediaryId != value)
                {
                    var oldValue_ = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceNodeIntermediaryId));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Target Node Intermediary Id of the edge
        /// </summary>
        public override string TargetNodeIntermediaryId
        {
            get => _targetNodeIntermediaryId;
            set
            {
                if (_targetNodeIntermediaryId != value)
                {
                    var oldValue_ = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetNodeIntermediaryId));
                }
            }
        }

        public GoalOwnsRelationshipViewModel OwnsRelationship
        {
            get => _ownsRelationship;
            set
            {
                // Replacement is detected by reference, not by value. On a change the new
                // relationship is made a child of this edge through SetParentViewModel. Assigning
                // null skips that call because of the ?. operator and only clears the field.
                if (!ReferenceEquals(_ownsRelationship, value))
                {
                    _ownsRelationship = value;
                    _ownsRelationship?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(OwnsRelationship));
                }
            }
        }
        #endregion

        /// <summary>
        /// Validate runs each per-property validator in a fixed order and is called from almost
        /// every setter, so one assignment re-checks the whole edge. Each validator in this class
        /// passes a null error, so none of these properties gets an error set from here.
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
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidateOwnsRelationship();
            ValidateLinkEdgeLabelView();
        }

        private void ValidateSemanticElement()
        {
            String validationError_ = null;
            // SetValidationError is keyed by the property name as a literal string. Renaming a
            // property means updating this key too, or the error is stored under the old name;
            // only ValidateStereoTypeName uses nameof.
            SetValidationError("SemanticElement", validationError_);
        }

        private void ValidateIsEdgeLabelVisible()
        {
            String validationError_ = null;
            SetValidationError("IsEdgeLabelVisible", validationError_);
        }

        private void ValidateIsSourceLabelVisible()
        {
            String validationError_ = null;
            SetValidationError("IsSourceLabelVisible", validationError_);
        }

        private void ValidateIsTargetLabelVisible()
        {
            String validationError_ = null;
            SetValidationError("IsTargetLabelVisible", validationError_);
        }

        private void ValidateWaypointsAsString()
        {
            String validationError_ = null;
            SetValidationError("WaypointsAsString", validationError_);
        }

        private void ValidateEdgeLabelX()
        {
            String validationError_ = null;
            SetValidationError("EdgeLabelX", validationError_);
        }

        private void ValidateEdgeLabelY()
        {
            String validationError_ = null;
            SetValidationError("EdgeLabelY", validationError_);
        }

        private void ValidateSourceLabelX()
        {
            String validationError_ = null;
            SetValidationError("SourceLabelX", validationError_);
        }

        private void ValidateSourceLabelY()
        {
            String validationError_ = null;
            SetValidationError("SourceLabelY", validationError_);
        }

        private void ValidateTargetLabelX()
        {
            String validationError_ = null;
            SetValidationError("TargetLabelX", validationError_);
        }

        private void ValidateTargetLabelY()
        {
            String validationError_ = null;
            SetValidationError("TargetLabelY", validationError_);
        }

        private void ValidateSourceLabelAnchor()
        {
            String validationError_ = null;
            SetValidationError("SourceLabelAnchor", validationError_);
        }

        private void ValidateTargetLabelAnchor()
        {
            String validationError_ = null;
            SetValidationError("TargetLabelAnchor", validationError_);
        }

        private void ValidateEdgeLabelAnchor()
        {
            String validationError_ = null;
            SetValidationError("EdgeLabelAnchor", validationError_);
        }

        private void ValidateCurrentEdgeJoinKind()
        {
            String validationError_ = null;
            SetValidationError("CurrentEdgeJoinKind", validationError_);
        }

        private void ValidateTargetNodeId()
        {
            String validationError_ = null;
            SetValidationError("TargetNodeId", validationError_);
        }

        private void ValidateSourceNodeId()
        {
            String validationError_ = null;
            SetValidationError("SourceNodeId", validationError_);
        }

        private void ValidateStereoTypeName()
        {
            string validationError_ = null;
            SetValidationError(nameof(StereoTypeName), validationError_);
        }

        private void ValidateStereoTypeId()
        {
            String validationError_ = null;
            SetValidationError("StereoTypeId", validationError_);
        }

        private void ValidateSourceNodeIntermediaryId()
        {
            String validationError_ = null;
            SetValidationError("SourceNodeIntermediaryId", validationError_);
        }

        private void ValidateTargetNodeIntermediaryId()
        {
            String validationError_ = null;
            SetValidationError("TargetNodeIntermediaryId", validationError_);
        }

        private void ValidateOwnsRelationship()
        {
            String validationError_ = null;
            SetValidationError("OwnsRelationship", validationError_);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Both child fields are appended even when null, so callers walking the returned list
            // can meet null entries.
            List<ViewModel> children_ = base.GetChildren();
            children_.Add(_ownsRelationship);
            children_.Add(_linkEdgeLabelView);
            return children_;
        }

        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            // Routes a child by property name. The two known names assign the field directly,
            // bypassing the setters, so no Validate or PropertyChanged follows; any other name
            // goes to the base class.
            switch (propertyName)
            {
                case "OwnsRelationship":
                    _ownsRelationship = (GoalOwnsRelationshipViewModel)childViewModel;
                    break;
                case "LinkEdgeLabelView":
                    _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for every branch, including the base-class one, so a null childViewModel throws
            // NullReferenceException here.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Assignments go through the public setters in listed order, so each changed value
            // validates and notifies before the next one is applied. Listeners may observe a
            // half-loaded edge, such as new label positions with the old node ids.
            var data = (GoalOwnsLinkViewData)viewData;
            IsEdgeLabelVisible = data.IsEdgeLabelVisible;
            IsSourceLabelVisible = data.IsSourceLabelVisible;
            IsTargetLabelVisible = data.IsTargetLabelVisible;
            WaypointsAsString = data.WaypointsAsString;
            EdgeLabelX = data.EdgeLabelX;
            EdgeLabelY = data.EdgeLabelY;
            SourceLabelX = data.SourceLabelX;
            SourceLabelY = data.SourceLabelY;
            TargetLabelX = data.TargetLabelX;
            TargetLabelY = data.TargetLabelY;
            SourceLabelAnchor = data.SourceLabelAnchor;
            TargetLabelAnchor = data.TargetLabelAnchor;
            EdgeLabelAnchor = data.EdgeLabelAnchor;
            CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
            TargetNodeId = data.TargetNodeId;
            SourceNodeId = data.SourceNodeId;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            SourceNodeIntermediaryId = data.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = data.TargetNodeIntermediaryId;
            // Children are resolved through ViewModelFactory.GetOrCreate with this edge as owner,
            // and a null child in the view data clears the child here. The setters then parent the
            // resolved child to this edge.
            OwnsRelationship = data.OwnsRelationship != null ? ViewModelFactory.GetOrCreate<GoalOwnsRelationshipViewModel>(this, data.OwnsRelationship) : null;
            LinkEdgeLabelView = data.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, data.LinkEdgeLabelView) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (GoalOwnsLinkViewData)viewData;
            data.IsEdgeLabelVisible = IsEdgeLabelVisible;
            data.IsSourceLabelVisible = IsSourceLabelVisible;
            data.IsTargetLabelVisible = IsTargetLabelVisible;
            data.WaypointsAsString = WaypointsAsString;
            data.EdgeLabelX = EdgeLabelX;
            data.EdgeLabelY = EdgeLabelY;
            data.SourceLabelX = SourceLabelX;
            data.SourceLabelY = SourceLabelY;
            data.TargetLabelX = TargetLabelX;
            data.TargetLabelY = TargetLabelY;
            data.SourceLabelAnchor = SourceLabelAnchor;
            data.TargetLabelAnchor = TargetLabelAnchor;
            data.EdgeLabelAnchor = EdgeLabelAnchor;
            data.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            data.TargetNodeId = TargetNodeId;
            data.SourceNodeId = SourceNodeId;
            data.StereoTypeId = StereoTypeId;
            // The owns relationship is written back as its own view data through GetViewData, and
            // a missing relationship becomes null.
            data.OwnsRelationship = OwnsRelationship != null ? OwnsRelationship.GetViewData<GoalOwnsRelationshipViewData>() : null;
            data.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            data.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // An iterator: nothing runs until the caller enumerates, so the ids reflect the
            // property values at enumeration time. Null ids are skipped. Example: with EntityId
            // and SourceNodeId set and the target and stereotype ids null, exactly two ids are
            // yielded, EntityId first.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (TargetNodeId != null)
            {
                yield return TargetNodeId;
            }
            if (SourceNodeId != null)
            {
                yield return SourceNodeId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Gets the Diagram View /LinkEdgeLabel of the graph edge.
        /// </summary>
        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get => _linkEdgeLabelView;
            // Private, so within this class only CopyFromViewData assigns through this setter.
            // AddChild writes the field directly instead.
            private set
            {
                if (!ReferenceEquals(_linkEdgeLabelView, value))
                {
                    _linkEdgeLabelView = value;
                    _linkEdgeLabelView?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(LinkEdgeLabelView));
                }
            }
        }

        private void ValidateLinkEdgeLabelView()
        {
            String validationError_ = null;
            SetValidationError("LinkEdgeLabelView", validationError_);
        }
    }
}
