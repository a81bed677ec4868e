/*
 * A diagram edge model for a "standard port uses" link. It carries the edge's layout (waypoints,
 * label visibility and position), a stereotype, the source and target node ids with their
 * intermediary ids, and two children: the semantic relationship and an edge label view.
 * CopyFromViewData and CopyToViewData move these values between this model and
 * StandardPortUsesLinkViewData. The children are built through ViewModelFactory coming in and
 * converted with GetViewData going out. Most setters validate and then notify. Validate calls one
 * check per property, and each check as written clears that property's error. GetAllNodes widens
 * the node search to nodes nested one level inside the diagram's top-level nodes.
 * GetObservedEntityIds reports this edge's own id plus the source, stereotype and target ids.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// The first attribute ties this model to StandardPortUsesLinkViewData, the type both copy
    /// methods cast to. The second declares SupportedExtendedViewModelCommandKind.Generic as its
    /// command setting.
    /// </summary>
    [ViewModel(typeof(StandardPortUsesLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class StandardPortUsesLinkViewModel
        : GraphEdgeViewModel
    {
        private bool _isEdgeLabelVisible;

        public override bool IsEdgeLabelVisible
        {
            get => _isEdgeLabelVisible;

            set
            {
                // Validation runs before notification, so listeners see current error state. An
                // unchanged value does neither.
                if (_isEdgeLabelVisible != value)
                {
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsEdgeLabelVisible));
                }
            }
        }

        /// <summary>
        /// Builds the list of candidate nodes for this edge: every top-level diagram node, followed
        /// by each of their elements that is itself a GraphNodeViewModel. For example, 2 top-level
        /// nodes where the first holds 3 nested nodes gives 5 entries. Nodes nested two levels deep
        /// are not included.
        /// </summary>
        protected override List<GraphNodeViewModel> GetAllNodes()
        {
            var result = ParentDiagram.Nodes.ToList();
            // A separate snapshot is iterated because the loop appends to result. Enumerating
            // result itself while adding to it would throw.
            var containerNodes = result.ToList();

            foreach (var containerNode in containerNodes)
            {
                result.AddRange(containerNode.Elements.OfType<GraphNodeViewModel>().ToList());
            }

            return result;
        }


        private string _waypointsAsString;

        public override string WaypointsAsString
        {
            get => _waypointsAsString;

            set
            {
                if (_waypointsAsString != value)
                {
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged(nameof(WaypointsAsString));
                }
            }
        }

        private double _edgeLabelX;

        public override double EdgeLabelX
        {
            get => _edgeLabelX;

            set
            {
                // Doubles are compared exactly, and NaN is always treated as a change, since NaN
                // != NaN.
                if (_edgeLabelX != value)
                {
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged(nameof(EdgeLabelX));
                }
            }
        }

        private double _edgeLabelY;

        public override double EdgeLabelY
        {
            get => _edgeLabelY;

            set
            {
                if (_edgeLabelY != value)
                {
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged(nameof(EdgeLabelY));
                }
            }
        }

        #region Properties

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get => _stereoTypeName;

            // This setter is internal and, unlike the edge's other setters, neither validates nor
            // is validated on change. It is only assigned from CopyFromViewData in this class.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private EntityId _sourceNodeId;
        public override EntityId SourceNodeId
        {
            get => _sourceNodeId;

            set
            {
                // The id is always stored and Validate runs on every assignment, even when the
                // same id is set again. A notification fires only when the id goes from null to
                // non-null, or when the old id differs ignoring version. Swapping node A's id for
                // a newer version of A validates but raises no event.
                var old = _sourceNodeId;

                _sourceNodeId = value;
                Validate();
                if ((old == null && _sourceNodeId != null) || (old != null && !old.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged(nameof(SourceNodeId));
                }
            }
        }

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;

            set
            {
                // Same rule as SourceNodeId. This setter is public here, whereas the aggregation
                // view model keeps its StereoTypeId internal.
                var old = _stereoTypeId;

                _stereoTypeId = value;
                Validate();
                if ((old == null && _stereoTypeId != null) || (old != null && !old.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        private EntityId _targetNodeId;
        public override EntityId TargetNodeId
        {
            get => _targetNodeId;

            set
            {
                var old = _targetNodeId;

                _targetNodeId = value;
                Validate();
                if ((old == null && _targetNodeId != null) || (old != null && !old.EqualsIgnoreVersion(_targetNodeId)))
                {
                    FirePropertyChanged(nameof(TargetNodeId));
                }
            }
        }

        private string _sourceNodeIntermediaryId;
        public override string SourceNodeIntermediaryId
        {
            get => _sourceNodeIntermediaryId;

            set
            {
                // Intermediary ids are plain strings compared by value. Validation and
                // notification happen only on an actual change, unlike the EntityId setters, which
                // validate on every assignment.
                if (_sourceNodeIntermediaryId != value)
                {
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceNodeIntermediaryId));
                }
            }
        }

        private string _targetNodeIntermediaryId;
        public override string TargetNodeIntermediaryId
        {
            get => _targetNodeIntermediaryId;

            set
            {
                if (_targetNodeIntermediaryId != value)
                {
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetNodeIntermediaryId));
                }
            }
        }

        private StandardPortUsesLinkSemanticViewModel _standardPortUsesRelationship;
        public StandardPortUsesLinkSemanticViewModel StandardPortUsesRelationship
        {
            get => _standardPortUsesRelationship;

            set
            {
                if (_standardPortUsesRelationship != value)
                {
                    _standardPortUsesRelationship = value;
                    // The new relationship receives this edge as its parent. Null skips the call
                    // and leaves the edge without a semantic child.
                    _standardPortUsesRelationship?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(StandardPortUsesRelationship));
                }
            }
        }

        private LinkEdgeLabelViewModel _linkEdgeLabelView;

        /// <summary>
        /// Exposes the relationship under the base class's generic SemanticElement name. The
        /// setter's direct cast throws InvalidCastException for any other ViewModel type; null
        /// passes through as null.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get { return StandardPortUsesRelationship; }

            set { StandardPortUsesRelationship = (StandardPortUsesLinkSemanticViewModel)value; }
        }
        #endregion
        #region Validation
        /// <summary>
        /// Perform validation for all relevant properties of this ViewModel.
        /// </summary>
        protected override void Validate()
        {
            // Every check runs on each change of any validated property. Each check currently
            // clears its property's error.
            ValidateSemanticElement();
            ValidateIsEdgeLabelVisible();
            ValidateWaypointsAsString();
            ValidateEdgeLabelX();
            ValidateEdgeLabelY();
            ValidateStereoTypeName();
            ValidateSourceNodeId();
            ValidateStereoTypeId();
            ValidateTargetNodeId();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidateStandardPortUsesRelationship();
            ValidateLinkEdgeLabelView();
        }

        /// <summary>
        /// Clears the error recorded under SemanticElement. The properties below follow the same
        /// pattern.
        /// </summary>
        private void ValidateSemanticElement()
        {
            string newValidationError = null;

            SetValidationError(nameof(SemanticElement), newValidationError);
        }

        private void ValidateIsEdgeLabelVisible()
        {
            string newValidationError = null;

            SetValidationError(nameof(IsEdgeLabelVisible), newValidationError);
        }

        private void ValidateWaypointsAsString()
        {
            string newValidationError = null;

            SetValidationError(nameof(WaypointsAsString), newValidationError);
        }

        private void ValidateEdgeLabelX()
        {
            string newValidationError = null;

            SetValidationError(nameof(EdgeLabelX), newValidationError);
        }

        private void ValidateEdgeLabelY()
        {
            string newValidationError = null;

            SetValidationError(nameof(EdgeLabelY), newValidationError);
        }

        private void ValidateStereoTypeName()
        {
            string newValidationError = null;

            SetValidationError(nameof(StereoTypeName), newValidationError);
        }

        private void ValidateSourceNodeId()
        {
            string newValidationError = null;

            SetValidationError(nameof(SourceNodeId), newValidationError);
        }

        private void ValidateStereoTypeId()
        {
            string newValidationError = null;

            SetValidationError(nameof(StereoTypeId), newValidationError);
        }

        private void ValidateTargetNodeId()
        {
            string newValidationError = null;

            SetValidationError(nameof(TargetNodeId), newValidationError);
        }

        private void ValidateSourceNodeIntermediaryId()
        {
            string newValidationError = null;

            SetValidationError(nameof(SourceNodeIntermediaryId), newValidationError);
        }

        private void ValidateTargetNodeIntermediaryId()
        {
            string newValidationError = null;

            SetValidationError(nameof(TargetNodeIntermediaryId), newValidationError);
        }

        private void ValidateStandardPortUsesRelationship()
        {
            string newValidationError = null;

            SetValidationError(nameof(StandardPortUsesRelationship), newValidationError);
        }

        #endregion

        #region GetChildren
        /// <summary>
        /// Provide a list of all children managed by instances of this ViewModel type.
        /// </summary>
        /// <returns>List of children ViewModels.</returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // Both children are appended to the base list so that framework traversals reach the
            // relationship and the edge label view.
            children.Add(_standardPortUsesRelationship);
            children.Add(_linkEdgeLabelView);
            
            return children;
        }
        #endregion

        #region AddChild
        /// <summary>
        /// Add a child to this ViewModel instance.
        /// </summary>
        /// <param name="childViewModel">The child ViewModel to add.</param>
        /// <param name="propertyName">The name of the property, which manages a collection of child ViewModels.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(StandardPortUsesRelationship))
            {
                // Direct field writes here bypass the setters, so restoring a child through
                // AddChild raises no validation or PropertyChanged.
                _standardPortUsesRelationship = (StandardPortUsesLinkSemanticViewModel)childViewModel;
            }
            else  if (propertyName == nameof(LinkEdgeLabelView))
            {
                _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent is set for every child, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }
        #endregion
        #region CopyFromViewData
        /// <summary>
        /// Copy the properties of the provided ViewData to this ViewModel.
        /// </summary>
        /// <param name="viewData">The ViewData to copy the data from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // This is a direct cast, so a different ViewData type throws before any property is
            // assigned. The intermediary ids are set before SourceNodeId and TargetNodeId, and the
            // children are set last.
            var standardPortUsesLinkViewData = (StandardPortUsesLinkViewData)viewData;
            IsEdgeLabelVisible = standardPortUsesLinkViewData.IsEdgeLabelVisible;
            WaypointsAsString = standardPortUsesLinkViewData.WaypointsAsString;
            EdgeLabelX = standardPortUsesLinkViewData.EdgeLabelX;
            EdgeLabelY = standardPortUsesLinkViewData.EdgeLabelY;
            StereoTypeName = standardPortUsesLinkViewData.StereoTypeName;
            StereoTypeId = standardPortUsesLinkViewData.StereoTypeId;
            SourceNodeIntermediaryId = standardPortUsesLinkViewData.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = standardPortUsesLinkViewData.TargetNodeIntermediaryId;
            SourceNodeId = standardPortUsesLinkViewData.SourceNodeId;
            TargetNodeId = standardPortUsesLinkViewData.TargetNodeId;
            // The factory receives this edge as owner. A null child in the ViewData gives a null
            // child here. Each assignment above goes through a setter, so one copy can trigger
            // many validation passes.
            StandardPortUsesRelationship = standardPortUsesLinkViewData.StandardPortUsesRelationship != null ? ViewModelFactory.GetOrCreate<StandardPortUsesLinkSemanticViewModel>(this, standardPortUsesLinkViewData.StandardPortUsesRelationship) : null;
            LinkEdgeLabelView = standardPortUsesLinkViewData.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, standardPortUsesLinkViewData.LinkEdgeLabelView) : null;
        }
        #endregion

        #region CopyToViewData
        /// <summary>
        /// Copy data from this ViewModel to the provided ViewData.
        /// </summary>
        /// <param name="viewData">The ViewData to copy the data to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Each child is converted back to its own ViewData type, and a null child writes null.
            // StereoTypeName is read in CopyFromViewData but is not among the values written here.
            var standardPortUsesLinkViewData = (StandardPortUsesLinkViewData)viewData;
            standardPortUsesLinkViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
            standardPortUsesLinkViewData.WaypointsAsString = WaypointsAsString;
            standardPortUsesLinkViewData.EdgeLabelX = EdgeLabelX;
            standardPortUsesLinkViewData.EdgeLabelY = EdgeLabelY;
            standardPortUsesLinkViewData.StereoTypeId = StereoTypeId;
            standardPortUsesLinkViewData.SourceNodeId = SourceNodeId;
            standardPortUsesLinkViewData.TargetNodeId = TargetNodeId;
            standardPortUsesLinkViewData.StandardPortUsesRelationship = StandardPortUsesRelationship != null ? StandardPortUsesRelationship.GetViewData<StandardPortUsesLinkSemanticViewData>() : null;
            standardPortUsesLinkViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            standardPortUsesLinkViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
            standardPortUsesLinkViewData.LinkEdgeLabelView = LinkEdgeLabelView != null ? LinkEdgeLabelView.GetViewData<LinkEdgeLabelViewData>() : null;
        }
        #endregion


        #region GetObservedEntityIds
        /// <summary>
        /// Provide the Ids of all elements observed by this ViewModel instance.
        /// </summary>
        /// <returns>List of Ids of observed elements.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The order is own id, source, stereotype, target, and null ids are skipped. Neither
            // child's ids nor the intermediary strings are included.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SourceNodeId != null)
                yield return SourceNodeId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (TargetNodeId != null)
                yield return TargetNodeId;
        }
        #endregion


        public StandardPortUsesLinkViewModel()
        {
        }

        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get => _linkEdgeLabelView;
            // The private setter means that, within this class, the label view changes only
            // through CopyFromViewData or AddChild. Only the setter path validates and notifies.
            private set
            {
                if (_linkEdgeLabelView != value)
                {
                    _linkEdgeLabelView = value;
                    _linkEdgeLabelView?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(LinkEdgeLabelView));
                }
            }
        }

        /// <summary>
        /// Clears any error on LinkEdgeLabelView; it is the last check in every Validate pass.
        /// </summary>
        private void ValidateLinkEdgeLabelView()
        {
            string newValidationError = null;

            SetValidationError(nameof(LinkEdgeLabelView), newValidationError);
        }
    }
}
