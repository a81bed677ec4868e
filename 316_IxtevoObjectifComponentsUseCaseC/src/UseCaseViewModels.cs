/*
 * Three view models each take their values from a matching view data type through
 * CopyFromViewData. The first is a diagram node with position, size, z-order, expansion,
 * stereotype values and two child view models. The second is a lighter projection of the same node
 * data with internally settable values and no validation. The third is a dialog model with
 * cardinality, constraint, note, name and tab text plus one child element. Setters store the
 * value, run the class's whole Validate pass where it has one, and raise a change event when the
 * value differs (for EntityId properties, when it differs ignoring version). Child view models
 * come from ViewModelFactory.GetOrCreate, get the owning model set as parent, and are reported
 * through GetChildren; GetObservedEntityIds yields the non-null ids each model watches.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Node view model bound to RequirementUseCaseDiagramNodeViewData; it keeps layout values in
    /// its own fields, owns two child view models, and exposes the child diagram's EntityId as its
    /// semantic element id.
    /// </summary>
    [ViewModel(typeof(RequirementUseCaseDiagramNodeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic)]
    public class RequirementUseCaseDiagramNodeViewModel : GraphNodeViewModel
    {
        #region Datamembers

        /// <summary>
        /// Backing fields for the properties below are written only through their property setters,
        /// except the two child fields, which AddChild also assigns directly.
        /// </summary>
        private long _zIndex;

        private bool _isExpanded;
        
        private string _relativeCompartmentHeightsAsString;
        
        private double _width;
        
        private double _x;
        
        private double _y;
        
        private double _height;
        
        /// <summary>
        /// AddChild assigns this child without going through the setter, so that path raises no
        /// change event and runs no validation.
        /// </summary>
        private UseCaseDiagramSimpleViewModel _useCaseDiagramSimpleView;
        
        private RequirementUseCaseDiagramNodeUseCaseDiagramViewModel _useCaseDiagram;
        
        private string _stereoTypeName;
        
        private EntityId _stereoTypeId;
        
        private string _intermediaryId;
        
        private EntityId _creationSemanticElementId;
        
        private long? _stereoTypeCustomColor;
        #endregion

        #region Construction and destruction
        /// <summary>
        /// Limits the command extensions offered for this node to the Diagram and XRef kinds,
        /// combined as flags.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds => CommandExtensionKind.Diagram | CommandExtensionKind.XRef;

        /// <summary>
        /// A new node starts with every layout field at zero, so SetDefaultSize sets Width and
        /// Height to 200 and raises CollapsedHeight to 58 if the base left it at zero or below.
        /// </summary>
        public RequirementUseCaseDiagramNodeViewModel()
        {
            SetDefaultSize();
            InitializeNodeElements();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the z index of the element.
        /// </summary>
        public override long ZIndex
        {
            get { return _zIndex; }
            set
            {
                // Equal values return early, so re-applying the same ZIndex neither revalidates
                // nor notifies.
                if (_zIndex != value)
                {
                    _zIndex = value;
                    // Validate runs every per-property check, not only the one for ZIndex, before
                    // listeners are told of the change.
                    Validate();
                    FirePropertyChanged("ZIndex");
                }
            }
        }

        /// <summary>
        /// Gets or sets the expanded property.
        /// </summary>
        public override bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    Validate();
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Defines the heights as relative proportions of the total height
        /// </summary>
        public override string RelativeCompartmentHeightsAsString
        {
            get { return _relativeCompartmentHeightsAsString; }
            set
            {
                // Strings compare by value, so assigning an equal string held in another instance
                // does nothing; null and the empty string count as different.
                if (_relativeCompartmentHeightsAsString != value)
                {
                    _relativeCompartmentHeightsAsString = value;
                    Validate();
                    FirePropertyChanged("RelativeCompartmentHeightsAsString");
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the component.
        /// </summary>
        public override double Width
        {
            get { return _width; }
            set
            {
                // Doubles compare exactly; because NaN != NaN is true, assigning NaN while the
                // width is already NaN still revalidates and fires.
                if (_width != value)
                {
                    _width = value;
                    Validate();
                    FirePropertyChanged("Width");
                }                             
            }
        }

        /// <summary>
        /// Gets or sets the x position of the element.
        /// </summary>
        public override double X
        {
            get { return _x; }
            set
            {
                if (_x != value)
                {
                    _x = value;
                    Validate();
                    FirePropertyChanged("X");
                }                             
            }
        }

        /// <summary>
        /// Gets or sets the y position of the element.
        /// </summary>
        public override double Y
        {
            get { return _y; }
            set
            {
                if (_y != value)
                {
                    _y = value;
                    Validate();
                    FirePropertyChanged("Y");
                }                             
            }
        }

        /// <summary>
        /// Gets or sets the size of the component.
        /// </summary>
        public override double Height
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    _height = value;
                    Validate();
                    FirePropertyChanged("Height");
                }                             
            }
        }

        /// <summary>
        /// Setting a new instance makes this node its parent before validation and the change
        /// event, so handlers already see the parent link in place.
        /// </summary>
        public UseCaseDiagramSimpleViewModel UseCaseDiagramSimpleView
        {
            get { return _useCaseDiagramSimpleView; }
            set
            {
                // Reference comparison: a different instance holding equal data still counts as a
                // change.
                if (ReferenceEquals(_useCaseDiagramSimpleView, value) == false)
                {
                    _useCaseDiagramSimpleView = value;
                    // Assigning null clears the child and leaves the previous instance's parent
                    // link untouched.
                    if (_useCaseDiagramSimpleView != null)
                    {
                        _useCaseDiagramSimpleView.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("UseCaseDiagramSimpleView");
                }
            }
        }
        #endregion

        #region Validation

        /// <summary>
        /// Runs all fourteen per-property checks in one pass; every setter except StereoTypeName's
        /// calls this, so one assignment refreshes the validation state of all properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateIsExpanded();
            ValidateRelativeCompartmentHeightsAsString();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateUseCaseDiagramSimpleView();
            ValidateUseCaseDiagram();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIntermediaryId();
            ValidateCreationSemanticElementId();
            ValidateStereoTypeCustomColor();
        }

        /// <summary>
        /// Each Validate method here hands SetValidationError a null error string, so as written no
        /// value is rejected; a check for a property belongs in its method as an assignment to
        /// errorString.
        /// </summary>
        private void ValidateZIndex()
        {
            string errorString = null;

            SetValidationError("ZIndex", errorString);
        }

        private void ValidateIsExpanded()
        {
            string errorString = null;

            SetValidationError("IsExpanded", errorString);
        }        

        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string errorString = null;

            SetValidationError("RelativeCompartmentHeightsAsString", errorString);
        }
        
        private void ValidateWidth()
        {
            string errorString = null;

            SetValidationError("Width", errorString);
        }
        
        private void ValidateX()
        {
            string errorString = null;

            SetValidationError("X", errorString);
        }
        
        private void ValidateY()
        {
            string errorString = null;

            SetValidationError("Y", errorString);
        }
        
        private void ValidateHeight()
        {
            string errorString = null;

            SetValidationError("Height", errorString);
        }

        private void ValidateUseCaseDiagramSimpleView()
        {
            string errorString = null;

            SetValidationError("UseCaseDiagramSimpleView", errorString);
        }
        #endregion

        #region ViewModel Overrides
        /// <summary>
        /// Extends the base children list with the simple view child and then the diagram child;
        /// both fields are added even when they hold null.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.Add(_useCaseDiagramSimpleView);
            children.Add(_useCaseDiagram);

            return children;
        }

        /// <summary>
        /// Routes a child by property name into its field, and any other name to the base class;
        /// whichever branch stores it, the child then gets this node as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "UseCaseDiagramSimpleView":
                    // The cast throws InvalidCastException if a child of another type arrives
                    // under this name.
                    _useCaseDiagramSimpleView = (UseCaseDiagramSimpleViewModel)childViewModel;
                    break;

                case "UseCaseDiagram":
                    _useCaseDiagram = (RequirementUseCaseDiagramNodeUseCaseDiagramViewModel)childViewModel;
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }


          /// <summary>
          /// Fills the node from view data through the public setters, so each assignment validates
          /// and may raise a change event. Scalars come first, then the two children, which the
          /// factory resolves with this node as owner; a null child in the view data clears the
          /// matching property.
          /// </summary>
          protected override void CopyFromViewData(ViewData viewData)
        {
            // Direct cast, so passing view data of another type throws InvalidCastException.
            RequirementUseCaseDiagramNodeViewData source = (RequirementUseCaseDiagramNodeViewData)viewData;

            ZIndex = source.ZIndex;
            RelativeCompartmentHeightsAsString = source.RelativeCompartmentHeightsAsString;
            Width = source.Width;
            X = source.X;
            Y = source.Y;
            Height = source.Height;
            IsExpanded = source.IsExpanded;
            StereoTypeName = source.StereoTypeName;
            StereoTypeId = source.StereoTypeId;
            IntermediaryId = source.IntermediaryId;
            CreationSemanticElementId = source.CreationSemanticElementId;
            StereoTypeCustomColor = source.StereoTypeCustomColor;
            // The setter compares by reference, so if the factory returns the instance already
            // held, no change event fires.
            UseCaseDiagramSimpleView = source.UseCaseDiagramSimpleView != null ? ViewModelFactory.GetOrCreate<UseCaseDiagramSimpleViewModel>(this, source.UseCaseDiagramSimpleView) : null;
            UseCaseDiagram = source.UseCaseDiagram != null ? ViewModelFactory.GetOrCreate<RequirementUseCaseDiagramNodeUseCaseDiagramViewModel>(this, source.UseCaseDiagram) : null;
            // Runs last so that sizes of zero or less from the view data are replaced: view data
            // with Width 0 and Height 150 ends as Width 200 and Height 150.
            SetDefaultSize();
        }

        /// <summary>
        /// Replaces only non-positive values: CollapsedHeight becomes 58, and Width and Height
        /// become 200. Positive values are kept even when below the defaults, so a Width of 10
        /// stays 10.
        /// </summary>
        private void SetDefaultSize()
        {
            if(CollapsedHeight <= 0)
                CollapsedHeight = 58;
            if(Width <= 0)
                Width = 200;
            if (Height <= 0)
                Height = 200;
        }
        
        /// <summary>
        /// Writes the layout, expansion, id and colour values back into the view data;
        /// StereoTypeName and the two child view models are not written here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            RequirementUseCaseDiagramNodeViewData target = (RequirementUseCaseDiagramNodeViewData)viewData;

            target.ZIndex = ZIndex;
            target.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            target.Width = Width;
            target.X = X;
            target.Y = Y;
            target.Height = Height;
            target.IsExpanded = IsExpanded;
            target.StereoTypeId = StereoTypeId;
            target.IntermediaryId = IntermediaryId;
            target.CreationSemanticElementId = CreationSemanticElementId;
            target.StereoTypeCustomColor = StereoTypeCustomColor;
        }
        #endregion
        #region EntityVersionUpdateViewModel Overrides
        /// <summary>
        /// Yields this node's EntityId, StereoTypeId and CreationSemanticElementId in that order,
        /// skipping nulls; with only EntityId and CreationSemanticElementId set, it yields two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (CreationSemanticElementId != null)
            {
                yield return CreationSemanticElementId;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// The setter is private, so from outside this class the diagram child changes only through
        /// InitTempSemanticElement, CopyFromViewData or AddChild.
        /// </summary>
        public RequirementUseCaseDiagramNodeUseCaseDiagramViewModel UseCaseDiagram
        {
            get { return _useCaseDiagram; }
            private set
            {
                if (ReferenceEquals(_useCaseDiagram, value) == false)
                {
                    _useCaseDiagram = value;
                    if (_useCaseDiagram != null)
                    {
                        _useCaseDiagram.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("UseCaseDiagram");
                }
            }
        }

        /// <summary>
        /// Replaces any existing diagram child with a fresh one and initializes it with the given
        /// id; assigning through the property first makes this node the parent and fires
        /// UseCaseDiagram before Init runs.
        /// </summary>
        public void InitTempSemanticElement(EntityId semanticElementId)
        {
            UseCaseDiagram = new RequirementUseCaseDiagramNodeUseCaseDiagramViewModel();
            this.UseCaseDiagram.Init(semanticElementId, null);
        }
        #endregion

        #region Validation

        private void ValidateUseCaseDiagram()
        {
            string errorString = null;

            SetValidationError("UseCaseDiagram", errorString);
        }

        #endregion

        #region GraphNodeViewModel Overrides
        
        /// <summary>
        /// Null when there is no diagram child; otherwise the child's EntityId, so this value
        /// follows whichever diagram InitTempSemanticElement, CopyFromViewData or AddChild
        /// installed.
        /// </summary>
        public override EntityId SemanticElementId
        {
            get
            {
                return _useCaseDiagram?.EntityId;
            }
        }
        #endregion

        #region IClusteredElementViewModel Overrides

        /// <summary>
        /// The setter is protected and, unlike the other setters in this class, raises the change
        /// event without calling Validate.
        /// </summary>
        public override string StereoTypeName
        {
            get { return _stereoTypeName; }
            protected set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        #endregion

        #region Validation

        private void ValidateStereoTypeName()
        {
            string errorString = null;

            SetValidationError("StereoTypeName", errorString);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Always stores the value and revalidates, but fires a change only when the id goes from
        /// null to non-null, or from non-null to a value that EqualsIgnoreVersion does not match.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId oldVersion = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // For example, null to X fires, null to null fires nothing, and X to a value that
                // EqualsIgnoreVersion reports equal fires nothing.
                if ((oldVersion == null && _stereoTypeId != null) || (oldVersion != null && !oldVersion.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        #endregion

        #region Validation

        private void ValidateStereoTypeId()
        {
            string errorString = null;

            SetValidationError("StereoTypeId", errorString);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the intermediary information.
        /// </summary>
        public override string IntermediaryId
        {
            get { return _intermediaryId; }
            set
            {
                // Equal strings return early; a real change revalidates every property before
                // notifying.
                if (_intermediaryId != value)
                {
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged("IntermediaryId");
                }
            }
        }

        #endregion

        #region Validation

        private void ValidateIntermediaryId()
        {
            string errorString = null;

            SetValidationError("IntermediaryId", errorString);
        }

        #endregion
        private void InitializeNodeElements()
        {
        }

        #region IDevianceCommandContextViewModel Overrides
        /// <summary>
        /// Yields the diagram child's EntityId as the only context id; with no diagram child the
        /// sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (UseCaseDiagram != null)
            {
                yield return UseCaseDiagram.EntityId;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Follows the same version-insensitive change rule as StereoTypeId, and
        /// GetObservedEntityIds also yields this id.
        /// </summary>
        public EntityId CreationSemanticElementId
        {
            get { return _creationSemanticElementId; }
            set
            {
                EntityId oldVersion = _creationSemanticElementId;
                _creationSemanticElementId = value;
                Validate();
                if ((oldVersion == null && _creationSemanticElementId != null) || (oldVersion != null && !oldVersion.EqualsIgnoreVersion(_creationSemanticElementId)))
                {
                    FirePropertyChanged("CreationSemanticElementId");
                }
            }
        }
        #endregion

        #region Validation

        private void ValidateCreationSemanticElementId()
        {
            string errorString = null;

            SetValidationError("CreationSemanticElementId", errorString);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Nullable comparison: null to a value, a value to null, and one value to another each
        /// count as a change; null to null does not.
        /// </summary>
        public long? StereoTypeCustomColor
        {
            get { return _stereoTypeCustomColor; }
            set
            {
                if(_stereoTypeCustomColor != value)
                {
                    _stereoTypeCustomColor = value;
                    Validate();
                    FirePropertyChanged("StereoTypeCustomColor");
                }                               
            }
        }
        #endregion

        #region Validation

        private void ValidateStereoTypeCustomColor()
        {
            string errorString = null;

            SetValidationError("StereoTypeCustomColor", errorString);
        }

        #endregion
    }

    /// <summary>
    /// Lighter projection of the node's view data: plain values with internal setters, no
    /// validation pass and no child view models.
    /// </summary>
    [ViewModel(typeof(RequirementUseCaseDiagramNodeSimpleViewData))]
    public class RequirementUseCaseDiagramNodeSimpleViewModel :
        ViewModel
    {
        #region Datamembers

        private string _stereoTypeName;

        private long _zIndex;

        private bool _isExpanded;

        private double _width;

        private double _x;

        private double _y;

        private double _height;

        private EntityId _stereoTypeId;

        private EntityId _useCaseDiagramId;

        #endregion

        #region Properties

        /// <summary>
        /// Setters are internal, so code outside this assembly can read these values but not change
        /// them; each setter raises a change event only when the value differs.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if(_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public long ZIndex
        {
            get { return _zIndex; }
            internal set
            {
                if(_zIndex != value)
                {
                    _zIndex = value;
                    FirePropertyChanged("ZIndex");
                }
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            internal set
            {
                if(_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        public double Width
        {
            get { return _width; }
            internal set
            {
                if(_width != value)
                {
                    _width = value;
                    FirePropertyChanged("Width");
                }
            }
        }

        public double X
        {
            get { return _x; }
            internal set
            {
                if(_x != value)
                {
                    _x = value;
                    FirePropertyChanged("X");
                }
            }
        }

        public double Y
        {
            get { return _y; }
            internal set
            {
                if(_y != value)
                {
                    _y = value;
                    FirePropertyChanged("Y");
                }
            }
        }

        public double Height
        {
            get { return _height; }
            internal set
            {
                if(_height != value)
                {
                    _height = value;
                    FirePropertyChanged("Height");
                }
            }
        }

        /// <summary>
        /// Same version-insensitive change rule as the node's StereoTypeId, but without a
        /// validation pass.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                EntityId oldVersion = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldVersion == null && _stereoTypeId != null) || (oldVersion != null && !oldVersion.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// The setter is private, so within this type the id is written only by CopyFromViewData.
        /// </summary>
        public EntityId UseCaseDiagramId
        {
            get
            {
                return _useCaseDiagramId;
            }
            private set
            {
                EntityId oldVersion = _useCaseDiagramId;
                _useCaseDiagramId = value;
                if ((oldVersion == null && _useCaseDiagramId != null) || (oldVersion != null && !oldVersion.EqualsIgnoreVersion(_useCaseDiagramId)))
                {
                    FirePropertyChanged("UseCaseDiagramId");
                }
            }
        }

        #endregion

        #region ViewModel Overrides

        /// <summary>
        /// Copies every value from the view data through the setters, so change events fire only
        /// for values that differ from the current ones.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RequirementUseCaseDiagramNodeSimpleViewData source = (RequirementUseCaseDiagramNodeSimpleViewData)viewData;

            StereoTypeName = source.StereoTypeName;
            ZIndex = source.ZIndex;
            IsExpanded = source.IsExpanded;
            Width = source.Width;
            X = source.X;
            Y = source.Y;
            Height = source.Height;
            StereoTypeId = source.StereoTypeId;
            UseCaseDiagramId = source.UseCaseDiagramId;
        }
        #endregion

        #region EntityVersionUpdateViewModel Overrides

        /// <summary>
        /// Yields this model's EntityId, StereoTypeId and UseCaseDiagramId in that order, skipping
        /// nulls; if only UseCaseDiagramId is set, it yields one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if(StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if(UseCaseDiagramId != null)
            {
                yield return UseCaseDiagramId;
            }
        }
        #endregion

    }

    /// <summary>
    /// Dialog model bound to UseCaseCommunicatesDialogData; it holds actor and use case cardinality
    /// and constraint text, a note, a name, tab settings and one ElementViewModel child.
    /// </summary>
    [ViewModel( typeof(UseCaseCommunicatesDialogData))]
    public class UseCaseCommunicatesDialogModel :
        ValidatingViewModel
    {
        #region Datamembers

        /// <summary>
        /// The child element; assigned through Element, AddChild or CopyFromViewData, and parented
        /// to this dialog whenever a non-null value is assigned.
        /// </summary>
        private ElementViewModel _element;

        /// <summary>
        /// Multiplicity of the cardinality
        /// </summary>
        private string _actorCardinality;

        /// <summary>
        /// Limits the cardinality
        /// </summary>
        private string _actorConstraints;

        /// <summary>
        /// Multiplicity of the cardinality
        /// </summary>
        private string _useCaseCardinality;

        /// <summary>
        /// Limits the cardinality
        /// </summary>
        private string _useCaseConstraints;

        private string _note;

        private string _name;

        /// <summary>
        /// Held as a plain string; this class neither parses nor checks it.
        /// </summary>
        private string _tabPositionSettings;

        /// <summary>
        /// Neither CopyFromViewData nor CopyToViewData touches this flag; it changes only through
        /// its setter.
        /// </summary>
        private bool _isReadOnly;

        #endregion

        #region Properties

        public ElementViewModel Element
        {
            get { return _element; }
            set
            {
                if (ReferenceEquals(_element, value) == false)
                {
                    _element = value;
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }
        #endregion

        #region Validation

        /// <summary>
        /// Runs all nine per-property checks; every setter except IsReadOnly's calls this.
        /// </summary>
        protected override void Validate()
        {
            ValidateElement();
            ValidateActorCardinality();
            ValidateActorConstraints();
            ValidateUseCaseCardinality();
            ValidateUseCaseConstraints();
            ValidateNote();
            ValidateName();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        private void ValidateElement()
        {
            string errorString = null;

            SetValidationError("Element", errorString);
        }
        #endregion

        #region ViewModel Overrides

        /// <summary>
        /// Adds the element child, even when it is null, to the base children list.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.Add(_element);

            return children;
        }

        /// <summary>
        /// Under "Element" the child is stored directly, skipping the setter's validation and
        /// change event; other names go to the base. In both cases the child is then parented to
        /// this dialog.
        /// </summary>
        protected override void AddChild(
           ViewModel childViewModel,
           string propertyName)
        {
            switch (propertyName)
            {
                case "Element":
                    _element = (ElementViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }


        /// <summary>
        /// Copies the text fields, then resolves Element through the factory with this dialog as
        /// owner, or clears it when the view data has none; IsReadOnly keeps its current value.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            UseCaseCommunicatesDialogData source = (UseCaseCommunicatesDialogData)viewData;
            
            ActorCardinality = source.ActorCardinality;
            ActorConstraints = source.ActorConstraints;
            UseCaseCardinality = source.UseCaseCardinality;
            UseCaseConstraints = source.UseCaseConstraints;
            Note = source.Note;
            Name = source.Name;
            TabPositionSettings = source.TabPositionSettings;

            // Element is set last, so the validation it triggers already sees the text fields
            // filled.
            Element = source.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, source.Element) : null;
        }

        /// <summary>
        /// Writes the text fields back and converts the element child to its ElementViewData; with
        /// no child, target.Element is set to null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            UseCaseCommunicatesDialogData target = (UseCaseCommunicatesDialogData)viewData;
            
            target.ActorCardinality = ActorCardinality;
            target.ActorConstraints = ActorConstraints;
            target.UseCaseCardinality = UseCaseCardinality;
            target.UseCaseConstraints = UseCaseConstraints;
            target.Note = Note;
            target.Name = Name;
            target.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            target.TabPositionSettings = TabPositionSettings;

        }
        #endregion
        #region EntityVersionUpdateViewModel Overrides

        /// <summary>
        /// Watches only this dialog's own EntityId; the element child's id is not yielded here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Multiplicity of the cardinality
        /// </summary>
        public string ActorCardinality
        {
            get { return _actorCardinality; }
            set
            {
                // Equal strings leave the state untouched; a real change revalidates all fields
                // before notifying.
                if (_actorCardinality != value)
                {
                    _actorCardinality = value;
                    Validate();
                    FirePropertyChanged("ActorCardinality");
                }
            }
        }

        /// <summary>
        /// Limits the cardinality
        /// </summary>
        public string ActorConstraints
        {
            get { return _actorConstraints; }
            set
            {
                if (_actorConstraints != value)
                {
                    _actorConstraints = value;
                    Validate();
                    FirePropertyChanged("ActorConstraints");
                }
            }
        }

        /// <summary>
        /// Multiplicity of the cardinality
        /// </summary>
        public string UseCaseCardinality
        {
            get { return _useCaseCardinality; }
            set
            {
                if (_useCaseCardinality != value)
                {
                    _useCaseCardinality = value;
                    Validate();
                    FirePropertyChanged("UseCaseCardinality");
                }
            }
        }

        /// <summary>
        /// Limits the cardinality
        /// </summary>
        public string UseCaseConstraints
        {
            get { return _useCaseConstraints; }
            set
            {
                if (_useCaseConstraints != value)
                {
                    _useCaseConstraints = value;
                    Validate();
                    FirePropertyChanged("UseCaseConstraints");
                }
            }
        }

        #endregion

        #region Validation

        private void ValidateActorCardinality()
        {
            string errorString = null;

            SetValidationError("ActorCardinality", errorString);
        }
        
        private void ValidateActorConstraints()
        {
            string errorString = null;

            SetValidationError("ActorConstraints", errorString);
        }
        
        private void ValidateUseCaseCardinality()
        {
            string errorString = null;

            SetValidationError("UseCaseCardinality", errorString);
        }
        
        private void ValidateUseCaseConstraints()
        {
            string errorString = null;

            SetValidationError("UseCaseConstraints", errorString);
        }

        #endregion

        #region Properties

        public string Note
        {
            get { return _note; }
            set
            {
                // Same change rule as the other text fields: an equal string returns early, and a
                // different one (including null versus empty) revalidates and notifies.
                if (_note != value)
                {
                    _note = value;
                    Validate();
                    FirePropertyChanged("Note");
                }
            }
        }

        #endregion

        #region Validation

        private void ValidateNote()
        {
            string errorString = null;

            SetValidationError("Note", errorString);
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        #endregion

        #region Validation

        private void ValidateName()
        {
            string errorString = null;

            SetValidationError("Name", errorString);
        }

        #endregion

        #region Properties

        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }
        #endregion

        #region Validation

        private void ValidateTabPositionSettings()
        {
            string errorString = null;

            SetValidationError("TabPositionSettings", errorString);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The only setter in this class that skips Validate; it just stores the value and notifies
        /// when the value changes.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        #endregion

        #region Validation

        private void ValidateIsReadOnly()
        {
            string errorString = null;

            SetValidationError("IsReadOnly", errorString);
        }

        #endregion
    }
}
