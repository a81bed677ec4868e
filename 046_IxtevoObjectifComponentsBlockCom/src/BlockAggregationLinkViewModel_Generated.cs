/*
 * Holds the view model for an aggregation link edge in a block diagram, and the view model for a
 * standard port node. The link view model keeps label visibility, label positions and anchors,
 * waypoints, edge join kind and the source, target, stereotype and semantic entity ids in private
 * fields. It also owns four child view models: a semantic aggregation element and the target,
 * source and edge label views. Data comes in through CopyFromViewData, which routes every value
 * through the property setters. Each setter reruns Validate and raises a change notification.
 * CopyToViewData writes a subset back out, and GetObservedEntityIds reports which entity ids the
 * instance depends on. The port view model follows the same pattern with four properties.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Edge view model bound to BlockAggregationLinkViewData by the ViewModel attribute.
    /// CopyFromViewData and CopyToViewData cast to that view data type, so the two must stay
    /// paired. Its semantic side is a BlockAggregationLinkSemanticViewModel child, reached through
    /// both SemanticElement and BlockAggregation.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAggregationLinkViewData))]
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettingsAttribute(((Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind)(12)))]
    public class BlockAggregationLinkViewModel : Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel
    {
        #region Generated
        /// <summary>
        /// The three label visibility flags start false, so every label is hidden until view data
        /// or a caller turns it on.
        /// </summary>
        private bool _isEdgeLabelVisible = false;
        private bool _isSourceLabelVisible = false;
        private bool _isTargetLabelVisible = false;
        /// <summary>
        /// Stays null until view data supplies a string; the string form of the waypoints is stored
        /// and passed on unchanged and is never parsed here.
        /// </summary>
        private string _waypointsAsString = null;
        /// <summary>
        /// Label coordinates start at 0.0 and are plain doubles with no range check, so negative or
        /// very large positions are accepted.
        /// </summary>
        private double _edgeLabelX = default(double);
        private double _edgeLabelY = default(double);
        private double _sourceLabelX = default(double);
        private double _sourceLabelY = default(double);
        private double _targetLabelX = default(double);
        private double _targetLabelY = default(double);
        /// <summary>
        /// The anchors and the join kind have no initializer, so they hold the zero value of their
        /// enum until CopyFromViewData or a caller assigns them.
        /// </summary>
        private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _sourceLabelAnchor;
        private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _targetLabelAnchor;
        private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _edgeLabelAnchor;
        private Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind _currentEdgeJoinKind;
        /// <summary>
        /// Node ids start null. A null id is never yielded by GetObservedEntityIds, so an edge with
        /// no endpoints observes no node entities.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewData.EntityId _targetNodeId = null;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _sourceNodeId = null;
        /// <summary>
        /// The stereotype name is display text filled from view data. The stereotype id is the
        /// entity it refers to and is observed for changes.
        /// </summary>
        private string _stereoTypeName = null;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId = null;
        /// <summary>
        /// Intermediary ids are kept as plain strings beside the EntityId node references and use
        /// ordinary string comparison for change detection.
        /// </summary>
        private string _sourceNodeIntermediaryId = null;
        private string _targetNodeIntermediaryId = null;
        /// <summary>
        /// Exposes the semantic child through the base-class property by mapping it onto
        /// BlockAggregation. Reads and writes through either name hit the same field and the same
        /// notifications.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaViewModel.ViewModel SemanticElement
        {
            get
            {
                return BlockAggregation;
            }
            set
            {
                // The cast means only a BlockAggregationLinkSemanticViewModel or null may be
                // assigned; any other ViewModel type throws InvalidCastException before anything
                // is stored.
                this.BlockAggregation = ((Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockAggregationLinkSemanticViewModel)(value));
            }
        }
        /// <summary>
        /// Every field starts at its default. Real state arrives later through CopyFromViewData or
        /// through AddChild for the child view models.
        /// </summary>
        public BlockAggregationLinkViewModel()
        {
        }
        
        /// <summary>
        /// Like the other plain value properties here, the setter compares, stores, runs the full
        /// Validate pass and then raises PropertyChanged with the property's own name. A listener
        /// therefore sees validation state already refreshed.
        /// </summary>
        public override bool IsEdgeLabelVisible
        {
            get
            {
                return this._isEdgeLabelVisible;
            }
            set
            {
                // Assigning the current value does nothing: no validation and no notification.
                // Repeated copies of unchanged view data stay quiet.
                if ((this._isEdgeLabelVisible != value))
                {
                    bool oldValue = this._isEdgeLabelVisible;
                    this._isEdgeLabelVisible = value;
                    // Validate runs after the store, so the validation methods see the new value;
                    // it is a full pass over every property, not just this one.
                    this.Validate();
                    this.FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }
        
        /// <summary>
        /// Same compare, store, validate and notify sequence, for the source end label.
        /// </summary>
        public override bool IsSourceLabelVisible
        {
            get
            {
                return this._isSourceLabelVisible;
            }
            set
            {
                if ((this._isSourceLabelVisible != value))
                {
                    bool oldValue = this._isSourceLabelVisible;
                    this._isSourceLabelVisible = value;
                    this.Validate();
                    this.FirePropertyChanged("IsSourceLabelVisible");
                }
            }
        }
        
        /// <summary>
        /// Same sequence, for the target end label.
        /// </summary>
        public override bool IsTargetLabelVisible
        {
            get
            {
                return this._isTargetLabelVisible;
            }
            set
            {
                if ((this._isTargetLabelVisible != value))
                {
                    bool oldValue = this._isTargetLabelVisible;
                    this._isTargetLabelVisible = value;
                    this.Validate();
                    this.FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }
        
        /// <summary>
        /// String != compares contents, so assigning an equal string built elsewhere is treated as
        /// no change, and a change from null to "" counts as a change.
        /// </summary>
        public override string WaypointsAsString
        {
            get
            {
                return this._waypointsAsString;
            }
            set
            {
                if ((this._waypointsAsString != value))
                {
                    string oldValue = this._waypointsAsString;
                    this._waypointsAsString = value;
                    this.Validate();
                    this.FirePropertyChanged("WaypointsAsString");
                }
            }
        }
        
        /// <summary>
        /// The guard uses double !=, so NaN never equals itself. If the field holds NaN and NaN is
        /// assigned again, 'NaN != NaN' is true and Validate plus a notification run every time.
        /// </summary>
        public override double EdgeLabelX
        {
            get
            {
                return this._edgeLabelX;
            }
            set
            {
                if ((this._edgeLabelX != value))
                {
                    double oldValue = this._edgeLabelX;
                    this._edgeLabelX = value;
                    this.Validate();
                    this.FirePropertyChanged("EdgeLabelX");
                }
            }
        }
        
        /// <summary>
        /// Vertical position of the edge label; same guard and sequence as EdgeLabelX.
        /// </summary>
        public override double EdgeLabelY
        {
            get
            {
                return this._edgeLabelY;
            }
            set
            {
                if ((this._edgeLabelY != value))
                {
                    double oldValue = this._edgeLabelY;
                    this._edgeLabelY = value;
                    this.Validate();
                    this.FirePropertyChanged("EdgeLabelY");
                }
            }
        }
        
        /// <summary>
        /// Horizontal position of the source label; unchanged values are ignored by the != guard.
        /// </summary>
        public override double SourceLabelX
        {
            get
            {
                return this._sourceLabelX;
            }
            set
            {
                if ((this._sourceLabelX != value))
                {
                    double oldValue = this._sourceLabelX;
                    this._sourceLabelX = value;
                    this.Validate();
                    this.FirePropertyChanged("SourceLabelX");
                }
            }
        }
        
        /// <summary>
        /// Vertical position of the source label.
        /// </summary>
        public override double SourceLabelY
        {
            get
            {
                return this._sourceLabelY;
            }
            set
            {
                if ((this._sourceLabelY != value))
                {
                    double oldValue = this._sourceLabelY;
                    this._sourceLabelY = value;
                    this.Validate();
                    this.FirePropertyChanged("SourceLabelY");
                }
            }
        }
        
        /// <summary>
        /// Horizontal position of the target label.
        /// </summary>
        public override double TargetLabelX
        {
            get
            {
                return this._targetLabelX;
            }
            set
            {
                if ((this._targetLabelX != value))
                {
                    double oldValue = this._targetLabelX;
                    this._targetLabelX = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetLabelX");
                }
            }
        }
        
        /// <summary>
        /// Vertical position of the target label.
        /// </summary>
        public override double TargetLabelY
        {
            get
            {
                return this._targetLabelY;
            }
            set
            {
                if ((this._targetLabelY != value))
                {
                    double oldValue = this._targetLabelY;
                    this._targetLabelY = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetLabelY");
                }
            }
        }
        
        /// <summary>
        /// Enum comparison is by underlying value. Any value of the enum type is accepted,
        /// including values with no named member, because no range check is made here.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind SourceLabelAnchor
        {
            get
            {
                return this._sourceLabelAnchor;
            }
            set
            {
                if ((this._sourceLabelAnchor != value))
                {
                    Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind oldValue = this._sourceLabelAnchor;
                    this._sourceLabelAnchor = value;
                    this.Validate();
                    this.FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }
        
        /// <summary>
        /// Anchor for the target label; same enum comparison and sequence as SourceLabelAnchor.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind TargetLabelAnchor
        {
            get
            {
                return this._targetLabelAnchor;
            }
            set
            {
                if ((this._targetLabelAnchor != value))
                {
                    Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind oldValue = this._targetLabelAnchor;
                    this._targetLabelAnchor = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetLabelAnchor");
                }
            }
        }
        
        /// <summary>
        /// Anchor for the edge label; same enum comparison and sequence as SourceLabelAnchor.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind EdgeLabelAnchor
        {
            get
            {
                return this._edgeLabelAnchor;
            }
            set
            {
                if ((this._edgeLabelAnchor != value))
                {
                    Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind oldValue = this._edgeLabelAnchor;
                    this._edgeLabelAnchor = value;
                    this.Validate();
                    this.FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }
        
        /// <summary>
        /// Stores how the edge is joined. Like the anchors, it notifies only when the enum value
        /// actually differs.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind
        {
            get
            {
                return this._currentEdgeJoinKind;
            }
            set
            {
                if ((this._currentEdgeJoinKind != value))
                {
                    Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind oldValue = this._currentEdgeJoinKind;
                    this._currentEdgeJoinKind = value;
                    this.Validate();
                    this.FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }
        
        /// <summary>
        /// EntityId properties use a different sequence from the value properties: the new
        /// reference is always stored and validated, and only then is it decided whether to notify.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaViewData.EntityId TargetNodeId
        {
            get
            {
                return this._targetNodeId;
            }
            set
            {
                // The store happens unconditionally, so even an equivalent id replaces the held
                // instance, and Validate runs on every assignment.
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = this._targetNodeId;
                this._targetNodeId = value;
                this.Validate();
                // A change between null and non-null in either direction always notifies. Null
                // replaced by null falls through both branches and stays silent.
                if ((((oldValue == null) 
                            && (this._targetNodeId != null)) 
                            || ((oldValue != null) 
                            && (this._targetNodeId == null))))
                {
                    this.FirePropertyChanged("TargetNodeId");
                }
                else
                {
                    if (((oldValue != null) 
                                && (this._targetNodeId != null)))
                    {
                        // With two non-null ids, notification depends on EqualsIgnoreVersion. If
                        // it reports them equal, the new instance is kept but no PropertyChanged
                        // fires.
                        if ((oldValue.EqualsIgnoreVersion(this._targetNodeId) == false))
                        {
                            this.FirePropertyChanged("TargetNodeId");
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Mirrors TargetNodeId for the source end: always store, validate, then notify only on a
        /// null transition or when EqualsIgnoreVersion reports a difference.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaViewData.EntityId SourceNodeId
        {
            get
            {
                return this._sourceNodeId;
            }
            set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = this._sourceNodeId;
                this._sourceNodeId = value;
                this.Validate();
                if ((((oldValue == null) 
                            && (this._sourceNodeId != null)) 
                            || ((oldValue != null) 
                            && (this._sourceNodeId == null))))
                {
                    this.FirePropertyChanged("SourceNodeId");
                }
                else
                {
                    if (((oldValue != null) 
                                && (this._sourceNodeId != null)))
                    {
                        if ((oldValue.EqualsIgnoreVersion(this._sourceNodeId) == false))
                        {
                            this.FirePropertyChanged("SourceNodeId");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The internal setter keeps writes inside the assembly. Unlike the other setters it skips
        /// Validate and only notifies when the string contents differ.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            internal set
            {
                if ((this._stereoTypeName != value))
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }
        
        /// <summary>
        /// Public, unlike the stereotype name, but uses the same store, validate, then
        /// compare-with-EqualsIgnoreVersion sequence as the node ids.
        /// </summary>
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                this.Validate();
                if ((((oldValue == null) 
                            && (this._stereoTypeId != null)) 
                            || ((oldValue != null) 
                            && (this._stereoTypeId == null))))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
                else
                {
                    if (((oldValue != null) 
                                && (this._stereoTypeId != null)))
                    {
                        if ((oldValue.EqualsIgnoreVersion(this._stereoTypeId) == false))
                        {
                            this.FirePropertyChanged("StereoTypeId");
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// String id of the source intermediary. It uses the value-property sequence with string
        /// comparison, not the EntityId version-insensitive check.
        /// </summary>
        public override string SourceNodeIntermediaryId
        {
            get
            {
                return this._sourceNodeIntermediaryId;
            }
            set
            {
                if ((this._sourceNodeIntermediaryId != value))
                {
                    string oldValue = this._sourceNodeIntermediaryId;
                    this._sourceNodeIntermediaryId = value;
                    this.Validate();
                    this.FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }
        
        /// <summary>
        /// String id of the target intermediary; same sequence as SourceNodeIntermediaryId.
        /// </summary>
        public override string TargetNodeIntermediaryId
        {
            get
            {
                return this._targetNodeIntermediaryId;
            }
            set
            {
                if ((this._targetNodeIntermediaryId != value))
                {
                    string oldValue = this._targetNodeIntermediaryId;
                    this._targetNodeIntermediaryId = value;
                    this.Validate();
                    this.FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }
        /// <summary>
        /// Backing field for the semantic child. AddChild writes it directly, bypassing the setter
        /// below and its Validate and notification.
        /// </summary>
        private Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockAggregationLinkSemanticViewModel _blockAggregation;
        
        /// <summary>
        /// Child slot for the semantic element. SemanticElement reads and writes this same
        /// property.
        /// </summary>
        public Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockAggregationLinkSemanticViewModel BlockAggregation
        {
            get
            {
                return this._blockAggregation;
            }
            set
            {
                if ((this._blockAggregation != value))
                {
                    Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockAggregationLinkSemanticViewModel oldValue = this._blockAggregation;
                    this._blockAggregation = value;
                    // A new non-null child is attached with this instance as its parent, so the
                    // parent link is set whichever path assigns the property. Assigning null skips
                    // the attach step.
                    if ((this._blockAggregation != null))
                    {
                        this._blockAggregation.SetParentViewModel(this);
                    }
                    // Validate and PropertyChanged run after the parent link is set, so listeners
                    // see the child already attached.
                    this.Validate();
                    this.FirePropertyChanged("BlockAggregation");
                }
            }
        }
        /// <summary>
        /// Id of the semantic element entity. It is kept separately from the BlockAggregation child
        /// and is observed through GetObservedEntityIds.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewData.EntityId _semanticElementId = null;
        
        public Ixtevo.RiaFramework.RiaViewData.EntityId SemanticElementId
        {
            get
            {
                return this._semanticElementId;
            }
            // The private setter means only this class, through CopyFromViewData, assigns it. It
            // uses the EntityId notify rules but, unlike the other id setters, does not call
            // Validate.
            private set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = this._semanticElementId;
                this._semanticElementId = value;
                if ((((oldValue == null) 
                            && (this._semanticElementId != null)) 
                            || ((oldValue != null) 
                            && (this._semanticElementId == null))))
                {
                    this.FirePropertyChanged("SemanticElementId");
                }
                else
                {
                    if (((oldValue != null) 
                                && (this._semanticElementId != null)))
                    {
                        if ((oldValue.EqualsIgnoreVersion(this._semanticElementId) == false))
                        {
                            this.FirePropertyChanged("SemanticElementId");
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Revalidates every property in a fixed order, one named entry per property, on every
        /// change to any of them. Each step passes a null error, so the pass clears errors and
        /// never records one.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateSemanticElement();
            this.ValidateIsEdgeLabelVisible();
            this.ValidateIsSourceLabelVisible();
            this.ValidateIsTargetLabelVisible();
            this.ValidateWaypointsAsString();
            this.ValidateEdgeLabelX();
            this.ValidateEdgeLabelY();
            this.ValidateSourceLabelX();
            this.ValidateSourceLabelY();
            this.ValidateTargetLabelX();
            this.ValidateTargetLabelY();
            this.ValidateSourceLabelAnchor();
            this.ValidateTargetLabelAnchor();
            this.ValidateEdgeLabelAnchor();
            this.ValidateCurrentEdgeJoinKind();
            this.ValidateTargetNodeId();
            this.ValidateSourceNodeId();
            this.ValidateStereoTypeName();
            this.ValidateStereoTypeId();
            this.ValidateSourceNodeIntermediaryId();
            this.ValidateTargetNodeIntermediaryId();
            this.ValidateBlockAggregation();
            this.ValidateSemanticElementId();
            this.ValidateLinkTargetLabelView();
            this.ValidateLinkSourceLabelView();
            this.ValidateLinkEdgeLabelView();
        }
        
        /// <summary>
        /// Declared with new, so it hides a member of the same name in the base class, while
        /// Validate in this class calls this version.
        /// </summary>
        new private void ValidateSemanticElement()
        {
            string errorMessage;
            // Passing null for the named property clears its error entry. The local errorMessage
            // is never assigned.
            this.SetValidationError("SemanticElement", null);
        }
        
        /// <summary>
        /// Clears the error for IsEdgeLabelVisible. Like every ValidateX method in both classes, it
        /// clears only the entry named by its string, which must match the property name used in
        /// FirePropertyChanged.
        /// </summary>
        private void ValidateIsEdgeLabelVisible()
        {
            string errorMessage;
            this.SetValidationError("IsEdgeLabelVisible", null);
        }
        
        private void ValidateIsSourceLabelVisible()
        {
            string errorMessage;
            this.SetValidationError("IsSourceLabelVisible", null);
        }
        
        private void ValidateIsTargetLabelVisible()
        {
            string errorMessage;
            this.SetValidationError("IsTargetLabelVisible", null);
        }
        
        /// <summary>
        /// Clears the waypoint string's error. Its content is never parsed, so a malformed string
        /// raises no validation error here.
        /// </summary>
        private void ValidateWaypointsAsString()
        {
            string errorMessage;
            this.SetValidationError("WaypointsAsString", null);
        }
        
        private void ValidateEdgeLabelX()
        {
            string errorMessage;
            this.SetValidationError("EdgeLabelX", null);
        }
        
        private void ValidateEdgeLabelY()
        {
            string errorMessage;
            this.SetValidationError("EdgeLabelY", null);
        }
        
        private void ValidateSourceLabelX()
        {
            string errorMessage;
            this.SetValidationError("SourceLabelX", null);
        }
        
        private void ValidateSourceLabelY()
        {
            string errorMessage;
            this.SetValidationError("SourceLabelY", null);
        }
        
        private void ValidateTargetLabelX()
        {
            string errorMessage;
            this.SetValidationError("TargetLabelX", null);
        }
        
        private void ValidateTargetLabelY()
        {
            string errorMessage;
            this.SetValidationError("TargetLabelY", null);
        }
        
        private void ValidateSourceLabelAnchor()
        {
            string errorMessage;
            this.SetValidationError("SourceLabelAnchor", null);
        }
        
        private void ValidateTargetLabelAnchor()
        {
            string errorMessage;
            this.SetValidationError("TargetLabelAnchor", null);
        }
        
        private void ValidateEdgeLabelAnchor()
        {
            string errorMessage;
            this.SetValidationError("EdgeLabelAnchor", null);
        }
        
        private void ValidateCurrentEdgeJoinKind()
        {
            string errorMessage;
            this.SetValidationError("CurrentEdgeJoinKind", null);
        }
        
        /// <summary>
        /// Clears the target node id error. A null id is accepted without any error.
        /// </summary>
        private void ValidateTargetNodeId()
        {
            string errorMessage;
            this.SetValidationError("TargetNodeId", null);
        }
        
        private void ValidateSourceNodeId()
        {
            string errorMessage;
            this.SetValidationError("SourceNodeId", null);
        }
        
        private void ValidateStereoTypeName()
        {
            string errorMessage;
            this.SetValidationError("StereoTypeName", null);
        }
        
        private void ValidateStereoTypeId()
        {
            string errorMessage;
            this.SetValidationError("StereoTypeId", null);
        }
        
        private void ValidateSourceNodeIntermediaryId()
        {
            string errorMessage;
            this.SetValidationError("SourceNodeIntermediaryId", null);
        }
        
        private void ValidateTargetNodeIntermediaryId()
        {
            string errorMessage;
            this.SetValidationError("TargetNodeIntermediaryId", null);
        }
        
        /// <summary>
        /// Clears the error for the semantic child entry.
        /// </summary>
        private void ValidateBlockAggregation()
        {
            string errorMessage;
            this.SetValidationError("BlockAggregation", null);
        }
        
        private void ValidateSemanticElementId()
        {
            string errorMessage;
            this.SetValidationError("SemanticElementId", null);
        }
        
        /// <summary>
        /// Starts from the base-class list and appends the four owned children in a fixed order:
        /// semantic element, then the target, source and edge label views.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> childViewModels = base.GetChildren();
            // The fields are added without a null check, so an unset child appears in the list as
            // a null entry.
            childViewModels.Add(this._blockAggregation);
            childViewModels.Add(this._linkTargetLabelView);
            childViewModels.Add(this._linkSourceLabelView);
            childViewModels.Add(this._linkEdgeLabelView);
            return childViewModels;
        }

        /// <summary>
        /// Routes a child into its slot by property name. The name must match exactly, because
        /// string == is case-sensitive, and the cast throws if the child is of the wrong type for
        /// that slot.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
        {
            if ((propertyName == "BlockAggregation"))
            {
                // Direct field writes skip the property setters, so attaching a child this way
                // triggers no Validate pass and no PropertyChanged.
                this._blockAggregation = ((Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockAggregationLinkSemanticViewModel)(childViewModel));
            }
            else
            {
                if ((propertyName == "LinkTargetLabelView"))
                {
                    this._linkTargetLabelView = ((Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkTargetLabelViewModel)(childViewModel));
                }
                else
                {
                    if ((propertyName == "LinkSourceLabelView"))
                    {
                        this._linkSourceLabelView = ((Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkSourceLabelViewModel)(childViewModel));
                    }
                    else
                    {
                        if ((propertyName == "LinkEdgeLabelView"))
                        {
                            this._linkEdgeLabelView = ((Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel)(childViewModel));
                        }
                        else
                        {
                            // Unrecognised names go to the base class, which handles slots
                            // declared there.
                            base.AddChild(childViewModel, propertyName);
                        }
                    }
                }
            }
            // Runs after every branch, including the base call, so each child added here ends up
            // with this instance as parent.
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Loads state from view data by assigning each property through its setter. A value that
        /// really changes triggers a full Validate pass and a notification, and a value that does
        /// not change is skipped by that setter's own rule.
        /// </summary>
        protected override void  CopyFromViewData( Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws InvalidCastException if view data of any other type is passed in.
            Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAggregationLinkViewData typedViewData = ((Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAggregationLinkViewData)(viewData));
            // Scalar values are copied before ids and children, so each setter's Validate runs
            // with only part of the incoming state applied.
            this.IsEdgeLabelVisible = typedViewData.IsEdgeLabelVisible;
            this.IsSourceLabelVisible = typedViewData.IsSourceLabelVisible;
            this.IsTargetLabelVisible = typedViewData.IsTargetLabelVisible;
            this.WaypointsAsString = typedViewData.WaypointsAsString;
            this.EdgeLabelX = typedViewData.EdgeLabelX;
            this.EdgeLabelY = typedViewData.EdgeLabelY;
            this.SourceLabelX = typedViewData.SourceLabelX;
            this.SourceLabelY = typedViewData.SourceLabelY;
            this.TargetLabelX = typedViewData.TargetLabelX;
            this.TargetLabelY = typedViewData.TargetLabelY;
            this.SourceLabelAnchor = typedViewData.SourceLabelAnchor;
            this.TargetLabelAnchor = typedViewData.TargetLabelAnchor;
            this.EdgeLabelAnchor = typedViewData.EdgeLabelAnchor;
            this.CurrentEdgeJoinKind = typedViewData.CurrentEdgeJoinKind;
            // The node ids follow the EntityId rules: an id that EqualsIgnoreVersion treats as
            // equal replaces the stored instance without notifying.
            this.TargetNodeId = typedViewData.TargetNodeId;
            this.SourceNodeId = typedViewData.SourceNodeId;
            this.SourceNodeIntermediaryId = typedViewData.SourceNodeIntermediaryId;
            this.TargetNodeIntermediaryId = typedViewData.TargetNodeIntermediaryId;
            // The internal setter is reachable here, so view data is the normal source of the
            // stereotype name.
            this.StereoTypeName = typedViewData.StereoTypeName;
            this.StereoTypeId = typedViewData.StereoTypeId;
            // The private setter is used here, so this is where the semantic element id enters the
            // view model.
            this.SemanticElementId = typedViewData.SemanticElementId;
            // A non-null payload is turned into a view model by ViewModelFactory.GetOrCreate with
            // this instance as parent. A null payload clears the child through the setter.
            this.BlockAggregation =
                ((typedViewData.BlockAggregation != null) ? 
                 (Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<BlockAggregationLinkSemanticViewModel>(this, typedViewData.BlockAggregation))
                 : null);
            // The three label views are loaded the same way, after the semantic child, each
            // through its private setter, which attaches the parent and notifies.
            this.LinkTargetLabelView =
                ((typedViewData.LinkTargetLabelView != null) ? 
                 (Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<LinkTargetLabelViewModel>(this, typedViewData.LinkTargetLabelView))
                 : null);
            this.LinkSourceLabelView =
                ((typedViewData.LinkSourceLabelView != null) ? 
                 (Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<LinkSourceLabelViewModel>(this, typedViewData.LinkSourceLabelView))
                 : null);
            this.LinkEdgeLabelView =
                ((typedViewData.LinkEdgeLabelView != null) ? 
                 (Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, typedViewData.LinkEdgeLabelView))
                 : null);
        }
        
        /// <summary>
        /// Writes state back into the same view data type, the reverse of CopyFromViewData but over
        /// a narrower set of values.
        /// </summary>
        protected override void  CopyToViewData( Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAggregationLinkViewData typedViewData = ((Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAggregationLinkViewData)(viewData));
            // Every value is read through its getter, so the stored field values are written as
            // they are and nothing is recomputed.
            typedViewData.IsEdgeLabelVisible = this.IsEdgeLabelVisible;
            typedViewData.IsSourceLabelVisible = this.IsSourceLabelVisible;
            typedViewData.IsTargetLabelVisible = this.IsTargetLabelVisible;
            typedViewData.WaypointsAsString = this.WaypointsAsString;
            typedViewData.EdgeLabelX = this.EdgeLabelX;
            typedViewData.EdgeLabelY = this.EdgeLabelY;
            typedViewData.SourceLabelX = this.SourceLabelX;
            typedViewData.SourceLabelY = this.SourceLabelY;
            typedViewData.TargetLabelX = this.TargetLabelX;
            typedViewData.TargetLabelY = this.TargetLabelY;
            typedViewData.SourceLabelAnchor = this.SourceLabelAnchor;
            typedViewData.TargetLabelAnchor = this.TargetLabelAnchor;
            typedViewData.EdgeLabelAnchor = this.EdgeLabelAnchor;
            typedViewData.CurrentEdgeJoinKind = this.CurrentEdgeJoinKind;
            typedViewData.TargetNodeId = this.TargetNodeId;
            typedViewData.SourceNodeId = this.SourceNodeId;
            // StereoTypeName is not written back, and neither are the three label views; they move
            // only from view data into the view model.
            typedViewData.StereoTypeId = this.StereoTypeId;
            typedViewData.SemanticElementId = this.SemanticElementId;
            // A non-null semantic child is turned back into its own
            // BlockAggregationLinkSemanticViewData through GetViewData, and a null child writes
            // null.
            typedViewData.BlockAggregation =
                ((this.BlockAggregation != null) ? 
                 (this.BlockAggregation.GetViewData<BlockAggregationLinkSemanticViewData>())
                 : null);
            // The intermediary ids are written after the semantic child. Each assignment is
            // independent, so this order has no effect on the result.
            typedViewData.SourceNodeIntermediaryId = this.SourceNodeIntermediaryId;
            typedViewData.TargetNodeIntermediaryId = this.TargetNodeIntermediaryId;
        }
        
        /// <summary>
        /// Yields the non-null ids this edge depends on, in a fixed order: its own EntityId, target
        /// node, source node, stereotype, then semantic element.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if ((this.EntityId != null))
            {
                // Because each check is separate, null ids are skipped without stopping the
                // sequence. For example, an edge with only EntityId and StereoTypeId set yields
                // exactly those two, in that order.
                yield return this.EntityId;
            }
            if ((this.TargetNodeId != null))
            {
                yield return this.TargetNodeId;
            }
            if ((this.SourceNodeId != null))
            {
                yield return this.SourceNodeId;
            }
            if ((this.StereoTypeId != null))
            {
                yield return this.StereoTypeId;
            }
            if ((this.SemanticElementId != null))
            {
                yield return this.SemanticElementId;
            }
        }
        /// <summary>
        /// Backing field for the target label child, also written directly by AddChild.
        /// </summary>
        private Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkTargetLabelViewModel _linkTargetLabelView;
        
        /// <summary>
        /// The private setter leaves assignment to this class: CopyFromViewData or, for the field
        /// only, AddChild.
        /// </summary>
        public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkTargetLabelViewModel LinkTargetLabelView
        {
            get
            {
                return this._linkTargetLabelView;
            }
            private set
            {
                if ((this._linkTargetLabelView != value))
                {
                    Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkTargetLabelViewModel oldValue = this._linkTargetLabelView;
                    this._linkTargetLabelView = value;
                    // As with BlockAggregation, only a non-null new label view is given this
                    // instance as parent.
                    if ((this._linkTargetLabelView != null))
                    {
                        this._linkTargetLabelView.SetParentViewModel(this);
                    }
                    // The full Validate pass runs on a changed label view before the notification,
                    // as it does for value properties.
                    this.Validate();
                    this.FirePropertyChanged("LinkTargetLabelView");
                }
            }
        }
        /// <summary>
        /// Backing field for the source label child, also written directly by AddChild.
        /// </summary>
        private Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkSourceLabelViewModel _linkSourceLabelView;
        
        /// <summary>
        /// Same private setter sequence as LinkTargetLabelView: compare, store, attach parent if
        /// non-null, validate, notify.
        /// </summary>
        public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkSourceLabelViewModel LinkSourceLabelView
        {
            get
            {
                return this._linkSourceLabelView;
            }
            private set
            {
                if ((this._linkSourceLabelView != value))
                {
                    Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkSourceLabelViewModel oldValue = this._linkSourceLabelView;
                    this._linkSourceLabelView = value;
                    if ((this._linkSourceLabelView != null))
                    {
                        this._linkSourceLabelView.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("LinkSourceLabelView");
                }
            }
        }
        /// <summary>
        /// Backing field for the edge label child, also written directly by AddChild.
        /// </summary>
        private Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel _linkEdgeLabelView;
        
        /// <summary>
        /// Same private setter sequence as the other two label views.
        /// </summary>
        public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get
            {
                return this._linkEdgeLabelView;
            }
            private set
            {
                if ((this._linkEdgeLabelView != value))
                {
                    Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel oldValue = this._linkEdgeLabelView;
                    this._linkEdgeLabelView = value;
                    if ((this._linkEdgeLabelView != null))
                    {
                        this._linkEdgeLabelView.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("LinkEdgeLabelView");
                }
            }
        }
        
        /// <summary>
        /// Clears the validation entry for the target label view, so a missing label view raises no
        /// error.
        /// </summary>
        private void ValidateLinkTargetLabelView()
        {
            string errorMessage;
            this.SetValidationError("LinkTargetLabelView", null);
        }
        
        /// <summary>
        /// Clears the validation entry for the source label view.
        /// </summary>
        private void ValidateLinkSourceLabelView()
        {
            string errorMessage;
            this.SetValidationError("LinkSourceLabelView", null);
        }
        
        /// <summary>
        /// Clears the validation entry for the edge label view.
        /// </summary>
        private void ValidateLinkEdgeLabelView()
        {
            string errorMessage;
            this.SetValidationError("LinkEdgeLabelView", null);
        }
        #endregion
    }

    /// <summary>
    /// Port view model bound to StandardPortNodeStandardPortViewData. It holds a name, a stereotype
    /// name and id, and a query-only flag, and has no child view models.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortNodeStandardPortViewData))]
    public class StandardPortNodeStandardPortViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
        #region Generated
        /// <summary>
        /// Name and stereotype name start null and are filled by CopyFromViewData.
        /// </summary>
        private string _name = null;
        private string _stereoTypeName = null;
        /// <summary>
        /// A change to the name runs this class's Validate and then notifies. Equal string contents
        /// are ignored.
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                if ((this._name != value))
                {
                    string oldValue = this._name;
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// Same rule as in the link view model: internal setter, no Validate, and a notification
        /// only on a content change.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return this._stereoTypeName;
            }
            internal set
            {
                if ((this._stereoTypeName != value))
                {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }
        /// <summary>
        /// Null until view data supplies a stereotype; a null id is left out of
        /// GetObservedEntityIds.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId = null;
        
        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get
            {
                return this._stereoTypeId;
            }
            // Always stores and validates, then notifies on a null transition or when
            // EqualsIgnoreVersion reports the two ids as different.
            set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                this.Validate();
                if ((((oldValue == null) 
                            && (this._stereoTypeId != null)) 
                            || ((oldValue != null) 
                            && (this._stereoTypeId == null))))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
                else
                {
                    if (((oldValue != null) 
                                && (this._stereoTypeId != null)))
                    {
                        if ((oldValue.EqualsIgnoreVersion(this._stereoTypeId) == false))
                        {
                            this.FirePropertyChanged("StereoTypeId");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Starts false; toggled only through the setter, which ignores assignments of the current
        /// value.
        /// </summary>
        private bool _isQueryOnly = false;
        
        public bool IsQueryOnly
        {
            get
            {
                return this._isQueryOnly;
            }
            set
            {
                if ((this._isQueryOnly != value))
                {
                    bool oldValue = this._isQueryOnly;
                    this._isQueryOnly = value;
                    this.Validate();
                    this.FirePropertyChanged("IsQueryOnly");
                }
            }
        }
        /// <summary>
        /// Clears the error entry for each of the four properties in declaration order, so this
        /// view model never reports a validation error.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateName();
            this.ValidateStereoTypeName();
            this.ValidateStereoTypeId();
            this.ValidateIsQueryOnly();
        }
        
        /// <summary>
        /// Clears the name's error entry; a null or empty name is accepted.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage;
            this.SetValidationError("Name", null);
        }
        
        private void ValidateStereoTypeName()
        {
            string errorMessage;
            this.SetValidationError("StereoTypeName", null);
        }
        
        private void ValidateStereoTypeId()
        {
            string errorMessage;
            this.SetValidationError("StereoTypeId", null);
        }
        
        private void ValidateIsQueryOnly()
        {
            string errorMessage;
            this.SetValidationError("IsQueryOnly", null);
        }
        /// <summary>
        /// Casts to the port view data type, which throws on any other type, then assigns the four
        /// properties through their setters so each change notifies.
        /// </summary>
        protected override void  CopyFromViewData( Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortNodeStandardPortViewData typedViewData = ((Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortNodeStandardPortViewData)(viewData));
            this.Name = typedViewData.Name;
            this.StereoTypeName = typedViewData.StereoTypeName;
            this.StereoTypeId = typedViewData.StereoTypeId;
            this.IsQueryOnly = typedViewData.IsQueryOnly;
        }
        
        /// <summary>
        /// Writes back name, stereotype id and query flag; the stereotype name moves only inward,
        /// as on the link view model.
        /// </summary>
        protected override void  CopyToViewData( Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortNodeStandardPortViewData typedViewData = ((Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortNodeStandardPortViewData)(viewData));
            typedViewData.Name = this.Name;
            typedViewData.StereoTypeId = this.StereoTypeId;
            typedViewData.IsQueryOnly = this.IsQueryOnly;
        }
        
        /// <summary>
        /// Yields the port's own EntityId and then its stereotype id, each only when non-null, so
        /// the sequence has zero, one or two items.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if ((this.EntityId != null))
            {
                yield return this.EntityId;
            }
            if ((this.StereoTypeId != null))
            {
                yield return this.StereoTypeId;
            }
        }
        /// <summary>
        /// Fields start at their defaults; state arrives through CopyFromViewData.
        /// </summary>
        public StandardPortNodeStandardPortViewModel()
        {
        }
        #endregion
    }
}
