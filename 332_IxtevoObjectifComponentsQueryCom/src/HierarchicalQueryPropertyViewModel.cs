/*
 * Edits one property shown in a hierarchical query, mirroring HierarchicalQueryPropertyViewData
 * and adding display state derived from it. CopyFromViewData fills the data properties through
 * their setters. It then derives the date-time-format flags and the localized navigation path and
 * property name, and notifies ShowIcon, so the order of those steps matters. Tracked setters rerun
 * the full Validate before raising their change event, while the derived flags and localized
 * strings are set without validation. An optional layout settings child holds the icon flag;
 * ShowIcon creates it on first use, and GetChildren and AddChild expose it to the framework.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    /// <summary>
    /// Pairs this view model with its view data type. The casts in CopyFromViewData and
    /// CopyToViewData throw InvalidCastException for any other type.
    /// </summary>
    [ViewModel(typeof(HierarchicalQueryPropertyViewData))]
    public class HierarchicalQueryPropertyViewModel : ValidatingViewModel
    {
        private string _declaringTypeFullName;
        private string _displayName;
        private string _propertyName;
        private QueryPropertyKind _propertyKind;
        /// <summary>
        /// Null means the column is not sorted; SortingEnabled reads this field directly.
        /// </summary>
        private long? _sortIndex;
        private SortOrderKind _sortOrder;
        private DateTimeFormat _dateTimeFormat;
        private long _position;
        private string _calculatedPropertyFullTypeName;
        /// <summary>
        /// Compared by reference in its setter, so editing the same list instance in place raises
        /// no change event.
        /// </summary>
        private List<LocalizationKeyInfo> _navigationLocalizationKeys;
        private string _queryJoinIdentifier;
        private string _propertyLocalizationKey;
        /// <summary>
        /// Display flags set by InitDateTimeFormat and CopyFromViewData. They are not validated
        /// when they change and are not written back by CopyToViewData.
        /// </summary>
        private bool _canSetDateTimeFormat;
        private bool _isDateTimeFormatDefault;
        private PropertyTypeKind _propertyTypeKind;
        /// <summary>
        /// Child view model. Its setter makes this its parent, and ShowIcon reads it and creates it
        /// when needed.
        /// </summary>
        private HierarchicalQueryPropertyLayoutSettingsViewModel _layoutSettings;
        private bool _canHaveIcon;
        private bool _isReadOnly;

        /// <summary>
        /// Setter pattern shared by most properties here: an equal value does nothing. Otherwise
        /// the field is stored first so that Validate sees the new value, and then the change event
        /// is raised.
        /// </summary>
        public string DeclaringTypeFullName
        {
            get { return _declaringTypeFullName; }
            set
            {
                if (_declaringTypeFullName != value)
                {
                    var oldValue = _declaringTypeFullName;
                    _declaringTypeFullName = value;
                    Validate();
                    FirePropertyChanged("DeclaringTypeFullName");
                }
            }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (_displayName != value)
                {
                    var oldValue = _displayName;
                    _displayName = value;
                    Validate();
                    FirePropertyChanged("DisplayName");
                }
            }
        }

        public string PropertyName
        {
            get { return _propertyName; }
            set
            {
                if (_propertyName != value)
                {
                    var oldValue = _propertyName;
                    _propertyName = value;
                    Validate();
                    FirePropertyChanged("PropertyName");
                }
            }
        }

        public QueryPropertyKind PropertyKind
        {
            get { return _propertyKind; }
            set
            {
                if (_propertyKind != value)
                {
                    var oldValue = _propertyKind;
                    _propertyKind = value;
                    Validate();
                    FirePropertyChanged("PropertyKind");
                }
            }
        }

        /// <summary>
        /// A change that crosses between null and a value also toggles SortingEnabled, so that
        /// event fires before Validate and the SortIndex event. Example: null to 2, or 2 to null,
        /// raises SortingEnabled; 2 to 5 does not.
        /// </summary>
        public long? SortIndex
        {
            get { return _sortIndex; }
            set
            {
                if (_sortIndex != value)
                {
                    var oldValue = _sortIndex;
                    _sortIndex = value;
                    if (oldValue == null || (value == null))
                    {
                        FirePropertyChanged(nameof(SortingEnabled));
                    }
                    Validate();
                    FirePropertyChanged("SortIndex");
                }
            }
        }

        /// <summary>
        /// Computed from the field and has no setter, so it depends on the SortIndex setter to
        /// announce its changes.
        /// </summary>
        public bool SortingEnabled => this._sortIndex != null;

        public SortOrderKind SortOrder
        {
            get { return _sortOrder; }
            set
            {
                if (_sortOrder != value)
                {
                    var oldValue = _sortOrder;
                    _sortOrder = value;
                    Validate();
                    FirePropertyChanged("SortOrder");
                }
            }
        }

        public DateTimeFormat DateTimeFormat
        {
            get { return _dateTimeFormat; }
            set
            {
                if (_dateTimeFormat != value)
                {
                    var oldValue = _dateTimeFormat;
                    _dateTimeFormat = value;
                    Validate();
                    FirePropertyChanged("DateTimeFormat");
                }
            }
        }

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

        public string CalculatedPropertyFullTypeName
        {
            get { return _calculatedPropertyFullTypeName; }
            set
            {
                if (_calculatedPropertyFullTypeName != value)
                {
                    var oldValue = _calculatedPropertyFullTypeName;
                    _calculatedPropertyFullTypeName = value;
                    Validate();
                    FirePropertyChanged("CalculatedPropertyFullTypeName");
                }
            }
        }

        /// <summary>
        /// Reference comparison: assigning a different list with equal contents still notifies. The
        /// setter does not recompute LocalizedNavigationPath, which only changes through
        /// SetLocalizationProperties or SetLocalizedNavigationPath.
        /// </summary>
        public List<LocalizationKeyInfo> NavigationLocalizationKeys
        {
            get { return _navigationLocalizationKeys; }
            set
            {
                if (_navigationLocalizationKeys != value)
                {
                    var oldValue = _navigationLocalizationKeys;
                    _navigationLocalizationKeys = value;
                    Validate();
                    FirePropertyChanged("NavigationLocalizationKeys");
                }
            }
        }

        public string QueryJoinIdentifier
        {
            get { return _queryJoinIdentifier; }
            set
            {
                if (_queryJoinIdentifier != value)
                {
                    var oldValue = _queryJoinIdentifier;
                    _queryJoinIdentifier = value;
                    Validate();
                    FirePropertyChanged("QueryJoinIdentifier");
                }
            }
        }

        public string PropertyLocalizationKey
        {
            get { return _propertyLocalizationKey; }
            set
            {
                if (_propertyLocalizationKey != value)
                {
                    var oldValue = _propertyLocalizationKey;
                    _propertyLocalizationKey = value;
                    Validate();
                    FirePropertyChanged("PropertyLocalizationKey");
                }
            }
        }

        /// <summary>
        /// Unlike the join view model, there is no child collection to wire up. The layout child is
        /// attached later through LayoutSettings or AddChild.
        /// </summary>
        public HierarchicalQueryPropertyViewModel()
        {
        }

        /// <summary>
        /// Called by each tracked setter, so any such change rechecks all 21 entries, including the
        /// derived names LocalizedNavigationPath, LocalizedPropertyName and ShowIcon. Each check
        /// passes a null message.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateDisplayName();
            this.ValidatePropertyName();
            this.ValidatePropertyKind();
            this.ValidateSortIndex();
            this.ValidateSortOrder();
            this.ValidateDateTimeFormat();
            this.ValidatePosition();
            this.ValidateCalculatedPropertyFullTypeName();
            this.ValidateNavigationLocalizationKeys();
            this.ValidateQueryJoinIdentifier();
            this.ValidatePropertyLocalizationKey();
            this.ValidateDeclaringTypeFullName();
            this.ValidateLocalizedNavigationPath();
            this.ValidateLocalizedPropertyName();
            this.ValidateCanSetDateTimeFormat();
            this.ValidateIsDateTimeFormatDefault();
            this.ValidatePropertyTypeKind();
            this.ValidateLayoutSettings();
            this.ValidateCanHaveIcon();
            this.ValidateShowIcon();
            this.ValidateIsReadOnly();
        }

        private void ValidateDisplayName()
        {
            string validationMessage = null;
            SetValidationError("DisplayName", validationMessage);
        }

        private void ValidatePropertyName()
        {
            string validationMessage = null;
            SetValidationError("PropertyName", validationMessage);
        }

        private void ValidatePropertyKind()
        {
            string validationMessage = null;
            SetValidationError("PropertyKind", validationMessage);
        }

        private void ValidateSortIndex()
        {
            string validationMessage = null;
            SetValidationError("SortIndex", validationMessage);
        }

        private void ValidateSortOrder()
        {
            string validationMessage = null;
            SetValidationError("SortOrder", validationMessage);
        }

        private void ValidateDateTimeFormat()
        {
            string validationMessage = null;
            SetValidationError("DateTimeFormat", validationMessage);
        }

        private void ValidatePosition()
        {
            string validationMessage = null;
            SetValidationError("Position", validationMessage);
        }

        private void ValidateCalculatedPropertyFullTypeName()
        {
            string validationMessage = null;
            SetValidationError("CalculatedPropertyFullTypeName", validationMessage);
        }

        private void ValidateNavigationLocalizationKeys()
        {
            string validationMessage = null;
            SetValidationError("NavigationLocalizationKeys", validationMessage);
        }

        private void ValidateQueryJoinIdentifier()
        {
            string validationMessage = null;
            SetValidationError("QueryJoinIdentifier", validationMessage);
        }

        private void ValidatePropertyLocalizationKey()
        {
            string validationMessage = null;
            SetValidationError("PropertyLocalizationKey", validationMessage);
        }

        /// <summary>
        /// Order matters here. PropertyTypeKind is set before InitDateTimeFormat reads it, and the
        /// name, key, declaring type and navigation keys are set before SetLocalizationProperties
        /// uses them.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (HierarchicalQueryPropertyViewData)viewData;
            DisplayName = data.DisplayName;
            PropertyName = data.PropertyName;
            PropertyKind = data.PropertyKind;
            SortIndex = data.SortIndex;
            SortOrder = data.SortOrder;
            DateTimeFormat = data.DateTimeFormat;
            Position = data.Position;
            CalculatedPropertyFullTypeName = data.CalculatedPropertyFullTypeName;
            NavigationLocalizationKeys = data.NavigationLocalizationKeys;
            QueryJoinIdentifier = data.QueryJoinIdentifier;
            PropertyLocalizationKey = data.PropertyLocalizationKey;
            DeclaringTypeFullName = data.DeclaringTypeFullName;
            PropertyTypeKind = data.PropertyTypeKind;
            CanHaveIcon = data.CanHaveIcon;
            IsReadOnly = data.IsReadOnly;
            // ViewModelFactory.GetOrCreate supplies the layout view model from data.LayoutSettings
            // with this as context, and absent data clears the child. Both paths go through the
            // LayoutSettings setter, which sets the parent.
            LayoutSettings = data.LayoutSettings != null 
                ? ViewModelFactory.GetOrCreate<HierarchicalQueryPropertyLayoutSettingsViewModel>(this, data.LayoutSettings) 
                : null;
            
            // True only when the loaded format is Date. For DateTime properties,
            // InitDateTimeFormat below writes the same result into the backing field again.
            IsDateTimeFormatDefault = DateTimeFormat == DateTimeFormat.Date;
            SetLocalizationProperties();
            // The call is silent and does not force Date, so the loaded DateTimeFormat survives
            // and only the two flag fields change, with no events. For a non-DateTime property,
            // CanSetDateTimeFormat becomes false while IsDateTimeFormatDefault keeps the value
            // assigned just above.
            InitDateTimeFormat(true, false);
            // The LayoutSettings setter does not announce ShowIcon, so it is raised here after the
            // child may have been replaced.
            FirePropertyChanged(nameof(ShowIcon));
        }

        /// <summary>
        /// Writes the editable values, the layout child as view data (or null), and the
        /// identifiers. The date-time flags and localized strings are recomputed on load rather
        /// than stored.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (HierarchicalQueryPropertyViewData)viewData;
            data.DisplayName = this.DisplayName;
            data.PropertyName = this.PropertyName;
            data.PropertyKind = this.PropertyKind;
            data.SortIndex = this.SortIndex;
            data.SortOrder = this.SortOrder;
            data.DateTimeFormat = this.DateTimeFormat;
            data.Position = this.Position;
            data.CalculatedPropertyFullTypeName = this.CalculatedPropertyFullTypeName;
            data.IsReadOnly = this.IsReadOnly;
            data.LayoutSettings = this.LayoutSettings != null 
                ? LayoutSettings.GetViewData<HierarchicalQueryPropertyLayoutSettingsViewData>() 
                : null;
            data.CanHaveIcon = CanHaveIcon;
            data.NavigationLocalizationKeys = NavigationLocalizationKeys;
            data.DeclaringTypeFullName = DeclaringTypeFullName;
            data.QueryJoinIdentifier = QueryJoinIdentifier;
        }

        /// <summary>
        /// Only this view model's own EntityId is observed, and only when it is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        /// <summary>
        /// These private setters raise no events; SetLocalizationProperties announces both values
        /// after computing them.
        /// </summary>
        public string LocalizedNavigationPath { get; private set; }
        public string LocalizedPropertyName { get; private set; }

        /// <summary>
        /// Computes the path, then the name, and only afterwards raises both events. isNew is
        /// passed through so that a new property can take its localized name as its DisplayName.
        /// </summary>
        internal void SetLocalizationProperties(bool isNew = false)
        {
            SetLocalizedNavigationPath();
            SetLocalizedPropertyName(isNew);
            FirePropertyChanged(nameof(LocalizedNavigationPath));
            FirePropertyChanged(nameof(LocalizedPropertyName));
        }

        internal void SetLocalizedPropertyName(bool isNew = false)
        {
            if (string.IsNullOrWhiteSpace(DeclaringTypeFullName))
            {
                LocalizedPropertyName = PropertyName;
            }
            // Chooses the lookup key: PropertyLocalizationKey when it is not blank, otherwise
            // DeclaringTypeFullName and PropertyName joined with '|'; PropertyName is passed to
            // GetLocalizedString in both cases. Example: declaring type Shop.Order and property
            // Total with no key look up 'Shop.Order|Total'.
            if (!string.IsNullOrWhiteSpace(PropertyLocalizationKey))
            {
                LocalizedPropertyName = PropertyLocalizationKey.GetLocalizedString(PropertyName);
            }
            else
            {
                LocalizedPropertyName = $"{DeclaringTypeFullName}|{PropertyName}".GetLocalizedString(PropertyName);
            }
            // For a new property, DisplayName is replaced only when the lookup produced text that
            // differs from the raw PropertyName. Going through the DisplayName setter reruns
            // Validate and raises its event.
            if (isNew && (LocalizedPropertyName != PropertyName))
            {
                DisplayName = LocalizedPropertyName;
            }
        }

        /// <summary>
        /// Passes an empty string and '.' to the extension on the key list and stores the result
        /// without notification.
        /// </summary>
        internal void SetLocalizedNavigationPath()
        {
            LocalizedNavigationPath = NavigationLocalizationKeys.GetLocalizedNavigationPath("", ".");
        }

        /// <summary>
        /// Guarded setter without Validate: an equal value returns early, and a change raises only
        /// this property's event. InitDateTimeFormat can bypass it by writing the field directly.
        /// </summary>
        public bool CanSetDateTimeFormat
        {
            get { return _canSetDateTimeFormat; }
            set
            {
                if (_canSetDateTimeFormat == value)
                {
                    return;
                }
                _canSetDateTimeFormat = value;
                FirePropertyChanged(nameof(CanSetDateTimeFormat));
            }
        }
        
        public bool IsDateTimeFormatDefault
        {
            get { return _isDateTimeFormatDefault; }
            set
            {
                if (_isDateTimeFormatDefault == value)
                {
                    return;
                }
                _isDateTimeFormatDefault = value;
                FirePropertyChanged(nameof(IsDateTimeFormatDefault));
            }
        }

        public bool ShowIcon
        {
            // True only when a layout child exists and its WithIcon is set, so a missing child
            // reads as false.
            get => LayoutSettings != null && LayoutSettings.WithIcon;
            set
            {
                if (ShowIcon != value)
                {
                    var oldValue = ShowIcon;
                    // Because the guard above stops equal values, a child is created only when the
                    // icon is switched on. The new child is initialised with OwnerEntityId and
                    // assigned through LayoutSettings, which sets its parent, validates and raises
                    // LayoutSettings.
                    if (LayoutSettings == null)
                    {
                        LayoutSettings = new HierarchicalQueryPropertyLayoutSettingsViewModel();
                        LayoutSettings.InitNew(OwnerEntityId);
                    }
                    LayoutSettings.WithIcon = value;
                    FirePropertyChanged(nameof(ShowIcon));
                }
            }
        }

        private void ValidateDeclaringTypeFullName()
        {
            string validationMessage = null;
            SetValidationError("DeclaringTypeFullName", validationMessage);
        }

        /// <summary>
        /// Only DateTime properties may choose a format. With setDefaultProperty the format is
        /// first forced to Date through its setter. With silentInit the flag fields are written
        /// directly so no events fire; otherwise the flag setters raise them. Example: the defaults
        /// (false, true) on a DateTime property set Date, CanSetDateTimeFormat true and
        /// IsDateTimeFormatDefault true, all with events.
        /// </summary>
        internal void InitDateTimeFormat(bool silentInit = false, bool setDefaultProperty = true)
        {
            if (PropertyTypeKind == PropertyTypeKind.DateTime) 
            {
                if (setDefaultProperty)
                {
                    DateTimeFormat = DateTimeFormat.Date;
                }
                if (silentInit)
                {
                    _canSetDateTimeFormat = true;
                    _isDateTimeFormatDefault = DateTimeFormat == DateTimeFormat.Date;
                }
                else
                {
                    CanSetDateTimeFormat = true;
                    IsDateTimeFormatDefault = DateTimeFormat == DateTimeFormat.Date;
                }
            }
            else
            {
                // The non-DateTime branch only clears CanSetDateTimeFormat;
                // IsDateTimeFormatDefault and DateTimeFormat keep their values.
                if (silentInit)
                {
                    _canSetDateTimeFormat = false;
                }
                else
                {
                    CanSetDateTimeFormat = false;
                }
            }
        }
        
        private void ValidateLocalizedNavigationPath()
        {
            string validationMessage = null;
            SetValidationError("LocalizedNavigationPath", validationMessage);
        }

        private void ValidateLocalizedPropertyName()
        {
            string validationMessage = null;
            SetValidationError("LocalizedPropertyName", validationMessage);
        }
        
        private void ValidateCanSetDateTimeFormat()
        {
            string validationMessage = null;
            SetValidationError("CanSetDateTimeFormat", validationMessage);
        }

        private void ValidateIsDateTimeFormatDefault()
        {
            string validationMessage = null;
            SetValidationError("IsDateTimeFormatDefault", validationMessage);
        }

        /// <summary>
        /// Changing the kind reruns Validate but does not call InitDateTimeFormat, so the format
        /// flags stay as they are until InitDateTimeFormat runs.
        /// </summary>
        public PropertyTypeKind PropertyTypeKind
        {
            get { return _propertyTypeKind; }
            set
            {
                if (_propertyTypeKind != value)
                {
                    var oldValue = _propertyTypeKind;
                    _propertyTypeKind = value;
                    Validate();
                    FirePropertyChanged("PropertyTypeKind");
                }
            }
        }

        private void ValidatePropertyTypeKind()
        {
            string validationMessage = null;
            SetValidationError("PropertyTypeKind", validationMessage);
        }

        public HierarchicalQueryPropertyLayoutSettingsViewModel LayoutSettings
        {
            get { return _layoutSettings; }
            set
            {
                // Reference guard. A new child gets this as parent before Validate and the
                // LayoutSettings event; ShowIcon is not announced here.
                if (_layoutSettings != value)
                {
                    _layoutSettings = value;
                    _layoutSettings?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("LayoutSettings");
                }
            }
        }

        private void ValidateLayoutSettings()
        {
            string validationMessage = null;
            SetValidationError("LayoutSettings", validationMessage);
        }

        /// <summary>
        /// Adds the layout child to the base class's list of children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            list.Add(this._layoutSettings);
            return list;
        }

        /// <summary>
        /// For LayoutSettings the field is assigned directly, so unlike the setter this runs no
        /// Validate and raises no event. A child of the wrong type throws InvalidCastException, and
        /// the parent link is set after either branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "LayoutSettings":
                    _layoutSettings = (HierarchicalQueryPropertyLayoutSettingsViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        public bool CanHaveIcon
        {
            get { return _canHaveIcon; }
            set
            {
                if (_canHaveIcon != value)
                {
                    var oldValue = _canHaveIcon;
                    _canHaveIcon = value;
                    Validate();
                    FirePropertyChanged("CanHaveIcon");
                }
            }
        }

        private void ValidateCanHaveIcon()
        {
            string validationMessage = null;
            SetValidationError("CanHaveIcon", validationMessage);
        }

        private void ValidateShowIcon()
        {
            string validationMessage = null;
            SetValidationError("ShowIcon", validationMessage);
        }

        /// <summary>
        /// Resolved through GetThisOrParentViewModelOfType on every read; the result is not cached.
        /// </summary>
        public HierarchicalQueryDialogModel DialogModel => GetThisOrParentViewModelOfType<HierarchicalQueryDialogModel>();

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    var oldValue = _isReadOnly;
                    _isReadOnly = value;
                    Validate();
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string validationMessage = null;
            SetValidationError("IsReadOnly", validationMessage);
        }
    }
}
