/*
 * Three view models back the editing of a configurable AI assistant command. A context-type model
 * holds the context entity and stereotype fields. A command model owns one context-type child, and
 * a dialog model owns the same kind of child plus context-menu settings. Each one copies its
 * fields from and to a matching view data object, re-runs its whole Validate pass on most property
 * changes, and lists the entity ids it observes. A parent attaches its child through either the
 * property setter or AddChild, and both paths call SetParentViewModel on the child.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// ConfigurableAiAssistantContextTypeViewModel
    /// </summary>
    [ViewModel(typeof(ConfigurableAiAssistantContextTypeViewData))]
    public class ConfigurableAiAssistantContextTypeViewModel : ValidatingViewModel, IConfigurableCommandsPaneCommandFunctionView
    {
        /// <summary>
        /// Backing fields for the settable properties. The read-only ContextStereoTypeHierarchy and
        /// ContextStereoTypeName return the first and third of these fields directly.
        /// </summary>
        private string _contextElementStereoTypeHierarchy;
        private EntityId _contextElementStereoTypeId;
        private string _contextElementStereoTypeName;
        private string _contextEntityOrWrapperTypeFullName;
        private string _name;

        /// <summary>
        /// The model listens to its own PropertyChanged event so that OnPropertyChangedHandler can
        /// raise notifications for the alias properties, which have no setters of their own.
        /// </summary>
        public ConfigurableAiAssistantContextTypeViewModel()
        {
            PropertyChanged += OnPropertyChangedHandler;
        }

        public string ContextElementStereoTypeHierarchy
        {
            get { return _contextElementStereoTypeHierarchy; }
            set
            {
                // String inequality compares by value, so assigning an equal string does nothing:
                // no Validate call and no event.
                if (_contextElementStereoTypeHierarchy != value)
                {
                    _contextElementStereoTypeHierarchy = value;
                    // Validate runs before the event is raised, so a listener that reacts to the
                    // change already sees the updated validation state.
                    Validate();
                    FirePropertyChanged("ContextElementStereoTypeHierarchy");
                }
            }
        }

        public EntityId ContextElementStereoTypeId
        {
            get { return _contextElementStereoTypeId; }
            set
            {
                // The field is overwritten and Validate runs on every assignment, even an
                // unchanged one; only the change event is guarded.
                var oldValue = _contextElementStereoTypeId;
                _contextElementStereoTypeId = value;
                Validate();
                // Cases: old null and new A fires the event; old null and new null stays silent;
                // old A and new A with another version stays silent because EqualsIgnoreVersion
                // matches; old A and new B fires. When old is set and new is null, the outcome
                // depends on what EqualsIgnoreVersion returns for null.
                if ((oldValue == null && _contextElementStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementStereoTypeId)))
                {
                    FirePropertyChanged("ContextElementStereoTypeId");
                }
            }
        }

        public string ContextElementStereoTypeName
        {
            get { return _contextElementStereoTypeName; }
            set
            {
                if (_contextElementStereoTypeName != value)
                {
                    _contextElementStereoTypeName = value;
                    Validate();
                    FirePropertyChanged("ContextElementStereoTypeName");
                }
            }
        }

        public string ContextEntityOrWrapperTypeFullName
        {
            get { return _contextEntityOrWrapperTypeFullName; }
            set
            {
                if (_contextEntityOrWrapperTypeFullName != value)
                {
                    _contextEntityOrWrapperTypeFullName = value;
                    Validate();
                    FirePropertyChanged("ContextEntityOrWrapperTypeFullName");
                }
            }
        }

        /// <summary>
        /// Alias of the hierarchy field with no setter. Its notification is raised by
        /// OnPropertyChangedHandler whenever ContextElementStereoTypeHierarchy changes.
        /// </summary>
        public string ContextStereoTypeHierarchy
        {
            get { return _contextElementStereoTypeHierarchy; }
        }

        /// <summary>
        /// Alias of the stereotype name field, notified the same way as ContextStereoTypeHierarchy.
        /// </summary>
        public string ContextStereoTypeName
        {
            get { return _contextElementStereoTypeName; }
        }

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

        /// <summary>
        /// Every value goes through its public setter, so loading can run Validate and raise events
        /// once per field that actually changes. The cast throws if viewData is a different
        /// ViewData type.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ConfigurableAiAssistantContextTypeViewData)viewData;
            ContextEntityOrWrapperTypeFullName = data.ContextEntityOrWrapperTypeFullName;
            ContextElementStereoTypeName = data.ContextElementStereoTypeName;
            ContextElementStereoTypeId = data.ContextElementStereoTypeId;
            Name = data.Name;
            ContextElementStereoTypeHierarchy = data.ContextElementStereoTypeHierarchy;
        }

        /// <summary>
        /// Values are read through the public getters. The cast throws if viewData is a different
        /// ViewData type.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ConfigurableAiAssistantContextTypeViewData)viewData;
            data.ContextEntityOrWrapperTypeFullName = ContextEntityOrWrapperTypeFullName;
            data.ContextElementStereoTypeName = ContextElementStereoTypeName;
            data.ContextElementStereoTypeId = ContextElementStereoTypeId;
            data.Name = Name;
        }

        /// <summary>
        /// Yields zero, one or two ids: this model's own EntityId first, then the stereotype id.
        /// Null ids are skipped, so consumers never receive a null entry.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextElementStereoTypeId != null)
            {
                yield return ContextElementStereoTypeId;
            }
        }

        /// <summary>
        /// Runs all five per-property checks on every call. Each check writes only its own property
        /// key, so their order does not change the result.
        /// </summary>
        protected override void Validate()
        {
            ValidateContextEntityOrWrapperTypeFullName();
            ValidateContextElementStereoTypeName();
            ValidateContextElementStereoTypeId();
            ValidateName();
            ValidateContextElementStereoTypeHierarchy();
        }

        /// <summary>
        /// Passes a null error for its key on every call, so this check never reports a problem for
        /// the hierarchy.
        /// </summary>
        private void ValidateContextElementStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("ContextElementStereoTypeHierarchy", error);
        }

        private void ValidateContextElementStereoTypeId()
        {
            string error = null;
            SetValidationError("ContextElementStereoTypeId", error);
        }

        private void ValidateContextElementStereoTypeName()
        {
            string error = null;
            SetValidationError("ContextElementStereoTypeName", error);
        }

        private void ValidateContextEntityOrWrapperTypeFullName()
        {
            string error = null;
            SetValidationError("ContextEntityOrWrapperTypeFullName", error);
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        /// <summary>
        /// Relays changes to the alias properties. For example, setting
        /// ContextElementStereoTypeName fires that name, and this handler then fires
        /// ContextStereoTypeName. The relayed event re-enters this handler with a name that matches
        /// no case, so it does not loop.
        /// </summary>
        private void OnPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ContextElementStereoTypeName":
                    FirePropertyChanged("ContextStereoTypeName");
                    break;
                case "ContextElementStereoTypeHierarchy":
                    FirePropertyChanged("ContextStereoTypeHierarchy");
                    break;
            }
        }
    }

    /// <summary>
    /// ConfigurableAiAssistantCommandViewModel
    /// </summary>
    [ViewModel(typeof(ConfigurableAiAssistantCommandViewData))]
    public class ConfigurableAiAssistantCommandViewModel : ValidatingViewModel, IConfigurableCommandsPaneCommandView
    {
        /// <summary>
        /// Fixed value returned by CommandRootStereoType; it is the same for every instance.
        /// </summary>
        private const string CommandRootStereoTypeName = "ConfigurableAiAssistant";

        private ConfigurableAiAssistantContextTypeViewModel _configurableAiAssistant;
        private string _name;
        private string _stereoTypeHierarchy;
        private EntityId _stereoTypeId;
        private string _stereoTypeName;

        public ConfigurableAiAssistantCommandViewModel()
        {
            PropertyChanged += OnPropertyChangedHandler;
        }

        public string CommandRootStereoType
        {
            get { return CommandRootStereoTypeName; }
        }

        /// <summary>
        /// The setter attaches a new non-null child to this parent. The previous child is only
        /// replaced in the field here; nothing is called on it.
        /// </summary>
        public ConfigurableAiAssistantContextTypeViewModel ConfigurableAiAssistant
        {
            get { return _configurableAiAssistant; }
            set
            {
                if (_configurableAiAssistant != value)
                {
                    _configurableAiAssistant = value;
                    // Assigning null skips SetParentViewModel but still validates and raises the
                    // event, which OnPropertyChangedHandler turns into a Function notification.
                    if (_configurableAiAssistant != null)
                    {
                        _configurableAiAssistant.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ConfigurableAiAssistant");
                }
            }
        }

        /// <summary>
        /// Returns the same child typed as the function-view interface. Function has no field or
        /// setter of its own, so its change event comes from OnPropertyChangedHandler.
        /// </summary>
        public IConfigurableCommandsPaneCommandFunctionView Function
        {
            get { return _configurableAiAssistant; }
        }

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

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// The internal setter does not call Validate, unlike the other setters, so changing only
        /// the name never re-runs the checks.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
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
        /// For the ConfigurableAiAssistant property, the field is set directly and the setter is
        /// bypassed. This means no Validate run and no ConfigurableAiAssistant or Function event.
        /// The cast throws if the child is another view model type.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ConfigurableAiAssistant")
            {
                _configurableAiAssistant = (ConfigurableAiAssistantContextTypeViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for both branches, so every child added here gets this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ConfigurableAiAssistantCommandViewData)viewData;
            data.Name = Name;
            data.StereoTypeId = StereoTypeId;
            // The child is turned into its own view data through GetViewData; a null child writes
            // null.
            data.ConfigurableAiAssistant = ConfigurableAiAssistant != null ? ConfigurableAiAssistant.GetViewData<ConfigurableAiAssistantContextTypeViewData>() : null;
        }

        /// <summary>
        /// Fields load through their setters, so each changed value re-runs Validate and raises its
        /// event, and the child is replaced last.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ConfigurableAiAssistantCommandViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            // A non-null child is obtained from ViewModelFactory.GetOrCreate with this model as
            // owner. Null data clears the child through the setter, which still fires the
            // ConfigurableAiAssistant and Function events.
            ConfigurableAiAssistant = data.ConfigurableAiAssistant != null ? ViewModelFactory.GetOrCreate<ConfigurableAiAssistantContextTypeViewModel>(this, data.ConfigurableAiAssistant) : null;
        }

        /// <summary>
        /// Same pattern as the context-type model: its own id first, then the stereotype id, with
        /// nulls skipped.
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
        /// The child field is appended even when it is null, so the returned list can hold a null
        /// entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_configurableAiAssistant);
            return children;
        }

        /// <summary>
        /// Five checks, each of which currently sets a null error, so this model never reports a
        /// validation error of its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateConfigurableAiAssistant();
        }

        private void ValidateConfigurableAiAssistant()
        {
            string error = null;
            SetValidationError("ConfigurableAiAssistant", error);
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        /// <summary>
        /// Function mirrors ConfigurableAiAssistant, so any ConfigurableAiAssistant change,
        /// including set to null, also notifies Function.
        /// </summary>
        private void OnPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ConfigurableAiAssistant")
            {
                FirePropertyChanged("Function");
            }
        }

        /// <summary>
        /// A new edit command is built on each call and given this model as its parameter. The
        /// method returns true only when CanExecute allowed the run; an exception thrown by Execute
        /// propagates to the caller.
        /// </summary>
        public bool TryExecuteEditCommand()
        {
            var command = new ConfigurableAiAssistantCommandViewEditCommand();
            if (command.CanExecute(this))
            {
                command.Execute(this, null);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// ConfigurableAiAssistantCommandDialogModel
    /// </summary>
    [ViewModel(typeof(ConfigurableAiAssistantCommandDialogData))]
    public class ConfigurableAiAssistantCommandDialogModel : ValidatingViewModel, IConfigurableContextMenuCommandView
    {
        /// <summary>
        /// Localization key whose text becomes the ConfigurableAiAssistant error when no child with
        /// an entity id is attached.
        /// </summary>
        private const string ValidationAiAssistantIsNullLocalizationKey = "ConfigurableAiAssistantCommandDialog_Validation_AiAssistantIsNull";

        /// <summary>
        /// Built once per process in the static constructor. The
        /// KnownContextMenuGroupsWithLocalization property hands this same instance to every
        /// dialog, so a change made through any dialog is seen by all of them.
        /// </summary>
        private static readonly Dictionary<string, string> _knownContextMenuGroupsWithLocalization;

        private ConfigurableAiAssistantContextTypeViewModel _configurableAiAssistant;
        private string _contextMenuGroupName;
        private string _englishLocalization;
        private string _germanLocalization;
        private byte[] _icon;
        private bool _isReadOnly;
        private bool _isTopLevelCommandInContextMenu;
        private string _localizations;
        private string _name;
        private string _selectedKnownContextMenuGroupName;
        private EntityId _stereoTypeId;
        private string _stereoTypeName;
        private long _weight;

        static ConfigurableAiAssistantCommandDialogModel()
        {
            // The nested calls evaluate innermost first. AddManipulativeCommands receives the
            // empty dictionary, each result becomes the argument of the next call outward, and
            // AddUserDefinedCommands runs last; its return value is what gets stored.
            _knownContextMenuGroupsWithLocalization =
                ConfigurableContextMenuCommandService.AddUserDefinedCommands(
                    ConfigurableContextMenuCommandService.AddDestructiveCommands(
                        ConfigurableContextMenuCommandService.AddElementRightsCommands(
                            ConfigurableContextMenuCommandService.AddImagingCommands(
                                ConfigurableContextMenuCommandService.AddGotoNavigationCommands(
                                    ConfigurableContextMenuCommandService.AddRevisionCommands(
                                        ConfigurableContextMenuCommandService.AddNavigationCommands(
                                            ConfigurableContextMenuCommandService.AddLinkCommands(
                                                ConfigurableContextMenuCommandService.AddManipulativeCommands(
                                                    new Dictionary<string, string>())))))))));
        }

        public ConfigurableAiAssistantCommandDialogModel()
        {
            // Selecting the first table key through the setter also sets ContextMenuGroupName and
            // notifies IsCustomContextMenuGroupUsed. It runs Validate before any data is loaded.
            // First throws InvalidOperationException if the table is empty.
            SelectedKnownContextMenuGroupName = KnownContextMenuGroupsWithLocalization.First().Key;
        }

        /// <summary>
        /// Same attach-on-set pattern as the command model. Here Validate also reports an error
        /// when the new child is null.
        /// </summary>
        public ConfigurableAiAssistantContextTypeViewModel ConfigurableAiAssistant
        {
            get { return _configurableAiAssistant; }
            set
            {
                if (_configurableAiAssistant != value)
                {
                    _configurableAiAssistant = value;
                    if (_configurableAiAssistant != null)
                    {
                        _configurableAiAssistant.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ConfigurableAiAssistant");
                }
            }
        }

        /// <summary>
        /// When the user-defined group is selected, this is the free-text group name; when a known
        /// group is selected, it equals that group's key.
        /// </summary>
        public string ContextMenuGroupName
        {
            get { return _contextMenuGroupName; }
            set
            {
                if (_contextMenuGroupName != value)
                {
                    _contextMenuGroupName = value;
                    Validate();
                    FirePropertyChanged("ContextMenuGroupName");
                }
            }
        }

        /// <summary>
        /// The English and German texts skip Validate when set; their own checks always pass null.
        /// </summary>
        public string EnglishLocalization
        {
            get { return _englishLocalization; }
            set
            {
                if (_englishLocalization == value)
                {
                    return;
                }
                _englishLocalization = value;
                FirePropertyChanged("EnglishLocalization");
            }
        }

        public string GermanLocalization
        {
            get { return _germanLocalization; }
            set
            {
                if (_germanLocalization == value)
                {
                    return;
                }
                _germanLocalization = value;
                FirePropertyChanged("GermanLocalization");
            }
        }

        public byte[] Icon
        {
            get { return _icon; }
            set
            {
                // The byte array is compared by reference, so a new array holding identical bytes
                // still counts as a change and raises the event.
                if (_icon != value)
                {
                    _icon = value;
                    Validate();
                    FirePropertyChanged("Icon");
                }
            }
        }

        /// <summary>
        /// Computed from the selected group name with no backing field. Its change event is raised
        /// by the SelectedKnownContextMenuGroupName setter.
        /// </summary>
        public bool IsCustomContextMenuGroupUsed
        {
            get { return ConfigurableContextMenuCommandService.IsUserDefinedGroupCommands(_selectedKnownContextMenuGroupName); }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly == value)
                {
                    return;
                }
                _isReadOnly = value;
                FirePropertyChanged("IsReadOnly");
            }
        }

        public bool IsTopLevelCommandInContextMenu
        {
            get { return _isTopLevelCommandInContextMenu; }
            set
            {
                if (_isTopLevelCommandInContextMenu != value)
                {
                    _isTopLevelCommandInContextMenu = value;
                    Validate();
                    FirePropertyChanged("IsTopLevelCommandInContextMenu");
                }
            }
        }

        /// <summary>
        /// Returns the shared static table itself, not a copy.
        /// </summary>
        public Dictionary<string, string> KnownContextMenuGroupsWithLocalization
        {
            get { return _knownContextMenuGroupsWithLocalization; }
        }

        public string Localizations
        {
            get { return _localizations; }
            set
            {
                if (_localizations != value)
                {
                    _localizations = value;
                    Validate();
                    FirePropertyChanged("Localizations");
                }
            }
        }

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

        /// <summary>
        /// Changing the selection also rewrites ContextMenuGroupName, then runs Validate once and
        /// raises three events, so bindings for the group text and the custom flag refresh
        /// together.
        /// </summary>
        public string SelectedKnownContextMenuGroupName
        {
            get { return _selectedKnownContextMenuGroupName; }
            set
            {
                if (_selectedKnownContextMenuGroupName == value)
                {
                    return;
                }
                _selectedKnownContextMenuGroupName = value;
                // The field is written directly so that the ContextMenuGroupName setter does not
                // run a second Validate. Example: selecting known group G sets the name to G,
                // while selecting the user-defined group sets it to the empty string.
                _contextMenuGroupName = ConfigurableContextMenuCommandService.IsUserDefinedGroupCommands(value) ? string.Empty : value;
                Validate();
                FirePropertyChanged("SelectedKnownContextMenuGroupName");
                FirePropertyChanged("ContextMenuGroupName");
                FirePropertyChanged("IsCustomContextMenuGroupUsed");
            }
        }

        /// <summary>
        /// Same guarded-event rule as the other stereotype id setters: Validate always runs, and
        /// the event fires only when EqualsIgnoreVersion reports a difference.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// The internal setter does not call Validate.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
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
        /// A 64-bit weight, copied to and from the view data unchanged.
        /// </summary>
        public long Weight
        {
            get { return _weight; }
            set
            {
                if (_weight != value)
                {
                    _weight = value;
                    Validate();
                    FirePropertyChanged("Weight");
                }
            }
        }

        /// <summary>
        /// Same direct-field rule as the command model: this path fires no ConfigurableAiAssistant
        /// event and runs no Validate, but the child still gets this model as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ConfigurableAiAssistant")
            {
                _configurableAiAssistant = (ConfigurableAiAssistantContextTypeViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Values load through their setters, so each changed one re-runs all thirteen checks. The
        /// child is loaded before the service setup call below, so that call sees a fully loaded
        /// model.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ConfigurableAiAssistantCommandDialogData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            IsTopLevelCommandInContextMenu = data.IsTopLevelCommandInContextMenu;
            ContextMenuGroupName = data.ContextMenuGroupName;
            Icon = data.Icon;
            Localizations = data.Localizations;
            Weight = data.Weight;
            ConfigurableAiAssistant = data.ConfigurableAiAssistant != null ? ViewModelFactory.GetOrCreate<ConfigurableAiAssistantContextTypeViewModel>(this, data.ConfigurableAiAssistant) : null;
            // Whatever the data held, the flag ends up true after loading.
            IsTopLevelCommandInContextMenu = true;
            // The service receives the raw group name from the data, after ContextMenuGroupName
            // has already been set from the same value.
            ConfigurableContextMenuCommandService.SetupOnCopyFromViewData(this, data.ContextMenuGroupName);
        }

        /// <summary>
        /// The cast throws if viewData is a different ViewData type. The child is converted through
        /// its own GetViewData, and a null child writes null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ConfigurableAiAssistantCommandDialogData)viewData;
            data.Name = Name;
            data.StereoTypeId = StereoTypeId;
            data.IsTopLevelCommandInContextMenu = IsTopLevelCommandInContextMenu;
            data.ContextMenuGroupName = ContextMenuGroupName;
            data.Icon = Icon;
            data.Localizations = Localizations;
            data.Weight = Weight;
            data.ConfigurableAiAssistant = ConfigurableAiAssistant != null ? ConfigurableAiAssistant.GetViewData<ConfigurableAiAssistantContextTypeViewData>() : null;
            // A null group name is stored as the empty string, so data written here never carries
            // a null group name.
            if (data.ContextMenuGroupName == null)
            {
                data.ContextMenuGroupName = string.Empty;
            }
            // Sets the model's flag to true; the data keeps the value copied earlier in this
            // method.
            IsTopLevelCommandInContextMenu = true;
            // Replaces the Localizations value copied a few lines above with the string the
            // service returns for this model.
            data.Localizations = ConfigurableContextMenuCommandService.SerializeLocalizations(this);
        }

        /// <summary>
        /// Appends the child even when it is null, as the command model does.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_configurableAiAssistant);
            return children;
        }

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
        /// Thirteen checks run on each call. Because most setters call Validate, a single edit
        /// refreshes every property's error, not just the edited one.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsTopLevelCommandInContextMenu();
            ValidateContextMenuGroupName();
            ValidateIcon();
            ValidateLocalizations();
            ValidateWeight();
            ValidateConfigurableAiAssistant();
            ValidateIsReadOnly();
            ValidateEnglishLocalization();
            ValidateGermanLocalization();
            ValidateSelectedKnownContextMenuGroupName();
        }

        /// <summary>
        /// The error is set when there is no child, or when the child's EntityId is null; the
        /// null-conditional operator keeps a missing child from throwing. Example: a child with a
        /// null EntityId still produces the localized message.
        /// </summary>
        private void ValidateConfigurableAiAssistant()
        {
            string error = null;
            if (_configurableAiAssistant?.EntityId == null)
            {
                error = LocalizationService.Localize(ValidationAiAssistantIsNullLocalizationKey);
            }
            SetValidationError("ConfigurableAiAssistant", error);
        }

        /// <summary>
        /// Whatever string the service returns for this model is set as the group-name error.
        /// </summary>
        private void ValidateContextMenuGroupName()
        {
            string error = ConfigurableContextMenuCommandService.VerifyContextMenuGroupName(this);
            SetValidationError("ContextMenuGroupName", error);
        }

        private void ValidateGermanLocalization()
        {
            string error = null;
            SetValidationError("GermanLocalization", error);
        }

        private void ValidateEnglishLocalization()
        {
            string error = null;
            SetValidationError("EnglishLocalization", error);
        }

        private void ValidateIcon()
        {
            string error = null;
            SetValidationError("Icon", error);
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError("IsReadOnly", error);
        }

        private void ValidateIsTopLevelCommandInContextMenu()
        {
            string error = null;
            SetValidationError("IsTopLevelCommandInContextMenu", error);
        }

        private void ValidateLocalizations()
        {
            string error = null;
            SetValidationError("Localizations", error);
        }

        /// <summary>
        /// The name check is delegated to the service, which receives the whole model.
        /// </summary>
        private void ValidateName()
        {
            string error = ConfigurableContextMenuCommandService.VerifyName(this);
            SetValidationError("Name", error);
        }

        private void ValidateSelectedKnownContextMenuGroupName()
        {
            string error = null;
            SetValidationError("SelectedKnownContextMenuGroupName", error);
        }

        /// <summary>
        /// The stereotype check is delegated to the service. Its result is filed under
        /// StereoTypeId, while the StereoTypeName check always passes null.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string error = ConfigurableContextMenuCommandService.VerifyStereoType(this);
            SetValidationError("StereoTypeId", error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        private void ValidateWeight()
        {
            string error = null;
            SetValidationError("Weight", error);
        }
    }
}
