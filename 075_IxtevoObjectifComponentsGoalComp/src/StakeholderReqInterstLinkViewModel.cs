/*
 * Represents a stakeholder-requirement-interest link as a diagram edge. It extends
 * GraphEdgeViewModel with label visibility, positions and anchors, waypoints, join kind, source
 * and target node ids, a stereotype, and two child view models: the
 * StakeholderReqInterestRelationshipViewModel that serves as the semantic element, and a
 * LinkEdgeLabelViewModel. CopyFromViewData fills every property from
 * StakeholderReqInterstLinkViewData through its setter, and CopyToViewData writes them back,
 * converting the children with GetViewData. Most setters skip equal values and otherwise store the
 * value, call Validate over all properties and raise PropertyChanged by a string name. The three
 * EntityId setters instead always store and validate, and notify only when the id changes ignoring
 * version. GetObservedEntityIds reports this edge's own id plus the non-null node and stereotype
 * ids.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(StakeholderReqInterstLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class StakeholderReqInterstLinkViewModel : GraphEdgeViewModel
    {
        #region Fields

        /// <summary>
        /// Backing fields for the edge properties; these are written only through their setters, so
        /// each change follows the setter's compare, validate and notify sequence.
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
        /// EntityId fields; their setters compare old and new with EqualsIgnoreVersion rather than
        /// with the != operator.
        /// </summary>
        private EntityId _sourceNodeId;
        private EntityId _stereoTypeId;
        private EntityId _targetNodeId;
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        /// <summary>
        /// Child view models; besides their setters, AddChild assigns these directly, without
        /// validation or notification.
        /// </summary>
        private StakeholderReqInterestRelationshipViewModel _stakeholderReqInterestRelationship;
        private LinkEdgeLabelViewModel _linkEdgeLabelView;
        #endregion

        #region Overrides of ViewModel
        /// <summary>
        /// Aliases the base SemanticElement to the relationship child. The getter returns it and
        /// the setter casts, so assigning any other ViewModel type throws InvalidCastException,
        /// while null passes the cast and clears the child.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get { return StakeholderReqInterestRelationship; }
            set { StakeholderReqInterestRelationship = (StakeholderReqInterestRelationshipViewModel)value; }
        }
        #endregion


        #region Properties
        /// <summary>
        /// Is Edge Label Visible
        /// </summary>
        public override Boolean IsEdgeLabelVisible
        {
            get { return _isEdgeLabelVisible; }
            set
            {
                // Value comparison on bool; an unchanged value skips both Validate and the
                // notification.
                if (_isEdgeLabelVisible != value)
                {
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }

        /// <summary>
        /// Is Source Label Visible
        /// </summary>
        public override Boolean IsSourceLabelVisible
        {
            get { return _isSourceLabelVisible; }
            set
            {
                if (_isSourceLabelVisible != value)
                {
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsSourceLabelVisible");
                }
            }
        }

        /// <summary>
        /// Is Target Label Visible
        /// </summary>
        public override Boolean IsTargetLabelVisible
        {
            get { return _isTargetLabelVisible; }
            set
            {
                if (_isTargetLabelVisible != value)
                {
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }

        /// <summary>
        /// Specifies waypoints of the edge separated by commas eg: Waypoints: (1,2),(2,3),(3,4)<br/>For more info, see WaypointsAsString property in parent model.
        /// </summary>
        public override String WaypointsAsString
        {
            get { return _waypointsAsString; }
            set
            {
                // Compared as string contents; the waypoint text is stored as is, with no parsing
                // or checking in this setter.
                if (_waypointsAsString != value)
                {
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }

        /// <summary>
        /// Edge Label X
        /// </summary>
        public override Double EdgeLabelX
        {
            get { return _edgeLabelX; }
            set
            {
                // Double != is a value comparison, so setting the same coordinate again is
                // ignored; NaN never equals itself, so each assignment of NaN still revalidates
                // and notifies.
                if (_edgeLabelX != value)
                {
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelX");
                }
            }
        }

        /// <summary>
        /// Edge Label Y
        /// </summary>
        public override Double EdgeLabelY
        {
            get { return _edgeLabelY; }
            set
            {
                if (_edgeLabelY != value)
                {
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelY");
                }
            }
        }

        /// <summary>
        /// Source Label X
        /// </summary>
        public override Double SourceLabelX
        {
            get { return _sourceLabelX; }
            set
            {
                // Source label coordinates follow the same pattern; changing either axis runs the
                // full Validate over every property.
                if (_sourceLabelX != value)
                {
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged("SourceLabelX");
                }
            }
        }

        /// <summary>
        /// Source Label Y
        /// </summary>
        public override Double SourceLabelY
        {
            get { return _sourceLabelY; }
            set
            {
                if (_sourceLabelY != value)
                {
                    _sourceLabelY = value;
                    Validate();
                    FirePropertyChanged("SourceLabelY");
                }
            }
        }

        /// <summary>
        /// Target Label X
        /// </summary>
        public override Double TargetLabelX
        {
            get { return _targetLabelX; }
            set
            {
                if (_targetLabelX != value)
                {
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged("TargetLabelX");
                }
            }
        }

        /// <summary>
        /// Target Label Y
        /// </summary>
        public override Double TargetLabelY
        {
            get { return _targetLabelY; }
            set
            {
                if (_targetLabelY != value)
                {
                    _targetLabelY = value;
                    Validate();
                    FirePropertyChanged("TargetLabelY");
                }
            }
        }

        /// <summary>
        /// Source Label Anchor
        /// </summary>
        public override LabelAnchorKind SourceLabelAnchor
        {
            get { return _sourceLabelAnchor; }
            set
            {
                // Enum values are compared directly; changing an anchor re-runs every check before
                // PropertyChanged is raised.
                if (_sourceLabelAnchor != value)
                {
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }

        /// <summary>
        /// Target Label Anchor
        /// </summary>
        public override LabelAnchorKind TargetLabelAnchor
        {
            get { return _targetLabelAnchor; }
            set
            {
                if (_targetLabelAnchor != value)
                {
                    _targetLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("TargetLabelAnchor");
                }
            }
        }

        /// <summary>
        /// Edge Label Anchor
        /// </summary>
        public override LabelAnchorKind EdgeLabelAnchor
        {
            get { return _edgeLabelAnchor; }
            set
            {
                if (_edgeLabelAnchor != value)
                {
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }

        /// <summary>
        /// Current Edge Join Kind
        /// </summary>
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            set
            {
                if (_currentEdgeJoinKind != value)
                {
                    // The join kind follows the same pattern: each real change revalidates all
                    // properties before notifying.
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }

        /// <summary>
        /// Name of the current selected element stereotype.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // The setter is internal and, unlike most setters here, does not call Validate; only
            // code in this assembly can change the name.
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
        /// Source Node Id
        /// </summary>
        public override EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            set
            {
                // The new id is stored and validated on every assignment, even an equal one, so a
                // newer version of the same entity replaces the old value.
                EntityId oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                // Notifies in two cases: the old value is null and the new one is not, or the old
                // value is set and EqualsIgnoreVersion reports a different entity. For example,
                // replacing an id with the same entity at a later version updates the field
                // silently, and assigning null over null raises nothing.
                if (oldValue == null && _sourceNodeId != null
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }

        /// <summary>
        /// Stereotype Id of the current element
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // Same store, validate and notify rule as SourceNodeId: the id is always replaced,
                // and StereoTypeId fires only when the entity itself differs, not just its
                // version.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Target Node Id
        /// </summary>
        public override EntityId TargetNodeId
        {
            get { return _targetNodeId; }
            set
            {
                // The target id follows the same rule: it is always stored and revalidated, and a
                // notification is raised only for a different entity.
                EntityId oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if (oldValue == null && _targetNodeId != null
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
                {
                    FirePropertyChanged("TargetNodeId");
                }
            }
        }

        /// <summary>
        /// Source Node Intermediary Id
        /// </summary>
        public override String SourceNodeIntermediaryId
        {
            get { return _sourceNodeIntermediaryId; }
            set
            {
                // Intermediary ids are plain strings, so these setters use ordinary content
                // comparison instead of EqualsIgnoreVersion.
                if (_sourceNodeIntermediaryId != value)
                {
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }

        /// <summary>
        /// Target Node Intermediary Id
        /// </summary>
        public override String TargetNodeIntermediaryId
        {
            get { return _targetNodeIntermediaryId; }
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

        public StakeholderReqInterestRelationshipViewModel StakeholderReqInterestRelationship
        {
            get { return _stakeholderReqInterestRelationship; }
            set
            {
                // Reference comparison; a new relationship is parented to this edge before
                // validation and notification. Assignments through SemanticElement also arrive
                // here.
                if (_stakeholderReqInterestRelationship != value)
                {
                    _stakeholderReqInterestRelationship = value;
                    if (_stakeholderReqInterestRelationship != null)
                    {
                        _stakeholderReqInterestRelationship.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("StakeholderReqInterestRelationship");
                }
            }
        }


        #endregion

        #region Methods
        /// <summary>
        /// Validates ViewModel properties data
        /// </summary>
        protected override void Validate()
        {
            // Every per-property check runs in turn on each change. All of them pass null, so a
            // call clears every error key listed here, including SemanticElement and
            // LinkEdgeLabelView.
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
            ValidateStereoTypeId();
            ValidateTargetNodeId();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidateStakeholderReqInterestRelationship();
            ValidateLinkEdgeLabelView();
        }

        private void ValidateSemanticElement()
        {
            String errorMessage = null;
            // The key is SemanticElement, even though the value is held under
            // StakeholderReqInterestRelationship; both keys are reset by Validate.
            SetValidationError("SemanticElement", errorMessage);
        }

        private void ValidateIsEdgeLabelVisible()
        {
            String errorMessage = null;
            SetValidationError("IsEdgeLabelVisible", errorMessage);
        }

        private void ValidateIsSourceLabelVisible()
        {
            String errorMessage = null;
            SetValidationError("IsSourceLabelVisible", errorMessage);
        }

        private void ValidateIsTargetLabelVisible()
        {
            String errorMessage = null;
            SetValidationError("IsTargetLabelVisible", errorMessage);
        }

        private void ValidateWaypointsAsString()
        {
            String errorMessage = null;
            SetValidationError("WaypointsAsString", errorMessage);
        }

        private void ValidateEdgeLabelX()
        {
            String errorMessage = null;
            SetValidationError("EdgeLabelX", errorMessage);
        }

        private void ValidateEdgeLabelY()
        {
            String errorMessage = null;
            SetValidationError("EdgeLabelY", errorMessage);
        }

        private void ValidateSourceLabelX()
        {
            String errorMessage = null;
            SetValidationError("SourceLabelX", errorMessage);
        }

        private void ValidateSourceLabelY()
        {
            String errorMessage = null;
            SetValidationError("SourceLabelY", errorMessage);
        }

        private void ValidateTargetLabelX()
        {
            String errorMessage = null;
            SetValidationError("TargetLabelX", errorMessage);
        }

        private void ValidateTargetLabelY()
        {
            String errorMessage = null;
            SetValidationError("TargetLabelY", errorMessage);
        }

        private void ValidateSourceLabelAnchor()
        {
            String errorMessage = null;
            SetValidationError("SourceLabelAnchor", errorMessage);
        }

        private void ValidateTargetLabelAnchor()
        {
            String errorMessage = null;
            SetValidationError("TargetLabelAnchor", errorMessage);
        }

        private void ValidateEdgeLabelAnchor()
        {
            String errorMessage = null;
            SetValidationError("EdgeLabelAnchor", errorMessage);
        }

        private void ValidateCurrentEdgeJoinKind()
        {
            String errorMessage = null;
            SetValidationError("CurrentEdgeJoinKind", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            String errorMessage = null;
            // StereoTypeName is checked here although its own setter does not trigger Validate, so
            // its key is refreshed only when another property changes.
            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateSourceNodeId()
        {
            String errorMessage = null;
            SetValidationError("SourceNodeId", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            String errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }

        private void ValidateTargetNodeId()
        {
            String errorMessage = null;
            SetValidationError("TargetNodeId", errorMessage);
        }

        private void ValidateSourceNodeIntermediaryId()
        {
            String errorMessage = null;
            SetValidationError("SourceNodeIntermediaryId", errorMessage);
        }

        private void ValidateTargetNodeIntermediaryId()
        {
            String errorMessage = null;
            SetValidationError("TargetNodeIntermediaryId", errorMessage);
        }

        private void ValidateStakeholderReqInterestRelationship()
        {
            String errorMessage = null;
            SetValidationError("StakeholderReqInterestRelationship", errorMessage);
        }

        /// <summary>
        /// Gets all child view models of the <see cref="StakeholderReqInterstLinkViewModel"/>.
        /// </summary>
        /// <returns></returns>
        protected override List<ViewModel> GetChildren()
        {
            // The base list comes first, then both children as stored, so either slot holds null
            // when that child is not set.
            List<ViewModel> children = base.GetChildren();
            children.Add(_stakeholderReqInterestRelationship);
            children.Add(_linkEdgeLabelView);
            return children;
        }

        /// <summary>
        /// Adds a view model to the <see cref="StakeholderReqInterstLinkViewModel"/> children.
        /// </summary>
        /// <param name="childViewModel">The child view model.</param>
        /// <param name="propertyName">The property name.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The string keys must match the property names exactly; a name matching neither falls
            // through to the base implementation.
            if (propertyName == "StakeholderReqInterestRelationship")
            {
                _stakeholderReqInterestRelationship = (StakeholderReqInterestRelationshipViewModel)childViewModel;
            }
            else if (propertyName == "LinkEdgeLabelView")
            {
                // Direct field writes bypass the setters, so neither Validate nor PropertyChanged
                // runs. Because LinkEdgeLabelView has a private setter, this branch and
                // CopyFromViewData are how the label child gets filled.
                _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs after every branch, so a child delegated to the base is still parented to this
            // edge.
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Copies values from <see cref="StakeholderReqInterstLinkViewData"/> to this <see cref="StakeholderReqInterstLinkViewModel"/>.
        /// </summary>
        /// <param name="viewData"><see cref="StakeholderReqInterstLinkViewData"/> to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            StakeholderReqInterstLinkViewData StakeholderReqInterstLinkViewData = (StakeholderReqInterstLinkViewData)viewData;

            // Every property is assigned through its setter, so Validate and PropertyChanged run
            // for each changed value, and Validate also runs for every EntityId assignment.
            IsEdgeLabelVisible = StakeholderReqInterstLinkViewData.IsEdgeLabelVisible;
            IsSourceLabelVisible = StakeholderReqInterstLinkViewData.IsSourceLabelVisible;
            IsTargetLabelVisible = StakeholderReqInterstLinkViewData.IsTargetLabelVisible;
            WaypointsAsString = StakeholderReqInterstLinkViewData.WaypointsAsString;
            EdgeLabelX = StakeholderReqInterstLinkViewData.EdgeLabelX;
            EdgeLabelY = StakeholderReqInterstLinkViewData.EdgeLabelY;
            SourceLabelX = StakeholderReqInterstLinkViewData.SourceLabelX;
            SourceLabelY = StakeholderReqInterstLinkViewData.SourceLabelY;
            TargetLabelX = StakeholderReqInterstLinkViewData.TargetLabelX;
            TargetLabelY = StakeholderReqInterstLinkViewData.TargetLabelY;
            SourceLabelAnchor = StakeholderReqInterstLinkViewData.SourceLabelAnchor;
            TargetLabelAnchor = StakeholderReqInterstLinkViewData.TargetLabelAnchor;
            EdgeLabelAnchor = StakeholderReqInterstLinkViewData.EdgeLabelAnchor;
            CurrentEdgeJoinKind = StakeholderReqInterstLinkViewData.CurrentEdgeJoinKind;
            StereoTypeName = StakeholderReqInterstLinkViewData.StereoTypeName;
            // SourceNodeId and StereoTypeId are set before the intermediary ids, and TargetNodeId
            // after them; each EntityId setter validates even when the value is equal.
            SourceNodeId = StakeholderReqInterstLinkViewData.SourceNodeId;
            StereoTypeId = StakeholderReqInterstLinkViewData.StereoTypeId;
            SourceNodeIntermediaryId = StakeholderReqInterstLinkViewData.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = StakeholderReqInterstLinkViewData.TargetNodeIntermediaryId;
            TargetNodeId = StakeholderReqInterstLinkViewData.TargetNodeId;
            // The children are set last; a null in the data clears them, otherwise
            // ViewModelFactory supplies the view model with this edge as the parent argument.
            StakeholderReqInterestRelationship = StakeholderReqInterstLinkViewData.StakeholderReqInterestRelationship != null ? ViewModelFactory.GetOrCreate<StakeholderReqInterestRelationshipViewModel>(this, StakeholderReqInterstLinkViewData.StakeholderReqInterestRelationship) : null;
            LinkEdgeLabelView = StakeholderReqInterstLinkViewData.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, StakeholderReqInterstLinkViewData.LinkEdgeLabelView) : null;
        }

        /// <summary>
        /// Copies values from this <see cref="StakeholderReqInterstLinkViewModel"/> to the given <see cref="StakeholderReqInterstLinkViewData"/>.
        /// </summary>
        /// <param name="viewData"><see cref="StakeholderReqInterstLinkViewData"/> to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // StereoTypeName is not written here, so it does not round-trip
            // through this method.
            StakeholderReqInterstLinkViewData StakeholderReqInterstLinkViewData = (StakeholderReqInterstLinkViewData)viewData;

            // Fields are written back in roughly the order they were read, with the intermediary
            // ids written last.
            StakeholderReqInterstLinkViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
            StakeholderReqInterstLinkViewData.IsSourceLabelVisible = IsSourceLabelVisible;
            StakeholderReqInterstLinkViewData.IsTargetLabelVisible = IsTargetLabelVisible;
            StakeholderReqInterstLinkViewData.WaypointsAsString = WaypointsAsString;
            StakeholderReqInterstLinkViewData.EdgeLabelX = EdgeLabelX;
            StakeholderReqInterstLinkViewData.EdgeLabelY = EdgeLabelY;
            StakeholderReqInterstLinkViewData.SourceLabelX = SourceLabelX;
            StakeholderReqInterstLinkViewData.SourceLabelY = SourceLabelY;
            StakeholderReqInterstLinkViewData.TargetLabelX = TargetLabelX;
            StakeholderReqInterstLinkViewData.TargetLabelY = TargetLabelY;
            StakeholderReqInterstLinkViewData.SourceLabelAnchor = SourceLabelAnchor;
            StakeholderReqInterstLinkViewData.TargetLabelAnchor = TargetLabelAnchor;
            StakeholderReqInterstLinkViewData.EdgeLabelAnchor = EdgeLabelAnchor;
            StakeholderReqInterstLinkViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            StakeholderReqInterstLinkViewData.SourceNodeId = SourceNodeId;
            StakeholderReqInterstLinkViewData.StereoTypeId = StereoTypeId;
            StakeholderReqInterstLinkViewData.TargetNodeId = TargetNodeId;
            // Children are written back through GetViewData using their concrete data types; a
            // missing child is written as null.
            StakeholderReqInterstLinkViewData.StakeholderReqInterestRelationship = StakeholderReqInterestRelationship != null ? StakeholderReqInterestRelationship.GetViewData<StakeholderReqInterestRelationshipViewData>() : null;
            StakeholderReqInterstLinkViewData.LinkEdgeLabelView = LinkEdgeLabelView != null ? LinkEdgeLabelView.GetViewData<LinkEdgeLabelViewData>() : null;
            StakeholderReqInterstLinkViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            StakeholderReqInterstLinkViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }

        /// <summary>
        /// Gets observed EntityIds from this <see cref="StakeholderReqInterstLinkViewModel"/> but not from childs.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazy iterator: ids come in the order own, source, stereotype, target, and each one
            // is skipped when null. For an edge with an EntityId and only TargetNodeId set, it
            // yields two ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (SourceNodeId != null)
            {

                yield return SourceNodeId;
            }
            if (StereoTypeId != null)
            {

                yield return StereoTypeId;
            }
            if (TargetNodeId != null)
            {

                yield return TargetNodeId;
            }
        }


        #endregion

        /// <summary>
        /// The label edge
        /// </summary>
        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get { return _linkEdgeLabelView; }
            // Private setter: code outside this class cannot replace the label child; it is filled
            // from view data or through AddChild.
            private set
            {
                // Reference comparison, then parenting, Validate and notification, in the same
                // order as for the relationship child.
                if (_linkEdgeLabelView != value)
                {
                    _linkEdgeLabelView = value;
                    if (_linkEdgeLabelView != null)
                    {
                        _linkEdgeLabelView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(LinkEdgeLabelView));
                }
            }
        }

        #region Sub Methods

        private void ValidateLinkEdgeLabelView()
        {
            String errorMessage = null;
            // Uses nameof, so this key follows a rename of the property, unlike the string
            // literals in the other checks.
            SetValidationError(nameof(LinkEdgeLabelView), errorMessage);
        }
        #endregion

    }
}
