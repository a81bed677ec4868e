/*
 * Represents one object link drawn as an edge in an activity diagram. It extends
 * GraphEdgeViewModel with stored layout values, end node and intermediary ids, a stereotype, and a
 * child semantic view model held as ActivityFlow. Most setters store the value, rerun Validate and
 * then notify, while the stereotype setters are internal and only notify. CopyFromViewData and
 * CopyToViewData map these values to and from an ActivityObjectLinkViewData, building the child
 * through ViewModelFactory on the way in and turning it into its own view data on the way out.
 * SemanticElement exposes that child, and two static checks limit both link ends to action or
 * object nodes.
 */
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// The attribute pairs this view model with ActivityObjectLinkViewData, the type both copy
    /// methods cast their argument to.
    /// </summary>
    [ViewModel(typeof(ActivityObjectLinkViewData))]
    public class ActivityObjectLinkViewModel : GraphEdgeViewModel
    {
        public ActivityObjectLinkViewModel()
          : base()
        {
        }
        private bool _isEdgeLabelVisible;
        /// <summary>
        /// Overrides the base edge property with a private backing field. The setter returns early
        /// when the flag already holds the value, so no validation or notification happens.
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
                    // Validate runs before the notification, so listeners see refreshed errors.
                    // Because Validate calls every validator, each single change refreshes the
                    // entries of all twenty-two validated names.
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
        /// <summary>
        /// The waypoints are kept as one string and compared by value; this setter neither parses
        /// nor checks the content.
        /// </summary>
        private string _waypointsAsString;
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
        public override double EdgeLabelX
        {
            get { return _edgeLabelX; }
            set
            {
                // Doubles are compared with !=, and NaN != NaN is true, so assigning NaN when NaN
                // is already stored still reruns Validate and notifies. Any other repeated value,
                // such as 12.5 over 12.5, returns early.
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
        public override LabelAnchorKind SourceLabelAnchor
        {
            get { return _sourceLabelAnchor; }
            set
            {
                // Anchor kinds are enum values compared by value, so only a different kind
                // triggers validation and notification.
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
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            set
            {
                // The join kind follows the same guarded pattern, and both copy methods carry it
                // across in each direction.
                if (_currentEdgeJoinKind != value)
                {
                    EdgeJoinKind oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }
        private string _stereoTypeName;
        /// <summary>
        /// Stereo Type Name for the activity object link instance.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Only code in this assembly can set the stereotype name, and there is no Validate
            // call. CopyToViewData never writes it back, so it flows only from view data into this
            // model.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        private EntityId _sourceNodeId;
        public override EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            set
            {
                // The new node id is stored and validated before the comparison, so Validate runs
                // even when the same id is assigned again.
                EntityId oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                // Notification fires on null to non-null, or when EqualsIgnoreVersion reports the
                // old and new ids as different. Null to null is silent, and an id that
                // EqualsIgnoreVersion reports equal replaces the stored instance without
                // notification.
                if ((oldValue == null && _sourceNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }
        private EntityId _targetNodeId;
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
        /// Stereo Type Identifier for the activity object link instance.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // Works like the node id setters but without Validate: the stereotype id is stored
                // first and notified only under the same null and EqualsIgnoreVersion test.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        private string _sourceNodeIntermediaryId;
        public override string SourceNodeIntermediaryId
        {
            get { return _sourceNodeIntermediaryId; }
            set
            {
                // Intermediary ids are strings compared by value, and unlike the node ids an
                // unchanged value skips Validate entirely.
                if (_sourceNodeIntermediaryId != value)
                {
                    string oldValue = _sourceNodeIntermediaryId;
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
            set
            {
                if (_targetNodeIntermediaryId != value)
                {
                    string oldValue = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }
        /// <summary>
        /// Backing field for the child semantic view model. It is listed by GetChildren, filled by
        /// AddChild or the ActivityFlow setter, and mirrored by SemanticElement.
        /// </summary>
        private ActivityObjectLinkSingleSemanticViewModel _activityFlow;
        /// <summary>
        /// Activity Flow for the activity object link instance.
        /// </summary>
        public ActivityObjectLinkSingleSemanticViewModel ActivityFlow
        {
            get { return _activityFlow; }
            set
            {
                // The guard compares with !=, so reassigning the child already held does nothing,
                // not even re-parenting.
                if (_activityFlow != value)
                {
                    _activityFlow = value;
                    // A non-null child is told this edge is its parent before Validate and the
                    // notification run. Assigning null drops the reference without touching the
                    // previous child.
                    if (_activityFlow != null)
                    {
                        _activityFlow.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ActivityFlow");
                }
            }
        }
        /// <summary>
        /// Validate the ActivityObjectLinkViewData.
        /// </summary>
        protected override void Validate()
        {
            // Runs all twenty-two validators in declaration order, ending with SemanticElement,
            // and each passes a null message to SetValidationError under its own property name.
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
            ValidateActivityFlow();
            ValidateSemanticElement();
        }
        /// <summary>
        /// Each of these helpers leaves its message null, so it records a null message for its
        /// property on every pass.
        /// </summary>
        private void ValidateIsEdgeLabelVisible()
        {
            string validationErrorMessage = null;
            SetValidationError("IsEdgeLabelVisible", validationErrorMessage);
        }
        private void ValidateIsSourceLabelVisible()
        {
            string validationErrorMessage = null;
            SetValidationError("IsSourceLabelVisible", validationErrorMessage);
        }
        private void ValidateIsTargetLabelVisible()
        {
            string validationErrorMessage = null;
            SetValidationError("IsTargetLabelVisible", validationErrorMessage);
        }
        private void ValidateWaypointsAsString()
        {
            string validationErrorMessage = null;
            SetValidationError("WaypointsAsString", validationErrorMessage);
        }
        private void ValidateEdgeLabelX()
        {
            string validationErrorMessage = null;
            SetValidationError("EdgeLabelX", validationErrorMessage);
        }
        private void ValidateEdgeLabelY()
        {
            string validationErrorMessage = null;
            SetValidationError("EdgeLabelY", validationErrorMessage);
        }
        private void ValidateSourceLabelX()
        {
            string validationErrorMessage = null;
            SetValidationError("SourceLabelX", validationErrorMessage);
        }
        private void ValidateSourceLabelY()
        {
            string validationErrorMessage = null;
            SetValidationError("SourceLabelY", validationErrorMessage);
        }
        private void ValidateTargetLabelX()
        {
            string validationErrorMessage = null;
            SetValidationError("TargetLabelX", validationErrorMessage);
        }
        private void ValidateTargetLabelY()
        {
            string validationErrorMessage = null;
            SetValidationError("TargetLabelY", validationErrorMessage);
        }
        private void ValidateSourceLabelAnchor()
        {
            string validationErrorMessage = null;
            SetValidationError("SourceLabelAnchor", validationErrorMessage);
        }
        private void ValidateTargetLabelAnchor()
        {
            string validationErrorMessage = null;
            SetValidationError("TargetLabelAnchor", validationErrorMessage);
        }
        private void ValidateEdgeLabelAnchor()
        {
            string validationErrorMessage = null;
            SetValidationError("EdgeLabelAnchor", validationErrorMessage);
        }
        private void ValidateCurrentEdgeJoinKind()
        {
            string validationErrorMessage = null;
            SetValidationError("CurrentEdgeJoinKind", validationErrorMessage);
        }
        private void ValidateStereoTypeName()
        {
            string validationErrorMessage = null;
            SetValidationError("StereoTypeName", validationErrorMessage);
        }
        private void ValidateSourceNodeId()
        {
            string validationErrorMessage = null;
            SetValidationError("SourceNodeId", validationErrorMessage);
        }
        private void ValidateTargetNodeId()
        {
            string validationErrorMessage = null;
            SetValidationError("TargetNodeId", validationErrorMessage);
        }
        private void ValidateStereoTypeId()
        {
            string validationErrorMessage = null;
            SetValidationError("StereoTypeId", validationErrorMessage);
        }
        private void ValidateSourceNodeIntermediaryId()
        {
            string validationErrorMessage = null;
            SetValidationError("SourceNodeIntermediaryId", validationErrorMessage);
        }
        private void ValidateTargetNodeIntermediaryId()
        {
            string validationErrorMessage = null;
            SetValidationError("TargetNodeIntermediaryId", validationErrorMessage);
        }
        private void ValidateActivityFlow()
        {
            string validationErrorMessage = null;
            SetValidationError("ActivityFlow", validationErrorMessage);
        }
        /// <summary>
        /// Get the child viewmodels of this ActivityObjectLinkViewModel.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base class's children and appends the ActivityFlow child. List.Add
            // accepts null, so the list holds a null entry when no child is set.
            List<ViewModel> result = base.GetChildren();
            result.Add(_activityFlow);
            return result;
        }
        /// <summary>
        /// Add a child viewmodel
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The ActivityFlow child is written straight to the field, bypassing the property
            // setter, so no Validate or change notification happens. Any other property name goes
            // to the base implementation.
            if (propertyName == "ActivityFlow")
            {
                // The cast throws InvalidCastException if the child passed for ActivityFlow is
                // another view model type.
                _activityFlow = (ActivityObjectLinkSingleSemanticViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Both branches end here, so every added child gets this edge as its parent; a null
            // child would throw NullReferenceException at this call.
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Map the ActivityObjectLinkViewData into this viewmodel.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other ViewData type.
            ActivityObjectLinkViewData realViewData = (ActivityObjectLinkViewData)viewData;
            // Every value goes through its property setter, so each changed value reruns Validate
            // and fires its notification. Loading one view data object may therefore run Validate
            // many times.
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
            this.TargetNodeId = realViewData.TargetNodeId;
            this.SourceNodeId = realViewData.SourceNodeId;
            this.StereoTypeName = realViewData.StereoTypeName;
            this.StereoTypeId = realViewData.StereoTypeId;
            this.SourceNodeIntermediaryId = realViewData.SourceNodeIntermediaryId;
            this.TargetNodeIntermediaryId = realViewData.TargetNodeIntermediaryId;
            // When the view data carries no activity flow, the child is set to null. Otherwise
            // ViewModelFactory.GetOrCreate supplies a child view model for this parent and that
            // data, and the ActivityFlow setter then parents and validates it.
            this.ActivityFlow = realViewData.ActivityFlow != null ? ViewModelFactory.GetOrCreate<ActivityObjectLinkSingleSemanticViewModel>(this, realViewData.ActivityFlow) : null;
        }
        /// <summary>
        /// Map this viewmodel into ActivityObjectLinkViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back the layout values, node ids, child and intermediary ids. StereoTypeName
            // and StereoTypeId are read from view data in CopyFromViewData but are not written
            // here.
            ActivityObjectLinkViewData realViewData = (ActivityObjectLinkViewData)viewData;
            realViewData.IsEdgeLabelVisible = this.IsEdgeLabelVisible;
            realViewData.IsSourceLabelVisible = this.IsSourceLabelVisible;
            realViewData.IsTargetLabelVisible = this.IsTargetLabelVisible;
            realViewData.WaypointsAsString = this.WaypointsAsString;
            realViewData.EdgeLabelX = this.EdgeLabelX;
            realViewData.EdgeLabelY = this.EdgeLabelY;
            realViewData.SourceLabelX = this.SourceLabelX;
            realViewData.SourceLabelY = this.SourceLabelY;
            realViewData.TargetLabelX = this.TargetLabelX;
            realViewData.TargetLabelY = this.TargetLabelY;
            realViewData.SourceLabelAnchor = this.SourceLabelAnchor;
            realViewData.TargetLabelAnchor = this.TargetLabelAnchor;
            realViewData.EdgeLabelAnchor = this.EdgeLabelAnchor;
            realViewData.CurrentEdgeJoinKind = this.CurrentEdgeJoinKind;
            realViewData.TargetNodeId = this.TargetNodeId;
            realViewData.SourceNodeId = this.SourceNodeId;
            // The child is turned back into its own ActivityObjectLinkSingleSemanticViewData
            // through GetViewData, and a null child leaves the view data's ActivityFlow null.
            realViewData.ActivityFlow = this.ActivityFlow != null ? ActivityFlow.GetViewData<ActivityObjectLinkSingleSemanticViewData>() : null;
            realViewData.SourceNodeIntermediaryId = this.SourceNodeIntermediaryId;
            realViewData.TargetNodeIntermediaryId = this.TargetNodeIntermediaryId;
        }
        /// <summary>
        /// Provide the entities that this activity object link viewmodel observes.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A lazy iterator yielding this link's own id, then the source node, target node and
            // stereotype ids, skipping nulls. Ids held by the ActivityFlow child are not listed
            // here.
            if ((this.EntityId) != null)
            {
                yield return this.EntityId;
            }
            if ((this.SourceNodeId) != null)
            {
                yield return this.SourceNodeId;
            }
            if ((this.TargetNodeId) != null)
            {
                yield return this.TargetNodeId;
            }
            if ((this.StereoTypeId) != null)
            {
                yield return this.StereoTypeId;
            }
        }
        /// <summary>
        /// Determines whether an ActivityObjectLink may start at the given node.
        /// </summary>
        /// <param name="sourceNode">Source node from which edge is coming.</param>
        /// <returns>Returns true if the source node is an action node or an object node.</returns>
        public static bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
        {
            // Only the node's entity type id string is checked. A node whose EntityTypeId is the
            // ActivityActionNode or ActivityObjectNode wrapper name gives true, and any other
            // string gives false. A null node or a null EntityId throws NullReferenceException.
            bool isValid = true;
            if (sourceNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityActionNode" && sourceNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityObjectNode")
            {
                isValid = false;
            }
            return isValid;
        }
        /// <summary>
        /// Determines whether an ActivityObjectLink may end at the given target node.
        /// </summary>
        /// <param name="sourceNode">Source node from which edge is coming.</param>
        /// <param name="targetNode">Target node to where edge is going.</param>
        /// <returns>Returns true if the target node is an action node or an object node.</returns>
        public static bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // Applies to the target node the same two-type test that CanHaveAsSourceNode applies
            // to the source. A link from an action node to an object node passes, while a target
            // of any third type fails.
            bool isValid = true;
            if (targetNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityActionNode" && targetNode.EntityId.EntityTypeId != "Ixtevo.Objectif.EntityWrappers.ActivityObjectNode")
            {
                isValid = false;
            }
            return isValid;
        }
        /// <summary>
        /// Overrides the base edge's semantic element, so code working through the base type
        /// reaches this link's ActivityFlow child.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get
            {
                // Reading returns the same child that ActivityFlow holds, so both names always
                // agree.
                return (ActivityFlow);
            }
            set
            {
                // The cast throws InvalidCastException for a view model of another type. Null
                // passes through and clears the child through the ActivityFlow setter.
                ActivityFlow = (ActivityObjectLinkSingleSemanticViewModel)value;
            }
        }
        private void ValidateSemanticElement()
        {
            // Called last by Validate, recording a null message under the name SemanticElement.
            string validationErrorMessage = null;
            SetValidationError("SemanticElement", validationErrorMessage);
        }
    }
}
