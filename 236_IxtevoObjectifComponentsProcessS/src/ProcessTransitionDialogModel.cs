/*
 * Dialog view model for editing a process transition. It holds the owning state machine id, the
 * element, the event, the transition configuration, dialog settings, a note, tab position settings
 * and a read-only flag. CopyFromViewData builds the child view models through ViewModelFactory and
 * then snapshots the loaded event's id and name, which EventHasChanged later compares against.
 * CopyToViewData writes everything back, but sends no transition configuration while that
 * configuration is still loading or incomplete. Most setters re-run Validate, which runs every
 * property check in turn. Only the event check can report an error, and ProcessEventViewModel
 * triggers it through Revalidate when its name changes. Width and height for the resizable dialog
 * come from the dialog settings.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    ///<summary>ViewModel class for ProcessTransitionDialogModel</summary>
    [ViewModel(typeof(ProcessTransitionDialogData))]
    public class ProcessTransitionDialogModel : ValidatingViewModel, IResizableDialogModel
    {
        /// <summary>
        /// Identifies the state machine the transition belongs to. It is also yielded as an
        /// observed entity.
        /// </summary>
        private EntityId _stateMachineId;
        /// <summary>
        /// Snapshot of the event id and name taken at the end of CopyFromViewData. Both stay null
        /// when no event was loaded.
        /// </summary>
        private string _oldEventID;
        private string _oldEventName;
        private ElementViewModel _element;
        private ProcessTransitionConfigurationModel _transitionConfiguration;
        private ProcessEventViewModel _event;
        private string _note;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        /// <summary>
        /// Source of the custom dialog width and height. When it is null, both sizes are reported
        /// as 0.
        /// </summary>
        private DialogSettingsViewModel _dialogSettings;

        ///<summary/>
        internal void Revalidate()
        {
            // Internal entry point, so the child event can trigger the protected Validate of this
            // dialog.
            Validate();
        }

        ///<summary/>
        protected override void Validate()
        {
            // Every check runs on each call and overwrites its own error. The errors are therefore
            // recomputed from scratch rather than accumulated.
            ValidateEvent();
            ValidateStateMachineId();
            ValidateElement();
            ValidateTransitionConfiguration();
            ValidateNote();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateDialogSettings();
        }

        ///<summary/>
        private void ValidateEvent()
        {
            string error = null;
            // A name that is null, empty or only whitespace, such as "  ", yields the localized
            // error. A dialog with no event at all gets no error.
            if (_event != null && string.IsNullOrWhiteSpace(_event.Name))
                error = LocalizationService.Localize("ProcessTransitionDialog_Validation_EventNameIsEmpty");
            SetValidationError( "Event", error );
        }

        ///<summary/>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add( _element );
            children.Add( _event );
            children.Add( _transitionConfiguration );
            children.Add( _dialogSettings );
            return children;
        }

        ///<summary/>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children arrive here with their fields set directly, so neither Validate nor a
            // notification runs. The parent link is set afterwards for every branch.
            if (propertyName == "Element" )
                _element = (ElementViewModel) childViewModel;
            else
            if (propertyName == "Event" )
                _event = (ProcessEventViewModel) childViewModel;
            else
            if (propertyName == "TransitionConfiguration" )
                _transitionConfiguration = (ProcessTransitionConfigurationModel) childViewModel;
            else
            if (propertyName == "DialogSettings" )
                _dialogSettings = (DialogSettingsViewModel) childViewModel;
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        ///<summary/>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var dialogData = (ProcessTransitionDialogData) viewData;
            // Each assignment goes through its setter, so Validate runs several times during one
            // copy. StateMachineId's setter validates even when the value is unchanged.
            StateMachineId = dialogData.StateMachineId;
            Note = dialogData.Note;
            TabPositionSettings = dialogData.TabPositionSettings;
            Element = dialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, dialogData.Element) : null;
            Event = dialogData.Event != null ? ViewModelFactory.GetOrCreate<ProcessEventViewModel>(this, dialogData.Event) : null;
            TransitionConfiguration = dialogData.TransitionConfiguration != null ? ViewModelFactory.GetOrCreate<ProcessTransitionConfigurationModel>(this, dialogData.TransitionConfiguration) : null;
            DialogSettings = dialogData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, dialogData.DialogSettings) : null;
            // This must run after Event is assigned, so the snapshot reflects the freshly loaded
            // event and not the previous one.
            _oldEventID = Event == null ? null : Event.Id;
            _oldEventName = Event == null ? null : Event.Name;
        }

        /// <summary>
        /// Transition's state machine
        /// </summary>
        public EntityId StateMachineId
        {
            get { return _stateMachineId; }
            set
            {
                // The value is stored and validated unconditionally. Only the notification depends
                // on a change.
                EntityId oldValue = _stateMachineId;
                _stateMachineId = value;
                Validate();
                // The comparison ignores the entity version. Replacing an id with the same entity
                // at another version raises no notification, while going from null to an id does.
                if ((oldValue == null && _stateMachineId != null) || (oldValue != null && ! oldValue.EqualsIgnoreVersion(_stateMachineId)))
                    FirePropertyChanged("StateMachineId");
            }
        }

        ///<summary/>
        protected override void CopyToViewData(ViewData viewData)
        {
            var dialogData = (ProcessTransitionDialogData) viewData;
            dialogData.StateMachineId = this.StateMachineId;
            dialogData.Note = this.Note;
            dialogData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            dialogData.Event = Event != null ? Event.GetViewData<ProcessEventViewData>() : null;
            dialogData.TransitionConfiguration = TransitionConfiguration != null ? TransitionConfiguration.GetViewData<ProcessTransitionConfigurationData>() : null;
            dialogData.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            dialogData.TabPositionSettings = this.TabPositionSettings;
            // Only an existing configuration needs the readiness check. A null one has already
            // been copied as null.
            if (TransitionConfiguration != null)
            {
                // A configuration counts as not ready while its configuration types are loading,
                // or when any action or guard has no XML configuration yet. Then null is sent
                // instead of a partially filled configuration.
                bool transitionConfigurationNotReady = TransitionConfiguration.IsLoadingConfigurationTypes ||
                           TransitionConfiguration.Actions.Any(a => a.XmlConfiguration == null ) ||
                           TransitionConfiguration.Guards.Any(g => g.XmlConfiguration == null );
                if(transitionConfigurationNotReady)
                    dialogData.TransitionConfiguration = null;
            }
        }

        /// <summary>
        /// Event of the transition
        /// </summary>
        public ProcessEventViewModel Event
        {
            get { return _event; }
            set
            {
                // Assigning the same instance does nothing. A different instance is re-parented to
                // this dialog and validated.
                if (_event != value)
                {
                    _event = value;
                    if (_event != null)
                        _event.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("Event");
                }
            }
        }

        /// <summary>
        /// Event of the transition has changed
        /// </summary>
        public bool EventHasChanged
        {
            get
            {
                // With no current event or no snapshot id, for example a transition whose event
                // was not loaded from data, the event counts as changed.
                if (Event == null || _oldEventID == null)
                    return true;
                // The event counts as changed when its id is gone, its id differs from the
                // snapshot, or its name differs. Renaming "Start" to "Begin" with the same id
                // returns true.
                return Event.Id == null || !Event.Id.Equals(_oldEventID) || !Event.Name.Equals(_oldEventName);
            }
        }

        ///<summary/>
        private void ValidateStateMachineId()
        {
            string error = null;
            SetValidationError( "StateMachineId", error );
        }

        ///<summary/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            // The state machine id is yielded as a second observed entity, after this dialog's own
            // id.
            if (this.StateMachineId != null)
                yield return this.StateMachineId;
        }

        /// <summary>
        /// Element of the transition
        /// </summary>
        public ElementViewModel Element
        {
            get { return _element; }
            set
            {
                // Every child setter follows the same order: store the value, re-parent a non-null
                // child, validate, then notify.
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

        ///<summary/>
        private void ValidateElement()
        {
            string error = null;
            SetValidationError( "Element", error );
        }

        ///<summary/>
        private void ValidateTransitionConfiguration()
        {
            string error = null;
            SetValidationError( "TransitionConfiguration", error );
        }

        /// <summary>
        /// Configuration of the transition
        /// </summary>
        public ProcessTransitionConfigurationModel TransitionConfiguration
        {
            get { return _transitionConfiguration; }
            set
            {
                if (_transitionConfiguration != value)
                {
                    _transitionConfiguration = value;
                    if (_transitionConfiguration != null)
                        _transitionConfiguration.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("TransitionConfiguration");
                }
            }
        }

        /// <summary>
        /// Note
        /// </summary>
        public string Note
        {
            get { return _note; }
            set
            {
                if (_note != value)
                {
                    _note = value;
                    Validate();
                    FirePropertyChanged("Note");
                }
            }
        }

        ///<summary/>
        private void ValidateNote()
        {
            string error = null;
            SetValidationError( "Note", error );
        }

        /// <summary>
        /// Tab position settings
        /// </summary>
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

        ///<summary/>
        private void ValidateTabPositionSettings()
        {
            string error = null;
            SetValidationError( "TabPositionSettings", error );
        }

        /// <summary>
        /// Is read only
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            // Unlike the other setters, this one does not re-run Validate.
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        ///<summary/>
        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError( "IsReadOnly", error );
        }

        /// <summary>
        /// Dialog settings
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
                        _dialogSettings.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("DialogSettings");
                }
            }
        }

        ///<summary/>
        private void ValidateDialogSettings()
        {
            string error = null;
            SetValidationError( "DialogSettings", error );
        }

        ///<summary/>
        public long GetCustomWidth()
        {
            // Returns 0 when there are no dialog settings or the width has no value.
            return _dialogSettings?.Width ?? 0L;
        }

        ///<summary/>
        public long GetCustomHeight()
        {
            // Returns 0 when there are no dialog settings or the height has no value.
            return _dialogSettings?.Height ?? 0L;
        }
    }
}
