/*
 * Holds the view state of a diagram edge that links two nodes and converts it to and from
 * ConnectorRelationshipLinkViewData. The view state covers label visibility, positions and
 * anchors, waypoints, join kind, stereotype, and source and target node identity. Most property
 * setters follow one pattern: store the value, run Validate, then raise a change notification.
 * CopyFromViewData loads every value through those setters, and CopyToViewData writes the values
 * back. The connector relationship and the link edge label are child view models: each is given
 * this edge as its parent, is listed by GetChildren, and can also be attached by name through
 * AddChild. GetObservedEntityIds yields whichever of the edge's own id, stereotype id and node ids
 * are not null.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using System.Linq;
using System.Collections.Generic;

#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// The first attribute pairs this class with ConnectorRelationshipLinkViewData, the type that
    /// CopyFromViewData and CopyToViewData cast to. The second attribute requests the All kind of
    /// extended view model commands.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.ConnectorRelationshipLinkViewData))]
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettings(Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.All)]
    public class ConnectorRelationshipLinkViewModel : Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel
    {
        /// <summary>
        /// These backing fields start at their defaults: false, 0, null and the default enum
        /// members. They are normally written through the property setters. The exception is the
        /// two child fields at the end, which AddChild assigns directly with no Validate and no
        /// notification.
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
        private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _sourceLabelAnchor;
        private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _targetLabelAnchor;
        private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _edgeLabelAnchor;
        private Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind _currentEdgeJoinKind;
        private string _stereoTypeName;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _sourceNodeId;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _targetNodeId;
        /// <summary>
        /// This field also backs SemanticElement, so both properties always read and write the same
        /// object.
        /// </summary>
        private ConnectorRelationshipLinkSemanticViewModel _connectorRelationship;
        private global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel _linkEdgeLabelView;

        /// <summary>
        /// Aliases the base class's semantic element to ConnectorRelationship. The setter casts, so
        /// a ViewModel of another type throws InvalidCastException. A null passes the cast and
        /// clears the relationship.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaViewModel.ViewModel SemanticElement 
        { 
            get { return ConnectorRelationship; } 
            set { ConnectorRelationship = (ConnectorRelationshipLinkSemanticViewModel)value; }
        }

        /// <summary>
        /// The constructor sets nothing; real values normally arrive later through
        /// CopyFromViewData.
        /// </summary>
        public ConnectorRelationshipLinkViewModel()
        {
        }

        /// <summary>
        /// Setting a value equal to the current one does nothing: no Validate call and no
        /// notification. Only a real change runs both.
        /// </summary>
        public override bool IsEdgeLabelVisible
        {
            get { return _isEdgeLabelVisible; }
            set
            {
                if (_isEdgeLabelVisible != value)
                {
                    bool _oldValue = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    // Validate runs before the notification, so any listener that reacts to the
                    // change already sees refreshed validation errors for every property.
                    Validate();
                    FirePropertyChanged("IsEdgeLabelVisible");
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
                    bool _oldValue = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsSourceLabelVisible");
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
                    bool _oldValue = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }

        /// <summary>
        /// The string == operator compares by value, so an equal string in a different instance
        /// fires nothing. Going from null to an empty string counts as a change.
        /// </summary>
        public override string WaypointsAsString
        {
            get { return _waypointsAsString; }
            set
            {
                if (_waypointsAsString != value)
                {
                    string _oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }

        /// <summary>
        /// The comparison uses double != semantics. Because NaN != NaN is true, assigning NaN while
        /// the value is already NaN still runs Validate and fires the notification each time.
        /// </summary>
        public override double EdgeLabelX
        {
            get { return _edgeLabelX; }
            set
            {
                if (_edgeLabelX != value)
                {
                    double _oldValue = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelX");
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
                    double _oldValue = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelY");
                }
            }
        }

        /// <summary>
        /// Source label coordinates follow the same change-only rule as the edge label coordinates
        /// above.
        /// </summary>
        public override double SourceLabelX
        {
            get { return _sourceLabelX; }
            set
            {
                if (_sourceLabelX != value)
                {
                    double _oldValue = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged("SourceLabelX");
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
                    double _oldValue = _sourceLabelY;
                    _sourceLabelY = value;
                    Validate();
                    FirePropertyChanged("SourceLabelY");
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
                    double _oldValue = _targetLabelX;
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged("TargetLabelX");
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
                    double _oldValue = _targetLabelY;
                    _targetLabelY = value;
                    Validate();
                    FirePropertyChanged("TargetLabelY");
                }
            }
        }

        /// <summary>
        /// Enum members are compared by value; a cast integer outside the defined members is stored
        /// like any other value.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind SourceLabelAnchor
        {
            get { return _sourceLabelAnchor; }
            set
            {
                if (_sourceLabelAnchor != value)
                {
                    Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _oldValue = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }

        public override Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind TargetLabelAnchor
        {
            get { return _targetLabelAnchor; }
            set
            {
                if (_targetLabelAnchor != value)
                {
                    Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _oldValue = _targetLabelAnchor;
                    _targetLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("TargetLabelAnchor");
                }
            }
        }

        public override Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind EdgeLabelAnchor
        {
            get { return _edgeLabelAnchor; }
            set
            {
                if (_edgeLabelAnchor != value)
                {
                    Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _oldValue = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }

        /// <summary>
        /// The join kind uses the same pattern. Assigning the member already held is ignored.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            set
            {
                if (_currentEdgeJoinKind != value)
                {
                    Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind _oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one does not call Validate; it only notifies on a value
        /// change. The setter is internal, so code outside this assembly can read the stereotype
        /// name but not assign it.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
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
        /// This setter always stores the new id and runs Validate, but it notifies only when the id
        /// differs ignoring version. For example, going from null to an id fires the notification.
        /// An id replaced by the same entity at a newer version is stored silently, because
        /// EqualsIgnoreVersion treats the two as equal. Null replaced by null fires nothing.
        /// </summary>
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId _oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((_oldValue == null && _stereoTypeId != null) ||
                    (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Intermediary ids are plain strings and use value comparison, unlike the EntityId-based
        /// node ids below.
        /// </summary>
        public override string SourceNodeIntermediaryId
        {
            get { return _sourceNodeIntermediaryId; }
            set
            {
                if (_sourceNodeIntermediaryId != value)
                {
                    string _oldValue = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }

        public override string TargetNodeIntermediaryId
        {
            get { return _targetNodeIntermediaryId; }
            set
            {
                if (_targetNodeIntermediaryId != value)
                {
                    string _oldValue = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }

        /// <summary>
        /// This follows the same store-always, notify-on-identity-change rule as StereoTypeId. A
        /// version bump of the same source node therefore updates the field without any
        /// notification.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaViewData.EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId _oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                if ((_oldValue == null && _sourceNodeId != null) ||
                    (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }

        /// <summary>
        /// This is identical in behavior to SourceNodeId, applied to the target end of the edge.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaViewData.EntityId TargetNodeId
        {
            get { return _targetNodeId; }
            set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId _oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if ((_oldValue == null && _targetNodeId != null) ||
                    (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_targetNodeId)))
                {
                    FirePropertyChanged("TargetNodeId");
                }
            }
        }

        /// <summary>
        /// The check is by reference, so a different instance with equal content still counts as a
        /// change. The new child is told this edge is its parent before Validate and the
        /// notification run; a null value skips that step through the ?. operator.
        /// </summary>
        public ConnectorRelationshipLinkSemanticViewModel ConnectorRelationship
        {
            get { return _connectorRelationship; }
            set
            {
                if (!ReferenceEquals(_connectorRelationship, value))
                {
                    _connectorRelationship = value;
                    _connectorRelationship?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("ConnectorRelationship");
                }
            }
        }

        /// <summary>
        /// Runs one rule per property in a fixed order, each reporting under its property name. The
        /// same order covers SemanticElement and ConnectorRelationship, which share one field. A
        /// new validation rule belongs in the matching V method by setting _error there.
        /// </summary>
        protected override void Validate()
        {
            VSemanticElement();
            VIsEdgeLabelVisible();
            VIsSourceLabelVisible();
            VIsTargetLabelVisible();
            VWaypointsAsString();
            VEdgeLabelX();
            VEdgeLabelY();
            VSourceLabelX();
            VSourceLabelY();
            VTargetLabelX();
            VTargetLabelY();
            VSourceLabelAnchor();
            VTargetLabelAnchor();
            VEdgeLabelAnchor();
            VCurrentEdgeJoinKind();
            VStereoTypeName();
            VStereoTypeId();
            VSourceNodeIntermediaryId();
            VTargetNodeIntermediaryId();
            VSourceNodeId();
            VTargetNodeId();
            VConnectorRelationship();
            VLinkEdgeLabelView();
        }

        /// <summary>
        /// Each V method passes a null error to SetValidationError for its property name, so every
        /// Validate call clears whatever error that name held.
        /// </summary>
        private void VSemanticElement()
        {
            string _error = null;
            SetValidationError("SemanticElement", _error);
        }

        private void VIsEdgeLabelVisible()
        {
            string _error = null;
            SetValidationError("IsEdgeLabelVisible", _error);
        }

        private void VIsSourceLabelVisible()
        {
            string _error = null;
            SetValidationError("IsSourceLabelVisible", _error);
        }

        private void VIsTargetLabelVisible()
        {
            string _error = null;
            SetValidationError("IsTargetLabelVisible", _error);
        }

        private void VWaypointsAsString()
        {
            string _error = null;
            SetValidationError("WaypointsAsString", _error);
        }

        private void VEdgeLabelX()
        {
            string _error = null;
            SetValidationError("EdgeLabelX", _error);
        }

        private void VEdgeLabelY()
        {
            string _error = null;
            SetValidationError("EdgeLabelY", _error);
        }

        private void VSourceLabelX()
        {
            string _error = null;
            SetValidationError("SourceLabelX", _error);
        }

        private void VSourceLabelY()
        {
            string _error = null;
            SetValidationError("SourceLabelY", _error);
        }

        private void VTargetLabelX()
        {
            string _error = null;
            SetValidationError("TargetLabelX", _error);
        }

        private void VTargetLabelY()
        {
            string _error = null;
            SetValidationError("TargetLabelY", _error);
        }

        private void VSourceLabelAnchor()
        {
            string _error = null;
            SetValidationError("SourceLabelAnchor", _error);
        }

        private void VTargetLabelAnchor()
        {
            string _error = null;
            SetValidationError("TargetLabelAnchor", _error);
        }

        private void VEdgeLabelAnchor()
        {
            string _error = null;
            SetValidationError("EdgeLabelAnchor", _error);
        }

        private void VCurrentEdgeJoinKind()
        {
            string _error = null;
            SetValidationError("CurrentEdgeJoinKind", _error);
        }

        /// <summary>
        /// This rule still runs whenever another property's setter calls Validate, even though the
        /// StereoTypeName setter itself never calls Validate.
        /// </summary>
        private void VStereoTypeName()
        {
            string _error = null;
            SetValidationError("StereoTypeName", _error);
        }

        private void VStereoTypeId()
        {
            string _error = null;
            SetValidationError("StereoTypeId", _error);
        }

        private void VSourceNodeIntermediaryId()
        {
            string _error = null;
            SetValidationError("SourceNodeIntermediaryId", _error);
        }

        private void VTargetNodeIntermediaryId()
        {
            string _error = null;
            SetValidationError("TargetNodeIntermediaryId", _error);
        }

        private void VSourceNodeId()
        {
            string _error = null;
            SetValidationError("SourceNodeId", _error);
        }

        private void VTargetNodeId()
        {
            string _error = null;
            SetValidationError("TargetNodeId", _error);
        }

        /// <summary>
        /// SemanticElement and this rule both read the same backing field, so a rule added to one
        /// would apply to the same value as the other.
        /// </summary>
        private void VConnectorRelationship()
        {
            string _error = null;
            SetValidationError("ConnectorRelationship", _error);
        }

        /// <summary>
        /// The base list is extended with the two child view models. Both are added even when they
        /// are null, so anything walking the result can meet null entries.
        /// </summary>
        protected override List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> list = base.GetChildren();
            list.Add(_connectorRelationship);
            list.Add(_linkEdgeLabelView);
            return list;
        }

        /// <summary>
        /// Collects the diagram's top-level nodes plus the GraphNodeViewModel elements directly
        /// inside each of them. The loop runs over a separate snapshot because AddRange grows the
        /// list while it is being walked, which would otherwise throw InvalidOperationException.
        /// The snapshot also limits the result to one level of nesting. For example, with nodes A
        /// and B, A holding A1, and A1 holding A2, the result is A, B, A1.
        /// </summary>
        protected override List<GraphNodeViewModel> GetAllNodes()
        {
            var list = this.ParentDiagram.Nodes.ToList();
            foreach (var node in list.ToList())
            {
                list.AddRange(node.Elements.OfType<GraphNodeViewModel>().ToList());
            }
            return list;
        }

        /// <summary>
        /// Attaches a child by the name of the property it belongs to, writing the field directly
        /// with no Validate call and no notification. Names other than the two handled here go to
        /// the base class. The parent link is set after the switch, so it applies to every branch,
        /// including the base one.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ConnectorRelationship":
                    _connectorRelationship = (ConnectorRelationshipLinkSemanticViewModel)childViewModel;
                    break;
                case "LinkEdgeLabelView":
                    _linkEdgeLabelView = (global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Assigns through the public setters, so each value that actually changes runs Validate
        /// and raises its own notification, and unchanged values stay silent. Validate can
        /// therefore run many times during one load.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ConnectorRelationshipLinkViewData)viewData;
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
            this.StereoTypeId = data.StereoTypeId;
            this.SourceNodeIntermediaryId = data.SourceNodeIntermediaryId;
            this.TargetNodeIntermediaryId = data.TargetNodeIntermediaryId;
            this.SourceNodeId = data.SourceNodeId;
            this.TargetNodeId = data.TargetNodeId;
            // A child present in the data is resolved through ViewModelFactory with this edge as
            // owner. A null child in the data clears the property, which counts as a change only
            // if a child was attached before.
            this.ConnectorRelationship = data.ConnectorRelationship != null ? 
                ViewModelFactory.GetOrCreate<ConnectorRelationshipLinkSemanticViewModel>(this, data.ConnectorRelationship) : null;
            this.LinkEdgeLabelView = data.LinkEdgeLabelView != null ? 
                ViewModelFactory.GetOrCreate<global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel>(this, data.LinkEdgeLabelView) : null;
        }

        /// <summary>
        /// This mirrors CopyFromViewData field by field, except that StereoTypeName is not written
        /// back, so the view data keeps whatever stereotype name it already held. Child view models
        /// are turned back into their view data with GetViewData, and null children become null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ConnectorRelationshipLinkViewData)viewData;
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
            data.StereoTypeId = StereoTypeId;
            data.SourceNodeId = SourceNodeId;
            data.TargetNodeId = TargetNodeId;
            data.ConnectorRelationship = this.ConnectorRelationship is null ? null : this.ConnectorRelationship.GetViewData<ConnectorRelationshipLinkSemanticViewData>(); ;
            data.SourceNodeIntermediaryId = this.SourceNodeIntermediaryId;
            data.TargetNodeIntermediaryId = this.TargetNodeIntermediaryId;
            data.LinkEdgeLabelView = this.LinkEdgeLabelView is null ? null : this.LinkEdgeLabelView.GetViewData<global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>();
        }

        /// <summary>
        /// This is a lazy iterator, so the ids reflect the property values at the moment of
        /// enumeration, not at the moment of the call. The order is fixed: the edge's own id, then
        /// stereotype, then source, then target, and null ids are skipped. For example, an edge
        /// with only its own id and both node ids set yields three ids. Duplicates are not removed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if (SourceNodeId != null)
            {
                yield return SourceNodeId;
            }

            if (TargetNodeId != null)
            {
                yield return TargetNodeId;
            }
        }

        /// <summary>
        /// The private setter means outside code cannot replace the label. Inside the class,
        /// CopyFromViewData sets it through this property, while AddChild writes the field
        /// directly.
        /// </summary>
        public global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get { return _linkEdgeLabelView; }
            private set
            {
                if (!ReferenceEquals(_linkEdgeLabelView, value))
                {
                    _linkEdgeLabelView = value;
                    _linkEdgeLabelView?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("LinkEdgeLabelView");
                }
            }
        }

        /// <summary>
        /// This runs last in Validate; like the other rules, it clears any error stored under its
        /// name.
        /// </summary>
        private void VLinkEdgeLabelView()
        {
            string _error = null;
            SetValidationError("LinkEdgeLabelView", _error);
        }
    }
}
