/*
 * Holds the view-model state of a project's system browser: a package tree, a selected element, an
 * entity to preload, and a settings child that remembers the last expanded package by its uuid.
 * CopyFromViewData brings in the selection, the preload id, the settings and the packages, while
 * CopyToViewData writes back only the settings. InitializeViewModel registers an unsynchronized
 * model with the factory and calls the system browser service for the last expanded element. It
 * then selects that package and expands its ancestors by reflection. SetExpandedElement creates
 * the settings child on demand, so the expanded uuid always has a place to be stored.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.Reflection;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDatas;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewModels
{
    #region SystemViewModel

    /// <summary>
    /// Packages is a read-only view, and all changes go through the private _packages list.
    /// SubElements wraps Packages so a tree can bind to one combined list.
    /// </summary>
    [ViewModel(typeof(SystemViewData))]
    public class SystemViewModel : ValidatingViewModel, IExpandSettingsView, ISettingsView, IExtendedInitializingView
    {
        #region Construction

        /// <summary>
        /// Order matters here. InitSubElements reads Packages, so the read-only wrapper must exist
        /// first or a null list would be added to the composite. ObserveChildren then watches
        /// _packages for changes.
        /// </summary>
        public SystemViewModel()
        {
            Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);
            InitSubElements();
            ObserveChildren(_packages);
        }

        #endregion

        #region SubElements

        private void InitSubElements()
        {
            // The composite holds only the package list, so SubElements shows the same items as
            // Packages.
            var subElements = new ObservableCompositeList();
            subElements.AddList(Packages);
            _subElements = subElements;
        }

        private ObservableCompositeList _subElements;

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        #endregion

        #region Sorting

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        /// <summary>
        /// Starts as Unknown. The setter raises a change only when the new value differs from the
        /// current one.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;

        #endregion

        #region Name Properties

        public string Name
        {
            get
            {
                // Localizes the full type name. Any result that begins with '@' is replaced by an
                // empty string, so '@X' yields ''.
                object localizedNameAsObject = LocalizationService.Localize(GetType().FullName);
                string localizedName = (string)localizedNameAsObject;
                if (localizedName.StartsWith("@"))
                {
                    return string.Empty;
                }
                return localizedName;
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Each of the six validators sets a null error for its own property, so Validate clears
        /// errors and never records one. The property setters call it on each real assignment.
        /// </summary>
        protected override void Validate()
        {
            ValidateSelectedElementId();
            ValidatePackages(); 
            ValidateSubElementsSortCriteria(); 
            ValidateDisplayedChildViewModel();  
            ValidateSystemBrowserSettings();
            ValidateEntityIdToPreload();
        }

        #endregion

        #region Child Management

        /// <summary>
        /// Adds the settings child and then every package to the base children. The settings entry
        /// is added even when it is null.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_systemBrowserSettings); 
            children.AddRange(_packages);
            return children;
        }

        /// <summary>
        /// Routes a child by the property it belongs to. Settings replace the field directly,
        /// skipping the setter's validation and notification. Packages are appended, and any other
        /// property goes to the base class. Every routed child then gets this model as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(SystemBrowserSettings): 
                    _systemBrowserSettings = (SystemBrowserSettingsViewModel)childViewModel;
                    break;
                case nameof(Packages):
                    _packages.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region CopyFromViewData / CopyToViewData

        protected override void CopyFromViewData(ViewData viewData)
        {
            var srcViewData = (SystemViewData)viewData;
            SelectedElementId = srcViewData.SelectedElementId;
            EntityIdToPreload = srcViewData.EntityIdToPreload;
            // Settings are fetched or created through the factory when the view data has them, and
            // cleared otherwise. Because each assignment goes through a property setter, it
            // validates and may notify.
            SystemBrowserSettings = srcViewData.SystemBrowserSettings != null
                                      ? ViewModelFactory.GetOrCreate<SystemBrowserSettingsViewModel>(this, srcViewData.SystemBrowserSettings)
                                      : null; 
            _packages.CopyFromViewDataCollection(this, srcViewData.Packages);
        }

        /// <summary>
        /// Only the settings are written back. The selection, the preload id and the packages flow
        /// one way, from view data into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var dstViewData = (SystemViewData)viewData;
            dstViewData.SystemBrowserSettings = SystemBrowserSettings != null ? SystemBrowserSettings.GetViewData<SystemBrowserSettingsViewData>() : null;
        }

        /// <summary>
        /// Yields each non-null id among the model's own id, the selection and the preload target,
        /// so between zero and three ids are observed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SelectedElementId != null)
            {
                yield return SelectedElementId;
            }

            if (EntityIdToPreload != null)
            {
                yield return EntityIdToPreload;
            }
        }

        #endregion

        #region SelectedElementId

        public EntityId SelectedElementId
        {
            get { return _selectedElementId; }
            set
            {
                // Validation runs before the notification check. A change fires when the value
                // goes from null to non-null, or when an existing id differs from the new one. Two
                // ids that differ only in version raise no notification.
                EntityId oldValue = _selectedElementId;
                _selectedElementId = value;
                Validate();
                if (oldValue == null && _selectedElementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedElementId))
                {
                    FirePropertyChanged(nameof(SelectedElementId));
                }
            }
        }

        private void ValidateSelectedElementId()
        {
            string validationError = null;
            SetValidationError(nameof(SelectedElementId), validationError);
        }

        private EntityId _selectedElementId;

        #endregion

        #region Packages

        /// <summary>
        /// Assigned once in the constructor, wrapping _packages.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }

        public override bool RefreshViewOnManualChildRefresh
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Packages

        private void ValidatePackages()
        {
            string validationError = null;
            SetValidationError(nameof(Packages), validationError);
        }

        #endregion

        #region SubElementsSortCriteria

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError(nameof(SubElementsSortCriteria), validationError);
        }

        #endregion

        #region DisplayedChildViewModel

        /// <summary>
        /// Plain auto-property: setting it neither validates nor notifies.
        /// </summary>
        public ViewModel DisplayedChildViewModel { get; set; }

        private void ValidateDisplayedChildViewModel()
        {
            string validationError = null;
            SetValidationError(nameof(DisplayedChildViewModel), validationError);
        }

        #endregion

        #region SystemBrowserSettings

        public SystemBrowserSettingsViewModel SystemBrowserSettings
        {
            get { return _systemBrowserSettings; }
            // The check compares references. A non-null value is re-parented to this model before
            // validation and notification run.
            set
            {
                if (_systemBrowserSettings != value)
                {
                    _systemBrowserSettings = value;
                    if (_systemBrowserSettings != null)
                    {
                        _systemBrowserSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(SystemBrowserSettings));
                }
            }
        }

        private void ValidateSystemBrowserSettings()
        {
            string validationError = null;
            SetValidationError(nameof(SystemBrowserSettings), validationError);
        }


        private SystemBrowserSettingsViewModel _systemBrowserSettings;

        #endregion

        #region Commands

        /// <summary>
        /// Yields exactly one item, and that item is null when no settings exist yet.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            yield return SystemBrowserSettings;
        }

        #endregion

        #region ExpandSettings
        /// <summary>
        /// When no settings child exists, one is created, initialized with the session's
        /// project-user id and this parent, and then assigned through the setter. Storing the uuid
        /// fires the settings' own change notification only if the value differs.
        /// </summary>
        public void SetExpandedElement(string uuid)
        {
            if (SystemBrowserSettings == null)
            {
                SystemBrowserSettings = new SystemBrowserSettingsViewModel();
                SystemBrowserSettings.InitNew(((ObjectifSessionInfo)ViewModelService.SessionInfo).ProjectUserEntityId, this);
            }
            _systemBrowserSettings.LastExpandedPackageUuid = uuid;
        }

        #endregion

        #region IExtendedInitializingView Members

        public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
        {
            // Starts empty, so a model that is already synchronized sends nothing to preload. An
            // unsynchronized one is first registered with the factory and then sent as the only
            // preload item.
            var viewModelsToPreload = new SystemViewModel[]{};

            if (ViewModelState != ViewModelState.Synchronized)
            {
                ViewModelFactory.Instance.AddViewModel(null, this);
                viewModelsToPreload = new SystemViewModel[] { this };
            }

            ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserServices.SystemBrowserService",
                "QuerySystemBrowserForLastExpandedElement",
                this,
                viewModelsToPreload,
                Enumerable.Empty<ViewModel>(),
                false,
                null);

            // Runs when the service call leaves a non-empty uuid in the settings. new Guid throws
            // FormatException for text that is not a valid guid. Writing the same uuid back
            // through SetExpandedElement raises no notification, because the settings setter
            // compares values first.
            if (SystemBrowserSettings != null && !(string.IsNullOrEmpty(SystemBrowserSettings.LastExpandedPackageUuid)))
            {
                string uuid = SystemBrowserSettings.LastExpandedPackageUuid;
                ExpandContextInBrowser(new Guid(SystemBrowserSettings.LastExpandedPackageUuid));
                SetExpandedElement(uuid);
            }
            
            return this;
        }

        /// <summary>
        /// Nothing extra is serialized for this view.
        /// </summary>
        public XElement GetAdditionalSerializationInfo()
        {
            return null;
        }

        /// <summary>
        /// Clears every current selection in the tree, then selects the child whose Uuid matches.
        /// It then walks up through ParentViewModel, setting IsExpanded by reflection. The walk
        /// stops at this SystemViewModel, at a model without an IsExpanded property, or at null.
        /// The matched element is expanded too, because the walk starts from it.
        /// </summary>
        private void ExpandContextInBrowser(Guid uuid)
        {
            foreach (var child in GetSelectedChildren(true))
            {
                child.IsSelected = false;
            }

            if (TryGetChildViewModelByUuid(this, uuid, out ViewModel viewModel))
            {
                viewModel.IsSelected = true;
            }

            while (viewModel != null && !(viewModel is SystemViewModel))
            {
                PropertyInfo isExpandedProperty = viewModel.GetType().GetProperty("IsExpanded");
                if (isExpandedProperty != null)
                {
                    isExpandedProperty.SetValue(viewModel, true, null);
                    viewModel = viewModel.ParentViewModel;
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Searches recursively, passing true, by comparing each candidate's reflected Uuid with
        /// the target. Models without a Uuid property map to Guid.Empty, so a search for Guid.Empty
        /// can match any of them.
        /// </summary>
        private bool TryGetChildViewModelByUuid(ViewModel parentViewModel, Guid uuid, out ViewModel childViewModel)
        {
            return parentViewModel.TryGetChildViewModel(
                vm => TryGetUuid(vm).Equals(uuid),
                out childViewModel, true
            );
        }

        /// <summary>
        /// Reads a public Uuid property by reflection, so children of any type can be matched. A
        /// null model or one without the property yields Guid.Empty. A Uuid property that is not a
        /// Guid would make the unboxing cast throw InvalidCastException.
        /// </summary>
        private Guid TryGetUuid(ViewModel viewModel)
        {
            if (viewModel == null)
            {
                return Guid.Empty;
            }

            PropertyInfo uuidProperty = viewModel.GetType().GetProperty("Uuid");
            if (uuidProperty != null)
            {
                Guid uuid = (Guid)uuidProperty.GetValue(viewModel, null);
                return uuid;
            }

            return Guid.Empty;
        }

        #endregion

        #region EntityIdToPreload

        public EntityId EntityIdToPreload
        {
            get { return _entityIdToPreload; }
            set
            {
                // Uses the same rule as SelectedElementId: validate first, then notify only on a
                // null-to-value change or when the id differs ignoring version.
                EntityId oldValue = _entityIdToPreload;
                _entityIdToPreload = value;
                Validate();
                if (oldValue == null && _entityIdToPreload != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_entityIdToPreload))
                {
                    FirePropertyChanged(nameof(EntityIdToPreload));
                }
            }
        }

        private void ValidateEntityIdToPreload()
        {
            string validationError = null;
            SetValidationError(nameof(EntityIdToPreload), validationError);
        }

        private EntityId _entityIdToPreload;
        #endregion

        /// <summary>
        /// Readonly, so the Packages wrapper created in the constructor stays bound to this same
        /// list.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();
    }

    #endregion

    #region SystemBrowserSettingsViewModel

    /// <summary>
    /// Settings child of SystemViewModel. Its only state is the last expanded package uuid, kept as
    /// a string.
    /// </summary>
    [ViewModel(typeof(SystemBrowserSettingsViewData))]
    public class SystemBrowserSettingsViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Kept as text; SystemViewModel parses it into a Guid when expanding the tree.
        /// </summary>
        public string LastExpandedPackageUuid
        {
            get
            {
                return _lastExpandedPackageUuid;
            }
            set
            {
                if (_lastExpandedPackageUuid != value)
                {
                    _lastExpandedPackageUuid = value;
                    Validate();
                    FirePropertyChanged(nameof(LastExpandedPackageUuid));
                }
            }
        }

        #region Construction
        public SystemBrowserSettingsViewModel()
        {
        }
        #endregion

        #region Validation
        protected override void Validate()
        {
            ValidateLastExpandedPackageUuid();
        }
        #endregion

        #region Validation LastExpandedPackageUuid
        private void ValidateLastExpandedPackageUuid()
        {
            string validationError = null;            
            SetValidationError(nameof(LastExpandedPackageUuid), validationError);
        }
        #endregion

        #region Copy To/From RIA
        /// <summary>
        /// Goes through the property, so loading a different uuid validates and notifies.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var srcViewData = (SystemBrowserSettingsViewData)viewData;
            LastExpandedPackageUuid = srcViewData.LastExpandedPackageUuid;
        }

        /// <summary>
        /// Unlike the parent model, the settings round-trip fully: the uuid is copied in both
        /// directions.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var dstViewData = (SystemBrowserSettingsViewData)viewData;
            dstViewData.LastExpandedPackageUuid = LastExpandedPackageUuid;
        }

        /// <summary>
        /// Observes only its own id, and only when that id is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion 

        private string _lastExpandedPackageUuid;
    }
    #endregion
}
