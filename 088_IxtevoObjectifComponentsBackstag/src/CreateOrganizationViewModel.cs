/*
 * Backs a dialog that creates an organization under a chosen parent, either empty, from a template
 * or from an imported file, and reports how the operation went. CopyFromViewData loads each value
 * through its property setter, so every assignment revalidates and notifies, then refills the
 * three child collections and calls OnCopyFromViewData, which switches to template mode, appends a
 * local placeholder region and validates once more. CopyToViewData writes the state back, leaving
 * out the placeholder region and taking the parent from whichever organization in the tree is
 * marked selected. Validate reruns every per-property check on each change; most only clear their
 * error, while the name, short name, parent, template, import path and template flag have rules
 * that depend on the creation mode. Migration mode is derived: it holds only when the migration
 * flag is set and neither empty nor template creation is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// The attribute ties the class to CreateOrganizationViewData, the type that CopyFromViewData
    /// and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(CreateOrganizationViewData))]
    public class CreateOrganizationViewModel : ValidatingViewModel
    {
        private bool _createAsTemplate;
        private bool _createEmptyOrganization;
        private bool _createFromTemplate;
        private EntityId _geographicalRegionId;
        private bool _isAdministrator;
        private bool _isCreationInProgress;
        private bool _isDatabaseAdministrator;
        private bool _isEditPlaceholder;
        private bool _isMigrationFromOtherSystem;
        private string _name;
        private bool _openOrganization;
        /// <summary>
        /// These four outcome flags and OperationStatus are plain state: their setters notify on
        /// every assignment and never revalidate.
        /// </summary>
        private bool _operationCanceled;
        private bool _operationFailed;
        private string _operationStatus;
        private bool _operationSucceeded;
        /// <summary>
        /// Owner path of the organization where the user is an administrator;
        /// IsOrganizationValidInContext accepts a parent only when the parent's owner path starts
        /// with it.
        /// </summary>
        private string _organizationHierarchicalIdWhereUserIsAdmin;
        private EntityId _selectedOrganizationId;
        private EntityId _selectedTemplateId;
        private string _shortName;
        private string _xMIFilePath;
        private readonly ViewModelCollection<GeographicalRegionViewModel> _allAvailableGeographicalRegions =
            new ViewModelCollection<GeographicalRegionViewModel>();
        /// <summary>
        /// Local "uninitialized" region that OnCopyFromViewData appends; it is kept so the next
        /// load can remove it first and CopyToViewData can leave it out.
        /// </summary>
        private GeographicalRegionViewModel _placeholderGeographicalRegion;

        private readonly ViewModelCollection<OrganizationViewModel> _organizations =
            new ViewModelCollection<OrganizationViewModel>();

        private readonly ViewModelCollection<OrganizationTemplateViewModel> _organizationTemplates =
            new ViewModelCollection<OrganizationTemplateViewModel>();

        /// <summary>
        /// The read-only wrappers are live views over the private collections, so items that
        /// AddChild, AddOrganization or the CreateItemIn methods add show up at once to anything
        /// bound to the public properties.
        /// </summary>
        public CreateOrganizationViewModel()
        {
            Organizations = new System.Collections.ObjectModel.ReadOnlyObservableCollection<OrganizationViewModel>(_organizations);
            OrganizationTemplates = new System.Collections.ObjectModel.ReadOnlyObservableCollection<OrganizationTemplateViewModel>(_organizationTemplates);
            AllAvailableGeographicalRegions = new System.Collections.ObjectModel.ReadOnlyObservableCollection<GeographicalRegionViewModel>(_allAvailableGeographicalRegions);

            // Only the organization and template collections get this flag; the region collection
            // keeps its default setting.
            _organizations.IgnoreAccessRightCheck = true;
            _organizationTemplates.IgnoreAccessRightCheck = true;

            // The model listens to its own notifications so that derived properties can announce
            // themselves when their inputs change.
            PropertyChanged += CreateOrganizationViewModel_PropertyChanged;
        }

        /// <summary>
        /// IsInMigrationFromOtherSystemMode has no setter, so without this handler a change to any
        /// of its three inputs would leave bindings to it stale.
        /// </summary>
        private void CreateOrganizationViewModel_PropertyChanged(object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CreateEmptyOrganization":
                case "CreateFromTemplate":
                case "IsMigrationFromOtherSystem":
                    FirePropertyChanged("IsInMigrationFromOtherSystemMode");
                    break;
            }
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<GeographicalRegionViewModel> AllAvailableGeographicalRegions { get; private set; }

        /// <summary>
        /// Always true; no code here ever turns migration off.
        /// </summary>
        public bool AllowMigrationFromOtherSystem => true;

        public bool CreateAsTemplate
        {
            get => _createAsTemplate;
            set
            {
                // Like most setters here, this one stores the value, reruns every check, then
                // notifies, and only when the value really changes. The whole model is revalidated
                // because rules such as the template and import-path checks read several flags at
                // once.
                if (_createAsTemplate != value)
                {
                    bool oldValue = _createAsTemplate;
                    _createAsTemplate = value;
                    Validate();
                    FirePropertyChanged("CreateAsTemplate");
                }
            }
        }

        public bool CreateEmptyOrganization
        {
            get => _createEmptyOrganization;
            set
            {
                if (_createEmptyOrganization != value)
                {
                    bool oldValue = _createEmptyOrganization;
                    _createEmptyOrganization = value;
                    Validate();
                    FirePropertyChanged("CreateEmptyOrganization");
                }
            }
        }

        public bool CreateFromTemplate
        {
            get => _createFromTemplate;
            set
            {
                if (_createFromTemplate != value)
                {
                    _createFromTemplate = value;
                    Validate();
                    FirePropertyChanged("CreateFromTemplate");
                }
            }
        }

        /// <summary>
        /// This setter always stores and revalidates. It notifies only when the identity changes,
        /// ignoring version: going from null to a value notifies, while a new id that equals the
        /// old one apart from its version is stored silently.
        /// </summary>
        public EntityId GeographicalRegionId
        {
            get => _geographicalRegionId;
            set
            {
                EntityId oldValue = _geographicalRegionId;
                _geographicalRegionId = value;
                Validate();
                if (oldValue == null && _geographicalRegionId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_geographicalRegionId))
                    FirePropertyChanged("GeographicalRegionId");
            }
        }

        public bool IsAdministrator
        {
            get => _isAdministrator;
            set
            {
                if (_isAdministrator != value)
                {
                    bool oldValue = _isAdministrator;
                    _isAdministrator = value;
                    Validate();
                    FirePropertyChanged("IsAdministrator");
                }
            }
        }

        /// <summary>
        /// This setter does not revalidate, because the flag takes part in no rule.
        /// </summary>
        public bool IsCreationInProgress
        {
            get => _isCreationInProgress;
            set
            {
                if (_isCreationInProgress != value)
                {
                    _isCreationInProgress = value;
                    FirePropertyChanged("IsCreationInProgress");
                }
            }
        }

        public bool IsDatabaseAdministrator
        {
            get => _isDatabaseAdministrator;
            set
            {
                if (_isDatabaseAdministrator != value)
                {
                    bool oldValue = _isDatabaseAdministrator;
                    _isDatabaseAdministrator = value;
                    Validate();
                    FirePropertyChanged("IsDatabaseAdministrator");
                }
            }
        }

        public bool IsEditPlaceholder
        {
            get => _isEditPlaceholder;
            set
            {
                if (_isEditPlaceholder != value)
                {
                    bool oldValue = _isEditPlaceholder;
                    _isEditPlaceholder = value;
                    Validate();
                    FirePropertyChanged("IsEditPlaceholder");
                }
            }
        }

        /// <summary>
        /// Example: empty false, template false, migration true gives true; if either creation flag
        /// is true the result is false whatever the migration flag holds.
        /// </summary>
        public bool IsInMigrationFromOtherSystemMode => !CreateEmptyOrganization && !CreateFromTemplate && IsMigrationFromOtherSystem;

        public bool IsMigrationFromOtherSystem
        {
            get => _isMigrationFromOtherSystem;
            set
            {
                if (_isMigrationFromOtherSystem != value)
                {
                    bool oldValue = _isMigrationFromOtherSystem;
                    _isMigrationFromOtherSystem = value;
                    Validate();
                    FirePropertyChanged("IsMigrationFromOtherSystem");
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
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The setter raises a notification even when the value is unchanged.
        /// </summary>
        public bool OpenOrganization
        {
            get => _openOrganization;
            set
            {
                _openOrganization = value;
                FirePropertyChanged("OpenOrganization");
            }
        }

        public bool OperationCanceled
        {
            get => _operationCanceled;
            set
            {
                _operationCanceled = value;
                FirePropertyChanged("OperationCanceled");
            }
        }

        public bool OperationFailed
        {
            get => _operationFailed;
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        public string OperationStatus
        {
            get => _operationStatus;
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        public bool OperationSucceeded
        {
            get => _operationSucceeded;
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }

        public string OrganizationHierarchicalIdWhereUserIsAdmin
        {
            get => _organizationHierarchicalIdWhereUserIsAdmin;
            set
            {
                if (_organizationHierarchicalIdWhereUserIsAdmin != value)
                {
                    string oldValue = _organizationHierarchicalIdWhereUserIsAdmin;
                    _organizationHierarchicalIdWhereUserIsAdmin = value;
                    Validate();
                    FirePropertyChanged("OrganizationHierarchicalIdWhereUserIsAdmin");
                }
            }
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<OrganizationViewModel> Organizations { get; private set; }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<OrganizationTemplateViewModel> OrganizationTemplates { get; private set; }

        /// <summary>
        /// A plain auto-property: setting it neither notifies nor revalidates, and neither copy
        /// method transfers it.
        /// </summary>
        public CreateOrganizationOption SelectedCreateOption { get; set; }

        /// <summary>
        /// Uses the same version-insensitive notification rule as GeographicalRegionId. Setting it
        /// reruns the rights check in ValidateSelectedOrganizationId.
        /// </summary>
        public EntityId SelectedOrganizationId
        {
            get => _selectedOrganizationId;
            set
            {
                EntityId oldValue = _selectedOrganizationId;
                _selectedOrganizationId = value;
                Validate();
                if (oldValue == null && _selectedOrganizationId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedOrganizationId))
                    FirePropertyChanged("SelectedOrganizationId");
            }
        }

        /// <summary>
        /// Plain state that is not transferred by either copy method.
        /// </summary>
        public long SelectedOrganizationInstanceId { get; set; }

        /// <summary>
        /// Uses the same version-insensitive notification rule as GeographicalRegionId;
        /// TryGetSelectedTemplate resolves this id to a child view model.
        /// </summary>
        public EntityId SelectedTemplateId
        {
            get => _selectedTemplateId;
            set
            {
                EntityId oldValue = _selectedTemplateId;
                _selectedTemplateId = value;
                Validate();
                if (oldValue == null && _selectedTemplateId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedTemplateId))
                    FirePropertyChanged("SelectedTemplateId");
            }
        }

        public long SelectedTemplateInstanceId { get; set; }

        public string ShortName
        {
            get => _shortName;
            set
            {
                if (_shortName != value)
                {
                    string oldValue = _shortName;
                    _shortName = value;
                    Validate();
                    FirePropertyChanged("ShortName");
                }
            }
        }

        public string XMIFilePath
        {
            get => _xMIFilePath;
            set
            {
                if (_xMIFilePath != value)
                {
                    string oldValue = _xMIFilePath;
                    _xMIFilePath = value;
                    Validate();
                    FirePropertyChanged("XMIFilePath");
                }
            }
        }

        /// <summary>
        /// Routes an incoming child to the collection named by propertyName, casting it to that
        /// collection's item type, and hands unknown names to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Organizations")
                _organizations.Add((OrganizationViewModel)childViewModel);
            else if (propertyName == "OrganizationTemplates")
                _organizationTemplates.Add((OrganizationTemplateViewModel)childViewModel);
            else if (propertyName == "AllAvailableGeographicalRegions")
                _allAvailableGeographicalRegions.Add((GeographicalRegionViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            // Every child, including those the base class handled, gets this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Adds only at the top level and only when the same instance is not already present;
        /// unlike AddChild it uses the single-argument Add and does not call SetParentViewModel.
        /// </summary>
        public void AddOrganization(OrganizationViewModel organization)
        {
            if (!_organizations.Contains(organization))
                _organizations.Add(organization);
        }

        /// <summary>
        /// Each assignment below goes through a setter that calls Validate, so while loading,
        /// checks run on half-loaded state. For example, SelectedOrganizationId is checked before
        /// IsDatabaseAdministrator and the organization tree are copied. The final Validate in
        /// OnCopyFromViewData settles every error once all values are in.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CreateOrganizationViewData createOrganizationViewData = (CreateOrganizationViewData)viewData;

            Name = createOrganizationViewData.Name;
            SelectedOrganizationId = createOrganizationViewData.SelectedOrganizationId;
            IsAdministrator = createOrganizationViewData.IsAdministrator;
            SelectedTemplateId = createOrganizationViewData.SelectedTemplateId;
            CreateAsTemplate = createOrganizationViewData.CreateAsTemplate;
            ShortName = createOrganizationViewData.ShortName;
            CreateEmptyOrganization = createOrganizationViewData.CreateEmptyOrganization;
            GeographicalRegionId = createOrganizationViewData.GeographicalRegionId;
            XMIFilePath = createOrganizationViewData.XMIFilePath;
            IsEditPlaceholder = createOrganizationViewData.IsEditPlaceholder;
            OrganizationHierarchicalIdWhereUserIsAdmin = createOrganizationViewData.OrganizationHierarchicalIdWhereUserIsAdmin;
            IsDatabaseAdministrator = createOrganizationViewData.IsDatabaseAdministrator;
            IsMigrationFromOtherSystem = createOrganizationViewData.IsMigrationFromOtherSystem;
            // The collections are filled after the scalar values, so the template-flag and rights
            // checks see the new tree only in the last validation.
            _organizations.CopyFromViewDataCollection(this, createOrganizationViewData.Organizations);
            _organizationTemplates.CopyFromViewDataCollection(this, createOrganizationViewData.OrganizationTemplates);
            // The previous placeholder is removed before the refill, so repeated loads leave
            // exactly one placeholder, the one OnCopyFromViewData appends.
            if (_placeholderGeographicalRegion != null)
                _allAvailableGeographicalRegions.Remove(_placeholderGeographicalRegion);
            _allAvailableGeographicalRegions.CopyFromViewDataCollection(this, createOrganizationViewData.AllAvailableGeographicalRegions);

            // This call must come last, because it overrides CreateFromTemplate and appends to the
            // refilled region list.
            OnCopyFromViewData(createOrganizationViewData);
        }

        /// <summary>
        /// Mirrors CopyFromViewData field by field; the follow-up in OnCopyToViewData may then
        /// overwrite SelectedOrganizationId and IsMigrationFromOtherSystem.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            CreateOrganizationViewData createOrganizationViewData = (CreateOrganizationViewData)viewData;

            createOrganizationViewData.Name = Name;
            createOrganizationViewData.SelectedOrganizationId = SelectedOrganizationId;
            createOrganizationViewData.IsAdministrator = IsAdministrator;
            createOrganizationViewData.SelectedTemplateId = SelectedTemplateId;
            createOrganizationViewData.CreateAsTemplate = CreateAsTemplate;
            createOrganizationViewData.ShortName = ShortName;
            createOrganizationViewData.CreateEmptyOrganization = CreateEmptyOrganization;
            createOrganizationViewData.GeographicalRegionId = GeographicalRegionId;
            createOrganizationViewData.XMIFilePath = XMIFilePath;
            createOrganizationViewData.IsEditPlaceholder = IsEditPlaceholder;
            createOrganizationViewData.OrganizationHierarchicalIdWhereUserIsAdmin = OrganizationHierarchicalIdWhereUserIsAdmin;
            createOrganizationViewData.IsDatabaseAdministrator = IsDatabaseAdministrator;
            createOrganizationViewData.IsMigrationFromOtherSystem = IsMigrationFromOtherSystem;
            createOrganizationViewData.Organizations = _organizations.GetViewDataCollection<OrganizationViewData>();
            createOrganizationViewData.OrganizationTemplates = _organizationTemplates.GetViewDataCollection<OrganizationTemplateViewData>();
            // The local placeholder region is left out of the region list written back.
            createOrganizationViewData.AllAvailableGeographicalRegions = _allAvailableGeographicalRegions.GetViewDataCollection<GeographicalRegionViewData>(vm => vm != _placeholderGeographicalRegion);

            // This call runs after SelectedOrganizationId has been copied, so a selection in the
            // tree wins over the stored id.
            OnCopyToViewData(createOrganizationViewData);
        }

        /// <summary>
        /// With localInitialization the item is built here and initialised against this model's
        /// EntityId; otherwise ViewModelService creates it. Either way it is added to the region
        /// list with this model as owner and returned to the caller.
        /// </summary>
        public GeographicalRegionViewModel CreateItemInAllAvailableGeographicalRegions(bool localInitialization)
        {
            GeographicalRegionViewModel item;
            if (localInitialization)
            {
                item = new GeographicalRegionViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<GeographicalRegionViewModel>(this);
            }

            _allAvailableGeographicalRegions.Add(this, item);
            return item;
        }

        /// <summary>
        /// Follows the same local-or-service creation pattern as
        /// CreateItemInAllAvailableGeographicalRegions, adding the new item to the top level of the
        /// organization tree.
        /// </summary>
        public OrganizationViewModel CreateItemInOrganizations(bool localInitialization)
        {
            OrganizationViewModel item;
            if (localInitialization)
            {
                item = new OrganizationViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<OrganizationViewModel>(this);
            }

            _organizations.Add(this, item);
            return item;
        }

        /// <summary>
        /// Follows the same local-or-service creation pattern, adding the new item to the template
        /// list.
        /// </summary>
        public OrganizationTemplateViewModel CreateItemInOrganizationTemplates(bool localInitialization)
        {
            OrganizationTemplateViewModel item;
            if (localInitialization)
            {
                item = new OrganizationTemplateViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<OrganizationTemplateViewModel>(this);
            }

            _organizationTemplates.Add(this, item);
            return item;
        }

        /// <summary>
        /// Clears IsSelected depth first through every level of ChildOrganizations; a null child
        /// list ends that branch.
        /// </summary>
        private void DeselectAllOrganizations(IEnumerable<OrganizationViewModel> items)
        {
            if (items == null)
                return;
            foreach (OrganizationViewModel item in items)
            {
                item.IsSelected = false;
                DeselectAllOrganizations(item.ChildOrganizations);
            }
        }

        public void DeselectAllOrganizations()
        {
            DeselectAllOrganizations(_organizations);
        }

        /// <summary>
        /// The base list is extended with every organization, template and region, the placeholder
        /// region included; nested ChildOrganizations are not added here.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> chidren = base.GetChildren();
            chidren.AddRange(_organizations.Cast<ViewModel>());
            chidren.AddRange(_organizationTemplates.Cast<ViewModel>());
            chidren.AddRange(_allAvailableGeographicalRegions.Cast<ViewModel>());
            return chidren;
        }

        /// <summary>
        /// The list is produced lazily and holds the model's own id plus whichever of the three
        /// selection ids are set, skipping nulls.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (SelectedOrganizationId != null)
                yield return SelectedOrganizationId;
            if (SelectedTemplateId != null)
                yield return SelectedTemplateId;
            if (GeographicalRegionId != null)
                yield return GeographicalRegionId;
        }

        /// <summary>
        /// Checks a whole level before going deeper. Example: if sibling B is selected at the top
        /// and A's child A1 is also selected, B is returned. Only when no item at a level is
        /// selected does the search descend into each item's children in order.
        /// </summary>
        private OrganizationViewModel GetSelectedItem(IEnumerable<OrganizationViewModel> items)
        {
            if (items == null)
                return null;

            OrganizationViewModel selectedItem = items.FirstOrDefault(item => item.IsSelected);
            if (selectedItem != null)
                return selectedItem;

            foreach (OrganizationViewModel item in items)
            {
                selectedItem = GetSelectedItem(item.ChildOrganizations);
                if (selectedItem != null)
                    return selectedItem;
            }

            return null;
        }

        public OrganizationViewModel GetSelectedOrganization()
        {
            return GetSelectedItem(_organizations);
        }

        /// <summary>
        /// Finds an organization by the Id part only, so versions are ignored. The search is depth
        /// first, checking each item before its children, and returns the first match or null.
        /// </summary>
        private static OrganizationViewModel GetSelectedOrganization(EntityId selectedOrganizationId, 
            System.Collections.ObjectModel.ReadOnlyObservableCollection<OrganizationViewModel> organizations)
        {
            if (organizations == null)
                return null;

            foreach (OrganizationViewModel item in organizations)
            {
                if (selectedOrganizationId.Id == item.EntityId.Id)
                    return item;
                OrganizationViewModel selectedItem = GetSelectedOrganization(selectedOrganizationId, item.ChildOrganizations);
                if (selectedItem != null)
                    return selectedItem;
            }

            return null;
        }

        /// <summary>
        /// The checks run in a fixed order: a null id is refused; a database administrator is
        /// accepted without looking at the tree; then an empty admin path, a null tree, an id not
        /// found in the tree, or an organization with no owner path each lead to refusal.
        /// </summary>
        internal static bool IsOrganizationValidInContext(EntityId selectedOrganizationId, bool isDatabaseAdministrator,
            string adminOrgHierarchicalId, System.Collections.ObjectModel.ReadOnlyObservableCollection<OrganizationViewModel> organizations)
        {
            if (selectedOrganizationId == null)
                return false;
            if (isDatabaseAdministrator)
                return true;
            if (string.IsNullOrEmpty(adminOrgHierarchicalId))
                return false;
            
            if (organizations == null)
                return false;

            OrganizationViewModel selectedOrganization = GetSelectedOrganization(selectedOrganizationId, organizations);
            if (string.IsNullOrEmpty(selectedOrganization?.HierarchicalOwnerId))
                return false;

            // The selected parent is allowed when its owner path begins with the admin path. For
            // example, admin ",1,4," allows ",1,4," and ",1,4,7," but not ",1,5,". Both paths end
            // with a separator, so ",1,4," does not match ",1,40,". The comparison is ordinal.
            return selectedOrganization.HierarchicalOwnerId.StartsWith(adminOrgHierarchicalId, StringComparison.Ordinal);
        }

        /// <summary>
        /// Removes the item from the backing list, and the read-only Organizations-style wrapper
        /// shows the change at once; these removers do not clear the item's parent.
        /// </summary>
        public void RemoveItemFromAllAvailableGeographicalRegions(GeographicalRegionViewModel item)
        {
            _allAvailableGeographicalRegions.Remove(item);
        }

        public void RemoveItemFromOrganizations(OrganizationViewModel item)
        {
            _organizations.Remove(item);
        }

        public void RemoveItemFromOrganizationTemplates(OrganizationTemplateViewModel item)
        {
            _organizationTemplates.Remove(item);
        }

        /// <summary>
        /// Returns false when no template id is set, when no child view model has that id, or when
        /// the child found is not a template view model.
        /// </summary>
        public bool TryGetSelectedTemplate(out OrganizationTemplateViewModel selectedTemplate)
        {
            selectedTemplate = null;

            if (SelectedTemplateId == null)
                return false;

            ViewModel viewModel;
            if (!TryGetChildViewModel(SelectedTemplateId, out viewModel, true))
                return false;

            selectedTemplate = viewModel as OrganizationTemplateViewModel;
            return selectedTemplate != null;
        }

        /// <summary>
        /// Each check writes only its own property's error, so every call refreshes all of them. A
        /// check that produces no message clears any earlier error for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateOrganizations();
            ValidateSelectedOrganizationId();
            ValidateIsAdministrator();
            ValidateSelectedTemplateId();
            ValidateCreateAsTemplate();
            ValidateShortName();
            ValidateCreateEmptyOrganization();
            ValidateOrganizationTemplates();
            ValidateIsCreationInProgress();
            ValidateGeographicalRegionId();
            ValidateAllAvailableGeographicalRegions();
            ValidateOperationCanceled();
            ValidateOperationStatus();
            ValidateOperationSucceeded();
            ValidateOperationFailed();
            ValidateOpenOrganization();
            ValidateXMIFilePath();
            ValidateCreateFromTemplate();
            ValidateIsEditPlaceholder();
            ValidateOrganizationHierarchicalIdWhereUserIsAdmin();
            ValidateIsDatabaseAdministrator();
            ValidateSelectedCreateOption();
            ValidateSelectedOrganizationInstanceId();
            ValidateSelectedTemplateInstanceId();
            ValidateIsMigrationFromOtherSystem();
        }

        /// <summary>
        /// Like the other single-line validators below, this always clears its property's error.
        /// </summary>
        private void ValidateAllAvailableGeographicalRegions()
        {
            string validationMessage = null;
            SetValidationError("AllAvailableGeographicalRegions", validationMessage);
        }

        /// <summary>
        /// The check uses the organization marked selected in the tree rather than
        /// SelectedOrganizationId. A template parent requires the new organization to be a template
        /// too; any other parent, or none, passes.
        /// </summary>
        private void ValidateCreateAsTemplate()
        {
            string validationMessage = null;

            OrganizationViewModel selectedOrganization = GetSelectedOrganization();
            if (selectedOrganization != null && selectedOrganization.IsTemplate && !CreateAsTemplate)
            {
                validationMessage = LocalizationService.Localize("CreateOrganizationView_Validation_OnlyTemplatesInTemplatesAllowed");
            }

            SetValidationError("CreateAsTemplate", validationMessage);
        }

        private void ValidateCreateEmptyOrganization()
        {
            string validationMessage = null;
            SetValidationError("CreateEmptyOrganization", validationMessage);
        }

        private void ValidateCreateFromTemplate()
        {
            string validationMessage = null;
            SetValidationError("CreateFromTemplate", validationMessage);
        }

        private void ValidateGeographicalRegionId()
        {
            string validationMessage = null;
            SetValidationError("GeographicalRegionId", validationMessage);
        }

        private void ValidateIsAdministrator()
        {
            string validationMessage = null;
            SetValidationError("IsAdministrator", validationMessage);
        }

        private void ValidateIsCreationInProgress()
        {
            string validationMessage = null;
            SetValidationError("IsCreationInProgress", validationMessage);
        }

        private void ValidateIsDatabaseAdministrator()
        {
            string validationMessage = null;
            SetValidationError("IsDatabaseAdministrator", validationMessage);
        }

        private void ValidateIsEditPlaceholder()
        {
            string validationMessage = null;
            SetValidationError("IsEditPlaceholder", validationMessage);
        }

        private void ValidateIsMigrationFromOtherSystem()
        {
            string validationMessage = null;
            SetValidationError("IsMigrationFromOtherSystem", validationMessage);
        }

        /// <summary>
        /// CheckName supplies the message, which is null when the name is acceptable.
        /// </summary>
        private void ValidateName()
        {
            string validationMessage = null;

            validationMessage = CheckName();

            SetValidationError("Name", validationMessage);
        }

        private void ValidateOpenOrganization()
        {
            string validationMessage = null;
            SetValidationError("OpenOrganization", validationMessage);
        }

        private void ValidateOperationCanceled()
        {
            string validationMessage = null;
            SetValidationError("OperationCanceled", validationMessage);
        }

        private void ValidateOperationFailed()
        {
            string validationMessage = null;
            SetValidationError("OperationFailed", validationMessage);
        }

        private void ValidateOperationStatus()
        {
            string validationMessage = null;
            SetValidationError("OperationStatus", validationMessage);
        }

        private void ValidateOperationSucceeded()
        {
            string validationMessage = null;
            SetValidationError("OperationSucceeded", validationMessage);
        }

        private void ValidateOrganizationHierarchicalIdWhereUserIsAdmin()
        {
            string validationMessage = null;
            SetValidationError("OrganizationHierarchicalIdWhereUserIsAdmin", validationMessage);
        }

        private void ValidateOrganizations()
        {
            string validationMessage = null;
            SetValidationError("Organizations", validationMessage);
        }

        private void ValidateOrganizationTemplates()
        {
            string validationMessage = null;
            SetValidationError("OrganizationTemplates", validationMessage);
        }

        private void ValidateSelectedCreateOption()
        {
            string validationMessage = null;
            SetValidationError("SelectedCreateOption", validationMessage);
        }

        /// <summary>
        /// A missing parent gets one message. A parent that is set still fails when the current
        /// rights and tree do not allow it, using the administrator flag and admin path as they
        /// stand at this call.
        /// </summary>
        private void ValidateSelectedOrganizationId()
        {
            string validationMessage = null;

            if (_selectedOrganizationId == null)
            {
                validationMessage = "<SelectedOrganizationId> must not be null.";
            }
            else if (!IsOrganizationValidInContext(_selectedOrganizationId, 
                IsDatabaseAdministrator, OrganizationHierarchicalIdWhereUserIsAdmin, Organizations))
            {
                validationMessage = "No Rights to create organization in selected organization.";
            }

            SetValidationError("SelectedOrganizationId", validationMessage);
        }

        private void ValidateSelectedOrganizationInstanceId()
        {
            string validationMessage = null;
            SetValidationError("SelectedOrganizationInstanceId", validationMessage);
        }

        /// <summary>
        /// A template is required only in template mode. Example: empty false, template true and no
        /// id set gives the error; with empty true, or template false, no template is needed.
        /// </summary>
        private void ValidateSelectedTemplateId()
        {
            string validationMessage = null;

            if (!CreateEmptyOrganization && _createFromTemplate && _selectedTemplateId == null)
            {
                validationMessage = "<SelectedTemplateId> must not be null.";
            }

            SetValidationError("SelectedTemplateId", validationMessage);
        }

        private void ValidateSelectedTemplateInstanceId()
        {
            string validationMessage = null;
            SetValidationError("SelectedTemplateInstanceId", validationMessage);
        }

        private void ValidateShortName()
        {
            string validationMessage = null;

            validationMessage = CheckShortName();

            SetValidationError("ShortName", validationMessage);
        }

        /// <summary>
        /// Public entry point to the protected Validate, for callers that need the errors refreshed
        /// without changing a property.
        /// </summary>
        public void ValidateViewModel()
        {
            Validate();
        }

        /// <summary>
        /// An import file is required whenever neither empty nor template creation is chosen, which
        /// includes migration mode. A null or empty path both count as missing.
        /// </summary>
        private void ValidateXMIFilePath()
        {
            string validationMessage = null;

            if (!CreateEmptyOrganization && !_createFromTemplate && string.IsNullOrEmpty(_xMIFilePath))
            {
                validationMessage = "<XMIFilePath> must not be null.";
            }

            SetValidationError("XMIFilePath", validationMessage);
        }

        /// <summary>
        /// In migration mode the name is not required; otherwise both a null and an empty name
        /// produce the localized message.
        /// </summary>
        private string CheckName()
        {
            if (IsInMigrationFromOtherSystemMode)
                return null;

            if (!string.IsNullOrEmpty(Name))
                return null;

            return LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
        }

        /// <summary>
        /// Migration mode skips every rule. Otherwise a null value fails first, then one longer
        /// than 12 characters. The rest must be at least one ASCII letter or digit, so an empty
        /// string fails here with the validity message rather than the empty one. Example: "Ab12"
        /// passes and "Ab-12" fails.
        /// </summary>
        private string CheckShortName()
        {
            if (IsInMigrationFromOtherSystemMode)
                return null;

            if (_shortName == null)
            {
                return LocalizationService.Localize("CreateOrganizationView_Validation_ShortNameIsEmpty");
            }

            if (_shortName.Length > 12)
            {
                return LocalizationService.Localize("CreateOrganizationView_Validation_ShortNameMaxSixChars");
            }

            Regex regex = new Regex("^[a-zA-Z0-9]+$");
            if (!regex.IsMatch(_shortName))
            {
                return LocalizationService.Localize("CreateOrganizationView_Validation_ShortNameMustBeValid");
            }

            return null;
        }

        /// <summary>
        /// Runs after every CopyFromViewData. Template creation becomes the default whatever the
        /// view data held. A placeholder "uninitialized" region is also appended on each call, in
        /// place of the one the previous load added.
        /// </summary>
        private void OnCopyFromViewData(CreateOrganizationViewData createOrganizationViewData)
        {
            CreateFromTemplate = true;
            // The placeholder is created locally, so no service call is made, and it is added
            // through the normal region list so GetChildren reports it.
            _placeholderGeographicalRegion = CreateItemInAllAvailableGeographicalRegions(true);
            _placeholderGeographicalRegion.Name = LocalizationService.Localize("GeographicalRegion_Uninitialized");
            // This final pass replaces every error set during the partial validations that ran
            // while loading.
            Validate();
        }

        /// <summary>
        /// When any organization in the tree is selected, its EntityId replaces the stored
        /// SelectedOrganizationId; otherwise the value copied earlier stays.
        /// </summary>
        private void OnCopyToViewData(CreateOrganizationViewData createOrganizationViewData)
        {
            OrganizationViewModel selectedOrganization = GetSelectedOrganization();
            if (selectedOrganization != null)
                createOrganizationViewData.SelectedOrganizationId = selectedOrganization.EntityId;

            // The migration flag is written as true only when migration mode is really active.
            // Example: migration true with template true is written back as false.
            if (!IsInMigrationFromOtherSystemMode)
                createOrganizationViewData.IsMigrationFromOtherSystem = false;
        }
    }
}
