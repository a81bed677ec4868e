/*
 * Holds the editable state of a dialog for an aggregation between two classes: a container end and
 * a part end, each with cardinality, role name, ordering, uniqueness and navigability, plus a
 * choice between a standard end and a selected attribute or property. CopyFromViewData loads a
 * ClassDiagramAggregationDialogData, derives the navigable and attribute flags from which ids are
 * present, and falls back to the standard end when the class lacks the chosen kind of member.
 * CopyToViewData writes the fields back to that data. Most setters store the value, re-run the
 * whole Validate pass and then raise a change event, so every cross-field rule is recomputed after
 * any edit. BuildCopy makes a separate model from the current state, and the children and observe
 * overrides link the class and element view models and the selected ids into the framework.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// The attribute pairs this model with ClassDiagramAggregationDialogData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to; an argument that is not that
    /// type makes those casts throw InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ClassDiagramAggregationDialogData))]
    public class ClassDiagramAggregationDialogModel : ValidatingViewModel
    {
        #region constructors
        /// <summary>
        /// Every new instance, including the one BuildCopy creates, builds its own temporary link,
        /// so a copy never shares the link object of its source.
        /// </summary>
        public ClassDiagramAggregationDialogModel()
        {
            BuildTemporaryLink();
        }

        /// <summary>
        /// The link gets a waypoint string of two coordinate pairs and has its source, target and
        /// edge labels hidden. It is assigned through the TemporaryLink property, so a change event
        /// is raised, but no Validate runs because that setter does not call it.
        /// </summary>
        private void BuildTemporaryLink()
        {
            var link = new ClassAggregationLinkViewModel { WaypointsAsString = "0,5 200,5" };
            link.IsSourceLabelVisible = false;
            link.IsTargetLabelVisible = false;
            link.IsEdgeLabelVisible = false;

            TemporaryLink = link;
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// The string properties compare with the C# string operator, so only a change of text by
        /// value runs Validate and raises the event; null and empty count as different values, so
        /// switching between them still fires.
        /// </summary>
        private string _containerCardinality;

        /// <summary>
        /// Free text with no rule of its own: ValidateContainerCardinality always clears its error
        /// key.
        /// </summary>
        public string ContainerCardinality
        {
            get { return _containerCardinality; }
            set
            {
                if (_containerCardinality != value)
                {
                    var oldValue = _containerCardinality;
                    _containerCardinality = value;
                    Validate();
                    FirePropertyChanged("ContainerCardinality");
                }
            }
        }

        private string _partCardinality;

        public string PartCardinality
        {
            get { return _partCardinality; }
            set
            {
                if (_partCardinality != value)
                {
                    var oldValue = _partCardinality;
                    _partCardinality = value;
                    Validate();
                    FirePropertyChanged("PartCardinality");
                }
            }
        }

        private string _containerRoleName;

        /// <summary>
        /// Whether this may be blank is decided by ValidateContainerRoleName, which looks at the
        /// part end's navigable and standard flags, not the container's.
        /// </summary>
        public string ContainerRoleName
        {
            get { return _containerRoleName; }
            set
            {
                if (_containerRoleName != value)
                {
                    var oldValue = _containerRoleName;
                    _containerRoleName = value;
                    Validate();
                    FirePropertyChanged("ContainerRoleName");
                }
            }
        }

        private string _partRoleName;

        /// <summary>
        /// Checked by ValidatePartRoleName, which looks at the container end's flags; so editing
        /// ContainerIsNavigable or ContainerIsStandard can add or clear this property's error.
        /// </summary>
        public string PartRoleName
        {
            get { return _partRoleName; }
            set
            {
                if (_partRoleName != value)
                {
                    var oldValue = _partRoleName;
                    _partRoleName = value;
                    Validate();
                    FirePropertyChanged("PartRoleName");
                }
            }
        }

        private string _constraints;

        public string Constraints
        {
            get { return _constraints; }
            set
            {
                if (_constraints != value)
                {
                    var oldValue = _constraints;
                    _constraints = value;
                    Validate();
                    FirePropertyChanged("Constraints");
                }
            }
        }

        /// <summary>
        /// Stored and copied in every direction, but no validation rule or other setter reads it.
        /// </summary>
        private bool _composition;

        public bool Composition
        {
            get { return _composition; }
            set
            {
                if (_composition != value)
                {
                    var oldValue = _composition;
                    _composition = value;
                    Validate();
                    FirePropertyChanged("Composition");
                }
            }
        }

        private string _note;

        public string Note
        {
            get { return _note; }
            set
            {
                if (_note != value)
                {
                    var oldValue = _note;
                    _note = value;
                    Validate();
                    FirePropertyChanged("Note");
                }
            }
        }

        private bool _containerIsOrdered;

        /// <summary>
        /// The ordered and unique flags for both ends follow the same guarded pattern and have no
        /// rule beyond clearing their own error key.
        /// </summary>
        public bool ContainerIsOrdered
        {
            get { return _containerIsOrdered; }
            set
            {
                if (_containerIsOrdered != value)
                {
                    var oldValue = _containerIsOrdered;
                    _containerIsOrdered = value;
                    Validate();
                    FirePropertyChanged("ContainerIsOrdered");
                }
            }
        }

        private bool _containerIsUnique;

        public bool ContainerIsUnique
        {
            get { return _containerIsUnique; }
            set
            {
                if (_containerIsUnique != value)
                {
                    var oldValue = _containerIsUnique;
                    _containerIsUnique = value;
                    Validate();
                    FirePropertyChanged("ContainerIsUnique");
                }
            }
        }

        private bool _partIsOrdered;

        public bool PartIsOrdered
        {
            get { return _partIsOrdered; }
            set
            {
                if (_partIsOrdered != value)
                {
                    var oldValue = _partIsOrdered;
                    _partIsOrdered = value;
                    Validate();
                    FirePropertyChanged("PartIsOrdered");
                }
            }
        }

        private bool _partIsUnique;

        public bool PartIsUnique
        {
            get { return _partIsUnique; }
            set
            {
                if (_partIsUnique != value)
                {
                    var oldValue = _partIsUnique;
                    _partIsUnique = value;
                    Validate();
                    FirePropertyChanged("PartIsUnique");
                }
            }
        }

        /// <summary>
        /// Name is loaded first in CopyFromViewData and carries no validation rule.
        /// </summary>
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Unlike the string and bool setters, the id setters always store the value and run
        /// Validate, even when the same id is assigned again; only the change event is gated.
        /// </summary>
        private EntityId _partPropertyId;

        public EntityId PartPropertyId
        {
            get { return _partPropertyId; }
            set
            {
                var oldValue = _partPropertyId;
                _partPropertyId = value;

                Validate();

                // The event fires when the id goes from null to non-null, or when the old id is
                // non-null and EqualsIgnoreVersion reports it differs from the new one. Example:
                // null then null fires nothing; null then an id fires; an id then an id that
                // EqualsIgnoreVersion treats as equal stores the new object without an event.
                if ((oldValue == null && _partPropertyId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_partPropertyId)))
                {
                    FirePropertyChanged("PartPropertyId");
                }

            }
        }

        private EntityId _containerPropertyId;

        public EntityId ContainerPropertyId
        {
            get { return _containerPropertyId; }
            set
            {
                var oldValue = _containerPropertyId;
                _containerPropertyId = value;

                Validate();

                if ((oldValue == null && _containerPropertyId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_containerPropertyId)))
                {
                    FirePropertyChanged("ContainerPropertyId");
                }

            }
        }

        private EntityId _containerAttributeId;

        public EntityId ContainerAttributeId
        {
            get { return _containerAttributeId; }
            set
            {
                var oldValue = _containerAttributeId;
                _containerAttributeId = value;

                Validate();

                if ((oldValue == null && _containerAttributeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_containerAttributeId)))
                {
                    FirePropertyChanged("ContainerAttributeId");
                }

            }
        }

        private EntityId _partAttributeId;

        public EntityId PartAttributeId
        {
            get { return _partAttributeId; }
            set
            {
                var oldValue = _partAttributeId;
                _partAttributeId = value;

                Validate();

                if ((oldValue == null && _partAttributeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_partAttributeId)))
                {
                    FirePropertyChanged("PartAttributeId");
                }

            }
        }

        /// <summary>
        /// Compared by reference, and unlike most setters it runs no Validate;
        /// ValidateTemporaryLink only ever clears its key.
        /// </summary>
        private ClassAggregationLinkViewModel _temporaryLink;

        public ClassAggregationLinkViewModel TemporaryLink
        {
            get { return _temporaryLink; }
            set
            {
                if (_temporaryLink != value)
                {
                    _temporaryLink = value;
                    FirePropertyChanged("TemporaryLink");
                }
            }
        }

        /// <summary>
        /// Not read from or written to the view data: CopyFromViewData derives it from whether
        /// either container id is set. It switches on the container id rules and on the
        /// PartRoleName requirement.
        /// </summary>
        private bool _containerIsNavigable;

        public bool ContainerIsNavigable
        {
            get { return _containerIsNavigable; }
            set
            {
                if (_containerIsNavigable != value)
                {
                    _containerIsNavigable = value;
                    Validate();
                    FirePropertyChanged("ContainerIsNavigable");
                }
            }
        }

        /// <summary>
        /// Derived in CopyFromViewData from the two part ids; it gates the part id rules and the
        /// ContainerRoleName requirement.
        /// </summary>
        private bool _partIsNavigable;

        public bool PartIsNavigable
        {
            get { return _partIsNavigable; }
            set
            {
                if (_partIsNavigable != value)
                {
                    _partIsNavigable = value;
                    Validate();
                    FirePropertyChanged("PartIsNavigable");
                }
            }
        }

        /// <summary>
        /// Defaults to true, so attribute mode is the starting choice; in CopyFromViewData a
        /// derived value of true leaves the setter body unrun, which is why that method repeats the
        /// standard fallback itself.
        /// </summary>
        private bool _containerIsAttribute = true;

        public bool ContainerIsAttribute
        {
            get { return _containerIsAttribute; }
            set
            {
                if (_containerIsAttribute != value)
                {
                    _containerIsAttribute = value;

                    // Switching to attributes when the container class has none, or to properties
                    // when it has none, forces the end to standard so it does not stay on an empty
                    // choice. ContainerClass is read here, so it must be assigned before this flag
                    // changes; BuildCopy and CopyFromViewData both set the classes first. Example:
                    // true to false with ClassProperties.Count 0 sets ContainerIsStandard true,
                    // whose own Validate and event run before this setter's.
                    if (_containerIsAttribute)
                    {
                        if (ContainerClass.Attributes.Count == 0)
                            ContainerIsStandard = true;
                    }
                    else
                    {
                        if (ContainerClass.ClassProperties.Count == 0)
                            ContainerIsStandard = true;
                    }
                    // The validation that depends on this flag is re-run here, after any fallback.
                    Validate();
                    FirePropertyChanged("ContainerIsAttribute");
                }
            }
        }

        /// <summary>
        /// Same default and fallback as ContainerIsAttribute, applied to PartClass.
        /// </summary>
        private bool _partIsAttribute = true;

        public bool PartIsAttribute
        {
            get { return _partIsAttribute; }
            set
            {
                if (_partIsAttribute != value)
                {
                    _partIsAttribute = value;

                    // Example: switching to attributes while PartClass.Attributes.Count is 0
                    // forces PartIsStandard true before the Validate below; a class with at least
                    // one attribute leaves PartIsStandard as it was.
                    if (_partIsAttribute)
                    {
                        if (PartClass.Attributes.Count == 0)
                            PartIsStandard = true;
                    }
                    else
                    {
                        if (PartClass.ClassProperties.Count == 0)
                            PartIsStandard = true;
                    }
                    Validate();
                    FirePropertyChanged("PartIsAttribute");
                }
            }
        }

        #endregion properties

        #region validate

        /// <summary>
        /// Each check computes a message or null and passes it to SetValidationError under the
        /// property name, so a null clears any earlier error for that key. All checks run on every
        /// change because rules cross properties: editing PartIsStandard, for example, can add or
        /// clear the ContainerRoleName error. Only six checks can produce a message, the two
        /// role-name checks and the four id checks; the rest always clear their key.
        /// </summary>
        protected override void Validate()
        {
            ValidateContainerCardinality();
            ValidatePartCardinality();
            ValidateContainerRoleName();
            ValidatePartRoleName();
            ValidateConstraints();
            ValidateComposition();
            ValidateNote();
            ValidateContainerIsOrdered();
            ValidateContainerIsUnique();
            ValidatePartIsOrdered();
            ValidatePartIsUnique();
            ValidateName();
            ValidatePartPropertyId();
            ValidateContainerPropertyId();
            ValidateContainerAttributeId();
            ValidatePartAttributeId();
            ValidateTemporaryLink();
            ValidateContainerIsNavigable();
            ValidatePartIsNavigable();
            ValidateContainerIsAttribute();
            ValidatePartIsAttribute();
            ValidateContainerIsStandard();
            ValidatePartIsStandard();
            ValidateElement();
            ValidateContainerAttributeIntermediaryId();
            ValidatePartAttributeIntermediaryId();
            ValidateContainerPropertyIntermediaryId();
            ValidatePartPropertyIntermediaryId();
            ValidateContainerClass();
            ValidatePartClass();
            ValidateElementVariation();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// Cardinality text is not parsed or range-checked here; the error key is always cleared.
        /// </summary>
        private void ValidateContainerCardinality()
        {
            var errorMessage = (string)null;

            SetValidationError("ContainerCardinality", errorMessage);
        }

        private void ValidatePartCardinality()
        {
            var errorMessage = (string)null;

            SetValidationError("PartCardinality", errorMessage);
        }

        /// <summary>
        /// The container role name is required only when the part end is both navigable and
        /// standard, and whitespace-only text counts as empty. Example: PartIsNavigable true,
        /// PartIsStandard true, ContainerRoleName "  " gives the localized RoleNameNotEmpty error
        /// on ContainerRoleName; if either flag is false, any value passes, null included.
        /// </summary>
        private void ValidateContainerRoleName()
        {
            var errorMessage = (string)null;

            if (PartIsNavigable && PartIsStandard)
            {
                if (string.IsNullOrWhiteSpace(ContainerRoleName))
                    errorMessage = LocalizationService.Localize("AggrAsso_ValidationError_RoleNameNotEmpty");
            }

            SetValidationError("ContainerRoleName", errorMessage);
        }

        /// <summary>
        /// Mirror of the rule above: the part role name is required only when the container end is
        /// navigable and standard.
        /// </summary>
        private void ValidatePartRoleName()
        {
            var errorMessage = (string)null;

            if (ContainerIsNavigable && ContainerIsStandard)
            {
                if (string.IsNullOrWhiteSpace(PartRoleName))
                    errorMessage = LocalizationService.Localize("AggrAsso_ValidationError_RoleNameNotEmpty");
            }

            SetValidationError("PartRoleName", errorMessage);
        }

        private void ValidateConstraints()
        {
            var errorMessage = (string)null;

            SetValidationError("Constraints", errorMessage);
        }

        private void ValidateComposition()
        {
            var errorMessage = (string)null;

            SetValidationError("Composition", errorMessage);
        }

        private void ValidateNote()
        {
            var errorMessage = (string)null;

            SetValidationError("Note", errorMessage);
        }

        private void ValidateContainerIsOrdered()
        {
            var errorMessage = (string)null;

            SetValidationError("ContainerIsOrdered", errorMessage);
        }

        private void ValidateContainerIsUnique()
        {
            var errorMessage = (string)null;

            SetValidationError("ContainerIsUnique", errorMessage);
        }

        private void ValidatePartIsOrdered()
        {
            var errorMessage = (string)null;

            SetValidationError("PartIsOrdered", errorMessage);
        }

        private void ValidatePartIsUnique()
        {
            var errorMessage = (string)null;

            SetValidationError("PartIsUnique", errorMessage);
        }

        private void ValidateName()
        {
            var errorMessage = (string)null;

            SetValidationError("Name", errorMessage);
        }

        /// <summary>
        /// The four id checks split by end and by the IsAttribute flag: for a navigable,
        /// non-standard end exactly one id is required, the property id when IsAttribute is false
        /// and the attribute id when it is true. A standard or non-navigable end needs neither.
        /// </summary>
        private void ValidatePartPropertyId()
        {
            var errorMessage = (string)null;

            if (PartIsNavigable && !PartIsStandard && !PartIsAttribute)
            {
                if (PartPropertyId == null)
                {
                    errorMessage = LocalizationService.Localize("GenericDialog_Validation_NoPropertySelected");
                }
            }

            SetValidationError("PartPropertyId", errorMessage);
        }

        /// <summary>
        /// Example: ContainerIsNavigable true, ContainerIsStandard false, ContainerIsAttribute
        /// false and ContainerPropertyId null give NoPropertySelected on ContainerPropertyId, while
        /// ValidateContainerAttributeId clears its key because attribute mode is off.
        /// </summary>
        private void ValidateContainerPropertyId()
        {
            var errorMessage = (string)null;

            if (ContainerIsNavigable && !ContainerIsStandard && !ContainerIsAttribute)
            {
                if (ContainerPropertyId == null)
                {
                    errorMessage = LocalizationService.Localize("GenericDialog_Validation_NoPropertySelected");
                }
            }

            SetValidationError("ContainerPropertyId", errorMessage);
        }

        /// <summary>
        /// Requires an attribute selection only in attribute mode of a navigable, non-standard
        /// container end; an attribute id left over while in property mode is not checked.
        /// </summary>
        private void ValidateContainerAttributeId()
        {
            var errorMessage = (string)null;

            if (ContainerIsNavigable && !ContainerIsStandard && ContainerIsAttribute)
            {
                if (ContainerAttributeId == null)
                {
                    errorMessage = LocalizationService.Localize("GenericDialog_Validation_NoAttributeSelected");
                }
            }

            SetValidationError("ContainerAttributeId", errorMessage);
        }

        /// <summary>
        /// Part-side twin of the container attribute rule, using the NoAttributeSelected message.
        /// </summary>
        private void ValidatePartAttributeId()
        {
            var errorMessage = (string)null;

            if (PartIsNavigable && !PartIsStandard && PartIsAttribute)
            {
                if (PartAttributeId == null)
                {
                    errorMessage = LocalizationService.Localize("GenericDialog_Validation_NoAttributeSelected");
                }
            }

            SetValidationError("PartAttributeId", errorMessage);
        }

        #endregion validate

        #region copy

        /// <summary>
        /// Every assignment goes through its setter, so Validate runs after each changed field and
        /// errors seen during loading reflect a partly loaded state; the last pass reflects all
        /// fields. The standard flags and ids are loaded before the classes, and the navigable and
        /// attribute flags are derived last rather than read from the data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var dialogData = (ClassDiagramAggregationDialogData)viewData;

            Name = dialogData.Name;
            ContainerCardinality = dialogData.ContainerCardinality;
            PartCardinality = dialogData.PartCardinality;
            ContainerRoleName = dialogData.ContainerRoleName;
            PartRoleName = dialogData.PartRoleName;
            Constraints = dialogData.Constraints;
            Composition = dialogData.Composition;
            Note = dialogData.Note;
            ContainerIsOrdered = dialogData.ContainerIsOrdered;
            ContainerIsUnique = dialogData.ContainerIsUnique;
            PartIsOrdered = dialogData.PartIsOrdered;
            PartIsUnique = dialogData.PartIsUnique;
            ContainerIsStandard = dialogData.ContainerIsStandard;
            PartIsStandard = dialogData.PartIsStandard;
            PartPropertyId = dialogData.PartPropertyId;
            ContainerPropertyId = dialogData.ContainerPropertyId;
            ContainerAttributeId = dialogData.ContainerAttributeId;
            PartAttributeId = dialogData.PartAttributeId;
            ContainerAttributeIntermediaryId = dialogData.ContainerAttributeIntermediaryId;
            PartAttributeIntermediaryId = dialogData.PartAttributeIntermediaryId;
            ContainerPropertyIntermediaryId = dialogData.ContainerPropertyIntermediaryId;
            PartPropertyIntermediaryId = dialogData.PartPropertyIntermediaryId;
            TabPositionSettings = dialogData.TabPositionSettings;

            // Child view models come from ViewModelFactory.GetOrCreate with this model as owner; a
            // null data object leaves the child null.
            Element = dialogData.Element == null ? null :
                ViewModelFactory.GetOrCreate<ElementViewModel>(this, dialogData.Element);

            ContainerClass = dialogData.ContainerClass == null ? null :
                ViewModelFactory.GetOrCreate<ClassDiagramClassViewModel>(this, dialogData.ContainerClass);

            PartClass = dialogData.PartClass == null ? null :
                ViewModelFactory.GetOrCreate<ClassDiagramClassViewModel>(this, dialogData.PartClass);

            ElementVariation = dialogData.ElementVariation == null ? null :
                ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, dialogData.ElementVariation);

            // An end counts as navigable when it has either an attribute id or a property id.
            // Example: ContainerAttributeId null and ContainerPropertyId set give
            // ContainerIsNavigable true.
            ContainerIsNavigable = ContainerAttributeId != null || ContainerPropertyId != null;
            PartIsNavigable = PartAttributeId != null || PartPropertyId != null;

            // Attribute mode holds when an attribute id exists or the end is not navigable, so
            // only a navigable end with just a property id ends in property mode. Continuing the
            // example, ContainerIsAttribute becomes false, and its setter reads ContainerClass,
            // which was assigned above.
            ContainerIsAttribute = ContainerAttributeId != null || !ContainerIsNavigable;
            PartIsAttribute = PartAttributeId != null || !PartIsNavigable;

            // These checks repeat the setter's fallback for the case the setter skips, when the
            // derived flag already equals its current value. Example: ContainerIsAttribute still
            // true by default, ContainerIsStandard false from the data and a container class with
            // zero attributes force ContainerIsStandard true here. Each check reads its class
            // whenever that end is not standard.
            if (!ContainerIsStandard && ContainerIsAttribute && ContainerClass.Attributes.Count == 0)
                ContainerIsStandard = true;

            if (!ContainerIsStandard && !ContainerIsAttribute && ContainerClass.ClassProperties.Count == 0)
                ContainerIsStandard = true;

            if (!PartIsStandard && PartIsAttribute && PartClass.Attributes.Count == 0)
                PartIsStandard = true;

            if (!PartIsStandard && !PartIsAttribute && PartClass.ClassProperties.Count == 0)
                PartIsStandard = true;
        }

        /// <summary>
        /// Writes the dialog state back into the same data type; the navigable and attribute flags,
        /// IsReadOnly and TemporaryLink are not written, the first two being rebuilt from the ids
        /// on the next load. The four ids are written as they stand, whatever the navigable and
        /// attribute flags are.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var dialogData = (ClassDiagramAggregationDialogData)viewData;

            dialogData.Name = Name;
            dialogData.ContainerCardinality = ContainerCardinality;
            dialogData.PartCardinality = PartCardinality;
            dialogData.ContainerRoleName = ContainerRoleName;
            dialogData.PartRoleName = PartRoleName;
            dialogData.Constraints = Constraints;
            dialogData.Composition = Composition;
            dialogData.Note = Note;
            dialogData.ContainerIsOrdered = ContainerIsOrdered;
            dialogData.ContainerIsUnique = ContainerIsUnique;
            dialogData.PartIsOrdered = PartIsOrdered;
            dialogData.PartIsUnique = PartIsUnique;
            dialogData.ContainerIsStandard = ContainerIsStandard;
            dialogData.PartIsStandard = PartIsStandard;
            dialogData.PartPropertyId = PartPropertyId;
            dialogData.ContainerPropertyId = ContainerPropertyId;
            dialogData.ContainerAttributeId = ContainerAttributeId;
            dialogData.PartAttributeId = PartAttributeId;

            // Each child is converted back with GetViewData into its own data type; a null child
            // writes null.
            dialogData.Element = Element == null ? null : Element.GetViewData<ElementViewData>();
            dialogData.ContainerClass = ContainerClass == null ? null : ContainerClass.GetViewData<ClassDiagramClassViewData>();
            dialogData.PartClass = PartClass == null ? null : PartClass.GetViewData<ClassDiagramClassViewData>();
            dialogData.ElementVariation = ElementVariation == null ? null : ElementVariation.GetViewData<ElementVariationViewData>();
            dialogData.TabPositionSettings = TabPositionSettings;

            dialogData.ContainerAttributeIntermediaryId = ContainerAttributeIntermediaryId;
            dialogData.PartAttributeIntermediaryId = PartAttributeIntermediaryId;
            dialogData.ContainerPropertyIntermediaryId = ContainerPropertyIntermediaryId;
            dialogData.PartPropertyIntermediaryId = PartPropertyIntermediaryId;
        }

        #endregion copy

        #region observe

        /// <summary>
        /// A lazy iterator yielding the model's own EntityId and each of the four selected ids,
        /// skipping nulls; with nothing selected it yields at most the model's own id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (PartPropertyId != null)
                yield return PartPropertyId;

            if (ContainerPropertyId != null)
                yield return ContainerPropertyId;

            if (ContainerAttributeId != null)
                yield return ContainerAttributeId;

            if (PartAttributeId != null)
                yield return PartAttributeId;
        }

        #endregion observe

        #region children

        /// <summary>
        /// Appends the four child view models to the base list in a fixed order: element, container
        /// class, part class, element variation.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            result.Add(_element);

            result.Add(_containerClass);
            result.Add(_partClass);
            result.Add(_elementVariation);

            return result;
        }

        /// <summary>
        /// Routes a child by property name straight into its backing field, bypassing the public
        /// setter, so no Validate pass and no change event happen here. Names other than the four
        /// go to the base implementation, and in every branch the child then gets this model as its
        /// parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementViewModel)childViewModel;
            }
            else if (propertyName == "ContainerClass")
            {
                _containerClass = (ClassDiagramClassViewModel)childViewModel;
            }
            else if (propertyName == "PartClass")
            {
                _partClass = (ClassDiagramClassViewModel)childViewModel;
            }
            else if (propertyName == "ElementVariation")
            {
                _elementVariation = (ElementVariationViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion children

        /// <summary>
        /// A standard end needs no attribute or property selection; with navigability it makes the
        /// opposite end's role name required. Besides direct edits, the IsAttribute setters and
        /// CopyFromViewData can force it to true.
        /// </summary>
        private bool _containerIsStandard;

        public bool ContainerIsStandard
        {
            get { return _containerIsStandard; }
            set
            {
                if (_containerIsStandard != value)
                {
                    var oldValue = _containerIsStandard;
                    _containerIsStandard = value;
                    Validate();
                    FirePropertyChanged("ContainerIsStandard");
                }
            }
        }

        /// <summary>
        /// Part-side twin of ContainerIsStandard: with PartIsNavigable it makes ContainerRoleName
        /// required, and it switches off the part id rules.
        /// </summary>
        private bool _partIsStandard;

        public bool PartIsStandard
        {
            get { return _partIsStandard; }
            set
            {
                if (_partIsStandard != value)
                {
                    var oldValue = _partIsStandard;
                    _partIsStandard = value;
                    Validate();
                    FirePropertyChanged("PartIsStandard");
                }
            }
        }

        private void ValidateContainerIsStandard()
        {
            var errorMessage = (string)null;

            SetValidationError("ContainerIsStandard", errorMessage);
        }

        private void ValidatePartIsStandard()
        {
            var errorMessage = (string)null;

            SetValidationError("PartIsStandard", errorMessage);
        }

        #region element

        private ElementViewModel _element;

        /// <summary>
        /// A new non-null element gets this model as its parent; the previous element's parent is
        /// not changed here.
        /// </summary>
        public ElementViewModel Element
        {
            get { return _element; }
            set
            {
                if (_element != value)
                {
                    _element = value;
                    if (_element != null)
                        _element.SetParentViewModel(this);

                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        private void ValidateElement()
        {
            var errorMessage = (string)null;

            SetValidationError("Element", errorMessage);
        }

        #endregion element

        /// <summary>
        /// The four intermediary ids are plain strings with no rule; they round-trip through
        /// CopyFromViewData and CopyToViewData but BuildCopy leaves them at their defaults.
        /// </summary>
        private string _containerAttributeIntermediaryId;

        public string ContainerAttributeIntermediaryId
        {
            get { return _containerAttributeIntermediaryId; }
            set
            {
                if (_containerAttributeIntermediaryId != value)
                {
                    var oldValue = _containerAttributeIntermediaryId;
                    _containerAttributeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("ContainerAttributeIntermediaryId");
                }
            }
        }

        private string _partAttributeIntermediaryId;

        public string PartAttributeIntermediaryId
        {
            get { return _partAttributeIntermediaryId; }
            set
            {
                if (_partAttributeIntermediaryId != value)
                {
                    var oldValue = _partAttributeIntermediaryId;
                    _partAttributeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("PartAttributeIntermediaryId");
                }
            }
        }

        private string _containerPropertyIntermediaryId;

        public string ContainerPropertyIntermediaryId
        {
            get { return _containerPropertyIntermediaryId; }
            set
            {
                if (_containerPropertyIntermediaryId != value)
                {
                    var oldValue = _containerPropertyIntermediaryId;
                    _containerPropertyIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("ContainerPropertyIntermediaryId");
                }
            }
        }

        private string _partPropertyIntermediaryId;

        public string PartPropertyIntermediaryId
        {
            get { return _partPropertyIntermediaryId; }
            set
            {
                if (_partPropertyIntermediaryId != value)
                {
                    var oldValue = _partPropertyIntermediaryId;
                    _partPropertyIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("PartPropertyIntermediaryId");
                }
            }
        }

        private void ValidateContainerAttributeIntermediaryId()
        {
            var errorMessage = (string)null;

            SetValidationError("ContainerAttributeIntermediaryId", errorMessage);
        }

        private void ValidatePartAttributeIntermediaryId()
        {
            var errorMessage = (string)null;

            SetValidationError("PartAttributeIntermediaryId", errorMessage);
        }

        private void ValidateContainerPropertyIntermediaryId()
        {
            var errorMessage = (string)null;

            SetValidationError("ContainerPropertyIntermediaryId", errorMessage);
        }

        private void ValidatePartPropertyIntermediaryId()
        {
            var errorMessage = (string)null;

            SetValidationError("PartPropertyIntermediaryId", errorMessage);
        }


        #region Methods

        /// <summary>
        /// Order matters: the classes are copied first because the IsAttribute setters read
        /// ContainerClass and PartClass, and the standard flags come last so they overwrite any
        /// fallback those setters apply. Example: source container in property mode with standard
        /// false and a copied class with zero properties; setting ContainerIsAttribute false forces
        /// standard true, then the final ContainerIsStandard assignment restores false.
        /// </summary>
        public ClassDiagramAggregationDialogModel BuildCopy()
        {
            var result = new ClassDiagramAggregationDialogModel();
            // The copy is initialised with the same EntityId and OwnerEntityId, so it refers to
            // the same entity as its source.
            result.Init(EntityId, OwnerEntityId);

            // Both classes must be set, since BuildCopy is called on each. Element,
            // ElementVariation, TabPositionSettings, the intermediary ids and IsReadOnly are not
            // set on the copy, which keeps its defaults and its own temporary link.
            result.ContainerClass = ContainerClass.BuildCopy();
            result.PartClass = PartClass.BuildCopy();
            result.ContainerPropertyId = ContainerPropertyId;
            result.PartPropertyId = PartPropertyId;
            result.ContainerAttributeId = ContainerAttributeId;
            result.PartAttributeId = PartAttributeId;
            result.Name = Name;
            result.ContainerCardinality = ContainerCardinality;
            result.PartCardinality = PartCardinality;
            result.ContainerRoleName = ContainerRoleName;
            result.PartRoleName = PartRoleName;
            result.Constraints = Constraints;
            result.Note = Note;
            result.ContainerIsOrdered = ContainerIsOrdered;
            result.ContainerIsUnique = ContainerIsUnique;
            result.PartIsOrdered = PartIsOrdered;
            result.PartIsUnique = PartIsUnique;
            result.ContainerIsNavigable = ContainerIsNavigable;
            result.PartIsNavigable = PartIsNavigable;
            result.Composition = Composition;
            result.ContainerIsAttribute = ContainerIsAttribute;
            result.PartIsAttribute = PartIsAttribute;
            result.ContainerIsStandard = ContainerIsStandard;
            result.PartIsStandard = PartIsStandard;

            return result;
        }

        #endregion Methods

        #region Validations

        /// <summary>
        /// The remaining checks in this region have no rule and always clear their keys, so these
        /// flags never block the dialog themselves.
        /// </summary>
        private void ValidateTemporaryLink()
        {
            var errorMessage = (string)null;

            SetValidationError("TemporaryLink", errorMessage);
        }

        private void ValidateContainerIsNavigable()
        {
            var errorMessage = (string)null;

            SetValidationError("ContainerIsNavigable", errorMessage);
        }

        private void ValidatePartIsNavigable()
        {
            var errorMessage = (string)null;

            SetValidationError("PartIsNavigable", errorMessage);
        }

        private void ValidateContainerIsAttribute()
        {
            var errorMessage = (string)null;

            SetValidationError("ContainerIsAttribute", errorMessage);
        }

        private void ValidatePartIsAttribute()
        {
            var errorMessage = (string)null;

            SetValidationError("PartIsAttribute", errorMessage);
        }


        #endregion Validations

        #region container class

        private ClassDiagramClassViewModel _containerClass;

        /// <summary>
        /// A new non-null class gets this model as parent; the IsAttribute setters and
        /// CopyFromViewData read its Attributes and ClassProperties counts to decide the standard
        /// fallback.
        /// </summary>
        public ClassDiagramClassViewModel ContainerClass
        {
            get { return _containerClass; }
            set
            {
                if (_containerClass != value)
                {
                    _containerClass = value;
                    if (_containerClass != null)
                        _containerClass.SetParentViewModel(this);

                    Validate();
                    FirePropertyChanged("ContainerClass");
                }
            }
        }

        #endregion container class

        #region part class

        private ClassDiagramClassViewModel _partClass;

        /// <summary>
        /// Same pattern as ContainerClass; PartClass feeds the part-side fallback in
        /// PartIsAttribute and CopyFromViewData.
        /// </summary>
        public ClassDiagramClassViewModel PartClass
        {
            get { return _partClass; }
            set
            {
                if (_partClass != value)
                {
                    _partClass = value;
                    if (_partClass != null)
                        _partClass.SetParentViewModel(this);

                    Validate();
                    FirePropertyChanged("PartClass");
                }
            }
        }

        /// <summary>
        /// No rule on the classes themselves; the error keys are always cleared.
        /// </summary>
        private void ValidateContainerClass()
        {
            var errorMessage = (string)null;

            SetValidationError("ContainerClass", errorMessage);
        }

        private void ValidatePartClass()
        {
            var errorMessage = (string)null;

            SetValidationError("PartClass", errorMessage);
        }

        #endregion part class

        #region ElementVariation

        private ElementVariationViewModel _elementVariation;
        /// <summary>
        /// Same behaviour as the other child setters, written with an early return: an identical
        /// reference does nothing, otherwise the value is parented, validated and announced.
        /// </summary>
        public ElementVariationViewModel ElementVariation
        {
            get { return _elementVariation; }
            set
            {
                if (_elementVariation == value)
                {
                    return;
                }
                _elementVariation = value;
                if (_elementVariation != null)
                {
                    _elementVariation.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged("ElementVariation");

            }
        }

        private void ValidateElementVariation()
        {
            var errorMessage = (string)null;

            SetValidationError("ElementVariation", errorMessage);
        }

        #endregion ElementVariation

        #region TabPositionSettings

        private string _tabPositionSettings;
        /// <summary>
        /// An opaque string copied unchanged in both directions; it has no rule and is not carried
        /// by BuildCopy.
        /// </summary>
        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    var oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            var errorMessage = (string)null;

            SetValidationError("TabPositionSettings", errorMessage);
        }

        #endregion TabPositionSettings

        #region read-only flag

        private bool _isReadOnly = false;

        /// <summary>
        /// Defaults to false; unlike most setters it runs no Validate, and ValidateIsReadOnly only
        /// ever clears its key.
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

        private void ValidateIsReadOnly()
        {
            var errorMessage = (string)null;

            SetValidationError("IsReadOnly", errorMessage);
        }

        #endregion
    }
}
