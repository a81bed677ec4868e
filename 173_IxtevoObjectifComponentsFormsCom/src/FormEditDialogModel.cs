/*
 * Backs a dialog for editing a form definition. It loads a FormEditDialogData into bindable
 * properties, validates them and writes them back. CopyFromViewData assigns each property through
 * its setter. InitDialogFromViewData then decodes the stored command localizations, matches the
 * context-menu group names against the known groups built in the constructor, and works out which
 * execution kinds and commands are offered. The model listens to its own PropertyChanged, so
 * changes to the stereotype hierarchy, usage kind or execution kind recompute those offerings.
 * CopyToViewData copies the properties back and ends with UpdateViewDataFromDialog, which
 * overrides the localization XML and the top-level flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Constants = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// View model paired with FormEditDialogData. Nearly every data setter calls Validate, which
    /// re-runs all per-property checks. Three of them can report an error: an empty Name, a missing
    /// ContextStereoTypeId for EditElementProperties forms, and a missing ContextQueryInstanceId
    /// for EditQueryFilter forms.
    /// </summary>
    [ViewModel(typeof(FormEditDialogData))]
    public class FormEditDialogModel : ValidatingViewModel
    {
        #region Constructors

        public FormEditDialogModel()
        {
            // These three designer-launch options are handed to the base class through
            // AdditionalIgnoredPropertiesForSettingDirtyFlag.
            _additionalIgnoredPropertiesForSettingDirtyFlag = InitAdditionalIgnoredPropertiesForSettingDirtyFlag();
            // The full localized set of execution kinds, kept unchanged. UpdateFormExecutionKinds
            // filters a copy of it each time the offered kinds are recomputed.
            _availableFormExecutionKindsWithLocalizations = LocalizationExtension.GetLocalizedEnums<FormExecutionKind>();
            // Fills the known context-menu groups once, before any view data is loaded.
            // SetSelectedCreateCommandContextMenuGroup and its edit twin depend on this list when
            // classifying stored group names.
            InitKnownContextMenuGroupsWithLocalization();
            // Subscribing to its own event makes changes to ContextStereoTypeHierarchy,
            // FormUsageKind or FormExecutionKind recompute the offered kinds and command flags.
            // This includes the assignments made by CopyFromViewData.
            PropertyChanged += OnPropertyChangedHandler;
        }

        #endregion

        #region Fields

        private readonly string[] _additionalIgnoredPropertiesForSettingDirtyFlag;
        /// <summary>
        /// Maps every FormExecutionKind to its display text. It is read-only and serves as the
        /// source that _formExecutionKinds is filtered from.
        /// </summary>
        private readonly Dictionary<FormExecutionKind, string> _availableFormExecutionKindsWithLocalizations;
        /// <summary>
        /// The kinds currently offered to the user. It starts empty, so the first recompute always
        /// differs in count unless the filter yields nothing. It is replaced rather than mutated,
        /// which is why a change event is raised for it.
        /// </summary>
        private Dictionary<FormExecutionKind, string> _formExecutionKinds = new Dictionary<FormExecutionKind, string>();
        /// <summary>
        /// Maps a context-menu group key to its localized display text. Only groups that pass
        /// IsValidContextMenuGroup and have a localization are added.
        /// </summary>
        private readonly Dictionary<string, string> _knownContextMenuGroupsWithLocalization = new Dictionary<string, string>();

        private EntityId _contextQueryInstanceId;
        private string   _contextQueryInstanceName;
        private string   _contextStereoTypeHierarchy;
        private EntityId _contextStereoTypeId;
        private string   _contextStereoTypeName;
        private string   _createCommandContextMenuGroupName;
        private long     _createCommandContextMenuWeight;
        private string   _createCommandEnglishLocalization;
        private byte[]   _createCommandIcon;
        private bool     _createCommandIsTopLevelCommandInContextMenu;
        private string   _createCommandGermanLocalization;
        private string   _createCommandLocalizations;
        private string   _editCommandContextMenuGroupName;
        private long     _editCommandContextMenuWeight;
        private string   _editCommandEnglishLocalization;
        private byte[]   _editCommandIcon;
        private bool     _editCommandIsTopLevelCommandInContextMenu;
        private string   _editCommandGermanLocalization;
        private string   _editCommandLocalizations;
        /// <summary>
        /// Child view model for the element. It is set either by the Element setter or directly by
        /// AddChild, and its parent is pointed at this model in both paths.
        /// </summary>
        private ElementStateViewModel _element;
        private FormExecutionKind _formExecutionKind;
        private FormUsageKind _formUsageKind;
        private bool   _isCreateCommandConfigurable;
        private bool   _isDefault;
        private bool   _isEditCommandConfigurable;
        private bool   _isFormExecutionKindEnabled;
        private bool   _isReadOnly;
        private string _name;
        /// <summary>
        /// Temporary stereotype choice that overrides the stored name in
        /// DisplayedContextStereoTypeName until InitDialogFromViewData resets it to null.
        /// </summary>
        private string _newlySelectedContextStereoTypeName;
        private bool   _openDesignerInFloatingPane;
        private bool   _openDesignerWithAutoGenerator;
        private bool   _openFormDesigner;
        /// <summary>
        /// Holds the stored create-command group when it is one of the known groups, or an empty
        /// string when it is not. Setting it also overwrites _createCommandContextMenuGroupName.
        /// </summary>
        private string _selectedKnownCreateCommandContextMenuGroupName;
        private string _selectedKnownEditCommandContextMenuGroupName;
        private string _tabPositionSettings;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the array built once in the constructor, so every call yields the same three
        /// names.
        /// </summary>
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
        {
            get { return _additionalIgnoredPropertiesForSettingDirtyFlag; }
        }

        public EntityId ContextQueryInstanceId
        {
            get { return _contextQueryInstanceId; }
            // The new id is stored and validated even when no event fires. The event is raised
            // only for a real identity change: null to non-null, or a non-null old id that differs
            // from the new one when versions are ignored. For example, replacing an id with the
            // same entity at a newer version updates the field silently. Null to null raises
            // nothing.
            set
            {
                EntityId oldValue = _contextQueryInstanceId;
                _contextQueryInstanceId = value;
                Validate();
                if ((oldValue == null && _contextQueryInstanceId != null) ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_contextQueryInstanceId))
                {
                    FirePropertyChanged("ContextQueryInstanceId");
                }
            }
        }

        public string ContextQueryInstanceName
        {
            get { return _contextQueryInstanceName; }
            set
            {
                if (_contextQueryInstanceName != value)
                {
                    string oldValue = _contextQueryInstanceName;
                    _contextQueryInstanceName = value;
                    Validate();
                    FirePropertyChanged("ContextQueryInstanceName");
                }
            }
        }

        public string ContextStereoTypeHierarchy
        {
            get { return _contextStereoTypeHierarchy; }
            set
            {
                if (_contextStereoTypeHierarchy != value)
                {
                    string oldValue = _contextStereoTypeHierarchy;
                    _contextStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("ContextStereoTypeHierarchy");
                }
            }
        }

        public EntityId ContextStereoTypeId
        {
            get { return _contextStereoTypeId; }
            // Same rule as ContextQueryInstanceId: the value is always stored and validated, but
            // the event fires only when the id changes with versions ignored. Validation here
            // drives the error on DisplayedContextStereoTypeName for EditElementProperties forms.
            set
            {
                EntityId oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;
                Validate();
                if ((oldValue == null && _contextStereoTypeId != null) ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        public string ContextStereoTypeName
        {
            get { return _contextStereoTypeName; }
            // Internal and without validation, because nothing checks this name. Any error for a
            // missing stereotype is reported against DisplayedContextStereoTypeName and
            // ContextStereoTypeId instead.
            internal set
            {
                if (_contextStereoTypeName != value)
                {
                    _contextStereoTypeName = value;
                    FirePropertyChanged("ContextStereoTypeName");
                }
            }
        }

        public string CreateCommandContextMenuGroupName
        {
            get { return _createCommandContextMenuGroupName; }
            set
            {
                if (_createCommandContextMenuGroupName != value)
                {
                    string oldValue = _createCommandContextMenuGroupName;
                    _createCommandContextMenuGroupName = value;
                    Validate();
                    FirePropertyChanged("CreateCommandContextMenuGroupName");
                }
            }
        }

        public long CreateCommandContextMenuWeight
        {
            get { return _createCommandContextMenuWeight; }
            set
            {
                if (_createCommandContextMenuWeight != value)
                {
                    long oldValue = _createCommandContextMenuWeight;
                    _createCommandContextMenuWeight = value;
                    Validate();
                    FirePropertyChanged("CreateCommandContextMenuWeight");
                }
            }
        }

        /// <summary>
        /// The German and English texts are not stored as separate fields in the view data. They
        /// are decoded from CreateCommandLocalizations on load and re-encoded into it by
        /// UpdateViewDataFromDialog on save.
        /// </summary>
        public string CreateCommandEnglishLocalization
        {
            get { return _createCommandEnglishLocalization; }
            set
            {
                if (_createCommandEnglishLocalization != value)
                {
                    _createCommandEnglishLocalization = value;
                    Validate();
                    FirePropertyChanged("CreateCommandEnglishLocalization");
                }
            }
        }

        public byte[] CreateCommandIcon
        {
            get { return _createCommandIcon; }
            // Arrays are compared by reference, so assigning a different array with identical
            // bytes still counts as a change, validates and raises the event.
            set
            {
                if (_createCommandIcon != value)
                {
                    byte[] oldValue = _createCommandIcon;
                    _createCommandIcon = value;
                    Validate();
                    FirePropertyChanged("CreateCommandIcon");
                }
            }
        }

        public bool CreateCommandIsTopLevelCommandInContextMenu
        {
            get { return _createCommandIsTopLevelCommandInContextMenu; }
            set
            {
                if (_createCommandIsTopLevelCommandInContextMenu != value)
                {
                    bool oldValue = _createCommandIsTopLevelCommandInContextMenu;
                    _createCommandIsTopLevelCommandInContextMenu = value;
                    Validate();
                    FirePropertyChanged("CreateCommandIsTopLevelCommandInContextMenu");
                }
            }
        }

        public string CreateCommandGermanLocalization
        {
            get { return _createCommandGermanLocalization; }
            set
            {
                if (_createCommandGermanLocalization != value)
                {
                    _createCommandGermanLocalization = value;
                    Validate();
                    FirePropertyChanged("CreateCommandGermanLocalization");
                }
            }
        }

        /// <summary>
        /// Serialized form of the two create-command texts. On save, the value copied from here is
        /// replaced by one freshly built from the German and English properties.
        /// </summary>
        public string CreateCommandLocalizations
        {
            get { return _createCommandLocalizations; }
            set
            {
                if (_createCommandLocalizations != value)
                {
                    string oldValue = _createCommandLocalizations;
                    _createCommandLocalizations = value;
                    Validate();
                    FirePropertyChanged("CreateCommandLocalizations");
                }
            }
        }

        /// <summary>
        /// Shows the user's pending pick when there is one, otherwise the stored name. For example,
        /// with stored "A" and pending "B" it yields "B"; once the pending value is reset to null
        /// it yields "A".
        /// </summary>
        public string DisplayedContextStereoTypeName
        {
            get { return _newlySelectedContextStereoTypeName ?? _contextStereoTypeName; }
        }

        public string EditCommandContextMenuGroupName
        {
            get { return _editCommandContextMenuGroupName; }
            set
            {
                if (_editCommandContextMenuGroupName != value)
                {
                    string oldValue = _editCommandContextMenuGroupName;
                    _editCommandContextMenuGroupName = value;
                    Validate();
                    FirePropertyChanged("EditCommandContextMenuGroupName");
                }
            }
        }

        public long EditCommandContextMenuWeight
        {
            get { return _editCommandContextMenuWeight; }
            set
            {
                if (_editCommandContextMenuWeight != value)
                {
                    long oldValue = _editCommandContextMenuWeight;
                    _editCommandContextMenuWeight = value;
                    Validate();
                    FirePropertyChanged("EditCommandContextMenuWeight");
                }
            }
        }

        public string EditCommandEnglishLocalization
        {
            get { return _editCommandEnglishLocalization; }
            set
            {
                if (_editCommandEnglishLocalization != value)
                {
                    _editCommandEnglishLocalization = value;
                    Validate();
                    FirePropertyChanged("EditCommandEnglishLocalization");
                }
            }
        }

        public byte[] EditCommandIcon
        {
            get { return _editCommandIcon; }
            set
            {
                if (_editCommandIcon != value)
                {
                    byte[] oldValue = _editCommandIcon;
                    _editCommandIcon = value;
                    Validate();
                    FirePropertyChanged("EditCommandIcon");
                }
            }
        }

        public bool EditCommandIsTopLevelCommandInContextMenu
        {
            get { return _editCommandIsTopLevelCommandInContextMenu; }
            set
            {
                if (_editCommandIsTopLevelCommandInContextMenu != value)
                {
                    bool oldValue = _editCommandIsTopLevelCommandInContextMenu;
                    _editCommandIsTopLevelCommandInContextMenu = value;
                    Validate();
                    FirePropertyChanged("EditCommandIsTopLevelCommandInContextMenu");
                }
            }
        }

        public string EditCommandGermanLocalization
        {
            get { return _editCommandGermanLocalization; }
            set
            {
                if (_editCommandGermanLocalization != value)
                {
                    _editCommandGermanLocalization = value;
                    Validate();
                    FirePropertyChanged("EditCommandGermanLocalization");
                }
            }
        }

        public string EditCommandLocalizations
        {
            get { return _editCommandLocalizations; }
            set
            {
                if (_editCommandLocalizations != value)
                {
                    string oldValue = _editCommandLocalizations;
                    _editCommandLocalizations = value;
                    Validate();
                    FirePropertyChanged("EditCommandLocalizations");
                }
            }
        }

        /// <summary>
        /// Each new non-null element is re-parented to this model before validation. Assigning null
        /// clears the child without touching the old element's parent.
        /// </summary>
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
                        _element.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        public FormExecutionKind FormExecutionKind
        {
            get { return _formExecutionKind; }
            set
            {
                if (_formExecutionKind != value)
                {
                    FormExecutionKind oldValue = _formExecutionKind;
                    _formExecutionKind = value;
                    Validate();
                    FirePropertyChanged("FormExecutionKind");
                }
            }
        }

        /// <summary>
        /// Exposes the filtered dictionary itself, not a copy. Bindings see a new set only through
        /// the FormExecutionKinds change event raised when the dictionary is replaced.
        /// </summary>
        public Dictionary<FormExecutionKind, string> FormExecutionKinds
        {
            get { return _formExecutionKinds; }
        }

        public FormUsageKind FormUsageKind
        {
            get { return _formUsageKind; }
            set
            {
                if (_formUsageKind != value)
                {
                    FormUsageKind oldValue = _formUsageKind;
                    _formUsageKind = value;
                    Validate();
                    FirePropertyChanged("FormUsageKind");
                }
            }
        }

        /// <summary>
        /// Derived by HandleFormCommandSettings rather than edited, so the setter skips validation
        /// and only raises the event on a real change.
        /// </summary>
        public bool IsCreateCommandConfigurable
        {
            get { return _isCreateCommandConfigurable; }
            set
            {
                if (_isCreateCommandConfigurable == value)
                {
                    return;
                }

                _isCreateCommandConfigurable = value;
                FirePropertyChanged("IsCreateCommandConfigurable");
            }
        }

        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                if (_isDefault != value)
                {
                    bool oldValue = _isDefault;
                    _isDefault = value;
                    Validate();
                    FirePropertyChanged("IsDefault");
                }
            }
        }

        public bool IsEditCommandConfigurable
        {
            get { return _isEditCommandConfigurable; }
            set
            {
                if (_isEditCommandConfigurable == value)
                {
                    return;
                }

                _isEditCommandConfigurable = value;
                FirePropertyChanged("IsEditCommandConfigurable");
            }
        }

        /// <summary>
        /// True only for EditElementProperties forms. It is set on each recompute by
        /// HandleFormExecutionKindSettings.
        /// </summary>
        public bool IsFormExecutionKindEnabled
        {
            get { return _isFormExecutionKindEnabled; }
            set
            {
                if (_isFormExecutionKindEnabled == value)
                {
                    return;
                }
                
                _isFormExecutionKindEnabled = value;
                FirePropertyChanged("IsFormExecutionKindEnabled");
            }
        }

        /// <summary>
        /// Raises the change event without validating. ValidateIsReadOnly never reports an error.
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

        /// <summary>
        /// Populated once in the constructor and never cleared. IsKnownContextMenuGroup searches
        /// its keys.
        /// </summary>
        public Dictionary<string, string> KnownContextMenuGroupsWithLocalization
        {
            get { return _knownContextMenuGroupsWithLocalization; }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string NewlySelectedContextStereoTypeName
        {
            get { return _newlySelectedContextStereoTypeName; }
            // There is no equality check, so every assignment raises the event, including one with
            // the same value. The event names DisplayedContextStereoTypeName because that is the
            // property whose value depends on this one.
            set
            {
                _newlySelectedContextStereoTypeName = value;
                FirePropertyChanged("DisplayedContextStereoTypeName");
            }
        }

        /// <summary>
        /// These three designer flags raise their event on every assignment, even an unchanged one,
        /// and do not run validation. They are not copied to or from the view data.
        /// </summary>
        public bool OpenDesignerInFloatingPane
        {
            get { return _openDesignerInFloatingPane; }
            set
            {
                _openDesignerInFloatingPane = value;
                FirePropertyChanged("OpenDesignerInFloatingPane");
            }
        }

        public bool OpenDesignerWithAutoGenerator
        {
            get { return _openDesignerWithAutoGenerator; }
            set
            {
                _openDesignerWithAutoGenerator = value;
                FirePropertyChanged("OpenDesignerWithAutoGenerator");
            }
        }

        public bool OpenFormDesigner
        {
            get { return _openFormDesigner; }
            set
            {
                _openFormDesigner = value;
                FirePropertyChanged("OpenFormDesigner");
            }
        }

        public string SelectedKnownCreateCommandContextMenuGroupName
        {
            get { return _selectedKnownCreateCommandContextMenuGroupName; }
            // Writing the backing field of CreateCommandContextMenuGroupName directly bypasses
            // that setter's own check. Both events are therefore raised here explicitly. Choosing
            // a known group always replaces the free-text group name.
            set
            {
                if (_selectedKnownCreateCommandContextMenuGroupName == value)
                {
                    return;
                }
                _selectedKnownCreateCommandContextMenuGroupName = value;
                _createCommandContextMenuGroupName = value;
                Validate();
                FirePropertyChanged("SelectedKnownCreateCommandContextMenuGroupName");
                FirePropertyChanged("CreateCommandContextMenuGroupName");
            }
        }

        public string SelectedKnownEditCommandContextMenuGroupName
        {
            get { return _selectedKnownEditCommandContextMenuGroupName; }
            // Edit-command counterpart of the create selection: it also overwrites the edit group
            // name field directly and raises both change events.
            set
            {
                if (_selectedKnownEditCommandContextMenuGroupName == value)
                {
                    return;
                }
                _selectedKnownEditCommandContextMenuGroupName = value;
                _editCommandContextMenuGroupName = value;
                Validate();
                FirePropertyChanged("SelectedKnownEditCommandContextMenuGroupName");
                FirePropertyChanged("EditCommandContextMenuGroupName");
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
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        #endregion
        
        #region Methods

        /// <summary>
        /// The element child goes straight into the field, so no validation or Element change event
        /// runs here. Other children go to the base class. Every child, element or not, gets this
        /// model as its parent afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each value goes through its public setter, so validation and change events run during
        /// loading. The FormUsageKind assignment can trigger the handler, which may rewrite
        /// FormExecutionKind. The stored FormExecutionKind is then assigned afterwards and
        /// overrides that derived value. InitDialogFromViewData must come last, because it reads
        /// the group names and localization XML assigned above.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            FormEditDialogData formEditDialogData = (FormEditDialogData)viewData;

            Name = formEditDialogData.Name;
            TabPositionSettings = formEditDialogData.TabPositionSettings;
            ContextStereoTypeName = formEditDialogData.ContextStereoTypeName;
            ContextStereoTypeId = formEditDialogData.ContextStereoTypeId;
            IsDefault = formEditDialogData.IsDefault;
            EditCommandIsTopLevelCommandInContextMenu = formEditDialogData.EditCommandIsTopLevelCommandInContextMenu;
            CreateCommandIsTopLevelCommandInContextMenu = formEditDialogData.CreateCommandIsTopLevelCommandInContextMenu;

            CreateCommandContextMenuGroupName = formEditDialogData.CreateCommandContextMenuGroupName;
            EditCommandContextMenuGroupName = formEditDialogData.EditCommandContextMenuGroupName;
            CreateCommandContextMenuWeight = formEditDialogData.CreateCommandContextMenuWeight;
            EditCommandContextMenuWeight = formEditDialogData.EditCommandContextMenuWeight;
            CreateCommandLocalizations = formEditDialogData.CreateCommandLocalizations;
            EditCommandLocalizations = formEditDialogData.EditCommandLocalizations;
            CreateCommandIcon = formEditDialogData.CreateCommandIcon;
            EditCommandIcon = formEditDialogData.EditCommandIcon;
            ContextStereoTypeHierarchy = formEditDialogData.ContextStereoTypeHierarchy;
            FormUsageKind = formEditDialogData.FormUsageKind;
            ContextQueryInstanceName = formEditDialogData.ContextQueryInstanceName;
            ContextQueryInstanceId = formEditDialogData.ContextQueryInstanceId;
            FormExecutionKind = formEditDialogData.FormExecutionKind;

            // Reuses or creates the element view model from the factory for the stored element
            // data. Without element data the child is cleared.
            Element = formEditDialogData.Element != null
                          ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, formEditDialogData.Element)
                          : null;

            InitDialogFromViewData(formEditDialogData);
        }

        /// <summary>
        /// CopyToViewData copies the plain properties first. UpdateViewDataFromDialog must run
        /// afterwards, because it replaces the localization XML and both top-level flags written
        /// here with values derived from the dialog state.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            FormEditDialogData formEditDialogData = (FormEditDialogData)viewData;

            formEditDialogData.Name = Name;
            // ContextStereoTypeHierarchy is written in UpdateViewDataFromDialog.
            formEditDialogData.ContextStereoTypeId = ContextStereoTypeId;
            formEditDialogData.TabPositionSettings = TabPositionSettings;
            formEditDialogData.IsDefault = IsDefault;
            formEditDialogData.EditCommandIsTopLevelCommandInContextMenu = EditCommandIsTopLevelCommandInContextMenu;
            formEditDialogData.CreateCommandIsTopLevelCommandInContextMenu =
                CreateCommandIsTopLevelCommandInContextMenu;
            formEditDialogData.CreateCommandContextMenuGroupName = CreateCommandContextMenuGroupName;
            formEditDialogData.EditCommandContextMenuGroupName = EditCommandContextMenuGroupName;
            formEditDialogData.CreateCommandContextMenuWeight = CreateCommandContextMenuWeight;
            formEditDialogData.EditCommandContextMenuWeight = EditCommandContextMenuWeight;
            formEditDialogData.CreateCommandLocalizations = CreateCommandLocalizations;
            formEditDialogData.EditCommandLocalizations = EditCommandLocalizations;
            formEditDialogData.CreateCommandIcon = CreateCommandIcon;
            formEditDialogData.EditCommandIcon = EditCommandIcon;
            formEditDialogData.FormUsageKind = FormUsageKind;
            formEditDialogData.ContextQueryInstanceName = ContextQueryInstanceName;
            formEditDialogData.ContextQueryInstanceId = ContextQueryInstanceId;
            formEditDialogData.FormExecutionKind = FormExecutionKind;
            formEditDialogData.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;

            UpdateViewDataFromDialog(formEditDialogData);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Appends the Element child to whatever the base class reports as children.
            List<ViewModel> children = base.GetChildren();
            children.Add(_element);
            return children;
        }

        /// <summary>
        /// Yields between zero and three ids, skipping nulls, in this order: the model's own
        /// entity, the context stereotype, then the context query instance.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
            }

            if (ContextQueryInstanceId != null)
            {
                yield return ContextQueryInstanceId;
            }
        }

        /// <summary>
        /// The order matters where two checks share a key. ValidateContextQueryInstanceName clears
        /// the ContextQueryInstanceName error, and ValidateContextQueryInstanceId then sets the
        /// same key. Running them in the opposite order would erase the missing-query-instance
        /// error on the name field.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateElement();
            ValidateIsReadOnly();
            ValidateTabPositionSettings();
            ValidateNewlySelectedContextStereoTypeName();
            ValidateContextStereoTypeName();
            ValidateContextStereoTypeId();
            ValidateOpenFormDesigner();
            ValidateIsDefault();
            ValidateOpenDesignerInFloatingPane();
            ValidateOpenDesignerWithAutoGenerator();
            ValidateEditCommandIsTopLevelCommandInContextMenu();
            ValidateCreateCommandIsTopLevelCommandInContextMenu();
            ValidateCreateCommandContextMenuGroupName();
            ValidateEditCommandContextMenuGroupName();
            ValidateCreateCommandContextMenuWeight();
            ValidateEditCommandContextMenuWeight();
            ValidateCreateCommandLocalizations();
            ValidateEditCommandLocalizations();
            ValidateCreateCommandEnglishLocalization();
            ValidateCreateCommandGermanLocalization();
            ValidateEditCommandEnglishLocalization();
            ValidateEditCommandGermanLocalization();
            ValidateSelectedKnownCreateCommandContextMenuGroupName();
            ValidateSelectedKnownEditCommandContextMenuGroupName();
            ValidateCreateCommandIcon();
            ValidateEditCommandIcon();
            ValidateContextStereoTypeHierarchy();
            ValidateFormUsageKind();
            ValidateContextQueryInstanceName();
            ValidateContextQueryInstanceId();
            ValidateFormExecutionKind();
            ValidateIsFormExecutionKindEnabled();
            ValidateIsCreateCommandConfigurable();
            ValidateIsEditCommandConfigurable();
        }

        /// <summary>
        /// The error is written under both the name and the id, so a field bound to either shows
        /// it. For example, with usage EditQueryFilter and a null id both keys get the localized
        /// message. For any other usage, both are cleared.
        /// </summary>
        private void ValidateContextQueryInstanceId()
        {
            string validationError = null;
            if (_contextQueryInstanceId == null && FormUsageKind == FormUsageKind.EditQueryFilter)
            {
                validationError = LocalizeValidationError(
                    "FormEditDialog_Validation_ContextQueryInstanceIsNecessary");
            }

            SetValidationError("ContextQueryInstanceName", validationError);
            SetValidationError("ContextQueryInstanceId", validationError);
        }

        private void ValidateContextQueryInstanceName()
        {
            string validationError = null;
            SetValidationError("ContextQueryInstanceName", validationError);
        }

        private void ValidateCreateCommandContextMenuGroupName()
        {
            string validationError = null;
            SetValidationError("CreateCommandContextMenuGroupName", validationError);
        }

        private void ValidateCreateCommandContextMenuWeight()
        {
            string validationError = null;
            SetValidationError("CreateCommandContextMenuWeight", validationError);
        }

        private void ValidateCreateCommandEnglishLocalization()
        {
            string validationError = null;
            SetValidationError("CreateCommandEnglishLocalization", validationError);
        }

        private void ValidateCreateCommandGermanLocalization()
        {
            string validationError = null;
            SetValidationError("CreateCommandGermanLocalization", validationError);
        }

        private void ValidateCreateCommandIcon()
        {
            string validationError = null;
            SetValidationError("CreateCommandIcon", validationError);
        }

        private void ValidateCreateCommandIsTopLevelCommandInContextMenu()
        {
            string validationError = null;
            SetValidationError("CreateCommandIsTopLevelCommandInContextMenu", validationError);
        }

        private void ValidateCreateCommandLocalizations()
        {
            string validationError = null;
            SetValidationError("CreateCommandLocalizations", validationError);
        }

        private void ValidateContextStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("ContextStereoTypeHierarchy", validationError);
        }

        /// <summary>
        /// Only EditElementProperties forms require a stereotype. The error is placed on
        /// DisplayedContextStereoTypeName, which is the property that shows the stereotype, as well
        /// as on the id.
        /// </summary>
        private void ValidateContextStereoTypeId()
        {
            string validationError = null;
            if (_contextStereoTypeId == null && FormUsageKind == FormUsageKind.EditElementProperties)
            {
                validationError = LocalizeValidationError("FormEditDialog_Validation_ContextStereoTypeIsNecessary");
            }
            SetValidationError("DisplayedContextStereoTypeName", validationError);
            SetValidationError("ContextStereoTypeId", validationError);
        }

        private void ValidateContextStereoTypeName()
        {
            string validationError = null;
            SetValidationError("ContextStereoTypeName", validationError);
        }

        private void ValidateEditCommandContextMenuGroupName()
        {
            string validationError = null;
            SetValidationError("EditCommandContextMenuGroupName", validationError);
        }

        private void ValidateEditCommandContextMenuWeight()
        {
            string validationError = null;
            SetValidationError("EditCommandContextMenuWeight", validationError);
        }

        private void ValidateEditCommandEnglishLocalization()
        {
            string validationError = null;
            SetValidationError("EditCommandEnglishLocalization", validationError);
        }

        private void ValidateEditCommandIcon()
        {
            string validationError = null;
            SetValidationError("EditCommandIcon", validationError);
        }

        private void ValidateEditCommandIsTopLevelCommandInContextMenu()
        {
            string validationError = null;
            SetValidationError("EditCommandIsTopLevelCommandInContextMenu", validationError);
        }

        private void ValidateEditCommandGermanLocalization()
        {
            string validationError = null;
            SetValidationError("EditCommandGermanLocalization", validationError);
        }

        private void ValidateEditCommandLocalizations()
        {
            string validationError = null;
            SetValidationError("EditCommandLocalizations", validationError);
        }

        private void ValidateElement()
        {
            string validationError = null;
            SetValidationError("Element", validationError);
        }

        private void ValidateFormExecutionKind()
        {
            string validationError = null;
            SetValidationError("FormExecutionKind", validationError);
        }

        private void ValidateFormUsageKind()
        {
            string validationError = null;
            SetValidationError("FormUsageKind", validationError);
        }

        private void ValidateIsCreateCommandConfigurable()
        {
            string validationError = null;
            SetValidationError("IsCreateCommandConfigurable", validationError);
        }

        private void ValidateIsDefault()
        {
            string validationError = null;
            SetValidationError("IsDefault", validationError);
        }

        private void ValidateIsEditCommandConfigurable()
        {
            string validationError = null;
            SetValidationError("IsEditCommandConfigurable", validationError);
        }

        private void ValidateIsFormExecutionKindEnabled()
        {
            string validationError = null;
            SetValidationError("IsFormExecutionKindEnabled", validationError);
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError("IsReadOnly", validationError);
        }

        /// <summary>
        /// A null or empty Name yields the localized empty-name message. Whitespace-only names
        /// pass.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;

            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizeValidationError("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", validationError);
        }

        private void ValidateNewlySelectedContextStereoTypeName()
        {
            string validationError = null;
            SetValidationError("NewlySelectedContextStereoTypeName", validationError);
        }

        private void ValidateOpenDesignerInFloatingPane()
        {
            string validationError = null;
            SetValidationError("OpenDesignerInFloatingPane", validationError);
        }

        private void ValidateOpenDesignerWithAutoGenerator()
        {
            string validationError = null;
            SetValidationError("OpenDesignerWithAutoGenerator", validationError);
        }

        private void ValidateOpenFormDesigner()
        {
            string validationError = null;
            SetValidationError("OpenFormDesigner", validationError);
        }
        
        private void ValidateSelectedKnownCreateCommandContextMenuGroupName()
        {
            string validationError = null;
            SetValidationError("SelectedKnownCreateCommandContextMenuGroupName", validationError);
        }

        private void ValidateSelectedKnownEditCommandContextMenuGroupName()
        {
            string validationError = null;
            SetValidationError("SelectedKnownEditCommandContextMenuGroupName", validationError);
        }

        private void ValidateTabPositionSettings()
        {
            string validationError = null;
            SetValidationError("TabPositionSettings", validationError);
        }

        /// <summary>
        /// Recomputes the offered execution kinds and command flags when one of their inputs
        /// changes. HandleFormExecutionKindSettings may assign FormExecutionKind, which fires this
        /// handler again. On that second pass, UpdateFormExecutionKinds sees an unchanged count and
        /// returns false, so the recursion stops after one extra round.
        /// </summary>
        private void OnPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ContextStereoTypeHierarchy":
                case "FormUsageKind":
                case "FormExecutionKind":
                    {
                        // Computed once per change so that both handlers agree on the same
                        // create-form decision.
                        bool isConfiguredAsCreateForm = IsFormConfiguredAsCreateForm();
                        HandleFormExecutionKindSettings(isConfiguredAsCreateForm);
                        HandleFormCommandSettings(isConfiguredAsCreateForm);
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// The edit command is configurable for EditElementProperties forms unless the kind is
        /// Create. The create command additionally needs a create form and a kind other than Edit.
        /// For example, with EditElementProperties, a create form and kind CreateAndEdit, both are
        /// configurable; with kind Edit, only the edit command is.
        /// </summary>
        private void HandleFormCommandSettings(bool formIsConfiguredAsCreateForm)
        {
            bool formUsageKindIsStereoTypeTabForm = FormUsageKind == FormUsageKind.EditElementProperties;
            IsEditCommandConfigurable = formUsageKindIsStereoTypeTabForm && FormExecutionKind != FormExecutionKind.Create;
            IsCreateCommandConfigurable = formUsageKindIsStereoTypeTabForm && formIsConfiguredAsCreateForm &&
                                          FormExecutionKind != FormExecutionKind.Edit;
        }

        private void HandleFormExecutionKindSettings(bool formIsConfiguredAsCreateForm)
        {
            // For any usage other than EditElementProperties, the selector is disabled and the
            // current kind and offered list are left as they are.
            IsFormExecutionKindEnabled = FormUsageKind == FormUsageKind.EditElementProperties;
            if (!IsFormExecutionKindEnabled)
            {
                return;
            }

            // The kind is reset only when the offered set actually changed size. This keeps a
            // user's or stored choice when the create-form status has not changed.
            if (!UpdateFormExecutionKinds(formIsConfiguredAsCreateForm))
            {
                return;
            }

            // After a change, create forms default to CreateAndEdit and other forms to Edit, which
            // is the only kind offered to them.
            FormExecutionKind = formIsConfiguredAsCreateForm ? FormExecutionKind.CreateAndEdit : FormExecutionKind.Edit;
        }

        private bool IsFormConfiguredAsCreateForm()
        {
            // A null, empty or whitespace hierarchy is never treated as a create form.
            if (string.IsNullOrWhiteSpace(ContextStereoTypeHierarchy))
            {
                return false;
            }

            // A non-blank hierarchy counts as a create form unless Constants.FormStereoTypeFilters
            // recognizes it as a supported relationship hierarchy.
            return !Constants.FormStereoTypeFilters.IsSupportedRelationshipStereoTypeHierarchy(ContextStereoTypeHierarchy);
        }

        /// <summary>
        /// Create forms are offered every available kind, and other forms only Edit. Change is
        /// detected by count alone. For example, if three kinds are available, a create form offers
        /// 3 and a non-create form 1, so switching between them replaces the set and returns true.
        /// Re-running with the same status yields the same count and returns false without raising
        /// an event.
        /// </summary>
        private bool UpdateFormExecutionKinds(bool formIsConfiguredAsCreateForm)
        {
            var newFormExecutionKinds = new Dictionary<FormExecutionKind, string>();
            foreach (KeyValuePair<FormExecutionKind, string> formExecutionKind in _availableFormExecutionKindsWithLocalizations)
            {
                if (formIsConfiguredAsCreateForm || formExecutionKind.Key == FormExecutionKind.Edit)
                {
                    newFormExecutionKinds[formExecutionKind.Key] = formExecutionKind.Value;
                }   
            }

            if (newFormExecutionKinds.Count == _formExecutionKinds.Count)
            {
                return false;
            }

            _formExecutionKinds = newFormExecutionKinds;
            FirePropertyChanged("FormExecutionKinds");
            return true;
        }


        /// <summary>
        /// These values depend on dialog state, so they replace what CopyToViewData copied. A
        /// create-command top-level flag is saved as false when the kind is Edit, and an
        /// edit-command flag as false when the kind is Create. For example, kind Edit with
        /// CreateCommandIsTopLevelCommandInContextMenu true is saved as false.
        /// </summary>
        private void UpdateViewDataFromDialog(FormEditDialogData formEditDialogData)
        {
            formEditDialogData.ContextStereoTypeHierarchy = ContextStereoTypeHierarchy;
            formEditDialogData.CreateCommandLocalizations = BuildAndSerializeLocalizations(CreateCommandGermanLocalization, CreateCommandEnglishLocalization);
            formEditDialogData.EditCommandLocalizations = BuildAndSerializeLocalizations(EditCommandGermanLocalization, EditCommandEnglishLocalization);
            formEditDialogData.CreateCommandIsTopLevelCommandInContextMenu = FormExecutionKind != FormExecutionKind.Edit && CreateCommandIsTopLevelCommandInContextMenu;
            formEditDialogData.EditCommandIsTopLevelCommandInContextMenu = FormExecutionKind != FormExecutionKind.Create && EditCommandIsTopLevelCommandInContextMenu;
        }

        private void InitDialogFromViewData(FormEditDialogData formEditDialogData)
        {
            // Clears any pending stereotype pick left from a previous load, so the displayed name
            // falls back to the stored one.
            NewlySelectedContextStereoTypeName = null;

            // When Version is 0, the dialog defaults to opening the form designer with the auto
            // generator. Otherwise these flags keep their current values.
            if (Version == 0)
            {
                OpenFormDesigner = true;
                OpenDesignerWithAutoGenerator = true;
            }

            InitCommandDefinitions(formEditDialogData);
            
            // A final recompute after everything is loaded. Because the handler already ran during
            // loading, the offered-kind count usually matches by now, and the stored
            // FormExecutionKind survives.
            bool isConfiguredAsCreateForm = IsFormConfiguredAsCreateForm();
            HandleFormExecutionKindSettings(isConfiguredAsCreateForm);
            HandleFormCommandSettings(isConfiguredAsCreateForm);
        }

        private void InitCommandDefinitions(FormEditDialogData formEditDialogData)
        {
            // Decodes into the backing fields, which skips validation and events. That is why the
            // four change events are raised by hand right after.
            DeserializeLocalizations(formEditDialogData.CreateCommandLocalizations, out _createCommandGermanLocalization, out _createCommandEnglishLocalization);
            DeserializeLocalizations(formEditDialogData.EditCommandLocalizations, out _editCommandGermanLocalization, out _editCommandEnglishLocalization);

            FirePropertyChanged("CreateCommandGermanLocalization");
            FirePropertyChanged("CreateCommandEnglishLocalization");
            FirePropertyChanged("EditCommandGermanLocalization");
            FirePropertyChanged("EditCommandEnglishLocalization");

            // Classifies each stored group as known or custom. When a stored name is empty, the
            // call returns early and the selection keeps whatever value it already had.
            SetSelectedCreateCommandContextMenuGroup(formEditDialogData.CreateCommandContextMenuGroupName);
            SetSelectedEditCommandContextMenuGroup(formEditDialogData.EditCommandContextMenuGroupName);

            // An empty stored group name falls back to the current known selection. For example,
            // an empty create group with a prior selection of "ManipulativeCommands" becomes
            // "ManipulativeCommands".
            if (string.IsNullOrEmpty(CreateCommandContextMenuGroupName))
            {
                CreateCommandContextMenuGroupName = SelectedKnownCreateCommandContextMenuGroupName;
            }

            if (string.IsNullOrEmpty(EditCommandContextMenuGroupName))
            {
                EditCommandContextMenuGroupName = SelectedKnownEditCommandContextMenuGroupName;
            }
        }

        private string[] InitAdditionalIgnoredPropertiesForSettingDirtyFlag()
        {
            return new[]
            {
                "OpenFormDesigner",
                "OpenDesignerInFloatingPane",
                "OpenDesignerWithAutoGenerator"
            };
        }

        private void InitKnownContextMenuGroupsWithLocalization()
        {
            if (_knownContextMenuGroupsWithLocalization.Count > 0)
            {
                return;
            }

            // The list from the provider is copied, so the fallback group can be added without
            // changing the provider's collection.
            IList<string> contextMenuGroupKeys = ContextMenuConfigurationProvider.GetContextMenuGroups(true).ToList();
            // Makes sure "ManipulativeCommands" is always a candidate, even if the provider does
            // not list it.
            if (!contextMenuGroupKeys.Contains("ManipulativeCommands"))
            {
                contextMenuGroupKeys.Add("ManipulativeCommands");
            }

            foreach (string contextMenuGroupKey in contextMenuGroupKeys)
            {
                object contextMenuGroupName;
                // A group is kept only when it is not excluded and has a localization.
                // Dictionary.Add requires each key to appear only once in the candidate list.
                if (IsValidContextMenuGroup(contextMenuGroupKey) &&
                    TryGetLocalizedContextMenuGroupName(contextMenuGroupKey, out contextMenuGroupName))
                {
                    _knownContextMenuGroupsWithLocalization.Add(contextMenuGroupKey, contextMenuGroupName.ToString());
                }
            }
        }

        private bool IsValidContextMenuGroup(string contextMenuGroupKey)
        {
            // These three group keys are never offered as choices. Any other key, including null,
            // passes this filter.
            if (contextMenuGroupKey == "ConstructiveDynamicCommands" ||
                contextMenuGroupKey == "ProductlineExtensionDynamicCommands" ||
                contextMenuGroupKey == "ConstructiveTileContentCommands")
            {
                return false;
            }

            return true;
        }

        private bool TryGetLocalizedContextMenuGroupName(string contextMenuGroupName,
                                                         out object localizedContextMenuGroupName)
        {
            // Tries the definition-specific key first and then the general one. For example,
            // "ManipulativeCommands" is looked up as
            // "ContextMenuGroup_Definition_ManipulativeCommands" and then as
            // "ContextMenuGroup_ManipulativeCommands". The first non-null result wins.
            if (TryLocalizeContextMenuGroupName("ContextMenuGroup_Definition_{0}", contextMenuGroupName,
                                                out localizedContextMenuGroupName))
            {
                return true;
            }

            if (TryLocalizeContextMenuGroupName("ContextMenuGroup_{0}", contextMenuGroupName,
                                                out localizedContextMenuGroupName))
            {
                return true;
            }

            return false;
        }

        private bool TryLocalizeContextMenuGroupName(string localizationKey, string contextMenuGroupName,
                                                     out object localizedContextMenuGroupName)
        {
            // Fills the {0} placeholder with the group key. A null result from LocalizationService
            // counts as no localization.
            localizedContextMenuGroupName =
                LocalizationService.Localize(string.Format(localizationKey, contextMenuGroupName), false);
            return (localizedContextMenuGroupName != null);
        }

        /// <summary>
        /// Packs the German and English texts into one UserDefinedCommandLocalizations XML string.
        /// DeserializeLocalizations reverses this on load.
        /// </summary>
        private string BuildAndSerializeLocalizations(string germanLocalization, string englishLocalization)
        {
            var userDefinedCommandLocalizations = new UserDefinedCommandLocalizations
            {
                GermanLocalization = germanLocalization,
                EnglishLocalization = englishLocalization
            };
            return userDefinedCommandLocalizations.ToXml();
        }

        private void DeserializeLocalizations(string localizationsXml, out string germanLocalization,
                                              out string englishLocalization)
        {
            // Both outputs default to empty strings. Null or empty XML, or XML that FromXml
            // rejects by throwing, leaves the texts empty instead of failing the load.
            germanLocalization = string.Empty;
            englishLocalization = string.Empty;

            UserDefinedCommandLocalizations userDefinedCommandLocalizations;
            if (!TryDeserializeLocalizations(localizationsXml, out userDefinedCommandLocalizations))
            {
                return;
            }

            // On success the texts are taken as stored, so a missing language in the XML can come
            // through as null rather than empty.
            germanLocalization = userDefinedCommandLocalizations.GermanLocalization;
            englishLocalization = userDefinedCommandLocalizations.EnglishLocalization;
        }

        private bool TryDeserializeLocalizations(string localizationsXml,
                                                 out UserDefinedCommandLocalizations localizations)
        {
            localizations = null;

            // Null or empty input is reported as a failure without attempting to parse.
            if (string.IsNullOrEmpty(localizationsXml))
            {
                return false;
            }

            // Any exception from FromXml is swallowed, and the method then returns false with a
            // null result.
            try
            {
                localizations = UserDefinedCommandLocalizations.FromXml(localizationsXml);
                return true;
            }
            catch
            {
                // ignore
            }

            return false;
        }

        private void SetSelectedCreateCommandContextMenuGroup(string contextMenuGroupName)
        {
            if (string.IsNullOrEmpty(contextMenuGroupName))
            {
                return;
            }

            // An unknown name sets the selection to an empty string. Through the selection setter,
            // this also blanks the group name field. The next line restores the real name. For
            // example, a custom "MyGroup" ends with selection "" and group name "MyGroup".
            SelectedKnownCreateCommandContextMenuGroupName = IsKnownContextMenuGroup(contextMenuGroupName) ? contextMenuGroupName : string.Empty;
            // Needed after the selection, because setting the selection has just overwritten this
            // name with either the same known value or an empty string.
            CreateCommandContextMenuGroupName = contextMenuGroupName;
        }

        private void SetSelectedEditCommandContextMenuGroup(string contextMenuGroupName)
        {
            if (string.IsNullOrEmpty(contextMenuGroupName))
            {
                return;
            }

            // Same pattern as the create command: an unknown name clears the selection, and the
            // following line restores the actual group name the selection overwrote.
            SelectedKnownEditCommandContextMenuGroupName = IsKnownContextMenuGroup(contextMenuGroupName) ? contextMenuGroupName : string.Empty;
            EditCommandContextMenuGroupName = contextMenuGroupName;
        }

        private bool IsKnownContextMenuGroup(string contextMenuGroupName)
        {
            // A linear scan of the known keys using ordinal, case-sensitive string equality. A
            // differently cased name counts as unknown.
            return
                KnownContextMenuGroupsWithLocalization.Any(
                    g => g.Key.Equals(contextMenuGroupName));
        }

        /// <summary>
        /// Looks up the message text for the given key from LocalizationService. Validation stores
        /// whatever comes back as the error.
        /// </summary>
        private string LocalizeValidationError(string errorLocalizationKey)
        {
            return LocalizationService.Localize(errorLocalizationKey);
        }

        #endregion
    }
}
