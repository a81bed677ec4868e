/*
 * Holds the editable state of a dialog for one extension command: name, stereotype, extension,
 * icon, weight, localizations and the context menu group it appears in. A static dictionary of
 * known groups is built once from ConfigurableContextMenuCommandService, and the constructor
 * selects its first entry. Choosing a known group writes ContextMenuGroupName, except for the
 * user-defined entry, which empties it. Most setters rerun the full Validate and notify only on
 * change. The service checks the name, stereotype and group, while the extension must be set and
 * must carry an EntityId. CopyFromViewData and CopyToViewData move state to and from
 * ExtensionCommandDialogData, and a service call finishes each direction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ExtensionCommandDialogData))]
    public class ExtensionCommandDialogModel : ValidatingViewModel, Interfaces.IConfigurableContextMenuCommandView
    {

        /// <summary>
        /// Shared by every instance and filled once in the static constructor. Its first key is
        /// what each new instance selects.
        /// </summary>
        private static readonly Dictionary<string, string> _knownContextMenuGroupsWithLocalization;
        private string _selectedKnownContextMenuGroupName;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _englishLocalization;
        private string _germanLocalization;
        private bool _isReadOnly;
        private bool _isTopLevelCommandInContextMenu;
        private string _contextMenuGroupName;
        private byte[] _icon;
        private string _localizations;
        private long _weight;
        private ExtensionContextTypeViewModel _extension;


        public Dictionary<string, string> KnownContextMenuGroupsWithLocalization => _knownContextMenuGroupsWithLocalization;


        public string SelectedKnownContextMenuGroupName
        {
            get => _selectedKnownContextMenuGroupName;
            set
            {
                if (_selectedKnownContextMenuGroupName != value)
                {
                    if (_selectedKnownContextMenuGroupName == value)
                    {
                        return;
                    }

                    _selectedKnownContextMenuGroupName = value;

                    // This writes the backing field, not the ContextMenuGroupName setter, so
                    // Validate runs only once below. The user-defined entry gives an empty group
                    // name; any other key, say K, becomes the group name K.
                    _contextMenuGroupName = ConfigurableContextMenuCommandService.IsUserDefinedGroupCommands(value) ? string.Empty : value;

                    // Validation runs before the three notifications, so listeners that react to
                    // them find the errors already updated.
                    Validate();
                    FirePropertyChanged(nameof(SelectedKnownContextMenuGroupName));
                    FirePropertyChanged(nameof(ContextMenuGroupName));
                    FirePropertyChanged(nameof(IsCustomContextMenuGroupUsed));
                }
            }
        }

        /// <summary>
        /// True exactly when the selected key is the service's user-defined group, the same test
        /// that empties ContextMenuGroupName. It has no setter; the selection setter announces its
        /// changes.
        /// </summary>
        public bool IsCustomContextMenuGroupUsed => ConfigurableContextMenuCommandService.IsUserDefinedGroupCommands(_selectedKnownContextMenuGroupName);

        /// <summary>
        /// Neither this property nor GermanLocalization is read from or written to the view data by
        /// name. CopyToViewData instead asks the service to serialize the whole model into
        /// Localizations.
        /// </summary>
        public string EnglishLocalization
        {
            get => _englishLocalization;
            set
            {
                if (_englishLocalization != value)
                {
                    _englishLocalization = value;
                
                    Validate();
                    FirePropertyChanged(nameof(EnglishLocalization));
                }
            }
        }
        public string GermanLocalization
        {
            get => _germanLocalization;
            set
            {
                if (_germanLocalization != value)
                {
                    _germanLocalization = value;

                    Validate();
                    FirePropertyChanged(nameof(GermanLocalization));
                }
            }
        }
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;

                    _name = value;

                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Notifies without validating. It is filled from view data but is not written back by
        /// CopyToViewData.
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Always stores the value and validates. It notifies only when the id goes from null to a
        /// value, or when EqualsIgnoreVersion returns false for the old id. Setting null over null
        /// raises no notification.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        /// <summary>
        /// Each service call receives the dictionary and returns the one to keep. The calls are
        /// chained in this order: manipulative, link, navigation, revision, goto-navigation,
        /// imaging, element-rights, destructive, and user-defined last.
        /// </summary>
        static ExtensionCommandDialogModel()
        {
            _knownContextMenuGroupsWithLocalization = new Dictionary<string, string>();
            _knownContextMenuGroupsWithLocalization = ConfigurableContextMenuCommandService.AddManipulativeCommands(_knownContextMenuGroupsWithLocalization);
            _knownContextMenuGroupsWithLocalization = ConfigurableContextMenuCommandService.AddLinkCommands(_knownContextMenuGroupsWithLocalization);
            _knownContextMenuGroupsWithLocalization = ConfigurableContextMenuCommandService.AddNavigationCommands(_knownContextMenuGroupsWithLocalization);
            _knownContextMenuGroupsWithLocalization = ConfigurableContextMenuCommandService.AddRevisionCommands(_knownContextMenuGroupsWithLocalization);
            _knownContextMenuGroupsWithLocalization = ConfigurableContextMenuCommandService.AddGotoNavigationCommands(_knownContextMenuGroupsWithLocalization);
            _knownContextMenuGroupsWithLocalization = ConfigurableContextMenuCommandService.AddImagingCommands(_knownContextMenuGroupsWithLocalization);
            _knownContextMenuGroupsWithLocalization = ConfigurableContextMenuCommandService.AddElementRightsCommands(_knownContextMenuGroupsWithLocalization);
            _knownContextMenuGroupsWithLocalization = ConfigurableContextMenuCommandService.AddDestructiveCommands(_knownContextMenuGroupsWithLocalization);
            _knownContextMenuGroupsWithLocalization = ConfigurableContextMenuCommandService.AddUserDefinedCommands(_knownContextMenuGroupsWithLocalization);
        }

        /// <summary>
        /// Runs the selection setter with the dictionary's first key. That also sets
        /// ContextMenuGroupName and runs Validate before any data is loaded. First throws if the
        /// service calls produced no entries. Because Extension is still null at this point,
        /// ValidateExtension records its localized error.
        /// </summary>
        public ExtensionCommandDialogModel()
        {
            SelectedKnownContextMenuGroupName = KnownContextMenuGroupsWithLocalization.First().Key;
        }

        /// <summary>
        /// Every property is revalidated on each call, so any setter that calls this refreshes the
        /// errors of all properties, not just its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsReadOnly();
            ValidateIsTopLevelCommandInContextMenu();
            ValidateContextMenuGroupName();
            ValidateIcon();
            ValidateLocalizations();
            ValidateWeight();
            ValidateSelectedKnownContextMenuGroupName();
            ValidateEnglishLocalization();
            ValidateGermanLocalization();
            ValidateExtension();
        }

        /// <summary>
        /// The service reads this whole model and returns the text stored as the error for Name.
        /// </summary>
        private void ValidateName()
        {
            string errorText = null;

            errorText = ConfigurableContextMenuCommandService.VerifyName(this);

            SetValidationError(nameof(Name), errorText);
        }

        private void ValidateStereoTypeName()
        {
            string errorText = null;
            SetValidationError(nameof(StereoTypeName), errorText);
        }

        /// <summary>
        /// The stereotype error also comes from the service, which judges the whole model.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string errorText = null;

            errorText = ConfigurableContextMenuCommandService.VerifyStereoType(this);

            SetValidationError(nameof(StereoTypeId), errorText);
        }

        /// <summary>
        /// Each assignment goes through its setter, so Validate runs and a notification fires for
        /// every changed value. Extension is fetched or created by ViewModelFactory with this
        /// dialog passed in, or set to null. The service call runs last, after every property holds
        /// the loaded data, and it receives the raw group name from the view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ExtensionCommandDialogData tViewData = (ExtensionCommandDialogData)viewData;
            Name = tViewData.Name;
            StereoTypeName = tViewData.StereoTypeName;
            StereoTypeId = tViewData.StereoTypeId;
            IsTopLevelCommandInContextMenu = tViewData.IsTopLevelCommandInContextMenu;
            ContextMenuGroupName = tViewData.ContextMenuGroupName;
            Icon = tViewData.Icon;
            Localizations = tViewData.Localizations;
            Weight = tViewData.Weight;
            Extension = tViewData.Extension != null ? ViewModelFactory.GetOrCreate<ExtensionContextTypeViewModel>(this, tViewData.Extension) : null;

            ConfigurableContextMenuCommandService.SetupOnCopyFromViewData(this, tViewData.ContextMenuGroupName);
        }

        /// <summary>
        /// Localizations is copied here, then replaced on the last line by the service's
        /// serialization of this model, so the view data keeps the serialized text. Extension is
        /// written as null when none is set.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ExtensionCommandDialogData tViewData = (ExtensionCommandDialogData)viewData;
            tViewData.Name = Name;
            tViewData.StereoTypeId = StereoTypeId;
            tViewData.IsTopLevelCommandInContextMenu = IsTopLevelCommandInContextMenu;
            tViewData.ContextMenuGroupName = ContextMenuGroupName;
            tViewData.Icon = Icon;
            tViewData.Localizations = Localizations;
            tViewData.Weight = Weight;
            tViewData.Extension = Extension?.GetViewData<ExtensionContextTypeViewData>();

            tViewData.Localizations = ConfigurableContextMenuCommandService.SerializeLocalizations(this);
        }

        /// <summary>
        /// Yields zero, one or two ids: the dialog's own and its stereotype's, skipping any that
        /// are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        private void ValidateIsReadOnly()
        {
            string errorText = null;

            SetValidationError(nameof(IsReadOnly), errorText);
        }

        public bool IsTopLevelCommandInContextMenu
        {
            get => _isTopLevelCommandInContextMenu;
            set
            {
                if (_isTopLevelCommandInContextMenu != value)
                {
                    var oldValue = _isTopLevelCommandInContextMenu;

                    _isTopLevelCommandInContextMenu = value;

                    Validate();
                    FirePropertyChanged(nameof(IsTopLevelCommandInContextMenu));
                }
            }
        }

        /// <summary>
        /// Editing this directly validates and notifies but leaves
        /// SelectedKnownContextMenuGroupName unchanged. Only the selection setter updates both.
        /// </summary>
        public string ContextMenuGroupName
        {
            get => _contextMenuGroupName;
            set
            {
                if (_contextMenuGroupName != value)
                {
                    var oldValue = _contextMenuGroupName;

                    _contextMenuGroupName = value;

                    Validate();
                    FirePropertyChanged(nameof(ContextMenuGroupName));
                }
            }
        }

        /// <summary>
        /// Change detection compares array references, so changing bytes inside the current array
        /// raises no notification.
        /// </summary>
        public byte[] Icon
        {
            get => _icon;
            set
            {
                if (_icon != value)
                {
                    var oldValue = _icon;

                    _icon = value;

                    Validate();
                    FirePropertyChanged(nameof(Icon));
                }
            }
        }

        public string Localizations
        {
            get => _localizations;
            set
            {
                if (_localizations != value)
                {
                    var oldValue = _localizations;

                    _localizations = value;

                    Validate();
                    FirePropertyChanged(nameof(Localizations));
                }
            }
        }

        public long Weight
        {
            get => _weight;
            set
            {
                if (_weight != value)
                {
                    var oldValue = _weight;

                    _weight = value;

                    Validate();
                    FirePropertyChanged(nameof(Weight));
                }
            }
        }

        private void ValidateIsTopLevelCommandInContextMenu()
        {
            string errorText = null;

            SetValidationError(nameof(IsTopLevelCommandInContextMenu), errorText);
        }

        private void ValidateContextMenuGroupName()
        {
            string errorText = null;

            errorText = ConfigurableContextMenuCommandService.VerifyContextMenuGroupName(this);

            SetValidationError(nameof(ContextMenuGroupName), errorText);
        }

        private void ValidateIcon()
        {
            string errorText = null;

            SetValidationError(nameof(Icon), errorText);
        }

        /// <summary>
        /// Fails when no extension is attached and also when the attached one has no EntityId. The
        /// error text comes from the localization service under the key shown.
        /// </summary>
        private void ValidateExtension()
        {
            string errorText = null;
            if (_extension == null || _extension.EntityId == null)
            {
                errorText = LocalizationService.Localize("ExtensionCommandDialog_Validation_ExtensionIsNull");
            }

            SetValidationError(nameof(Extension), errorText);
        }

        private void ValidateLocalizations()
        {
            string errorText = null;

            SetValidationError(nameof(Localizations), errorText);
        }

        /// <summary>
        /// Appends _extension as it is, after the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.Add(_extension);
            return children;
        }

        private void ValidateWeight()
        {
            string errorText = null;

            SetValidationError(nameof(Weight), errorText);
        }

        /// <summary>
        /// An Extension child is stored in the field directly, so unlike the Extension setter it
        /// triggers neither Validate nor a notification. The cast throws for other types. Every
        /// child, including those passed to the base, gets this dialog as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Extension))
            {
                _extension = (ExtensionContextTypeViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Attaches a new extension to this dialog as parent, then revalidates. Validation is where
        /// a missing extension, or one without an EntityId, becomes an error.
        /// </summary>
        public ExtensionContextTypeViewModel Extension
        {
            get => _extension;
            set
            {
                if (_extension != value)
                {
                    _extension = value;
                    if (_extension != null)
                    {
                        _extension.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(Extension));
                }
            }
        }

        private void ValidateSelectedKnownContextMenuGroupName()
        {
            string errorText = null;
            SetValidationError(nameof(SelectedKnownContextMenuGroupName), errorText);
        }

        private void ValidateEnglishLocalization()
        {
            string errorText = null;

            SetValidationError(nameof(EnglishLocalization), errorText);
        }

        private void ValidateGermanLocalization()
        {
            string errorText = null;

            SetValidationError(nameof(GermanLocalization), errorText);
        }
    }
}
