/*
 * View model behind the database upgrader dialog: it holds the authentication kind, login,
 * password, server instance and database name, plus the server list, database list and SQL Server
 * Agent state that the dialog commands fill in. Each setter raises PropertyChanged only on a real
 * change, and most then call Validate, which recomputes one error entry per checked property in a
 * dictionary exposed through IDataErrorInfo and IsValid. Changing the authentication kind resets
 * Login and clears the password, and GetConnectionInfo turns the current fields into the
 * ConnectionInfo passed on by the search and upgrade commands.
 */
using Microsoft.Win32;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrader.Const;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrader.ViewModels {
    public class DatabaseUpgraderDialogModel : INotifyPropertyChanged, IDataErrorInfo {
        /// <summary>
        /// Windows identity of the process at construction; its Name becomes the Login under
        /// Windows authentication.
        /// </summary>
        public readonly WindowsIdentity LOGGED_ON_USER;
        private AuthenticationKind _currentAuthentication;
        private string _login;
        /// <summary>
        /// Starts as an empty SecureString so the Clear calls in CurrentAuthentication act on an
        /// instance; those clears change it in place and raise no Password notification.
        /// </summary>
        private SecureString _password = new SecureString();
        private bool _isBtnConnectEnabled;
        private bool _isConnected;
        private string _btnConnectedLabel = "Verbinden";

        private List<DatabaseInfo> _availableDatabases = new List<DatabaseInfo>();
        private List<string> _availableServers = new List<string>();
        private string _databaseName;
        private string _fullInstanceName;
        private bool _isSqlServerAgentRunning;
        private bool _couldReadSqlServerAgentInfo;
        /// <summary>
        /// Maps a property name to its current error text; an absent key means that property is
        /// valid.
        /// </summary>
        private readonly Dictionary<string, string> _validationErrors = new Dictionary<string, string>();

        public DatabaseUpgraderDialogModel() {
            // Must be set before CurrentAuthentication, because that setter reads
            // LOGGED_ON_USER.Name.
            LOGGED_ON_USER = WindowsIdentity.GetCurrent();
            // The setter only fills Login when WindowsAuthentication differs from the field's
            // default value, since it compares against the current field first.
            CurrentAuthentication = AuthenticationKind.WindowsAuthentication;
            // Fills the error dictionary up front; with no server, no database name and no
            // connection the model starts with three errors and IsValid is false.
            Validate();
        }

        /* Provides the version number of the application to the window */
        public string ApplicationName {
            get {
                string productName;
                RegistryKey keyBuildVersion;
                string companyShortName;
                int major, minor;
                // productName and companyShortName are not read by this getter; only
                // keyBuildVersion, major and minor decide the version text.
                var assemblyName = GetApplicationVersionInfo(out productName, out keyBuildVersion, out companyShortName, out major, out minor);

                string buildVersion;
                // With the registry key present the file's product version is shown, otherwise the
                // assembly version; e.g. product version 5.2 with the key present gives the
                // assembly name followed by " 5.2 ", with a trailing space.
                if (keyBuildVersion != null) {
                    buildVersion = $"{major}.{minor}";
                } else {
                    buildVersion = $"{assemblyName.Version.Major}.{assemblyName.Version.Minor}";
                }
                return $"{assemblyName.Name} {buildVersion} ";
            }
        }

        private static AssemblyName GetApplicationVersionInfo(out string productName, out RegistryKey keyBuildVersion, out string companyShortName, out int major, out int minor) {
            // Version data comes from the entry assembly, the executable that started the process,
            // not from this library's own assembly.
            var assemblyName = Assembly.GetEntryAssembly().GetName();
            var version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            major = version.ProductMajorPart;
            minor = version.ProductMinorPart;
            var companyName = version.CompanyName;
            // Takes the text before the first space of the company name; a name without a space
            // is taken whole.
            var spaceIndex = version.CompanyName.IndexOf(" ");
            companyShortName = spaceIndex >= 0 ? version.CompanyName.Substring(0, spaceIndex) : version.CompanyName;
            // ProductName is preferred; a null or empty one falls back to FileDescription.
            productName = (string.IsNullOrEmpty(version.ProductName) == false) ? version.ProductName : version.FileDescription;
            // info from the registry
            var registryPath = "Software\\" + companyName + "\\" + productName + "\\" + major + "." + minor + "\\Server";
            var registryPathN = "Software\\Wow6432Node\\" + companyName + "\\" + productName + "\\" + major + "." + minor + "\\Server";
            // The native path is tried first and the Wow6432Node path only when it returns null;
            // if both are null, keyBuildVersion stays null.
            keyBuildVersion = Registry.LocalMachine.OpenSubKey(registryPath) ?? Registry.LocalMachine.OpenSubKey(registryPathN);
            return assemblyName;
        }

        public IEnumerable<AuthenticationKind> Authentification {
            // Lists every AuthenticationKind value, e.g. as the item source for a selection
            // control.
            get { return ((IEnumerable<AuthenticationKind>)Enum.GetValues(typeof(AuthenticationKind))).Cast<AuthenticationKind>(); }
        }

        public AuthenticationKind CurrentAuthentication {
            get { return _currentAuthentication; }

            set {
                if (_currentAuthentication != value) {
                    _currentAuthentication = value;
                    FirePropertyChanged("CurrentAuthentication");
                    // IsManualAuthentificationEnabled depends on the authentication kind, so its
                    // bindings must refresh too.
                    FirePropertyChanged("IsManualAuthentificationEnabled");

                    // Windows authentication shows the logged-on account name as Login; any other
                    // kind starts with an empty login for manual entry. Both go through the Login
                    // setter, so validation runs.
                    if (_currentAuthentication == AuthenticationKind.WindowsAuthentication) {
                        Login = LOGGED_ON_USER.Name;
                        Password.Clear();
                    } else {
                        Login = string.Empty;
                        Password.Clear();
                    }
                }
            }
        }

        public string Login {
            get { return _login; }

            set {
                if (_login != value) {
                    _login = value;
                    FirePropertyChanged("Login");
                    Validate();
                }
            }
        }

        public SecureString Password {
            get { return _password; }

            set {
                if (_password != value) {
                    _password = value;
                    FirePropertyChanged("Password");
                    Validate();
                }
            }
        }

        public bool IsManualAuthentificationEnabled {
            // True only for SQL Server authentication while not connected, so credentials are
            // locked once connected; the IsConnected setter raises this property as well.
            get { return _currentAuthentication == AuthenticationKind.SqlServerAuthentication && (_isConnected == false); }
        }

        public bool IsBtnConnectEnabled {
            // Computed from FullInstanceName rather than from _isBtnConnectEnabled, which is why
            // the FullInstanceName setter raises this property.
            get { return string.IsNullOrEmpty(_fullInstanceName) == false; }

            set {
                if (_isBtnConnectEnabled != value) {
                    _isBtnConnectEnabled = value;
                    FirePropertyChanged("IsBtnConnectEnabled");
                    Validate();
                }
            }
        }

        public bool IsConnected {
            get { return _isConnected; }

            set {
                if (_isConnected != value) {
                    _isConnected = value;
                    FirePropertyChanged("IsConnected");
                    // Connecting changes IsManualAuthentificationEnabled, so its bindings refresh
                    // with this one.
                    FirePropertyChanged("IsManualAuthentificationEnabled");
                    FirePropertyChanged("IsBtnExecuteEnabled");

                    Validate();
                }
            }
        }

        public string BtnConnectedLabel {
            get { return _btnConnectedLabel; }

            set {
                if (_btnConnectedLabel != value) {
                    _btnConnectedLabel = value;
                    FirePropertyChanged("BtnConnectedLabel");
                }
            }
        }

        public List<DatabaseInfo> AvailableDatabases {
            get { return _availableDatabases; }

            set {
                // Reference comparison: assigning the same list instance again, even after its
                // contents changed, raises no notification.
                if (_availableDatabases != value) {
                    _availableDatabases = value;
                    FirePropertyChanged("AvailableDatabases");
                    Validate();
                }
            }
        }

        public List<string> AvailableServers {
            get { return _availableServers; }

            set {
                if (_availableServers != value) {
                    // Filled by the server search command; as with AvailableDatabases, only a
                    // different list instance raises a notification.
                    _availableServers = value;
                    FirePropertyChanged("AvailableServers");
                    Validate();
                }
            }
        }

        public string DatabaseName {
            get { return _databaseName; }

            set {
                if (_databaseName != value) {
                    _databaseName = value;
                    FirePropertyChanged("DatabaseName");
                    Validate();
                }
            }
        }

        public string FullInstanceName {
            get { return _fullInstanceName; }

            set {
                if (_fullInstanceName != value) {
                    _fullInstanceName = value;
                    FirePropertyChanged("FullInstanceName");
                    FirePropertyChanged("IsBtnConnectEnabled");
                    Validate();
                }
            }
        }

        /// <summary>
        /// Tells whether the SQL Server Agent service is running on the SQL Server instance that is currently connected to. Indicates to the user that he needs to stop it during the upgrade process.
        /// </summary>
        public bool IsSqlServerAgentRunning {
            get { return _isSqlServerAgentRunning; }

            set {
                if (_isSqlServerAgentRunning != value) {
                    _isSqlServerAgentRunning = value;
                    FirePropertyChanged("IsSqlServerAgentRunning");
                }
            }
        }

        /// <summary>
        /// Determines whether the running state of the SQL Server Agent could be determined.
        /// </summary>
        public bool CouldReadSqlServerAgentInfo {
            // The search-databases command sets this false when the agent state came back null and
            // then also sets IsSqlServerAgentRunning false, so check this before relying on that
            // flag.
            get { return _couldReadSqlServerAgentInfo; }

            set {
                if (_couldReadSqlServerAgentInfo != value) {
                    _couldReadSqlServerAgentInfo = value;
                    FirePropertyChanged("CouldReadSqlServerAgentInfo");
                }
            }
        }

        internal ConnectionInfo GetConnectionInfo() {
            // Picks the ConnectionInfo constructor by authentication kind: SQL Server
            // authentication passes login, SecureString password and instance, Windows
            // authentication only the instance; any other value throws NotSupportedException. The
            // commands call this when they execute, so it reflects the fields at that moment.
            switch (_currentAuthentication) {
                case AuthenticationKind.SqlServerAuthentication:
                    return new ConnectionInfo(this._login, this._password, _fullInstanceName);
                case AuthenticationKind.WindowsAuthentication:
                    return new ConnectionInfo(_fullInstanceName);
                default:
                    throw new NotSupportedException(string.Format("AuthenticationKind {0} is not supported.", _currentAuthentication));
            }
        }

        #region INotifyPropertyChanged Member

        public event PropertyChangedEventHandler PropertyChanged;

        public void FirePropertyChanged(string changedPropertyName) {
            // Raises nothing while no handler is attached.
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
            }
        }

        #endregion INotifyPropertyChanged Member
        /// <summary>
        ///     Tells, whether the model content is valid or not.
        /// </summary>
        public virtual bool IsValid {
            // Valid exactly when no property has an error entry.
            get { return _validationErrors.Count == 0; }
        }

        /// <summary>
        ///     Function to set a validation error.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="validationError">The validation error.</param>
        protected void SetValidationError(string propertyName, string validationError) {
            // Captured before the change so IsValid is raised only on a real transition.
            var wasValid = IsValid;
            // remember the previous state of the propertyName
            var propertyWasValid = !_validationErrors.ContainsKey(propertyName);
            // Null or empty text means valid and removes the entry; any other text adds or
            // replaces it.
            var propertyIsValid = string.IsNullOrEmpty(validationError);

            if (propertyIsValid) {
                _validationErrors.Remove(propertyName);
            } else {
                _validationErrors[propertyName] = validationError;
            }

            // only fire property change notification if the validation state of the message property has changed
            if (propertyWasValid != propertyIsValid) {
                // Raising the property name itself makes bindings query the IDataErrorInfo indexer
                // again. Example: DatabaseName becomes empty while no other errors exist, so both
                // DatabaseName and IsValid are raised; a second call with an error for
                // DatabaseName raises nothing, though the stored text is replaced.
                FirePropertyChanged(propertyName);
            }
            // only fire when state of IsValid has changed
            if (wasValid != IsValid) {
                FirePropertyChanged("IsValid");
            }
        }

        #region IDataErrorInfo Member

        string IDataErrorInfo.Error {
            get {
                // Returns one fixed message whenever any entry exists, without naming a property.
                return _validationErrors.Count > 0 ? "Die Daten sind ungültig." : string.Empty;
            }
        }

        public static System.ComponentModel.ICollectionView AvailableCultures {
            get; set;
        }

        string IDataErrorInfo.this[string columnName] {
            get {
                string error;
                // TryGetValue leaves error null when the column has no entry.
                _validationErrors.TryGetValue(columnName, out error);
                // if no validation messages is provided return empty string; null is not indicating valid content and therefore might break the bound control
                return error ?? string.Empty;
            }
        }

        #endregion IDataErrorInfo Member

        /// <summary>
        ///     Function to trigger model validation.
        /// </summary>
        protected void Validate() {
            // Runs all five checks on every call, so one setter change re-evaluates every
            // property; SetValidationError keeps unchanged ones from raising events.
            ValidateFullInstanceName();
            ValidateAvailableServers();
            ValidateAvailableDatabases();
            ValidateDatabaseName();
            ValidateIsConnected();
        }

        private void ValidateAvailableDatabases() {
            string validationError = null;
            #region SetValidationError
            // validationError stays null, so this call only removes an AvailableDatabases entry
            // and never adds one.
            SetValidationError("AvailableDatabases", validationError);
            #endregion SetValidationError
        }

        private void ValidateAvailableServers() {
            string validationError = null;
            #region SetValidationError
            SetValidationError("AvailableServers", validationError);
            #endregion SetValidationError
        }

        private void ValidateFullInstanceName() {
            string validationError = null;
            // Null and empty both count as no server selected.
            if (string.IsNullOrEmpty(_fullInstanceName)) {
                validationError = "Es ist kein Datenbankserver ausgewählt.";
            }

            #region SetValidationError
            SetValidationError("FullInstanceName", validationError);
            #endregion SetValidationError
        }

        private void ValidateDatabaseName() {
            string validationError = null;
            // A null or empty name is an error, so a new model keeps one here until a database
            // name is set.
            if (string.IsNullOrEmpty(_databaseName)) {
                validationError = "Es muss ein Datenbankname vorhanden sein.";
            }

            #region SetValidationError
            SetValidationError("DatabaseName", validationError);
            #endregion SetValidationError
        }

        private void ValidateIsConnected() {
            string validationError = null;
            // Error while not connected, so IsValid can only become true after IsConnected is set
            // true along with a server and database name.
            if (_isConnected == false) {
                validationError = "Der Zustand ist nicht verbunden.";
            }

            #region SetValidationError
            SetValidationError("IsConnected", validationError);
            #endregion SetValidationError
        }
    }
}
