/*
 * Holds the state for connecting to a SQL Server instance and database for full-text work:
 * authentication choice, login, password, server and database lists, connection flags, and the
 * expected schema version and index table definitions. The constructor reads the target schema
 * version and name from an assembly attribute, selects Windows authentication and loads index
 * definitions, then runs Validate. Setters skip unchanged values, raise PropertyChanged for
 * themselves and for any computed property that depends on them, and most of them re-run Validate,
 * whose checks cover only the schema version and the index definitions. GetConnectionInfo turns
 * the current authentication choice into a ConnectionInfo.
 */
using System.Reflection;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Security.Principal;
using System.Xml.Linq;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels
{
    public class FullTextManagerViewModel : ValidableObject
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(FullTextManagerViewModel));

        /// <summary>
        /// Captured once in the constructor; its Name becomes Login whenever Windows authentication
        /// is selected.
        /// </summary>
        public readonly WindowsIdentity LoggedOnUser;
        private AuthenticationKind _currentAuthentication;
        private string _login;
        private List<string> _availableServers = new List<string>();
        private List<DatabaseInfo> _availableDatabases = new List<DatabaseInfo>();
        /// <summary>
        /// Starts as an empty SecureString, which the CurrentAuthentication setter clears each time
        /// the authentication kind changes.
        /// </summary>
        private SecureString _password = new SecureString();
        private string _databaseName;
        private string _fullInstanceName;
        private bool _isBtnConnectEnabled;
        private bool _isServerConnected;
        private bool _isDatabaseConnected;
        /// <summary>
        /// Holds -1 when the assembly carries no UpgradeSchemaToVersionAttribute.
        /// </summary>
        private long _schemaVersion;
        private string _schemaName;
        private IList<MtIndexTableDefinition> _indexTables;
        private DatabaseFulltextViewModel _databaseFullTextInfo;

        public FullTextManagerViewModel()
        {
            // Takes the first UpgradeSchemaToVersionAttribute declared on the assembly that
            // contains UpgradeActions. When none is found, SchemaVersion becomes -1 and SchemaName
            // empty, which ValidateSchemaVersion then reports as invalid.
            UpgradeSchemaToVersionAttribute schemaAttribute =
                typeof (UpgradeActions)
                    .Assembly
                    .GetCustomAttributes(false)
                    .OfType<UpgradeSchemaToVersionAttribute>()
                    .ToList()
                    .FirstOrDefault();

            SchemaVersion = schemaAttribute == null ? -1 : schemaAttribute.UpgradeToSchemaVersion;
            SchemaName = schemaAttribute == null ? string.Empty : schemaAttribute.SchemaName;

            // The identity must be set before CurrentAuthentication, because selecting Windows
            // authentication copies LoggedOnUser.Name into Login.
            LoggedOnUser = WindowsIdentity.GetCurrent();
            CurrentAuthentication = AuthenticationKind.WindowsAuthentication;

            // Definitions are loaded before Validate so that ValidateIndexTables sees them.
            // Validate is called explicitly because the SchemaVersion and SchemaName setters do
            // not call it.
            ReadIndexDefinitions();

            Validate();
        }

        /// <summary>
        /// Lists every AuthenticationKind member, in declaration order, for selection.
        /// </summary>
        public IEnumerable<AuthenticationKind> Authentification
        {
            get { return Enum.GetValues(typeof (AuthenticationKind)).Cast<AuthenticationKind>(); }
        }

        public long SchemaVersion
        {
            get { return _schemaVersion; }
            set
            {
                if (_schemaVersion == value) return;
                _schemaVersion = value;
                FirePropertyChanged(nameof(SchemaVersion));
            }
        }

        public string SchemaName
        {
            get { return _schemaName; }
            set
            {
                if (_schemaName == value) return;
                _schemaName = value;
                FirePropertyChanged(nameof(SchemaName));
            }
        }

        /// <summary>
        /// Changing the kind resets the credentials: Windows authentication fills Login with the
        /// logged-on account name, SQL Server authentication empties it, and the password is wiped
        /// in both cases. IsManualAuthentificationEnabled is raised as well because its value
        /// depends on this one.
        /// </summary>
        public AuthenticationKind CurrentAuthentication
        {
            get { return _currentAuthentication; }
            set
            {
                if (_currentAuthentication == value) return;
                _currentAuthentication = value;
                FirePropertyChanged(nameof(CurrentAuthentication));
                FirePropertyChanged(nameof(IsManualAuthentificationEnabled));
                Login = (_currentAuthentication == AuthenticationKind.WindowsAuthentication) ? LoggedOnUser.Name : string.Empty;
                Password.Clear();
            }
        }

        public string Login
        {
            get { return _login; }
            set
            {
                if (_login == value) return;
                _login = value;
                FirePropertyChanged(nameof(Login));
                Validate();
            }
        }

        /// <summary>
        /// Compared by reference, so editing the characters of the same SecureString raises
        /// nothing; only assigning a different instance notifies and validates.
        /// </summary>
        public SecureString Password
        {
            get { return _password; }
            set
            {
                if (_password == value) return;
                _password = value;
                FirePropertyChanged(nameof(Password));
                Validate();
            }
        }

        /// <summary>
        /// Compared by reference, so adding to the existing list raises no notification; a new list
        /// must be assigned for listeners to be told.
        /// </summary>
        public List<string> AvailableServers
        {
            get { return _availableServers; }
            set
            {
                if (_availableServers == value) return;
                _availableServers = value;
                FirePropertyChanged(nameof(AvailableServers));
                Validate();
            }
        }

        public string DatabaseName
        {
            get { return _databaseName; }
            set
            {
                if (_databaseName == value) return;
                _databaseName = value;
                FirePropertyChanged(nameof(DatabaseName));
                Validate();
            }
        }

        /// <summary>
        /// Compared by reference, like AvailableServers; changes made inside the current list are
        /// not announced.
        /// </summary>
        public List<DatabaseInfo> AvailableDatabases
        {
            get { return _availableDatabases; }
            set
            {
                if (_availableDatabases == value) return;
                _availableDatabases = value;
                FirePropertyChanged(nameof(AvailableDatabases));
                Validate();
            }
        }

        /// <summary>
        /// Also raises IsBtnConnectEnabled, because that getter is computed from this name.
        /// </summary>
        public string FullInstanceName
        {
            get { return _fullInstanceName; }
            set
            {
                if (_fullInstanceName == value) return;
                _fullInstanceName = value;
                FirePropertyChanged(nameof(FullInstanceName));
                FirePropertyChanged(nameof(IsBtnConnectEnabled));
                Validate();
            }
        }

        /// <summary>
        /// True only when SQL Server authentication is selected and no server connection is open;
        /// once IsServerConnected is true it is false for either kind.
        /// </summary>
        public bool IsManualAuthentificationEnabled
        {
            get { return _currentAuthentication == AuthenticationKind.SqlServerAuthentication && !_isServerConnected; }
        }

        /// <summary>
        /// Reports true exactly when FullInstanceName is non-empty, so a null or "" instance name
        /// gives false.
        /// </summary>
        public bool IsBtnConnectEnabled
        {
            get { return !string.IsNullOrEmpty(_fullInstanceName); }
            set
            {
                if (_isBtnConnectEnabled == value) return;
                _isBtnConnectEnabled = value;
                FirePropertyChanged(nameof(IsBtnConnectEnabled));
                Validate();
            }
        }

        /// <summary>
        /// Raises IsManualAuthentificationEnabled because it depends on the connection state, and
        /// raises IsBtnExecuteEnabled by name for any listener bound to it.
        /// </summary>
        public bool IsServerConnected
        {
            get { return _isServerConnected; }
            set
            {
                if (_isServerConnected == value) return;
                _isServerConnected = value;
                FirePropertyChanged(nameof(IsServerConnected));
                FirePropertyChanged(nameof(IsManualAuthentificationEnabled));
                FirePropertyChanged("IsBtnExecuteEnabled");
                Validate();
            }
        }

        public bool IsDatabaseConnected
        {
            get { return _isDatabaseConnected; }
            set
            {
                if (_isDatabaseConnected == value) return;
                _isDatabaseConnected = value;
                FirePropertyChanged(nameof(IsDatabaseConnected));
                Validate();
            }
        }

        /// <summary>
        /// Unlike the other setters, this one assigns and notifies even when the same value is set
        /// again.
        /// </summary>
        public DatabaseFulltextViewModel DatabaseFullTextInfo
        {
            get
            {
                return _databaseFullTextInfo;
            }
            set
            {
                _databaseFullTextInfo = value;
                FirePropertyChanged(nameof(DatabaseFullTextInfo));
                Validate();
            }
        }

        /// <summary>
        /// The private setter is used only by ReadIndexDefinitions. It notifies under the name
        /// SchemaIndexes, the same key that ValidateIndexTables uses for its error.
        /// </summary>
        internal IList<MtIndexTableDefinition> IndexTables
        {
            get { return _indexTables; }
            private set
            {
                _indexTables = value;
                FirePropertyChanged("SchemaIndexes");
                Validate();
            }
        }

        /// <summary>
        /// SQL Server authentication passes login, password and instance name; Windows
        /// authentication passes the instance name alone. Any other kind throws
        /// NotSupportedException.
        /// </summary>
        internal ConnectionInfo GetConnectionInfo()
        {
            switch (_currentAuthentication)
            {
                case AuthenticationKind.SqlServerAuthentication:
                    return new ConnectionInfo(_login, _password, _fullInstanceName);
                case AuthenticationKind.WindowsAuthentication:
                    return new ConnectionInfo(_fullInstanceName);
                default:
                    throw new NotSupportedException(
                string.Format("AuthenticationKind {0} is not supported.", _currentAuthentication));
            }
        }

        /// <summary>
        /// Builds the complete list first and assigns IndexTables once at the end. A missing root
        /// returns without assigning, and an exception is only logged, so in both cases IndexTables
        /// stays null. A root with no IndexTableElement children assigns an empty list. Each of
        /// these cases fails ValidateIndexTables.
        /// </summary>
        private void ReadIndexDefinitions()
        {
            IList<MtIndexTableDefinition> indexDefinitions = new List<MtIndexTableDefinition>();
            try
            {
                XElement root = new IndexDefinitionReader().GetIndexDefinitionDocument().Root;
                if (root == null) return;

                foreach (XElement indexDefintion in root.Elements("IndexTableElement"))
                {
                    indexDefinitions.Add(MtIndexTableDefinition.Init(indexDefintion));
                }
                IndexTables = indexDefinitions;
            }
            catch (Exception ex)
            {
                Logger.Error("Could not read index definitions", ex);
            }
        }

        /// <summary>
        /// Each check returns early when its value is acceptable and otherwise records a fixed
        /// message under a fixed key through SetValidationError.
        /// </summary>
        protected void Validate()
        {
            ValidateIndexTables();
            ValidateSchemaVersion();
        }

        private void ValidateSchemaVersion()
        {
            // Any value of 1 or more passes; 0, and the -1 used when the attribute is missing,
            // fail.
            if (_schemaVersion > 0) return;
            SetValidationError("SchemaVersion", "Schema version is not valid.");
        }

        private void ValidateIndexTables()
        {
            // Both null (never loaded) and an empty list fail.
            if (_indexTables != null && _indexTables.Any()) return;
            SetValidationError("SchemaIndexes", "Index definitions are not defined.");
        }

        /// <summary>
        /// Static, so a single value is shared by every instance of this view model.
        /// </summary>
        public static ICollectionView AvailableCultures { get; set; }

        

        /// <summary>
        /// Returns the entry assembly's name, a space, major.minor and a trailing space. When the
        /// registry key exists, the file's product version supplies major and minor; otherwise the
        /// assembly version does. For example, with the key present and a product version of 7.2,
        /// the result is the assembly name followed by " 7.2 ".
        /// </summary>
        public string ApplicationName
        {
            get
            {
                string versionstring;
                string productName;
                RegistryKey keyBuildVersion;
                string companyShortName;
                int major;
                int minor;

                AssemblyName appInfo = GetApplicationVersionInfo(out productName, out keyBuildVersion, out companyShortName,out major, out minor);

                // Only whether the key exists matters; none of its values are read.
                if (keyBuildVersion != null)
                {
                    versionstring = string.Format("{0}.{1}", major, minor);
                }
                else
                {
                    versionstring = string.Format("{0}.{1}", appInfo.Version.Major, appInfo.Version.Minor);
                }

                return string.Format("{0} {1} ", appInfo.Name, versionstring);
            }
        }

        /// <summary>
        /// Reads the entry assembly's file version info and takes its product major and minor
        /// parts. The product name falls back to the file description when it is empty. It then
        /// opens HKLM Software\company\product\major.minor\Server, or the same path under
        /// Wow6432Node if the first is absent, and returns the key found or null through
        /// keyBuildVersion.
        /// </summary>
        private static AssemblyName GetApplicationVersionInfo(out string productName, out RegistryKey keyBuildVersion, out string companyShortName, out int major, out int minor)
        {
            AssemblyName appInfo = Assembly.GetEntryAssembly().GetName();
            
            var fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            
            major = fileVersion.ProductMajorPart;
            minor = fileVersion.ProductMinorPart;

            // The full company name, not the short one, goes into the registry paths.
            string companyName = fileVersion.CompanyName;
            // Takes the text before the first space; a company name without a space is taken
            // whole.
            var spaceIndex = fileVersion.CompanyName.IndexOf(" ");
            companyShortName = spaceIndex >= 0 ? fileVersion.CompanyName.Substring(0, spaceIndex) : fileVersion.CompanyName;
            productName = !string.IsNullOrEmpty(fileVersion.ProductName)
                                ? fileVersion.ProductName
                                : fileVersion.FileDescription;
            string keyPath = string.Format("Software\\{0}\\{1}\\{2}.{3}\\Server",
                                           companyName, productName, major, minor);
            string keyPath32On64 = string.Format("Software\\Wow6432Node\\{0}\\{1}\\{2}.{3}\\Server",
                                                 companyName, productName, major, minor);
            keyBuildVersion = Registry.LocalMachine.OpenSubKey(keyPath) ??
                              Registry.LocalMachine.OpenSubKey(keyPath32On64);
            return appInfo;
        }
        
    }
}
