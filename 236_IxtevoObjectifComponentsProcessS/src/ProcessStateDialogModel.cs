/*
 * View model for a dialog that edits a process state, paired with ProcessStateDialogData.
 * CopyFromViewData fills the scalar properties and builds child view models for the element, the
 * state configuration and the dialog settings through ViewModelFactory. CopyToViewData writes them
 * back, but leaves out the state configuration when it cannot be written in full. Most setters
 * that change a value rerun the whole Validate pass before raising their change notification, and
 * of all the validators only the state-name check can report an error. GetChildren and AddChild
 * keep the three child models linked to this model as their parent.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;

/// <summary>
/// The attribute ties this model to ProcessStateDialogData, and both copy methods cast their
/// argument to that type, so any other ViewData type throws an InvalidCastException.
/// </summary>
[ViewModel(typeof(ProcessStateDialogData))]
public class ProcessStateDialogModel : ValidatingViewModel, IResizableDialogModel
{
    #region Fields
    
    private string _stateName;
    private string _stereoTypeName;
    /// <summary>
    /// Unlike the other fields, this one is compared ignoring version in its setter before a
    /// notification is raised.
    /// </summary>
    private EntityId _stereoTypeId;
    private ElementViewModel _element;
    private byte[] _icon;
    private ProcessStateConfigurationModel _stateConfiguration;
    private string _note;
    private string _tabPositionSettings;
    private bool _isReadOnly;
    private DialogSettingsViewModel _dialogSettings;
    
    #endregion

    #region Properties
    
    public string StateName
    {
        get => _stateName;
        set
        {
            // Strings are compared by value, so assigning identical text skips both validation and
            // the notification.
            if (_stateName != value)
            {
                _ = _stateName;
                _stateName = value;
                // Validation runs before the notification, so listeners that react to the change
                // already see the updated error state.
                Validate();
                FirePropertyChanged(nameof(StateName));
            }
        }
    }

    public string StereoTypeName
    {
        get => _stereoTypeName;
        // The setter is internal and runs no validation, only the change notification.
        internal set
        {
            if (_stereoTypeName != value)
            {
                _stereoTypeName = value;
                FirePropertyChanged(nameof(StereoTypeName));
            }
        }
    }

    public EntityId StereoTypeId
    {
        get => _stereoTypeId;
        set
        {
            // Here the value is stored and validated on every assignment, even an equal one, and
            // only the notification depends on a change.
            var oldValue = _stereoTypeId;
            _stereoTypeId = value;
            Validate();
            // A notification is raised when the id goes from null to non-null, or when a non-null
            // old id differs from the new one ignoring version. A new version of the same id is
            // stored but raises nothing, and a change from non-null to null depends on how
            // EqualsIgnoreVersion treats null.
            if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
            {
                FirePropertyChanged(nameof(StereoTypeId));
            }
        }
    }

    public ElementViewModel Element
    {
        get => _element;
        set
        {
            if (_element != value)
            {
                _element = value;
                // The new element is attached to this model as its parent, and a null value only
                // clears the field.
                _element?.SetParentViewModel(this);
                Validate();
                FirePropertyChanged(nameof(Element));
            }
        }
    }

    #endregion

    #region Validate

    /// <summary>
    /// Every validator runs on each call, so any property change refreshes all validation errors
    /// and not just the one for the changed property.
    /// </summary>
    protected override void Validate()
    {
        ValidateStateName();
        ValidateStereoTypeName();
        ValidateStereoTypeId();
        ValidateElement();
        ValidateIcon();
        ValidateStateConfiguration();
        ValidateNote();
        ValidateTabPositionSettings();
        ValidateIsReadOnly();
        ValidateDialogSettings();
    }

    private void ValidateStateName()
    {
        string error = null;
        // Both null and the empty string produce the localized error, while a name made only of
        // whitespace passes.
        if (string.IsNullOrEmpty(_stateName))
        {
            error = LocalizationService.Localize("GenericDialog_Validation_StateNameIsEmpty");
        }

        SetValidationError(nameof(StateName), error);
    }

    private void ValidateStereoTypeName()
    {
        string error = null;

        SetValidationError(nameof(StereoTypeName), error);
    }

    private void ValidateStereoTypeId()
    {
        string error = null;

        SetValidationError(nameof(StereoTypeId), error);
    }

    private void ValidateElement()
    {
        string error = null;

        SetValidationError(nameof(Element), error);
    }

    private void ValidateStateConfiguration()
    {
        string error = null;

        SetValidationError(nameof(StateConfiguration), error);
    }

    #endregion

    #region Copy ViewData

    /// <summary>
    /// The three child models are appended to the base list, and an entry can be null when the view
    /// data had no such child.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
        var children = base.GetChildren();
        children.Add(_element);
        children.Add(_stateConfiguration);
        children.Add(_dialogSettings);
        return children;
    }

    /// <summary>
    /// Children are routed by property name and stored straight into their fields, which bypasses
    /// the setters, so no validation or notification runs. Names not matched here go to the base
    /// class.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        if (propertyName == nameof(Element))
        {
            _element = (ElementViewModel)childViewModel;
        }
        else if (propertyName == nameof(StateConfiguration))
        {
            _stateConfiguration = (ProcessStateConfigurationModel)childViewModel;
        }
        else if (propertyName == nameof(DialogSettings))
        {
            _dialogSettings = (DialogSettingsViewModel)childViewModel;
        }
        else
        {
            base.AddChild(childViewModel, propertyName);
        }

        // The parent link is set for every child, including the ones the base class handles.
        childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Scalar properties are set first and the child models after them, each through its setter, so
    /// validation and notifications run once for each property that changes.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
        var processStateDialogData = (ProcessStateDialogData)viewData;
        StateName = processStateDialogData.StateName;
        StereoTypeName = processStateDialogData.StereoTypeName;
        StereoTypeId = processStateDialogData.StereoTypeId;
        Icon = processStateDialogData.Icon;
        Note = processStateDialogData.Note;
        TabPositionSettings = processStateDialogData.TabPositionSettings;
        // GetOrCreate is given this model as owner, and a missing element in the data yields a
        // null child instead of an empty model.
        Element = processStateDialogData.Element is not null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, processStateDialogData.Element) : null;
        StateConfiguration = processStateDialogData.StateConfiguration is not null ? ViewModelFactory.GetOrCreate<ProcessStateConfigurationModel>(this, processStateDialogData.StateConfiguration) : null;
        DialogSettings = processStateDialogData.DialogSettings is not null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, processStateDialogData.DialogSettings) : null;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        var processStateDialogData = (ProcessStateDialogData)viewData;
        processStateDialogData.StateName = StateName;
        processStateDialogData.StereoTypeId = StereoTypeId;
        processStateDialogData.Icon = Icon;
        processStateDialogData.Note = Note;
        // Each child is converted back with GetViewData, and a null child becomes null in the
        // data.
        processStateDialogData.Element = Element?.GetViewData<ElementViewData>();
        processStateDialogData.StateConfiguration = StateConfiguration?.GetViewData<ProcessStateConfigurationData>();
        processStateDialogData.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
        processStateDialogData.TabPositionSettings = TabPositionSettings;

        //prevent empty configurations from beeing written ! do not write configurations when types are not loaded yet !
        if (StateConfiguration is not null)
        {
            // A single action without XmlConfiguration drops the whole configuration. For example,
            // with three actions where one has null XML, StateConfiguration is written as null. An
            // empty Actions list passes this check.
            if (StateConfiguration.IsLoadingConfigurationTypes || StateConfiguration.Actions.Any(a => a.XmlConfiguration == null))
            {
                //patch = null : we will not update the configuration if we can't do it correctly !
                processStateDialogData.StateConfiguration = null;
            }
        }
    }

    /// <summary>
    /// Yields between zero and two ids, the model's own EntityId first and then the stereotype id,
    /// skipping any that are null.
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

    #endregion

    #region IResizableDialogModel
    /// <summary>
    /// The array is compared by reference, so a new array with the same bytes counts as a change,
    /// while reassigning the same instance does not.
    /// </summary>
    public byte[] Icon
    {
        get
        {
            return _icon;
        }
        set
        {
            if (_icon != value)
            {
                _ = _icon;
                _icon = value;
                Validate();
                FirePropertyChanged("Icon");
            }
        }
    }
    private void ValidateIcon()
    {
        string error = null;

        SetValidationError("Icon", error);
    }
    public ProcessStateConfigurationModel StateConfiguration
    {
        get
        {
            return _stateConfiguration;
        }
        set
        {
            // The change check is by reference, and only a non-null configuration is given this
            // model as parent.
            if (_stateConfiguration != value)
            {
                _stateConfiguration = value;
                if (_stateConfiguration != null)
                {
                    _stateConfiguration.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged("StateConfiguration");
            }
        }
    }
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
                _ = _note;
                _note = value;
                Validate();
                FirePropertyChanged("Note");
            }
        }
    }
    private void ValidateNote()
    {
        string error = null;

        SetValidationError("Note", error);
    }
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
                _ = _tabPositionSettings;
                _tabPositionSettings = value;
                Validate();
                FirePropertyChanged("TabPositionSettings");
            }
        }
    }
    private void ValidateTabPositionSettings()
    {
        string error = null;

        SetValidationError("TabPositionSettings", error);
    }
    public bool IsReadOnly
    {
        get
        {
            return _isReadOnly;
        }
        set
        {
            // The setter raises a notification without running Validate.
            if (_isReadOnly != value)
            {
                _isReadOnly = value;
                FirePropertyChanged("IsReadOnly");
            }
        }
    }
    private void ValidateIsReadOnly()
    {
        string error = null;

        SetValidationError("IsReadOnly", error);
    }
    public DialogSettingsViewModel DialogSettings
    {
        get
        {
            return _dialogSettings;
        }
        set
        {
            // The settings are compared by reference, and new non-null settings are attached to
            // this model as parent, so the custom size getters read from them.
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
        string error = null;

        SetValidationError("DialogSettings", error);
    }

    /// <summary>
    /// Gets the custom width of the dialog.
    /// </summary>
    /// <returns>The custom width, if set, otherwise 0.</returns>
    public long GetCustomWidth()
    {
        // Returns 0 when no dialog settings are attached, otherwise the settings' Width, so a
        // width of 640 returns 640.
        return _dialogSettings?.Width ?? 0L;
    }

    /// <summary>Gets the custom height of the dialog.</summary>
    /// <returns>The custom height, if set, otherwise 0.</returns>
    public long GetCustomHeight()
    {
        // Returns 0 when no dialog settings are attached, otherwise the settings' Height.
        return _dialogSettings?.Height ?? 0L;
    }
    #endregion
}
