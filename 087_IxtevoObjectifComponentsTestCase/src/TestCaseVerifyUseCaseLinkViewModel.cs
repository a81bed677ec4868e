/*
 * Backs one diagram edge: label visibility, label positions and anchors, waypoints, join kind,
 * endpoint node ids and stereotype, plus two child view models for the semantic relationship and
 * the edge label. CopyFromViewData fills everything through the setters, so each changed value
 * re-runs Validate and raises a property notification. It builds the children through
 * ViewModelFactory with this edge as parent. CopyToViewData writes most state back but not the
 * stereotype or the label child. GetChildren, AddChild and GetObservedEntityIds expose the
 * children and the referenced ids to the base class.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    #region using

    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;
    using Ixtevo.Objectif;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

    #endregion

    /// <summary>
    /// Ties this model to TestCaseVerifyUseCaseLinkViewData, the type both copy methods cast to;
    /// passing any other view data type makes those casts throw InvalidCastException.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas.TestCaseVerifyUseCaseLinkViewData))]
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettingsAttribute(Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic)]
    public class TestCaseVerifyUseCaseLinkViewModel : GraphEdgeViewModel
    {
        #region fields

        private bool _isEdgeLabelVisible;
        private bool _isSourceLabelVisible;
        private bool _isTargetLabelVisible;
        /// <summary>
        /// Waypoints are kept as one string and passed through unparsed in both copy directions.
        /// </summary>
        private string _waypointsAsString;
        private double _edgeLabelX;
        private double _edgeLabelY;
        private double _sourceLabelX;
        private double _sourceLabelY;
        private double _targetLabelX;
        private double _targetLabelY;
        /// <summary>
        /// Anchors and the join kind are enums, so their setters compare them by value.
        /// </summary>
        private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _sourceLabelAnchor;
        private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _targetLabelAnchor;
        private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _edgeLabelAnchor;
        private Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind _currentEdgeJoinKind;
        /// <summary>
        /// Set only internally and from view data; its setter skips Validate.
        /// </summary>
        private string _stereoTypeName;
        /// <summary>
        /// Endpoint ids; changes are detected with EqualsIgnoreVersion, and both are reported by
        /// GetObservedEntityIds.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewData.EntityId _sourceNodeId;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _targetNodeId;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
        /// <summary>
        /// String counterparts of the endpoints, compared by value and copied both ways with the
        /// view data.
        /// </summary>
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        /// <summary>
        /// Child reachable both as TestCaseVerifyUseCaseRshp and through SemanticElement, and
        /// listed by GetChildren.
        /// </summary>
        private TestCaseVerifyUseCaseLinkSemanticViewModel _testCaseVerifyUseCaseRshp;
        /// <summary>
        /// Label child, assigned through the private setter or AddChild and never written back to
        /// view data.
        /// </summary>
        private LinkEdgeLabelViewModel _linkEdgeLabelView;
        #endregion


        /// <summary>
        /// Reads and writes the same field as TestCaseVerifyUseCaseRshp, so parent wiring,
        /// validation and notification happen there. The setter casts, so a non-null value of
        /// another type throws InvalidCastException, while null passes through.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get { return TestCaseVerifyUseCaseRshp; }
            set { TestCaseVerifyUseCaseRshp = (TestCaseVerifyUseCaseLinkSemanticViewModel)value; }
        }



        public override bool IsEdgeLabelVisible
        {
            get { return _isEdgeLabelVisible; }
            // Every value-typed and string setter below follows this pattern. An equal value
            // returns at once; otherwise the field is stored, every validator re-runs, and only
            // then is the change announced, so listeners see an already validated state.
            set
            {
                if (_isEdgeLabelVisible != value)
                {
                    bool oldValue = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsEdgeLabelVisible));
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
                    bool oldValue = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsSourceLabelVisible));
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
                    bool oldValue = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsTargetLabelVisible));
                }
            }
        }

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
                    FirePropertyChanged(nameof(WaypointsAsString));
                }
            }
        }

        public override double EdgeLabelX
        {
            get { return _edgeLabelX; }
            set
            {
                // Doubles compare with !=, and NaN never equals itself. Assigning NaN again still
                // validates and notifies each time, while 0.0 and -0.0 count as equal and are
                // skipped.
                if (_edgeLabelX != value)
                {
                    double oldValue = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged(nameof(EdgeLabelX));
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
                    double oldValue = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged(nameof(EdgeLabelY));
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
                    double oldValue = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceLabelX));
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
                    double oldValue = _sourceLabelY;
                    _sourceLabelY = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceLabelY));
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
                    double oldValue = _targetLabelX;
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetLabelX));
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
                    double oldValue = _targetLabelY;
                    _targetLabelY = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetLabelY));
                }
            }
        }

        public override Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind SourceLabelAnchor
        {
            get { return _sourceLabelAnchor; }
            set
            {
                // Enums compare by underlying value, so a cast of an undefined number still counts
                // as a change and is stored as is.
                if (_sourceLabelAnchor != value)
                {
                    Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind oldValue = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceLabelAnchor));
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
                    Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind oldValue = _targetLabelAnchor;
                    _targetLabelAnchor = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetLabelAnchor));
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
                    Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind oldValue = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged(nameof(EdgeLabelAnchor));
                }
            }
        }

        public override Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            set
            {
                if (_currentEdgeJoinKind != value)
                {
                    Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged(nameof(CurrentEdgeJoinKind));
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Internal setter without Validate: a change only stores the name and raises its
            // notification.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName  = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        public override Ixtevo.RiaFramework.RiaViewData.EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            // Unlike the value setters, Validate runs before the change check, so even an equal id
            // triggers validation. The notification fires for null to non-null, or when the old id
            // fails EqualsIgnoreVersion against the new one; null over null stays silent.
            set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                if (oldValue == null && _sourceNodeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId))
                {
                    FirePropertyChanged(nameof(SourceNodeId));
                }
            }
        }

        public override Ixtevo.RiaFramework.RiaViewData.EntityId TargetNodeId
        {
            get { return _targetNodeId; }
            set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if (oldValue == null && _targetNodeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId))
                {
                    FirePropertyChanged(nameof(TargetNodeId));
                }
            }
        }

        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            // Same change rule as SourceNodeId but without Validate; CopyToViewData never copies
            // this id back.
            internal set
            {
                 Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                 if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId) )
                 {
                                        FirePropertyChanged(nameof(StereoTypeId));
                 }
            }
        }

        public override string SourceNodeIntermediaryId
        {
            get { return _sourceNodeIntermediaryId; }
            set
            {
                // String != is ordinal value equality: a new instance with the same characters is
                // no change, while a change only in letter case is one.
                if (_sourceNodeIntermediaryId != value)
                {
                    string oldValue = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(SourceNodeIntermediaryId));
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
                    string oldValue = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetNodeIntermediaryId));
                }
            }
        }



        public TestCaseVerifyUseCaseLinkSemanticViewModel TestCaseVerifyUseCaseRshp
        {
            get { return _testCaseVerifyUseCaseRshp; }
            // The parent is wired before Validate and the notification, so handlers already see
            // the child attached to this edge.
            set
            {
                if (_testCaseVerifyUseCaseRshp != value)
                {
                    _testCaseVerifyUseCaseRshp = value;
                    if (_testCaseVerifyUseCaseRshp != null)
                    {
                        _testCaseVerifyUseCaseRshp.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(TestCaseVerifyUseCaseRshp));
                }
            }
        }

        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get { return _linkEdgeLabelView; }
            // Within this class the setter is used only by CopyFromViewData; AddChild writes the
            // field directly.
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
                    FirePropertyChanged(nameof(LinkEdgeLabelView));
                }
            }
        }

        /// <summary>
        /// Called by nearly every setter, so a single change re-runs the validator of every
        /// property in this order.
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
            ValidateSourceNodeId();
            ValidateTargetNodeId();
            ValidateStereoTypeId();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidateTestCaseVerifyUseCaseRshp();
            ValidateLinkEdgeLabelView();
        }

        /// <summary>
        /// Every validator has this shape: SetValidationError receives the property name from
        /// nameof and a null message.
        /// </summary>
        private void ValidateSemanticElement()
        {
            string message = null;
            SetValidationError(nameof(SemanticElement), message);
        }

        private void ValidateIsEdgeLabelVisible()
        {
            string message = null;
            SetValidationError(nameof(IsEdgeLabelVisible), message);
        }

        private void ValidateIsSourceLabelVisible()
        {
            string message = null;
            SetValidationError(nameof(IsSourceLabelVisible), message);
        }

        private void ValidateIsTargetLabelVisible()
        {
            string message = null;
            SetValidationError(nameof(IsTargetLabelVisible), message);
        }

        private void ValidateWaypointsAsString()
        {
            string message = null;
            SetValidationError(nameof(WaypointsAsString), message);
        }

        private void ValidateEdgeLabelX()
        {
            string message = null;
            SetValidationError(nameof(EdgeLabelX), message);
        }

        private void ValidateEdgeLabelY()
        {
            string message = null;
            SetValidationError(nameof(EdgeLabelY), message);
        }

        private void ValidateSourceLabelX()
        {
            string message = null;
            SetValidationError(nameof(SourceLabelX), message);
        }

        private void ValidateSourceLabelY()
        {
            string message = null;
            SetValidationError(nameof(SourceLabelY), message);
        }

        private void ValidateTargetLabelX()
        {
            string message = null;
            SetValidationError(nameof(TargetLabelX), message);
        }

        private void ValidateTargetLabelY()
        {
            string message = null;
            SetValidationError(nameof(TargetLabelY), message);
        }

        private void ValidateSourceLabelAnchor()
        {
            string message = null;
            SetValidationError(nameof(SourceLabelAnchor), message);
        }

        private void ValidateTargetLabelAnchor()
        {
            string message = null;
            SetValidationError(nameof(TargetLabelAnchor), message);
        }

        private void ValidateEdgeLabelAnchor()
        {
            string message = null;
            SetValidationError(nameof(EdgeLabelAnchor), message);
        }

        private void ValidateCurrentEdgeJoinKind()
        {
            string message = null;
            SetValidationError(nameof(CurrentEdgeJoinKind), message);
        }

        private void ValidateStereoTypeName()
        {
            string message = null;
            SetValidationError(nameof(StereoTypeName), message);
        }

        private void ValidateSourceNodeId()
        {
            string message = null;
            SetValidationError(nameof(SourceNodeId), message);
        }

        private void ValidateTargetNodeId()
        {
            string message = null;
            SetValidationError(nameof(TargetNodeId), message);
        }

        private void ValidateStereoTypeId()
        {
            string message = null;
            SetValidationError(nameof(StereoTypeId), message);
        }

        private void ValidateSourceNodeIntermediaryId()
        {
            string message = null;
            SetValidationError(nameof(SourceNodeIntermediaryId), message);
        }

        private void ValidateTargetNodeIntermediaryId()
        {
            string message = null;
            SetValidationError(nameof(TargetNodeIntermediaryId), message);
        }

        private void ValidateTestCaseVerifyUseCaseRshp()
        {
            string message = null;
            SetValidationError(nameof(TestCaseVerifyUseCaseRshp), message);
        }

        private void ValidateLinkEdgeLabelView()
        {
            string message = null;
            SetValidationError(nameof(LinkEdgeLabelView), message);
        }

        /// <summary>
        /// Appends the semantic child and then the label child to the base list, in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_testCaseVerifyUseCaseRshp);
            children.Add(_linkEdgeLabelView);
            return children;
        }

        /// <summary>
        /// Matching names fill the field directly, bypassing the setters, so no Validate or
        /// notification runs; unknown names go to the base AddChild.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(TestCaseVerifyUseCaseRshp):
                    _testCaseVerifyUseCaseRshp = (TestCaseVerifyUseCaseLinkSemanticViewModel)childViewModel;
                    break;
                case nameof(LinkEdgeLabelView):
                    _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs after every branch, including the base one, so childViewModel must be non-null
            // or this line throws NullReferenceException.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each assignment goes through its setter, so loading fires Validate and a notification
        /// for each property that changed. A null child in the view data clears the matching child
        /// here.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            TestCaseVerifyUseCaseLinkViewData testCaseVerifyUseCaseLink = (TestCaseVerifyUseCaseLinkViewData)viewData;
            IsEdgeLabelVisible = testCaseVerifyUseCaseLink.IsEdgeLabelVisible;
            IsSourceLabelVisible = testCaseVerifyUseCaseLink.IsSourceLabelVisible;
            IsTargetLabelVisible = testCaseVerifyUseCaseLink.IsTargetLabelVisible;
            WaypointsAsString = testCaseVerifyUseCaseLink.WaypointsAsString;
            EdgeLabelX = testCaseVerifyUseCaseLink.EdgeLabelX;
            EdgeLabelY = testCaseVerifyUseCaseLink.EdgeLabelY;
            SourceLabelX = testCaseVerifyUseCaseLink.SourceLabelX;
            SourceLabelY = testCaseVerifyUseCaseLink.SourceLabelY;
            TargetLabelX = testCaseVerifyUseCaseLink.TargetLabelX;
            TargetLabelY = testCaseVerifyUseCaseLink.TargetLabelY;
            SourceLabelAnchor = testCaseVerifyUseCaseLink.SourceLabelAnchor;
            TargetLabelAnchor = testCaseVerifyUseCaseLink.TargetLabelAnchor;
            EdgeLabelAnchor = testCaseVerifyUseCaseLink.EdgeLabelAnchor;
            CurrentEdgeJoinKind = testCaseVerifyUseCaseLink.CurrentEdgeJoinKind;
            StereoTypeName = testCaseVerifyUseCaseLink.StereoTypeName;
            // Node ids go through setters that run Validate even when the id is unchanged.
            SourceNodeId = testCaseVerifyUseCaseLink.SourceNodeId;
            TargetNodeId = testCaseVerifyUseCaseLink.TargetNodeId;
            StereoTypeId = testCaseVerifyUseCaseLink.StereoTypeId;
            SourceNodeIntermediaryId = testCaseVerifyUseCaseLink.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = testCaseVerifyUseCaseLink.TargetNodeIntermediaryId;
            // GetOrCreate receives this edge as parent, and the setter then calls
            // SetParentViewModel again on the returned child.
            TestCaseVerifyUseCaseRshp = testCaseVerifyUseCaseLink.TestCaseVerifyUseCaseRshp != null ? ViewModelFactory.GetOrCreate<TestCaseVerifyUseCaseLinkSemanticViewModel>(this, testCaseVerifyUseCaseLink.TestCaseVerifyUseCaseRshp) : null;
            LinkEdgeLabelView = testCaseVerifyUseCaseLink.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, testCaseVerifyUseCaseLink.LinkEdgeLabelView) : null;
        }

        /// <summary>
        /// Writes back the layout, the endpoints and the semantic child. StereoTypeName,
        /// StereoTypeId and LinkEdgeLabelView are read from view data but never written to it.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            TestCaseVerifyUseCaseLinkViewData testCaseVerifyUseCaseLink = (TestCaseVerifyUseCaseLinkViewData)viewData;
            testCaseVerifyUseCaseLink.IsEdgeLabelVisible = IsEdgeLabelVisible;
            testCaseVerifyUseCaseLink.IsSourceLabelVisible = IsSourceLabelVisible;
            testCaseVerifyUseCaseLink.IsTargetLabelVisible = IsTargetLabelVisible;
            testCaseVerifyUseCaseLink.WaypointsAsString = WaypointsAsString;
            testCaseVerifyUseCaseLink.EdgeLabelX = EdgeLabelX;
            testCaseVerifyUseCaseLink.EdgeLabelY = EdgeLabelY;
            testCaseVerifyUseCaseLink.SourceLabelX = SourceLabelX;
            testCaseVerifyUseCaseLink.SourceLabelY = SourceLabelY;
            testCaseVerifyUseCaseLink.TargetLabelX = TargetLabelX;
            testCaseVerifyUseCaseLink.TargetLabelY = TargetLabelY;
            testCaseVerifyUseCaseLink.SourceLabelAnchor = SourceLabelAnchor;
            testCaseVerifyUseCaseLink.TargetLabelAnchor = TargetLabelAnchor;
            testCaseVerifyUseCaseLink.EdgeLabelAnchor = EdgeLabelAnchor;
            testCaseVerifyUseCaseLink.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            testCaseVerifyUseCaseLink.SourceNodeId = SourceNodeId;
            testCaseVerifyUseCaseLink.TargetNodeId = TargetNodeId;
            // The child is turned back into view data through GetViewData rather than copied field
            // by field; a null child yields null.
            testCaseVerifyUseCaseLink.TestCaseVerifyUseCaseRshp = TestCaseVerifyUseCaseRshp != null ? TestCaseVerifyUseCaseRshp.GetViewData<TestCaseVerifyUseCaseLinkSemanticViewData>() : null;
            testCaseVerifyUseCaseLink.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            testCaseVerifyUseCaseLink.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }

        /// <summary>
        /// Lazy iterator yielding up to four ids in the order EntityId, SourceNodeId, TargetNodeId,
        /// StereoTypeId, skipping nulls. For example, an edge with its own id and both endpoints
        /// set but no stereotype yields three ids.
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
    }
}
