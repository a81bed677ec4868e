/*
 * Holds the view state of one diagram edge: label visibility, label positions and anchors,
 * waypoints, join kind, endpoint node ids, stereotype data, and two child view models (the
 * relationship shown as the semantic element, and a label view). CopyFromViewData fills the state
 * through the property setters, and CopyToViewData writes it back to the same view-data type.
 * Every setter that changes a value reruns Validate for all properties before it raises a change
 * event. Children are attached either through their setters or through AddChild, and both paths
 * make this edge their parent. GetObservedEntityIds reports the ids the edge depends on.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
    /// <summary>
    /// The attribute names ContextElementRuleApplicationLinkViewData, the type that both copy
    /// methods cast their argument to, so passing any other view-data type throws
    /// InvalidCastException there.
    /// </summary>
    [ViewModel(typeof(ContextElementRuleApplicationLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ContextElementRuleApplicationLinkViewModel : GraphEdgeViewModel {
        /// <summary>
        /// The layout fields from here to _currentEdgeJoinKind back the overriding properties
        /// below, whose setters revalidate and raise change events; AddChild and the copy methods
        /// do not write these fields directly.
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
        /// These ids are compared with EqualsIgnoreVersion in their setters rather than with plain
        /// inequality, so a change event depends on that comparison.
        /// </summary>
        private EntityId _sourceNodeId;
        private EntityId _targetNodeId;
        private EntityId _stereoTypeId;
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        /// <summary>
        /// The two child view models are listed by GetChildren and can be set by their property
        /// setters, by AddChild, or by CopyFromViewData.
        /// </summary>
        private ContextElementRuleApplicationRelationshipViewModel _contextElementRuleApplication;
        private LinkEdgeLabelViewModel _linkEdgeLabelView;

        /// <summary>
        /// Maps the base class's semantic element onto ContextElementRuleApplication; the setter
        /// casts, so a view model of another type throws InvalidCastException, while null passes
        /// the cast and clears the child.
        /// </summary>
        public override ViewModel SemanticElement {
            get {
                return this.ContextElementRuleApplication;
            }
            set {
                this.ContextElementRuleApplication = (ContextElementRuleApplicationRelationshipViewModel)value;
            }
        }

         /// <summary>
         /// Every value setter of this shape does nothing on an equal value; otherwise it stores
         /// the value, reruns the full Validate, and only then raises the change, so listeners see
         /// refreshed validation errors. Setting true twice raises one event.
         /// </summary>
         public override bool IsEdgeLabelVisible {
            get {
                return _isEdgeLabelVisible;
            }
            set {
                if (_isEdgeLabelVisible != value) {
                    bool oldValue = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }

        public override bool IsSourceLabelVisible {
            get {
                return _isSourceLabelVisible;
            }
            set {
                if (_isSourceLabelVisible != value) {
                    bool oldValue = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsSourceLabelVisible");
                }
            }
        }

        public override bool IsTargetLabelVisible {
            get {
                return _isTargetLabelVisible;
            }
            set {
                if (_isTargetLabelVisible != value) {
                    bool oldValue = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }

        /// <summary>
        /// C# string inequality compares contents, so assigning an equal string held in a different
        /// instance raises no event and skips Validate.
        /// </summary>
        public override string WaypointsAsString {
            get {
                return _waypointsAsString;
            }
            set {
                if (_waypointsAsString != value) {
                    string oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }

        /// <summary>
        /// The double setters compare exactly, so 1.0 followed by 1.0000001 counts as a change, and
        /// because NaN never equals NaN, assigning NaN while NaN is stored revalidates and notifies
        /// every time.
        /// </summary>
        public override double EdgeLabelX {
            get {
                return _edgeLabelX;
            }
            set {
                if (_edgeLabelX != value) {
                    double oldValue = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelX");
                }
            }
        }

        public override double EdgeLabelY {
            get {
                return _edgeLabelY;
            }
            set {
                if (_edgeLabelY != value) {
                    double oldValue = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelY");
                }
            }
        }

        public override double SourceLabelX {
            get {
                return _sourceLabelX;
            }
            set {
                if (_sourceLabelX != value) {
                    double oldValue = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged("SourceLabelX");
                }
            }
        }

        public override double SourceLabelY {
            get {
                return _sourceLabelY;
            }
            set {
                if (_sourceLabelY != value) {
                    double oldValue = _sourceLabelY;
                    _sourceLabelY = value;
                    Validate();
                    FirePropertyChanged("SourceLabelY");
                }
            }
        }

        public override double TargetLabelX {
            get {
                return _targetLabelX;
            }
            set {
                if (_targetLabelX != value) {
                    double oldValue = _targetLabelX;
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged("TargetLabelX");
                }
            }
        }

        public override double TargetLabelY {
            get {
                return _targetLabelY;
            }
            set {
                if (_targetLabelY != value) {
                    double oldValue = _targetLabelY;
                    _targetLabelY = value;
                    Validate();
                    FirePropertyChanged("TargetLabelY");
                }
            }
        }

        /// <summary>
        /// Anchor kinds follow the same rule: an enum value equal to the stored one is ignored.
        /// </summary>
        public override LabelAnchorKind SourceLabelAnchor {
            get {
                return _sourceLabelAnchor;
            }
            set {
                if (_sourceLabelAnchor != value) {
                    LabelAnchorKind oldValue = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }

        public override LabelAnchorKind TargetLabelAnchor {
            get {
                return _targetLabelAnchor;
            }
            set {
                if (_targetLabelAnchor != value) {
                    LabelAnchorKind oldValue = _targetLabelAnchor;
                    _targetLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("TargetLabelAnchor");
                }
            }
        }

        public override LabelAnchorKind EdgeLabelAnchor {
            get {
                return _edgeLabelAnchor;
            }
            set {
                if (_edgeLabelAnchor != value) {
                    LabelAnchorKind oldValue = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }

        /// <summary>
        /// Same change-then-validate-then-notify order as the other layout setters.
        /// </summary>
        public override EdgeJoinKind CurrentEdgeJoinKind {
            get {
                return _currentEdgeJoinKind;
            }
            set {
                if (_currentEdgeJoinKind != value) {
                    EdgeJoinKind oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this internal setter skips Validate and only raises the event,
        /// and CopyToViewData never writes this value back, so it flows only from view data into
        /// the view model.
        /// </summary>
        public string StereoTypeName {
            get {
                return _stereoTypeName;
            }
            internal set {
                if (_stereoTypeName != value) {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// This setter always stores the value and revalidates, even when nothing changed. It
        /// raises the event only when a null id becomes non-null or when EqualsIgnoreVersion says
        /// the old id differs. Null to null raises nothing; two ids that EqualsIgnoreVersion treats
        /// as equal are still stored but stay silent.
        /// </summary>
        public override EntityId SourceNodeId {
            get {
                return _sourceNodeId;
            }
            set {
                EntityId oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                if ((oldValue == null && _sourceNodeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId))) {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }

       /// <summary>
       /// Same storing and notification rule as SourceNodeId.
       /// </summary>
       public override EntityId TargetNodeId {
            get {
                return _targetNodeId;
            }
            set {
                EntityId oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if ((oldValue == null && _targetNodeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId))) {
                    FirePropertyChanged("TargetNodeId");
                }
            }
        }

        /// <summary>
        /// Not an override, but it follows the same id rule; a non-null value also makes
        /// GetObservedEntityIds yield it.
        /// </summary>
        public EntityId StereoTypeId {
            get {
                return _stereoTypeId;
            }
            set {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// The intermediary ids are plain strings and use the value-comparison setter pattern
        /// rather than the EntityId rule.
        /// </summary>
        public override string SourceNodeIntermediaryId {
            get {
                return _sourceNodeIntermediaryId;
            }
            set {
                if (_sourceNodeIntermediaryId != value) {
                    string oldValue = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }

        public override string TargetNodeIntermediaryId {
            get {
                return _targetNodeIntermediaryId;
            }
            set {
                if (_targetNodeIntermediaryId != value) {
                    string oldValue = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }

        /// <summary>
        /// A new non-null child is made a child of this edge before Validate and the change event
        /// run; assigning the same instance again does nothing.
        /// </summary>
        public ContextElementRuleApplicationRelationshipViewModel ContextElementRuleApplication {
            get {
                return _contextElementRuleApplication;
            }
            set {
                if (_contextElementRuleApplication != value) {
                    _contextElementRuleApplication = value;
                    if (_contextElementRuleApplication != null) {
                        _contextElementRuleApplication.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ContextElementRuleApplication");
                }
            }
        }

        /// <summary>
        /// Runs all 23 per-property validators, each of which passes a null error for its property
        /// name to SetValidationError, so no property here reports an error. Because every changing
        /// setter calls this, one CopyFromViewData pass can run it many times.
        /// </summary>
        protected override void Validate() {
            // Simple properties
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

            // Complex properties
            ValidateContextElementRuleApplication();
            // View Models
            ValidateLinkEdgeLabelView();
        }

        /// <summary>
        /// The error stays null; the method only records that SemanticElement was checked.
        /// </summary>
        private void ValidateSemanticElement() {
            string error = null;
            SetValidationError("SemanticElement", error);
        }

        private void ValidateIsEdgeLabelVisible() {
            string error = null;
            SetValidationError("IsEdgeLabelVisible", error);
        }
       private void ValidateIsSourceLabelVisible() {
            string error = null;
            SetValidationError("IsSourceLabelVisible", error);
        }
       private void ValidateIsTargetLabelVisible() {
            string error = null;
            SetValidationError("IsTargetLabelVisible", error);
        }
       private void ValidateWaypointsAsString() {
            string error = null;
            SetValidationError("WaypointsAsString", error);
        }
       private void ValidateEdgeLabelX() {
            string error = null;
            SetValidationError("EdgeLabelX", error);
        }
       private void ValidateEdgeLabelY() {
            string error = null;
            SetValidationError("EdgeLabelY", error);
        }
       private void ValidateSourceLabelX() {
            string error = null;
            SetValidationError("SourceLabelX", error);
        }
       private void ValidateSourceLabelY() {
            string error = null;
            SetValidationError("SourceLabelY", error);
        }
       private void ValidateTargetLabelX() {
            string error = null;
            SetValidationError("TargetLabelX", error);
        }
       private void ValidateTargetLabelY() {
            string error = null;
            SetValidationError("TargetLabelY", error);
        }
       private void ValidateSourceLabelAnchor() {
            string error = null;
            SetValidationError("SourceLabelAnchor", error);
        }
       private void ValidateTargetLabelAnchor() {
            string error = null;
            SetValidationError("TargetLabelAnchor", error);
        }
       private void ValidateEdgeLabelAnchor() {
            string error = null;
            SetValidationError("EdgeLabelAnchor", error);
        }
       private void ValidateCurrentEdgeJoinKind() {
            string error = null;
            SetValidationError("CurrentEdgeJoinKind", error);
        }
        private void ValidateStereoTypeName() {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }
        private void ValidateSourceNodeId() {
            string error = null;
            SetValidationError("SourceNodeId", error);
        }
        private void ValidateTargetNodeId() {
            string error = null;
            SetValidationError("TargetNodeId", error);
        }
        private void ValidateStereoTypeId() {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }
        private void ValidateSourceNodeIntermediaryId() {
            string error = null;
            SetValidationError("SourceNodeIntermediaryId", error);
        }
       private void ValidateTargetNodeIntermediaryId() {
            string error = null;
            SetValidationError("TargetNodeIntermediaryId", error);
        }

        /// <summary>
        /// The error stays null for the child, whatever its own validation state is.
        /// </summary>
        private void ValidateContextElementRuleApplication() {
            string error = null;
            SetValidationError("ContextElementRuleApplication", error);
        }

        /// <summary>
        /// Extends the base list with both children; the fields are added as they are, so an unset
        /// child shows up as a null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> children = base.GetChildren();
            children.Add(_contextElementRuleApplication);
            children.Add(_linkEdgeLabelView);
            return children;
        }

        /// <summary>
        /// Routes a child by property name into its field directly, bypassing the setters, so no
        /// Validate or change event runs. Unknown names fall through to the base class. The parent
        /// link is set after every branch, so a null childViewModel throws NullReferenceException
        /// here.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == "ContextElementRuleApplication") {
                _contextElementRuleApplication = (ContextElementRuleApplicationRelationshipViewModel)childViewModel;
            } else if (propertyName == "LinkEdgeLabelView") {
                _linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies through the setters, so each changed value revalidates and notifies. Scalars and
        /// ids are copied first; the two children come last.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
            ContextElementRuleApplicationLinkViewData data = (ContextElementRuleApplicationLinkViewData)viewData;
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
            this.SourceNodeId = data.SourceNodeId;
            this.TargetNodeId = data.TargetNodeId;
            this.StereoTypeId = data.StereoTypeId;
            this.SourceNodeIntermediaryId = data.SourceNodeIntermediaryId;
            this.TargetNodeIntermediaryId = data.TargetNodeIntermediaryId;
            // A non-null relationship in the data is resolved through ViewModelFactory.GetOrCreate
            // with this edge passed in; a null one clears the child.
            this.ContextElementRuleApplication = data.ContextElementRuleApplication != null ? ViewModelFactory.GetOrCreate<ContextElementRuleApplicationRelationshipViewModel>(this, data.ContextElementRuleApplication) : null;
            // The label view is resolved the same way and goes through the private setter, which
            // also makes this edge its parent.
            this.LinkEdgeLabelView = data.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, data.LinkEdgeLabelView) : null;
        }

        /// <summary>
        /// Writes the layout, ids and relationship back into the same view-data type.
        /// StereoTypeName and LinkEdgeLabelView are not written.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
            ContextElementRuleApplicationLinkViewData data = (ContextElementRuleApplicationLinkViewData)viewData;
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
            data.SourceNodeId = this.SourceNodeId;
            data.TargetNodeId = this.TargetNodeId;
            data.StereoTypeId = this.StereoTypeId;
            // The relationship child is converted into its own view data through GetViewData, and
            // null stays null.
            data.ContextElementRuleApplication = this.ContextElementRuleApplication != null ? this.ContextElementRuleApplication.GetViewData<ContextElementRuleApplicationRelationshipViewData>() : null;
            data.SourceNodeIntermediaryId = this.SourceNodeIntermediaryId;
            data.TargetNodeIntermediaryId = this.TargetNodeIntermediaryId;
        }

        /// <summary>
        /// Yields up to four ids in a fixed order (own, source node, target node, stereotype),
        /// skipping nulls. For example, with both nodes set and no stereotype, it yields three ids,
        /// or two if the edge's own EntityId is also null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
            if (this.EntityId != null) {
                yield return this.EntityId;
            }
            if (this.SourceNodeId != null) {
                yield return this.SourceNodeId;
            }
            if (this.TargetNodeId != null) {
                yield return this.TargetNodeId;
            }
            if (this.StereoTypeId != null) {
                yield return this.StereoTypeId;
            }
        }

        /// <summary>
        /// Among the shown members, only CopyFromViewData uses this private setter; AddChild
        /// assigns the field without Validate or a change event.
        /// </summary>
        public LinkEdgeLabelViewModel LinkEdgeLabelView {
            get {
                return _linkEdgeLabelView;
            }
            private set {
                if (_linkEdgeLabelView != value) {
                    _linkEdgeLabelView = value;
                    if (_linkEdgeLabelView != null) {
                        _linkEdgeLabelView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("LinkEdgeLabelView");
                }
            }
        }
        /// <summary>
        /// The error stays null for the label child.
        /// </summary>
        private void ValidateLinkEdgeLabelView() {
            string error = null;
            SetValidationError("LinkEdgeLabelView", error);
        }
    }
}
