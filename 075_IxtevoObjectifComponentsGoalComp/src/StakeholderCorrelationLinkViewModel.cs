/*
 * Mirrors one stakeholder-correlation edge of a diagram as a bindable view model. CopyFromViewData
 * fills it from a StakeholderCorrelationLinkViewData: label visibility, label positions, anchors,
 * join kind, waypoint text, node and stereotype ids, and two child view models. CopyToViewData
 * writes most of these back. Each property setter stores the value, re-runs the full Validate pass
 * and raises a change notification; the three id setters notify only when the id differs ignoring
 * version. The child view models are parented to this edge whenever they are set, and GetChildren
 * and GetObservedEntityIds hand them and the non-null ids to the framework.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModelCommandSettings(
        SupportedExtendedViewModelCommandKind.Generic)]
    [ViewModel(typeof(StakeholderCorrelationLinkViewData))]
    public class StakeholderCorrelationLinkViewModel : GraphEdgeViewModel
    {
        /// <summary>
        /// Backing fields for the three label-visibility flags; each starts false until a setter or
        /// CopyFromViewData assigns it.
        /// </summary>
        private bool _isEdgeLabelVisible;
        private bool _isSourceLabelVisible;
        private bool _isTargetLabelVisible;
        /// <summary>
        /// Waypoints kept as one string; its setter compares by string value, so assigning equal
        /// text held in a different string instance changes nothing and raises no notification.
        /// </summary>
        private string _waypointsAsString;
        /// <summary>
        /// Label coordinates start at 0.0; setters compare with !=, so a NaN value, which is
        /// unequal to itself, re-runs Validate and notifies on every assignment.
        /// </summary>
        private double _edgeLabelX;
        private double _edgeLabelY;
        private double _sourceLabelX;
        private double _sourceLabelY;
        private double _targetLabelX;
        private double _targetLabelY;
        /// <summary>
        /// Anchor and join-kind fields hold the enum value 0 until assigned.
        /// </summary>
        private LabelAnchorKind _sourceLabelAnchor;
        private LabelAnchorKind _targetLabelAnchor;
        private LabelAnchorKind _edgeLabelAnchor;
        private EdgeJoinKind _currentEdgeJoinKind;
        private string _stereoTypeName;
        /// <summary>
        /// Endpoint and stereotype ids; unlike the other fields, their setters always store the new
        /// value and run Validate, and gate only the notification.
        /// </summary>
        private EntityId _targetNodeId;
        private EntityId _sourceNodeId;
        private EntityId _stereoTypeId;
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        /// <summary>
        /// Child view models; the property setters parent them to this edge, AddChild writes these
        /// fields directly, and GetChildren lists both.
        /// </summary>
        private StakeholderCorrelationRshipViewModel _stakeholderCorrelationRship;
        private LinkEdgeLabelViewModel _linkEdgeLabelView;

        #region SemanticElement (derived from GraphPresentationElement)

        /// <summary>
        ///     Holds the Stakeholder Correlation Link's semantic element (see GraphPresentationElement).
        /// </summary>
        public override ViewModel SemanticElement
        {
            // The semantic element has no field of its own: it reads and writes
            // StakeholderCorrelationRship, so setting either one changes the other.
            get { return StakeholderCorrelationRship; }
            // The explicit cast throws InvalidCastException for a view model of any other type;
            // null passes through and clears the relationship.
            set { StakeholderCorrelationRship = (StakeholderCorrelationRshipViewModel) value; }
        }

        #endregion


        #region IsEdgeLabelVisible (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's IsEdgeLabelVisible (see GraphEdgePart).
        /// </summary>
        public override bool IsEdgeLabelVisible
        {
            get
            {
                return _isEdgeLabelVisible;
            }
            set
            {
                // Equal values skip the body, so reapplying unchanged data from CopyFromViewData
                // costs no validation pass and raises no notification.
                if (_isEdgeLabelVisible != value)
                {
                    var oldValue = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    // Validate runs before the notification, so the check over every property has
                    // already been done by the time listeners see the change.
                    Validate();
                    FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }
        #endregion

        #region IsSourceLabelVisible (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's IsSourceLabelVisible (see GraphEdgePart).
        /// </summary>
        public override bool IsSourceLabelVisible
        {
            get
            {
                return _isSourceLabelVisible;
            }
            set
            {
                // Same guard, store, validate, notify sequence as IsEdgeLabelVisible; the literal
                // passed to FirePropertyChanged is the name that gets raised, so renaming the
                // property means updating it too.
                if (_isSourceLabelVisible != value)
                {
                    var oldValue = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsSourceLabelVisible");
                }
            }
        }
        #endregion

        #region IsTargetLabelVisible (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's IsTargetLabelVisible (see GraphEdgePart).
        /// </summary>
        public override bool IsTargetLabelVisible
        {
            get
            {
                return _isTargetLabelVisible;
            }
            set
            {
                // Same sequence as the other visibility flags; false to true and true to false
                // both notify once.
                if (_isTargetLabelVisible != value)
                {
                    var oldValue = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }
        #endregion

        #region WaypointsAsString (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's WaypointsAsString (see GraphEdgePart).
        /// </summary>
        public override string WaypointsAsString
        {
            get
            {
                return _waypointsAsString;
            }
            set
            {
                // null and the empty string compare unequal here, so going from null to "" counts
                // as a change and notifies.
                if (_waypointsAsString != value)
                {
                    var oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }
        #endregion

        #region EdgeLabelX (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's EdgeLabelX (see GraphEdgePart).
        /// </summary>
        public override double EdgeLabelX
        {
            get
            {
                return _edgeLabelX;
            }
            set
            {
                // Exact floating-point comparison: moving the label from 10.0 to 10.0000001 counts
                // as a change and notifies.
                if (_edgeLabelX != value)
                {
                    var oldValue = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelX");
                }
            }
        }
        #endregion

        #region EdgeLabelY (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's EdgeLabelY (see GraphEdgePart).
        /// </summary>
        public override double EdgeLabelY
        {
            get
            {
                return _edgeLabelY;
            }
            set
            {
                // Same exact comparison as EdgeLabelX; X and Y change and notify independently, so
                // moving a label diagonally raises two notifications and two validation passes.
                if (_edgeLabelY != value)
                {
                    var oldValue = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelY");
                }
            }
        }
        #endregion

        #region SourceLabelX (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's SourceLabelX (see GraphEdgePart).
        /// </summary>
        public override double SourceLabelX
        {
            get
            {
                return _sourceLabelX;
            }
            set
            {
                // Source label coordinates follow the same compare, store, validate, notify order
                // as the edge label ones.
                if (_sourceLabelX != value)
                {
                    var oldValue = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged("SourceLabelX");
                }
            }
        }
        #endregion

        #region SourceLabelY (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's SourceLabelY (see GraphEdgePart).
        /// </summary>
        public override double SourceLabelY
        {
            get
            {
                return _sourceLabelY;
            }
            set
            {
                // Exact comparison as for SourceLabelX.
                if (_sourceLabelY != value)
                {
                    var oldValue = _sourceLabelY;
                    _sourceLabelY = value;
                    Validate();
                    FirePropertyChanged("SourceLabelY");
                }
            }
        }
        #endregion

        #region TargetLabelX (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's TargetLabelX (see GraphEdgePart).
        /// </summary>
        public override double TargetLabelX
        {
            get
            {
                return _targetLabelX;
            }
            set
            {
                // Target label coordinates follow the same pattern; CopyFromViewData sets X before
                // Y.
                if (_targetLabelX != value)
                {
                    var oldValue = _targetLabelX;
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged("TargetLabelX");
                }
            }
        }
        #endregion

        #region TargetLabelY (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's TargetLabelY (see GraphEdgePart).
        /// </summary>
        public override double TargetLabelY
        {
            get
            {
                return _targetLabelY;
            }
            set
            {
                // Exact comparison as for TargetLabelX.
                if (_targetLabelY != value)
                {
                    var oldValue = _targetLabelY;
                    _targetLabelY = value;
                    Validate();
                    FirePropertyChanged("TargetLabelY");
                }
            }
        }
        #endregion

        #region SourceLabelAnchor (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's SourceLabelAnchor (see GraphEdgePart).
        /// </summary>
        public override LabelAnchorKind SourceLabelAnchor
        {
            get
            {
                return _sourceLabelAnchor;
            }
            set
            {
                // Enum values compare by their underlying number, so only a different anchor value
                // notifies.
                if (_sourceLabelAnchor != value)
                {
                    var oldValue = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }
        #endregion

        #region TargetLabelAnchor (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's TargetLabelAnchor (see GraphEdgePart).
        /// </summary>
        public override LabelAnchorKind TargetLabelAnchor
        {
            get
            {
                return _targetLabelAnchor;
            }
            set
            {
                // Same enum comparison as SourceLabelAnchor.
                if (_targetLabelAnchor != value)
                {
                    var oldValue = _targetLabelAnchor;
                    _targetLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("TargetLabelAnchor");
                }
            }
        }
        #endregion

        #region EdgeLabelAnchor (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's EdgeLabelAnchor (see GraphEdgePart).
        /// </summary>
        public override LabelAnchorKind EdgeLabelAnchor
        {
            get
            {
                return _edgeLabelAnchor;
            }
            set
            {
                // Same enum comparison as the other anchors.
                if (_edgeLabelAnchor != value)
                {
                    var oldValue = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }
        #endregion

        #region CurrentEdgeJoinKind (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's CurrentEdgeJoinKind (see GraphEdgePart).
        /// </summary>
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get
            {
                return _currentEdgeJoinKind;
            }
            set
            {
                // Same enum comparison; the join kind is validated and notified like the label
                // anchors.
                if (_currentEdgeJoinKind != value)
                {
                    var oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }
        #endregion

        #region StereoTypeName
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's StereoTypeName.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                // Unlike most setters, this one raises the notification without calling Validate,
                // so ValidateStereoTypeName runs only when some other property changes.
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        #endregion

        #region TargetNodeId (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's TargetNodeId (see GraphEdgePart).
        /// </summary>
        public override EntityId TargetNodeId
        {
            get
            {
                return _targetNodeId;
            }
            set
            {
                // The value is stored and Validate runs even when the id is unchanged; only the
                // notification is gated.
                var oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                // && binds tighter than ||. Going from null to an id notifies and null to null
                // does not; with a non-null old id, it notifies only when EqualsIgnoreVersion
                // reports a difference. The same entity with only a newer version is therefore
                // stored silently.
                if (oldValue == null && _targetNodeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId))
                {
                    FirePropertyChanged("TargetNodeId");
                }
            }
        }
        #endregion

        #region SourceNodeId (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's SourceNodeId (see GraphEdgePart).
        /// </summary>
        public override EntityId SourceNodeId
        {
            get
            {
                return _sourceNodeId;
            }
            set
            {
                // Same store-then-validate order as TargetNodeId; the new id is always kept.
                var oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                // Same gating as TargetNodeId: a version-only change of the source node raises no
                // notification.
                if (oldValue == null && _sourceNodeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }
        #endregion

        #region StereoTypeId
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's StereoTypeId.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // The stereotype id follows the same always-store, gated-notify pattern as the
                // node ids.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Same null and EqualsIgnoreVersion cases as TargetNodeId.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        #endregion

        #region SourceNodeIntermediaryId (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's SourceNodeIntermediaryId (see GraphEdgePart).
        /// </summary>
        public override string SourceNodeIntermediaryId
        {
            get
            {
                return _sourceNodeIntermediaryId;
            }
            set
            {
                // Plain string comparison, unlike the EntityId setters: any text difference,
                // including one in case, notifies.
                if (_sourceNodeIntermediaryId != value)
                {
                    var oldValue = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }
        #endregion

        #region TargetNodeIntermediaryId (derived from GraphEdgePart)
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's TargetNodeIntermediaryId (see GraphEdgePart).
        /// </summary>
        public override string TargetNodeIntermediaryId
        {
            get
            {
                return _targetNodeIntermediaryId;
            }
            set
            {
                // Same string comparison as SourceNodeIntermediaryId.
                if (_targetNodeIntermediaryId != value)
                {
                    var oldValue = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }
        #endregion

        #region StakeholderCorrelationRship
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's StakeholderCorrelationRship.
        /// </summary>
        public StakeholderCorrelationRshipViewModel StakeholderCorrelationRship
        {
            get
            {
                return _stakeholderCorrelationRship;
            }
            set
            {
                // Reference comparison: an equal but distinct instance still counts as a change
                // and is parented again.
                if (!ReferenceEquals(_stakeholderCorrelationRship, value))
                {
                    _stakeholderCorrelationRship = value;
                    if ((null != _stakeholderCorrelationRship))
                    {
                        // Parenting happens before Validate and the notification, so listeners can
                        // rely on the new child already pointing back to this edge.
                        _stakeholderCorrelationRship.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("StakeholderCorrelationRship");
                }
            }
        }
        #endregion

        /// <summary>
        ///     Constructor used by the Factory. DO NOT REMOVE.
        /// </summary>
        public StakeholderCorrelationLinkViewModel()
        {
        }

        /// <summary>
        /// Re-runs every per-property check, in the order listed, each time a validating setter
        /// stores a new value; CopyFromViewData can therefore trigger this pass many times in one
        /// load.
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
            ValidateStereoTypeName();
            ValidateTargetNodeId();
            ValidateSourceNodeId();
            ValidateStereoTypeId();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidateStakeholderCorrelationRship();
            ValidateLinkEdgeLabelView();
        }

        /// <summary>
        /// Each check below passes a null message to SetValidationError under the matching property
        /// name; every property listed in Validate follows this same pattern.
        /// </summary>
        private void ValidateSemanticElement()
        {
            string msg = null;
            SetValidationError("SemanticElement", msg);
        }

        private void ValidateIsEdgeLabelVisible()
        {
            string msg = null;
            SetValidationError("IsEdgeLabelVisible", msg);
        }

        private void ValidateIsSourceLabelVisible()
        {
            string msg = null;
            SetValidationError("IsSourceLabelVisible", msg);
        }

        private void ValidateIsTargetLabelVisible()
        {
            string msg = null;
            SetValidationError("IsTargetLabelVisible", msg);
        }

        private void ValidateWaypointsAsString()
        {
            string msg = null;
            SetValidationError("WaypointsAsString", msg);
        }

        private void ValidateEdgeLabelX()
        {
            string msg = null;
            SetValidationError("EdgeLabelX", msg);
        }

        private void ValidateEdgeLabelY()
        {
            string msg = null;
            SetValidationError("EdgeLabelY", msg);
        }

        private void ValidateSourceLabelX()
        {
            string msg = null;
            SetValidationError("SourceLabelX", msg);
        }

        private void ValidateSourceLabelY()
        {
            string msg = null;
            SetValidationError("SourceLabelY", msg);
        }

        private void ValidateTargetLabelX()
        {
            string msg = null;
            SetValidationError("TargetLabelX", msg);
        }

        private void ValidateTargetLabelY()
        {
            string msg = null;
            SetValidationError("TargetLabelY", msg);
        }

        private void ValidateSourceLabelAnchor()
        {
            string msg = null;
            SetValidationError("SourceLabelAnchor", msg);
        }

        private void ValidateTargetLabelAnchor()
        {
            string msg = null;
            SetValidationError("TargetLabelAnchor", msg);
        }

        private void ValidateEdgeLabelAnchor()
        {
            string msg = null;
            SetValidationError("EdgeLabelAnchor", msg);
        }

        private void ValidateCurrentEdgeJoinKind()
        {
            string msg = null;
            SetValidationError("CurrentEdgeJoinKind", msg);
        }

        private void ValidateStereoTypeName()
        {
            string msg = null;
            SetValidationError("StereoTypeName", msg);
        }

        private void ValidateTargetNodeId()
        {
            string msg = null;
            SetValidationError("TargetNodeId", msg);
        }

        private void ValidateSourceNodeId()
        {
            string msg = null;
            SetValidationError("SourceNodeId", msg);
        }

        private void ValidateStereoTypeId()
        {
            string msg = null;
            SetValidationError("StereoTypeId", msg);
        }

        private void ValidateSourceNodeIntermediaryId()
        {
            string msg = null;
            SetValidationError("SourceNodeIntermediaryId", msg);
        }

        private void ValidateTargetNodeIntermediaryId()
        {
            string msg = null;
            SetValidationError("TargetNodeIntermediaryId", msg);
        }

        private void ValidateStakeholderCorrelationRship()
        {
            string msg = null;
            SetValidationError("StakeholderCorrelationRship", msg);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base list and appends both child fields, null or not, so the result
            // is always two entries longer than the base list.
            List<ViewModel> tmp = base.GetChildren();
            tmp.Add(this._stakeholderCorrelationRship);
            tmp.Add(this._linkEdgeLabelView);
            return tmp;
        }

        /// <summary>
        /// Restores a child by property name and writes the field directly, so no Validate pass or
        /// change notification runs; any other name goes to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch(propertyName)
            {
                case "StakeholderCorrelationRship":
                    this._stakeholderCorrelationRship = (StakeholderCorrelationRshipViewModel)childViewModel;
                    break;
                case "LinkEdgeLabelView":
                    this._linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Runs after every branch, including the base one, so each child passed here ends up
            // parented to this edge.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if viewData is not a
            // StakeholderCorrelationLinkViewData.
            StakeholderCorrelationLinkViewData data = (StakeholderCorrelationLinkViewData) viewData;
            // Values go through the property setters, so each one that differs triggers its own
            // Validate pass and notification; a fully changed link raises up to 22 notifications.
            this.IsEdgeLabelVisible = data.IsEdgeLabelVisible;
            this.IsSourceLabelVisible = data.IsSourceLabelVisible;
            this.IsTargetLabelVisible = data.IsTargetLabelVisible;
            this.WaypointsAsString = data.WaypointsAsString;
            this.EdgeLabelX = data.EdgeLabelX;
            this.EdgeLabelY = data.EdgeLabelY;
            this.SourceLabelX = data.SourceLabelX;
            this.SourceLabelY = data.SourceLabelY;
            this.TargetLabelX = data.TargetLabelX;
            this.TargetLabelY = data.TargetLabelY;
            this.SourceLabelAnchor = data.SourceLabelAnchor;
            this.TargetLabelAnchor = data.TargetLabelAnchor;
            this.EdgeLabelAnchor = data.EdgeLabelAnchor;
            this.CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
            this.StereoTypeName = data.StereoTypeName;
            // The three id setters run Validate even when the id is unchanged, so these lines
            // always cost three validation passes.
            this.TargetNodeId = data.TargetNodeId;
            this.SourceNodeId = data.SourceNodeId;
            this.StereoTypeId = data.StereoTypeId;
            this.SourceNodeIntermediaryId = data.SourceNodeIntermediaryId;
            this.TargetNodeIntermediaryId = data.TargetNodeIntermediaryId;
            // The child is fetched or created through ViewModelFactory with this edge as the first
            // argument. A null child in the data clears the property, and the setter parents any
            // non-null result.
            this.StakeholderCorrelationRship = (null != data.StakeholderCorrelationRship ? ViewModelFactory.GetOrCreate<StakeholderCorrelationRshipViewModel>(this, data.StakeholderCorrelationRship) : null);
            // LinkEdgeLabelView has a private setter, so here and AddChild are the only places in
            // this class where the label view is replaced.
            this.LinkEdgeLabelView = (null != data.LinkEdgeLabelView ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, data.LinkEdgeLabelView) : null);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if viewData is not a
            // StakeholderCorrelationLinkViewData.
            StakeholderCorrelationLinkViewData data = (StakeholderCorrelationLinkViewData) viewData;
            data.IsEdgeLabelVisible = this.IsEdgeLabelVisible;
            data.IsSourceLabelVisible = this.IsSourceLabelVisible;
            data.IsTargetLabelVisible = this.IsTargetLabelVisible;
            data.WaypointsAsString = this.WaypointsAsString;
            data.EdgeLabelX = this.EdgeLabelX;
            data.EdgeLabelY = this.EdgeLabelY;
            data.SourceLabelX = this.SourceLabelX;
            data.SourceLabelY = this.SourceLabelY;
            data.TargetLabelX = this.TargetLabelX;
            data.TargetLabelY = this.TargetLabelY;
            data.SourceLabelAnchor = this.SourceLabelAnchor;
            data.TargetLabelAnchor = this.TargetLabelAnchor;
            data.EdgeLabelAnchor = this.EdgeLabelAnchor;
            data.CurrentEdgeJoinKind = this.CurrentEdgeJoinKind;
            data.TargetNodeId = this.TargetNodeId;
            data.SourceNodeId = this.SourceNodeId;
            data.StereoTypeId = this.StereoTypeId;
            // The relationship is converted back through its own GetViewData; a null relationship
            // writes null.
            data.StakeholderCorrelationRship = (null != this.StakeholderCorrelationRship ? this.StakeholderCorrelationRship.GetViewData<StakeholderCorrelationRshipViewData>() : null);
            data.SourceNodeIntermediaryId = this.SourceNodeIntermediaryId;
            data.TargetNodeIntermediaryId = this.TargetNodeIntermediaryId;
        }

        /// <summary>
        /// Iterator method: nothing runs until enumeration. It then yields up to four ids in a
        /// fixed order, skipping nulls; an edge with an EntityId and only a SourceNodeId yields
        /// those two, EntityId first.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.TargetNodeId != null)
            {
                yield return this.TargetNodeId;
            }

            if (this.SourceNodeId != null)
            {
                yield return this.SourceNodeId;
            }

            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }
        #region LinkEdgeLabelView
        /// <summary>
        ///     Holds the Stakeholder Correlation Link's LinkEdgeLabelView.
        /// </summary>
        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get
            {
                return _linkEdgeLabelView;
            }
            // Private, so within this class only CopyFromViewData assigns through it; AddChild
            // bypasses it.
            private set
            {
                // Reference comparison as for StakeholderCorrelationRship; the new label view is
                // parented before Validate and the notification.
                if (!ReferenceEquals(_linkEdgeLabelView, value))
                {
                    _linkEdgeLabelView = value;
                    if ((null != _linkEdgeLabelView))
                    {
                        _linkEdgeLabelView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("LinkEdgeLabelView");
                }
            }
        }
        #endregion
        /// <summary>
        /// Passes a null message for LinkEdgeLabelView, the same pattern as the other checks.
        /// </summary>
        private void ValidateLinkEdgeLabelView()
        {
            string msg = null;
            SetValidationError("LinkEdgeLabelView", msg);
        }
    }
}
