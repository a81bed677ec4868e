/*
 * Holds the state of one graph edge for the view layer. That state covers label visibility,
 * positions and anchors, waypoints, join kind, the source, target and stereotype ids, intermediary
 * ids, a stereotype name and one semantic child view model. CopyFromViewData fills the properties
 * from an UseCaseGeneralizationLinkViewData through their setters, and CopyToViewData writes them
 * back, converting the child into its own view data. A setter that sees a change runs Validate,
 * which calls one validator per property name, and then raises a change notification naming the
 * property. GetChildren and GetObservedEntityIds extend the base class hooks with the semantic
 * child and with the non-null entity ids this edge refers to.
 */
using System.Collections;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels {
    /// <summary>
    /// Ties this view model to UseCaseGeneralizationLinkViewData, which CopyFromViewData and
    /// CopyToViewData cast to, and enables selecting the diagram element from its model element.
    /// </summary>
    [ViewModel(typeof(UseCaseGeneralizationLinkViewData))]
    [ViewModelCommandSettings(
        SupportedExtendedViewModelCommandKind.Generic
    )]
    public class UseCaseGeneralizationLinkViewModel : GraphEdgeViewModel
    {
        /// <summary>
        /// Backing fields for the edge properties. Each starts at its type's default (false, 0,
        /// null or the enum's default value) until a setter, AddChild or CopyFromViewData assigns
        /// it.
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
        private EntityId _stereoTypeId;
        /// <summary>
        /// The single semantic child. UseCaseGeneralization and SemanticElement set it through the
        /// setter, AddChild sets it directly, and GetChildren lists it.
        /// </summary>
        private UseCaseGeneralizationLinkSingleSemanticViewModel _useCaseGeneralization;
        private string _stereoTypeName;

        /// <summary>
        /// Initializes nothing, so every property reads its default until assigned.
        /// </summary>
        public UseCaseGeneralizationLinkViewModel()
        {
        }

        /// <summary>
        /// The overridden appearance properties below share one pattern: a changed value is stored,
        /// Validate runs, then FirePropertyChanged names the property. An unchanged value leaves
        /// everything as it was.
        /// </summary>
        public override bool IsEdgeLabelVisible
        {
            get
            {
                return _isEdgeLabelVisible;
            }

            set
            {
                // Validate comes before FirePropertyChanged, so the validator calls for the new
                // value are finished by the time the event is raised.
                if (_isEdgeLabelVisible != value)
                {
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }

        public override bool IsSourceLabelVisible
        {
            get
            {
                return _isSourceLabelVisible;
            }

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

        public override bool IsTargetLabelVisible
        {
            get
            {
                return _isTargetLabelVisible;
            }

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

        public override string WaypointsAsString
        {
            get
            {
                return _waypointsAsString;
            }

            set
            {
                // Strings compare by value, so assigning an equal but separate string raises no
                // event. Null and empty count as different, so switching between them does raise
                // one.
                if (_waypointsAsString != value)
                {
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }

        public override double EdgeLabelX
        {
            get
            {
                return _edgeLabelX;
            }

            set
            {
                // Doubles compare with !=, and NaN never equals itself. Assigning NaN to a
                // property that already holds NaN therefore validates and fires the event again
                // each time, while 0.0 and -0.0 count as equal and fire nothing.
                if (_edgeLabelX != value)
                {
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelX");
                }
            }
        }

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
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelY");
                }
            }
        }

        public override double SourceLabelX
        {
            get
            {
                return _sourceLabelX;
            }

            set
            {
                if (_sourceLabelX != value)
                {
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged("SourceLabelX");
                }
            }
        }

        public override double SourceLabelY
        {
            get
            {
                return _sourceLabelY;
            }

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

        public override double TargetLabelX
        {
            get
            {
                return _targetLabelX;
            }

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

        public override double TargetLabelY
        {
            get
            {
                return _targetLabelY;
            }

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

        public override LabelAnchorKind SourceLabelAnchor
        {
            get
            {
                return _sourceLabelAnchor;
            }

            set
            {
                // The anchors and the join kind are enums and follow the same compare, validate,
                // notify order as the other value properties.
                if (_sourceLabelAnchor != value)
                {
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }

        public override LabelAnchorKind TargetLabelAnchor
        {
            get
            {
                return _targetLabelAnchor;
            }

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
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }

        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get
            {
                return _currentEdgeJoinKind;
            }

            set
            {
                if (_currentEdgeJoinKind != value)
                {
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }

        public override EntityId SourceNodeId
        {
            get
            {
                return _sourceNodeId;
            }

            set
            {
                // Entity id setters always store the new id and run Validate, but raise the event
                // only when the entity itself changes. An id for the same entity with another
                // version updates the field without any event.
                EntityId oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                // Null to an id fires. Null to null fires nothing. Between two ids, the event
                // fires only when EqualsIgnoreVersion reports that they name different entities.
                if ((oldValue == null && _sourceNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }

        public override EntityId TargetNodeId
        {
            get
            {
                return _targetNodeId;
            }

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

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            set
            {
                // Follows the same rule as the node ids. StereoTypeId is not an override, and it
                // is one of the ids GetObservedEntityIds yields.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public UseCaseGeneralizationLinkSingleSemanticViewModel UseCaseGeneralization
        {
            get
            {
                return _useCaseGeneralization;
            }

            set
            {
                // Compared by reference, so assigning the same child again does nothing, while an
                // equal but separate object counts as a change.
                if (!ReferenceEquals(_useCaseGeneralization, value))
                {
                    _useCaseGeneralization = value;
                    // The new child gets this view model as its parent before validation and the
                    // change event.
                    if (_useCaseGeneralization != null)
                    {
                        _useCaseGeneralization.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("UseCaseGeneralization");
                }
            }
        }

        /// <summary>
        /// Nearly every setter calls this after a change, so a single property change re-runs all
        /// validators, not just the one for that property.
        /// </summary>
        protected override void Validate()
        {
            // Runs the per-property validators in a fixed order; each passes a null error to
            // SetValidationError under its own property name.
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
            ValidateStereoTypeId();
            ValidateUseCaseGeneralization();
            ValidateStereoTypeName();
            ValidateSemanticElement();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
        }

        private void ValidateIsEdgeLabelVisible()
        {
            string error = null;
            SetValidationError("IsEdgeLabelVisible", error);
        }

        private void ValidateIsSourceLabelVisible()
        {
            string error = null;
            SetValidationError("IsSourceLabelVisible", error);
        }

        private void ValidateIsTargetLabelVisible()
        {
            string error = null;
            SetValidationError("IsTargetLabelVisible", error);
        }

        private void ValidateWaypointsAsString()
        {
            string error = null;
            SetValidationError("WaypointsAsString", error);
        }

        private void ValidateEdgeLabelX()
        {
            string error = null;
            SetValidationError("EdgeLabelX", error);
        }

        private void ValidateEdgeLabelY()
        {
            string error = null;
            SetValidationError("EdgeLabelY", error);
        }

        private void ValidateSourceLabelX()
        {
            string error = null;
            SetValidationError("SourceLabelX", error);
        }

        private void ValidateSourceLabelY()
        {
            string error = null;
            SetValidationError("SourceLabelY", error);
        }

        private void ValidateTargetLabelX()
        {
            string error = null;
            SetValidationError("TargetLabelX", error);
        }

        private void ValidateTargetLabelY()
        {
            string error = null;
            SetValidationError("TargetLabelY", error);
        }

        private void ValidateSourceLabelAnchor()
        {
            string error = null;
            SetValidationError("SourceLabelAnchor", error);
        }

        private void ValidateTargetLabelAnchor()
        {
            string error = null;
            SetValidationError("TargetLabelAnchor", error);
        }

        private void ValidateEdgeLabelAnchor()
        {
            string error = null;
            SetValidationError("EdgeLabelAnchor", error);
        }

        private void ValidateCurrentEdgeJoinKind()
        {
            string error = null;
            SetValidationError("CurrentEdgeJoinKind", error);
        }

        private void ValidateSourceNodeId()
        {
            string error = null;
            SetValidationError("SourceNodeId", error);
        }

        private void ValidateTargetNodeId()
        {
            string error = null;
            SetValidationError("TargetNodeId", error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        private void ValidateUseCaseGeneralization()
        {
            string error = null;
            SetValidationError("UseCaseGeneralization", error);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The list comes from the base class and gains the semantic child, so code walking the
            // children reaches UseCaseGeneralization too.
            children.Add(_useCaseGeneralization);
            return children;
        }

        /// <summary>
        /// Used when rebuilding children by property name. The UseCaseGeneralization field is set
        /// directly, skipping its setter, so no validation or change event happens here. The parent
        /// link is set for every child, including those handled by the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only the semantic child is handled here; any other property name goes to the base
            // class.
            if (propertyName == "UseCaseGeneralization")
            {
                _useCaseGeneralization = (UseCaseGeneralizationLinkSingleSemanticViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for view data of another type. Values go
            // through the public setters, so each value that differs from the current one triggers
            // Validate and a change event, and entity ids do so only when the entity differs.
            UseCaseGeneralizationLinkViewData myData = (UseCaseGeneralizationLinkViewData)viewData;
            IsEdgeLabelVisible = myData.IsEdgeLabelVisible;
            IsSourceLabelVisible = myData.IsSourceLabelVisible;
            IsTargetLabelVisible = myData.IsTargetLabelVisible;
            WaypointsAsString = myData.WaypointsAsString;
            EdgeLabelX = myData.EdgeLabelX;
            EdgeLabelY = myData.EdgeLabelY;
            SourceLabelX = myData.SourceLabelX;
            SourceLabelY = myData.SourceLabelY;
            TargetLabelX = myData.TargetLabelX;
            TargetLabelY = myData.TargetLabelY;
            SourceLabelAnchor = myData.SourceLabelAnchor;
            TargetLabelAnchor = myData.TargetLabelAnchor;
            EdgeLabelAnchor = myData.EdgeLabelAnchor;
            CurrentEdgeJoinKind = myData.CurrentEdgeJoinKind;
            SourceNodeId = myData.SourceNodeId;
            TargetNodeId = myData.TargetNodeId;
            StereoTypeId = myData.StereoTypeId;
            // StereoTypeName goes through its internal setter, which fires an event on change but
            // does not call Validate.
            StereoTypeName = myData.StereoTypeName;
            SourceNodeIntermediaryId = myData.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = myData.TargetNodeIntermediaryId;
            // The child is set last, after all other values. The factory gets or creates a view
            // model for the child's view data, passing this view model, and a missing child clears
            // the property through its setter.
            UseCaseGeneralization = myData.UseCaseGeneralization != null ? ViewModelFactory.GetOrCreate<UseCaseGeneralizationLinkSingleSemanticViewModel>(this, myData.UseCaseGeneralization) : null;
        }

        /// <summary>
        /// Writes the current state back into the given view data, which must be an
        /// UseCaseGeneralizationLinkViewData or the cast throws.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            UseCaseGeneralizationLinkViewData myData = (UseCaseGeneralizationLinkViewData)viewData;
            myData.IsEdgeLabelVisible = IsEdgeLabelVisible;
            myData.IsSourceLabelVisible = IsSourceLabelVisible;
            myData.IsTargetLabelVisible = IsTargetLabelVisible;
            myData.WaypointsAsString = WaypointsAsString;
            myData.EdgeLabelX = EdgeLabelX;
            myData.EdgeLabelY = EdgeLabelY;
            myData.SourceLabelX = SourceLabelX;
            myData.SourceLabelY = SourceLabelY;
            myData.TargetLabelX = TargetLabelX;
            myData.TargetLabelY = TargetLabelY;
            myData.SourceLabelAnchor = SourceLabelAnchor;
            myData.TargetLabelAnchor = TargetLabelAnchor;
            myData.EdgeLabelAnchor = EdgeLabelAnchor;
            myData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            myData.SourceNodeId = SourceNodeId;
            myData.TargetNodeId = TargetNodeId;
            myData.StereoTypeId = StereoTypeId;
            // The child is converted back with GetViewData typed as the semantic view data; no
            // child gives null.
            myData.UseCaseGeneralization = UseCaseGeneralization != null ? UseCaseGeneralization.GetViewData<UseCaseGeneralizationLinkSingleSemanticViewData>() : null;
            myData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            myData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields lazily and skips nulls, in the order own id, source, target, stereotype. An
            // edge with only its own id and a source yields two ids.
            if (EntityId != null) yield return EntityId;
            if (SourceNodeId != null) yield return SourceNodeId;
            if (TargetNodeId != null) yield return TargetNodeId;
            if (StereoTypeId != null) yield return StereoTypeId;
        }

        private void ValidateParentDiagramViewDataType()
        {
            string error = null;
            SetValidationError("ParentDiagramViewDataType", error);
        }

        /// <summary>
        /// Gets the original name of the stereotype.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

            // Settable only within the assembly. Unlike the other setters it skips Validate,
            // although any other property change still runs ValidateStereoTypeName as part of
            // Validate.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        /// <summary>
        /// Gets the characteristic object of the link
        /// </summary>
        public override ViewModel SemanticElement
        {
            get
            {
                // Exposes the same object as UseCaseGeneralization under the base class's general
                // name.
                return UseCaseGeneralization;
            }

            // Routes through the UseCaseGeneralization setter, so the parent link and change event
            // still happen. A non-null value of another ViewModel type throws
            // InvalidCastException, and null passes through and clears the child.
            set
            {
                UseCaseGeneralization = (UseCaseGeneralizationLinkSingleSemanticViewModel)value;
            }
        }

        private void ValidateSemanticElement()
        {
            string error = null;
            SetValidationError("SemanticElement", error);
        }

        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        /// <summary>
        /// Intermediary ids are plain strings compared by value, with the usual validate then
        /// notify order; nameof keeps the event name in step with the property name.
        /// </summary>
        public override string SourceNodeIntermediaryId
        {
            get { return _sourceNodeIntermediaryId; }
            set
            {
                if (_sourceNodeIntermediaryId != value)
                {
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
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(TargetNodeIntermediaryId));
                }
            }
        }

        private void ValidateSourceNodeIntermediaryId()
        {
            string error = null;
            SetValidationError("SourceNodeIntermediaryId", error);
        }

        private void ValidateTargetNodeIntermediaryId()
        {
            string error = null;
            SetValidationError("TargetNodeIntermediaryId", error);
        }
    }
}
