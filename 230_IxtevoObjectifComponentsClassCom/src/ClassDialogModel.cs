using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// The GenericDialog.
    /// </summary>
    /// <dialogviewmodelinfo dataclass="ClassDialogData" />
    [ViewModel(typeof(ClassDialogData))]
    public class ClassDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        private ILanguage language;
        private ModifierCombination visibilityCombination;
        private ModifierCombination specifierCombination;
        private ModifierToPersistenceAdapterForBitmask visibilitiesAdapter;
        private ModifierToPersistenceAdapterForBitmask specifiersAdapter;

        private string _name;
        private long _color;
        private string _note;
        private string _assignedLanguage;
        private string _signature;
        private string _technicalName;
        private AccessRight _accessType;
        private string _templateParameterString;
        private bool _isPartial;
        private string _superTypes;
        private string _constraints;
        private long _specifiers;
        private bool _isReadOnly;
        private string _tabPositionSettings;
        private ElementStateViewModel _element;
        private ElementVariationViewModel _elementVariation;
        private DialogSettingsViewModel _dialogSettings;

        /// <inheritdoc />
        public Action<ViewModel> ProcessResultAction { get; set; }

        /// <summary>
        /// Initializes a new <see cref="ClassDialogModel"/> instance. <br/>
        /// The GenericDialog.
        /// </summary>
        public ClassDialogModel()
        {
            // AdditionalChildren is a read-only view over _additionalChildren, so changes go
            // through AddChild or CopyFromViewData only.
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);

            //
            // Validate all properties after the entire model has been constructed
            //
            Validate();

            // Children are observed only after the first Validate, which runs while the fields
            // still hold defaults, so Name, TechnicalName and Element start out flagged as errors.
            ObserveChildren(_additionalChildren);
        }

        /// <summary>
        /// Validates all properties of this <see cref="ClassDialogModel"/> instance.
        /// </summary>
        protected override void Validate()
        {
            // Validate re-runs every rule on any property change, so a rule may depend on several
            // properties without tracking which one changed.
            ValidateElement();
            ValidateName();
            ValidateColor();
            ValidateNote();
            ValidateSpecifiers();
            ValidateAssignedLanguage();
            ValidateSignature();
            ValidateTechnicalName();
            ValidateAccessType();
            ValidateTemplateParameterString();
            ValidateIsPartial();
            ValidateSuperTypes();
            ValidateConstraints();
            ValidateIsReadOnly();
            ValidateElementVariation();
            ValidateAdditionalChildren();
            ValidateTabPositionSettings();
            ValidateProcessResultAction();
            ValidateDialogSettings();
        }

        /// <summary>
        /// Copies all relevant information from a <see cref="ViewData"/> into this <see cref="ViewModel"/>. This variant expects that the <paramref name="viewData" /> is really of type <see cref="ClassDialogData"/>.
        /// </summary>
        /// <remarks>
        /// Implementations of this method should read all relevant information from the <paramref name="viewData" /> and store it in the <see cref="ViewModel"/>.
        /// </remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ClassDialogData)viewData;

            // Name is set before TechnicalName, so the name-following logic in the Name setter
            // runs against the previous technical name, and the TechnicalName assignment then
            // overwrites it with the stored value.
            Name = typedViewData.Name;
            // AssignedLanguage is set before AccessType and Specifiers, so its adapters are built
            // from the old values; the later assignments then change the properties directly.
            AssignedLanguage = typedViewData.AssignedLanguage;
            Signature = typedViewData.Signature;
            TechnicalName = typedViewData.TechnicalName;
            TemplateParameterString = typedViewData.TemplateParameterString;
            SuperTypes = typedViewData.SuperTypes;
            Constraints = typedViewData.Constraints;
            Color = typedViewData.Color;
            Note = typedViewData.Note;
            IsPartial = typedViewData.IsPartial;
            AccessType = typedViewData.AccessType;
            Specifiers = typedViewData.Specifiers;
            TabPositionSettings = typedViewData.TabPositionSettings;
            // A missing child in the data clears the property instead of keeping the previous
            // child view model.
            Element = typedViewData.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, typedViewData.Element) : null;
            ElementVariation = typedViewData.ElementVariation != null ? ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, typedViewData.ElementVariation) : null;
            DialogSettings = typedViewData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, typedViewData.DialogSettings) : null;
            _additionalChildren.CopyFromViewDataCollection(this, typedViewData.AdditionalChildren);
        }

        /// <summary>
        /// Copies all relevant information from this <see cref="ViewModel"/> into a <see cref="ViewData"/> instance. This variant expects that the <paramref name="viewData" /> is really of type <see cref="ClassDialogData"/>.
        /// </summary>
        /// <remarks>
        /// Implementations of this method should read all relevant information from this <see cref="ViewModel"/> and store it in the <paramref name="viewData"/>.
        /// This method is only invoked for <see cref="ViewData"/> types which are assumed to correspond to this <see cref="ViewModel"/> type.
        /// Call the <see cref="ViewModel.GetViewData{TViewData}"/> method of a child <see cref="ViewModel"/> to copy information from a child.
        /// </remarks>
        /// <param name="viewData">The view data into which the relevant information should be copied.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ClassDialogData)viewData;

            // Signature is read from the data and written back here, so edits to it are
            // carried into the result.
            typedViewData.Name = Name;
            typedViewData.Signature = Signature;
            typedViewData.TechnicalName = TechnicalName;
            typedViewData.Color = Color;
            typedViewData.Note = Note;
            typedViewData.IsPartial = IsPartial;
            typedViewData.AccessType = AccessType;
            typedViewData.Specifiers = Specifiers;
            typedViewData.Element = Element?.GetViewData<ElementStateViewData>();
            typedViewData.ElementVariation = ElementVariation?.GetViewData<ElementVariationViewData>();
            typedViewData.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
            typedViewData.TabPositionSettings = TabPositionSettings;
            typedViewData.AssignedLanguage = AssignedLanguage;
            typedViewData.TemplateParameterString = TemplateParameterString;
            typedViewData.SuperTypes = SuperTypes;
            typedViewData.Constraints = Constraints;
        }

        /// <summary>
        /// Returns all entity ids, which are present in this view model at the moment or might be after an update. Do not return ids from child view models.
        /// </summary>
        /// <remarks>
        /// The default implementation returns all relevant entity ids from properties of type <see cref="EntityId" /> that are no simple entity ids.
        /// </remarks>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Gets or sets the Element <br/>
        /// The element of which a property should be displayed.
        /// </summary>
        /// <propertyinfo index="2" required="true" />
        public ElementStateViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                if (_element != value)
                {
                    _element = value;
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(Element));
                }

            }
        }

        /// <summary>
        /// Validates the Element property.
        /// </summary>
        private void ValidateElement()
        {
            string errorMessage = null;

            // A missing element and an element without a stereotype give the same error message.
            if (_element == null || _element.StereoTypeId == null)
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }

            SetValidationError(nameof(Element), errorMessage);
        }

        /// <summary>
        /// The optional children ViewModels which are neither contained in properties with [Child] attributes nor in collection properties.
        /// </summary>
        /// <childrenproperties names="Element,ElementVariation,DialogSettings,AdditionalChildren" />
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // Element, ElementVariation and DialogSettings are added even when null, so callers
            // walking the children must allow null entries.
            children.Add(_element);
            children.Add(_elementVariation);
            children.Add(_dialogSettings);
            children.AddRange(_additionalChildren.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Handles the creation of a child ViewModel. This method needs to be overridden if the ViewModel has any child <see cref="ViewModel"/>s.
        /// </summary>
        /// <param name="childViewModel">The child ViewModel.</param>
        /// <param name="propertyName">The name of the property that represents the relationship between the parent ViewModel and the new child ViewModel.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(Element):
                    // Children added here bypass the property setters, so no validation runs and
                    // no PropertyChanged is raised for them.
                    _element = (ElementStateViewModel)childViewModel;
                    break;
                case nameof(ElementVariation):
                    _elementVariation = (ElementVariationViewModel)childViewModel;
                    break;
                case nameof(DialogSettings):
                    _dialogSettings = (DialogSettingsViewModel)childViewModel;
                    break;
                case nameof(AdditionalChildren):
                    _additionalChildren.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(viewModel: this);
        }

        /// <summary>
        /// Replaces the spaces of the given value by underscores; returns null for a null or empty value.
        /// </summary>
        public string ReplaceWhiteSpaces(string value)
        {
            // Both null and the empty string map to null, so an empty name and an unset name count
            // as equal when comparing with TechnicalName.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            // Only the space character is replaced; tabs and other whitespace stay. For example,
            // "Order Item" becomes "Order_Item".
            return value.Replace(" ", "_");
        }

        /// <summary>
        /// Gets or sets the Name. The technical name follows it as long as it was derived from the previous name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;

                    // The technical name follows the name only while it still equals the name
                    // derived from the old one. For example, with the name "My Class" and the
                    // technical name "My_Class", renaming to "New Class" sets "New_Class"; a
                    // hand-edited technical name is left alone.
                    if(ReplaceWhiteSpaces(oldValue) == TechnicalName)
                    {
                        // This assignment already runs Validate and raises TechnicalName before
                        // Name finishes with its own Validate call.
                        TechnicalName = ReplaceWhiteSpaces(value);
                    }

                    Validate();
                    FirePropertyChanged(nameof(Name));
                }

            }
        }

        /// <summary>
        /// Validates the Name property.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;

            // A name of spaces only passes this check, since only null and empty are rejected.
            if (string.IsNullOrEmpty(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_SemanticNameIsEmpty");
            }

            SetValidationError(nameof(Name), errorMessage);
        }

        /// <summary>
        /// Gets or sets the Color.
        /// </summary>
        public long Color
        {
            get
            {
                return _color;
            }
            set
            {
                if (_color != value)
                {
                    var oldValue = _color;
                    _color = value;
                    Validate();
                    FirePropertyChanged(nameof(Color));
                }

            }
        }

        /// <summary>
        /// Gets or sets the Note.
        /// </summary>
        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                if (_note != value)
                {
                    var oldValue = _note;
                    _note = value;
                    Validate();
                    FirePropertyChanged(nameof(Note));
                }

            }
        }

        /// <summary>
        /// Validates the Color property.
        /// </summary>
        private void ValidateColor()
        {
            string errorMessage = null;

            SetValidationError(nameof(Color), errorMessage);
        }

        /// <summary>
        /// Validates the Note property.
        /// </summary>
        private void ValidateNote()
        {
            string errorMessage = null;

            SetValidationError(nameof(Note), errorMessage);
        }

        /// <summary>
        /// Gets the Visibilities.
        /// The visibilities.
        /// </summary>
        public ModifierCombination Visibilities
        {
            get
            {
                return visibilityCombination;
            }
        }

        /// <summary>
        /// Gets or sets the Specifiers.
        /// </summary>
        public long Specifiers
        {
            get
            {
                return _specifiers;
            }
            set
            {
                if (_specifiers != value)
                {
                    var oldValue = _specifiers;
                    _specifiers = value;
                    Validate();
                    FirePropertyChanged(nameof(Specifiers));
                }

            }
        }

        /// <summary>
        /// Gets or sets the AssignedLanguage <br/>
        /// The language assigned to the class; it determines the available visibilities and specifiers.
        /// </summary>
        /// <languageinfo type="LanguageElementType.Class" />
        public string AssignedLanguage
        {
            get
            {
                return _assignedLanguage;
            }
            set
            {
                if (_assignedLanguage != value)
                {
                    var oldValue = _assignedLanguage;
                    _assignedLanguage = value;
                    // Setting the language to null keeps the previously built combinations and
                    // adapters rather than clearing them.
                    if (_assignedLanguage != null)
                    {
                        // The language, both combinations and both adapters are rebuilt together,
                        // so they always belong to the same language.
                        language = LC.GetLanguage(AssignedLanguage);
                        visibilityCombination = language.GetVisibilities(LanguageElementType.CLASS);
                        // The adapter starts from the current AccessType and writes changes back
                        // through the AccessType setter, so validation and notification run. The
                        // bitmask is truncated to int before being cast to AccessRight.
                        visibilitiesAdapter = new ModifierToPersistenceAdapterForBitmask(visibilityCombination, (long)AccessType, bitmask => { AccessType = (AccessRight)(int)bitmask; });
                        specifierCombination = language.GetSpecifiers(LanguageElementType.CLASS);
                        // Specifier changes from the adapter go through the Specifiers setter and
                        // keep the full long bitmask.
                        specifiersAdapter = new ModifierToPersistenceAdapterForBitmask(specifierCombination, Specifiers, bitmask => { Specifiers = bitmask; });
                    }

                    Validate();
                    FirePropertyChanged(nameof(AssignedLanguage));
                }

            }
        }

        /// <summary>
        /// Validates the AssignedLanguage property.
        /// </summary>
        private void ValidateAssignedLanguage()
        {
            string errorMessage = null;

            SetValidationError(nameof(AssignedLanguage), errorMessage);
        }

        /// <summary>
        /// This is an enabled string property.
        /// </summary>
        public string Signature
        {
            get
            {
                return _signature;
            }
            set
            {
                if (_signature != value)
                {
                    var oldValue = _signature;
                    _signature = value;
                    Validate();
                    FirePropertyChanged(nameof(Signature));
                }

            }
        }

        /// <summary>
        /// Validates the Signature property.
        /// </summary>
        private void ValidateSignature()
        {
            string errorMessage = null;

            SetValidationError(nameof(Signature), errorMessage);
        }

        /// <summary>
        /// Gets or sets the TechnicalName <br/>
        /// The Technical name.
        /// </summary>
        /// <propertyinfo index="11" />
        public string TechnicalName
        {
            get
            {
                return _technicalName;
            }
            set
            {
                if (_technicalName != value)
                {
                    var oldValue = _technicalName;
                    _technicalName = value;
                    Validate();
                    FirePropertyChanged(nameof(TechnicalName));
                }

            }
        }

        /// <summary>
        /// Gets or sets the AccessType.
        /// The access right of the class.
        /// </summary>
        public AccessRight AccessType
        {
            get
            {
                return _accessType;
            }
            set
            {
                if (_accessType != value)
                {
                    var oldValue = _accessType;
                    _accessType = value;
                    Validate();
                    FirePropertyChanged(nameof(AccessType));
                }

            }
        }

        /// <summary>
        /// Validates the TechnicalName property.
        /// </summary>
        private void ValidateTechnicalName()
        {
            string errorMessage = null;

            // Null and empty are reported first; only a non-empty value is checked for spaces.
            if (string.IsNullOrEmpty(_technicalName))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_TechnicalNameIsEmpty");
            }
            else if (_technicalName.Contains(" "))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_WhitespaceIsNotAllowed");
            }

            SetValidationError(nameof(TechnicalName), errorMessage);
        }

        /// <summary>
        /// Validates the AccessType property.
        /// </summary>
        private void ValidateAccessType()
        {
            string errorMessage = null;

            SetValidationError(nameof(AccessType), errorMessage);
        }

        /// <summary>
        /// Gets or sets the TemplateParameterString.
        /// </summary>
        public string TemplateParameterString
        {
            get
            {
                return _templateParameterString;
            }
            set
            {
                if (_templateParameterString != value)
                {
                    var oldValue = _templateParameterString;
                    _templateParameterString = value;
                    Validate();
                    FirePropertyChanged(nameof(TemplateParameterString));
                }

            }
        }

        /// <summary>
        /// Validates the TemplateParameterString property.
        /// </summary>
        private void ValidateTemplateParameterString()
        {
            string errorMessage = null;

            SetValidationError(nameof(TemplateParameterString), errorMessage);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the class is partial.
        /// </summary>
        public bool IsPartial
        {
            get
            {
                return _isPartial;
            }
            set
            {
                if (_isPartial != value)
                {
                    var oldValue = _isPartial;
                    _isPartial = value;
                    Validate();
                    FirePropertyChanged(nameof(IsPartial));
                }

            }
        }

        /// <summary>
        /// Validates the IsPartial property.
        /// </summary>
        private void ValidateIsPartial()
        {
            string errorMessage = null;

            SetValidationError(nameof(IsPartial), errorMessage);
        }

        /// <summary>
        /// Gets or sets the SuperTypes.
        /// </summary>
        public string SuperTypes
        {
            get
            {
                return _superTypes;
            }
            set
            {
                if (_superTypes != value)
                {
                    var oldValue = _superTypes;
                    _superTypes = value;
                    Validate();
                    FirePropertyChanged(nameof(SuperTypes));
                }

            }
        }

        /// <summary>
        /// Validates the SuperTypes property.
        /// </summary>
        private void ValidateSuperTypes()
        {
            string errorMessage = null;

            SetValidationError(nameof(SuperTypes), errorMessage);
        }

        /// <summary>
        /// Gets or sets the Constraints.
        /// </summary>
        public string Constraints
        {
            get
            {
                return _constraints;
            }
            set
            {
                if (_constraints != value)
                {
                    var oldValue = _constraints;
                    _constraints = value;
                    Validate();
                    FirePropertyChanged(nameof(Constraints));
                }

            }
        }

        /// <summary>
        /// Validates the Constraints property.
        /// </summary>
        private void ValidateConstraints()
        {
            string errorMessage = null;

            SetValidationError(nameof(Constraints), errorMessage);
        }

        /// <summary>
        /// Validates the Specifiers property.
        /// </summary>
        private void ValidateSpecifiers()
        {
            string errorMessage = null;

            SetValidationError(nameof(Specifiers), errorMessage);
        }

        /// <summary>
        /// Gets the VisibilityCombination.
        /// The modifier combination for visibilities.
        /// </summary>
        public ModifierCombination VisibilityCombination
        {
            get
            {
                return visibilityCombination;
            }
        }

        /// <summary>
        /// Gets the SpecifierCombination.
        /// The specifier combination.
        /// </summary>
        public ModifierCombination SpecifierCombination
        {
            get
            {
                return specifierCombination;
            }
        }

        /// <summary>
        /// Gets or sets the readonly status.<br/>
        /// Defines readonly status of this property.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // IsReadOnly is the only setter that does not call Validate, and its rule never
                // reports an error anyway.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        /// <summary>
        /// Validates the IsReadOnly property.
        /// </summary>
        private void ValidateIsReadOnly()
        {
            string errorMessage = null;

            SetValidationError(nameof(IsReadOnly), errorMessage);
        }

        /// <summary>
        /// Gets or sets the ElementVariation <br/>
        /// An element variation.
        /// </summary>
        /// <propertyinfo index="24" required="true" />
        public ElementVariationViewModel ElementVariation
        {
            get
            {
                return _elementVariation;
            }
            set
            {
                if (_elementVariation != value)
                {
                    _elementVariation = value;
                    if (_elementVariation != null)
                    {
                        _elementVariation.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(ElementVariation));
                }

            }
        }

        /// <summary>
        /// Validates the ElementVariation property.
        /// </summary>
        private void ValidateElementVariation()
        {
            string errorMessage = null;

            SetValidationError(nameof(ElementVariation), errorMessage);
        }

        /// <summary>
        /// This field is initialized before the constructor body runs, so the read-only wrapper and
        /// the observer always find the collection already created.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

        /// <summary>
        /// Gets the AdditionalChildren children of type <see cref="ViewModel" />. <br/>
        /// Specify any additional children ViewModels which are not contained in [Child] properties.
        /// </summary>
        /// <propertyinfo index="32.01" />
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        /// <summary>
        /// Gets or sets the TabPositionSettings.
        /// </summary>
        /// <propertyinfo index="35" required="true" />
        public string TabPositionSettings
        {
            get
            {
                return _tabPositionSettings;
            }
            set
            {
                if (_tabPositionSettings != value)
                {
                    var oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }

            }
        }

        /// <summary>
        /// Validates the TabPositionSettings property.
        /// </summary>
        private void ValidateTabPositionSettings()
        {
            string errorMessage = null;

            SetValidationError(nameof(TabPositionSettings), errorMessage);
        }

        /// <summary>
        /// Validates the AdditionalChildren property.
        /// </summary>
        private void ValidateAdditionalChildren()
        {
            string errorMessage = null;

            SetValidationError(nameof(AdditionalChildren), errorMessage);
        }

        /// <summary>
        /// Validates the ProcessResultAction property.
        /// </summary>
        private void ValidateProcessResultAction()
        {
            string errorMessage = null;

            SetValidationError(nameof(ProcessResultAction), errorMessage);
        }

        /// <summary>
        /// Gets or sets the DialogSettings <br/>
        /// Includes all settings concerning the dialog.
        /// </summary>
        /// <propertyinfo index="40" required="true" />
        public DialogSettingsViewModel DialogSettings
        {
            get
            {
                return _dialogSettings;
            }
            set
            {
                if (_dialogSettings != value)
                {
                    _dialogSettings = value;
                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(DialogSettings));
                }

            }
        }

        /// <summary>
        /// Validates the DialogSettings property.
        /// </summary>
        private void ValidateDialogSettings()
        {
            string errorMessage = null;

            SetValidationError(nameof(DialogSettings), errorMessage);
        }

        #region IResizableDialogModel Members

        /// <inheritdoc />
        /// <propertymapping mappedproperty="DialogSettings.Width" />
        public long GetCustomWidth()
        {
            // Without dialog settings the width is 0; a caller should treat that as no custom
            // size.
            return DialogSettings?.Width ?? 0;
        }

        /// <inheritdoc />
        /// <propertymapping mappedproperty="DialogSettings.Height" />
        public long GetCustomHeight()
        {
            // Without dialog settings the height is 0, the same fallback as the width.
            return DialogSettings?.Height ?? 0;
        }

        #endregion IResizableDialogModel Members
    }
}
