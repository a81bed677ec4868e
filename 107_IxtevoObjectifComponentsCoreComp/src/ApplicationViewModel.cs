/*
 * Holds the application-wide UI state as one view model paired with ApplicationViewData: the
 * signed-in user and database user, profiles, settings, the active and empty workspaces, the
 * backstage and workspace menus, the messenger, the newsfeed and the voice assistant. Most
 * properties share one pattern. The setter compares with the backing field, stores the new value,
 * makes child view models point back to this instance as parent, and raises PropertyChanged.
 * Derived flags, such as the unread states or the admin flag, are refreshed by raising their names
 * from the setters they depend on. Title and name text are built from the entry assembly's file
 * version data, an app setting and a registry lookup, and only ConnectedEndpointBaseAddress moves
 * between view data and view model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// The attribute ties the class to ApplicationViewData, which is the type that CopyFromViewData
    /// and CopyToViewData cast their argument to; a view data of any other type makes those casts
    /// throw InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ApplicationViewData))]
    public class ApplicationViewModel : ValidatingViewModel, IApplication, ISettingsView
    {
        /// <summary>
        /// Recomputed on every read, so each read repeats the file version and registry lookup.
        /// Because of the order of the out parameters, the local buildVersionInformation receives
        /// the product name (or file description) and the local productName receives the short
        /// company name. With company text "A B", product "P" and product version 4.2, the result
        /// is "A P 4.2", or "A P" when the setting turns the version off.
        /// </summary>
        public string ApplicationTitle
        {
            get
            {
                string buildVersionInformation;
                string productName;
                int major;
                int minor;

                var assemblyName = GetApplicationVersionInfo(out buildVersionInformation, out var keyBuildVersion, out productName, out major, out minor);

                // The version is shown by default. AppSettingsReader throws when the key is
                // missing or its value cannot be read as a bool, the empty catch swallows that,
                // and hasVersion stays true.
                bool hasVersion = true;
                try
                {
                    var appReader = new AppSettingsReader();
                    hasVersion = (bool)appReader.GetValue("ShowVersionInApplicationTitle", typeof(bool));
                }
                catch
                {
                }
                if (hasVersion)
                {
                    buildVersionInformation = $"{productName} {buildVersionInformation} {major}.{minor}";
                }
                else
                {
                    buildVersionInformation = $"{productName} {buildVersionInformation}";
                }

                return buildVersionInformation;
            }
        }

        /// <summary>
        /// Uses the assembly's simple name rather than the product name, and the registry key is
        /// only checked for existence.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                string buildVersionInformation;
                string productName;
                int major;
                int minor;

                var assemblyName = GetApplicationVersionInfo(out buildVersionInformation, out var keyBuildVersion, out productName, out major, out minor);
                // When the version's registry key exists, major.minor comes from the file's
                // product version; otherwise it comes from the assembly version. For an assembly
                // named App with product version 5.1 and a key present, the result is "App 5.1 ",
                // trailing space included.
                if (keyBuildVersion != null)
                {
                    buildVersionInformation = $"{major}.{minor}";
                }
                else
                {
                    buildVersionInformation = $"{assemblyName.Version.Major}.{assemblyName.Version.Minor}";
                }

                return $"{assemblyName.Name} {buildVersionInformation} ";
            }
        }

        /// <summary>
        /// Reads the entry assembly's name and its file version resource, returns the name and
        /// fills the out values. These are the product major and minor parts, the short company
        /// name, the product name and an opened HKLM key, or null for the key.
        /// </summary>
        private static AssemblyName GetApplicationVersionInfo(out string productName, out Microsoft.Win32.RegistryKey keyBuildVersion, out string companyShortName, out int major, out int minor)
        {
            var assemblyName = Assembly.GetEntryAssembly().GetName();
            var version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            major = version.ProductMajorPart;
            minor = version.ProductMinorPart;
            var companyName = version.CompanyName;
            // Takes the text before the first space of CompanyName; a name without a space is
            // taken whole. If it is null, this throws.
            var spaceIndex = version.CompanyName.IndexOf(" ");
            companyShortName = spaceIndex >= 0 ? version.CompanyName.Substring(0, spaceIndex) : version.CompanyName;
            // ProductName is used unless it is null or empty, in which case FileDescription stands
            // in.
            productName = !string.IsNullOrEmpty(version.ProductName) ? version.ProductName : version.FileDescription;

            // The registry path uses the full CompanyName, not the shortened one; for company "A
            // B", product "P" and version 3.0 it is Software\A B\P\3.0\Client.
            var keyNameRuntime = $@"Software\{companyName}\{productName}\{major}.{minor}\Client";
            var keyNameRuntime32 = $@"Software\Wow6432Node\{companyName}\{productName}\{major}.{minor}\Client";
            // The plain path is tried first and the Wow6432Node path second, which is where 32-bit
            // registry entries sit on 64-bit Windows; OpenSubKey gives null when a path is absent,
            // so the key is null only if neither exists.
            keyBuildVersion = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyNameRuntime) ?? Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyNameRuntime32);
            return assemblyName;
        }

        /// <summary>
        /// A menu that is a ViewModel gets this instance as its parent, so it can reach the
        /// application state; assigning the same reference again neither relinks nor notifies.
        /// </summary>
        public IWorkspaceMenu WorkspaceMenu
        {
            get => _workspaceMenu;
            set
            {
                if (_workspaceMenu != value)
                {
                    _workspaceMenu = value;
                    if (_workspaceMenu is not null && _workspaceMenu is ViewModel)
                    {
                        (_workspaceMenu as ViewModel).SetParentViewModel(this);
                    }

                    FirePropertyChanged(nameof(WorkspaceMenu));
                }
            }
        }
        IWorkspaceMenu _workspaceMenu;
        /// <summary>
        /// Plain notifying flag; no other member here reads it.
        /// </summary>
        public bool IsEditingUserBoard
        {
            get { return _isEditingUserBoard; }
            set
            {
                if (_isEditingUserBoard != value)
                {
                    _isEditingUserBoard = value;
                    FirePropertyChanged("IsEditingUserBoard");
                }
            }
        }
        private bool _isEditingUserBoard;

        public bool WorkspaceIsVisible
        {
            get
            {
                return _workspaceIsVisible;
            }
            // Runs on every assignment, not only on change.
            set
            {
                // The session flag is written even when the value is unchanged, so the session
                // always holds the last value set; this applies only when the session info is an
                // ObjectifSessionInfo.
                if (Ixtevo.RiaFramework.RiaViewModel.ViewModelService.SessionInfo is ObjectifSessionInfo sessionInfo)
                {
                    sessionInfo.IsWorkspaceVisible = value;
                }
                if (_workspaceIsVisible != value)
                {
                    _workspaceIsVisible = value;
                    // The backstage menu is refreshed only on a real change and only once the
                    // workspace service exists, so an assignment made before that service is
                    // created just stores the value.
                    if (WorkspaceService.Instance != null)
                    {
                        WorkspaceService.RefreshBackstageMenu(false);
                    }
                    FirePropertyChanged("WorkspaceIsVisible");
                }
            }
        }
        private bool _workspaceIsVisible;

        /// <summary>
        /// Plain notifying flag for the loading phase; no logic depends on it here.
        /// </summary>
        public bool IsLoadingProjectOrOrganization
        {
            get { return _isLoadingProjectOrOrganization; }
            set
            {
                if (_isLoadingProjectOrOrganization != value)
                {
                    _isLoadingProjectOrOrganization = value;
                    FirePropertyChanged("IsLoadingProjectOrOrganization");
                }
            }
        }
        private bool _isLoadingProjectOrOrganization;

        /// <summary>
        /// Starts as Desktop because the constructor assigns it; any other kind must be set later.
        /// </summary>
        public DeviceKind DeviceKind
        {
            get { return _deviceKind; }
            set
            {
                if (_deviceKind != value)
                {
                    _deviceKind = value;
                    FirePropertyChanged("DeviceKind");
                }
            }
        }
        private DeviceKind _deviceKind;

        /// <summary>
        /// A change here also raises IsActiveUserDatabaseOrOrgAdmin, through the handler attached
        /// in the constructor.
        /// </summary>
        public IActiveUser ActiveUser
        {
            get
            {
                return _activeUser;
            }
            set
            {
                if (_activeUser != value)
                {
                    _activeUser = value;
                    FirePropertyChanged(nameof(ActiveUser));
                }
            }
        }
        IActiveUser _activeUser;

        /// <summary>
        /// Like ActiveUser, a change here re-raises IsActiveUserDatabaseOrOrgAdmin through the
        /// constructor's handler.
        /// </summary>
        public IActiveDatabaseUser ActiveDatabaseUser
        {
            get
            {
                return _activeDatabaseUser;
            }
            set
            {
                if (_activeDatabaseUser != value)
                {
                    _activeDatabaseUser = value;
                    FirePropertyChanged(nameof(ActiveDatabaseUser));
                }
            }
        }
        IActiveDatabaseUser _activeDatabaseUser;

        /// <summary>
        /// Plain notifying reference, kept apart from ProductProfile.
        /// </summary>
        public IProfile ActiveProfile
        {
            get
            {
                return _activeProfile;
            }
            set
            {
                if (_activeProfile != value)
                {
                    _activeProfile = value;
                    FirePropertyChanged(nameof(ActiveProfile));
                }
            }
        }
        IProfile _activeProfile;

        public IApplicationSettings ApplicationSettings
        {
            get
            {
                return _applicationSettings;
            }
            // Only the store and the first notification depend on a change; everything after them
            // runs on each assignment.
            set
            {
                if (_applicationSettings != value)
                {
                    _applicationSettings = value;
                    FirePropertyChanged(nameof(ApplicationSettings));
                }

                // Runs on every assignment, changed or not. When the settings enable the voice
                // assistant and none is loaded yet, the application service is asked to load one.
                // The two feature flags, which are derived from these settings, are then re-raised
                // so bindings read them again.
                if (_applicationSettings.IsVoiceAssistantFeatureEnabled && _voiceAssistant == null)
                {
                    ApplicationService.LoadVoiceAssistant();
                }
                FirePropertyChanged(nameof(IsVoiceAssistantFeatureEnabled));
                FirePropertyChanged(nameof(IsQualityAssessmentFeatureEnabled));
            }
        }
        IApplicationSettings _applicationSettings;

        /// <summary>
        /// Plain notifying reference with no parent linking, unlike the menu and workspace
        /// properties.
        /// </summary>
        public IProfile ProductProfile
        {
            get
            {
                return _productProfile;
            }
            set
            {
                if (_productProfile != value)
                {
                    _productProfile = value;
                    FirePropertyChanged(nameof(ProductProfile));
                }
            }
        }
        IProfile _productProfile;

        /// <summary>
        /// The busy flag and the status text below are plain notifying values; nothing in this
        /// class sets or reads them.
        /// </summary>
        public bool ExecuteDispatchedIsBusy
        {
            get
            {
                return _executeDispatchedIsBusy;
            }
            set
            {
                if (_executeDispatchedIsBusy != value)
                {
                    _executeDispatchedIsBusy = value;
                    FirePropertyChanged("ExecuteDispatchedIsBusy");
                }
            }
        }
        bool _executeDispatchedIsBusy;

        public string ExecuteDispatchedStatus
        {
            get
            {
                return _executeDispatchedStatus;
            }
            set
            {
                if (_executeDispatchedStatus != value)
                {
                    _executeDispatchedStatus = value;
                    FirePropertyChanged("ExecuteDispatchedStatus");
                }
            }
        }
        string _executeDispatchedStatus;
        
        // Alle verfügbaren Kultur-Einstellungen 
        public System.ComponentModel.ICollectionView AvailableCultures { get; set; }

        /// <summary>
        /// Only the endpoint address is taken from the view data. Going through the property runs
        /// Validate and raises its change when the value differs. ApplicationTitle is raised
        /// afterwards so any bound title text is read again.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var applicationViewData = (ApplicationViewData)viewData;
            ConnectedEndpointBaseAddress = applicationViewData.ConnectedEndpointBaseAddress;
            FirePropertyChanged(nameof(ApplicationTitle));
        }

        /// <summary>
        /// Observes at most one entity, this view model's own EntityId, and yields an empty
        /// sequence while it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// DeviceKind is assigned before the handler is attached, so the handler never sees that
        /// first change.
        /// </summary>
        public ApplicationViewModel()
        {
            DeviceKind = DeviceKind.Desktop;
            // Turns a change of ActiveUser or ActiveDatabaseUser into a change of
            // IsActiveUserDatabaseOrOrgAdmin, which has no setter of its own to raise it.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ActiveDatabaseUser) || e.PropertyName == nameof(ActiveUser))
                {
                    FirePropertyChanged(nameof(IsActiveUserDatabaseOrOrgAdmin));
                }
            };
        }

        #region * Backstage

        /// <summary>
        /// Same parent-linking pattern as WorkspaceMenu: a backstage that is a ViewModel gets this
        /// instance as parent.
        /// </summary>
        public IBackstage Backstage
        {
            get
            {
                return _backstage;
            }
            set
            {
                if (_backstage != value)
                {
                    _backstage = value;
                    if (_backstage is not null && _backstage is ViewModel)
                    {
                        (_backstage as ViewModel).SetParentViewModel(this);
                    }

                    FirePropertyChanged(nameof(Backstage));
                }
            }
        }
        IBackstage _backstage;

        #endregion * Backstage

        #region * IBackstageMenu interface

        /// <summary>
        /// Unlike most setters here, a change runs Validate before notifying, so validation state
        /// is current when listeners react to the new menu.
        /// </summary>
        public IBackstageMenu BackstageMenu
        {
            get
            {
                return _backstageMenu;
            }
            set
            {
                if (_backstageMenu != value)
                {
                    _backstageMenu = value;
                    if (_backstageMenu is not null && _backstageMenu is ViewModel)
                    {
                        (_backstageMenu as ViewModel).SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(BackstageMenu));
                }
            }
        }
        IBackstageMenu _backstageMenu;

        #endregion * IBackstageMenu interface

        #region * Prism client states

        /// <summary>
        /// The one value copied to and from ApplicationViewData; a change re-runs Validate, then
        /// notifies.
        /// </summary>
        public string ConnectedEndpointBaseAddress
        {
            get { return _connectedEndpointBaseAddress; }
            set
            {
                if (_connectedEndpointBaseAddress != value)
                {
                    _connectedEndpointBaseAddress = value;
                    Validate();
                    FirePropertyChanged(nameof(ConnectedEndpointBaseAddress));
                }
            }
        }
        string _connectedEndpointBaseAddress;

        /// <summary>
        /// Plain notifying flag; its validator is part of Validate, but nothing here derives from
        /// it.
        /// </summary>
        public bool ConnectedToServer
        {
            get { return _connectedToServer; }
            set
            {
                if (_connectedToServer != value)
                {
                    _connectedToServer = value;
                    FirePropertyChanged(nameof(ConnectedToServer));
                }
            }
        }
        bool _connectedToServer;
        
        #endregion * Prism client states

        /// <summary>
        /// Calls one validator per covered property in a fixed list. Each validator passes a null
        /// error to SetValidationError under that property's name. The BackstageMenu and
        /// ConnectedEndpointBaseAddress setters call this, so a new check must be added both as a
        /// validator and as a call here.
        /// </summary>
        protected override void Validate()
        {
            ValidateWorkspaceMenu();
            ValidateWorkspaceIsVisible();
            ValidateExecuteDispatchedIsBusy();
            ValidateExecuteDispatchedStatus();
     
            ValidateAvailableCultures();
            ValidateBackstage();
            ValidateConnectedEndpointBaseAddress();
            ValidateConnectedToServer();
            ValidateIsEditingUserBoard();
            ValidateActiveWorkspace();
            ValidateIsLoadingProjectOrOrganization();
            ValidateActiveUser();
            ValidateActiveProfile();
            ValidateBackstageMenu();
            ValidateProductProfile();
            ValidateActiveDatabaseUser();
            ValidateApplicationSettings();
            ValidateDeviceKind();
            ValidateMessenger();
            ValidateAreCollaborationFeaturesDisabled();
            ValidateIsSignalRServerEnabled();
            ValidateEmptyWorkspace();
            ValidateVoiceAssistant();
            ValidateNewsfeed();
        }
        void ValidateRecentSystemLoginDialog()
        {
            string error = null;
            SetValidationError("RecentSystemLoginDialog", error);
        }
        void ValidateWorkspace()
        {
            string error = null;
            SetValidationError("Workspace", error);
        }

        void ValidateWorkspaceIsVisible()
        {
            string error = null;
            SetValidationError("WorkspaceIsVisible", error);
        }

        void ValidateExecuteDispatchedIsBusy()
        {
            string error = null;
            SetValidationError("ExecuteDispatchedIsBusy", error);
        }

        void ValidateExecuteDispatchedStatus()
        {
            string error = null;
            SetValidationError("ExecuteDispatchedStatus", error);
        }
        
        void ValidateAvailableCultures()
        {
            string error = null;
            SetValidationError("AvailableCultures", error);
        }

        void ValidateBackstage()
        {
            string error = null;
            SetValidationError("Backstage", error);
        }

        void ValidateConnectedEndpointBaseAddress()
        {
            string error = null;
            SetValidationError("ConnectedEndpointBaseAddress", error);
        }

        /// <summary>
        /// Mirror of CopyFromViewData: only ConnectedEndpointBaseAddress is written back, so every
        /// other property here stays out of the view data.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var applicationViewData = (ApplicationViewData)viewData;
            applicationViewData.ConnectedEndpointBaseAddress = ConnectedEndpointBaseAddress;
        }

        void ValidateConnectedServer()
        {
            string error = null;
            SetValidationError("ConnectedServer", error);
        }

        void ValidateIsEditingUserBoard()
        {
            string error = null;
            SetValidationError("IsEditingUserBoard", error);
        }

        #region * Workspaces

        /// <summary>
        /// The single current workspace, separate from the ActiveWorkspaces list: setting it does
        /// not add it to that list. A workspace that is a ViewModel gets this instance as parent.
        /// </summary>
        public IWorkspace ActiveWorkspace
        {
            get
            {
                return _activeWorkspace;
            }
            set
            {
                if (_activeWorkspace != value)
                {
                    _activeWorkspace = value;
                    if (_activeWorkspace is not null && _activeWorkspace is ViewModel)
                    {
                        (_activeWorkspace as ViewModel).SetParentViewModel(this);
                    }
                    FirePropertyChanged(nameof(ActiveWorkspace));
                }
            }
        }
        IWorkspace _activeWorkspace;

        /// <summary>
        /// Backing list for the open workspaces; only the add, remove and clear methods below
        /// change it.
        /// </summary>
        private readonly List<IWorkspace> _activeWorkspaces = new List<IWorkspace>();

        /// <summary>
        /// Each read wraps the live list in a new ReadOnlyCollection, so a caller's wrapper shows
        /// later changes but cannot modify the list.
        /// </summary>
        public ReadOnlyCollection<IWorkspace> ActiveWorkspaces => new ReadOnlyCollection<IWorkspace>(_activeWorkspaces);

        #endregion * Workspaces

        #region * Messenger

        /// <summary>
        /// After the Messenger change is raised, UpdateMessengerState re-raises the derived unread
        /// and conference flags so that bindings read them from the new messenger.
        /// </summary>
        public IMessenger Messenger
        {
            get
            {
                return _messenger;
            }
            set
            {
                if (_messenger != value)
                {
                    _messenger = value;
                    FirePropertyChanged(nameof(Messenger));
                    UpdateMessengerState();
                }
            }
        }
        IMessenger _messenger;
        #endregion * Messenger

        #region * Newsfeed
        /// <summary>
        /// Same order as Messenger: the Newsfeed change first, then the derived unread and
        /// activation flags through UpdateNewsfeedState.
        /// </summary>
        public INewsfeed Newsfeed
        {
            get
            {
                return _newsfeed;
            }
            set
            {
                if (_newsfeed != value)
                {
                    _newsfeed = value;
                    FirePropertyChanged(nameof(Newsfeed));
                    UpdateNewsfeedState();
                }
            }
        }
        INewsfeed _newsfeed;

        #endregion * Newsfeed

        #region * AreCollaborationFeaturesDisabled

        /// <summary>
        /// True when disabled explicitly or when no component named CollaborationComponent is
        /// available. The setter can only force the value to true, since false still needs that
        /// component to be present. Notifications follow the stored flag only.
        /// </summary>
        public bool AreCollaborationFeaturesDisabled
        {
            get
            {
                if (_areCollaborationFeaturesDisabled)
                {
                    return true;
                }
                return !AssemblyReader.AvailableComponentInfos.Any(c => c.ComponentName == "CollaborationComponent");
            }
            set
            {
                if (_areCollaborationFeaturesDisabled != value)
                {
                    _areCollaborationFeaturesDisabled = value;
                    FirePropertyChanged(nameof(AreCollaborationFeaturesDisabled));
                }
            }
        }
        bool _areCollaborationFeaturesDisabled;

        #endregion * AreCollaborationFeaturesDisabled

        #region * IsVoiceAssistantFeatureEnabled
        /// <summary>
        /// Needs both the settings flag and an available CognitiveServicesComponent, and is false
        /// while ApplicationSettings is null. It has no setter; the ApplicationSettings and
        /// VoiceAssistant setters raise its change.
        /// </summary>
        public bool IsVoiceAssistantFeatureEnabled
        {
            get
            {
                if (ApplicationSettings != null && ApplicationSettings.IsVoiceAssistantFeatureEnabled)
                {
                    return AssemblyReader.AvailableComponentInfos.Any(c => c.ComponentName == "CognitiveServicesComponent");
                }
                return false;
            }
        }
        #endregion * IsVoiceAssistantFeatureEnabled

        #region * VoiceAssistant
        public IVoiceAssistant VoiceAssistant
        {
            get
            {
                return _voiceAssistant;
            }
            set
            {
                if (_voiceAssistant != value)
                {
                    _voiceAssistant = value;
                    FirePropertyChanged(nameof(VoiceAssistant));
                    FirePropertyChanged(nameof(IsVoiceAssistantFeatureEnabled));
                }
            }
        }
        IVoiceAssistant _voiceAssistant;
        #endregion * VoiceAssistant

        #region * IQualityAssessmentFeatureEnabled

        /// <summary>
        /// Same rule as IsVoiceAssistantFeatureEnabled but read from the quality assessment
        /// setting; only the ApplicationSettings setter raises it.
        /// </summary>
        public bool IsQualityAssessmentFeatureEnabled
        {
            get
            {
                if (ApplicationSettings != null && ApplicationSettings.IsQualityAssessmentFeatureEnabled)
                {
                    return AssemblyReader.AvailableComponentInfos.Any(c => c.ComponentName == "CognitiveServicesComponent");
                }
                return false;
            }
        }
        #endregion * IQualityAssessmentFeatureEnabled

        #region * Workspace methods

        /// <summary>
        /// Adds only when the workspace is not already listed, using the workspaces' equality, so
        /// the list holds no duplicates and one Remove is enough to take an entry out. No change
        /// notification is raised for the list.
        /// </summary>
        public void AddActiveWorkspace(IWorkspace workspace)
        {
            if (!ActiveWorkspaces.Contains(workspace))
            {
                _activeWorkspaces.Add(workspace);
            }
        }

        /// <summary>
        /// Removing a workspace that is not listed does nothing. ActiveWorkspace is left as it is,
        /// even if it is the one removed.
        /// </summary>
        public void RemoveActiveWorkspace(IWorkspace workspace)
        {
            if (ActiveWorkspaces.Contains(workspace))
            {
                _activeWorkspaces.Remove(workspace);
            }
        }

        /// <summary>
        /// Clears ActiveWorkspace through its setter first, so its change is raised, then empties
        /// the list.
        /// </summary>
        public void ClearActiveWorkspaces()
        {
            ActiveWorkspace = null;
            _activeWorkspaces.Clear();
        }
        #endregion * Workspace methods

        #region * Validation methods

        void ValidateActiveWorkspace()
        {
            string error = null;
            SetValidationError("ActiveWorkspace", error);
        }

        void ValidateWorkspaceMenu()
        {
            string error = null;
            SetValidationError("WorkspaceMenu", error);
        }

        void ValidateConnectedToServer()
        {
            string error = null;
            SetValidationError("ConnectedToServer", error);
        }

        void ValidateIsLoadingProjectOrOrganization()
        {
            string error = null;
            SetValidationError("IsLoadingProjectOrOrganization", error);
        }

        void ValidateActiveProject()
        {
            string error = null;
            SetValidationError("ActiveProject", error);
        }

        void ValidateActiveOrganization()
        {
            string error = null;
            SetValidationError("ActiveOrganization", error);
        }

        void ValidateActiveUser()
        {
            string error = null;
            SetValidationError("ActiveUser", error);
        }

        void ValidateActiveProfile()
        {
            string error = null;
            SetValidationError("ActiveProfile", error);
        }
        void ValidateBackstageMenu()
        {
            string error = null;
            SetValidationError("BackstageMenu", error);
        }

        void ValidateProductProfile()
        {
            string error = null;
            SetValidationError("ProductProfile", error);
        }
        #endregion * Validation methods

        #region * ISettingsView interface
        /// <summary>
        /// An iterator: nothing runs until the result is enumerated, and then it yields exactly one
        /// element, the view model converted from ApplicationSettings. Any exception from the
        /// logging call is swallowed, so the settings are still returned.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            var applicationSettings = ApplicationSettings?.ToViewModel() as ApplicationSettingsViewModel;
            try
            {
                var t = new StackTrace();
                OutputProvider.Instance.LogInfo("ApplicationViewModel - GetSettings: ApplicationSettingsViewModel.CultureName = {0}, Thread.CurrentThread.CurrentUICulture.Name {1} (Thread.CurrentThread = {2}). ({3})", applicationSettings.CultureName, Thread.CurrentThread.CurrentUICulture.Name, Thread.CurrentThread.Name, t);
            }
            catch (Exception)
            {
            }
            // The culture shown in the settings is the current thread's UI culture at enumeration
            // time, which replaces the culture the settings carried; the log line above records
            // both values first.
            applicationSettings.CultureName = Thread.CurrentThread.CurrentUICulture.Name;
            yield return applicationSettings;
        }
        #endregion * ISettingsView interface

        void ValidateActiveDatabaseUser()
        {
            string error = null;
            SetValidationError("ActiveDatabaseUser", error);
        }

        void ValidateApplicationSettings()
        {
            string error = null;
            SetValidationError("ApplicationSettings", error);
        }

        void ValidateCanTouch()
        {
            string error = null;
            SetValidationError("CanTouch", error);
        }

        void ValidateDeviceKind()
        {
            string error = null;
            SetValidationError("DeviceKind", error);
        }

        void ValidateMessenger()
        {
            string error = null;
            SetValidationError("Messenger", error);
        }

        void ValidateAreCollaborationFeaturesDisabled()
        {
            string error = null;
            SetValidationError("AreCollaborationFeaturesDisabled", error);
        }

        #region * Messenger states
        /// <summary>
        /// False without a messenger. Otherwise the value is read from the messenger on each get,
        /// and changes inside the messenger reach bindings only when UpdateMessengerState is
        /// called.
        /// </summary>
        public bool MessengerHasUnreadMessages
        {
            get
            {
                if (Messenger == null)
                {
                    return false;
                }
                return Messenger.HasUnreadMessages;
            }
        }
        #endregion * Messenger states

        #region * Newsfeed states
        /// <summary>
        /// False without a newsfeed; otherwise read live from it, and refreshed for bindings by
        /// UpdateNewsfeedState.
        /// </summary>
        public bool NewsfeedHasUnreadEntries
        {
            get
            {
                if (Newsfeed == null)
                {
                    return false;
                }
                return Newsfeed.HasUnreadEntries;
            }
        }

        /// <summary>
        /// False without a newsfeed; otherwise it reads SubscribeToNewsfeed from the newsfeed as a
        /// NewsfeedViewModel.
        /// </summary>
        public bool NewsfeedIsActivated
        {
            get
            {
                if (Newsfeed == null)
                {
                    return false;
                }
                return (Newsfeed as NewsfeedViewModel).SubscribeToNewsfeed;
            }
        }
        #endregion * Newsfeed states

        #region * Messenger states
        /// <summary>
        /// Same shape as MessengerHasUnreadMessages, read from HasRunningConferences.
        /// </summary>
        public bool MessengerHasRunningConferences
        {
            get
            {
                if (Messenger == null)
                {
                    return false;
                }
                return Messenger.HasRunningConferences;
            }
        }
        #endregion * Messenger states

        #region * IsSignalRServerEnabled
        /// <summary>
        /// Opposite shape to AreCollaborationFeaturesDisabled. The stored flag must be on and
        /// CollaborationComponent available for the result to be true, so setting true has no
        /// visible effect without that component.
        /// </summary>
        public bool IsSignalRServerEnabled
        {
            get
            {
                if (_isSignalRServerEnabled)
                {
                    return AssemblyReader.AvailableComponentInfos.Any(c => c.ComponentName == "CollaborationComponent");
                }

                return false;
            }
            set
            {
                if (_isSignalRServerEnabled != value)
                {
                    _isSignalRServerEnabled = value;
                    FirePropertyChanged(nameof(IsSignalRServerEnabled));
                }
            }
        }
        bool _isSignalRServerEnabled = false;
        #endregion * IsSignalRServerEnabled

        /// <summary>
        /// Set-once while empty. The setter stores a value only while the field is null, so once a
        /// workspace is stored, later assignments, null included, are ignored and raise nothing. A
        /// workspace that is a ViewModel gets this instance as parent.
        /// </summary>
        public IWorkspace EmptyWorkspace
        {
            get
            {
                return _emptyWorkspace;
            }
            set
            {
                if (_emptyWorkspace == null)
                {
                    _emptyWorkspace = value;
                    if (_emptyWorkspace is not null && _emptyWorkspace is ViewModel)
                    {
                        (_emptyWorkspace as ViewModel).SetParentViewModel(this);
                    }

                    FirePropertyChanged(nameof(EmptyWorkspace));
                }
            }
        }
        IWorkspace _emptyWorkspace;

        #region * Event cascading methods

        /// <summary>
        /// Callers outside the class can invoke this when the messenger's contents change; it
        /// re-raises the two derived flags and leaves the Messenger property untouched.
        /// </summary>
        public void UpdateMessengerState()
        {
            FirePropertyChanged(nameof(MessengerHasUnreadMessages));
            FirePropertyChanged(nameof(MessengerHasRunningConferences));
        }
        #endregion * Event cascading methods

        /// <summary>
        /// Counterpart for the newsfeed: it re-raises the unread and activation flags without
        /// touching the Newsfeed property.
        /// </summary>
        public void UpdateNewsfeedState()
        {
            FirePropertyChanged(nameof(NewsfeedHasUnreadEntries));
            FirePropertyChanged(nameof(NewsfeedIsActivated));
        }

        void ValidateIsSignalRServerEnabled()
        {
            string error = null;
            SetValidationError("IsSignalRServerEnabled", error);
        }

        void ValidateEmptyWorkspace()
        {
            string error = null;
            SetValidationError("EmptyWorkspace", error);
        }

        #region * IsActiveUserDatabaseOrOrgAdmin

        /// <summary>
        /// True when either the database user or ActiveUser is an administrator; a null user counts
        /// as not being one. The constructor's handler keeps bindings up to date.
        /// </summary>
        public bool IsActiveUserDatabaseOrOrgAdmin
        {
            get
            {
                return (ActiveDatabaseUser != null && ActiveDatabaseUser.IsAdministrator) || (ActiveUser != null && ActiveUser.IsAdministrator);
            }
        }

        #endregion * IsActiveUserDatabaseOrOrgAdmin

        void ValidateVoiceAssistant()
        {
            string error = null;
            SetValidationError("VoiceAssistant", error);
        }

        void ValidateNewsfeed()
        {
            string error = null;
            SetValidationError("Newsfeed", error);
        }
        #region * Implementation of IApplication

        /// <summary>
        /// Explicit interface member that returns this instance's InstanceId member.
        /// </summary>
        long IApplication.InstanceId => InstanceId;

        #endregion * Implementation of IApplication
    }
}
