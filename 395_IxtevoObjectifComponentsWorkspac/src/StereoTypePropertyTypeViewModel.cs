/*
 * Presents one property type of a stereotype as an editable, self-validating view model, copied in
 * from and out to a StereoTypePropertyTypeViewData. Each setter stores its value, reruns the full
 * Validate pass and then raises a change notification. Only two rules can produce errors. A name
 * must be non-empty, free of dots and unique among the sibling property types of a parent
 * StereoTypeDetailViewModel. A property that accepts its own parent stereotype may not use its own
 * name as its inverse name. The enum editor and the default value are child view models: this
 * instance becomes their parent, and their state feeds SelfAndChildrenAreValid.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// The attribute ties this view model to StereoTypePropertyTypeViewData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModelAttribute(typeof(StereoTypePropertyTypeViewData))]
    public class StereoTypePropertyTypeViewModel : ValidatingViewModel
    {
        private string _name;
        private PropertyTypeType _type;
        /// <summary>
        /// Child view model that can be set either through the DefaultValue setter or through
        /// AddChild; both make this instance its parent.
        /// </summary>
        private PropertyTypeDefaultPropertyViewModel _defaultValue;
        /// <summary>
        /// Child view model for the enum values, set through the EnumPropertyTypeView setter or
        /// AddChild; IsEnumPropertyTypeValid reads it only when Type is an enum property.
        /// </summary>
        private EnumPropertyTypeViewModel _enumPropertyTypeView;
        private ByteArrayFormat _byteArrayFormat;
        private LargeTextFormat _largeTextFormat;
        private bool _isBuildIn;
        private EntityId _acceptedStereoTypeId;
        private string _acceptedStereoTypeName;
        private EntityId _inversePropertyTypeId;
        private string _inversePropertyTypeName;
        private string _inverseOwnerStereoTypeName;
        private string _inverseOwnerPropertyTypeName;
        private long _position;
        private bool _isGlobalPropertyType;
        private bool _isAcceptedStereoTypeGlobal;
        private string _formulaConfiguration;
        private string _formulaPropertyTypeFullTypeName;
        private string _description;

        public StereoTypePropertyTypeViewModel()
        {
        }

        public String NewItemWatermarkText
        {
            // Returns a fixed literal each time; it is not passed through LocalizationService as
            // the validation messages are.
            get { return "Neuer Eigenschaftstyp"; }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    // The previous name is kept so that siblings sharing it can drop their
                    // duplicate error once this instance has moved away from it.
                    var oldName = _name;
                    _name = value;
                    // Siblings are revalidated before this instance's own Validate, so a rename
                    // from "Foo" to "Bar" clears "Foo" on the other instance even if "Bar" turns
                    // out to clash elsewhere.
                    RevalidateMatchingNameProperties(oldName);
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public PropertyTypeType Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    var oldValue = _type;
                    _type = value;

                    // Switching to an element reference property raises a change for
                    // FormulaPropertyTypeFullTypeName as well, although that value itself is left
                    // unchanged, so bound views re-read it.
                    if (_type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
                    {
                        FirePropertyChanged("FormulaPropertyTypeFullTypeName");
                    }

                    Validate();
                    FirePropertyChanged("Type");
                }
            }
        }

        public PropertyTypeDefaultPropertyViewModel DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                if (_defaultValue != value)
                {
                    _defaultValue = value;
                    // A null default value is accepted and simply clears the child; only a
                    // non-null one is given this instance as its parent.
                    if (_defaultValue != null)
                    {
                        _defaultValue.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("DefaultValue");
                }
            }
        }

        /// <summary>
        /// Runs every per-property validator on each call, and every setter calls it, so changing
        /// any property, for example AcceptedStereoTypeId, also re-checks the name and inverse-name
        /// rules. Most validators always pass null, which clears any error stored for their
        /// property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateType();
            ValidateDefaultValue();
            ValidateEnumPropertyTypeView();
            ValidateByteArrayFormat();
            ValidateLargeTextFormat();
            ValidateIsBuildIn();
            ValidateAcceptedStereoTypeId();
            ValidateAcceptedStereoTypeName();
            ValidateInversePropertyTypeId();
            ValidateInversePropertyTypeName();

            ValidateInverseOwnerStereoTypeName();
            ValidateInverseOwnerPropertyTypeName();

            ValidatePosition();

            ValidateIsGlobalPropertyType();
            ValidateIsAcceptedStereoTypeGlobal();

            ValidateFormulaConfiguration();
            ValidateFormulaPropertyTypeFullTypeName();

            ValidateDescription();
        }

        private void ValidateName()
        {
            string errorMessage = null;

            // Checks are ordered: an empty name wins over the dot check, and the duplicate lookup
            // runs only for a non-empty name without dots.
            if (string.IsNullOrEmpty(Name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            else if (Name.Contains("."))
            {
                errorMessage = string.Format(
                    LocalizationService.Localize("CoreComponent_Validation_NameContainsInvalidCharacters"),
                    Name);
            }
            else
            {
                // Without a StereoTypeDetailViewModel parent no duplicate check happens, so a
                // detached instance with any dot-free name passes.
                var parentStereoTypeDetailViewModel = base.ParentViewModel as StereoTypeDetailViewModel;
                if (parentStereoTypeDetailViewModel != null &&
                    parentStereoTypeDetailViewModel.PropertyTypes.Any(
                        pt => pt.InstanceId != InstanceId && pt.Name == _name)) // check only the own instance list for the duplicated names, instead of the workspace tree!
                {
                    errorMessage = LocalizationService.Localize("PropertyTypeValidation_NameAlreadyExists");
                }
            }

            SetValidationError("Name", errorMessage);
        }

        private void ValidateType()
        {
            string errorMessage = null;
            // Always clears the error for Type; no rule applies to it.
            SetValidationError("Type", errorMessage);
        }

        private void ValidateDefaultValue()
        {
            string errorMessage = null;
            SetValidationError("DefaultValue", errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            // The two child fields are appended after whatever the base class reports, so
            // traversal through this list reaches the enum editor and the default value.
            var children = base.GetChildren();
            children.Add(_enumPropertyTypeView);
            children.Add(_defaultValue);
            return children;
        }

        /// <summary>
        /// Children attached this way are stored straight into the fields, bypassing the property
        /// setters, so no Validate pass or change notification runs here.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "EnumPropertyTypeView")
            {
                _enumPropertyTypeView = (EnumPropertyTypeViewModel)childViewModel;
            }
            else if (propertyName == "DefaultValue")
            {
                _defaultValue = (PropertyTypeDefaultPropertyViewModel)childViewModel;
            }
            else
            {
                // Property names other than the two known ones are left to the base class, but the
                // child is still given this instance as parent below.
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Every value goes through its setter, so loading one view data can trigger a Validate
        /// pass and a notification for each property that actually changes.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (StereoTypePropertyTypeViewData)viewData;

            // Name is assigned before Type and the other fields, so its duplicate check and
            // sibling revalidation run first.
            Name = data.Name;
            Type = data.Type;
            ByteArrayFormat = data.ByteArrayFormat;
            LargeTextFormat = data.LargeTextFormat;
            IsBuildIn = data.IsBuildIn;
            AcceptedStereoTypeId = data.AcceptedStereoTypeId;
            AcceptedStereoTypeName = data.AcceptedStereoTypeName;
            InversePropertyTypeId = data.InversePropertyTypeId;
            InversePropertyTypeName = data.InversePropertyTypeName;
            InverseOwnerStereoTypeName = data.InverseOwnerStereoTypeName;
            InverseOwnerPropertyTypeName = data.InverseOwnerPropertyTypeName;

            IsGlobalPropertyType = data.IsGlobalPropertyType;
            IsAcceptedStereoTypeGlobal = data.IsAcceptedStereoTypeGlobal;
            FormulaConfiguration = data.FormulaConfiguration;
            FormulaPropertyTypeFullTypeName = data.FormulaPropertyTypeFullTypeName;
            Description = data.Description;

            // GetOrCreate receives this instance as the parent, and a null view data clears the
            // child instead of creating one.
            EnumPropertyTypeView = data.EnumPropertyTypeView != null
                ? ViewModelFactory.GetOrCreate<EnumPropertyTypeViewModel>(this, data.EnumPropertyTypeView)
                : null;
            DefaultValue = data.DefaultValue != null
                ? ViewModelFactory.GetOrCreate<PropertyTypeDefaultPropertyViewModel>(this, data.DefaultValue)
                : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (StereoTypePropertyTypeViewData)viewData;

            data.Name = Name;
            data.Type = Type;
            data.ByteArrayFormat = ByteArrayFormat;
            data.LargeTextFormat = LargeTextFormat;

            data.FormulaConfiguration = FormulaConfiguration;
            data.Description = Description;

            // Child view models are turned back into their own view data objects; a missing child
            // is written as null.
            data.EnumPropertyTypeView = EnumPropertyTypeView != null
                ? EnumPropertyTypeView.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.EnumPropertyTypeViewData>()
                : null;
            data.DefaultValue = DefaultValue != null
                ? DefaultValue.GetViewData<PropertyTypeDefaultPropertyViewData>()
                : null;

            data.AcceptedStereoTypeId = AcceptedStereoTypeId;
            data.AcceptedStereoTypeName = AcceptedStereoTypeName;
            data.InversePropertyTypeId = InversePropertyTypeId;
            data.InversePropertyTypeName = InversePropertyTypeName;
            data.IsGlobalPropertyType = IsGlobalPropertyType;
            data.FormulaPropertyTypeFullTypeName = FormulaPropertyTypeFullTypeName;
        }

        /// <summary>
        /// Lazy iterator yielding up to three ids in a fixed order: own entity, accepted
        /// stereotype, inverse property type; null ids are skipped, so an unsaved instance with no
        /// references yields nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (AcceptedStereoTypeId != null)
            {
                yield return AcceptedStereoTypeId;
            }

            if (InversePropertyTypeId != null)
            {
                yield return InversePropertyTypeId;
            }
        }

        public EnumPropertyTypeViewModel EnumPropertyTypeView
        {
            get { return _enumPropertyTypeView; }
            set
            {
                // Reference comparison: assigning the same child instance again does nothing,
                // including no revalidation.
                if (_enumPropertyTypeView != value)
                {
                    _enumPropertyTypeView = value;
                    if (_enumPropertyTypeView != null)
                    {
                        _enumPropertyTypeView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("EnumPropertyTypeView");
                }
            }
        }

        private void ValidateEnumPropertyTypeView()
        {
            String errorMessage = null;
            SetValidationError("EnumPropertyTypeView", errorMessage);
        }

        public ByteArrayFormat ByteArrayFormat
        {
            get { return _byteArrayFormat; }
            set
            {
                if (_byteArrayFormat != value)
                {
                    var oldValue = _byteArrayFormat;
                    _byteArrayFormat = value;
                    Validate();
                    FirePropertyChanged("ByteArrayFormat");
                }
            }
        }

        private void ValidateByteArrayFormat()
        {
            String errorMessage = null;
            SetValidationError("ByteArrayFormat", errorMessage);
        }

        public LargeTextFormat LargeTextFormat
        {
            get { return _largeTextFormat; }
            set
            {
                if (_largeTextFormat != value)
                {
                    var oldValue = _largeTextFormat;
                    _largeTextFormat = value;
                    Validate();
                    FirePropertyChanged("LargeTextFormat");
                }
            }
        }

        private void ValidateLargeTextFormat()
        {
            String errorMessage = null;
            SetValidationError("LargeTextFormat", errorMessage);
        }

        /// <summary>
        /// Calls PropagateDialogValidation before reading the base result, so each read of IsValid
        /// first runs that propagation.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        public bool SelfAndChildrenAreValid
        {
            // Uses base.IsValid directly and so skips the propagation done in the IsValid
            // override, then adds the enum-specific checks.
            get { return base.IsValid && IsEnumPropertyTypeValid(); }
        }

        /// <summary>
        /// For an enum property with an editor, all of these must hold: the editor and its children
        /// are valid, at least one value has a non-empty name, and the default value selects a
        /// value with a non-empty name. With values "", "A" and default "A" it returns true; with
        /// values "" and "" it returns false.
        /// </summary>
        private bool IsEnumPropertyTypeValid()
        {
            // Any other property type, or an enum property with no editor attached, counts as
            // valid here.
            if (_enumPropertyTypeView == null || Type != PropertyTypeType.PTT_ENUMPROPERTY)
            {
                return true;
            }

            if (!_enumPropertyTypeView.SelfAndChildrenAreValid)
            {
                return false;
            }

            if (_enumPropertyTypeView.Values == null ||
                _enumPropertyTypeView.Values.Count == 0 ||
                _enumPropertyTypeView.Values.All(e => string.IsNullOrEmpty(e.Name)))
            {
                return false;
            }

            return DefaultValue != null && DefaultValue.SelectedEnumPropertyValueViewModel != null && 
                !string.IsNullOrEmpty(DefaultValue.SelectedEnumPropertyValueViewModel.Name);
        }

        public bool IsBuildIn
        {
            get { return _isBuildIn; }
            // Only code in the same assembly can change it, and unlike the other setters it does
            // not run Validate.
            internal set
            {
                if (_isBuildIn != value)
                {
                    _isBuildIn = value;
                    FirePropertyChanged("IsBuildIn");
                }
            }
        }

        private void ValidateIsBuildIn()
        {
            String errorMessage = null;
            SetValidationError("IsBuildIn", errorMessage);
        }

        public EntityId AcceptedStereoTypeId
        {
            get { return _acceptedStereoTypeId; }
            set
            {
                // The value is always stored and validated, even when equal, so a newer version of
                // the same id replaces the old one.
                var oldValue = _acceptedStereoTypeId;
                _acceptedStereoTypeId = value;
                Validate();
                // A change is raised when the id goes from null to set, or when an existing id
                // differs ignoring version; an id of 5 at version 1 replaced by id 5 at version 2
                // is stored silently.
                if ((oldValue == null && _acceptedStereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_acceptedStereoTypeId)))
                {
                    FirePropertyChanged("AcceptedStereoTypeId");
                }
            }
        }

        public string AcceptedStereoTypeName
        {
            get { return _acceptedStereoTypeName; }
            set
            {
                if (_acceptedStereoTypeName != value)
                {
                    var oldValue = _acceptedStereoTypeName;
                    _acceptedStereoTypeName = value;
                    Validate();
                    FirePropertyChanged("AcceptedStereoTypeName");
                }
            }
        }

        private void ValidateAcceptedStereoTypeId()
        {
            String errorMessage = null;
            SetValidationError("AcceptedStereoTypeId", errorMessage);
        }

        private void ValidateAcceptedStereoTypeName()
        {
            String errorMessage = null;
            SetValidationError("AcceptedStereoTypeName", errorMessage);
        }

        public EntityId InversePropertyTypeId
        {
            get { return _inversePropertyTypeId; }
            set
            {
                var oldValue = _inversePropertyTypeId;
                _inversePropertyTypeId = value;
                Validate();
                // Same rule as AcceptedStereoTypeId: storage and validation always happen,
                // notification only on a change ignoring version, and null to null is silent.
                if ((oldValue == null && _inversePropertyTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_inversePropertyTypeId)))
                {
                    FirePropertyChanged("InversePropertyTypeId");
                }
            }
        }

        public string InversePropertyTypeName
        {
            get { return _inversePropertyTypeName; }
            set
            {
                if (_inversePropertyTypeName != value)
                {
                    var oldValue = _inversePropertyTypeName;
                    _inversePropertyTypeName = value;
                    Validate();
                    FirePropertyChanged("InversePropertyTypeName");
                }
            }
        }

        private void ValidateInversePropertyTypeId()
        {
            String errorMessage = null;
            SetValidationError("InversePropertyTypeId", errorMessage);
        }

        /// <summary>
        /// Applies only when the property accepts its own parent stereotype. For stereotype S with
        /// property "Parent", accepting S and inverse name "Parent" is an error, while inverse name
        /// "Children" or accepting another stereotype passes.
        /// </summary>
        private void ValidateInversePropertyTypeName()
        {
            String errorMessage = null;

            // Any missing piece (no accepted id, empty name or inverse name, no parent or parent
            // id) skips the rule and clears the error.
            if (AcceptedStereoTypeId != null && !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(InversePropertyTypeName)
                && ParentViewModel != null && ParentViewModel.EntityId != null
                && AcceptedStereoTypeId.EqualsIgnoreVersion(ParentViewModel.EntityId)
                && InversePropertyTypeName == Name)
            {
                errorMessage = LocalizationService.Localize("Workspace_StereoTypePropertyTypeViewModel_Exceptions_InversePropertyTypeNameEqualsName");
            }

            SetValidationError("InversePropertyTypeName", errorMessage);
        }


        public string InverseOwnerStereoTypeName
        {
            get { return _inverseOwnerStereoTypeName; }
            set
            {
                if (_inverseOwnerStereoTypeName != value)
                {
                    var oldValue = _inverseOwnerStereoTypeName;
                    _inverseOwnerStereoTypeName = value;
                    Validate();
                    FirePropertyChanged("InverseOwnerStereoTypeName");
                }
            }
        }

        public string InverseOwnerPropertyTypeName
        {
            get { return _inverseOwnerPropertyTypeName; }
            set
            {
                if (_inverseOwnerPropertyTypeName != value)
                {
                    var oldValue = _inverseOwnerPropertyTypeName;
                    _inverseOwnerPropertyTypeName = value;
                    Validate();
                    FirePropertyChanged("InverseOwnerPropertyTypeName");
                }
            }
        }

        private void ValidateInverseOwnerStereoTypeName()
        {
            String errorMessage = null;
            SetValidationError("InverseOwnerStereoTypeName", errorMessage);
        }

        private void ValidateInverseOwnerPropertyTypeName()
        {
            String errorMessage = null;
            SetValidationError("InverseOwnerPropertyTypeName", errorMessage);
        }

        /// <summary>
        /// Position is validated only by the empty ValidatePosition, so every value, including
        /// negative ones, is accepted.
        /// </summary>
        public long Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    var oldValue = _position;
                    _position = value;
                    Validate();
                    FirePropertyChanged("Position");
                }
            }
        }

        private void ValidatePosition()
        {
            String errorMessage = null;
            SetValidationError("Position", errorMessage);
        }

        /// <summary>
        /// Changes here still rerun the whole Validate pass, even though no rule reads this flag.
        /// </summary>
        public bool IsGlobalPropertyType
        {
            get { return _isGlobalPropertyType; }
            set
            {
                if (_isGlobalPropertyType != value)
                {
                    var oldValue = _isGlobalPropertyType;
                    _isGlobalPropertyType = value;
                    Validate();
                    FirePropertyChanged("IsGlobalPropertyType");
                }
            }
        }

        public bool IsAcceptedStereoTypeGlobal
        {
            get { return _isAcceptedStereoTypeGlobal; }
            set
            {
                if (_isAcceptedStereoTypeGlobal != value)
                {
                    var oldValue = _isAcceptedStereoTypeGlobal;
                    _isAcceptedStereoTypeGlobal = value;
                    Validate();
                    FirePropertyChanged("IsAcceptedStereoTypeGlobal");
                }
            }
        }

        private void ValidateIsAcceptedStereoTypeGlobal()
        {
            String errorMessage = null;
            SetValidationError("IsAcceptedStereoTypeGlobal", errorMessage);
        }

        private void ValidateIsGlobalPropertyType()
        {
            String errorMessage = null;
            SetValidationError("IsGlobalPropertyType", errorMessage);
        }

        /// <summary>
        /// The configuration text is stored as given; ValidateFormulaConfiguration never rejects
        /// it.
        /// </summary>
        public string FormulaConfiguration
        {
            get { return _formulaConfiguration; }
            set
            {
                if (_formulaConfiguration != value)
                {
                    var oldValue = _formulaConfiguration;
                    _formulaConfiguration = value;
                    Validate();
                    FirePropertyChanged("FormulaConfiguration");
                }
            }
        }

        /// <summary>
        /// Apart from its own setter, this property is also announced when Type becomes an element
        /// reference property.
        /// </summary>
        public string FormulaPropertyTypeFullTypeName
        {
            get { return _formulaPropertyTypeFullTypeName; }
            set
            {
                if (_formulaPropertyTypeFullTypeName != value)
                {
                    var oldValue = _formulaPropertyTypeFullTypeName;
                    _formulaPropertyTypeFullTypeName = value;
                    Validate();
                    FirePropertyChanged("FormulaPropertyTypeFullTypeName");
                }
            }
        }

        private void ValidateFormulaConfiguration()
        {
            String errorMessage = null;
            SetValidationError("FormulaConfiguration", errorMessage);
        }

        private void ValidateFormulaPropertyTypeFullTypeName()
        {
            String errorMessage = null;
            SetValidationError("FormulaPropertyTypeFullTypeName", errorMessage);
        }

        /// <summary>
        /// Free text with no validation rule; any value, including null, is accepted.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    var oldValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }

        private void ValidateDescription()
        {
            String errorMessage = null;
            SetValidationError("Description", errorMessage);
        }

        /// <summary>
        /// Called from the Name setter after the new name is stored, so the siblings' checks
        /// already see this instance under its new name.
        /// </summary>
        private void RevalidateMatchingNameProperties(string oldName)
        {
            // An empty old name cannot have been a duplicate, because ValidateName rejects empty
            // names before looking for duplicates.
            if (string.IsNullOrEmpty(oldName)) // nothing to revalidate here
            {
                return;
            }

            var parentStereoTypeDetailViewModel = base.ParentViewModel as StereoTypeDetailViewModel;
            if (parentStereoTypeDetailViewModel == null)
            {
                return;
            }

            // Only siblings in the same parent's PropertyTypes list are considered, matching the
            // scope of the duplicate check in ValidateName.
            foreach (var pt in parentStereoTypeDetailViewModel.PropertyTypes)
            {
                // Calls the sibling's private ValidateName directly (allowed within the same
                // class), so only its name error is refreshed, not its full Validate pass.
                if (pt.InstanceId != InstanceId && pt.Name == oldName) // the other view-models not matching the pair of the old-name will not be affected (not revalidated there)!
                {
                    pt.ValidateName();
                }
            }
        }
    }
}
