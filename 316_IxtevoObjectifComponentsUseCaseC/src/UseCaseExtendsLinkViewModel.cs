/*
 * Represents an extends link as a diagram edge, adding label visibility, label positions and
 * anchors, waypoints, join kind and endpoint ids on top of GraphEdgeViewModel. It owns two child
 * view models: ExtendsRelationship, which also serves as SemanticElement, and LinkEdgeLabelView.
 * Each child is parented to this edge when assigned and is reported through GetChildren and
 * AddChild. CopyFromViewData creates or reuses both children through ViewModelFactory.GetOrCreate.
 * CopyToViewData writes back the semantic child's view data, but not the label view or
 * StereoTypeName. Every setter except StereoTypeName's leads to Validate, which applies all
 * twenty-three checks before the notification.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// The ViewModel attribute names the view data type both copy methods cast to; a different
    /// ViewData type there throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(UseCaseExtendsLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class UseCaseExtendsLinkViewModel : GraphEdgeViewModel
    {

        private bool _isEdgeLabelVisible;
        /// <summary>
        /// Compares before storing, so reassigning the same flag neither validates nor notifies;
        /// when it changes, Validate runs before the event.
        /// </summary>
        public override bool IsEdgeLabelVisible
        {
            get { return _isEdgeLabelVisible; }
            set
            {
                if (_isEdgeLabelVisible != value)
                {
                    bool oldValue = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }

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
        /// The waypoints stay one opaque string here; nothing parses them, and any string that
        /// differs by value, null included, counts as a change.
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

        private double _edgeLabelX;
        /// <summary>
        /// Exact double comparison: a tiny drift such as 10.0 to 10.0000001 still validates and
        /// notifies, and because NaN never equals itself, assigning NaN does so on every set.
        /// </summary>
        public override double EdgeLabelX
        {
            get { return _edgeLabelX; }
            set
            {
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

        private LabelAnchorKind _sourceLabelAnchor;
        /// <summary>
        /// Enum values compare directly, so only a different LabelAnchorKind member triggers
        /// Validate and the event.
        /// </summary>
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

        private EdgeJoinKind _currentEdgeJoinKind;
        /// <summary>
        /// Same change-only pattern for the join kind, which both copy methods transfer unchanged.
        /// </summary>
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

        private EntityId _sourceNodeId;
        public override EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            // Stores and validates on every assignment but notifies only on identity change.
            // Example: null to node X fires; X version 1 to X version 2 stores silently when
            // EqualsIgnoreVersion treats them as equal; null to null fires nothing.
            set
            {
                EntityId oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();

                if ((oldValue == null && _sourceNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }

        private EntityId _targetNodeId;
        /// <summary>
        /// Mirrors SourceNodeId for the other end, with the same version-insensitive notification
        /// rule.
        /// </summary>
        public override EntityId TargetNodeId
        {
            get { return _targetNodeId; }
            set
            {
                EntityId oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();

                if ((oldValue == null && _targetNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
                {
                    FirePropertyChanged("TargetNodeId");
                }
            }
        }

        private EntityId _stereoTypeId;
        /// <summary>
        /// Declared here rather than overriding the base; it follows the identity-checked pattern
        /// and feeds GetObservedEntityIds.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private UseCaseExtendsLinkSingleSemanticViewModel _extendsRelationship;
        public UseCaseExtendsLinkSingleSemanticViewModel ExtendsRelationship
        {
            get { return _extendsRelationship; }
            set
            {
                // Reference comparison, so a different instance with identical content still
                // counts as a change. A new non-null child is parented to this edge before
                // Validate and the event run, so handlers see the parent already set. Null clears
                // the child without touching anything else.
                if (_extendsRelationship != value)
                {
                    _extendsRelationship = value;
                    if (_extendsRelationship != null)
                    {
                        _extendsRelationship.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ExtendsRelationship");
                }
            }
        }

        /// <summary>
        /// Runs every check in declaration order on any validated change; each helper below passes
        /// a null message to SetValidationError under its own property name, SemanticElement and
        /// LinkEdgeLabelView included.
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

            ValidateExtendsRelationship();

            ValidateStereoTypeName();

            ValidateSemanticElement();

            ValidateSourceNodeIntermediaryId();

            ValidateTargetNodeIntermediaryId();

            ValidateLinkEdgeLabelView();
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

        private void ValidateSourceNodeId()
        {
            string errorMessage = null;

            SetValidationError("SourceNodeId", errorMessage);
        }

        private void ValidateTargetNodeId()
        {
            string errorMessage = null;

            SetValidationError("TargetNodeId", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeId", errorMessage);
        }

        private void ValidateExtendsRelationship()
        {
            string errorMessage = null;

            SetValidationError("ExtendsRelationship", errorMessage);
        }

        /// <summary>
        /// Starts from the base list, then appends ExtendsRelationship followed by
        /// LinkEdgeLabelView as they currently stand.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            result.Add(_extendsRelationship);

            result.Add(_linkEdgeLabelView);

            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The two known property names write the backing fields directly, bypassing the
            // setters, so no Validate call or property-changed event happens here. A known name
            // with a child of the wrong type throws InvalidCastException; other names go to the
            // base implementation.
            if (propertyName == "ExtendsRelationship")
                _extendsRelationship = (UseCaseExtendsLinkSingleSemanticViewModel)childViewModel;

            else if (propertyName == "LinkEdgeLabelView")
                _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
            else
                base.AddChild(childViewModel, propertyName);

            // Runs for all three branches, so every child added this way gets this edge as its
            // parent, even one routed to the base.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalars are copied first through their setters, each change validating and notifying.
        /// Children are then resolved through GetOrCreate with this edge as parent, or cleared to
        /// null when the view data has none. LinkEdgeLabelView can be assigned here because its
        /// private setter is reachable inside the class.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var realViewData = (UseCaseExtendsLinkViewData)viewData;

            this.IsEdgeLabelVisible = realViewData.IsEdgeLabelVisible;

            this.IsSourceLabelVisible = realViewData.IsSourceLabelVisible;

            this.IsTargetLabelVisible = realViewData.IsTargetLabelVisible;

            this.WaypointsAsString = realViewData.WaypointsAsString;

            this.EdgeLabelX = realViewData.EdgeLabelX;

            this.EdgeLabelY = realViewData.EdgeLabelY;

            this.SourceLabelX = realViewData.SourceLabelX;

            this.SourceLabelY = realViewData.SourceLabelY;

            this.TargetLabelX = realViewData.TargetLabelX;

            this.TargetLabelY = realViewData.TargetLabelY;

            this.SourceLabelAnchor = realViewData.SourceLabelAnchor;

            this.TargetLabelAnchor = realViewData.TargetLabelAnchor;

            this.EdgeLabelAnchor = realViewData.EdgeLabelAnchor;

            this.CurrentEdgeJoinKind = realViewData.CurrentEdgeJoinKind;

            this.SourceNodeId = realViewData.SourceNodeId;

            this.TargetNodeId = realViewData.TargetNodeId;

            this.StereoTypeId = realViewData.StereoTypeId;

            this.StereoTypeName = realViewData.StereoTypeName;

            this.SourceNodeIntermediaryId = realViewData.SourceNodeIntermediaryId;

            this.TargetNodeIntermediaryId = realViewData.TargetNodeIntermediaryId;

            this.ExtendsRelationship = realViewData.ExtendsRelationship != null
                ? ViewModelFactory.GetOrCreate<UseCaseExtendsLinkSingleSemanticViewModel>(this, realViewData.ExtendsRelationship)
                : null;

            this.LinkEdgeLabelView = realViewData.LinkEdgeLabelView != null
                ? ViewModelFactory.GetOrCreate<Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel>(this, realViewData.LinkEdgeLabelView)
                : null;
        }

        /// <summary>
        /// Writes every scalar and both intermediary ids. The semantic child is stored as its own
        /// view data via GetViewData, or null when absent. StereoTypeName and LinkEdgeLabelView are
        /// not written, so viewData keeps whatever it held for them.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var realViewData = (UseCaseExtendsLinkViewData)viewData;

            realViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;

            realViewData.IsSourceLabelVisible = IsSourceLabelVisible;

            realViewData.IsTargetLabelVisible = IsTargetLabelVisible;

            realViewData.WaypointsAsString = WaypointsAsString;

            realViewData.EdgeLabelX = EdgeLabelX;

            realViewData.EdgeLabelY = EdgeLabelY;

            realViewData.SourceLabelX = SourceLabelX;

            realViewData.SourceLabelY = SourceLabelY;

            realViewData.TargetLabelX = TargetLabelX;

            realViewData.TargetLabelY = TargetLabelY;

            realViewData.SourceLabelAnchor = SourceLabelAnchor;

            realViewData.TargetLabelAnchor = TargetLabelAnchor;

            realViewData.EdgeLabelAnchor = EdgeLabelAnchor;

            realViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;

            realViewData.SourceNodeId = SourceNodeId;

            realViewData.TargetNodeId = TargetNodeId;

            realViewData.StereoTypeId = StereoTypeId;

            realViewData.ExtendsRelationship = ExtendsRelationship != null
                ? ExtendsRelationship.GetViewData<UseCaseExtendsLinkSingleSemanticViewData>()
                : null;

            realViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;

            realViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;

        }

        /// <summary>
        /// Lazy iterator yielding EntityId, SourceNodeId, TargetNodeId and StereoTypeId in that
        /// order, skipping nulls. Ids held by the child view models are not included here.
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

        #region parent information
        private void ValidateParentDiagramViewDataType()
        {
            string errorMessage = null;
            SetValidationError("ParentDiagramViewDataType", errorMessage);
        }
        #endregion

        #region derived information

        private string _stereoTypeName;
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Internal setter that skips Validate and only notifies on a real change;
            // CopyFromViewData fills it, and CopyToViewData does not write it back.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeName", errorMessage);
        }

        #endregion

        /// <summary>
        /// Alias for ExtendsRelationship. The setter's explicit cast throws InvalidCastException
        /// for any other ViewModel type and passes null through. Assigning it goes through the
        /// ExtendsRelationship setter, so parenting and validation happen, but the event raised is
        /// named ExtendsRelationship, not SemanticElement.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get { return ExtendsRelationship; }
            set { ExtendsRelationship = (UseCaseExtendsLinkSingleSemanticViewModel)value; }
        }

        private void ValidateSemanticElement()
        {
            string errorMessage = null;
            SetValidationError("SemanticElement", errorMessage);
        }

        private string _sourceNodeIntermediaryId;
        public override string SourceNodeIntermediaryId
        {
            get { return _sourceNodeIntermediaryId; }
            // A string compared by value: a change validates and notifies. It is copied in both
            // directions alongside the node ids rather than being derived from them here.
            set
            {
                if (_sourceNodeIntermediaryId != value)
                {
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }

        private string _targetNodeIntermediaryId;
        public override string TargetNodeIntermediaryId
        {
            get { return _targetNodeIntermediaryId; }
            // Same pattern as SourceNodeIntermediaryId for the target end.
            set
            {
                if (_targetNodeIntermediaryId != value)
                {
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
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

        private LinkEdgeLabelViewModel _linkEdgeLabelView;
        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get { return _linkEdgeLabelView; }
            // Private setter reached from CopyFromViewData; AddChild writes the field directly
            // instead. A new non-null label view is parented before Validate and the event run.
            private set
            {
                if (_linkEdgeLabelView != value)
                {
                    _linkEdgeLabelView = value;
                    if (_linkEdgeLabelView != null)
                    {
                        _linkEdgeLabelView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("LinkEdgeLabelView");
                }
            }
        }

        /// <summary>
        /// Last check in Validate's order; like the others it passes a null message, here under
        /// LinkEdgeLabelView.
        /// </summary>
        private void ValidateLinkEdgeLabelView()
        {
            string errorMessage = null;
            SetValidationError("LinkEdgeLabelView", errorMessage);
        }
    }
}
