/*
 * Presents one goal-to-demand link of a diagram as an edge view model whose state mirrors a
 * GoalDemandLinkViewData. CopyFromViewData pushes each data field through the public setters, so
 * every changed value raises its own change notification and most also rerun Validate.
 * CopyToViewData writes most of those fields back into the data object. The semantic side of the
 * edge is a child GoalDemandRelationshipViewModel, reachable both as GoalDemandRelationship and as
 * the inherited SemanticElement. A second child, a LinkEdgeLabelViewModel, holds the label, and
 * both children are given this object as their parent whether they arrive through a setter or
 * through AddChild. The non-null node and stereotype ids are handed to the base class through
 * GetObservedEntityIds.
 */
using System;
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
    /// The ViewModel attribute ties this class to GoalDemandLinkViewData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to; passing a non-null ViewData of
    /// any other type there throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(GoalDemandLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class GoalDemandLinkViewModel : GraphEdgeViewModel
    {
        /// <summary>
        /// Backing fields for the overridden edge layout properties; each is written through its
        /// property setter, so every real change runs Validate and raises PropertyChanged.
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
        /// Entity ids of the two linked nodes and of the stereotype; their setters compare values
        /// with EqualsIgnoreVersion, and the non-null ones are among the ids returned by
        /// GetObservedEntityIds.
        /// </summary>
        private EntityId _targetNodeId;
        private EntityId _sourceNodeId;
        private EntityId _stereoTypeId;
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        /// <summary>
        /// Child view models; besides their setters, AddChild writes these two fields directly, and
        /// GetChildren appends both after the base class's children.
        /// </summary>
        private GoalDemandRelationshipViewModel _goalDemandRelationship;
        private LinkEdgeLabelViewModel _linkEdgeLabelView;

        /// <summary>
        /// Maps the base class's SemanticElement onto GoalDemandRelationship, so setting either
        /// runs the same setter; a value that is not a GoalDemandRelationshipViewModel fails the
        /// cast with InvalidCastException, while null passes through the cast.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get { return GoalDemandRelationship; }
            set { GoalDemandRelationship = (GoalDemandRelationshipViewModel) value; }
        }

        public GoalDemandLinkViewModel()
        {
        }

        /// <summary>
        /// Property for IsEdgeLabelVisible
        /// </summary>
        public override bool IsEdgeLabelVisible
        {
            get { return _isEdgeLabelVisible; }
            // Setter pattern shared by every value-typed and string property here: return early
            // when the value is unchanged, otherwise store it, revalidate the whole object and
            // raise PropertyChanged with the property name, so assigning the same value twice
            // raises only one event.
            set
            {
                if (_isEdgeLabelVisible != value)
                {
                    var oldValue = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    // Validation runs before the notification, so handlers of the event already
                    // see the validation state recorded for the new value.
                    Validate();       
                    FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }

        /// <summary>
        /// Property for IsSourceLabelVisible
        /// </summary>
        public override bool IsSourceLabelVisible
        {
            get { return _isSourceLabelVisible; }
            set
            {
                if (_isSourceLabelVisible != value)
                {
                    var oldValue = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();       
                    FirePropertyChanged("IsSourceLabelVisible");
                }
            }
        }

        /// <summary>
        /// Property for IsTargetLabelVisible
        /// </summary>
        public override bool IsTargetLabelVisible
        {
            get { return _isTargetLabelVisible; }
            set
            {
                if (_isTargetLabelVisible != value)
                {
                    var oldValue = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();       
                    FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }

        /// <summary>
        /// Property for WaypointsAsString
        /// </summary>
        public override string WaypointsAsString
        {
            get { return _waypointsAsString; }
            set
            {
                // String inequality in C# compares content, so assigning an equal but distinct
                // string instance raises no event; going from null to an empty string does count
                // as a change.
                if (_waypointsAsString != value)
                {
                    var oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();       
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }

        /// <summary>
        /// Property for EdgeLabelX
        /// </summary>
        public override double EdgeLabelX
        {
            get { return _edgeLabelX; }
            set
            {
                // Double comparison follows IEEE rules: NaN never equals itself, so assigning NaN
                // while the field already holds NaN still counts as a change and fires again,
                // whereas 0.0 and -0.0 compare equal and do not.
                if (_edgeLabelX != value)
                {
                    var oldValue = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();       
                    FirePropertyChanged("EdgeLabelX");
                }
            }
        }

        /// <summary>
        /// Property for EdgeLabelY
        /// </summary>
        public override double EdgeLabelY
        {
            get { return _edgeLabelY; }
            set
            {
                if (_edgeLabelY != value)
                {
                    var oldValue = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();       
                    FirePropertyChanged("EdgeLabelY");
                }
            }
        }

        /// <summary>
        /// Property for SourceLabelX
        /// </summary>
        public override double SourceLabelX
        {
            get { return _sourceLabelX; }
            set
            {
                if (_sourceLabelX != value)
                {
                    var oldValue = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();       
                    FirePropertyChanged("SourceLabelX");
                }
            }
        }

        /// <summary>
        /// Property for SourceLabelY
        /// </summary>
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

        /// <summary>
        /// Property for TargetLabelX
        /// </summary>
        public override double TargetLabelX
        {
            get { return _targetLabelX; }
            set
            {
                if (_targetLabelX != value)
                {
                    var oldValue = _targetLabelX;
                    _targetLabelX = value;
                    Validate();       
                    FirePropertyChanged("TargetLabelX");
                }
            }
        }

        /// <summary>
        /// Property for TargetLabelY
        /// </summary>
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

        /// <summary>
        /// Property for SourceLabelAnchor
        /// </summary>
        public override LabelAnchorKind SourceLabelAnchor
        {
            get { return _sourceLabelAnchor; }
            set
            {
                // LabelAnchorKind values compare by their underlying value, giving the same change
                // test as the numeric properties.
                if (_sourceLabelAnchor != value)
                {
                    var oldValue = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();       
                    FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }

        /// <summary>
        /// Property for TargetLabelAnchor
        /// </summary>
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

        /// <summary>
        /// Property for EdgeLabelAnchor
        /// </summary>
        public override LabelAnchorKind EdgeLabelAnchor
        {
            get { return _edgeLabelAnchor; }
            set
            {
                if (_edgeLabelAnchor != value)
                {
                    var oldValue = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();       
                    FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }

        /// <summary>
        /// Property for CurrentEdgeJoinKind
        /// </summary>
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            set
            {
                // Overrides the base edge's join kind with the same change test; the value is both
                // read from and written back to the view data.
                if (_currentEdgeJoinKind != value)
                {
                    var oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();       
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }

        /// <summary>
        /// Property for StereoTypeName
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Internal setter with no Validate call: only code in this assembly can assign it, and
            // a change only raises PropertyChanged.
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
        /// Property for TargetNodeId
        /// </summary>
        public override EntityId TargetNodeId
        {
            get { return _targetNodeId; }
            // Id setter pattern: the value is always stored and Validate always runs, even when
            // the id is unchanged; only the notification depends on the comparison below.
            set 
            {
                var oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                    
                // Fires when an id appears (null to non-null) or when a non-null old id differs
                // from the new one under EqualsIgnoreVersion. Example: replacing an id with one
                // for the same entity at a newer version stores the new id but raises no event;
                // null to null raises none either.
                if (oldValue == null && _targetNodeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId))
                    FirePropertyChanged("TargetNodeId");                
            }
        }

        /// <summary>
        /// Property for SourceNodeId
        /// </summary>
        public override EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            set 
            {
                var oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                    
                if (oldValue == null && _sourceNodeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId))
                    FirePropertyChanged("SourceNodeId");                
            }
        }

        /// <summary>
        /// Property for StereoTypeId
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set 
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                    
                // Same store-then-compare rule as the node ids, though StereoTypeId is declared by
                // this class rather than overridden.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                    FirePropertyChanged("StereoTypeId");                
            }
        }

        /// <summary>
        /// Property for SourceNodeIntermediaryId
        /// </summary>
        public override string SourceNodeIntermediaryId
        {
            get { return _sourceNodeIntermediaryId; }
            set
            {
                // The intermediary ids are plain strings compared by content, unlike the node ids,
                // which use EqualsIgnoreVersion.
                if (_sourceNodeIntermediaryId != value)
                {
                    var oldValue = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();       
                    FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }

        /// <summary>
        /// Property for TargetNodeIntermediaryId
        /// </summary>
        public override string TargetNodeIntermediaryId
        {
            get { return _targetNodeIntermediaryId; }
            set
            {
                if (_targetNodeIntermediaryId != value)
                {
                    var oldValue = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();       
                    FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }

        /// <summary>
        /// Property for GoalDemandRelationship
        /// </summary>
        public GoalDemandRelationshipViewModel GoalDemandRelationship
        {
            get { return _goalDemandRelationship; }
            // Compares by reference; a new non-null relationship view model is told that this
            // object is its parent before validation and notification, while assigning null only
            // clears the field.
            set
            {
                if (_goalDemandRelationship != value)
                {
                    _goalDemandRelationship = value;
                    if (_goalDemandRelationship != null)
                    {
                        _goalDemandRelationship.SetParentViewModel(this);
                    }     
                    Validate();       
                    FirePropertyChanged("GoalDemandRelationship");
                }
            }
        }

        /// <summary>
        /// Validate all properties. Normally you should not call this method.
        /// The property specific validation methods are automatically called.
        /// </summary>
        protected override void Validate()
        {
            // Runs each property validator in turn on every call, regardless of which property
            // changed, so one setter call touches the validation entry of every property listed
            // here.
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
            ValidateGoalDemandRelationship();
            ValidateLinkEdgeLabelView();
        }

        /// <summary>
        /// Validator pattern shared by all methods below: the error starts as null and is handed to
        /// SetValidationError under the property name, so each call records a null error for that
        /// property.
        /// </summary>
        private void ValidateSemanticElement()
        {
            string validationError = null;

            SetValidationError("SemanticElement", validationError);
        }

        private void ValidateIsEdgeLabelVisible()
        {
            string validationError = null;

            SetValidationError("IsEdgeLabelVisible", validationError);
        }

        private void ValidateIsSourceLabelVisible()
        {
            string validationError = null;

            SetValidationError("IsSourceLabelVisible", validationError);
        }

        private void ValidateIsTargetLabelVisible()
        {
            string validationError = null;

            SetValidationError("IsTargetLabelVisible", validationError);
        }

        private void ValidateWaypointsAsString()
        {
            string validationError = null;

            SetValidationError("WaypointsAsString", validationError);
        }

        private void ValidateEdgeLabelX()
        {
            string validationError = null;

            SetValidationError("EdgeLabelX", validationError);
        }

        private void ValidateEdgeLabelY()
        {
            string validationError = null;

            SetValidationError("EdgeLabelY", validationError);
        }

        private void ValidateSourceLabelX()
        {
            string validationError = null;

            SetValidationError("SourceLabelX", validationError);
        }

        private void ValidateSourceLabelY()
        {
            string validationError = null;

            SetValidationError("SourceLabelY", validationError);
        }

        private void ValidateTargetLabelX()
        {
            string validationError = null;

            SetValidationError("TargetLabelX", validationError);
        }

        private void ValidateTargetLabelY()
        {
            string validationError = null;

            SetValidationError("TargetLabelY", validationError);
        }

        private void ValidateSourceLabelAnchor()
        {
            string validationError = null;

            SetValidationError("SourceLabelAnchor", validationError);
        }

        private void ValidateTargetLabelAnchor()
        {
            string validationError = null;

            SetValidationError("TargetLabelAnchor", validationError);
        }

        private void ValidateEdgeLabelAnchor()
        {
            string validationError = null;

            SetValidationError("EdgeLabelAnchor", validationError);
        }

        private void ValidateCurrentEdgeJoinKind()
        {
            string validationError = null;

            SetValidationError("CurrentEdgeJoinKind", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;

            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateTargetNodeId()
        {
            string validationError = null;

            SetValidationError("TargetNodeId", validationError);
        }

        private void ValidateSourceNodeId()
        {
            string validationError = null;

            SetValidationError("SourceNodeId", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;

            SetValidationError("StereoTypeId", validationError);
        }

        private void ValidateSourceNodeIntermediaryId()
        {
            string validationError = null;

            SetValidationError("SourceNodeIntermediaryId", validationError);
        }

        private void ValidateTargetNodeIntermediaryId()
        {
            string validationError = null;

            SetValidationError("TargetNodeIntermediaryId", validationError);
        }

        private void ValidateGoalDemandRelationship()
        {
            string validationError = null;

            SetValidationError("GoalDemandRelationship", validationError);
        }

        /// <summary>
        /// Starts from the base class's child list and appends the relationship view model and then
        /// the label view model before returning it.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_goalDemandRelationship);
            children.Add(_linkEdgeLabelView);
            return children;
        }

        /// <summary>
        /// Routes an incoming child by property name: the two known names fill their fields
        /// directly, bypassing the setters, so neither Validate nor a change event runs; any other
        /// name is passed to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if (propertyName == "GoalDemandRelationship")
                _goalDemandRelationship = (GoalDemandRelationshipViewModel) childViewModel;
            else if (propertyName == "LinkEdgeLabelView")
                _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;

            else
                base.AddChild(childViewModel, propertyName);

            // Runs after all three branches, so a child handled by the base class also gets this
            // object as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Assignments go through the property setters, so each changed value raises its own
            // event and, except for StereoTypeName, reruns Validate; the three id setters run
            // Validate even when the id is unchanged.
            var data = (GoalDemandLinkViewData) viewData;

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
            StereoTypeName = data.StereoTypeName;
            TargetNodeId = data.TargetNodeId;
            SourceNodeId = data.SourceNodeId;
            StereoTypeId = data.StereoTypeId;
            SourceNodeIntermediaryId = data.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = data.TargetNodeIntermediaryId;
            // Child view models come from ViewModelFactory.GetOrCreate with this object as parent;
            // a null child in the data yields a null property, which the setters count as a change
            // only if a child was set before.
            GoalDemandRelationship = data.GoalDemandRelationship != null ? ViewModelFactory.GetOrCreate<GoalDemandRelationshipViewModel>(this, data.GoalDemandRelationship) : null;
            LinkEdgeLabelView = data.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, data.LinkEdgeLabelView) : null;
        }

        /// <summary>
        /// Writes state back in the order listed; StereoTypeName, which has only an internal
        /// setter, and LinkEdgeLabelView are read in CopyFromViewData but are not assigned here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (GoalDemandLinkViewData) viewData;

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
            // The relationship is converted back through its own GetViewData; a null relationship
            // writes null.
            data.GoalDemandRelationship = GoalDemandRelationship != null ? GoalDemandRelationship.GetViewData<GoalDemandRelationshipViewData>() : null;
            data.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            data.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }

        /// <summary>
        /// Entity ids of all entities that represent the state of this view model.
        /// This is used, for example, to watch for deletion of related entities.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only non-null ids, in the order entity, target node, source node, stereotype.
            // Example: a link with its own id and only SourceNodeId set yields two ids, EntityId
            // and then SourceNodeId.
            if (EntityId != null)
                yield return EntityId;
            if (TargetNodeId != null)
                yield return TargetNodeId;
            if (SourceNodeId != null)
                yield return SourceNodeId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        /// <summary>
        /// Property for LinkEdgeLabelView
        /// </summary>
        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get { return _linkEdgeLabelView; }
            // Private setter: within this class it is assigned from CopyFromViewData, while
            // AddChild writes the field directly; like GoalDemandRelationship, a non-null value
            // gains this object as its parent.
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
        /// Last validator called by Validate; like the others it records a null error, here for
        /// LinkEdgeLabelView.
        /// </summary>
        private void ValidateLinkEdgeLabelView()
        {
            string validationError = null;

            SetValidationError("LinkEdgeLabelView", validationError);
        }
    } 
}
