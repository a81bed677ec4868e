/*
 * Backs the database clean-up dialog. It collects the server, authentication kind and database,
 * turns them into a ConnectionInfo, and keeps the list of deleted element revisions the user can
 * select for clean-up. Setters raise PropertyChanged for their own property and for the derived
 * flags that depend on it, and many of them rerun Validate so the IDataErrorInfo errors kept by
 * ViewModelBase stay current. Selection state flows one way through Observe: adding or removing
 * list items, or changing an item's IsSelected, reruns UpdateAllElementsAreChecked, which recounts
 * SelectedElementsCount and sets the tri-state AllElementsAreChecked.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.DataObjects;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Principal;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels
{
    public class DatabaseCleanUpDialogModel : ViewModelBase
    {
        private bool _couldReadSqlServerAgentInfo;
        private AuthenticationKind _currentAuthentication;
        private DatabaseCleanUpLogViewModel _databaseCleanUpLog;
        private string _databaseName;
        private string _fullInstanceName;
        private bool _isBtnConnectEnabled;
        private bool _isConnected;
        private bool _isSqlServerAgentRunning;
        private string _login;
        private string _schemaName;
        /// <summary>
        /// Number of listed revisions with IsSelected set. Only UpdateAllElementsAreChecked
        /// recomputes it.
        /// </summary>
        private long _selectedElementsCount;
        private long _schemaVersion;

        /// <summary>
        /// Windows identity of the process user, captured once in the constructor. Its Name becomes
        /// Login under Windows authentication.
        /// </summary>
        public readonly WindowsIdentity LOGGED_ON_USER;

        private List<DatabaseInfo> _availableDatabases = new List<DatabaseInfo>();
        /// <summary>
        /// Assigned only here, which keeps the constructor's CollectionChanged subscription
        /// attached to the same collection the view binds to.
        /// </summary>
        private ObservableCollection<DeletedElementRevisionViewModel> _deletedElementRevisionsToCleanUp = new ObservableCollection<DeletedElementRevisionViewModel>();
        private List<string> _availableServers = new List<string>();
        private string _btnConnectedLabel = "Verbinden";
        private SecureString _password = new SecureString();
        /// <summary>
        /// Starts unchecked, which matches the initially empty revision list.
        /// </summary>
        private bool? _allElementsAreChecked = false;

        /// <summary>
        /// Reads the schema target from the first UpgradeSchemaToVersionAttribute on the
        /// UpgradeActions assembly, falling back to version -1 and an empty name when there is
        /// none. LOGGED_ON_USER must be set before CurrentAuthentication, because that setter
        /// copies its Name into Login. Validate runs last, so a new dialog already has errors for
        /// the missing server, the missing database name and the lack of a connection.
        /// </summary>
        public DatabaseCleanUpDialogModel()
        {
            UpgradeSchemaToVersionAttribute lastUpgradeSchemaToCurrentVersion = typeof(UpgradeActions).Assembly.GetCustomAttributes(false).OfType<UpgradeSchemaToVersionAttribute>()
                                                                                                        .ToList()
                                                                                                        .FirstOrDefault();
            SchemaVersion = lastUpgradeSchemaToCurrentVersion == null ? -1 : lastUpgradeSchemaToCurrentVersion.UpgradeToSchemaVersion;
            SchemaName = lastUpgradeSchemaToCurrentVersion == null ? String.Empty : lastUpgradeSchemaToCurrentVersion.SchemaName;
            LOGGED_ON_USER = WindowsIdentity.GetCurrent();
            CurrentAuthentication = AuthenticationKind.WindowsAuthentication;
            Observe(this, UpdateAllElementsAreChecked, "IsSelected");
            Validate();
        }

        public long SchemaVersion
        {
            get { return _schemaVersion; }
            set
            {
                if(_schemaVersion == value)
                {
                    return;
                }
                _schemaVersion = value;
                FirePropertyChanged("SchemaVersion");
            }
        }

        public string SchemaName
        {
            get { return _schemaName; }
            set
            {
                if(_schemaName == value)
                {
                    return;
                }
                _schemaName = value;
                FirePropertyChanged("SchemaName");
            }
        }

        /// <summary>
        /// Builds the title from the entry assembly name plus major.minor. The file's product
        /// version is used when the HKLM Server key for that version opens, otherwise the assembly
        /// version. For example, product version 7.3 with the key present gives "&lt;name&gt; 7.3".
        /// </summary>
        public String ApplicationName
        {
            get
            {
                String version;
                string productName;
                RegistryKey keyBuildVersion;
                string companyShortName;
                int major, minor;
                AssemblyName appNme = GetApplicationVersionInfo(out productName, out keyBuildVersion, out companyShortName, out major, out minor);
                if(keyBuildVersion != null)
                {
                    version = String.Format("{0}.{1}", major, minor);
                }
                else
                {
                    version = String.Format("{0}.{1}", appNme.Version.Major, appNme.Version.Minor);
                }
                return appNme.Name + " " + version;
            }
        }

        /// <summary>
        /// Returns the entry assembly's name. Through out parameters it also gives the product
        /// version parts, a company short name, the product name, and the HKLM Server key if one
        /// opens.
        /// </summary>
        private static AssemblyName GetApplicationVersionInfo(out string productName, out RegistryKey keyBuildVersion, out string companyShortName, out int major, out int minor)
        {
            AssemblyName name = Assembly.GetEntryAssembly().GetName();
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            major = info.ProductMajorPart;
            minor = info.ProductMinorPart;
            string company = info.CompanyName;
            // Takes the text before the first space; a company name without a space is taken
            // whole.
            var spaceIndex = info.CompanyName.IndexOf(" ");
            companyShortName = spaceIndex >= 0 ? info.CompanyName.Substring(0, spaceIndex) : info.CompanyName;
            // An empty ProductName falls back to FileDescription.
            productName = !String.IsNullOrEmpty(info.ProductName) ? info.ProductName : info.FileDescription;
            // The key path uses the full company name, not the short one:
            // Software\<company>\<product>\<major>.<minor>\Server. It is tried directly first and
            // then under Wow6432Node, and keyBuildVersion stays null when neither opens.
            String keyPath = String.Format("Software\\{0}\\{1}\\{2}.{3}\\Server", company, productName, major, minor);
            String keyPath6432Node = String.Format("Software\\Wow6432Node\\{0}\\{1}\\{2}.{3}\\Server", company, productName, major, minor);
            keyBuildVersion = Registry.LocalMachine.OpenSubKey(keyPath) ?? Registry.LocalMachine.OpenSubKey(keyPath6432Node);
            return name;
        }

        /// <summary>
        /// Every AuthenticationKind value, ordered by its underlying value.
        /// </summary>
        public IEnumerable<AuthenticationKind> Authentication
        {
            get { return Enum.GetValues(typeof(AuthenticationKind)).Cast<AuthenticationKind>(); }
        }

        /// <summary>
        /// True only while connected with at least one revision selected. The IsConnected setter,
        /// the list methods and the selection recount all raise its change.
        /// </summary>
        public bool CanCleanUpRevisions
        {
            get { return IsConnected && SelectedElementsCount > 0; }
        }

        /// <summary>
        /// Switching the kind resets the credentials. Windows authentication fills Login with the
        /// logged-on user and any other kind empties it. The password is cleared in place in both
        /// cases, so no Password change is raised.
        /// </summary>
        public AuthenticationKind CurrentAuthentication
        {
            get { return _currentAuthentication; }
            set
            {
                if(_currentAuthentication == value)
                {
                    return;
                }
                _currentAuthentication = value;
                FirePropertyChanged("CurrentAuthentication");
                FirePropertyChanged("IsManualAuthenticationEnabled");
                if(_currentAuthentication == AuthenticationKind.WindowsAuthentication)
                {
                    Login = LOGGED_ON_USER.Name;
                    Password.Clear();
                    return;
                }
                Login = String.Empty;
                Password.Clear();
            }
        }

        public string Login
        {
            get { return _login; }
            set
            {
                if(_login == value)
                {
                    return;
                }
                _login = value;
                FirePropertyChanged("Login");
                Validate();
            }
        }

        public SecureString Password
        {
            get { return _password; }
            set
            {
                if(_password == value)
                {
                    return;
                }
                _password = value;
                FirePropertyChanged("Password");
                Validate();
            }
        }

        /// <summary>
        /// Credentials are editable only for SQL Server authentication while disconnected. The
        /// CurrentAuthentication and IsConnected setters raise its change.
        /// </summary>
        public bool IsManualAuthenticationEnabled
        {
            get { return _currentAuthentication == AuthenticationKind.SqlServerAuthentication && !_isConnected; }
        }

        /// <summary>
        /// Enabled whenever an instance name is set, because the getter reads only that name. The
        /// FullInstanceName setter raises this property's change.
        /// </summary>
        public bool IsBtnConnectEnabled
        {
            get { return !String.IsNullOrEmpty(_fullInstanceName); }
            set
            {
                if(_isBtnConnectEnabled == value)
                {
                    return;
                }
                _isBtnConnectEnabled = value;
                FirePropertyChanged("IsBtnConnectEnabled");
                Validate();
            }
        }

        /// <summary>
        /// Also raises the flags derived from the connection state. Validate records an error for
        /// as long as this is false.
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                if(_isConnected == value)
                {
                    return;
                }
                _isConnected = value;
                FirePropertyChanged("IsConnected");
                FirePropertyChanged("IsManualAuthenticationEnabled");
                FirePropertyChanged("CanCleanUpRevisions");
                Validate();
            }
        }

        public long SelectedElementsCount
        {
            get { return _selectedElementsCount; }
            set
            {
                if(_selectedElementsCount == value)
                {
                    return;
                }
                _selectedElementsCount = value;
                FirePropertyChanged("SelectedElementsCount");
            }
        }

        public string BtnConnectedLabel
        {
            get { return _btnConnectedLabel; }
            set
            {
                if(_btnConnectedLabel == value)
                {
                    return;
                }
                _btnConnectedLabel = value;
                FirePropertyChanged("BtnConnectedLabel");
            }
        }

        public List<DatabaseInfo> AvailableDatabases
        {
            get { return _availableDatabases; }
            set
            {
                if(_availableDatabases == value)
                {
                    return;
                }
                _availableDatabases = value;
                FirePropertyChanged("AvailableDatabases");
                Validate();
            }
        }

        /// <summary>
        /// The setter has no equality check, so assigning the same log, or null twice, still raises
        /// both notifications and revalidates.
        /// </summary>
        public DatabaseCleanUpLogViewModel DatabaseCleanUpLog
        {
            get { return _databaseCleanUpLog; }
            set
            {
                _databaseCleanUpLog = value;
                FirePropertyChanged("DatabaseCleanUpLog");
                FirePropertyChanged("HasDatabaseCleanUpLog");
                Validate();
            }
        }

        /// <summary>
        /// Exposes the live collection. Adding through AddDeletedElementRevisionToCleanUp skips
        /// duplicates and raises CanCleanUpRevisions.
        /// </summary>
        public ObservableCollection<DeletedElementRevisionViewModel> DeletedElementRevisionsToCleanUp
        {
            get { return _deletedElementRevisionsToCleanUp; }
        }

        public List<string> AvailableServers
        {
            get { return _availableServers; }
            set
            {
                if(_availableServers == value)
                {
                    return;
                }
                _availableServers = value;
                FirePropertyChanged("AvailableServers");
                Validate();
            }
        }

        /// <summary>
        /// A new database name discards the previous log and revision list, so neither shows
        /// results from another database. Clearing the list also recounts the selection through the
        /// Observe handler.
        /// </summary>
        public string DatabaseName
        {
            get { return _databaseName; }
            set
            {
                if(_databaseName == value)
                {
                    return;
                }
                _databaseName = value;
                FirePropertyChanged("DatabaseName");
                DatabaseCleanUpLog = null;
                ClearDeletedElementRevisionsToCleanUp();
                Validate();
            }
        }

        /// <summary>
        /// Also raises IsBtnConnectEnabled, because that getter derives from this name.
        /// </summary>
        public string FullInstanceName
        {
            get { return _fullInstanceName; }
            set
            {
                if(_fullInstanceName == value)
                {
                    return;
                }
                _fullInstanceName = value;
                FirePropertyChanged("FullInstanceName");
                FirePropertyChanged("IsBtnConnectEnabled");
                Validate();
            }
        }

        public bool HasDatabaseCleanUpLog
        {
            get { return _databaseCleanUpLog != null; }
        }

        public bool IsSqlServerAgentRunning
        {
            get { return _isSqlServerAgentRunning; }
            set
            {
                if(_isSqlServerAgentRunning == value)
                {
                    return;
                }
                _isSqlServerAgentRunning = value;
                FirePropertyChanged("IsSqlServerAgentRunning");
            }
        }

        public bool CouldReadSqlServerAgentInfo
        {
            get { return _couldReadSqlServerAgentInfo; }
            set
            {
                if(_couldReadSqlServerAgentInfo == value)
                {
                    return;
                }
                _couldReadSqlServerAgentInfo = value;
                FirePropertyChanged("CouldReadSqlServerAgentInfo");
            }
        }

        /// <summary>
        /// SQL Server authentication passes login, password and instance, and Windows
        /// authentication passes only the instance. Any other kind throws NotSupportedException.
        /// </summary>
        internal ConnectionInfo GetConnectionInfo()
        {
            switch(_currentAuthentication)
            {
                case AuthenticationKind.SqlServerAuthentication:
                    return new ConnectionInfo(_login, _password, _fullInstanceName);
                case AuthenticationKind.WindowsAuthentication:
                    return new ConnectionInfo(_fullInstanceName);
                default:
                    throw new NotSupportedException(String.Format("AuthenticationKind {0} is not supported.", _currentAuthentication));
            }
        }

        public static ICollectionView AvailableCultures
        {
            get; set;
        }

        //validate the fields
        protected void Validate()
        {
            // Each check sets or removes the error under its own key. ViewModelBase raises IsValid
            // when the overall state flips.
            ValidateFullInstanceName();
            ValidateAvailableServers();
            ValidateAvailableDatabases();
            ValidateDatabaseName();
            ValidateIsConnected();
        }

        /// <summary>
        /// Always clears any error for this key; the list itself is not inspected.
        /// ValidateAvailableServers does the same for its key.
        /// </summary>
        private void ValidateAvailableDatabases()
        {
            const string Error = null;
            SetValidationError("AvailableDatabases", Error);
        }

        private void ValidateAvailableServers()
        {
            const string Error = null;
            SetValidationError("AvailableServers", Error);
        }

        private void ValidateFullInstanceName()
        {
            string error = String.IsNullOrEmpty(_fullInstanceName) ? "Es ist kein Datenbankserver ausgewählt." : null;
            SetValidationError("FullInstanceName", error);
        }

        private void ValidateDatabaseName()
        {
            string error = String.IsNullOrEmpty(_databaseName) ? "Es muss ein Datenbankname vorhanden sein." : null;
            SetValidationError("DatabaseName", error);
        }

        private void ValidateIsConnected()
        {
            string error = !_isConnected ? "Der Zustand ist nicht verbunden." : null;
            SetValidationError("IsConnected", error);
        }

        /// <summary>
        /// Clearing raises a collection Reset, which makes the Observe handler recount the
        /// selection to zero and uncheck the box.
        /// </summary>
        public void ClearDeletedElementRevisionsToCleanUp()
        {
            _deletedElementRevisionsToCleanUp.Clear();
            FirePropertyChanged("DeletedElementRevisionsToCleanUp");
            FirePropertyChanged("CanCleanUpRevisions");
        }

        /// <summary>
        /// Skips a revision whose UniqueIdentifier is already listed, found by a linear scan.
        /// Otherwise the add lets the Observe handler subscribe to the new item's IsSelected
        /// changes and recount.
        /// </summary>
        public void AddDeletedElementRevisionToCleanUp(DeletedElementRevisionViewModel deletedElementRevisionToAdd)
        {
            if(_deletedElementRevisionsToCleanUp.FirstOrDefault(i => i.UniqueIdentifier == deletedElementRevisionToAdd.UniqueIdentifier) != null)
            {
                return;
            }
            _deletedElementRevisionsToCleanUp.Add(deletedElementRevisionToAdd);
            FirePropertyChanged("DeletedElementRevisionsToCleanUp");
            FirePropertyChanged("CanCleanUpRevisions");
        }

        /// <summary>
        /// Maps the tri-state checkbox to a two-way toggle. A null from the view after true becomes
        /// false, and a null after false becomes true, so clicking a fully checked box clears
        /// everything.
        /// </summary>
        public bool? AllElementsAreChecked
        {
            get { return _allElementsAreChecked; }
            set
            {
                if(value == _allElementsAreChecked)
                {
                    return;
                }

                if(value == null && _allElementsAreChecked == true)
                {
                    value = false;
                }
                else if(value == null && _allElementsAreChecked == false)
                {
                    value = true;
                }

                // Each item whose IsSelected changes already triggers a recount. The explicit
                // recount after it corrects the box when nothing changed: on an empty list, true
                // is pushed but the state returns to false.
                ToggleAllElements(value);
                UpdateAllElementsAreChecked();
                FirePropertyChanged("AllElementsAreChecked");
            }
        }

        /// <summary>
        /// Select-all touches only items visible in the list, while deselect-all clears every item.
        /// With 5 items of which 2 are hidden, selecting all gives 3 of 5 selected, so the box ends
        /// in the null state.
        /// </summary>
        private void ToggleAllElements(bool? selected)
        {
            if(selected == null)
            {
                return;
            }
            if((bool)selected)
            {
                foreach(DeletedElementRevisionViewModel revisionViewModel in DeletedElementRevisionsToCleanUp.Where(u => u.IsVisibleInList))
                {
                    revisionViewModel.IsSelected = true;
                }
            }
            else
            {
                foreach(DeletedElementRevisionViewModel revisionViewModel in DeletedElementRevisionsToCleanUp)
                {
                    revisionViewModel.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Writes the field directly instead of using the setter, so a recount never toggles items.
        /// For example, 4 items with 0 selected gives false, 4 of 4 gives true, 2 of 4 gives null,
        /// and an empty list gives false.
        /// </summary>
        private void UpdateAllElementsAreChecked()
        {
            long countAll = DeletedElementRevisionsToCleanUp.Count;
            SelectedElementsCount = DeletedElementRevisionsToCleanUp.Count(i => i.IsSelected);
            if(countAll == 0 || SelectedElementsCount == 0)
            {
                _allElementsAreChecked = false;
            }
            else if(countAll == SelectedElementsCount)
            {
                _allElementsAreChecked = true;
            }
            else
            {
                _allElementsAreChecked = null;
            }

            FirePropertyChanged("AllElementsAreChecked");
            FirePropertyChanged("CanCleanUpRevisions");
        }

        /// <summary>
        /// Hooks the revision collection. Every item listed as added gets a PropertyChanged handler
        /// that runs action when one of the named properties changes, and items listed as removed
        /// lose that handler. Action also runs after every collection change except Move.
        /// </summary>
        public void Observe(ViewModelBase viewModelToNotify, Action action, params string[] propertyNamesToObserve)
        {
            // One handler instance is shared so that -= detaches exactly the delegate that +=
            // attached.
            PropertyChangedEventHandler propertyChangedEventHandler = (childViewModel, propertyChangedEventArgs) => { Notify(propertyChangedEventArgs, action, propertyNamesToObserve); };
            _deletedElementRevisionsToCleanUp.CollectionChanged += (sender, e) =>
                                                                   {
                                                                       if(e.Action == NotifyCollectionChangedAction.Move)
                                                                       {
                                                                           return;
                                                                       }
                                                                       if(e.NewItems != null)
                                                                       {
                                                                           foreach(object newChild in e.NewItems)
                                                                           {
                                                                               ((INotifyPropertyChanged)newChild).PropertyChanged += propertyChangedEventHandler;
                                                                           }
                                                                       }
                                                                       if(e.OldItems != null)
                                                                       {
                                                                           foreach(object newChild in e.OldItems)
                                                                           {
                                                                               ((INotifyPropertyChanged)newChild).PropertyChanged -= propertyChangedEventHandler;
                                                                           }
                                                                       }
                                                                       action();
                                                                   };
        }

        /// <summary>
        /// An empty name list means any property change runs the action.
        /// </summary>
        private void Notify(PropertyChangedEventArgs propertyChangedEventArgs, Action action, params string[] propertyNamesToObserve)
        {
            if(propertyNamesToObserve.Length == 0 || propertyNamesToObserve.Contains(propertyChangedEventArgs.PropertyName))
            {
                action();
            }
        }

        /// <summary>
        /// Does nothing while no log is loaded.
        /// </summary>
        public void LocalizeEntries()
        {
            _databaseCleanUpLog?.LocalizeEntries();
        }
    }
}
