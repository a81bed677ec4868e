/*
 * Models one diagram edge between context elements. It holds label visibility flags, label
 * positions and anchors, a waypoint string, a join style, endpoint node ids and a stereotype, plus
 * two child view models: the relationship the edge stands for and a label view. Data enters
 * through CopyFromViewData, which pushes each ViewData field through the public setters, and
 * leaves through CopyToViewData. Every setter except StereoTypeName's runs the whole-model
 * Validate before raising its change event. Children get this edge as parent both when assigned
 * through their properties and when attached through AddChild, and GetChildren and
 * GetObservedEntityIds report children and referenced ids to the base class.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaFilter;



using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// Represents a diagram edge.
    /// 
    /// The base class is provided by the Ria diagram infrastructure layer.
    /// </summary>
    [ViewModel(typeof(ContextElementLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic| SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class ContextElementLinkViewModel : GraphEdgeViewModel
    {
        #region Constructors

        /// <summary>
        /// The parameterless constructor leaves every field at its C# default until
        /// CopyFromViewData or AddChild fills it: flags false, coordinates 0, enums at their zero
        /// value, and strings, ids and both child view models null.
        /// </summary>
        public ContextElementLinkViewModel()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Semantic element represented by this edge.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get
            {
                // Maps the base class's semantic element onto the relationship child, so
                // SemanticElement and ContextRelationship always read the same object.
                return ContextRelationship;
            }
            set
            {
                // The cast throws InvalidCastException for any value that is not a
                // ContextElementRelationshipViewModel. Null passes the cast and clears the
                // relationship through the ContextRelationship setter, including its validation
                // pass and change event.
                ContextRelationship = (ContextElementRelationshipViewModel)value;
            }
        }

        /// <summary>
        /// Is edge label visible.
        /// </summary>
        public override bool IsEdgeLabelVisible
        {
            get
            {
                return _isEdgeLabelVisible;
            }
            set
            {
                // Change guard: assigning the current value does nothing, so there is no Validate
                // pass and no event. CopyFromViewData relies on this to stay quiet for fields
                // whose value did not change.
                if (_isEdgeLabelVisible != value)
                {
                    bool oldValue = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    // Validate rechecks the whole view model, not only this flag, and finishes
                    // before the change event is raised, so listeners are notified only after
                    // every validator has run.
                    Validate();
                    // The event name is a literal string equal to the property name, so renaming
                    // the property means renaming this string and the matching validator key too.
                    FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }
        /// <summary>
        /// Backing field, false by default, so the edge label starts with visibility off until view
        /// data or a caller sets it.
        /// </summary>
        private bool _isEdgeLabelVisible;

        /// <summary>
        /// Is source label visible.
        /// </summary>
        public override bool IsSourceLabelVisible
        {
            get
            {
                return _isSourceLabelVisible;
            }
            set
            {
                // Same guard, validate, notify sequence as IsEdgeLabelVisible; a repeated
                // assignment of the same flag is ignored.
                if (_isSourceLabelVisible != value)
                {
                    bool oldValue = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsSourceLabelVisible");
                }
            }
        }
        private bool _isSourceLabelVisible;

        /// <summary>
        /// Is target label visible.
        /// </summary>
        public override bool IsTargetLabelVisible
        {
            get
            {
                return _isTargetLabelVisible;
            }
            set
            {
                // Same guard, validate, notify sequence as the other two visibility flags.
                if (_isTargetLabelVisible != value)
                {
                    bool oldValue = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }
        private bool _isTargetLabelVisible;

        /// <summary>
        /// The waypoints of the edge specified as a sequence of points, e.g. "8,49;27,94;133,45;153,90".
        /// </summary>
        public override string WaypointsAsString
        {
            get
            {
                return _waypointsAsString;
            }
            set
            {
                // String != is an ordinal value comparison, so null and an empty string count as
                // different and switching between them still validates and notifies.
                if (_waypointsAsString != value)
                {
                    string oldValue = _waypointsAsString;
                    // The text is stored exactly as given; nothing here parses the point list or
                    // checks its separators, so a malformed string is kept as is.
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }
        private string _waypointsAsString;

        /// <summary>
        /// The X-position of the edge label.
        /// </summary>
        public override double EdgeLabelX
        {
            get
            {
                return _edgeLabelX;
            }
            set
            {
                // Exact double comparison: any change, however small, triggers validation and the
                // event, and assigning the same coordinate is ignored. Because NaN never equals
                // NaN, assigning NaN when the field already holds NaN still passes the guard and
                // fires every time.
                if (_edgeLabelX != value)
                {
                    double oldValue = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelX");
                }
            }
        }
        /// <summary>
        /// Defaults to 0 until view data supplies a position.
        /// </summary>
        private double _edgeLabelX;

        /// <summary>
        /// The Y-position of the edge label.
        /// </summary>
        public override double EdgeLabelY
        {
            get
            {
                return _edgeLabelY;
            }
            set
            {
                // Same exact-comparison guard as EdgeLabelX, including the NaN case.
                if (_edgeLabelY != value)
                {
                    double oldValue = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelY");
                }
            }
        }
        private double _edgeLabelY;

        /// <summary>
        /// The X-position of the source label.
        /// </summary>
        public override double SourceLabelX
        {
            get
            {
                return _sourceLabelX;
            }
            set
            {
                // Guarded the same way as the edge label coordinates; the source label's X and Y
                // change independently, so moving the label in both axes validates and notifies
                // twice.
                if (_sourceLabelX != value)
                {
                    double oldValue = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged("SourceLabelX");
                }
            }
        }
        private double _sourceLabelX;

        /// <summary>
        /// The Y-position of the source label.
        /// </summary>
        public override double SourceLabelY
        {
            get
            {
                return _sourceLabelY;
            }
            set
            {
                // Same guard, validate, notify sequence as SourceLabelX.
                if (_sourceLabelY != value)
                {
                    double oldValue = _sourceLabelY;
                    _sourceLabelY = value;
                    Validate();
                    FirePropertyChanged("SourceLabelY");
                }
            }
        }
        private double _sourceLabelY;

        /// <summary>
        /// The X-position of the target label.
        /// </summary>
        public override double TargetLabelX
        {
            get
            {
                return _targetLabelX;
            }
            set
            {
                // Same exact-comparison guard as the other label coordinates.
                if (_targetLabelX != value)
                {
                    double oldValue = _targetLabelX;
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged("TargetLabelX");
                }
            }
        }
        private double _targetLabelX;

        /// <summary>
        /// The Y-position of the target label.
        /// </summary>
        public override double TargetLabelY
        {
            get
            {
                return _targetLabelY;
            }
            set
            {
                // Same guard pattern; setting TargetLabelX and then TargetLabelY raises two
                // separate events.
                if (_targetLabelY != value)
                {
                    double oldValue = _targetLabelY;
                    _targetLabelY = value;
                    Validate();
                    FirePropertyChanged("TargetLabelY");
                }
            }
        }
        private double _targetLabelY;

        /// <summary>
        /// The placement of the source label.
        /// </summary>
        public override LabelAnchorKind SourceLabelAnchor
        {
            get
            {
                return _sourceLabelAnchor;
            }
            set
            {
                // Enum values are compared by their underlying value; same guard pattern as the
                // label positions.
                if (_sourceLabelAnchor != value)
                {
                    LabelAnchorKind oldValue = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }
        private LabelAnchorKind _sourceLabelAnchor;

        /// <summary>
        /// The placement of the target label.
        /// </summary>
        public override LabelAnchorKind TargetLabelAnchor
        {
            get
            {
                return _targetLabelAnchor;
            }
            set
            {
                // Same enum guard as SourceLabelAnchor.
                if (_targetLabelAnchor != value)
                {
                    LabelAnchorKind oldValue = _targetLabelAnchor;
                    _targetLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("TargetLabelAnchor");
                }
            }
        }
        private LabelAnchorKind _targetLabelAnchor;

        /// <summary>
        /// The placement of the edge label.
        /// </summary>
        public override LabelAnchorKind EdgeLabelAnchor
        {
            get
            {
                return _edgeLabelAnchor;
            }
            set
            {
                // Same enum guard as the source and target anchors.
                if (_edgeLabelAnchor != value)
                {
                    LabelAnchorKind oldValue = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }
        private LabelAnchorKind _edgeLabelAnchor;

        /// <summary>
        /// Edge join style.
        /// </summary>
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get
            {
                return _currentEdgeJoinKind;
            }
            set
            {
                // Same enum guard; only an actual change of join style validates and raises
                // CurrentEdgeJoinKind.
                if (_currentEdgeJoinKind != value)
                {
                    EdgeJoinKind oldValue = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }
        private EdgeJoinKind _currentEdgeJoinKind;

        /// <summary>
        /// StereoTypeName
        /// </summary>
        public String StereoTypeName
        {
            get { return _stereoTypeName; }
            // Settable only from within this assembly, and unlike the other setters it does not
            // call Validate. Changing it raises StereoTypeName but leaves the recorded validation
            // results as they were.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        private String _stereoTypeName;

        /// <summary>
        /// Source
        /// </summary>
        public override EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            set
            {

              // Unlike the guarded setters, this one always stores the new id and always runs
              // Validate, even when the id is unchanged; only the event is conditional.
              EntityId oldValue = _sourceNodeId;
              _sourceNodeId = value;
              Validate();
              // The event fires when the id goes from null to a value, or when the old id differs
              // from the new one with versions ignored. Example: replacing an id with one for the
              // same entity at a newer version stores the new object but raises no event; null to
              // null raises nothing.
              if ((oldValue == null && _sourceNodeId != null) || 
                  (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }
        private EntityId _sourceNodeId;

        /// <summary>
        /// Target
        /// </summary>
        public override EntityId TargetNodeId
        {
            get { return _targetNodeId; }
            set
            {

              // Same always-store, always-validate behaviour as SourceNodeId.
              EntityId oldValue = _targetNodeId;
              _targetNodeId = value;
              Validate();
              // Same condition as for SourceNodeId: an id that differs only in version is stored
              // silently, without SourcePropertyChanged being raised for TargetNodeId.
              if ((oldValue == null && _targetNodeId != null) || 
                  (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
                {
                    FirePropertyChanged("TargetNodeId");
                }
            }
        }
        private EntityId _targetNodeId;

        /// <summary>
        /// StereoType
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {

              // Always stores and validates, like the two node id setters, even though this
              // property is not an override of the base class.
              EntityId oldValue = _stereoTypeId;
              _stereoTypeId = value;
              Validate();
              // Raises StereoTypeId only for a null-to-value change or a different entity, with
              // version ignored.
              if ((oldValue == null && _stereoTypeId != null) || 
                  (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        private EntityId _stereoTypeId;

        /// <summary>
        /// Source node intermediary Id.
        /// </summary>
        public override string SourceNodeIntermediaryId
        {
            get
            {
                return _sourceNodeIntermediaryId;
            }
            set
            {
                // Ordinal string guard: only a changed intermediary id validates and notifies, and
                // null and empty count as different.
                if (_sourceNodeIntermediaryId != value)
                {
                    string oldValue = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }
        private string _sourceNodeIntermediaryId;

        /// <summary>
        /// Target node intermediary Id.
        /// </summary>
        public override string TargetNodeIntermediaryId
        {
            get
            {
                return _targetNodeIntermediaryId;
            }
            set
            {
                // Same ordinal string guard as SourceNodeIntermediaryId.
                if (_targetNodeIntermediaryId != value)
                {
                    string oldValue = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }
        private string _targetNodeIntermediaryId;

        /// <summary>
        /// ContextRelationship
        /// </summary>
        public ContextElementRelationshipViewModel ContextRelationship
        {
            get
            {
                return _contextRelationship;
            }
            set
            {
                // Reassigning the current relationship is ignored. A new non-null relationship
                // gets this edge as parent before validation and the event; this setter does not
                // detach the previous relationship.
                if (_contextRelationship != value)
                {
                    _contextRelationship = value;
                    if (_contextRelationship != null) _contextRelationship.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("ContextRelationship");
                }
            }
        }
        private ContextElementRelationshipViewModel _contextRelationship;

        #endregion

        #region Validating

        #region Validation

        /// <summary>
        /// Validate whole view model.
        /// </summary>
        protected override void Validate()
        {
            // Runs every per-property validator in a fixed order, each one reporting under its
            // property's name through SetValidationError. Because the setters call this method,
            // one property change revalidates the entire edge.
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
            ValidateContextRelationship();
            // This validator sits in the Other region at the end of the class but runs last here.
            ValidateLinkEdgeLabelView();
        }

        /// <summary>
        /// Validate SemanticElement.
        /// </summary>
        private void ValidateSemanticElement()
        {
            // errorMessage is never assigned between its declaration and its use, so
            // SetValidationError always receives null for SemanticElement. Every validator in this
            // class has this same shape.
            string errorMessage = null;

            SetValidationError("SemanticElement", errorMessage);
        }

        /// <summary>
        /// Validate IsEdgeLabelVisible.
        /// </summary>
        private void ValidateIsEdgeLabelVisible()
        {
            // Passes a null message under the same name the IsEdgeLabelVisible setter gives to
            // FirePropertyChanged.
            string errorMessage = null;

            SetValidationError("IsEdgeLabelVisible", errorMessage);
        }

        /// <summary>
        /// Validate IsSourceLabelVisible.
        /// </summary>
        private void ValidateIsSourceLabelVisible()
        {
            string errorMessage = null;

            SetValidationError("IsSourceLabelVisible", errorMessage);
        }

        /// <summary>
        /// Validate IsTargetLabelVisible.
        /// </summary>
        private void ValidateIsTargetLabelVisible()
        {
            string errorMessage = null;

            SetValidationError("IsTargetLabelVisible", errorMessage);
        }

        /// <summary>
        /// Validate WaypointsAsString.
        /// </summary>
        private void ValidateWaypointsAsString()
        {
            // No check is made on the waypoint format; the key receives a null message whatever
            // the string holds.
            string errorMessage = null;

            SetValidationError("WaypointsAsString", errorMessage);
        }

        /// <summary>
        /// Validate EdgeLabelX.
        /// </summary>
        private void ValidateEdgeLabelX()
        {
            // Reports under the same name string the EdgeLabelX setter passes to
            // FirePropertyChanged, so errors and change events share one key.
            string errorMessage = null;

            SetValidationError("EdgeLabelX", errorMessage);
        }

        /// <summary>
        /// Validate EdgeLabelY.
        /// </summary>
        private void ValidateEdgeLabelY()
        {
            string errorMessage = null;

            SetValidationError("EdgeLabelY", errorMessage);
        }

        /// <summary>
        /// Validate SourceLabelX.
        /// </summary>
        private void ValidateSourceLabelX()
        {
            // Same null-message shape for the source label position.
            string errorMessage = null;

            SetValidationError("SourceLabelX", errorMessage);
        }

        /// <summary>
        /// Validate SourceLabelY.
        /// </summary>
        private void ValidateSourceLabelY()
        {
            string errorMessage = null;

            SetValidationError("SourceLabelY", errorMessage);
        }

        /// <summary>
        /// Validate TargetLabelX.
        /// </summary>
        private void ValidateTargetLabelX()
        {
            // Same null-message shape for the target label position.
            string errorMessage = null;

            SetValidationError("TargetLabelX", errorMessage);
        }

        /// <summary>
        /// Validate TargetLabelY.
        /// </summary>
        private void ValidateTargetLabelY()
        {
            string errorMessage = null;

            SetValidationError("TargetLabelY", errorMessage);
        }

        /// <summary>
        /// Validate SourceLabelAnchor.
        /// </summary>
        private void ValidateSourceLabelAnchor()
        {
            // Passes null for SourceLabelAnchor whatever enum value is stored.
            string errorMessage = null;

            SetValidationError("SourceLabelAnchor", errorMessage);
        }

        /// <summary>
        /// Validate TargetLabelAnchor.
        /// </summary>
        private void ValidateTargetLabelAnchor()
        {
            string errorMessage = null;

            SetValidationError("TargetLabelAnchor", errorMessage);
        }

        /// <summary>
        /// Validate EdgeLabelAnchor.
        /// </summary>
        private void ValidateEdgeLabelAnchor()
        {
            string errorMessage = null;

            SetValidationError("EdgeLabelAnchor", errorMessage);
        }

        /// <summary>
        /// Validate CurrentEdgeJoinKind.
        /// </summary>
        private void ValidateCurrentEdgeJoinKind()
        {
            // Passes null for CurrentEdgeJoinKind whatever join style is stored.
            string errorMessage = null;

            SetValidationError("CurrentEdgeJoinKind", errorMessage);
        }

        /// <summary>
        /// Validate StereoTypeName.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            // Still called on each Validate pass, even though the StereoTypeName setter itself
            // never triggers Validate.
            string errorMessage = null;

            SetValidationError("StereoTypeName", errorMessage);
        }

        /// <summary>
        /// Validate Source.
        /// </summary>
        private void ValidateSourceNodeId()
        {
            // Passes null for SourceNodeId, including when the id itself is null.
            string errorMessage = null;

            SetValidationError("SourceNodeId", errorMessage);
        }

        /// <summary>
        /// Validate Target.
        /// </summary>
        private void ValidateTargetNodeId()
        {
            string errorMessage = null;

            SetValidationError("TargetNodeId", errorMessage);
        }

        /// <summary>
        /// Validate StereoType.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string errorMessage = null;

            SetValidationError("StereoTypeId", errorMessage);
        }

        /// <summary>
        /// Validate SourceNodeIntermediaryId.
        /// </summary>
        private void ValidateSourceNodeIntermediaryId()
        {
            string errorMessage = null;

            SetValidationError("SourceNodeIntermediaryId", errorMessage);
        }

        /// <summary>
        /// Validate TargetNodeIntermediaryId.
        /// </summary>
        private void ValidateTargetNodeIntermediaryId()
        {
            string errorMessage = null;

            // Same null-message shape for the target intermediary id.
            SetValidationError("TargetNodeIntermediaryId", errorMessage);
        }

        /// <summary>
        /// Validate ContextRelationship.
        /// </summary>
        private void ValidateContextRelationship()
        {
            string errorMessage = null;

            // Passes null whether or not a relationship child is set.
            SetValidationError("ContextRelationship", errorMessage);
        }
        #endregion Validation

        #endregion Validating

        #region Child handling

        protected override List<ViewModel> GetChildren()
        {
            // Extends the base list with the two children, relationship first and then label view.
            // Either may still be null and is added as a null entry, so the list holds the base
            // count plus two.
            List<ViewModel> children = base.GetChildren();
            children.Add(_contextRelationship);
            children.Add(_linkEdgeLabelView);
            return children;
        }

        /// <summary>
        /// Add child.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children named ContextRelationship or LinkEdgeLabelView are written straight to
            // their backing fields, bypassing the setters, so neither Validate nor a change event
            // runs for them; any other name goes to the base implementation. The cast throws
            // InvalidCastException when the child's type does not match the name.
            if (propertyName == "ContextRelationship")
            {
                _contextRelationship = (ContextElementRelationshipViewModel) childViewModel;
            }
            else
            if (propertyName == "LinkEdgeLabelView")
            {
                _linkEdgeLabelView = (LinkEdgeLabelViewModel) childViewModel;
            }
            else
            {
            
                base.AddChild(childViewModel, propertyName);
            }
            // Runs after every branch, including the base one, so each added child ends with this
            // edge as parent. A null childViewModel throws NullReferenceException here.
            childViewModel.SetParentViewModel(this);
        }

        #endregion Child handling

        #region ViewData copy

        /// <summary>
        /// Copy data from ViewData object.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast needs a ContextElementLinkViewData and throws InvalidCastException
            // otherwise.
            var edgeViewData = (ContextElementLinkViewData)viewData;

            // Each assignment goes through a public setter, so every field that actually changes
            // runs a full Validate and raises its own event. Even when nothing changes, the three
            // EntityId setters still validate once each.
            IsEdgeLabelVisible = edgeViewData.IsEdgeLabelVisible;
            IsSourceLabelVisible = edgeViewData.IsSourceLabelVisible;
            IsTargetLabelVisible = edgeViewData.IsTargetLabelVisible;
            WaypointsAsString = edgeViewData.WaypointsAsString;
            EdgeLabelX = edgeViewData.EdgeLabelX;
            EdgeLabelY = edgeViewData.EdgeLabelY;
            SourceLabelX = edgeViewData.SourceLabelX;
            SourceLabelY = edgeViewData.SourceLabelY;
            TargetLabelX = edgeViewData.TargetLabelX;
            TargetLabelY = edgeViewData.TargetLabelY;
            SourceLabelAnchor = edgeViewData.SourceLabelAnchor;
            TargetLabelAnchor = edgeViewData.TargetLabelAnchor;
            EdgeLabelAnchor = edgeViewData.EdgeLabelAnchor;
            CurrentEdgeJoinKind = edgeViewData.CurrentEdgeJoinKind;
            // Uses the internal setter, so the stereotype name arrives without a validation pass.
            StereoTypeName = edgeViewData.StereoTypeName;
            SourceNodeId = edgeViewData.SourceNodeId;
            TargetNodeId = edgeViewData.TargetNodeId;
            StereoTypeId = edgeViewData.StereoTypeId;
            SourceNodeIntermediaryId = edgeViewData.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = edgeViewData.TargetNodeIntermediaryId;
            // A null relationship in the data clears the child; otherwise
            // ViewModelFactory.GetOrCreate supplies the view model with this edge as its first
            // argument, and the setter then makes it a child of this edge.
            ContextRelationship = edgeViewData.ContextRelationship == null? null: ViewModelFactory.GetOrCreate<ContextElementRelationshipViewModel>(this, edgeViewData.ContextRelationship);
            // Assigned last, through the private setter, with the same null handling and parenting
            // as the relationship.
            LinkEdgeLabelView = edgeViewData.LinkEdgeLabelView == null? null: ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, edgeViewData.LinkEdgeLabelView);
        }

        /// <summary>
        /// Copy data to ViewData object.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // The cast needs a ContextElementLinkViewData. StereoTypeName and LinkEdgeLabelView
            // are read in CopyFromViewData, but this method does not write them.
            var edgeViewData = (ContextElementLinkViewData) viewData;

            edgeViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
            edgeViewData.IsSourceLabelVisible = IsSourceLabelVisible;
            edgeViewData.IsTargetLabelVisible = IsTargetLabelVisible;
            edgeViewData.WaypointsAsString = WaypointsAsString;
            edgeViewData.EdgeLabelX = EdgeLabelX;
            edgeViewData.EdgeLabelY = EdgeLabelY;
            edgeViewData.SourceLabelX = SourceLabelX;
            edgeViewData.SourceLabelY = SourceLabelY;
            edgeViewData.TargetLabelX = TargetLabelX;
            edgeViewData.TargetLabelY = TargetLabelY;
            edgeViewData.SourceLabelAnchor = SourceLabelAnchor;
            edgeViewData.TargetLabelAnchor = TargetLabelAnchor;
            edgeViewData.EdgeLabelAnchor = EdgeLabelAnchor;
            edgeViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            edgeViewData.SourceNodeId = SourceNodeId;
            edgeViewData.TargetNodeId = TargetNodeId;
            edgeViewData.StereoTypeId = StereoTypeId;
            // Converts the child back through GetViewData, leaving the data's relationship null
            // when none is set.
            edgeViewData.ContextRelationship = ContextRelationship == null? null: ContextRelationship.GetViewData<ContextElementRelationshipViewData>();
            edgeViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            edgeViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }

        /// <summary>
        /// Return a list of entity ids to observe.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazily yields the non-null ids among the edge's own EntityId, source node, target
            // node and stereotype, in that order, so it produces zero to four ids. Example: an
            // edge with an EntityId, source and target on the same node and no stereotype yields
            // three ids, the node id twice, since nothing removes duplicates.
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

        #endregion ViewData copy



        #region Other



        /// <summary>
        /// LinkEdgeLabelView
        /// </summary>
        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get
            {
                return _linkEdgeLabelView;
            }
            // Publicly readable, but set only inside this class through CopyFromViewData; AddChild
            // writes the field directly instead.
            private set
            {
                // Guarded like ContextRelationship: a new non-null label view gets this edge as
                // parent before validation and the event, and reassigning the same view does
                // nothing.
                if (_linkEdgeLabelView != value)
                {
                    _linkEdgeLabelView = value;
                    if (_linkEdgeLabelView != null) _linkEdgeLabelView.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("LinkEdgeLabelView");
                }
            }
        }
        private LinkEdgeLabelViewModel _linkEdgeLabelView;

        private void ValidateLinkEdgeLabelView()
        {
            // Like every other validator here, passes a null message, this time for
            // LinkEdgeLabelView.
            string errorMessage = null;

            SetValidationError("LinkEdgeLabelView", errorMessage);
        }

        #endregion
    }
}
