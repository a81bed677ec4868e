/*
 * A diagram view model for a generalisation edge between class nodes, filled from and written back
 * to ClassGeneralisationLinkViewData. Most property setters store the new value, call Validate,
 * and then raise PropertyChanged. Validate runs one validator per property, and each validator
 * clears that property's error. CopyFromViewData assigns every field through its setter and
 * obtains the two child view models from ViewModelFactory. CopyToViewData turns the children back
 * into view data. The Generalisation and TopmostClassGenSharedPart children are re-parented to
 * this link and listed by GetChildren, and GetObservedEntityIds yields the entity ids this edge
 * depends on.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// A generated  class. Do not change this source file, all changes will be overwritten
    /// </summary>
    [ViewModel(typeof(ClassGeneralisationLinkViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic|SupportedExtendedViewModelCommandKind.Dynamic|SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public partial class ClassGeneralisationLinkViewModel : GraphEdgeViewModel  {


        /// <summary>
        /// Subscribes to its own PropertyChanged so that a change of TopmostClassGenSharedPart is
        /// also announced under TopmostSharedPart, the base-type alias defined further down.
        /// Without this relay, listeners bound to the base property would never see the shared part
        /// change. The handler is an anonymous delegate, so it cannot be removed later by
        /// reference.
        /// </summary>
        public ClassGeneralisationLinkViewModel()
		{
			this.PropertyChanged += delegate(object  sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				// Matches on the literal property name, so renaming TopmostClassGenSharedPart
				// means changing this string and the one in its setter together.
				if (e.PropertyName == "TopmostClassGenSharedPart")
				{
					base.FirePropertyChanged("TopmostSharedPart");
				}
			};

		}


        /// <summary>
        /// The label, waypoint, anchor and join-kind properties below all follow the same pattern:
        /// a backing field, an equality guard, Validate, and then a notification under the
        /// property's own name.
        /// </summary>
        private bool _isEdgeLabelVisible;
        /// <summary>
        /// is edge label visibe
        /// </summary>
        public override bool IsEdgeLabelVisible
        {
            get { return _isEdgeLabelVisible; ; }
            set
            {
                // Assigning the value already stored does nothing, so no validation runs and no
                // event is raised.
                if (_isEdgeLabelVisible != value)
                {
                     bool oldValue  = _isEdgeLabelVisible;
                    _isEdgeLabelVisible = value;
                    // Validate runs before the notification, so handlers that react to the change
                    // already see the refreshed validation state.
                    Validate();
                    FirePropertyChanged("IsEdgeLabelVisible");
                }
            }
        }
        private bool _isSourceLabelVisible;
        /// <summary>
        /// is source label visible
        /// </summary>
        public override bool IsSourceLabelVisible
        {
            get { return _isSourceLabelVisible; ; }
            set
            {
                if (_isSourceLabelVisible != value)
                {
                     bool oldValue  = _isSourceLabelVisible;
                    _isSourceLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsSourceLabelVisible");
                }
            }
        }
        private bool _isTargetLabelVisible;
        /// <summary>
        /// is target label visible
        /// </summary>
        public override bool IsTargetLabelVisible
        {
            get { return _isTargetLabelVisible; ; }
            set
            {
                if (_isTargetLabelVisible != value)
                {
                     bool oldValue  = _isTargetLabelVisible;
                    _isTargetLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsTargetLabelVisible");
                }
            }
        }
        private string _waypointsAsString;
        /// <summary>
        /// Waypoints of the line presentation
        /// </summary>
        public override string WaypointsAsString
        {
            get { return _waypointsAsString; ; }
            set
            {
                // The string != operator compares by value and ordinally, so replacing null with
                // an empty string counts as a change and fires.
                if (_waypointsAsString != value)
                {
                     string oldValue  = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }
        private double _edgeLabelX;
        /// <summary>
        /// Edge label X
        /// </summary>
        public override double EdgeLabelX
        {
            get { return _edgeLabelX; ; }
            set
            {
                // Doubles are compared with !=, so storing NaN over a stored NaN still counts as a
                // change, because NaN never equals itself. Storing 0.0 over -0.0 does not count as
                // a change.
                if (_edgeLabelX != value)
                {
                     double oldValue  = _edgeLabelX;
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelX");
                }
            }
        }
        private double _edgeLabelY;
        /// <summary>
        /// Edge label Y
        /// </summary>
        public override double EdgeLabelY
        {
            get { return _edgeLabelY; ; }
            set
            {
                if (_edgeLabelY != value)
                {
                     double oldValue  = _edgeLabelY;
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelY");
                }
            }
        }
        private double _sourceLabelX;
        /// <summary>
        /// Source label X
        /// </summary>
        public override double SourceLabelX
        {
            get { return _sourceLabelX; ; }
            set
            {
                if (_sourceLabelX != value)
                {
                     double oldValue  = _sourceLabelX;
                    _sourceLabelX = value;
                    Validate();
                    FirePropertyChanged("SourceLabelX");
                }
            }
        }
        private double _sourceLabelY;
        /// <summary>
        /// Source label Y
        /// </summary>
        public override double SourceLabelY
        {
            get { return _sourceLabelY; ; }
            set
            {
                if (_sourceLabelY != value)
                {
                     double oldValue  = _sourceLabelY;
                    _sourceLabelY = value;
                    Validate();
                    FirePropertyChanged("SourceLabelY");
                }
            }
        }
        private double _targetLabelX;
        /// <summary>
        /// Target label X
        /// </summary>
        public override double TargetLabelX
        {
            get { return _targetLabelX; ; }
            set
            {
                if (_targetLabelX != value)
                {
                     double oldValue  = _targetLabelX;
                    _targetLabelX = value;
                    Validate();
                    FirePropertyChanged("TargetLabelX");
                }
            }
        }
        private double _targetLabelY;
        /// <summary>
        /// Target label Y
        /// </summary>
        public override double TargetLabelY
        {
            get { return _targetLabelY; ; }
            set
            {
                if (_targetLabelY != value)
                {
                     double oldValue  = _targetLabelY;
                    _targetLabelY = value;
                    Validate();
                    FirePropertyChanged("TargetLabelY");
                }
            }
        }
        private LabelAnchorKind _sourceLabelAnchor;
        /// <summary>
        /// Source label anchor
        /// </summary>
        public override LabelAnchorKind SourceLabelAnchor
        {
            get { return _sourceLabelAnchor; ; }
            set
            {
                // Enum values are compared by their underlying number, so two differently named
                // members that share a value count as equal.
                if (_sourceLabelAnchor != value)
                {
                     LabelAnchorKind oldValue  = _sourceLabelAnchor;
                    _sourceLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("SourceLabelAnchor");
                }
            }
        }
        private LabelAnchorKind _targetLabelAnchor;
        /// <summary>
        /// Target label anchor
        /// </summary>
        public override LabelAnchorKind TargetLabelAnchor
        {
            get { return _targetLabelAnchor; ; }
            set
            {
                if (_targetLabelAnchor != value)
                {
                     LabelAnchorKind oldValue  = _targetLabelAnchor;
                    _targetLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("TargetLabelAnchor");
                }
            }
        }
        private LabelAnchorKind _edgeLabelAnchor;
        /// <summary>
        /// Edge label anchor
        /// </summary>
        public override LabelAnchorKind EdgeLabelAnchor
        {
            get { return _edgeLabelAnchor; ; }
            set
            {
                if (_edgeLabelAnchor != value)
                {
                     LabelAnchorKind oldValue  = _edgeLabelAnchor;
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelAnchor");
                }
            }
        }
        private EdgeJoinKind _currentEdgeJoinKind;
        /// <summary>
        /// Edge join kind
        /// </summary>
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; ; }
            set
            {
                if (_currentEdgeJoinKind != value)
                {
                     EdgeJoinKind oldValue  = _currentEdgeJoinKind;
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");
                }
            }
        }
        private EntityId _sourceNodeId;
        /// <summary>
        /// Source Node Id
        /// </summary>
        public override EntityId SourceNodeId
        {
            get { return _sourceNodeId; ; }
            set
            {
                // The entity-id setters store and validate unconditionally, and only the
                // notification depends on identity. The new value is kept even when no event
                // fires.
                EntityId oldValue = _sourceNodeId;	
                _sourceNodeId = value;
                Validate();
                // && binds tighter than ||. Worked cases: old null and new set fires; old null and
                // new null does not fire; old and new differing only in version do not fire, but
                // the new instance is still stored; old and new being different entities fires.
                if (oldValue == null && _sourceNodeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }
        private EntityId _targetNodeId;
        /// <summary>
        /// Target Node Id
        /// </summary>
        public override EntityId TargetNodeId
        {
            get { return _targetNodeId; ; }
            set
            {
                EntityId oldValue = _targetNodeId;	
                _targetNodeId = value;
                Validate();
                if (oldValue == null && _targetNodeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
                {
                    FirePropertyChanged("TargetNodeId");
                }
            }
        }
        private EntityId _stereoTypeId;
        /// <summary>
        /// Stereo Type Id, <see cref="ClassAssocSemanticsSimpleViewModel.AssociationStereotypeSemanticsId"/>
        /// </summary>
        public  EntityId  StereoTypeId
        {
            get { return _stereoTypeId; ; }
            // The setter is internal and skips Validate, so only code in this assembly, such as
            // CopyFromViewData, can change it, and no validation errors are reset when it does.
            internal set
            {
                EntityId oldValue = _stereoTypeId;	
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        private ClassGeneralisationLinkSemanticViewModel _generalisation;
        /// <summary>
        /// The orthogonal line's semantic information, the generalisation between the classes
        /// </summary>
        public  ClassGeneralisationLinkSemanticViewModel  Generalisation
        {
            get { return _generalisation; ; }
            set
            {
				// Compares references, so assigning a different instance with equal content still
				// replaces the child, re-parents it and notifies.
				if (_generalisation != value)
				{
					_generalisation = value;
					// Null is accepted and clears the child. Only a non-null child is told about
					// its parent.
					if (_generalisation != null)
					{
						// The child's parent is pointed at this link. Nothing here changes the
						// parent link of the child being replaced.
						_generalisation.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Generalisation");
				}
            }
        }
        /// <summary>
        /// Runs the per-property validators in a fixed order. Every validator in this class passes
        /// a null error to SetValidationError, so a call resets the errors for all listed names.
        /// Most setters call it, and CopyFromViewData triggers it repeatedly, once for each field
        /// that it changes.
        /// </summary>
        protected override void Validate()
        {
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
            ValidateGeneralisation();
            ValidateStereoTypeName();
            ValidateTopmostClassGenSharedPart();
            ValidateCommonClassNodeId();
            ValidateSemanticElement();
            ValidateTopmostSharedPart();
            ValidateCommonNodeId();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
        }
        /// <summary>
        /// validationError stays null, so SetValidationError receives null for this property name.
        /// The validators below repeat this shape for their own names.
        /// </summary>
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
        private void ValidateSourceNodeId()
        {
            string validationError = null;
            SetValidationError("SourceNodeId", validationError);
        }
        private void ValidateTargetNodeId()
        {
            string validationError = null;
            SetValidationError("TargetNodeId", validationError);
        }
        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }
        private void ValidateGeneralisation()
        {
            string validationError = null;
            SetValidationError("Generalisation", validationError);
        }
        /// <summary>
        /// Extends the base list with the two child view models. Both fields are appended even when
        /// they are null, so the returned list can contain null entries.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> viewModels = base.GetChildren();
            viewModels.Add(_generalisation);
            viewModels.Add(_topmostClassGenSharedPart);
            return viewModels;
        }
		/// <summary>
		/// Routes an incoming child by property name. For the two known names the backing field is
		/// written directly, which bypasses the setter, so neither Validate nor PropertyChanged
		/// runs. Any other name is delegated to the base class.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Generalisation")
			{
				 // An explicit reference cast: a child of the wrong type throws
				 // InvalidCastException before anything is stored.
				 _generalisation = (ClassGeneralisationLinkSemanticViewModel)childViewModel;
			}
			else  if (propertyName == "TopmostClassGenSharedPart")
			{
				 _topmostClassGenSharedPart = (ClassGeneralisationSharedPartViewModel)childViewModel;
			}
			else 
				base.AddChild(childViewModel,propertyName);
			// Runs for every branch, including the base one, so each added child ends up parented
			// to this link.
			childViewModel.SetParentViewModel(this);
		}
        /// <summary>
        /// Copies view data into the model through the public setters, so every changed value
        /// validates and notifies. The scalars and ids come first and the children come last. A
        /// null child in the data yields a null child here. Otherwise ViewModelFactory.GetOrCreate
        /// supplies the child view model with this link as its owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the argument is not a ClassGeneralisationLinkViewData.
            ClassGeneralisationLinkViewData data = (ClassGeneralisationLinkViewData)viewData;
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
            this.SourceNodeId = data.SourceNodeId;
            this.TargetNodeId = data.TargetNodeId;
            this.StereoTypeId = data.StereoTypeId;
            this.StereoTypeName = data.StereoTypeName;
            this.CommonClassNodeId = data.CommonClassNodeId;
            this.SourceNodeIntermediaryId = data.SourceNodeIntermediaryId;
            this.TargetNodeIntermediaryId = data.TargetNodeIntermediaryId;
            this.Generalisation = data.Generalisation == null ? null : ViewModelFactory.GetOrCreate<ClassGeneralisationLinkSemanticViewModel>(this,data.Generalisation);
            this.TopmostClassGenSharedPart = data.TopmostClassGenSharedPart == null ? null : ViewModelFactory.GetOrCreate<ClassGeneralisationSharedPartViewModel>(this,data.TopmostClassGenSharedPart);
        }
        /// <summary>
        /// Writes the model back into the given view data. Each child is converted through its own
        /// GetViewData, and a null child maps to null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ClassGeneralisationLinkViewData data=(ClassGeneralisationLinkViewData)viewData;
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
            data.CommonClassNodeId = this.CommonClassNodeId;
            data.Generalisation = (Generalisation == null ? null : Generalisation.GetViewData<ClassGeneralisationLinkSemanticViewData>());
            data.TopmostClassGenSharedPart = (TopmostClassGenSharedPart == null ? null : TopmostClassGenSharedPart.GetViewData<ClassGeneralisationSharedPartViewData>());
            data.SourceNodeIntermediaryId = this.SourceNodeIntermediaryId;
            data.TargetNodeIntermediaryId = this.TargetNodeIntermediaryId;
        }
        /// <summary>
        /// A lazy iterator: nothing is evaluated until it is enumerated, and it reads the property
        /// values current at that moment. It yields the link's own id and then the source, target,
        /// stereotype and common class node ids, skipping nulls, without removing duplicates. For
        /// example, a link whose only referenced ids are its source and target yields three ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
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
            if (this.CommonClassNodeId != null)
            {
                yield return this.CommonClassNodeId;
            }
        }
        private void ValidateParentDiagramViewDataType()
        {
            string validationError = null;
            SetValidationError("ParentDiagramViewDataType", validationError);
        }

    }
    public partial class ClassGeneralisationLinkViewModel // StereoTypeName
    {
        /// <summary>
        /// Holds the stereotype name shown on the edge. Its internal setter notifies on change but
        /// does not call Validate.
        /// </summary>
        private string _stereoTypeName;
        /// <summary>
        /// Stereo-Type name. It is used to optimize diagram size calculation.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; ; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                     string oldValue = _stereoTypeName;
                    _stereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
    }
    public partial class ClassGeneralisationLinkViewModel // gen
    {
        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }
    }
    public partial class ClassGeneralisationLinkViewModel { // TopmostClassGenSharedPart
        /// <summary>
        /// Backing field for the topmost shared part. AddChild can also write it directly.
        /// </summary>
        private ClassGeneralisationSharedPartViewModel _topmostClassGenSharedPart;
        /// <summary>
        /// Topmost shared part of this link
        /// </summary>
        public ClassGeneralisationSharedPartViewModel TopmostClassGenSharedPart
        {
            get { return _topmostClassGenSharedPart; }
            set
            {
                // A reference comparison, as for Generalisation. A real change re-parents the new
                // part, validates, and raises TopmostClassGenSharedPart, which the constructor's
                // handler relays as TopmostSharedPart.
                if (_topmostClassGenSharedPart != value)
                {
                    _topmostClassGenSharedPart = value;
                    if (_topmostClassGenSharedPart != null)
                    {
                        _topmostClassGenSharedPart.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("TopmostClassGenSharedPart");
                }
            }
        }
    }
    public partial class ClassGeneralisationLinkViewModel { // TopmostClassGenSharedPart
        private void ValidateTopmostClassGenSharedPart()
        {
            string validationError = null;
            SetValidationError("TopmostClassGenSharedPart", validationError);
        }
    }
    public partial class ClassGeneralisationLinkViewModel { // CommonClassNodeId
        private EntityId _commonClassNodeId;
        /// <summary>
        /// The common class presentation in multigens. All multigens and mul_association must 
        /// be attached onto some common class presentation.
        /// </summary>
        public EntityId CommonClassNodeId
        {
            get { return _commonClassNodeId; }
            set
            {
                // Same store-validate-then-compare pattern as SourceNodeId: only a change of
                // identity, ignoring version, raises CommonClassNodeId.
                EntityId oldValue = _commonClassNodeId;
                _commonClassNodeId = value;
                Validate();
                if (oldValue == null && _commonClassNodeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_commonClassNodeId)))
                {
                    FirePropertyChanged("CommonClassNodeId");
                }
            }
        }
    }
    public partial class ClassGeneralisationLinkViewModel { // CommonClassNodeId
        private void ValidateCommonClassNodeId()
        {
            string validationError = null;
            SetValidationError("CommonClassNodeId", validationError);
        }
    }
    public partial class ClassGeneralisationLinkViewModel // SemanticElement
    {
        /// <summary>
        /// Exposes Generalisation under the base-type name SemanticElement. The setter casts, so a
        /// ViewModel of another type throws InvalidCastException, while null passes through and
        /// clears the child.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get
            {
                return Generalisation;
            }
            set
            {
                Generalisation = (ClassGeneralisationLinkSemanticViewModel)value;
            }
        }
    }
    public partial class ClassGeneralisationLinkViewModel // TopmostSharedPart
    {
        /// <summary>
        /// Exposes TopmostClassGenSharedPart under the base-type name. Its changes are announced
        /// through the relay in the constructor, and the setter's cast throws for any other
        /// shared-part type.
        /// </summary>
        public override MultiEdgeSharedPartViewModel TopmostSharedPart
        {
            get
            {
                return TopmostClassGenSharedPart;
            }
            set
            {
                TopmostClassGenSharedPart = (ClassGeneralisationSharedPartViewModel)value;
            }
        }
    }
    public partial class ClassGeneralisationLinkViewModel // gen
    {
        private void ValidateSemanticElement()
        {
            string validationError = null;
            SetValidationError("SemanticElement", validationError);
        }
    }
    public partial class ClassGeneralisationLinkViewModel // gen
    {
        private void ValidateTopmostSharedPart()
        {
            string validationError = null;
            SetValidationError("TopmostSharedPart", validationError);
        }
    }
    public partial class ClassGeneralisationLinkViewModel // gen
    {
        private void ValidateCommonNodeId()
        {
            string validationError = null;
            SetValidationError("CommonNodeId", validationError);
        }
    }
    public partial class ClassGeneralisationLinkViewModel // CommonNodeId
    {
        /// <summary>
        /// An alias for CommonClassNodeId. Setting it goes through that property's setter, which
        /// raises the CommonClassNodeId notification.
        /// </summary>
        public override EntityId CommonNodeId
        {
            get
            {
                return CommonClassNodeId;
            }
            set
            {
                CommonClassNodeId = value;
            }
        }
    }
    public partial class ClassGeneralisationLinkViewModel // SourceNodeIntermediaryId
    {
         private string _sourceNodeIntermediaryId;
        /// <summary>
        /// SourceNodeIntermediaryId
        /// </summary>
        public override string SourceNodeIntermediaryId
        {
            get { return _sourceNodeIntermediaryId; ; }
            set
            {
                // Plain string comparison: an unchanged value neither validates nor notifies,
                // while any change runs Validate and fires under this property's name.
                if (_sourceNodeIntermediaryId != value)
                {
                     string oldValue  = _sourceNodeIntermediaryId;
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("SourceNodeIntermediaryId");
                }
            }
        }
    }
    public partial class ClassGeneralisationLinkViewModel // TargetNodeIntermediaryId
    {
         private string _targetNodeIntermediaryId;
        /// <summary>
        /// TargetNodeIntermediaryId
        /// </summary>
        public override string TargetNodeIntermediaryId
        {
            get { return _targetNodeIntermediaryId; ; }
            set
            {
                if (_targetNodeIntermediaryId != value)
                {
                     string oldValue  = _targetNodeIntermediaryId;
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("TargetNodeIntermediaryId");
                }
            }
        }
    }
    public partial class ClassGeneralisationLinkViewModel // gen
    {
        private void ValidateSourceNodeIntermediaryId()
        {
            string validationError = null;
            SetValidationError("SourceNodeIntermediaryId", validationError);
        }
    }
    public partial class ClassGeneralisationLinkViewModel // gen
    {
        private void ValidateTargetNodeIntermediaryId()
        {
            string validationError = null;
            SetValidationError("TargetNodeIntermediaryId", validationError);
        }
    }
}
