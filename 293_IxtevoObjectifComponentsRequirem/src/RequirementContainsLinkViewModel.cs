/*
 * Represents one containment link drawn on a diagram as a graph edge: label visibility, positions
 * and anchors, waypoints, join kind, end node ids, intermediary ids, a stereotype, and two child
 * view models (the semantic link and an edge label). CopyFromViewData copies every value from a
 * RequirementContainsLinkViewData through the setters and obtains the children from
 * ViewModelFactory with this edge as their parent. CopyToViewData writes back the layout, the
 * ends, the intermediary ids and the semantic child's view data. Most setters compare, store, run
 * Validate, then notify. The semantic child is also exposed as SemanticElement.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    using RiaFramework.RiaDiagram;

    /// <summary>
    /// The first attribute binds the view data type that the copy methods cast to; the second
    /// declares Generic as the supported extended command kind for this edge.
    /// </summary>
    [ViewModel(typeof(RequirementContainsLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementContainsLinkViewModel : GraphEdgeViewModel
    {
        #region Local Property fields
        /// <summary>
        /// The layout fields back the GraphEdgeViewModel overrides below and are copied in both
        /// directions.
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
        private EntityId _sourceNodeId;
        private EntityId _targetNodeId;
        /// <summary>
        /// Backing field for the semantic child. GetChildren and SemanticElement read it, and
        /// AddChild sets it directly without an event.
        /// </summary>
        private RequirementContainsLinkSingleSemanticViewModel _containsReqRship;
        #endregion


        #region GraphEdgePart Property fields
        /// <summary>
        /// These mirror the stereotype fields on the semantic child but are filled separately from
        /// this edge's own view data.
        /// </summary>
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        #endregion

        /// <summary>
        /// The intermediary ids are plain strings, not EntityId, so they never appear in
        /// GetObservedEntityIds.
        /// </summary>
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        /// <summary>
        /// The label child, written only by the private LinkEdgeLabelView setter and by AddChild,
        /// and not copied back to view data.
        /// </summary>
        private LinkEdgeLabelViewModel _linkEdgeLabelView;

        #region GraphEdgePart Properties
        /// <summary>
        /// The value-typed overrides below share one pattern. An unchanged value returns at once. A
        /// new one is stored, Validate reruns every per-property check, and only then is the event
        /// raised under the literal property name, which must match the property for bindings to
        /// refresh.
        /// </summary>
        public override bool IsEdgeLabelVisible
        {
            get { return _isEdgeLabelVisible; }
            set
            {
                if (_isEdgeLabelVisible != value)
                {
                    var oldPropertyValue = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    this.Validate();
                    this.FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }
        public override bool IsSourceLabelVisible
        {
            get { return _isSourceLabelVisible; }
            set
            {
                if (_isSourceLabelVisible != value)
                {
                    var oldPropertyValue = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    this.Validate();
                    this.FirePropertyChanged("IsSourceLabelVisible");
                }
            }
        }
        public override bool IsTargetLabelVisible
        {
            get { return _isTargetLabelVisible; }
            set
            {
                if (_isTargetLabelVisible != value)
                {
                    var oldPropertyValue = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    this.Validate();
                    this.FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }
        /// <summary>
        /// Compared as strings by value, so a rebuilt but identical waypoint string raises no
        /// event.
        /// </summary>
        public override string WaypointsAsString
        {
            get { return _waypointsAsString; }
            set
            {
                if (_waypointsAsString != value)
                {
                    var oldPropertyValue = _waypointsAsString;
                    _waypointsAsString = value;
                    this.Validate();
                    this.FirePropertyChanged("WaypointsAsString");
                }
            }
        }
        /// <summary>
        /// Doubles are compared with !=. Assigning 10.0 over 10.0 does nothing, while 10.0 to 12.5
        /// stores, validates and fires "EdgeLabelX". NaN never equals itself, so assigning NaN over
        /// NaN still fires.
        /// </summary>
        public override double EdgeLabelX
        {
            get { return _edgeLabelX; }
            set
            {
                if (_edgeLabelX != value)
                {
                    var oldPropertyValue = _edgeLabelX;
                    _edgeLabelX = value;
                    this.Validate();
                    this.FirePropertyChanged("EdgeLabelX");
                }
            }
        }
        public override double EdgeLabelY
        {
            get { return _edgeLabelY; }
            set
            {
                if (_edgeLabelY != value)
                {
                    var oldPropertyValue = _edgeLabelY;
                    _edgeLabelY = value;
                    this.Validate();
                    this.FirePropertyChanged("EdgeLabelY");
                }
            }
        }
        public override double SourceLabelX
        {
            get { return _sourceLabelX; }
            set
            {
                if (_sourceLabelX != value)
                {
                    var oldPropertyValue = _sourceLabelX;
                    _sourceLabelX = value;
                    this.Validate();
                    this.FirePropertyChanged("SourceLabelX");
                }
            }
        }
        public override double SourceLabelY
        {
            get { return _sourceLabelY; }
            set
            {
                if (_sourceLabelY != value)
                {
                    var oldPropertyValue = _sourceLabelY;
                    _sourceLabelY = value;
                    this.Validate();
                    this.FirePropertyChanged("SourceLabelY");
                }
            }
        }
        public override double TargetLabelX
        {
            get { return _targetLabelX; }
            set
            {
                if (_targetLabelX != value)
                {
                    var oldPropertyValue = _targetLabelX;
                    _targetLabelX = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetLabelX");
                }
            }
        }
        public override double TargetLabelY
        {
            get { return _targetLabelY; }
            set
            {
                if (_targetLabelY != value)
                {
                    var oldPropertyValue = _targetLabelY;
                    _targetLabelY = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetLabelY");
                }
            }
        }
        /// <summary>
        /// The enum anchors use the same value gate: assigning the current anchor does nothing.
        /// </summary>
        public override LabelAnchorKind SourceLabelAnchor
        {
            get { return _sourceLabelAnchor; }
            set
            {
                if (_sourceLabelAnchor != value)
                {
                    var oldPropertyValue = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    this.Validate();
                    this.FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }
        public override LabelAnchorKind TargetLabelAnchor
        {
            get { return _targetLabelAnchor; }
            set
            {
                if (_targetLabelAnchor != value)
                {
                    var oldPropertyValue = _targetLabelAnchor;
                    _targetLabelAnchor = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetLabelAnchor");
                }
            }
        }
        public override LabelAnchorKind EdgeLabelAnchor
        {
            get { return _edgeLabelAnchor; }
            set
            {
                if (_edgeLabelAnchor != value)
                {
                    var oldPropertyValue = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    this.Validate();
                    this.FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }
        /// <summary>
        /// The join kind follows the same pattern and is copied both ways with the rest of the
        /// layout.
        /// </summary>
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            set
            {
                if (_currentEdgeJoinKind != value)
                {
                    var oldPropertyValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    this.Validate();
                    this.FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }
        /// <summary>
        /// Reference-typed ids have no early return: the value is always stored and Validate always
        /// runs. The event fires only when the old id was null and the new one is not, or when
        /// EqualsIgnoreVersion reports them different. An id it reports equal replaces the stored
        /// instance with no event.
        /// </summary>
        public override EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            set
            {
                var oldPropertyValue = _sourceNodeId;
                _sourceNodeId = value;
                this.Validate();
                if ((oldPropertyValue == null && _sourceNodeId != null) || (oldPropertyValue != null && !oldPropertyValue.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    this.FirePropertyChanged("SourceNodeId");
                }
            }
        }
        /// <summary>
        /// Same sequence as SourceNodeId, for the other end of the edge.
        /// </summary>
        public override EntityId TargetNodeId
        {
            get { return _targetNodeId; }
            set
            {
                var oldPropertyValue = _targetNodeId;
                _targetNodeId = value;
                this.Validate();
                if ((oldPropertyValue == null && _targetNodeId != null) || (oldPropertyValue != null && !oldPropertyValue.EqualsIgnoreVersion(_targetNodeId)))
                {
                    this.FirePropertyChanged("TargetNodeId");
                }
            }
        }
        /// <summary>
        /// Uses reference identity, so a distinct object with equal data still counts as a change.
        /// The new child is parented to this edge before Validate and the event run, so handlers
        /// see it already attached. Assigning null just clears the field.
        /// </summary>
        public RequirementContainsLinkSingleSemanticViewModel ContainsReqRship
        {
            get { return _containsReqRship; }
            set
            {
                if (!ReferenceEquals(_containsReqRship, value))
                {
                    _containsReqRship = value;
                    if (_containsReqRship != null)
                        _containsReqRship.SetParentViewModel(this);
                    this.Validate();
                    this.FirePropertyChanged("ContainsReqRship");
                }
            }
        }
        #endregion


        #region Validation

        /// <summary>
        /// Runs twenty-three checks in a fixed order, covering the layout properties, both node
        /// ids, the children, the stereotype, the intermediary ids and the semantic element. Each
        /// one passes null for its property, so a run leaves all of them without an error.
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
            ValidateContainsReqRship();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidateSemanticElement();
            ValidateLinkEdgeLabelView();
        }
        private void ValidateIsEdgeLabelVisible()
        {
            string validation = null;
            this.SetValidationError("IsEdgeLabelVisible", validation);
        }
        private void ValidateIsSourceLabelVisible()
        {
            string validation = null;
            this.SetValidationError("IsSourceLabelVisible", validation);
        }
        private void ValidateIsTargetLabelVisible()
        {
            string validation = null;
            this.SetValidationError("IsTargetLabelVisible", validation);
        }
        private void ValidateWaypointsAsString()
        {
            string validation = null;
            this.SetValidationError("WaypointsAsString", validation);
        }
        private void ValidateEdgeLabelX()
        {
            string validation = null;
            this.SetValidationError("EdgeLabelX", validation);
        }
        private void ValidateEdgeLabelY()
        {
            string validation = null;
            this.SetValidationError("EdgeLabelY", validation);
        }
        private void ValidateSourceLabelX()
        {
            string validation = null;
            this.SetValidationError("SourceLabelX", validation);
        }
        private void ValidateSourceLabelY()
        {
            string validation = null;
            this.SetValidationError("SourceLabelY", validation);
        }
        private void ValidateTargetLabelX()
        {
            string validation = null;
            this.SetValidationError("TargetLabelX", validation);
        }
        private void ValidateTargetLabelY()
        {
            string validation = null;
            this.SetValidationError("TargetLabelY", validation);
        }
        private void ValidateSourceLabelAnchor()
        {
            string validation = null;
            this.SetValidationError("SourceLabelAnchor", validation);
        }
        private void ValidateTargetLabelAnchor()
        {
            string validation = null;
            this.SetValidationError("TargetLabelAnchor", validation);
        }
        private void ValidateEdgeLabelAnchor()
        {
            string validation = null;
            this.SetValidationError("EdgeLabelAnchor", validation);
        }
        private void ValidateCurrentEdgeJoinKind()
        {
            string validation = null;
            this.SetValidationError("CurrentEdgeJoinKind", validation);
        }
        private void ValidateSourceNodeId()
        {
            string validation = null;
            this.SetValidationError("SourceNodeId", validation);
        }
        private void ValidateTargetNodeId()
        {
            string validation = null;
            this.SetValidationError("TargetNodeId", validation);
        }

        private void ValidateContainsReqRship()
        {
            string validation = null;
            this.SetValidationError("ContainsReqRship", validation);
        }
        #endregion

        #region Child Managment

        /// <summary>
        /// Appends the semantic child and then the label child, in that order, to the list returned
        /// by the base and returns that same list.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_containsReqRship);
            children.Add(_linkEdgeLabelView);
            return children;
        }

        /// <summary>
        /// Routes a child by property name. The two known names go straight into their fields,
        /// bypassing the setters, so neither Validate nor an event runs; any other name goes to the
        /// base. The parent link is set afterwards in every branch, including the base one. A child
        /// of the wrong type for a known name throws InvalidCastException.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ContainsReqRship))
            {
                _containsReqRship = (RequirementContainsLinkSingleSemanticViewModel)childViewModel;
            }
            else if (propertyName == nameof(LinkEdgeLabelView))
            {
                _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region Data Synchronization
        /// <summary>
        /// Each assignment goes through a setter, so every differing value triggers a full Validate
        /// and its own event. The node id setters validate even when the value is unchanged.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var requirementContainsLinkViewData = (RequirementContainsLinkViewData)viewData;
            IsEdgeLabelVisible = requirementContainsLinkViewData.IsEdgeLabelVisible;
            IsSourceLabelVisible = requirementContainsLinkViewData.IsSourceLabelVisible;
            IsTargetLabelVisible = requirementContainsLinkViewData.IsTargetLabelVisible;
            WaypointsAsString = requirementContainsLinkViewData.WaypointsAsString;
            EdgeLabelX = requirementContainsLinkViewData.EdgeLabelX;
            EdgeLabelY = requirementContainsLinkViewData.EdgeLabelY;
            SourceLabelX = requirementContainsLinkViewData.SourceLabelX;
            SourceLabelY = requirementContainsLinkViewData.SourceLabelY;
            TargetLabelX = requirementContainsLinkViewData.TargetLabelX;
            TargetLabelY = requirementContainsLinkViewData.TargetLabelY;
            SourceLabelAnchor = requirementContainsLinkViewData.SourceLabelAnchor;
            TargetLabelAnchor = requirementContainsLinkViewData.TargetLabelAnchor;
            EdgeLabelAnchor = requirementContainsLinkViewData.EdgeLabelAnchor;
            CurrentEdgeJoinKind = requirementContainsLinkViewData.CurrentEdgeJoinKind;
            SourceNodeId = requirementContainsLinkViewData.SourceNodeId;
            TargetNodeId = requirementContainsLinkViewData.TargetNodeId;
            StereoTypeName = requirementContainsLinkViewData.StereoTypeName;
            StereoTypeId = requirementContainsLinkViewData.StereoTypeId;
            SourceNodeIntermediaryId =  requirementContainsLinkViewData.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = requirementContainsLinkViewData.TargetNodeIntermediaryId;
            // A null child in the view data yields a null property. Otherwise
            // ViewModelFactory.GetOrCreate receives this edge and the child view data, and the
            // setter then parents the result to this edge.
            ContainsReqRship = requirementContainsLinkViewData.ContainsReqRship != null ? ViewModelFactory.GetOrCreate<RequirementContainsLinkSingleSemanticViewModel>(this, requirementContainsLinkViewData.ContainsReqRship) : null;
            // The label child is obtained the same way but, unlike the semantic child, is not
            // written back in CopyToViewData.
            LinkEdgeLabelView = requirementContainsLinkViewData.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, requirementContainsLinkViewData.LinkEdgeLabelView) : null;

        }
        /// <summary>
        /// Writes back the layout, node ids, intermediary ids and the semantic child; the
        /// stereotype and the label child are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var requirementContainsLinkViewData = (RequirementContainsLinkViewData)viewData;
            requirementContainsLinkViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
            requirementContainsLinkViewData.IsSourceLabelVisible = IsSourceLabelVisible;
            requirementContainsLinkViewData.IsTargetLabelVisible = IsTargetLabelVisible;
            requirementContainsLinkViewData.WaypointsAsString = WaypointsAsString;
            requirementContainsLinkViewData.EdgeLabelX = EdgeLabelX;
            requirementContainsLinkViewData.EdgeLabelY = EdgeLabelY;
            requirementContainsLinkViewData.SourceLabelX = SourceLabelX;
            requirementContainsLinkViewData.SourceLabelY = SourceLabelY;
            requirementContainsLinkViewData.TargetLabelX = TargetLabelX;
            requirementContainsLinkViewData.TargetLabelY = TargetLabelY;
            requirementContainsLinkViewData.SourceLabelAnchor = SourceLabelAnchor;
            requirementContainsLinkViewData.TargetLabelAnchor = TargetLabelAnchor;
            requirementContainsLinkViewData.EdgeLabelAnchor = EdgeLabelAnchor;
            requirementContainsLinkViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            requirementContainsLinkViewData.SourceNodeId = SourceNodeId;
            requirementContainsLinkViewData.TargetNodeId = TargetNodeId;
            // Converts the child back through GetViewData; with no child set, the null-conditional
            // stores null instead of throwing.
            requirementContainsLinkViewData.ContainsReqRship = ContainsReqRship?.GetViewData<RequirementContainsLinkSingleSemanticViewData>();
            requirementContainsLinkViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            requirementContainsLinkViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }

        /// <summary>
        /// Lists the ids to observe (own EntityId, both end nodes, stereotype) and skips nulls; no
        /// id from either child appears here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (SourceNodeId != null)
                yield return SourceNodeId;
            if (TargetNodeId != null)
                yield return TargetNodeId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }
        #endregion

        private void ValidateParentDiagramViewDataType()
        {
            var validation = (string)null;
            this.SetValidationError("ParentDiagramViewDataType", validation);
        }

        /// <summary>
        /// Settable only from within the assembly, here by CopyFromViewData. It neither validates
        /// nor is written back by CopyToViewData.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Stores every value but notifies only on null to non-null or when EqualsIgnoreVersion
        /// reports a difference; it does not call Validate.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldPropertyValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldPropertyValue == null && _stereoTypeId != null) || (oldPropertyValue != null && !oldPropertyValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private void ValidateStereoTypeName()
        {
            var validation = (string)null;
            this.SetValidationError("StereoTypeName", validation);
        }

        private void ValidateStereoTypeId()
        {
            var validation = (string)null;
            this.SetValidationError("StereoTypeId", validation);
        }

        /// <summary>
        /// String ids are compared by value, unlike the EntityId node ids, so assigning an
        /// identical string skips both validation and the event.
        /// </summary>
        public override string SourceNodeIntermediaryId
        {
            get 
            { 
                return _sourceNodeIntermediaryId; 
            }
            set
            {
                if (_sourceNodeIntermediaryId != value)
                {
                    var oldPropertyValue = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }

        /// <summary>
        /// Mirrors SourceNodeIntermediaryId for the target end.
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
                    var oldPropertyValue = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }

        private void ValidateSourceNodeIntermediaryId()
        {
            var validation = (string)null;
            this.SetValidationError("SourceNodeIntermediaryId", validation);
        }

        private void ValidateTargetNodeIntermediaryId()
        {
            var validation = (string)null;
            this.SetValidationError("TargetNodeIntermediaryId", validation);
        }

        /// <summary>
        /// A base-level alias for ContainsReqRship: reading returns the same child, and writing
        /// goes through its setter, so parenting, Validate and the event all happen. A non-null
        /// value of another ViewModel type throws InvalidCastException at the cast; null is
        /// accepted and clears the child.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get { return ContainsReqRship; }
            set { ContainsReqRship = (RequirementContainsLinkSingleSemanticViewModel)value; }
        }

        private void ValidateSemanticElement()
        {
            string validation = null;
            this.SetValidationError("SemanticElement", validation);
        }

        /// <summary>
        /// The private setter means outside code gets a label only through CopyFromViewData or
        /// AddChild. Reference identity decides whether it changed, and a new label is parented
        /// before Validate and the event run.
        /// </summary>
        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get { return _linkEdgeLabelView; }
            private set
            {
                if (!ReferenceEquals(_linkEdgeLabelView, value))
                {
                    _linkEdgeLabelView = value;
                    if (_linkEdgeLabelView != null)
                        _linkEdgeLabelView.SetParentViewModel(this);
                    this.Validate();
                    this.FirePropertyChanged("LinkEdgeLabelView");
                }
            }
        }

        private void ValidateLinkEdgeLabelView()
        {
            string validation = null;
            this.SetValidationError("LinkEdgeLabelView", validation);
        }
    }

}
