/*
 * Backs an edit dialog for a process state machine. It holds a name, a note, several flags and a
 * default event type, plus three child lists (events, context stereotypes and available states)
 * and two single children (dialog settings and an element). CopyFromViewData loads the data: it
 * fills the scalars through their setters, rebuilds the child collections, then snapshots the
 * loaded stereotypes into OriginalContextStereoTypes. CopyToViewData writes the values back.
 * Outside code sees the child lists only through read-only wrappers and changes them through the
 * Create, Remove and Add methods. Most setters rerun the whole Validate pass before raising a
 * change notification, and among those checks only the name check can produce an error message.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    /// <summary>
    /// Binds this model to ProcessStateMachineDialogData, the type that CopyFromViewData and
    /// CopyToViewData cast their argument to; those casts fail if any other view data type is
    /// passed.
    /// </summary>
    [ViewModelAttribute(typeof(ProcessStateMachineDialogData))]
    public class ProcessStateMachineDialogModel : ValidatingViewModel
    {
        #region Fields

        private string _name;
        private bool _isReadOnly;
        private string _note;

        /// <summary>
        /// Child event models. They are exposed only through the read-only Events wrapper, so
        /// additions go through CreateItemInEvents and removals through RemoveItemFromEvents.
        /// </summary>
        private readonly ViewModelCollection<ProcessEventViewModel> _events =
            new ViewModelCollection<ProcessEventViewModel>();

        /// <summary>
        /// Compared with EqualsIgnoreVersion in its setter, so a reference that differs only in
        /// version does not count as a change.
        /// </summary>
        private EntityId _defaultEventTypeId;
        private ProcessEventViewModel _selectedEvent;
        private string _tabPositionSettings;

        /// <summary>
        /// Current stereotype assignments. OriginalContextStereoTypes keeps the set that was last
        /// loaded from view data, so the two can be compared.
        /// </summary>
        private readonly ViewModelCollection<ContextStereoTypeViewModel> _contextStereoTypes =
            new ViewModelCollection<ContextStereoTypeViewModel>();

        private bool _deleteElementStatesForRemovedStereoTypes;

        private readonly ViewModelCollection<ProcessStateMachineDialogStateViewModel> _availableStates =
            new ViewModelCollection<ProcessStateMachineDialogStateViewModel>();

        /// <summary>
        /// Built once in the constructor and never reassigned; the property exposes it without a
        /// setter.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        /// Starts as Custom until a caller picks another criterion.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Custom;
        private bool _createAutoRevisionForChanges;

        #endregion Fields

        #region Constructors

        public ProcessStateMachineDialogModel()
        {
            // The wrappers are created over the private collections, so later changes to those
            // collections show through them without replacing the properties.
            Events = new ReadOnlyObservableCollection<ProcessEventViewModel>(_events);
            ContextStereoTypes = new ReadOnlyObservableCollection<ContextStereoTypeViewModel>(_contextStereoTypes);
            AvailableStates = new ReadOnlyObservableCollection<ProcessStateMachineDialogStateViewModel>(_availableStates);

            // Must run after AvailableStates is assigned above, because InitSubElements hands that
            // wrapper to the composite list; with the order swapped, AddList would receive null.
            InitSubElements();

            // Only the stereotype and event collections are registered with ObserveChildren;
            // available states are not.
            ObserveChildren(_contextStereoTypes);
            // Starts empty and is filled only at the end of CopyFromViewData.
            OriginalContextStereoTypes = new List<ContextStereoTypeViewModel>();

            ObserveChildren(_events);
        }

        #endregion Constructors

        #region Properties

        public string Name
        {
            get { return _name; }
            set
            {
                // Strings are compared by value here, so assigning an equal string skips both
                // validation and notification.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;

                    // Validate reruns every check, not just the name check. Running it before the
                    // notification means the error state is already updated when the change is
                    // announced.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // The only scalar setter besides SelectedEvent and SubElementsSortCriteria that
                // notifies without revalidating.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        public string Note
        {
            get { return _note; }
            set
            {
                if (_note != value)
                {
                    string oldValue = _note;
                    _note = value;

                    Validate();
                    FirePropertyChanged(nameof(Note));
                }
            }
        }

        public EntityId DefaultEventTypeId
        {
            get
            {
                return _defaultEventTypeId;
            }

            set
            {
                // The value is stored and validated on every assignment, but the change is
                // announced only under the condition below.
                EntityId oldValue = _defaultEventTypeId;
                _defaultEventTypeId = value;

                Validate();

                // Raises the notification when the id goes from null to a value, or when the old
                // id is set and does not match the new one ignoring version. For example,
                // replacing an id with one that differs only in version stores the new id
                // silently.
                if (oldValue == null && _defaultEventTypeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_defaultEventTypeId))
                {
                    FirePropertyChanged(nameof(DefaultEventTypeId));
                }
            }
        }

        public ProcessEventViewModel SelectedEvent
        {
            get { return _selectedEvent; }
            set
            {
                if (_selectedEvent != value)
                {
                    _selectedEvent = value;
                    // Uses the two-argument FirePropertyChanged overload, unlike the other
                    // setters, and skips validation.
                    FirePropertyChanged(nameof(SelectedEvent), false);
                }
            }
        }

        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    string oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;

                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }

        public bool DeleteElementStatesForRemovedStereoTypes
        {
            get { return _deleteElementStatesForRemovedStereoTypes; }
            set
            {
                if (_deleteElementStatesForRemovedStereoTypes != value)
                {
                    bool oldValue = _deleteElementStatesForRemovedStereoTypes;
                    _deleteElementStatesForRemovedStereoTypes = value;

                    Validate();
                    FirePropertyChanged(nameof(DeleteElementStatesForRemovedStereoTypes));
                }
            }
        }

        #region SubElements support

        /// <summary>
        /// Read-only; its contents come from the lists added in InitSubElements, which is currently
        /// only AvailableStates.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        #endregion SubElements support

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        public bool CreateAutoRevisionForChanges
        {
            get => _createAutoRevisionForChanges;
            set
            {
                if (_createAutoRevisionForChanges != value)
                {
                    bool oldValue = _createAutoRevisionForChanges;
                    _createAutoRevisionForChanges = value;

                    Validate();
                    FirePropertyChanged(nameof(CreateAutoRevisionForChanges));
                }
            }
        }
        
        /// <summary>
        /// The setters on the collection properties are private and are used only in the
        /// constructor.
        /// </summary>
        public ReadOnlyObservableCollection<ProcessEventViewModel> Events { get; private set; }

        public ReadOnlyObservableCollection<ContextStereoTypeViewModel> ContextStereoTypes { get; private set; }

        /// <summary>
        /// A plain List, so callers can read and enumerate it. It holds references to the same
        /// stereotype models that were loaded, copied at load time, so later additions or removals
        /// in ContextStereoTypes do not change it.
        /// </summary>
        public List<ContextStereoTypeViewModel> OriginalContextStereoTypes { get; private set; }

        public ReadOnlyObservableCollection<ProcessStateMachineDialogStateViewModel> AvailableStates { get; private set; }

        public bool AllowTriggeringMultipleStateTransitionsAtOnce
        {
            get { return _allowTriggeringMultipleStateTransitionsAtOnce; }
            set
            {
                if (_allowTriggeringMultipleStateTransitionsAtOnce != value)
                {
                    bool oldValue = _allowTriggeringMultipleStateTransitionsAtOnce;
                    _allowTriggeringMultipleStateTransitionsAtOnce = value;

                    Validate();
                    FirePropertyChanged(nameof(AllowTriggeringMultipleStateTransitionsAtOnce));
                }
            }
        }

        public DialogSettingsViewModel DialogSettings
        {
            get { return _dialogSettings; }
            set
            {
                if (_dialogSettings != value)
                {
                    _dialogSettings = value;

                    // Parenting is done only for a non-null new value; the previous settings
                    // object is left as it is.
                    if (_dialogSettings != null)
                    {
                        // Links the new settings model back to this model before validation and
                        // notification run.
                        _dialogSettings.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(DialogSettings));
                }
            }
        }

        public bool IsStereotypeAssignmentAllowed
        {
            get { return _isStereotypeAssignmentAllowed; }
            set
            {
                if (_isStereotypeAssignmentAllowed != value)
                {
                    bool oldValue = _isStereotypeAssignmentAllowed;
                    _isStereotypeAssignmentAllowed = value;

                    Validate();
                    FirePropertyChanged(nameof(IsStereotypeAssignmentAllowed));
                }
            }
        }

        private bool _allowTriggeringMultipleStateTransitionsAtOnce;
        private DialogSettingsViewModel _dialogSettings;
        private bool _isStereotypeAssignmentAllowed;

        #endregion Properties

        #region Element property

        private ElementStateViewModel _element;

        public ElementStateViewModel Element
        {
            get { return _element; }
            set
            {
                if (_element != value)
                {
                    _element = value;

                    if (_element != null)
                    {
                        // Same pattern as DialogSettings: the new element is parented to this
                        // model before validation and the change event.
                        _element.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }

        #endregion Element property

        #region Generic data handling

        /// <summary>
        /// Validates all properties of this view model.
        /// All mandatory properties should be checked at least for null or empty strings.
        /// In list of values there have to be any selection in all cases.
        /// </summary>
        protected override void Validate()
        {
            // Each helper below sets the validation entry for one property. Only ValidateName can
            // produce a message; every other helper passes null for its property.
            ValidateName();
            ValidateElement();
            ValidateEvents();
            ValidateContextStereoTypes();
            ValidateIsReadOnly();
            ValidateNote();
            ValidateDefaultEventTypeId();
            ValidateSelectedEvent();
            ValidateTabPositionSettings();
            ValidateDeleteElementStatesForRemovedStereoTypes();
            ValidateOriginalContextStereoTypes();
            ValidateAvailableStates();

            ValidateSubElementsSortCriteria();
            ValidateCreateAutoRevisionForChanges();
            ValidateAllowTriggeringMultipleStateTransitionsAtOnce();
            ValidateDialogSettings();
            ValidateIsStereotypeAssignmentAllowed();
        }

        private void ValidateName()
        {
            string nameErrorMessage = null;

            // Both null and an empty string count as a missing name; a name of only spaces passes.
            if (string.IsNullOrEmpty(_name))
            {
                // The message is looked up by key through the localization service, so its text
                // depends on the active culture.
                nameErrorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError(nameof(Name), nameErrorMessage);
        }

        private void ValidateElement()
        {
            string validationError = null;

            SetValidationError(nameof(Element), validationError);
        }

        /// <summary>
        /// Starts from the base class list and appends every item of the three child collections,
        /// then the settings and element models as they currently stand.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_events.Cast<ViewModel>());
            children.AddRange(_contextStereoTypes.Cast<ViewModel>());
            children.AddRange(_availableStates.Cast<ViewModel>());
            children.Add(_dialogSettings);
            children.Add(_element);
            return children;
        }

        /// <summary>
        /// Routes a child by the name of the property it belongs to. Collection children are
        /// appended, and the single children are assigned directly to their fields, which bypasses
        /// the property setters and so triggers no validation or notification. Unknown names go to
        /// the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Events))
            {
                _events.Add((ProcessEventViewModel)childViewModel);
            }
            else if (propertyName == nameof(ContextStereoTypes))
            {
                _contextStereoTypes.Add((ContextStereoTypeViewModel)childViewModel);
            }
            else if (propertyName == nameof(AvailableStates))
            {
                _availableStates.Add((ProcessStateMachineDialogStateViewModel)childViewModel);
            }
            else if (propertyName == nameof(DialogSettings))
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else if (propertyName == nameof(Element))
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for every branch, including the base fallback, so each added child ends up
            // parented to this model.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast assumes the data type named in the ViewModelAttribute above.
            ProcessStateMachineDialogData processStateMachineDialogData = (ProcessStateMachineDialogData)viewData;
            // Scalars are assigned through their setters, so each assignment that changes a value
            // also reruns Validate and may raise a notification. IsReadOnly and SelectedEvent are
            // not loaded here.
            Name = processStateMachineDialogData.Name;
            Note = processStateMachineDialogData.Note;
            DefaultEventTypeId = processStateMachineDialogData.DefaultEventTypeId;
            TabPositionSettings = processStateMachineDialogData.TabPositionSettings;
            DeleteElementStatesForRemovedStereoTypes = processStateMachineDialogData.DeleteElementStatesForRemovedStereoTypes;
            CreateAutoRevisionForChanges = processStateMachineDialogData.CreateAutoRevisionForChanges;
            AllowTriggeringMultipleStateTransitionsAtOnce = processStateMachineDialogData.AllowTriggeringMultipleStateTransitionsAtOnce;
            IsStereotypeAssignmentAllowed = processStateMachineDialogData.IsStereotypeAssignmentAllowed;

            // The child collections are filled only after the scalars, so the Validate passes
            // triggered by the setters above run before the new children are present.
            _events.CopyFromViewDataCollection(this, processStateMachineDialogData.Events);

            _contextStereoTypes.CopyFromViewDataCollection(this, processStateMachineDialogData.ContextStereoTypes);

            _availableStates.CopyFromViewDataCollection(this, processStateMachineDialogData.AvailableStates);

            // Reuses or creates the settings model through the factory, or clears it when the data
            // has none. Going through the property setter parents the model and revalidates.
            DialogSettings = processStateMachineDialogData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, processStateMachineDialogData.DialogSettings) : null;
            Element = processStateMachineDialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, processStateMachineDialogData.Element) : null;

            // The snapshot is taken last so that it matches the stereotypes just loaded. Clearing
            // first keeps items from an earlier load out of it.
            OriginalContextStereoTypes.Clear();
            OriginalContextStereoTypes.AddRange(_contextStereoTypes);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes name, note, default event type, two flags, the three collections, the two
            // single children, tab positions and the stereotype-deletion flag.
            ProcessStateMachineDialogData processStateMachineDialogData = (ProcessStateMachineDialogData)viewData;
            processStateMachineDialogData.Name = Name;
            processStateMachineDialogData.Note = Note;
            processStateMachineDialogData.DefaultEventTypeId = DefaultEventTypeId;
            processStateMachineDialogData.CreateAutoRevisionForChanges = CreateAutoRevisionForChanges;
            processStateMachineDialogData.AllowTriggeringMultipleStateTransitionsAtOnce = AllowTriggeringMultipleStateTransitionsAtOnce;

            processStateMachineDialogData.Events = _events.GetViewDataCollection<ProcessEventViewData>();

            processStateMachineDialogData.ContextStereoTypes = _contextStereoTypes.GetViewDataCollection<ContextStereoTypeViewData>();

            processStateMachineDialogData.AvailableStates = _availableStates.GetViewDataCollection<ProcessStateMachineDialogStateViewData>();

            // Null children are written as null rather than as empty view data.
            processStateMachineDialogData.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            processStateMachineDialogData.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            processStateMachineDialogData.TabPositionSettings = TabPositionSettings;
            processStateMachineDialogData.DeleteElementStatesForRemovedStereoTypes = DeleteElementStatesForRemovedStereoTypes;
        }

        /// <summary>
        /// Lazily yields this model's own id first and then the default event type id, skipping
        /// whichever is null. With both null the sequence is empty; with only DefaultEventTypeId
        /// set it has one item.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (DefaultEventTypeId != null)
            {
                yield return DefaultEventTypeId;
            }
        }

        /// <summary>
        /// The only create method with a default argument; the stereotype and state versions
        /// require the flag explicitly.
        /// </summary>
        public ProcessEventViewModel CreateItemInEvents(bool localInitialization = true)
        {
            ProcessEventViewModel itemViewModel;

            // With local initialization the new item is created here and initialized with this
            // model's EntityId as its parent. Otherwise the view model service builds it.
            if (localInitialization)
            {
                itemViewModel = new ProcessEventViewModel();
                itemViewModel.InitNew(EntityId, this);
            }
            else
            {
                itemViewModel = ViewModelService.InitViewModel<ProcessEventViewModel>(this, 0);
            }

            // The two-argument Add passes this model along with the item, as all the create and
            // add methods here do.
            _events.Add(this, itemViewModel);

            return itemViewModel;
        }

        public void RemoveItemFromEvents(ProcessEventViewModel item)
        {
            // The matching remove helpers pass only the item.
            _events.Remove(item);
        }

        public ContextStereoTypeViewModel CreateItemInContextStereoTypes(bool localInitialization)
        {
            ContextStereoTypeViewModel itemViewModel;

            if (localInitialization)
            {
                itemViewModel = new ContextStereoTypeViewModel();
                itemViewModel.InitNew(EntityId, this);
            }
            else
            {
                itemViewModel = ViewModelService.InitViewModel<ContextStereoTypeViewModel>(this, 0);
            }

            _contextStereoTypes.Add(this, itemViewModel);

            return itemViewModel;
        }

        public void RemoveItemFromContextStereoTypes(ContextStereoTypeViewModel item)
        {
            _contextStereoTypes.Remove(item);
        }

        /// <summary>
        /// Unlike CreateItemInContextStereoTypes, this adds a model that already exists instead of
        /// building a new one.
        /// </summary>
        public void AddItemToContextStereoTypes(ContextStereoTypeViewModel stereoTypeViewModel)
        {
            _contextStereoTypes.Add(this, stereoTypeViewModel);
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;

            SetValidationError(nameof(IsReadOnly), validationError);
        }

        private void ValidateNote()
        {
            string validationError = null;

            SetValidationError(nameof(Note), validationError);
        }

        private void ValidateDefaultEventTypeId()
        {
            string validationError = null;

            SetValidationError(nameof(DefaultEventTypeId), validationError);
        }

        private void ValidateSelectedEvent()
        {
            string validationError = null;

            SetValidationError(nameof(SelectedEvent), validationError);
        }

        private void ValidateTabPositionSettings()
        {
            string validationError = null;

            SetValidationError(nameof(TabPositionSettings), validationError);
        }

        private void ValidateEvents()
        {
            string validationError = null;

            SetValidationError(nameof(Events), validationError);
        }

        private void ValidateContextStereoTypes()
        {
            string validationError = null;

            SetValidationError(nameof(ContextStereoTypes), validationError);
        }

        private void ValidateDeleteElementStatesForRemovedStereoTypes()
        {
            string validationError = null;

            SetValidationError(nameof(DeleteElementStatesForRemovedStereoTypes), validationError);
        }

        private void ValidateOriginalContextStereoTypes()
        {
            string validationError = null;

            SetValidationError(nameof(OriginalContextStereoTypes), validationError);
        }

        /// <summary>
        /// Same creation pattern as CreateItemInEvents. New states appear in SubElements through
        /// the composite list, because that list wraps AvailableStates.
        /// </summary>
        public ProcessStateMachineDialogStateViewModel CreateItemInAvailableStates(bool localInitialization)
        {
            ProcessStateMachineDialogStateViewModel itemViewModel;

            if (localInitialization)
            {
                itemViewModel = new ProcessStateMachineDialogStateViewModel();
                itemViewModel.InitNew(EntityId, this);
            }
            else
            {
                itemViewModel = ViewModelService.InitViewModel<ProcessStateMachineDialogStateViewModel>(this, 0);
            }

            // Adding to the private collection is what makes the item visible through both
            // AvailableStates and SubElements.
            _availableStates.Add(this, itemViewModel);

            return itemViewModel;
        }

        public void RemoveItemFromAvailableStates(ProcessStateMachineDialogStateViewModel item)
        {
            _availableStates.Remove(item);
        }

        private void ValidateAvailableStates()
        {
            string validationError = null;

            SetValidationError(nameof(AvailableStates), validationError);
        }

        #endregion Generic data handling

        #region SubElements support

        private void InitSubElements()
        {
            // A single composite list is kept for the life of the model; it currently aggregates
            // only the available states.
            _subElements = new ObservableCompositeList();

            // The read-only wrapper is registered rather than the private collection, so this call
            // depends on the constructor having set AvailableStates first.
            _subElements.AddList(AvailableStates);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;

            SetValidationError(nameof(SubElementsSortCriteria), validationError);
        }
        
        private void ValidateCreateAutoRevisionForChanges()
        {
            string validationError = null;

            SetValidationError(nameof(CreateAutoRevisionForChanges), validationError);
        }
        
        private void ValidateAllowTriggeringMultipleStateTransitionsAtOnce()
        {
            string validationError = null;

            SetValidationError(nameof(AllowTriggeringMultipleStateTransitionsAtOnce), validationError);
        }

        private void ValidateDialogSettings()
        {
            string validationError = null;

            SetValidationError(nameof(DialogSettings), validationError);
        }
        
        private void ValidateIsStereotypeAssignmentAllowed()
        {
            string validationError = null;

            SetValidationError(nameof(IsStereotypeAssignmentAllowed), validationError);
        }

        #endregion SubElements support
    }
}
