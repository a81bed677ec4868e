/*
 * View model behind a project-creation dialog that mirrors a CreateProjectViewData object:
 * CopyFromViewData loads it through the property setters, and CopyToViewData writes it back
 * together with the child collections. Most setters store the new value, re-run the whole Validate
 * pass so rules that span several properties stay current, and then raise a change notification.
 * CreateFromFile, CreateFromTemplate and LoadTemplateFromCloud exclude one another: turning one on
 * turns the other two off through their own setters. The template, organization, region and
 * cloud-project children live in private ViewModelCollections that are exposed as read-only
 * wrappers. The selected organization is found by a recursive search of the organization tree for
 * an item flagged IsSelected.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Ties this view model to CreateProjectViewData; both copy methods cast the incoming ViewData
    /// to that type, so data of any other type fails at the cast.
    /// </summary>
    [ViewModel(typeof (CreateProjectViewData))]
    public class CreateProjectViewModel : ValidatingViewModel, ICreateProjectOrOrganizationViewModel
    {
     #region private_members

        /// <summary>
        /// Backing lists for the four child collections. The constructor wraps each one in a
        /// ReadOnlyObservableCollection, so outside code sees every change but can only modify a
        /// collection through the Add, Create and Remove methods of this class.
        /// </summary>
        private readonly ViewModelCollection<GeographicalRegionViewModel> _allAvailableGeographicalRegions =
          new ViewModelCollection<GeographicalRegionViewModel>();
        private readonly ViewModelCollection<AvailableProjectFromCloudStorageViewModel> _availableProjectsFromCloudStorage =
          new ViewModelCollection<AvailableProjectFromCloudStorageViewModel>();
        private readonly ViewModelCollection<OrganizationViewModel> _organizations = new ViewModelCollection<OrganizationViewModel>();
        private readonly ViewModelCollection<ProjectTemplateViewModel> _projectTemplates = new ViewModelCollection<ProjectTemplateViewModel>();
        private bool _allowCreateAsTemplate;
        /// <summary>
        /// Compared with EqualsIgnoreVersion in its setter, so a new value that differs only in
        /// version raises no change notification.
        /// </summary>
        private EntityId _containerValueStreamId;
        private long? _containerValueStreamInstanceId;
        private bool _createAsTemplate;
        private bool _createFromFile;
        private bool _createFromTemplate;
        private DatabaseUserViewModel _currentDatabaseUser;
        private EntityId _geographicalRegionId;
        private bool _isAdministrator;
        private bool _isCreationInProgress;
        private bool _isDatabaseAdministrator;
        private bool _isEditPlaceholder;
        private bool _isMigrationFromOtherSystem;
        private bool _isValueStreamProjectCreation;
        private bool _loadTemplateFromCloud;
        private string _name;
        private bool _openProject;
        private bool _operationCanceled;
        private bool _operationFailed;
        private string _operationStatus;
        private bool _operationSucceeded;
        private string _organizationHierarchicalIdWhereUserIsAdmin;
        /// <summary>
        /// Drives CreateFromFile in its setter; it is the only place that option is mapped to a
        /// mode flag.
        /// </summary>
        private CreateProjectOption _selectedCreateOption;
        private EntityId _selectedOrganizationId;
        private AvailableProjectFromCloudStorageViewModel _selectedTemplateFromCloudStorage;
        private string _shortName;
        /// <summary>
        /// Built once in the constructor and never replaced, so bindings to SubElements keep
        /// working for the life of the object.
        /// </summary>
        private ObservableCompositeList _subElements;
        private EntityId _selectedTemplateId;
        private ProjectStereoType _targetStereoType;
        private string _xMIContent;
        private string _xMIFilePath;
      #endregion

     #region constructors
        /// <summary>
        /// The read-only wrappers must exist before InitSubElements runs, because that method adds
        /// ProjectTemplates to the composite list; with the steps swapped it would add a null list.
        /// </summary>
        public CreateProjectViewModel()
        {
            ProjectTemplates = new ReadOnlyObservableCollection<ProjectTemplateViewModel>(_projectTemplates);
            Organizations = new ReadOnlyObservableCollection<OrganizationViewModel>(_organizations);
            AllAvailableGeographicalRegions = new ReadOnlyObservableCollection<GeographicalRegionViewModel>(_allAvailableGeographicalRegions);
            AvailableProjectsFromCloudStorage =
              new ReadOnlyObservableCollection<AvailableProjectFromCloudStorageViewModel>(_availableProjectsFromCloudStorage);

            // Only the organization and template collections get this flag; the region and
            // cloud-project collections keep whatever default ViewModelCollection has.
            _organizations.IgnoreAccessRightCheck = true;
            _projectTemplates.IgnoreAccessRightCheck = true;
            InitSubElements();
            // Listens to its own notifications so the derived IsInMigrationFromOtherSystemMode is
            // announced whenever one of its two inputs changes.
            PropertyChanged += CreateProjectViewModel_PropertyChanged;
        }

     #endregion

     #region public_interface

        public ReadOnlyObservableCollection<GeographicalRegionViewModel> AllAvailableGeographicalRegions { get; private set; }

        /// <summary>
        /// Notifies only on a real change and runs no validation; OnCopyFromViewData forces it to
        /// true after every load.
        /// </summary>
        public bool AllowCreateAsTemplate
        {
            get { return _allowCreateAsTemplate; }
            set
            {
                if (_allowCreateAsTemplate == value)
                {
                    return;
                }
                _allowCreateAsTemplate = value;
                FirePropertyChanged("AllowCreateAsTemplate");
            }
        }

        /// <summary>
        /// Constant true, so bindings to it never change.
        /// </summary>
        public bool AllowMigrationFromOtherSystem => true;

        public ReadOnlyObservableCollection<AvailableProjectFromCloudStorageViewModel> AvailableProjectsFromCloudStorage { get; private set; }

        /// <summary>
        /// Plain auto-property: assigning it neither validates nor notifies, and the copy methods
        /// do not transfer it.
        /// </summary>
        public bool CloseDialogAfterCreate { get; set; }

        /// <summary>
        /// The value is stored and Validate runs on every assignment, even an identical one. The
        /// notification fires only when the identity changes: null to an id fires, while id 5
        /// version 1 to id 5 version 2 stores the new version silently.
        /// </summary>
        public EntityId ContainerValueStreamId
        {
            get { return _containerValueStreamId; }
            set
            {
                var oldValue = _containerValueStreamId;
                _containerValueStreamId = value;

                Validate();

                if ((oldValue == null && _containerValueStreamId != null)
                  || (oldValue != null && !oldValue.EqualsIgnoreVersion(_containerValueStreamId)))
                {
                    FirePropertyChanged("ContainerValueStreamId");
                }
            }
        }

        /// <summary>
        /// Unlike the entity-id properties, this one skips validation and only notifies when the
        /// nullable value actually differs.
        /// </summary>
        public long? ContainerValueStreamInstanceId
        {
            get { return _containerValueStreamInstanceId; }
            set
            {
                if (_containerValueStreamInstanceId == value)
                {
                    return;
                }
                _containerValueStreamInstanceId = value;

                FirePropertyChanged("ContainerValueStreamInstanceId");
            }
        }

        /// <summary>
        /// Re-validation matters here because ValidateCreateAsTemplate reports an error whenever
        /// the selected organization is a template and this flag is false.
        /// </summary>
        public bool CreateAsTemplate
        {
            get { return _createAsTemplate; }
            set
            {
                if (_createAsTemplate == value)
                {
                    return;
                }
                var oldValue = _createAsTemplate;
                _createAsTemplate = value;
                Validate();
                FirePropertyChanged("CreateAsTemplate");
            }
        }

        /// <summary>
        /// Turning this on clears the other two modes through their setters. Validate runs before
        /// they are cleared, but the setter of each cleared flag validates again, so the final
        /// errors reflect a single active mode. Turning it off changes nothing else.
        /// </summary>
        public bool CreateFromFile
        {
            get { return _createFromFile; }
            set
            {
                if (_createFromFile == value)
                {
                    return;
                }
                _createFromFile = value;
                Validate();
                FirePropertyChanged("CreateFromFile");
                // Setting the other flags to false cannot loop back here, because their setters
                // only clear other modes when they become true. Example: with CreateFromTemplate
                // true, setting this true makes that setter run once with false and return, and
                // LoadTemplateFromCloud, already false, returns at its equality guard.
                if (_createFromFile)
                {
                    CreateFromTemplate = false;
                    LoadTemplateFromCloud = false;
                }
            }
        }

        /// <summary>
        /// Same exclusion rule as CreateFromFile. Turning this on makes ValidateSelectedTemplateId
        /// require a template id.
        /// </summary>
        public bool CreateFromTemplate
        {
            get { return _createFromTemplate; }
            set
            {
                if (_createFromTemplate == value)
                {
                    return;
                }
                _createFromTemplate = value;
                Validate();
                FirePropertyChanged("CreateFromTemplate");
                if (_createFromTemplate)
                {
                    CreateFromFile = false;
                    LoadTemplateFromCloud = false;
                }
            }
        }

        /// <summary>
        /// The assigned user is re-parented to this view model before validation; null is accepted
        /// and simply clears the user.
        /// </summary>
        public DatabaseUserViewModel CurrentDatabaseUser
        {
            get { return _currentDatabaseUser; }
            set
            {
                if (_currentDatabaseUser == value)
                {
                    return;
                }
                _currentDatabaseUser = value;
                // The null check keeps a cleared user from being dereferenced.
                if (_currentDatabaseUser != null)
                {
                    _currentDatabaseUser.SetParentViewModel(this);
                }

                Validate();
                FirePropertyChanged("CurrentDatabaseUser");
            }
        }

        /// <summary>
        /// Same store, validate and identity-based notify pattern as ContainerValueStreamId.
        /// </summary>
        public EntityId GeographicalRegionId
        {
            get { return _geographicalRegionId; }
            set
            {
                var oldValue = _geographicalRegionId;
                _geographicalRegionId = value;

                Validate();

                if ((oldValue == null && _geographicalRegionId != null)
                  || (oldValue != null && !oldValue.EqualsIgnoreVersion(_geographicalRegionId)))
                {
                    FirePropertyChanged("GeographicalRegionId");
                }
            }
        }

        public bool IsAdministrator
        {
            get { return _isAdministrator; }
            set
            {
                if (_isAdministrator == value)
                {
                    return;
                }
                var oldValue = _isAdministrator;
                _isAdministrator = value;
                Validate();
                FirePropertyChanged("IsAdministrator");
            }
        }

        /// <summary>
        /// Only notifies; no validation rule depends on it.
        /// </summary>
        public bool IsCreationInProgress
        {
            get { return _isCreationInProgress; }
            set
            {
                if (_isCreationInProgress == value)
                {
                    return;
                }
                _isCreationInProgress = value;
                FirePropertyChanged("IsCreationInProgress");
            }
        }

        /// <summary>
        /// Feeds the organization rights check in ValidateSelectedOrganizationId, so changing it
        /// can add or clear the SelectedOrganizationId error.
        /// </summary>
        public bool IsDatabaseAdministrator
        {
            get { return _isDatabaseAdministrator; }
            set
            {
                if (_isDatabaseAdministrator == value)
                {
                    return;
                }
                var oldValue = _isDatabaseAdministrator;
                _isDatabaseAdministrator = value;
                Validate();
                FirePropertyChanged("IsDatabaseAdministrator");
            }
        }

        /// <summary>
        /// When true, SelfAndChildrenAreValid also requires the chosen template or template
        /// revision to be valid.
        /// </summary>
        public bool IsEditPlaceholder
        {
            get { return _isEditPlaceholder; }
            set
            {
                if (_isEditPlaceholder == value)
                {
                    return;
                }
                var oldValue = _isEditPlaceholder;
                _isEditPlaceholder = value;
                Validate();
                FirePropertyChanged("IsEditPlaceholder");
            }
        }

        /// <summary>
        /// Together with CreateFromFile this turns on migration mode, in which CheckName and
        /// CheckShortName skip their checks; the Validate call here recomputes those two errors at
        /// once.
        /// </summary>
        public bool IsMigrationFromOtherSystem
        {
            get { return _isMigrationFromOtherSystem; }
            set
            {
                if (_isMigrationFromOtherSystem == value)
                {
                    return;
                }
                var oldValue = _isMigrationFromOtherSystem;
                _isMigrationFromOtherSystem = value;
                Validate();
                FirePropertyChanged("IsMigrationFromOtherSystem");
            }
        }

        /// <summary>
        /// True only while both flags are set; it has no backing field and is announced by the
        /// PropertyChanged handler.
        /// </summary>
        public bool IsInMigrationFromOtherSystemMode => CreateFromFile && IsMigrationFromOtherSystem;

        /// <summary>
        /// Calls PropagateDialogValidation on each read before returning the base result.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        public bool IsValueStreamProjectCreation
        {
            get { return _isValueStreamProjectCreation; }
            set
            {
                if (_isValueStreamProjectCreation == value)
                {
                    return;
                }
                var oldValue = _isValueStreamProjectCreation;
                _isValueStreamProjectCreation = value;
                Validate();
                FirePropertyChanged("IsValueStreamProjectCreation");
            }
        }

        /// <summary>
        /// Third member of the exclusive mode group. Turning it on makes
        /// ValidateSelectedTemplateFromCloudStorage require a selected cloud template.
        /// </summary>
        public bool LoadTemplateFromCloud
        {
            get { return _loadTemplateFromCloud; }
            set
            {
                if (_loadTemplateFromCloud == value)
                {
                    return;
                }
                _loadTemplateFromCloud = value;
                Validate();
                FirePropertyChanged("LoadTemplateFromCloud");
                if (_loadTemplateFromCloud)
                {
                    CreateFromTemplate = false;
                    CreateFromFile = false;
                }
            }
        }

        /// <summary>
        /// Checked by CheckName: null or empty is an error unless migration mode is active.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                {
                    return;
                }
                var oldValue = _name;
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }

        /// <summary>
        /// This setter and the four Operation setters below have no equality guard, so they notify
        /// on every assignment, even an unchanged one, and never validate.
        /// </summary>
        public bool OpenProject
        {
            get { return _openProject; }
            set
            {
                _openProject = value;
                FirePropertyChanged("OpenProject");
            }
        }

        public bool OperationCanceled
        {
            get { return _operationCanceled; }
            set
            {
                _operationCanceled = value;
                FirePropertyChanged("OperationCanceled");
            }
        }

        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }

        /// <summary>
        /// Passed to the organization rights check, so changing it re-evaluates whether the
        /// selected organization is allowed.
        /// </summary>
        public string OrganizationHierarchicalIdWhereUserIsAdmin
        {
            get { return _organizationHierarchicalIdWhereUserIsAdmin; }
            set
            {
                if (_organizationHierarchicalIdWhereUserIsAdmin == value)
                {
                    return;
                }
                var oldValue = _organizationHierarchicalIdWhereUserIsAdmin;
                _organizationHierarchicalIdWhereUserIsAdmin = value;
                Validate();
                FirePropertyChanged("OrganizationHierarchicalIdWhereUserIsAdmin");
            }
        }

        public ReadOnlyObservableCollection<OrganizationViewModel> Organizations { get; private set; }

        public ReadOnlyObservableCollection<ProjectTemplateViewModel> ProjectTemplates { get; private set; }

        /// <summary>
        /// Only CreateProjectOption.File maps to a mode flag. Any other option sets CreateFromFile
        /// to false but does not turn on template or cloud mode. The CreateFromFile notification
        /// fires before this property's own.
        /// </summary>
        public CreateProjectOption SelectedCreateOption
        {
            get { return _selectedCreateOption; }
            set
            {
                if (_selectedCreateOption == value)
                {
                    return;
                }
                _selectedCreateOption = value;
                CreateFromFile = _selectedCreateOption == CreateProjectOption.File;
                FirePropertyChanged("SelectedCreateOption");
            }
        }

        /// <summary>
        /// Required by ValidateSelectedOrganizationId, which reports null and also checks rights;
        /// notification follows the same identity rule as the other entity ids.
        /// </summary>
        public EntityId SelectedOrganizationId
        {
            get { return _selectedOrganizationId; }
            set
            {
                var oldValue = _selectedOrganizationId;
                _selectedOrganizationId = value;

                Validate();

                if ((oldValue == null && _selectedOrganizationId != null)
                  || (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedOrganizationId)))
                {
                    FirePropertyChanged("SelectedOrganizationId");
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no validation or notification.
        /// </summary>
        public long SelectedOrganizationInstanceId { get; set; }

        /// <summary>
        /// Required only while LoadTemplateFromCloud is true; the guard compares with ==.
        /// </summary>
        public AvailableProjectFromCloudStorageViewModel SelectedTemplateFromCloudStorage
        {
            get { return _selectedTemplateFromCloudStorage; }
            set
            {
                if (_selectedTemplateFromCloudStorage == value)
                {
                    return;
                }
                _selectedTemplateFromCloudStorage = value;
                Validate();
                FirePropertyChanged("SelectedTemplateFromCloudStorage");
            }
        }

        /// <summary>
        /// Required only while CreateFromTemplate is true. TryGetSelectedTemplate without arguments
        /// looks up this id.
        /// </summary>
        public EntityId SelectedTemplateId
        {
            get { return _selectedTemplateId; }
            set
            {
                var oldValue = _selectedTemplateId;
                _selectedTemplateId = value;

                Validate();

                if ((oldValue == null && _selectedTemplateId != null)
                  || (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedTemplateId)))
                {
                    FirePropertyChanged("SelectedTemplateId");
                }
            }
        }

        /// <summary>
        /// Plain auto-property; its validator never reports an error.
        /// </summary>
        public long SelectedTemplateInstanceId { get; set; }

        /// <summary>
        /// Outside placeholder mode the result is just IsValid. In placeholder mode the id is first
        /// matched, ignoring version, against the top-level templates and then against all of their
        /// revisions. If neither matches, the result is false even when IsValid is true.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                if (IsEditPlaceholder)
                {
                    // A top-level template match wins, so revisions are searched only when no
                    // template has this id.
                    var selectedTemplate = ProjectTemplates.FirstOrDefault(i => i.EntityId.EqualsIgnoreVersion(SelectedTemplateId));
                    if (selectedTemplate != null)
                    {
                        return IsValid && selectedTemplate.SelfAndChildrenAreValid;
                    }
                    // Flattens every template's revision list so a revision id can be matched at
                    // any template.
                    var selectedTemplateRevision =
                      ProjectTemplates.SelectMany(pt => pt.ProjectTemplateRevisions).FirstOrDefault(i => i.EntityId.EqualsIgnoreVersion(SelectedTemplateId));
                    return selectedTemplateRevision != null && IsValid && selectedTemplateRevision.SelfAndChildrenAreValid;
                }

                return IsValid;
            }
        }

        /// <summary>
        /// Checked by CheckShortName: required, at most 12 characters, and ASCII letters and digits
        /// only, unless migration mode is active.
        /// </summary>
        public string ShortName
        {
            get { return _shortName; }
            set
            {
                if (_shortName == value)
                {
                    return;
                }
                var oldValue = _shortName;
                _shortName = value;
                Validate();
                FirePropertyChanged("ShortName");
            }
        }

        /// <summary>
        /// Read-only; it currently contains only the ProjectTemplates list.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Only notifies; no validation rule reads it, and the copy methods do not transfer it.
        /// </summary>
        public ProjectStereoType TargetStereoType
        {
            get { return _targetStereoType; }
            set
            {
                if (_targetStereoType == value)
                {
                    return;
                }
                _targetStereoType = value;
                FirePropertyChanged("TargetStereoType");
            }
        }

        /// <summary>
        /// Only null counts as missing while CreateFromFile is true, so an empty path passes
        /// ValidateXMIFilePath.
        /// </summary>
        public string XMIFilePath
        {
            get { return _xMIFilePath; }
            set
            {
                if (_xMIFilePath == value)
                {
                    return;
                }
                var oldValue = _xMIFilePath;
                _xMIFilePath = value;
                Validate();
                FirePropertyChanged("XMIFilePath");
            }
        }

        /// <summary>
        /// Validated on change, but its validator never reports an error.
        /// </summary>
        public string XMIContent
        {
            get { return _xMIContent; }
            set
            {
                if (_xMIContent == value)
                {
                    return;
                }
                var oldValue = _xMIContent;
                _xMIContent = value;
                Validate();
                FirePropertyChanged("XMIContent");
            }
        }

      #endregion

     #region public_operations

        /// <summary>
        /// Routes a child to the collection or field named by propertyName, and hands unknown names
        /// to the base class. Each branch, the base call included, then sets this view model as the
        /// parent. A child of the wrong type for its name throws at the cast.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ProjectTemplates")
            {
                _projectTemplates.Add((ProjectTemplateViewModel) childViewModel);
            }
            else if (propertyName == "Organizations")
            {
                _organizations.Add((OrganizationViewModel) childViewModel);
            }
            else if (propertyName == "AllAvailableGeographicalRegions")
            {
                _allAvailableGeographicalRegions.Add((GeographicalRegionViewModel) childViewModel);
            }
            else if (propertyName == "CurrentDatabaseUser")
            {
                // Assigns the field directly, bypassing the CurrentDatabaseUser setter, so no
                // validation or notification happens here.
                _currentDatabaseUser = (DatabaseUserViewModel) childViewModel;
            }
            else if (propertyName == "AvailableProjectsFromCloudStorage")
            {
                _availableProjectsFromCloudStorage.Add((AvailableProjectFromCloudStorageViewModel) childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }


        /// <summary>
        /// Appends with this as owner and also raises a notification named after the collection,
        /// which the Create and Remove methods do not do.
        /// </summary>
        public void AddItemToAvailableProjectsFromCloudStorage(AvailableProjectFromCloudStorageViewModel item)
        {
            _availableProjectsFromCloudStorage.Add(this, item);
            FirePropertyChanged("AvailableProjectsFromCloudStorage");
        }

        public void AddItemToProjectTemplates(ProjectTemplateViewModel item)
        {
            _projectTemplates.Add(this, item);
            FirePropertyChanged("ProjectTemplates");
        }

        /// <summary>
        /// Clears the status text only while no outcome flag is set, so a final success, failure or
        /// cancel message stays visible. Example: with OperationFailed true it returns with the
        /// status untouched.
        /// </summary>
        public void ConditionallyResetOperationStatus()
        {
            if (OperationFailed || OperationSucceeded || OperationCanceled)
            {
                return;
            }
            
            OperationStatus = null;
        }

     

        #endregion

        #region protected_operations

        /// <summary>
        /// Scalar values go through their setters, so each one validates and may notify. The
        /// collections are filled after them, so checks that read Organizations or the selected
        /// organization first ran against the old lists. The Validate call at the end of
        /// OnCopyFromViewData rechecks everything against the loaded data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CreateProjectViewData) viewData;
            Name = data.Name;
            XMIFilePath = data.XMIFilePath;
            XMIContent = data.XMIContent;
            SelectedTemplateId = data.SelectedTemplateId;
            CreateAsTemplate = data.CreateAsTemplate;
            ShortName = data.ShortName;
            SelectedOrganizationId = data.SelectedOrganizationId;
            GeographicalRegionId = data.GeographicalRegionId;
            IsEditPlaceholder = data.IsEditPlaceholder;
            ContainerValueStreamId = data.ContainerValueStreamId;
            OrganizationHierarchicalIdWhereUserIsAdmin = data.OrganizationHierarchicalIdWhereUserIsAdmin;
            IsAdministrator = data.IsAdministrator;
            IsDatabaseAdministrator = data.IsDatabaseAdministrator;
            IsMigrationFromOtherSystem = data.IsMigrationFromOtherSystem;
            IsValueStreamProjectCreation = data.IsValueStreamProjectCreation;
            _projectTemplates.CopyFromViewDataCollection(this, data.ProjectTemplates);
            _organizations.CopyFromViewDataCollection(this, data.Organizations);
            _allAvailableGeographicalRegions.CopyFromViewDataCollection(this, data.AllAvailableGeographicalRegions);
            // Reuses or creates the user view model through the factory, or clears the user when
            // the data has none; the setter then parents and validates it.
            CurrentDatabaseUser = data.CurrentDatabaseUser != null ? ViewModelFactory.GetOrCreate<DatabaseUserViewModel>(this, data.CurrentDatabaseUser) : null;
            _availableProjectsFromCloudStorage.CopyFromViewDataCollection(this, data.AvailableProjectsFromCloudStorage);
            // Must run last: it switches to template mode and validates once more with every
            // collection in place.
            OnCopyFromViewData(data);
        }

        /// <summary>
        /// Writes each transferred property and rebuilds the four child collections as ViewData
        /// lists. OnCopyToViewData then may replace the organization id.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CreateProjectViewData) viewData;
            data.Name = Name;
            data.XMIFilePath = XMIFilePath;
            data.XMIContent = XMIContent;
            data.SelectedTemplateId = SelectedTemplateId;
            data.CreateAsTemplate = CreateAsTemplate;
            data.ShortName = ShortName;
            data.SelectedOrganizationId = SelectedOrganizationId;
            data.GeographicalRegionId = GeographicalRegionId;
            data.IsEditPlaceholder = IsEditPlaceholder;
            data.ContainerValueStreamId = ContainerValueStreamId;
            data.OrganizationHierarchicalIdWhereUserIsAdmin = OrganizationHierarchicalIdWhereUserIsAdmin;
            data.IsAdministrator = IsAdministrator;
            data.IsDatabaseAdministrator = IsDatabaseAdministrator;
            data.IsMigrationFromOtherSystem = IsMigrationFromOtherSystem;
            data.IsValueStreamProjectCreation = IsValueStreamProjectCreation;
            data.ProjectTemplates = _projectTemplates.GetViewDataCollection<ProjectTemplateViewData>();
            data.Organizations = _organizations.GetViewDataCollection<OrganizationViewData>();
            data.AllAvailableGeographicalRegions = _allAvailableGeographicalRegions.GetViewDataCollection<GeographicalRegionViewData>();
            data.AvailableProjectsFromCloudStorage = _availableProjectsFromCloudStorage.GetViewDataCollection<AvailableProjectFromCloudStorageViewData>();
            // Runs after SelectedOrganizationId has been copied, so an organization flagged
            // IsSelected in the tree overrides the stored id.
            OnCopyToViewData(data);
        }

        /// <summary>
        /// With localInitialization the item is built here and initialized with this entity id and
        /// this parent; otherwise ViewModelService creates it. In both cases the item is appended
        /// with this as owner and returned to the caller for filling.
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
                item = ViewModelService.InitViewModel<GeographicalRegionViewModel>(this, 0, null);
            }
            _allAvailableGeographicalRegions.Add(this, item);
            return item;
        }

        /// <summary>
        /// Same two creation paths as CreateItemInAllAvailableGeographicalRegions, for
        /// cloud-storage project entries.
        /// </summary>
        public AvailableProjectFromCloudStorageViewModel CreateItemInAvailableProjectsFromCloudStorage(bool localInitialization)
        {
            AvailableProjectFromCloudStorageViewModel item;
            if (localInitialization)
            {
                item = new AvailableProjectFromCloudStorageViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<AvailableProjectFromCloudStorageViewModel>(this, 0, null);
            }
            _availableProjectsFromCloudStorage.Add(this, item);
            return item;
        }

        /// <summary>
        /// Same two creation paths, for top-level organizations; children found by GetSelectedItem
        /// come through each item's ChildOrganizations.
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
                item = ViewModelService.InitViewModel<OrganizationViewModel>(this, 0, null);
            }
            _organizations.Add(this, item);
            return item;
        }

        /// <summary>
        /// Same two creation paths, for project templates; new templates also show up in
        /// SubElements, which wraps ProjectTemplates.
        /// </summary>
        public ProjectTemplateViewModel CreateItemInProjectTemplates(bool localInitialization)
        {
            ProjectTemplateViewModel item;
            if (localInitialization)
            {
                item = new ProjectTemplateViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProjectTemplateViewModel>(this, 0, null);
            }
            _projectTemplates.Add(this, item);
            return item;
        }

        /// <summary>
        /// Extends the base list with templates, organizations, regions, the database user and the
        /// cloud projects, in that order. The user entry is added even when it is null.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var childList = base.GetChildren();
            childList.AddRange(_projectTemplates.Cast<ViewModel>());
            childList.AddRange(_organizations.Cast<ViewModel>());
            childList.AddRange(_allAvailableGeographicalRegions.Cast<ViewModel>());
            childList.Add(_currentDatabaseUser);
            childList.AddRange(_availableProjectsFromCloudStorage.Cast<ViewModel>());
            return childList;
        }

        /// <summary>
        /// Lazily yields each id that is set, in a fixed order: own entity, template, organization,
        /// region, container value stream. Example: with only EntityId and SelectedOrganizationId
        /// set, the sequence has two items.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (SelectedTemplateId != null)
            {
                yield return SelectedTemplateId;
            }

            if (SelectedOrganizationId != null)
            {
                yield return SelectedOrganizationId;
            }

            if (GeographicalRegionId != null)
            {
                yield return GeographicalRegionId;
            }

            if (ContainerValueStreamId != null)
            {
                yield return ContainerValueStreamId;
            }
        }

        /// <summary>
        /// Searches the organization tree one level at a time: all items at the current level are
        /// checked for IsSelected before any subtree is descended. Example: if top-level B is
        /// selected and A's child A1 is also selected, B is returned. A null list or a tree with
        /// nothing selected yields null.
        /// </summary>
        private OrganizationViewModel GetSelectedItem(IEnumerable<OrganizationViewModel> items)
        {
            if (items == null)
            {
                return null;
            }
            var selectedItem = items.FirstOrDefault(item => item.IsSelected);
            if (selectedItem != null)
            {
                return selectedItem;
            }
            foreach (var item in items)
            {
                // The recursion walks ChildOrganizations in list order and stops at the first
                // subtree that returns a match.
                selectedItem = GetSelectedItem(item.ChildOrganizations);
                if (selectedItem != null)
                {
                    return selectedItem;
                }
            }
            return null;
        }

        /// <summary>
        /// ValidateCreateAsTemplate and OnCopyToViewData use this tree flag rather than
        /// SelectedOrganizationId.
        /// </summary>
        internal OrganizationViewModel GetSelectedOrganization()
        {
            return GetSelectedItem(_organizations);
        }

        /// <summary>
        /// Puts only the template list in the composite; the other child collections are not part
        /// of SubElements.
        /// </summary>
        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            subElements.AddList(ProjectTemplates);
            _subElements = subElements;
        }

        /// <summary>
        /// This and the other Remove methods only remove the item from the backing list; they raise
        /// no named property notification and run no validation.
        /// </summary>
        public void RemoveItemFromAllAvailableGeographicalRegions(GeographicalRegionViewModel item)
        {
            _allAvailableGeographicalRegions.Remove(item);
        }

        public void RemoveItemFromAvailableProjectsFromCloudStorage(AvailableProjectFromCloudStorageViewModel item)
        {
            _availableProjectsFromCloudStorage.Remove(item);
        }

        public void RemoveItemFromOrganizations(OrganizationViewModel item)
        {
            _organizations.Remove(item);
        }

        public void RemoveItemFromProjectTemplates(ProjectTemplateViewModel item)
        {
            _projectTemplates.Remove(item);
        }

        /// <summary>
        /// Returns false with a null result when the id is null, when TryGetChildViewModel finds no
        /// child, or when the child found does not implement IProjectTemplateViewModel.
        /// </summary>
        public bool TryGetSelectedTemplate(EntityId templateEntityId, out IProjectTemplateViewModel selectedTemplate)
        {
            selectedTemplate = null;

            if (templateEntityId == null)
                return false;

            if (!TryGetChildViewModel(templateEntityId, out var selectedTemplateAsViewModel, true))
                return false;

            // The as-cast turns a child of another type into null, so the return value and the out
            // value always agree.
            selectedTemplate = selectedTemplateAsViewModel as IProjectTemplateViewModel;
            return selectedTemplate != null;
        }

        /// <summary>
        /// Convenience overload that looks up the current SelectedTemplateId.
        /// </summary>
        public bool TryGetSelectedTemplate(out IProjectTemplateViewModel selectedTemplate)
        {
            return TryGetSelectedTemplate(SelectedTemplateId, out selectedTemplate);
        }

        #endregion

        #region private_operations

        /// <summary>
        /// Recomputes every property's error in a fixed order each time it runs; setters call it so
        /// rules that read other properties stay current. Seven validators can report an error:
        /// XMIFilePath, Name, SelectedTemplateId, CreateAsTemplate, ShortName,
        /// SelectedOrganizationId and SelectedTemplateFromCloudStorage. The rest always pass null
        /// for their key.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsCreationInProgress();
            ValidateXMIFilePath();
            ValidateXMIContent();
            ValidateName();
            ValidateSelectedTemplateId();
            ValidateCreateAsTemplate();
            ValidateProjectTemplates();
            ValidateShortName();
            ValidateCurrentDatabaseUser();
            ValidateOrganizations();
            ValidateSelectedOrganizationId();
            ValidateGeographicalRegionId();
            ValidateAllAvailableGeographicalRegions();
            ValidateCreateFromTemplate();
            ValidateOperationCanceled();
            ValidateOperationStatus();
            ValidateOperationSucceeded();
            ValidateOperationFailed();
            ValidateOpenProject();
            ValidateIsEditPlaceholder();
            ValidateTargetStereoType();
            ValidateContainerValueStreamId();
            ValidateCloseDialogAfterCreate();
            ValidateAllowCreateAsTemplate();
            ValidateOrganizationHierarchicalIdWhereUserIsAdmin();
            ValidateIsAdministrator();
            ValidateIsDatabaseAdministrator();
            ValidateAvailableProjectsFromCloudStorage();
            ValidateCreateFromFile();
            ValidateLoadTemplateFromCloud();
            ValidateSelectedTemplateFromCloudStorage();
            ValidateSelectedTemplateInstanceId();
            ValidateSelectedOrganizationInstanceId();
            ValidateSelectedCreateOption();
            ValidateIsMigrationFromOtherSystem();
            ValidateIsValueStreamProjectCreation();
            ValidateContainerValueStreamInstanceId();
        }

        /// <summary>
        /// Like the other one-line validators here, it always passes a null error for its property.
        /// </summary>
        private void ValidateAllAvailableGeographicalRegions()
        {
            var validationError = (string) null;
            SetValidationError("AllAvailableGeographicalRegions", validationError);
        }

        private void ValidateAllowCreateAsTemplate()
        {
            var validationError = (string) null;
            SetValidationError("AllowCreateAsTemplate", validationError);
        }

        private void ValidateAvailableProjectsFromCloudStorage()
        {
            var validationError = (string) null;
            SetValidationError("AvailableProjectsFromCloudStorage", validationError);
        }

        private void ValidateCloseDialogAfterCreate()
        {
            var validationError = (string) null;
            SetValidationError("CloseDialogAfterCreate", validationError);
        }

        private void ValidateContainerValueStreamId()
        {
            var validationError = (string) null;
            SetValidationError("ContainerValueStreamId", validationError);
        }

        private void ValidateContainerValueStreamInstanceId()
        {
            var validationError = (string)null;
            SetValidationError("ContainerValueStreamInstanceId", validationError);
        }
        
        /// <summary>
        /// Fails only when a template organization is flagged selected in the tree and
        /// CreateAsTemplate is false. Example: a selected template organization with
        /// CreateAsTemplate false gives the localized error, and setting the flag true clears it on
        /// the next Validate.
        /// </summary>
        private void ValidateCreateAsTemplate()
        {
            var validationError = (string) null;
            var selectedOrganization = GetSelectedOrganization();
            if (selectedOrganization != null && selectedOrganization.IsTemplate && !CreateAsTemplate)
            {
                validationError = LocalizationService.Localize("CreateProjectView_Validation_OnlyTemplatesInTemplatesAllowed");
            }

            SetValidationError("CreateAsTemplate", validationError);
        }

        private void ValidateCreateFromFile()
        {
            var validationError = (string) null;
            SetValidationError("CreateFromFile", validationError);
        }

        private void ValidateCreateFromTemplate()
        {
            var validationError = (string) null;
            SetValidationError("CreateFromTemplate", validationError);
        }

        private void ValidateCurrentDatabaseUser()
        {
            var validationError = (string) null;
            SetValidationError("CurrentDatabaseUser", validationError);
        }

        private void ValidateGeographicalRegionId()
        {
            var validationError = (string) null;
            SetValidationError("GeographicalRegionId", validationError);
        }

        private void ValidateIsAdministrator()
        {
            var validationError = (string) null;
            SetValidationError("IsAdministrator", validationError);
        }

        private void ValidateIsCreationInProgress()
        {
            var validationError = (string) null;
            SetValidationError("IsCreationInProgress", validationError);
        }

        private void ValidateIsDatabaseAdministrator()
        {
            var validationError = (string) null;
            SetValidationError("IsDatabaseAdministrator", validationError);
        }

        private void ValidateIsEditPlaceholder()
        {
            var validationError = (string) null;
            SetValidationError("IsEditPlaceholder", validationError);
        }

        private void ValidateIsMigrationFromOtherSystem()
        {
            var validationError = (string) null;
            SetValidationError("IsMigrationFromOtherSystem", validationError);
        }

        private void ValidateIsValueStreamProjectCreation()
        {
            var validationError = (string) null;
            SetValidationError("IsValueStreamProjectCreation", validationError);
        }

        private void ValidateLoadTemplateFromCloud()
        {
            var validationError = (string) null;
            SetValidationError("LoadTemplateFromCloud", validationError);
        }

        /// <summary>
        /// Delegates to CheckName, which returns null on success or a localized message.
        /// </summary>
        private void ValidateName()
        {
            var validationError = (string) null;
            validationError = CheckName();
            SetValidationError("Name", validationError);
        }

        private void ValidateOpenProject()
        {
            var validationError = (string) null;
            SetValidationError("OpenProject", validationError);
        }

        private void ValidateOperationCanceled()
        {
            var validationError = (string) null;
            SetValidationError("OperationCanceled", validationError);
        }

        private void ValidateOperationFailed()
        {
            var validationError = (string) null;
            SetValidationError("OperationFailed", validationError);
        }

        private void ValidateOperationStatus()
        {
            var validationError = (string) null;
            SetValidationError("OperationStatus", validationError);
        }

        private void ValidateOperationSucceeded()
        {
            var validationError = (string) null;
            SetValidationError("OperationSucceeded", validationError);
        }

        private void ValidateOrganizationHierarchicalIdWhereUserIsAdmin()
        {
            var validationError = (string) null;
            SetValidationError("OrganizationHierarchicalIdWhereUserIsAdmin", validationError);
        }

        private void ValidateOrganizations()
        {
            var validationError = (string) null;
            SetValidationError("Organizations", validationError);
        }

        private void ValidateProjectTemplates()
        {
            var validationError = (string) null;
            SetValidationError("ProjectTemplates", validationError);
        }

        private void ValidateSelectedCreateOption()
        {
            var validationError = (string) null;
            SetValidationError("SelectedCreateOption", validationError);
        }

        /// <summary>
        /// Two-stage rule: a null id is an error; otherwise
        /// CreateOrganizationViewModel.IsOrganizationValidInContext decides, using the
        /// database-admin flag, the admin hierarchical id and the loaded Organizations list,
        /// whether a project may be created there.
        /// </summary>
        private void ValidateSelectedOrganizationId()
        {
            var validationError = (string) null;
            if (_selectedOrganizationId == null)
            {
                validationError = "<SelectedOrganizationId> must not be null.";
            }
            else if (
                !CreateOrganizationViewModel.IsOrganizationValidInContext(_selectedOrganizationId, IsDatabaseAdministrator, OrganizationHierarchicalIdWhereUserIsAdmin,
                                                                          Organizations))
            {
                validationError = "No Rights to create project in selected organization.";
            }
            SetValidationError("SelectedOrganizationId", validationError);
        }

        private void ValidateSelectedOrganizationInstanceId()
        {
            var validationError = (string) null;
            SetValidationError("SelectedOrganizationInstanceId", validationError);
        }

        /// <summary>
        /// Applies only in cloud-template mode; in other modes a null selection is fine.
        /// </summary>
        private void ValidateSelectedTemplateFromCloudStorage()
        {
            var validationError = (string) null;
            if (_loadTemplateFromCloud && _selectedTemplateFromCloudStorage == null)
            {
                validationError = "<SelectedTemplateFromCloudStorage> must not be null.";
            }
            SetValidationError("SelectedTemplateFromCloudStorage", validationError);
        }

        /// <summary>
        /// Applies only in template mode. Because OnCopyFromViewData turns template mode on, data
        /// loaded without a template id ends with this error set.
        /// </summary>
        private void ValidateSelectedTemplateId()
        {
            var validationError = (string) null;
            if (_createFromTemplate && _selectedTemplateId == null)
            {
                validationError = "<SelectedTemplateId> must not be null.";
            }
            SetValidationError("SelectedTemplateId", validationError);
        }

        private void ValidateSelectedTemplateInstanceId()
        {
            var validationError = (string) null;
            SetValidationError("SelectedTemplateInstanceId", validationError);
        }

        /// <summary>
        /// Delegates to CheckShortName, which returns null on success or a localized message.
        /// </summary>
        private void ValidateShortName()
        {
            var validationError = (string) null;
            validationError = CheckShortName();
            SetValidationError("ShortName", validationError);
        }

        private void ValidateTargetStereoType()
        {
            var validationError = (string) null;
            SetValidationError("TargetStereoType", validationError);
        }

        /// <summary>
        /// Public way to rerun the full pass, for example after AddChild or a collection method has
        /// changed data without validating.
        /// </summary>
        public void ValidateViewModel()
        {
            Validate();
        }

        private void ValidateXMIContent()
        {
            var validationError = (string) null;
            SetValidationError("XMIContent", validationError);
        }

        /// <summary>
        /// Applies only in file mode, and only null is rejected.
        /// </summary>
        private void ValidateXMIFilePath()
        {
            var validationError = (string) null;
            if (_createFromFile && _xMIFilePath == null)
            {
                validationError = "<XMIFilePath> must not be null.";
            }
            SetValidationError("XMIFilePath", validationError);
        }

        /// <summary>
        /// Announces the derived property when either input changes; the setters of both inputs
        /// have already called Validate, so the Name and ShortName errors are current too.
        /// </summary>
        private void CreateProjectViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(CreateFromFile):
                case nameof(IsMigrationFromOtherSystem):
                    FirePropertyChanged(nameof(IsInMigrationFromOtherSystemMode));
                    break;
            }
        }

        /// <summary>
        /// Migration mode skips the check entirely. Otherwise string.IsNullOrEmpty decides, so a
        /// name of only spaces passes.
        /// </summary>
        private string CheckName()
        {
            if (IsInMigrationFromOtherSystemMode)
            {
                return null;
            }

            return !string.IsNullOrEmpty(Name) ? null : LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
        }

        /// <summary>
        /// Checks run in order and the first failure wins. Examples: null gives the empty message;
        /// a 13-character value gives the length message; "My-Proj" fails the pattern; "" is not
        /// null and is within the limit, so it fails the pattern rather than getting the empty
        /// message; "Proj01" passes.
        /// </summary>
        private string CheckShortName()
        {
            if (IsInMigrationFromOtherSystemMode)
            {
                return null;
            }

            if (_shortName == null)
            {
                return LocalizationService.Localize("CreateProjectView_Validation_ShortNameIsEmpty");
            }
            if (_shortName.Length > 12)
            {
                return LocalizationService.Localize("CreateProjectView_Validation_ShortNameMaxSixChars");
            }
            // The pattern needs at least one character, and every character must be an ASCII
            // letter or digit.
            if (!Regex.IsMatch(_shortName, @"^[a-zA-Z0-9]+$"))
            {
                return LocalizationService.Localize("CreateProjectView_Validation_ShortNameMustBeValid");
            }
            return null;
        }

        /// <summary>
        /// Forces template mode and allows template creation regardless of the loaded data, then
        /// validates once more now that every collection and the user are in place. The
        /// CreateFromTemplate setter also clears file and cloud mode when it turns on.
        /// </summary>
        private void OnCopyFromViewData(CreateProjectViewData createProjectViewData)
        {
            CreateFromTemplate = true;
            AllowCreateAsTemplate = true;
            Validate();
        }

        /// <summary>
        /// Leaves the copied id alone when nothing in the tree is flagged selected.
        /// </summary>
        private void OnCopyToViewData(CreateProjectViewData createProjectViewData)
        {
            var selectedOrganization = GetSelectedOrganization();
            if (selectedOrganization != null)
            {
                createProjectViewData.SelectedOrganizationId = selectedOrganization.EntityId;
            }
        }

        /// <summary>
        /// Clears the failed and succeeded flags and sets the status to an empty string, not null;
        /// OperationCanceled keeps its value.
        /// </summary>
        public void ResetOperationStatus()
        {
            OperationFailed = false;
            OperationSucceeded = false;
            OperationStatus = string.Empty;
        }

        #endregion
    }
}
