/*
 * Holds the diagram-side state of one satisfies-requirement link edge and of a semantic
 * relationship, and moves that state to and from view data objects.
 * InternalBlockDiagramSatisfiesReqLinkViewModel keeps edge layout, source and target node ids,
 * stereotype values and two child view models, while
 * UseCaseDiagramSatisfiesReqLinkSemanticViewModel keeps a relationship's name, element and
 * requirement ids and a query-only flag. Data enters through CopyFromViewData, which assigns each
 * value through its property setter, so changes run Validate and then raise PropertyChanged. It
 * leaves through CopyToViewData, and both classes report the entity ids they depend on through
 * GetObservedEntityIds.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    #region InternalBlockDiagramSatisfiesReqLinkViewModel
    /// <summary>
    /// Names InternalBlockDiagramSatisfiesReqLinkViewData as this view model's view data type;
    /// CopyFromViewData and CopyToViewData cast their argument to that same type, so view data of
    /// any other type makes them throw InvalidCastException.
    /// </summary>
    [ViewModel(typeof(InternalBlockDiagramSatisfiesReqLinkViewData)
        )]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic |
        SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class InternalBlockDiagramSatisfiesReqLinkViewModel : GraphEdgeViewModel
    {
        // ViewModel propertyfields
        bool _isEdgeLabelVisible;
        /// <summary>
        /// Edge layout, stereotype and endpoint values; within this class they are written only
        /// through the matching properties, so each write passes that property's change check and
        /// notification.
        /// </summary>
        String _waypointsAsString;
        System.Double _edgeLabelX;
        System.Double _edgeLabelY;
        LabelAnchorKind _edgeLabelAnchor;
        EdgeJoinKind _currentEdgeJoinKind;
        String _stereoTypeName;
        EntityId _sourceNodeId;
        EntityId _targetNodeId;
        EntityId _stereoTypeId;
        String _sourceNodeIntermediaryId;
        String _targetNodeIntermediaryId;
        /// <summary>
        /// Child view model fields: the property setters and AddChild both write them, and
        /// GetChildren hands them to the caller even when they are null.
        /// </summary>
        InternalBlockDiagramSatisfiesReqLinkSemanticViewModel _satisfiesReqRship;
        LinkEdgeLabelViewModel _linkEdgeLabelView;

        // ViewModel element property

        public override ViewModel SemanticElement
        {
            get
            {
                // SemanticElement is an alias for SatisfiesReqRship, so callers using the
                // base-class property read and write the same child object.
                return SatisfiesReqRship;
            }
            set
            {
                // The cast lets null through but throws InvalidCastException for any other view
                // model type; the value then goes through the SatisfiesReqRship setter, so parent
                // linking, validation and notification all apply.
                this.SatisfiesReqRship = (InternalBlockDiagramSatisfiesReqLinkSemanticViewModel)value;
            }
        }
        
        // ViewModel constructors

        public InternalBlockDiagramSatisfiesReqLinkViewModel()
        {
        }
        public override bool IsEdgeLabelVisible
        {
            get
            {
                return this._isEdgeLabelVisible;
            }
            set
            {
                // The public value setters in this class share one order: skip when unchanged,
                // store, run Validate, then raise PropertyChanged, so handlers reacting to the
                // event run after validation has already seen the new value.
                if (this._isEdgeLabelVisible != value)
                {
                    bool oldValue = this._isEdgeLabelVisible;
                    this._isEdgeLabelVisible = value;
                    this.Validate();
                    this.FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        } // IsEdgeLabelVisible (property of element)

        public override String WaypointsAsString
        {
            get
            {
                return this._waypointsAsString;
            }
            set
            {
                // String != compares contents, so assigning an equal string held in a different
                // instance changes nothing and fires no event; null and the empty string count as
                // different values.
                if (this._waypointsAsString != value)
                {
                    String oldValue = this._waypointsAsString;
                    this._waypointsAsString = value;
                    this.Validate();
                    this.FirePropertyChanged("WaypointsAsString");
                }
            }
        } // WaypointsAsString (property of element)

        public override System.Double EdgeLabelX
        {
            get
            {
                return this._edgeLabelX;
            }
            set
            {
                // For doubles, NaN != NaN is true, so assigning NaN while the label X is already
                // NaN still validates and raises EdgeLabelX each time.
                if (this._edgeLabelX != value)
                {
                    System.Double oldValue = this._edgeLabelX;
                    this._edgeLabelX = value;
                    this.Validate();
                    this.FirePropertyChanged("EdgeLabelX");
                }
            }
        } // EdgeLabelX (property of element)

        public override System.Double EdgeLabelY
        {
            get
            {
                return this._edgeLabelY;
            }
            set
            {
                // Same double comparison as EdgeLabelX, including the repeated NaN case.
                if (this._edgeLabelY != value)
                {
                    System.Double oldValue = this._edgeLabelY;
                    this._edgeLabelY = value;
                    this.Validate();
                    this.FirePropertyChanged("EdgeLabelY");
                }
            }
        } // EdgeLabelY (property of element)

        public override LabelAnchorKind EdgeLabelAnchor
        {
            get
            {
                return this._edgeLabelAnchor;
            }
            set
            {
                // Enum values compare by their underlying value, so only a different anchor kind
                // triggers validation and notification.
                if (this._edgeLabelAnchor != value)
                {
                    LabelAnchorKind oldValue = this._edgeLabelAnchor;
                    this._edgeLabelAnchor = value;
                    this.Validate();
                    this.FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        } // EdgeLabelAnchor (property of element)

        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get
            {
                return this._currentEdgeJoinKind;
            }
            set
            {
                // An unchanged join kind neither validates nor notifies.
                if (this._currentEdgeJoinKind != value)
                {
                    EdgeJoinKind oldValue = this._currentEdgeJoinKind;
                    this._currentEdgeJoinKind = value;
                    this.Validate();
                    this.FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        } // CurrentEdgeJoinKind (property of element)

        public String StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            // Internal setter: only code in this assembly, such as CopyFromViewData, can change
            // the stereotype name, and unlike the public setters it does not call Validate before
            // notifying.
            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        } // StereoTypeName (non-mutable property of element)

        public override EntityId SourceNodeId
        {
            get
            {
                return this._sourceNodeId;
            }
            set
            {
                // Unlike the value setters, the id is always stored and validated before any
                // comparison, and the event depends on EqualsIgnoreVersion rather than reference
                // equality. Example: replacing an id with the same entity at a newer version keeps
                // the new object but raises no SourceNodeId event; going from null to an id raises
                // it; null to null raises nothing.
                EntityId oldValue = this._sourceNodeId;
                this._sourceNodeId = value;
                this.Validate();
                // The first clause covers the null-to-id case, where EqualsIgnoreVersion cannot be
                // called on the old value; the second is reached only when the old id is not null.
                if ((oldValue == null && this._sourceNodeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._sourceNodeId)))
                {
                    this.FirePropertyChanged("SourceNodeId");
                }
            }
        } // SourceNodeId (property of element)

        public override EntityId TargetNodeId
        {
            get
            {
                return this._targetNodeId;
            }
            set
            {
                // Same store, validate, then compare sequence as SourceNodeId, so a version-only
                // change to the target id is stored without an event.
                EntityId oldValue = this._targetNodeId;
                this._targetNodeId = value;
                this.Validate();
                if ((oldValue == null && this._targetNodeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._targetNodeId)))
                {
                    this.FirePropertyChanged("TargetNodeId");
                }
            }
        } // TargetNodeId (property of element)

        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            internal set
            {
                // Internal setter without Validate; like the node ids it always stores the new id
                // and raises StereoTypeId only on a null-to-id change or when the old id differs
                // ignoring version.
                EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                if ((oldValue == null && this._stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        } // StereoTypeId (non-mutable property of element)

        public override String SourceNodeIntermediaryId
        {
            get
            {
                return this._sourceNodeIntermediaryId;
            }
            set
            {
                // Intermediary ids are plain strings, so they use the ordinary skip-if-equal check
                // rather than EqualsIgnoreVersion.
                if (this._sourceNodeIntermediaryId != value)
                {
                    String oldValue = this._sourceNodeIntermediaryId;
                    this._sourceNodeIntermediaryId = value;
                    this.Validate();
                    this.FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        } // SourceNodeIntermediaryId (property of element)

        public override String TargetNodeIntermediaryId
        {
            get
            {
                return this._targetNodeIntermediaryId;
            }
            set
            {
                if (this._targetNodeIntermediaryId != value)
                {
                    String oldValue = this._targetNodeIntermediaryId;
                    this._targetNodeIntermediaryId = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        } // TargetNodeIntermediaryId (property of element)

        public InternalBlockDiagramSatisfiesReqLinkSemanticViewModel SatisfiesReqRship
        {
            get
            {
                return this._satisfiesReqRship;
            }
            set
            {
                // Reference comparison: assigning the same child instance again does nothing,
                // while an equal but distinct instance counts as a change.
                if (!Object.ReferenceEquals(this._satisfiesReqRship, value))
                {
                    this._satisfiesReqRship = value;
                    if (this._satisfiesReqRship != null)
                    {
                        // Links the new child back to this edge before validating and notifying,
                        // so handlers of the SatisfiesReqRship event see a child already parented
                        // here; null is stored without any parent call.
                        this._satisfiesReqRship.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("SatisfiesReqRship");
                }
            }
        } // SatisfiesReqRship (directed children update)

        public LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get
            {
                return this._linkEdgeLabelView;
            }
            // Private setter: in this class only CopyFromViewData assigns the label view through
            // here, with the same reference check and parent linking as SatisfiesReqRship.
            private set
            {
                if (!Object.ReferenceEquals(this._linkEdgeLabelView, value))
                {
                    this._linkEdgeLabelView = value;
                    if (this._linkEdgeLabelView != null)
                    {
                        this._linkEdgeLabelView.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("LinkEdgeLabelView");
                }
            }
        } // LinkEdgeLabelView (directed children update)

        // ViewModel validation
        protected override void Validate()
        {
            // Runs every per-property check in declaration order, so each setter that calls
            // Validate re-checks all properties, not only the one it changed.
            this.ValidateSemanticElement();
            this.ValidateIsEdgeLabelVisible();
            this.ValidateWaypointsAsString();
            this.ValidateEdgeLabelX();
            this.ValidateEdgeLabelY();
            this.ValidateEdgeLabelAnchor();
            this.ValidateCurrentEdgeJoinKind();
            this.ValidateStereoTypeName();
            this.ValidateSourceNodeId();
            this.ValidateTargetNodeId();
            this.ValidateStereoTypeId();
            this.ValidateSourceNodeIntermediaryId();
            this.ValidateTargetNodeIntermediaryId();
            this.ValidateSatisfiesReqRship();
            this.ValidateLinkEdgeLabelView();
        }
        private void ValidateSemanticElement()
        {
            string errorMessage = null;
            // Passes a null message under the key "SemanticElement"; each Validate method below
            // does the same under its own property name.
            this.SetValidationError("SemanticElement", errorMessage);
        }
        private void ValidateIsEdgeLabelVisible()
        {
            string errorMessage = null;
            this.SetValidationError("IsEdgeLabelVisible", errorMessage);
        }
        private void ValidateWaypointsAsString()
        {
            string errorMessage = null;
            this.SetValidationError("WaypointsAsString", errorMessage);
        }
        private void ValidateEdgeLabelX()
        {
            string errorMessage = null;
            this.SetValidationError("EdgeLabelX", errorMessage);
        }
        private void ValidateEdgeLabelY()
        {
            string errorMessage = null;
            this.SetValidationError("EdgeLabelY", errorMessage);
        }
        private void ValidateEdgeLabelAnchor()
        {
            string errorMessage = null;
            this.SetValidationError("EdgeLabelAnchor", errorMessage);
        }
        private void ValidateCurrentEdgeJoinKind()
        {
            string errorMessage = null;
            this.SetValidationError("CurrentEdgeJoinKind", errorMessage);
        }
        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            this.SetValidationError("StereoTypeName", errorMessage);
        }
        private void ValidateSourceNodeId()
        {
            string errorMessage = null;
            this.SetValidationError("SourceNodeId", errorMessage);
        }
        private void ValidateTargetNodeId()
        {
            string errorMessage = null;
            this.SetValidationError("TargetNodeId", errorMessage);
        }
        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            this.SetValidationError("StereoTypeId", errorMessage);
        }
        private void ValidateSourceNodeIntermediaryId()
        {
            string errorMessage = null;
            this.SetValidationError("SourceNodeIntermediaryId", errorMessage);
        }
        private void ValidateTargetNodeIntermediaryId()
        {
            string errorMessage = null;
            this.SetValidationError("TargetNodeIntermediaryId", errorMessage);
        }
        private void ValidateSatisfiesReqRship()
        {
            string errorMessage = null;
            this.SetValidationError("SatisfiesReqRship", errorMessage);
        }
        private void ValidateLinkEdgeLabelView()
        {
            string errorMessage = null;
            this.SetValidationError("LinkEdgeLabelView", errorMessage);
        }
        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base class list and appends both child fields as they are, so a
            // missing child appears as a null entry in the result.
            List<ViewModel> result = base.GetChildren();
            result.Add(this._satisfiesReqRship);
            result.Add(this._linkEdgeLabelView);
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name string picks the field; writing the field directly skips the
            // setters' Validate and PropertyChanged calls. Any other name is passed on to the base
            // class.
            if (propertyName == "SatisfiesReqRship")
            {
                this._satisfiesReqRship = (InternalBlockDiagramSatisfiesReqLinkSemanticViewModel)childViewModel;
            }
            else if (propertyName == "LinkEdgeLabelView")
            {
                this._linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs after every branch, including the base-class one, so the child is parented to
            // this edge; a null childViewModel throws NullReferenceException here.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException when viewData is not of this view model's view data
            // type, before any property has changed.
            InternalBlockDiagramSatisfiesReqLinkViewData viewDataOfModelType = (InternalBlockDiagramSatisfiesReqLinkViewData)viewData;
            // Each assignment goes through the property setter, so every value that differs from
            // the current one is validated and raises its change event, one property at a time in
            // this order.
            this.IsEdgeLabelVisible = viewDataOfModelType.IsEdgeLabelVisible;
            this.WaypointsAsString = viewDataOfModelType.WaypointsAsString;
            this.EdgeLabelX = viewDataOfModelType.EdgeLabelX;
            this.EdgeLabelY = viewDataOfModelType.EdgeLabelY;
            this.EdgeLabelAnchor = viewDataOfModelType.EdgeLabelAnchor;
            this.CurrentEdgeJoinKind = viewDataOfModelType.CurrentEdgeJoinKind;
            this.StereoTypeName = viewDataOfModelType.StereoTypeName;
            this.SourceNodeId = viewDataOfModelType.SourceNodeId;
            this.TargetNodeId = viewDataOfModelType.TargetNodeId;
            this.StereoTypeId = viewDataOfModelType.StereoTypeId;
            this.SourceNodeIntermediaryId = viewDataOfModelType.SourceNodeIntermediaryId;
            this.TargetNodeIntermediaryId = viewDataOfModelType.TargetNodeIntermediaryId;
            // GetOrCreate receives this edge and the child view data; a null child view data
            // clears the property instead. Example: when the view data has a SatisfiesReqRship and
            // GetOrCreate returns a different instance from the current child, the setter parents
            // it, validates and raises SatisfiesReqRship.
            this.SatisfiesReqRship = viewDataOfModelType.SatisfiesReqRship == null ? null : ViewModelFactory.GetOrCreate<InternalBlockDiagramSatisfiesReqLinkSemanticViewModel>(this, viewDataOfModelType.SatisfiesReqRship);
            this.LinkEdgeLabelView = viewDataOfModelType.LinkEdgeLabelView == null ? null : ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, viewDataOfModelType.LinkEdgeLabelView);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes layout, endpoints, intermediary ids and the semantic child; StereoTypeName,
            // StereoTypeId and LinkEdgeLabelView are read in CopyFromViewData but are not written
            // back here.
            InternalBlockDiagramSatisfiesReqLinkViewData viewDataOfModelType = (InternalBlockDiagramSatisfiesReqLinkViewData)viewData;
            viewDataOfModelType.IsEdgeLabelVisible = this.IsEdgeLabelVisible;
            viewDataOfModelType.WaypointsAsString = this.WaypointsAsString;
            viewDataOfModelType.EdgeLabelX = this.EdgeLabelX;
            viewDataOfModelType.EdgeLabelY = this.EdgeLabelY;
            viewDataOfModelType.EdgeLabelAnchor = this.EdgeLabelAnchor;
            viewDataOfModelType.CurrentEdgeJoinKind = this.CurrentEdgeJoinKind;
            viewDataOfModelType.SourceNodeId = this.SourceNodeId;
            viewDataOfModelType.TargetNodeId = this.TargetNodeId;
            // The semantic child is turned into its own view data type through GetViewData; a null
            // child writes null.
            viewDataOfModelType.SatisfiesReqRship = this.SatisfiesReqRship == null ? null : this.SatisfiesReqRship.GetViewData<InternalBlockDiagramSatisfiesReqLinkSemanticViewData>();
            viewDataOfModelType.SourceNodeIntermediaryId = this.SourceNodeIntermediaryId;
            viewDataOfModelType.TargetNodeIntermediaryId = this.TargetNodeIntermediaryId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Iterator method: nothing runs until enumeration, and each enumeration reads the
            // current ids, skipping null ones. Example: with EntityId and TargetNodeId set and the
            // other two null, it yields exactly those two, EntityId first.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.SourceNodeId != null)
            {
                yield return this.SourceNodeId;
            }
            if (this.TargetNodeId != null)
            {
                yield return this.TargetNodeId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }
    } // InternalBlockDiagramSatisfiesReqLinkViewModel (ViewModel class)
    #endregion

    #region UseCaseDiagramSatisfiesReqLinkSemanticViewModel (Relationship ViewModel class)
    /// <summary>
    /// Names UseCaseDiagramSatisfiesReqLinkSemanticViewData as the view data type, which is also
    /// the type the copy methods below cast to.
    /// </summary>
    [ViewModel(typeof(UseCaseDiagramSatisfiesReqLinkSemanticViewData)
        )]
    public class UseCaseDiagramSatisfiesReqLinkSemanticViewModel : ValidatingViewModel
    {
        // ViewModel propertyfields
        String _name;
        /// <summary>
        /// Relationship values; unlike the edge class above, this class has no child view models
        /// and no GetChildren or AddChild override.
        /// </summary>
        String _stereoTypeName;
        EntityId _elementId;
        EntityId _requirementId;
        EntityId _stereoTypeId;
        bool _isQueryOnly;
        // ViewModel constructors

        public UseCaseDiagramSatisfiesReqLinkSemanticViewModel()
        {
        }
        public String Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // Name and IsQueryOnly use the same skip-if-equal, store, Validate, notify order
                // as the edge's value properties.
                if (this._name != value)
                {
                    String oldValue = this._name;
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        } // Name (property of element)

        public String StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            // Internal setter without Validate, as in the edge class.
            internal set
            {
                if (this._stereoTypeName != value)
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        } // StereoTypeName (non-mutable property of element)

        public EntityId ElementId
        {
            get
            {
                return this._elementId;
            }
            set
            {
                // ElementId and RequirementId always store and validate the new id and raise their
                // event only on a null-to-id change or a version-insensitive difference; a newer
                // version of the same entity is kept without an event.
                EntityId oldValue = this._elementId;
                this._elementId = value;
                this.Validate();
                if ((oldValue == null && this._elementId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._elementId)))
                {
                    this.FirePropertyChanged("ElementId");
                }
            }
        } // ElementId (reference)

        public EntityId RequirementId
        {
            get
            {
                return this._requirementId;
            }
            set
            {
                EntityId oldValue = this._requirementId;
                this._requirementId = value;
                this.Validate();
                if ((oldValue == null && this._requirementId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._requirementId)))
                {
                    this.FirePropertyChanged("RequirementId");
                }
            }
        } // RequirementId (reference)

        public EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            internal set
            {
                // Always stores the id but neither validates nor notifies unless it changed from
                // null or differs ignoring version.
                EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                if ((oldValue == null && this._stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        } // StereoTypeId (non-mutable property of element)

        public bool IsQueryOnly
        {
            get
            {
                return this._isQueryOnly;
            }
            set
            {
                if (this._isQueryOnly != value)
                {
                    bool oldValue = this._isQueryOnly;
                    this._isQueryOnly = value;
                    this.Validate();
                    this.FirePropertyChanged("IsQueryOnly");
                }
            }
        } // IsQueryOnly (property of relationship)

        // ViewModel validation
        protected override void Validate()
        {
            // Runs all six checks, in field order, on each call from a validating setter.
            this.ValidateName();
            this.ValidateStereoTypeName();
            this.ValidateElementId();
            this.ValidateRequirementId();
            this.ValidateStereoTypeId();
            this.ValidateIsQueryOnly();
        }
        private void ValidateName()
        {
            string errorMessage = null;
            this.SetValidationError("Name", errorMessage);
        }
        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            this.SetValidationError("StereoTypeName", errorMessage);
        }
        private void ValidateElementId()
        {
            string errorMessage = null;
            this.SetValidationError("ElementId", errorMessage);
        }
        private void ValidateRequirementId()
        {
            string errorMessage = null;
            this.SetValidationError("RequirementId", errorMessage);
        }
        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            this.SetValidationError("StereoTypeId", errorMessage);
        }
        private void ValidateIsQueryOnly()
        {
            string errorMessage = null;
            this.SetValidationError("IsQueryOnly", errorMessage);
        }
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Casts first, then assigns through the setters, so Name, ElementId, RequirementId and
            // IsQueryOnly validate and notify, while the two stereotype values only notify.
            UseCaseDiagramSatisfiesReqLinkSemanticViewData viewDataOfModelType = (UseCaseDiagramSatisfiesReqLinkSemanticViewData)viewData;
            this.Name = viewDataOfModelType.Name;
            this.StereoTypeName = viewDataOfModelType.StereoTypeName;
            this.ElementId = viewDataOfModelType.ElementId;
            this.RequirementId = viewDataOfModelType.RequirementId;
            this.StereoTypeId = viewDataOfModelType.StereoTypeId;
            this.IsQueryOnly = viewDataOfModelType.IsQueryOnly;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back only Name, ElementId, RequirementId and IsQueryOnly; the stereotype name
            // and id flow only from view data into this view model.
            UseCaseDiagramSatisfiesReqLinkSemanticViewData viewDataOfModelType = (UseCaseDiagramSatisfiesReqLinkSemanticViewData)viewData;
            viewDataOfModelType.Name = this.Name;
            viewDataOfModelType.ElementId = this.ElementId;
            viewDataOfModelType.RequirementId = this.RequirementId;
            viewDataOfModelType.IsQueryOnly = this.IsQueryOnly;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazily yields the non-null ids among EntityId, ElementId, RequirementId and
            // StereoTypeId, in that order, using the values current at enumeration time.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.ElementId != null)
            {
                yield return this.ElementId;
            }
            if (this.RequirementId != null)
            {
                yield return this.RequirementId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }
    } // UseCaseDiagramSatisfiesReqLinkSemanticViewModel (Relationship ViewModel class)
    #endregion
}
