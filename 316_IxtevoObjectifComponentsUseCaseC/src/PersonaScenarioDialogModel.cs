/*
 * Holds the editable state of a persona-scenario dialog and moves it to and from a
 * PersonaScenarioDialogData object. CopyFromViewData fills the model through its property setters.
 * It builds or reuses child view models for Element, DialogSettings and ElementDialogHistoryView
 * through ViewModelFactory. CopyToViewData writes a subset of that state back. Most setters run
 * the full Validate pass before raising their change event, and only the Name check can produce an
 * error. Owned personas live in a private collection that outside code sees only as a read-only
 * wrapper, so it must use the create and remove methods to change it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof (PersonaScenarioDialogData))]
    public class PersonaScenarioDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        private string _description;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private bool _isReadOnly;
        private string _tabPositionSettings;
        /// <summary>
        /// Callback slot taking a ViewModel. This class only stores it, and its validation entry
        /// never records an error.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }
        /// <summary>
        /// Backing store for OwnsRelationships. The read-only wrapper built in the constructor
        /// reflects every change made here.
        /// </summary>
        private readonly ViewModelCollection<OwnedPersonaViewModel> _ownsRelationships = new ViewModelCollection<OwnedPersonaViewModel>();
        private OwnedPersonaViewModel _selectedPersona;
        private ElementStateViewModel _element;
        private DialogSettingsViewModel _dialogSettings;
        private ElementDialogHistoryViewModel _elementDialogHistoryView;

        public PersonaScenarioDialogModel()
        {
            // The wrapper gives callers no Add or Remove, so all changes go through
            // CreateItemInOwnsRelationships and RemoveItemFromOwnsRelationships.
            OwnsRelationships = new ReadOnlyObservableCollection<OwnedPersonaViewModel>(_ownsRelationships);
			
            // The mutable backing collection, not the wrapper, is what gets registered.
            ObserveChildren(_ownsRelationships);
        }

        public string Description
        {
            get { return _description; }
            set
            {
                // String comparison is by value, so assigning an equal string skips both
                // validation and the change event.
                if (_description != value)
                {
                    _description = value;
                    // Validation runs before the notification, so listeners reacting to the event
                    // already see the updated error state.
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// The one property here with a real rule: a null or empty name gives a localized error,
        /// while a name of only spaces passes.
        /// </summary>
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

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Only code in this assembly can set the stereotype name. Unlike the other setters it
            // skips Validate.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        
        /// <summary>
        /// The new value is always stored and validated, even when it equals the old one. Only the
        /// change event is conditional.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId previousValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // The event fires when null becomes non-null, or when a non-null old id differs
                // from the new one apart from version. Example: old id A version 1 and new id A
                // version 2 replaces the field silently. Old null and new null fires nothing.
                if (((previousValue == null) && (_stereoTypeId != null)) || ((previousValue != null) && (previousValue.EqualsIgnoreVersion(_stereoTypeId) == false)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        public ElementStateViewModel Element
        {
            get { return _element; }
            set
            {
                // Reference comparison, so the same instance assigned again does nothing. The
                // newly assigned child is parented to this dialog; the old child is left as it
                // was.
                if (_element != value)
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
        
        /// <summary>
        /// Every per-property check runs on any change, whatever property triggered it. This keeps
        /// the whole error set current.
        /// </summary>
        protected override void Validate()
        {
            ValidateDescription();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateElement();
            ValidateIsReadOnly();
            ValidateTabPositionSettings();
            ValidateOwnsRelationships();
            ValidateSelectedPersona();
            ValidateProcessResultAction();
            ValidateDialogSettings();
            ValidateElementDialogHistoryView();
        }

        private void ValidateDescription()
        {
            string validationError = null;
            SetValidationError("Description", validationError);
        }

        private void ValidateName()
        {
            string validationError = null;
            // Example: Name "" or null sets the "GenericDialog_Validation_NameIsEmpty" text. Name
            // "x" clears the error by passing null.
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }
        private void ValidateElement()
        {
            string validationError = null;
            SetValidationError("Element", validationError);
        }

        /// <summary>
        /// The three single-child fields are added even when they are null, after all owned
        /// personas.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_ownsRelationships.Cast<ViewModel>());
            children.Add(_element);
            children.Add(_dialogSettings);
            children.Add(_elementDialogHistoryView);
            return children;
        }

        /// <summary>
        /// Routes a child supplied by the framework to its field by property name. Names not listed
        /// here go to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "OwnsRelationships")
            {
                // The cast throws InvalidCastException if the child is not an
                // OwnedPersonaViewModel.
                _ownsRelationships.Add((OwnedPersonaViewModel)childViewModel);
            }
            else
            if (propertyName == "Element")
            {
                // Writes the field directly, bypassing the Element setter, so no validation or
                // change event happens here.
                _element = (ElementStateViewModel)childViewModel;
            }
            else
            if (propertyName == "DialogSettings")
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else
            if (propertyName == "ElementDialogHistoryView")
            {
                _elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Every route, the base one included, ends with the child parented to this dialog.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Assigns through the public setters, so each actual change validates and notifies. Values
        /// equal to the current ones are skipped by the setters.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            PersonaScenarioDialogData personaScenarioDialogData = (PersonaScenarioDialogData)viewData;
            Description = personaScenarioDialogData.Description;
            Name = personaScenarioDialogData.Name;
            StereoTypeName = personaScenarioDialogData.StereoTypeName;
            StereoTypeId = personaScenarioDialogData.StereoTypeId;
            TabPositionSettings = personaScenarioDialogData.TabPositionSettings;
            // Brings the owned-persona list in line with the view data's collection, with this
            // dialog passed as owner.
            _ownsRelationships.CopyFromViewDataCollection(this, personaScenarioDialogData.OwnsRelationships);
            // A null Element in the view data clears the child. Otherwise the factory supplies a
            // view model parented to this dialog.
            Element = personaScenarioDialogData.Element != null
                ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, personaScenarioDialogData.Element)
                : null;
            DialogSettings = personaScenarioDialogData.DialogSettings != null
                ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, personaScenarioDialogData.DialogSettings)
                : null;
            // Goes through the private setter, so the history child is parented and validated like
            // the others.
            ElementDialogHistoryView = personaScenarioDialogData.ElementDialogHistoryView != null
                ? ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, personaScenarioDialogData.ElementDialogHistoryView)
                : null;
        }

        /// <summary>
        /// Writes back Description, Name, StereoTypeId, the owned personas, Element, DialogSettings
        /// and TabPositionSettings. StereoTypeName, IsReadOnly and ElementDialogHistoryView are not
        /// written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            PersonaScenarioDialogData personaScenarioDialogData = (PersonaScenarioDialogData)viewData;
            personaScenarioDialogData.Description = Description;
            personaScenarioDialogData.Name = Name;
            personaScenarioDialogData.StereoTypeId = StereoTypeId;
            personaScenarioDialogData.OwnsRelationships = _ownsRelationships.GetViewDataCollection<OwnedPersonaViewData>();
            personaScenarioDialogData.Element = Element != null
                ? Element.GetViewData<ElementStateViewData>()
                : null;
            personaScenarioDialogData.DialogSettings = DialogSettings != null
                ? DialogSettings.GetViewData<DialogSettingsViewData>()
                : null;
            personaScenarioDialogData.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Yields zero, one or two ids: this dialog's own EntityId first, then the stereotype id,
        /// each only when it is not null.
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
        }


        /// <summary>
        /// Neither validated on change nor copied from or to the view data. It is set only through
        /// this property.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly ; }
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
            string validationError = null;
            SetValidationError("IsReadOnly", validationError);
        }
		 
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

        private void ValidateTabPositionSettings()
        {
            string validationError = null;
            SetValidationError("TabPositionSettings", validationError);
        }
		
	    public ReadOnlyObservableCollection<OwnedPersonaViewModel> OwnsRelationships { get; private set; }

        /// <summary>
        /// Two ways to build a new owned persona. When localInitialization is true, the item is
        /// created here and InitNew gets this dialog's EntityId and this as parent. Otherwise
        /// ViewModelService initializes it. Both paths add the item to the backing collection with
        /// this as owner.
        /// </summary>
        public OwnedPersonaViewModel CreateItemInOwnsRelationships(bool localInitialization)
        {
            OwnedPersonaViewModel newItem;
            if (localInitialization)
            {
                newItem = new OwnedPersonaViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<OwnedPersonaViewModel>(this); 
            }
            _ownsRelationships.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromOwnsRelationships(OwnedPersonaViewModel item)
        {
            _ownsRelationships.Remove(item);
        }

        private void ValidateOwnsRelationships()
        {
            string validationError = null;
            SetValidationError("OwnsRelationships", validationError);
        }
		
		 
        /// <summary>
        /// Pure UI selection: no validation, not part of the view data. The change event is raised
        /// with a false second argument.
        /// </summary>
        public OwnedPersonaViewModel SelectedPersona
        {
            get { return _selectedPersona; }
            set
            {
                if (_selectedPersona != value)
                {
                    _selectedPersona = value;
                    FirePropertyChanged("SelectedPersona", false);
                }
            }
        }
        
        private void ValidateSelectedPersona()
        {
            string validationError = null;
            SetValidationError("SelectedPersona", validationError);
        }
        private void ValidateProcessResultAction()
        {
            string validationError = null;
            SetValidationError("ProcessResultAction", validationError);
        }
        /// <summary>
        /// Same pattern as Element: reference check, then parent the new child, validate and
        /// notify.
        /// </summary>
        public DialogSettingsViewModel DialogSettings
        {
            get { return _dialogSettings; }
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
                    FirePropertyChanged("DialogSettings");
                }
            }
        }

        private void ValidateDialogSettings()
        {
            string validationError = null;
            SetValidationError("DialogSettings", validationError);
        }
        
        /// <summary>
        /// Returns 0 when no dialog settings are loaded. Example: DialogSettings null gives 0, and
        /// Width 640 gives 640.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }
        
        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }


        /// <summary>
        /// The setter is private, so only CopyFromViewData inside this class assigns the history
        /// view.
        /// </summary>
        public ElementDialogHistoryViewModel ElementDialogHistoryView
        {
            get { return _elementDialogHistoryView; }
            private set
            {
                if (_elementDialogHistoryView != value)
                {
                    _elementDialogHistoryView = value;
                    if (_elementDialogHistoryView != null)
                    {
                        _elementDialogHistoryView.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("ElementDialogHistoryView");
                }
            }
        }

        private void ValidateElementDialogHistoryView()
        {
            string validationError = null;
            SetValidationError("ElementDialogHistoryView", validationError);
        }
    }
}
