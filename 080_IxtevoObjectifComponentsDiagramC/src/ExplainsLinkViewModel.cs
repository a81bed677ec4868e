namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaDiagramEnums;

    /// <summary>
    /// ViewModel of the view data <see cref="ExplainsLinkViewData"/>.
    /// </summary>
    [ViewModel(typeof(ExplainsLinkViewData))]
    public class ExplainsLinkViewModel : GraphEdgeViewModel
    {
        /// <summary>
        /// The value for the property <see cref="IsEdgeLabelVisible"/>.
        /// </summary>
        private bool _isEdgeLabelVisible;

        /// <summary>
        /// The value for the property <see cref="WaypointsAsString"/>.
        /// </summary>
        private string _waypointsAsString;

        /// <summary>
        /// The value for the property <see cref="EdgeLabelX"/>.
        /// </summary>
        private double _edgeLabelX;

        /// <summary>
        /// The value for the property <see cref="EdgeLabelY"/>.
        /// </summary>
        private double _edgeLabelY;

        /// <summary>
        /// The value for the property <see cref="EdgeLabelAnchor"/>.
        /// </summary>
        private LabelAnchorKind _edgeLabelAnchor;

        /// <summary>
        /// The value for the property <see cref="TargetNodeId"/>.
        /// </summary>
        private EntityId _targetNodeId;

        /// <summary>
        /// The value for the property <see cref="SourceNodeId"/>.
        /// </summary>
        private EntityId _sourceNodeId;


        /// <summary>
        /// Initializes a new instance of the <see cref="ExplainsLinkViewModel" /> class.
        /// </summary>
        public ExplainsLinkViewModel()
        {
        }

        /// <summary>
        /// Retrieves all nodes of parent diagram, including contained nodes.
        /// </summary>
        protected override List<GraphNodeViewModel> GetAllNodes()
        {
            // Starts from the diagram's top-level nodes; only one level of containment is added,
            // so nodes nested inside contained nodes are not included.
            var allNodes = this.ParentDiagram.Nodes.ToList();
            // Iterates over a snapshot copy because the loop appends to allNodes, and enumerating
            // a List while adding to it throws InvalidOperationException.
            foreach(var node in allNodes.ToList())
            {
                // For example, two top-level nodes with three and one contained child nodes give a
                // list of six: the two parents first, then the four children in parent order.
                allNodes.AddRange(node.Elements.OfType<GraphNodeViewModel>().ToList());
            }
            return allNodes;
        }

        /// <summary>
        /// Gets or sets the value of the property IsEdgeLabelVisible.
        /// </summary>
        public override bool IsEdgeLabelVisible
        {
            get
            {
                return _isEdgeLabelVisible;
            }

            set
            {
                // Assigning an equal value does nothing, so no validation pass and no change
                // notification run.
                if (_isEdgeLabelVisible != value)
                {
                    var oldValue = _isEdgeLabelVisible;
                    
                    // The field is assigned before Validate so the validation pass sees the new
                    // value.
                    _isEdgeLabelVisible = value;
                    this.Validate();
                    // Notification comes after validation so listeners reacting to the change
                    // already see the updated validation errors.
                    this.FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property WaypointsAsString.
        /// </summary>
        public override string WaypointsAsString
        {
            get
            {
                return _waypointsAsString;
            }

            set
            {
                // String comparison here is by value, so assigning an equal string raises no
                // notification.
                if (_waypointsAsString != value)
                {
                    var oldValue = _waypointsAsString;
                    
                    _waypointsAsString = value;
                    this.Validate();
                    this.FirePropertyChanged("WaypointsAsString");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property EdgeLabelX.
        /// </summary>
        public override double EdgeLabelX
        {
            get
            {
                return _edgeLabelX;
            }

            set
            {
                // Exact double comparison: any difference, however small, counts as a change and
                // raises a notification.
                if (_edgeLabelX != value)
                {
                    var oldValue = _edgeLabelX;
                    
                    _edgeLabelX = value;
                    this.Validate();
                    this.FirePropertyChanged("EdgeLabelX");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property EdgeLabelY.
        /// </summary>
        public override double EdgeLabelY
        {
            get
            {
                return _edgeLabelY;
            }

            set
            {
                if (_edgeLabelY != value)
                {
                    var oldValue = _edgeLabelY;
                    
                    _edgeLabelY = value;
                    this.Validate();
                    this.FirePropertyChanged("EdgeLabelY");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property EdgeLabelAnchor.
        /// </summary>
        public override LabelAnchorKind EdgeLabelAnchor
        {
            get
            {
                return _edgeLabelAnchor;
            }

            set
            {
                if (_edgeLabelAnchor != value)
                {
                    var oldValue = _edgeLabelAnchor;
                    
                    _edgeLabelAnchor = value;
                    this.Validate();
                    this.FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property TargetNodeId.
        /// </summary>
        public override EntityId TargetNodeId
        {
            get
            {
                return _targetNodeId;
            }

            set
            {
                // Unlike the plain-value setters, the id is always stored and validated, even when
                // it equals the old one.
                var oldValue = _targetNodeId;
                
                _targetNodeId = value;
                this.Validate();
                // Notification fires when the id goes from null to non-null, or when it differs
                // ignoring version; a change of version alone, or a change from non-null to null,
                // is stored silently.
                if (oldValue == null && _targetNodeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId))
                {
                    this.FirePropertyChanged("TargetNodeId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property SourceNodeId.
        /// </summary>
        public override EntityId SourceNodeId
        {
            get
            {
                return _sourceNodeId;
            }

            set
            {
                // Same rule as TargetNodeId: only a version-independent change or a null-to-value
                // change raises notification.
                var oldValue = _sourceNodeId;
                
                _sourceNodeId = value;
                this.Validate();
                if (oldValue == null && _sourceNodeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId))
                {
                    this.FirePropertyChanged("SourceNodeId");
                }
            }
        }

        /// <summary>
        /// Checks the validity of data of the ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // Every setter runs this full pass, so each property assignment revalidates all nine
            // properties.
            this.ValidateIsEdgeLabelVisible();
            this.ValidateWaypointsAsString();
            this.ValidateEdgeLabelX();
            this.ValidateEdgeLabelY();
            this.ValidateEdgeLabelAnchor();
            this.ValidateTargetNodeId();
            this.ValidateSourceNodeId();
            this.ValidateSourceNodeIntermediaryId();
            this.ValidateTargetNodeIntermediaryId();
        }

        /// <summary>
        /// Validates the property IsEdgeLabelVisible.
        /// </summary>
        private void ValidateIsEdgeLabelVisible()            
        {
            string error = null;
            this.SetValidationError("IsEdgeLabelVisible", error);
        }

        /// <summary>
        /// Validates the property WaypointsAsString.
        /// </summary>
        private void ValidateWaypointsAsString()            
        {
            string error = null;
            this.SetValidationError("WaypointsAsString", error);
        }

        /// <summary>
        /// Validates the property EdgeLabelX.
        /// </summary>
        private void ValidateEdgeLabelX()            
        {
            string error = null;
            this.SetValidationError("EdgeLabelX", error);
        }

        /// <summary>
        /// Validates the property EdgeLabelY.
        /// </summary>
        private void ValidateEdgeLabelY()            
        {
            string error = null;
            this.SetValidationError("EdgeLabelY", error);
        }

        /// <summary>
        /// Validates the property EdgeLabelAnchor.
        /// </summary>
        private void ValidateEdgeLabelAnchor()            
        {
            string error = null;
            this.SetValidationError("EdgeLabelAnchor", error);
        }

        /// <summary>
        /// Validates the property TargetNodeId.
        /// </summary>
        private void ValidateTargetNodeId()            
        {
            string error = null;
            this.SetValidationError("TargetNodeId", error);
        }

        /// <summary>
        /// Validates the property SourceNodeId.
        /// </summary>
        private void ValidateSourceNodeId()            
        {
            string error = null;
            this.SetValidationError("SourceNodeId", error);
        }

        /// <summary>
        /// Copies the specified view-data to this instance.
        /// </summary>
        /// <param name="viewData">The view data which data should be copied to this instance.</param>
        /// <remarks>
        /// This method should only copy the values but not set further information, observers 
        /// or anything else, only when necessary also consider overriding 
        /// <see cref="RiaFramework.RiaViewModel.ViewModel.UpdateFromViewData(ViewData)"/> to handle additional aspects.
        /// </remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException if given view data of any other type.
            var vd = (ExplainsLinkViewData)viewData;
            // Each assignment goes through the property setter, so unchanged values raise no
            // notification while changed ones validate and notify one by one.
            this.IsEdgeLabelVisible = vd.IsEdgeLabelVisible;
            this.WaypointsAsString = vd.WaypointsAsString;
            this.EdgeLabelX = vd.EdgeLabelX;
            this.EdgeLabelY = vd.EdgeLabelY;
            this.EdgeLabelAnchor = vd.EdgeLabelAnchor;
            // Node ids use the version-ignoring comparison, so a view data carrying only a newer
            // version of the same node updates the stored id without notifying.
            this.TargetNodeId = vd.TargetNodeId;
            this.SourceNodeId = vd.SourceNodeId;
            this.SourceNodeIntermediaryId = vd.SourceNodeIntermediaryId;
            this.TargetNodeIntermediaryId = vd.TargetNodeIntermediaryId;
        }

        /// <summary>
        /// Copies the data of this instance to the specified view-data.
        /// </summary>
        /// <param name="viewData">The view data as destination for this instance.</param>
        /// <remarks>
        /// This method should only copy the values but not set persistency information or anything else,
        /// only when necessary also consider overriding 
        /// <see cref="RiaFramework.RiaViewModel.ViewModel.UpdateViewData(ViewData)"/> to handle additional aspects.
        /// </remarks>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes every mirrored property back; it must stay in step with CopyFromViewData so a
            // round trip loses nothing.
            var vd = (ExplainsLinkViewData)viewData;
            vd.IsEdgeLabelVisible = this.IsEdgeLabelVisible;
            vd.WaypointsAsString = this.WaypointsAsString;
            vd.EdgeLabelX = this.EdgeLabelX;
            vd.EdgeLabelY = this.EdgeLabelY;
            vd.EdgeLabelAnchor = this.EdgeLabelAnchor;
            vd.TargetNodeId = this.TargetNodeId;
            vd.SourceNodeId = this.SourceNodeId;
            vd.SourceNodeIntermediaryId = this.SourceNodeIntermediaryId;
            vd.TargetNodeIntermediaryId = this.TargetNodeIntermediaryId;
        }

        /// <summary>
        /// Gets the entity ids of the entities which are observed by this viewmodel.
        /// </summary>
        /// <returns>The entity ids or null if no entity ids are observed.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, so the sequence may be empty but never contains null.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            // Observing the connected nodes lets this link react when either endpoint entity
            // changes.
            if (this.TargetNodeId != null)
            {
                yield return this.TargetNodeId;
            }
            if (this.SourceNodeId != null)
            {
                yield return this.SourceNodeId;
            }
        }

        /// <summary>
        /// The value for the property <see cref="SourceNodeIntermediaryId"/>.
        /// </summary>
        private string _sourceNodeIntermediaryId;

        /// <summary>
        /// The value for the property <see cref="TargetNodeIntermediaryId"/>.
        /// </summary>
        private string _targetNodeIntermediaryId;

        /// <summary>
        /// Gets or sets the value of the property SourceNodeIntermediaryId.
        /// </summary>
        public override string SourceNodeIntermediaryId
        {
            get
            {
                return _sourceNodeIntermediaryId;
            }

            set
            {
                // Intermediary ids are plain strings and use ordinary value comparison, unlike the
                // EntityId node ids.
                if (_sourceNodeIntermediaryId != value)
                {
                    var oldValue = _sourceNodeIntermediaryId;
                    
                    _sourceNodeIntermediaryId = value;
                    this.Validate();
                    this.FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the property TargetNodeIntermediaryId.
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
                    var oldValue = _targetNodeIntermediaryId;
                    
                    _targetNodeIntermediaryId = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }

        /// <summary>
        /// Validates the property SourceNodeIntermediaryId.
        /// </summary>
        private void ValidateSourceNodeIntermediaryId()            
        {
            string error = null;
            this.SetValidationError("SourceNodeIntermediaryId", error);
        }

        /// <summary>
        /// Validates the property TargetNodeIntermediaryId.
        /// </summary>
        private void ValidateTargetNodeIntermediaryId()            
        {
            string error = null;
            this.SetValidationError("TargetNodeIntermediaryId", error);
        }
    }
}
