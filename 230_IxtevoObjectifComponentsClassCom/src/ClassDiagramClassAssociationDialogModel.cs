/*
 * Edits one association between two classes on a class diagram, with each end ("First" and
 * "Second") holding its own cardinality, role name, ordered and unique flags, and a choice between
 * an attribute id and a property id. CopyFromViewData loads the dialog data, then works out each
 * end's navigable and attribute flags from which ids are set, and turns on the standard flag when
 * the end's class has nothing of the chosen kind. CopyToViewData writes the stored values back.
 * Nearly every setter reruns Validate, which refreshes every error key, though only the id and
 * role-name checks can report an error. The preview link is built in the constructor, and
 * PreviewLinkWidth reads and writes the X of its second waypoint.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// ClassDiagramClassAssociationDialogModel is a ViewModel
    /// for the ClassDiagramClassAssociationDialogData ViewData.
    /// </summary>
    [ViewModel(typeof (ClassDiagramClassAssociationDialogData))]
    public class ClassDiagramClassAssociationDialogModel :
        ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Ids picked for each end. Which of the two an end needs depends on its IsAttribute flag,
        /// and validation asks for that id only when the end is navigable and not standard.
        /// </summary>
        private EntityId _firstPropertyId;
        private EntityId _secondPropertyId;
        private EntityId _firstAttributeId;
        private EntityId _secondAttributeId;
        private string _firstCardinality;
        private string _secondCardinality;
        private string _firstRoleName;
        private string _secondRoleName;
        private string _constraints;
        private string _note;
        private bool _firstIsOrdered;
        private bool _firstIsUnique;
        private bool _secondIsOrdered;
        private bool _secondIsUnique;
        private string _name;
        private ElementViewModel _element;
        /// <summary>
        /// Preview link that the constructor creates and PreviewLinkWidth works on, so it is set
        /// before any caller can reach that property.
        /// </summary>
        private ClassDiagramClassAssociationLinkViewModel _temporaryLink;
        private bool _firstIsNavigable;
        private bool _secondIsNavigable;
        /// <summary>
        /// Both ends start in attribute mode. The IsAttribute setters therefore run their
        /// empty-class check only once the value changes away from true.
        /// </summary>
        private bool _firstIsAttribute = true;
        private bool _secondIsAttribute = true;
        private bool _firstIsStandard;
        private bool _secondIsStandard;
        /// <summary>
        /// Kept as plain strings and only moved between the view data and this model. No validation
        /// rule in this class reads them.
        /// </summary>
        private string _firstAttributeIntermediaryId;
        private string _secondAttributeIntermediaryId;
        private string _firstPropertyIntermediaryId;
        private string _secondPropertyIntermediaryId;
        /// <summary>
        /// Child view models for the two ends. The IsAttribute setters, CopyFromViewData and
        /// BuildCopy read or copy their Attributes and ClassProperties.
        /// </summary>
        private ClassDiagramClassViewModel _firstClass;
        private ClassDiagramClassViewModel _secondClass;
        private ElementVariationViewModel _elementVariation;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        #endregion

        #region Construction

        /// <summary>
        /// Builds the preview link at once, so PreviewLinkWidth never reads a missing TemporaryLink
        /// on a newly built instance.
        /// </summary>
        public ClassDiagramClassAssociationDialogModel()
        {
            BuildTemporaryLink();
        }

        #endregion

        #region Properties

        public EntityId FirstPropertyId
        {
            get { return _firstPropertyId; }

            set
            {
                // Unlike the string and bool setters, this stores the value and validates even
                // when nothing changed. Only the change notification depends on the comparison
                // below.
                var oldValue = _firstPropertyId;
                _firstPropertyId = value;
                Validate();

                // Notifies on null to non-null, or when a non-null old id differs ignoring
                // version. If both are null, or both differ only in version, no event is raised,
                // but Validate has already run.
                if ((oldValue == null && _firstPropertyId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_firstPropertyId)))
                {
                    FirePropertyChanged(nameof(FirstPropertyId));
                }
            }
        }

        public EntityId SecondPropertyId
        {
            get { return _secondPropertyId; }

            set
            {
                // Same pattern as FirstPropertyId: store, validate, then notify only for a change
                // that ignores version.
                var oldValue = _secondPropertyId;
                _secondPropertyId = value;
                Validate();

                if ((oldValue == null && _secondPropertyId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_secondPropertyId)))
                {
                    FirePropertyChanged(nameof(SecondPropertyId));
                }
            }
        }

        public EntityId FirstAttributeId
        {
            get { return _firstAttributeId; }

            set
            {
                // Attribute id for the first end. It is checked by ValidateFirstAttributeId and is
                // one of the inputs CopyFromViewData uses to work out FirstIsNavigable.
                var oldValue = _firstAttributeId;
                _firstAttributeId = value;
                Validate();

                if ((oldValue == null && _firstAttributeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_firstAttributeId)))
                {
                    FirePropertyChanged(nameof(FirstAttributeId));
                }
            }
        }

        public EntityId SecondAttributeId
        {
            get { return _secondAttributeId; }

            set
            {
                var oldValue = _secondAttributeId;
                _secondAttributeId = value;
                Validate();

                if ((oldValue == null && _secondAttributeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_secondAttributeId)))
                {
                    FirePropertyChanged(nameof(SecondAttributeId));
                }
            }
        }

        public string FirstCardinality
        {
            get { return _firstCardinality; }

            set
            {
                // An equal value returns early, which skips both Validate and the change event, so
                // assigning the same cardinality again costs nothing.
                if (_firstCardinality == value)
                    return;

                _firstCardinality = value;
                Validate();
                FirePropertyChanged(nameof(FirstCardinality));
            }
        }

        public string SecondCardinality
        {
            get { return _secondCardinality; }

            set
            {
                if (_secondCardinality == value)
                    return;

                _secondCardinality = value;
                Validate();
                FirePropertyChanged(nameof(SecondCardinality));
            }
        }

        public string FirstRoleName
        {
            get { return _firstRoleName; }

            set
            {
                // Role names are checked against the opposite end's flags. After any change,
                // Validate re-checks both names.
                if (_firstRoleName == value)
                    return;

                _firstRoleName = value;
                Validate();
                FirePropertyChanged(nameof(FirstRoleName));
            }
        }

        public string SecondRoleName
        {
            get { return _secondRoleName; }

            set
            {
                if (_secondRoleName == value)
                    return;

                _secondRoleName = value;
                Validate();
                FirePropertyChanged(nameof(SecondRoleName));
            }
        }

        public string Constraints
        {
            get { return _constraints; }

            set
            {
                // Constraints and Note have no rule, but each change still reruns all checks so
                // that errors that depend on other fields stay current.
                if (_constraints == value)
                    return;

                _constraints = value;
                Validate();
                FirePropertyChanged(nameof(Constraints));
            }
        }

        public string Note
        {
            get { return _note; }

            set
            {
                if (_note == value)
                    return;

                _note = value;
                Validate();
                FirePropertyChanged(nameof(Note));
            }
        }

        public bool FirstIsOrdered
        {
            get { return _firstIsOrdered; }

            set
            {
                // The ordered and unique flags are only stored, validated and copied. No rule in
                // this class depends on them.
                if (_firstIsOrdered == value)
                    return;

                _firstIsOrdered = value;
                Validate();
                FirePropertyChanged(nameof(FirstIsOrdered));
            }
        }

        public bool FirstIsUnique
        {
            get { return _firstIsUnique; }

            set
            {
                if (_firstIsUnique == value)
                    return;

                _firstIsUnique = value;
                Validate();
                FirePropertyChanged(nameof(FirstIsUnique));
            }
        }

        public bool SecondIsOrdered
        {
            get { return _secondIsOrdered; }

            set
            {
                if (_secondIsOrdered == value)
                    return;

                _secondIsOrdered = value;
                Validate();
                FirePropertyChanged(nameof(SecondIsOrdered));
            }
        }

        public bool SecondIsUnique
        {
            get { return _secondIsUnique; }

            set
            {
                if (_secondIsUnique == value)
                    return;

                _secondIsUnique = value;
                Validate();
                FirePropertyChanged(nameof(SecondIsUnique));
            }
        }

        public string Name
        {
            get { return _name; }

            set
            {
                // Name is the first value CopyFromViewData assigns, and it goes to and from the
                // view data unchanged.
                if (_name == value)
                    return;

                _name = value;
                Validate();
                FirePropertyChanged(nameof(Name));
            }
        }

        public ElementViewModel Element
        {
            get { return _element; }

            set
            {
                // Makes this model the parent of a newly assigned element. Setting null only
                // clears the field, and the old element is not told anything.
                if (_element == value)
                    return;

                _element = value;
                if (_element != null)
                    _element.SetParentViewModel(this);

                Validate();
                FirePropertyChanged(nameof(Element));
            }
        }

        public ClassDiagramClassAssociationLinkViewModel TemporaryLink
        {
            get { return _temporaryLink; }

            set
            {
                // Changing the preview link neither validates nor touches PreviewLinkWidth's
                // value, which is read from whatever link is current.
                if (_temporaryLink == value)
                    return;

                _temporaryLink = value;
                FirePropertyChanged(nameof(TemporaryLink));
            }
        }

        public bool FirstIsNavigable
        {
            get { return _firstIsNavigable; }

            set
            {
                // Navigability turns on the id checks for this end and the role-name check for the
                // opposite end, so all errors are refreshed.
                if (_firstIsNavigable == value)
                    return;

                _firstIsNavigable = value;
                Validate();
                FirePropertyChanged(nameof(FirstIsNavigable));
            }
        }

        public bool SecondIsNavigable
        {
            get { return _secondIsNavigable; }

            set
            {
                if (_secondIsNavigable == value)
                    return;

                _secondIsNavigable = value;
                Validate();
                FirePropertyChanged(nameof(SecondIsNavigable));
            }
        }

        public bool FirstIsAttribute
        {
            get { return _firstIsAttribute; }

            set
            {
                if (_firstIsAttribute == value)
                    return;

                // The new value is stored before the class check below. A nested FirstIsStandard
                // assignment then validates against the new mode.
                _firstIsAttribute = value;

                // Reads FirstClass without a null check, so FirstClass must be assigned before
                // this flag is changed. Example: switching to attribute mode on a class with 0
                // attributes sets FirstIsStandard to true. That nested setter validates and fires
                // its own event before this one.
                if (_firstIsAttribute)
                {
                    if (FirstClass.Attributes.Count == 0)
                        FirstIsStandard = true;
                }
                else
                {
                    if (FirstClass.ClassProperties.Count == 0)
                        FirstIsStandard = true;
                }

                Validate();
                FirePropertyChanged(nameof(FirstIsAttribute));
            }
        }

        public bool SecondIsAttribute
        {
            get { return _secondIsAttribute; }

            set
            {
                if (_secondIsAttribute == value)
                    return;

                // Mirrors FirstIsAttribute for the second end. SecondClass must already be set,
                // and an empty Attributes or ClassProperties list forces SecondIsStandard to true.
                _secondIsAttribute = value;

                if (_secondIsAttribute)
                {
                    if (SecondClass.Attributes.Count == 0)
                        SecondIsStandard = true;
                }
                else
                {
                    if (SecondClass.ClassProperties.Count == 0)
                        SecondIsStandard = true;
                }

                Validate();
                FirePropertyChanged(nameof(SecondIsAttribute));
            }
        }

        #endregion


        #region Operations

        /// <summary>
        /// The waypoint string gives two points on one horizontal line. Every source, target and
        /// edge label is hidden, so only the line itself shows in the preview.
        /// </summary>
        private void BuildTemporaryLink()
        {
            var viewModel = new ClassDiagramClassAssociationLinkViewModel
            {
                WaypointsAsString = "0,5 200,5", 
                IsSourceLabelVisible = false,
                IsTargetLabelVisible = false,
                IsEdgeLabelVisible = false,
            };

            // Assigned through the property so listeners get a TemporaryLink change notification.
            TemporaryLink = viewModel;
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates all validatable attributes at once.
        /// </summary>
        protected override void Validate()
        {
            // Every key is reset on each call, so an error that no longer applies is removed with
            // null. Because setters call this before FirePropertyChanged, listeners already see
            // the current errors when the event arrives.
            ValidateFirstPropertyId();
            ValidateSecondPropertyId();
            ValidateFirstAttributeId();
            ValidateSecondAttributeId();
            ValidateFirstCardinality();
            ValidateSecondCardinality();
            ValidateFirstRoleName();
            ValidateSecondRoleName();
            ValidateConstraints();
            ValidateNote();
            ValidateFirstIsOrdered();
            ValidateFirstIsUnique();
            ValidateSecondIsOrdered();
            ValidateSecondIsUnique();
            ValidateName();
            ValidateElement();
            ValidateTemporaryLink();
            ValidateFirstIsNavigable();
            ValidateSecondIsNavigable();
            ValidateFirstIsAttribute();
            ValidateSecondIsAttribute();
            ValidateFirstClass();
            ValidateSecondClass();
            ValidateFirstIsStandard();
            ValidateSecondIsStandard();
            ValidateFirstAttributeIntermediaryId();
            ValidateSecondAttributeIntermediaryId();
            ValidateFirstPropertyIntermediaryId();
            ValidateSecondPropertyIntermediaryId();
            ValidatePreviewLinkWidth();
            ValidateElementVariation();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        private void ValidateFirstPropertyId()
        {
            string validationError = null;

            // A property id is required only for a navigable, non-standard end in property mode.
            // Example: navigable true, standard false, attribute false, id null gives the
            // no-property error. Setting standard to true clears it.
            if (FirstIsNavigable && !FirstIsStandard && !FirstIsAttribute && FirstPropertyId == null)
            {
                validationError =
                    LocalizationService.Localize("GenericDialog_Validation_NoPropertySelected");
            }

            SetValidationError(nameof(FirstPropertyId), validationError);
        }

        private void ValidateSecondPropertyId()
        {
            string validationError = null;

            // Same rule as the first end, applied to SecondPropertyId with the second end's flags.
            if (SecondIsNavigable && !SecondIsStandard && !SecondIsAttribute && SecondPropertyId == null)
            {
                validationError =
                    LocalizationService.Localize("GenericDialog_Validation_NoPropertySelected");
            }

            SetValidationError(nameof(SecondPropertyId), validationError);
        }

        private void ValidateFirstAttributeId()
        {
            string validationError = null;

            // The attribute counterpart: navigable, non-standard, attribute mode and no attribute
            // id gives the no-attribute error.
            if (FirstIsNavigable && !FirstIsStandard && FirstIsAttribute && FirstAttributeId == null)
            {
                validationError =
                    LocalizationService.Localize("GenericDialog_Validation_NoAttributeSelected");
            }

            SetValidationError(nameof(FirstAttributeId), validationError);
        }

        private void ValidateSecondAttributeId()
        {
            string validationError = null;

            // Same rule as the first end, applied to SecondAttributeId with the second end's
            // flags.
            if (SecondIsNavigable && !SecondIsStandard && SecondIsAttribute && SecondAttributeId == null)
            {
                validationError =
                    LocalizationService.Localize("GenericDialog_Validation_NoAttributeSelected");
            }

            SetValidationError(nameof(SecondAttributeId), validationError);
        }

        private void ValidateFirstCardinality()
        {
            // Holds no rule: the key is always cleared. Cardinality strings are not parsed or
            // range-checked here.
            string validationError = null;
            SetValidationError(nameof(FirstCardinality), validationError);
        }

        private void ValidateSecondCardinality()
        {
            string validationError = null;
            SetValidationError(nameof(SecondCardinality), validationError);
        }

        private void ValidateFirstRoleName()
        {
            string validationError = null;

            // Cross-end rule: the first role name must be non-blank when the second end is
            // navigable and standard. Example: SecondIsNavigable true, SecondIsStandard true and
            // FirstRoleName "  " gives the error, because whitespace counts as empty.
            if (SecondIsNavigable && SecondIsStandard && string.IsNullOrWhiteSpace(FirstRoleName))
            {
                validationError = LocalizationService.Localize("AggrAsso_ValidationError_RoleNameNotEmpty");
            }

            SetValidationError(nameof(FirstRoleName), validationError);
        }

        private void ValidateSecondRoleName()
        {
            string validationError = null;

            // Mirror of the rule above: FirstIsNavigable and FirstIsStandard together make
            // SecondRoleName required.
            if (FirstIsNavigable && FirstIsStandard && string.IsNullOrWhiteSpace(SecondRoleName))
            {
                validationError = LocalizationService.Localize("AggrAsso_ValidationError_RoleNameNotEmpty");
            }

            SetValidationError(nameof(SecondRoleName), validationError);
        }

        private void ValidateConstraints()
        {
            // Constraints, Note, the ordered and unique flags, and Name all use this form. Each
            // key is set to null, so it never carries an error.
            string validationError = null;
            SetValidationError(nameof(Constraints), validationError);
        }

        private void ValidateNote()
        {
            string validationError = null;
            SetValidationError(nameof(Note), validationError);
        }

        private void ValidateFirstIsOrdered()
        {
            string validationError = null;
            SetValidationError(nameof(FirstIsOrdered), validationError);
        }

        private void ValidateFirstIsUnique()
        {
            string validationError = null;
            SetValidationError(nameof(FirstIsUnique), validationError);
        }

        private void ValidateSecondIsOrdered()
        {
            string validationError = null;
            SetValidationError(nameof(SecondIsOrdered), validationError);
        }

        private void ValidateSecondIsUnique()
        {
            string validationError = null;
            SetValidationError(nameof(SecondIsUnique), validationError);
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateElement()
        {
            // Only clears the Element key. The child's own validity comes in through base IsValid
            // and PropagateDialogValidation, not through this method.
            string validationError = null;
            SetValidationError(nameof(Element), validationError);
        }

        #endregion

        #region Children

        /// <summary>
        /// Adds the four child fields to the base list whether or not they are null, so callers of
        /// this list may receive null entries.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_element);
            children.Add(_firstClass);
            children.Add(_secondClass);
            children.Add(_elementVariation);

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Writes the field directly instead of using the property setter. That skips Validate
            // and FirePropertyChanged during child registration.
            if (propertyName == nameof(Element))
            {
                _element = (ElementViewModel)childViewModel;
            }
            else if (propertyName == nameof(FirstClass))
            {
                _firstClass = (ClassDiagramClassViewModel) childViewModel;
            }
            else if (propertyName == nameof(SecondClass))
            {
                _secondClass = (ClassDiagramClassViewModel) childViewModel;
            }
            else if (propertyName == nameof(ElementVariation))
            {
                _elementVariation = (ElementVariationViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every child, including ones handled by the base class, so any registered
            // child ends up with this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region View Data Handling

        /// <summary>
        /// Order matters here. Plain values load first, then the child view models, and only after
        /// that are the navigable and attribute flags worked out, because the IsAttribute setters
        /// and the checks below read FirstClass and SecondClass. Each assignment validates again,
        /// so only the final state counts.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var dialogData = (ClassDiagramClassAssociationDialogData) viewData;

            Name = dialogData.Name;

            FirstPropertyId = dialogData.FirstPropertyId;
            SecondPropertyId = dialogData.SecondPropertyId;
            FirstAttributeId = dialogData.FirstAttributeId;
            SecondAttributeId = dialogData.SecondAttributeId;

            FirstCardinality = dialogData.FirstCardinality;
            SecondCardinality = dialogData.SecondCardinality;
            FirstRoleName = dialogData.FirstRoleName;
            SecondRoleName = dialogData.SecondRoleName;
            Constraints = dialogData.Constraints;
            Note = dialogData.Note;
            FirstIsOrdered = dialogData.FirstIsOrdered;
            FirstIsUnique = dialogData.FirstIsUnique;
            // The standard flags come from the data first. The code at the end of this method may
            // later turn them on, but never off.
            FirstIsStandard = dialogData.FirstIsStandard;
            SecondIsOrdered = dialogData.SecondIsOrdered;
            SecondIsUnique = dialogData.SecondIsUnique;
            SecondIsStandard = dialogData.SecondIsStandard;

            FirstAttributeIntermediaryId = dialogData.FirstAttributeIntermediaryId;
            FirstPropertyIntermediaryId = dialogData.FirstPropertyIntermediaryId;
            SecondAttributeIntermediaryId = dialogData.SecondAttributeIntermediaryId;
            SecondPropertyIntermediaryId = dialogData.SecondPropertyIntermediaryId;
            TabPositionSettings = dialogData.TabPositionSettings;

            // Reuses or creates the child view model through the factory, keyed to this model. A
            // null in the data leaves the property null.
            Element = dialogData.Element == null
                ? null
                : ViewModelFactory.GetOrCreate<ElementViewModel>(this, dialogData.Element);

            FirstClass = dialogData.FirstClass == null
                ? null
                : ViewModelFactory.GetOrCreate<ClassDiagramClassViewModel>(this, dialogData.FirstClass);

            SecondClass = dialogData.SecondClass == null
                ? null
                : ViewModelFactory.GetOrCreate<ClassDiagramClassViewModel>(this, dialogData.SecondClass);

            ElementVariation = dialogData.ElementVariation == null
                          ? null
                          : ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, dialogData.ElementVariation);

            // Navigability is not stored in the data and is worked out from the ids. Example:
            // attribute id null and property id set gives true, and both null gives false.
            FirstIsNavigable = FirstAttributeId != null || FirstPropertyId != null;
            SecondIsNavigable = SecondAttributeId != null || SecondPropertyId != null;

            // Attribute mode applies when an attribute id is set or the end is not navigable.
            // Example: only a property id set gives navigable true and attribute false. No ids
            // gives navigable false and attribute true.
            FirstIsAttribute = FirstAttributeId != null || !FirstIsNavigable;
            SecondIsAttribute = SecondAttributeId != null || !SecondIsNavigable;

            // Repeats the setter's empty-class check because the setter returns early when the
            // flag keeps its default of true. A class with 0 attributes would otherwise leave the
            // end non-standard.
            if (!FirstIsStandard && FirstIsAttribute && FirstClass.Attributes.Count == 0)
                FirstIsStandard = true;
            if (!FirstIsStandard && !FirstIsAttribute && FirstClass.ClassProperties.Count == 0)
                FirstIsStandard = true;
            if (!SecondIsStandard && SecondIsAttribute && SecondClass.Attributes.Count == 0)
                SecondIsStandard = true;
            if (!SecondIsStandard && !SecondIsAttribute && SecondClass.ClassProperties.Count == 0)
                SecondIsStandard = true;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // The navigable and attribute flags are not written back. The next CopyFromViewData
            // derives them again from which ids are non-null.
            var dialogData = (ClassDiagramClassAssociationDialogData) viewData;

            dialogData.Name = Name;

            dialogData.FirstPropertyId = FirstPropertyId;
            dialogData.SecondPropertyId = SecondPropertyId;
            dialogData.FirstAttributeId = FirstAttributeId;
            dialogData.SecondAttributeId = SecondAttributeId;

            dialogData.FirstCardinality = FirstCardinality;
            dialogData.SecondCardinality = SecondCardinality;
            dialogData.FirstRoleName = FirstRoleName;
            dialogData.SecondRoleName = SecondRoleName;
            dialogData.Constraints = Constraints;
            dialogData.Note = Note;
            dialogData.FirstIsOrdered = FirstIsOrdered;
            dialogData.FirstIsUnique = FirstIsUnique;
            dialogData.FirstIsStandard = FirstIsStandard;
            dialogData.SecondIsOrdered = SecondIsOrdered;
            dialogData.SecondIsUnique = SecondIsUnique;
            dialogData.SecondIsStandard = SecondIsStandard;

            // Each child is turned back into its view data, and a missing child becomes null in
            // the data.
            dialogData.Element = Element == null ? null : Element.GetViewData<ElementViewData>();
            dialogData.FirstClass = FirstClass == null ? null : FirstClass.GetViewData<ClassDiagramClassViewData>();
            dialogData.SecondClass = SecondClass == null ? null : SecondClass.GetViewData<ClassDiagramClassViewData>();
            dialogData.ElementVariation = ElementVariation == null ? null : ElementVariation.GetViewData<ElementVariationViewData>();
            dialogData.TabPositionSettings = TabPositionSettings;

            dialogData.FirstAttributeIntermediaryId = FirstAttributeIntermediaryId;
            dialogData.SecondAttributeIntermediaryId = SecondAttributeIntermediaryId;
            dialogData.FirstPropertyIntermediaryId = FirstPropertyIntermediaryId;
            dialogData.SecondPropertyIntermediaryId = SecondPropertyIntermediaryId;
        }

        /// <summary>
        /// Yields this model's own id and then each of the four end ids that is set, so a null id
        /// is never yielded.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (FirstPropertyId != null)
                yield return FirstPropertyId;
            if (SecondPropertyId != null)
                yield return SecondPropertyId;
            if (FirstAttributeId != null)
                yield return FirstAttributeId;
            if (SecondAttributeId != null)
                yield return SecondAttributeId;
        }

        #endregion
        
        public ClassDiagramClassViewModel FirstClass
        {
            get { return _firstClass; }

            set
            {
                // Same as Element: a non-null class gets this model as its parent, then everything
                // is validated and the change is announced.
                if (_firstClass == value)
                    return;

                _firstClass = value;
                if (_firstClass != null)
                    _firstClass.SetParentViewModel(this);
                
                Validate();
                FirePropertyChanged(nameof(FirstClass));
            }
        }

        public ClassDiagramClassViewModel SecondClass
        {
            get { return _secondClass; }

            set
            {
                if (_secondClass == value)
                    return;

                _secondClass = value;
                if (_secondClass != null)
                    _secondClass.SetParentViewModel(this);
                
                Validate();
                FirePropertyChanged(nameof(SecondClass));
            }
        }

        private void ValidateFirstClass()
        {
            string validationError = null;
            SetValidationError(nameof(FirstClass), validationError);
        }

        private void ValidateSecondClass()
        {
            string validationError = null;
            SetValidationError(nameof(SecondClass), validationError);
        }

        public bool FirstIsStandard
        {
            get { return _firstIsStandard; }

            set
            {
                // The standard flag switches off the id checks for its own end and, together with
                // navigability, switches on the role-name check for the opposite end.
                if (_firstIsStandard == value)
                    return;

                _firstIsStandard = value;
                Validate();
                FirePropertyChanged(nameof(FirstIsStandard));
            }
        }

        public bool SecondIsStandard
        {
            get { return _secondIsStandard; }

            set
            {
                if (_secondIsStandard == value)
                    return;

                _secondIsStandard = value;
                Validate();
                FirePropertyChanged(nameof(SecondIsStandard));
            }
        }

        private void ValidateFirstIsStandard()
        {
            string validationError = null;
            SetValidationError(nameof(FirstIsStandard), validationError);
        }

        private void ValidateSecondIsStandard()
        {
            string validationError = null;
            SetValidationError(nameof(SecondIsStandard), validationError);
        }

        public string FirstAttributeIntermediaryId
        {
            get { return _firstAttributeIntermediaryId; }

            set
            {
                // Stored and announced. Its validator always clears the key.
                if (_firstAttributeIntermediaryId == value)
                    return;

                _firstAttributeIntermediaryId = value;
                Validate();
                FirePropertyChanged(nameof(FirstAttributeIntermediaryId));
            }
        }

        public string SecondAttributeIntermediaryId
        {
            get { return _secondAttributeIntermediaryId; }

            set
            {
                if (_secondAttributeIntermediaryId == value)
                    return;

                _secondAttributeIntermediaryId = value;
                Validate();
                FirePropertyChanged(nameof(SecondAttributeIntermediaryId));
            }
        }

        private void ValidateFirstAttributeIntermediaryId()
        {
            string validationError = null;
            SetValidationError(nameof(FirstAttributeIntermediaryId), validationError);
        }

        private void ValidateSecondAttributeIntermediaryId()
        {
            string validationError = null;
            SetValidationError(nameof(SecondAttributeIntermediaryId), validationError);
        }

        public string FirstPropertyIntermediaryId
        {
            get { return _firstPropertyIntermediaryId; }

            set
            {
                if (_firstPropertyIntermediaryId == value)
                    return;

                _firstPropertyIntermediaryId = value;
                Validate();
                FirePropertyChanged(nameof(FirstPropertyIntermediaryId));
            }
        }

        public string SecondPropertyIntermediaryId
        {
            get { return _secondPropertyIntermediaryId; }

            set
            {
                if (_secondPropertyIntermediaryId == value)
                    return;

                _secondPropertyIntermediaryId = value;
                Validate();
                FirePropertyChanged(nameof(SecondPropertyIntermediaryId));
            }
        }

        private void ValidateFirstPropertyIntermediaryId()
        {
            string validationError = null;
            SetValidationError(nameof(FirstPropertyIntermediaryId), validationError);
        }

        private void ValidateSecondPropertyIntermediaryId()
        {
            string validationError = null;
            SetValidationError(nameof(SecondPropertyIntermediaryId), validationError);
        }

        /// <summary>
        /// Reads and writes index 1 of the preview link's waypoints, which is the second point in
        /// the string built by BuildTemporaryLink.
        /// </summary>
        public double PreviewLinkWidth
        {
            get { return TemporaryLink.WaypointsAsArray[1].X; }

            set
            {
                // Raises only this property's change event. No event is raised for TemporaryLink,
                // and Validate is not called.
                if (TemporaryLink.WaypointsAsArray[1].X != value)
                {
                    TemporaryLink.WaypointsAsArray[1].X = value;
                    FirePropertyChanged(nameof(PreviewLinkWidth));
                }
            }
        }

        /// <summary>
        /// Builds a separate model with the same ids through Init. It gets its own fresh preview
        /// link from the constructor, and each assignment below validates the copy.
        /// </summary>
        public ClassDiagramClassAssociationDialogModel BuildCopy()
        {
            var copy = new ClassDiagramClassAssociationDialogModel();
            copy.Init(EntityId, OwnerEntityId);

            // The classes are copied first because the IsAttribute setters further down read their
            // Attributes and ClassProperties.
            copy.FirstClass = FirstClass.BuildCopy();
            copy.SecondClass = SecondClass.BuildCopy();

            copy.FirstPropertyId = FirstPropertyId;
            copy.SecondPropertyId = SecondPropertyId;
            copy.FirstAttributeId = FirstAttributeId;
            copy.SecondAttributeId = SecondAttributeId;

            copy.Name = Name;
            copy.FirstCardinality = FirstCardinality;
            copy.SecondCardinality = SecondCardinality;
            copy.FirstRoleName = FirstRoleName;
            copy.SecondRoleName = SecondRoleName;
            copy.Constraints = Constraints;
            copy.Note = Note;
            copy.FirstIsOrdered = FirstIsOrdered;
            copy.FirstIsUnique = FirstIsUnique;
            copy.SecondIsOrdered = SecondIsOrdered;
            copy.SecondIsUnique = SecondIsUnique;

            // Navigability is copied before attribute mode. The attribute-mode setter may force
            // IsStandard to true, so IsStandard is assigned last to restore the source's exact
            // value.
            copy.FirstIsNavigable = FirstIsNavigable;
            copy.SecondIsNavigable = SecondIsNavigable;
            copy.FirstIsAttribute = FirstIsAttribute;
            copy.SecondIsAttribute = SecondIsAttribute;
            copy.FirstIsStandard = FirstIsStandard;
            copy.SecondIsStandard = SecondIsStandard;

            return copy;
        }

        private void ValidateTemporaryLink()
        {
            // The preview link has no rule, so its key is always cleared.
            string validationError = null;

            SetValidationError(nameof(TemporaryLink), validationError);
        }
        
        private void ValidateFirstIsNavigable()
        {
            // The navigable and attribute flags take part in the id and role-name rules, but their
            // own keys never carry an error.
            string validationError = null;

            SetValidationError(nameof(FirstIsNavigable), validationError);
        }
        
        private void ValidateSecondIsNavigable()
        {
            string validationError = null;

            SetValidationError(nameof(SecondIsNavigable), validationError);
        }
        
        private void ValidateFirstIsAttribute()
        {
            string validationError = null;

            SetValidationError(nameof(FirstIsAttribute), validationError);
        }
        
        private void ValidateSecondIsAttribute()
        {
            string validationError = null;

            SetValidationError(nameof(SecondIsAttribute), validationError);
        }

        private void ValidatePreviewLinkWidth()
        {
            // PreviewLinkWidth is reset here even though its setter never calls Validate.
            string validationError = null;

            SetValidationError(nameof(PreviewLinkWidth), validationError);
        }

        public ElementVariationViewModel ElementVariation
        {
            get { return _elementVariation; }

            set
            {
                // Same parenting, validation and notification pattern as the other child
                // properties.
                if (_elementVariation == value)
                    return;

                _elementVariation = value;
                if (_elementVariation != null)
                    _elementVariation.SetParentViewModel(this);
                
                Validate();
                FirePropertyChanged(nameof(ElementVariation));
            }
        }

        private void ValidateElementVariation()
        {
            string validationError = null;
            SetValidationError(nameof(ElementVariation), validationError);
        }

        /// <summary>
        /// An opaque string copied to and from the view data. Nothing in this class reads it.
        /// </summary>
        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }

            set
            {
                if (_tabPositionSettings == value)
                    return;

                _tabPositionSettings = value;
                Validate();
                FirePropertyChanged(nameof(TabPositionSettings));
            }
        }

        private void ValidateTabPositionSettings()
        {
            string validationError = null;
            SetValidationError(nameof(TabPositionSettings), validationError);
        }


        /// <summary>
        /// Hides the base IsValid with new, so only calls made through this type run
        /// PropagateDialogValidation before reading the result. A call through a base-typed
        /// reference skips that step.
        /// </summary>
        public new bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// Reads the base validity without the propagation step that IsValid performs first.
        /// </summary>
        public bool SelfAndChildrenAreValid => base.IsValid;
        
        public bool IsReadOnly
        {
            get { return _isReadOnly; }

            // Changes are announced but not validated, and no other member in this class reads the
            // flag.
            set
            {
                if (_isReadOnly == value)
                    return;

                _isReadOnly = value;
                FirePropertyChanged(nameof(IsReadOnly));
            }
        }
        
        private void ValidateIsReadOnly()
        {
            // Always clears the key. Being read-only never produces a validation error.
            string validationError = null;
            SetValidationError(nameof(IsReadOnly), validationError);
        }
    }
}
