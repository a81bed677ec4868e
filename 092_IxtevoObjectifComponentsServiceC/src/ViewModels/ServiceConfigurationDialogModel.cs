/*
 * Holds the editable settings for one service endpoint and validates them as they change, for a
 * dialog that binds to its properties. One constructor fills it with suggested defaults for a new
 * service, the other copies an existing EndpointInformation, and GetEndpointInformation builds a
 * new EndpointInformation from the current state. Most setters store the value, rerun Validate,
 * and raise PropertyChanged. Validate keeps the _validationErrors dictionary current, and that
 * dictionary feeds the IDataErrorInfo indexer, Error and IsValid. Default addresses are computed
 * once from the host's domain name and the executing assembly's product name. Other properties are
 * plain notifying state for the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.AccessControl;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels
{
    public class ServiceConfigurationDialogModel : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// The three suggestions are static, so they are computed once when the type is first used
        /// and are shared by every instance. The base address uses port 7000 and the SignalR
        /// address uses port 80. ServiceIdentifier compares the current addresses against these
        /// exact strings to decide whether it may rewrite them.
        /// </summary>
        private static readonly string _baseAddressSuggestion = BuildDefaultBaseBaseAddress(7000);
        private static readonly string _signalRAddressSuggestion = BuildDefaultBaseBaseAddress(80);
        private static readonly string _webAddressSuggestion = BuildDefaultWebAddress();

        private bool _collaborationFeaturesDisabled;

        public bool CollaborationFeaturesDisabled
        {
            // Reports disabled when the stored flag is set, or when no entry in
            // AssemblyReader.AvailableComponentInfos has the component name
            // "CollaborationComponent". The setter and GetEndpointInformation use only the stored
            // flag, so the component check never reaches the saved EndpointInformation.
            get => _collaborationFeaturesDisabled || !AssemblyReader.AvailableComponentInfos.Any(c => c.ComponentName == "CollaborationComponent");
            set
            {
                // Validate must run after the field is assigned, because the WebRTC validators
                // read _collaborationFeaturesDisabled to decide whether to clear their errors.
                if (_collaborationFeaturesDisabled != value)
                {
                    _collaborationFeaturesDisabled = value;
                    Validate();
                    FirePropertyChanged("CollaborationFeaturesDisabled");
                }
            }
        }

        /// <summary>
        /// Maps a property name to its current error message. A key exists only while that property
        /// is invalid, so Count == 0 means the whole model is valid.
        /// </summary>
        private readonly Dictionary<string, string> _validationErrors = new Dictionary<string, string>();
        /// <summary>
        /// Set only in the constructors: false for a new service and true when editing an existing
        /// endpoint. It is exposed through IsReadonlyServiceIdentifier.
        /// </summary>
        private readonly bool _isReadonlyServiceIdentifier;
        private string _serviceIdentifier;
        private string _baseAddress;
        private bool _isSignalRServerEnabled;
        private bool _isSignalRServerUsingHttps;
        private string _signalRCertificateThumbprint;
        private bool _showHTTPSToHTTPMessage;
        private string _signalRAddress;
        private long _messengerAutomaticRefreshTimeInSeconds;
        private bool _messengerShowOnlineStatus;
        private string _connectionString;
        private bool _autoStart;
        private bool _publishToWebService;
        private string _webServiceUrl;
        private uint _countClientsAllowed;
        private bool _hasWindowsAuthenticationEndpoint;
        private bool _hasUserNameAuthenticationEndpoint;
        private string _servicePrincipalName;
        private string _storeLocation;
        private string _storeName;
        private string _findValue;
        private string _x509FindType;
        private string _mailServer;
        private int _mailServerPort;
        private bool _enableSslForMailServer;
        private bool _mailServerNeedsAuthentication;
        private string _mailAccount;
        /// <summary>
        /// Holds the stored, already encrypted password. GetEndpointInformation passes it through
        /// unchanged unless SecurePassword has been replaced since construction.
        /// </summary>
        private string _encryptedMailAccountPassword;
        private string _senderName;
        private string _senderMailAdress;
        private bool _userPersonalizedSender;
        private string _mailFooterLogoFileName;
        private bool _isMailConfigurationValid;
        private bool _isMailConfigurationTesting;
        private string _mailConfigurationTestingResult;
        private string _testMailConfigurationReceiver;
        /// <summary>
        /// Holds a password typed in the dialog. It is null after either constructor until the
        /// SecurePassword setter assigns a value.
        /// </summary>
        private SecureString _securePassword;
        /// <summary>
        /// Becomes true on the first change through SecurePassword and is never reset here. It
        /// tells GetEndpointInformation whether to re-encrypt the password or keep
        /// _encryptedMailAccountPassword.
        /// </summary>
        private bool _pwChanged;
        private bool _isExtensionServerEnabled;
        private string _extensionServerUrl;
        private int _extensionServerPort;
        private bool _isWebRTCServerEnabled;
        private string _webRTCServerUrl;
        private int _webRTCServerPort;
        private string _webRTCStoreLocation;
        private string _webRTCStoreName;
        private string _webRTCFindValue;
        private string _webRTCX509FindType;
        private bool _isReadOnly;
        private bool _isServiceRunning;
        private string _configurationValidationStatusMessage;
        private bool _configurationIsValid;
        private bool _isConfigurationValidationBusy;
        private int? _allowedNumberOfAllocatedTotalClientLicenses;
        private int? _allowedNumberOfAllocatedFloatingClientLicenses;
        private int? _allowedNumberOfAllocatedNamedUserClientLicenses;
        private int? _filePreviewMaxPages;

        /// <summary>
        /// Used for a new service. It starts from the static address suggestions, a 60-second
        /// messenger refresh, port 25 for mail, local extension and WebRTC URLs on ports 3000 and
        /// 3001, and Windows authentication on. The service identifier and connection string stay
        /// null.
        /// </summary>
        internal ServiceConfigurationDialogModel()
        {
            _isReadonlyServiceIdentifier = false;
            _baseAddress = _baseAddressSuggestion;
            _signalRAddress = _signalRAddressSuggestion;
            _webServiceUrl = _webAddressSuggestion;
            _messengerAutomaticRefreshTimeInSeconds = 60;
            _messengerShowOnlineStatus = true;
            _hasWindowsAuthenticationEndpoint = true;
            _mailServerPort = 25;
            _isExtensionServerEnabled = false;
            _extensionServerUrl = "http://localhost";
            _extensionServerPort = 3000;
            _isWebRTCServerEnabled = false;
            _isSignalRServerEnabled = false;
            _isSignalRServerUsingHttps = false;
            // The WebRTC default uses the plain machine name from Environment.MachineName, not the
            // fully qualified name used for the other suggestions.
            _webRTCServerUrl = "https://" + Environment.MachineName;
            _webRTCServerPort = 3001;
            _configurationIsValid = true;
            // Fills _validationErrors for the starting state. With a null identifier and no
            // connection string, ServiceIdentifier and DatabaseName start out with errors, so
            // IsValid is false until they are entered.
            Validate();
        }

        /// <summary>
        /// Used to edit an existing endpoint. It copies every stored setting into the backing
        /// fields directly, bypassing the setters, so no notifications fire and no address
        /// rewriting happens until Validate runs at the end.
        /// </summary>
        internal ServiceConfigurationDialogModel(EndpointInformation endpointInformation)
        {
            if (endpointInformation == null)
            {
                throw new ArgumentNullException("endpointInformation");
            }

            // Copies the stored flag into the field. The CollaborationFeaturesDisabled getter
            // still adds its own component check on top of it.
            _collaborationFeaturesDisabled = endpointInformation.AreCollaborationFeaturesDisabled;
            _isReadonlyServiceIdentifier = true;
            _serviceIdentifier = endpointInformation.ServiceIdentifier;
            _baseAddress = endpointInformation.BaseAddress;
            _signalRAddress = endpointInformation.SignalRAddress;
            _messengerAutomaticRefreshTimeInSeconds = endpointInformation.MessengerAutomaticRefreshTimeInSeconds;
            _messengerShowOnlineStatus = endpointInformation.MessengerShowOnlineStatus;
            _connectionString = endpointInformation.ConnectionString;
            _hasWindowsAuthenticationEndpoint = endpointInformation.HasWindowsAuthenticationEndpoint;
            _servicePrincipalName = endpointInformation.ServicePrincipalName;
            _hasUserNameAuthenticationEndpoint = endpointInformation.HasUserNameAuthenticationEndpoint;
            _findValue = endpointInformation.FindValue;
            _storeLocation = endpointInformation.StoreLocation;
            _storeName = endpointInformation.StoreName;
            _x509FindType = endpointInformation.X509FindType;
            _autoStart = endpointInformation.AutoStart;
            _publishToWebService = endpointInformation.PublishToWebService;
            _webServiceUrl = endpointInformation.WebServiceUrl;
            _countClientsAllowed = endpointInformation.CountClientsAllowed;
            _mailServer = endpointInformation.MailServer;
            _mailServerPort = endpointInformation.MailServerPort;
            _enableSslForMailServer = endpointInformation.EnableSslForMailServer;
            _mailServerNeedsAuthentication = endpointInformation.MailServerNeedsAuthentication;
            // The mail account and encrypted password are copied only when authentication is
            // required. Otherwise they stay null, and GetEndpointInformation will not write them
            // back either.
            if (_mailServerNeedsAuthentication)
            {
                _mailAccount = endpointInformation.MailAccount;
                _encryptedMailAccountPassword = endpointInformation.EncryptedMailAccountPassword;
            }
            _senderName = endpointInformation.SenderName;
            _senderMailAdress = endpointInformation.SenderMailAdress;
            _userPersonalizedSender = endpointInformation.UserPersonalizedSender;
            _mailFooterLogoFileName = endpointInformation.MailFooterLogoFileName;
            // The typed password starts empty and _pwChanged stays false, so saving without
            // touching SecurePassword keeps the stored encrypted password.
            _securePassword = null;
            _isExtensionServerEnabled = endpointInformation.IsExtensionServerEnabled;
            _extensionServerUrl = endpointInformation.ExtensionServerUrl;
            _extensionServerPort = endpointInformation.ExtensionServerPort;
            _signalRCertificateThumbprint = endpointInformation.SignalRCertificateThumbprint;
            _isSignalRServerUsingHttps = endpointInformation.IsSignalRServerUsingHttps;
            _isSignalRServerEnabled = endpointInformation.IsSignalRServerEnabled;
            _isWebRTCServerEnabled = endpointInformation.IsWebRTCServerEnabled;
            _webRTCServerUrl = endpointInformation.WebRTCServerUrl;
            _webRTCServerPort = endpointInformation.WebRTCServerPort;
            _webRTCStoreLocation = endpointInformation.WebRTCStoreLocation;
            _webRTCStoreName = endpointInformation.WebRTCStoreName;
            _webRTCFindValue = endpointInformation.WebRTCFindValue;
            _webRTCX509FindType = endpointInformation.WebRTCX509FindType;
            _allowedNumberOfAllocatedFloatingClientLicenses = endpointInformation.AllowedNumberOfAllocatedFloatingClientLicenses;
            _allowedNumberOfAllocatedNamedUserClientLicenses = endpointInformation.AllowedNumberOfAllocatedNamedUserClientLicenses;
            _allowedNumberOfAllocatedTotalClientLicenses = endpointInformation.AllowedNumberOfAllocatedTotalClientLicenses;
            _filePreviewMaxPages = endpointInformation.FilePreviewMaxPages;
            // ConfigurationIsValid starts true in both constructors. Validate does not change it;
            // only its setter does.
            _configurationIsValid = true;
            Validate();
        }

        public bool IsReadonlyServiceIdentifier => _isReadonlyServiceIdentifier;

        /// <summary>
        /// Gets the endpoint information based on this instance.
        /// </summary>
        /// <returns>A newly built object.</returns>
        internal EndpointInformation GetEndpointInformation()
        {
            // The identity, address, messenger, database, publishing and collaboration settings
            // are copied unconditionally. The collaboration value is the raw field, not the
            // property that also checks for the component.
            var result = new EndpointInformation
            {
                ServiceIdentifier = _serviceIdentifier,
                BaseAddress = _baseAddress,
                SignalRAddress = _signalRAddress,
                MessengerAutomaticRefreshTimeInSeconds = _messengerAutomaticRefreshTimeInSeconds,
                MessengerShowOnlineStatus = _messengerShowOnlineStatus,
                ConnectionString = _connectionString,
                AutoStart = _autoStart,
                PublishToWebService = _publishToWebService,
                WebServiceUrl = _webServiceUrl,
                CountClientsAllowed = _countClientsAllowed,
                HasWindowsAuthenticationEndpoint = _hasWindowsAuthenticationEndpoint,
                AreCollaborationFeaturesDisabled = _collaborationFeaturesDisabled
            };
            // The service principal name is written only when the Windows endpoint is enabled.
            // With it off, the result does not get the value the dialog still holds.
            if (_hasWindowsAuthenticationEndpoint)
            {
                result.ServicePrincipalName = _servicePrincipalName;
            }
            result.HasUserNameAuthenticationEndpoint = _hasUserNameAuthenticationEndpoint;
            // The four certificate lookup settings go out only together with the user-name
            // endpoint. Validate requires all four to be non-empty in that case.
            if (_hasUserNameAuthenticationEndpoint)
            {
                result.StoreLocation = _storeLocation;
                result.StoreName = _storeName;
                result.FindValue = _findValue;
                result.X509FindType = _x509FindType;
            }
            result.MailServer = _mailServer;
            result.MailServerPort = _mailServerPort;
            result.EnableSslForMailServer = _enableSslForMailServer;
            result.MailServerNeedsAuthentication = _mailServerNeedsAuthentication;
            // With mail authentication off, neither the account nor any password is set on the
            // result.
            if (_mailServerNeedsAuthentication)
            {
                result.MailAccount = _mailAccount;
                // Three cases decide the password. If the password was never changed, the stored
                // encrypted value is reused. If it was changed to null or zero length, an empty
                // string is stored. Otherwise the typed text is encrypted.
                if (_pwChanged)
                {
                    if (_securePassword == null || _securePassword.Length == 0)
                    {
                        result.EncryptedMailAccountPassword = string.Empty;
                    }
                    else
                    {
                        // Converts the SecureString to a plain managed string, which
                        // ConvertToUnsecureString builds from an unmanaged copy, and hands that
                        // string to EndpointInformation.EncryptData.
                        result.EncryptedMailAccountPassword = EndpointInformation.EncryptData(ConvertToUnsecureString(SecurePassword));
                    }
                }
                else
                {
                    result.EncryptedMailAccountPassword = _encryptedMailAccountPassword;
                }
            }
            result.SenderName = _senderName;
            result.SenderMailAdress = _senderMailAdress;
            result.UserPersonalizedSender = _userPersonalizedSender;
            result.MailFooterLogoFileName = _mailFooterLogoFileName;
            // The extension, SignalR, WebRTC, license limit and preview settings are copied as
            // they stand, whether or not the matching feature is enabled.
            result.IsExtensionServerEnabled = _isExtensionServerEnabled;
            result.ExtensionServerUrl = _extensionServerUrl;
            result.ExtensionServerPort = _extensionServerPort;
            result.SignalRCertificateThumbprint = _signalRCertificateThumbprint;
            result.IsSignalRServerUsingHttps = _isSignalRServerUsingHttps;
            result.IsSignalRServerEnabled = _isSignalRServerEnabled;
            result.IsWebRTCServerEnabled = _isWebRTCServerEnabled;
            result.WebRTCServerUrl = _webRTCServerUrl;
            result.WebRTCServerPort = _webRTCServerPort;
            result.WebRTCStoreLocation = _webRTCStoreLocation;
            result.WebRTCStoreName = _webRTCStoreName;
            result.WebRTCFindValue = _webRTCFindValue;
            result.WebRTCX509FindType = _webRTCX509FindType;
            result.AllowedNumberOfAllocatedFloatingClientLicenses = _allowedNumberOfAllocatedFloatingClientLicenses;
            result.AllowedNumberOfAllocatedNamedUserClientLicenses = _allowedNumberOfAllocatedNamedUserClientLicenses;
            result.AllowedNumberOfAllocatedTotalClientLicenses = _allowedNumberOfAllocatedTotalClientLicenses;
            result.FilePreviewMaxPages = _filePreviewMaxPages;
            return result;
        }

        /// <summary>
        /// These three database options are not read or written by either constructor or by
        /// GetEndpointInformation, so callers must handle them separately.
        /// </summary>
        internal bool CreateDatabase { get; set; }

        internal bool IsExistingDatabase { get; set; }

        internal string DatabaseTemplate { get; set; }

        /// <summary>
        /// Changing the identifier also moves the base and SignalR addresses, but only while each
        /// still equals its suggestion followed by the old identifier. An address the user has
        /// edited is left alone.
        /// </summary>
        public string ServiceIdentifier
        {
            get => _serviceIdentifier;
            set
            {
                if (_serviceIdentifier != value)
                {
                    // The old value must be kept before assignment, because the comparison below
                    // rebuilds the suggested address from it.
                    var oldServiceIdentifier = _serviceIdentifier;
                    _serviceIdentifier = value;
                    if (BaseAddress == $"{_baseAddressSuggestion}{oldServiceIdentifier?.Replace(" ", "_")}")
                    {
                        // Goes through the BaseAddress setter, so that property validates and
                        // raises its own change notification as well.
                        BaseAddress = $"{_baseAddressSuggestion}{value?.Replace(" ", "_")}";
                    }
                    // Same rule as the base address, checked separately. One address may still
                    // follow the identifier while the other has been edited by hand.
                    if (SignalRAddress == $"{_signalRAddressSuggestion}{oldServiceIdentifier?.Replace(" ", "_")}")
                    {
                        SignalRAddress = $"{_signalRAddressSuggestion}{value?.Replace(" ", "_")}";
                    }
                    Validate();
                    FirePropertyChanged("ServiceIdentifier");
                }
            }
        }

        public string BaseAddress
        {
            get => _baseAddress;
            set
            {
                if (_baseAddress != value)
                {
                    _baseAddress = value;
                    Validate();
                    FirePropertyChanged("BaseAddress");
                }
            }
        }

        /// <summary>
        /// Enabling SignalR does not by itself add any validation rule; Validate has no
        /// SignalR-specific checks.
        /// </summary>
        public bool IsSignalRServerEnabled
        {
            get => _isSignalRServerEnabled;
            set
            {
                if (_isSignalRServerEnabled != value)
                {
                    _isSignalRServerEnabled = value;
                    Validate();
                    FirePropertyChanged("IsSignalRServerEnabled");
                }
            }
        }

        /// <summary>
        /// Toggling HTTPS also rewrites the SignalR address scheme and default port, and raises the
        /// message flag when HTTPS is switched off.
        /// </summary>
        public bool IsSignalRServerUsingHttps
        {
            get => _isSignalRServerUsingHttps;
            set
            {
                if (_isSignalRServerUsingHttps != value)
                {
                    // Set to true when switching from HTTPS to HTTP and to false when switching
                    // back. Only this setter changes it in this class.
                    ShowHTTPSToHTTPMessage = !value;
                    // The field must hold the new value before UpdateSignalRProtocolAndDefaultPort
                    // runs, because that method reads the property to work out which direction to
                    // convert.
                    _isSignalRServerUsingHttps = value;
                    UpdateSignalRProtocolAndDefaultPort();
                    Validate();
                    FirePropertyChanged("IsSignalRServerUsingHttps");
                }
            }
        }

        private void UpdateSignalRProtocolAndDefaultPort()
        {
            if (string.IsNullOrWhiteSpace(SignalRAddress))
            {
                return;
            }
            // The old values are the opposite of the new setting, because the field has already
            // been switched by the caller.
            var oldProtocolString = IsSignalRServerUsingHttps ? "http" : "https";
            var newProtocolString = IsSignalRServerUsingHttps ? "https" : "http";
            // The port is matched together with its leading colon and trailing slash, so ":8080/"
            // or an address ending in ":80" with no slash is not changed.
            var oldPortString = $":{(IsSignalRServerUsingHttps ? "80" : "443")}/";
            var newPortString = $":{(IsSignalRServerUsingHttps ? "443" : "80")}/";

            // The scheme is compared case-insensitively, and only the matching prefix is swapped;
            // the rest of the address is kept from its original position.
            if (SignalRAddress.StartsWith(oldProtocolString, StringComparison.InvariantCultureIgnoreCase))
            {
                SignalRAddress = newProtocolString + SignalRAddress.Substring(oldProtocolString.Length);
            }

            // Both assignments go through the SignalRAddress setter, so each real change validates
            // and notifies.
            SignalRAddress = SignalRAddress.Replace(oldPortString, newPortString);
        }
                
        public string SignalRCertificateThumbprint
        {
            get => _signalRCertificateThumbprint;
            set
            {
                if (_signalRCertificateThumbprint != value)
                {
                    _signalRCertificateThumbprint = value;
                    Validate();
                    FirePropertyChanged("SignalRCertificateThumbprint");
                }
            }
        }

        /// <summary>
        /// A display flag only. It does not trigger validation.
        /// </summary>
        public bool ShowHTTPSToHTTPMessage
        {
            get => _showHTTPSToHTTPMessage;
            set
            {
                if (_showHTTPSToHTTPMessage != value)
                {
                    _showHTTPSToHTTPMessage = value;
                    FirePropertyChanged("ShowHTTPSToHTTPMessage");
                }
            }
        }

        public string SignalRAddress
        {
            get => _signalRAddress;
            set
            {
                if (_signalRAddress != value)
                {
                    _signalRAddress = value;
                    Validate();
                    FirePropertyChanged("SignalRAddress");
                }
            }
        }

        /// <summary>
        /// The value is not range-checked by Validate, so any long, including zero or negative, is
        /// accepted and saved.
        /// </summary>
        public long MessengerAutomaticRefreshTimeInSeconds
        {
            get => _messengerAutomaticRefreshTimeInSeconds;
            set
            {
                if (_messengerAutomaticRefreshTimeInSeconds != value)
                {
                    _messengerAutomaticRefreshTimeInSeconds = value;
                    Validate();
                    FirePropertyChanged("MessengerAutomaticRefreshTimeInSeconds");
                }
            }
        }

        public bool MessengerShowOnlineStatus
        {
            get => _messengerShowOnlineStatus;
            set
            {
                if (_messengerShowOnlineStatus != value)
                {
                    _messengerShowOnlineStatus = value;
                    Validate();
                    FirePropertyChanged("MessengerShowOnlineStatus");
                }
            }
        }

        /// <summary>
        /// DatabaseName is derived from the connection string, so its change is announced too.
        /// Validate has already recomputed the DatabaseName error.
        /// </summary>
        public string ConnectionString
        {
            get => _connectionString;
            set
            {
                if (_connectionString != value)
                {
                    _connectionString = value;
                    Validate();
                    FirePropertyChanged("ConnectionString");
                    FirePropertyChanged("DatabaseName");
                }
            }
        }

        /// <summary>
        /// AutoStart, PublishToWebService, WebServiceUrl and CountClientsAllowed only notify. None
        /// of them is validated.
        /// </summary>
        public bool AutoStart
        {
            get => _autoStart;
            set
            {
                if (_autoStart != value)
                {
                    _autoStart = value;
                    FirePropertyChanged("AutoStart");
                }
            }
        }

        public bool PublishToWebService
        {
            get => _publishToWebService;
            set
            {
                if (_publishToWebService != value)
                {
                    _publishToWebService = value;
                    FirePropertyChanged("PublishToWebService");
                }
            }
        }

        public string WebServiceUrl
        {
            get => _webServiceUrl;
            set
            {
                if (_webServiceUrl != value)
                {
                    _webServiceUrl = value;
                    FirePropertyChanged("WebServiceUrl");
                }
            }
        }

        public uint CountClientsAllowed
        {
            get => _countClientsAllowed;
            set
            {
                if (_countClientsAllowed != value)
                {
                    _countClientsAllowed = value;
                    FirePropertyChanged("CountClientsAllowed");
                }
            }
        }

        /// <summary>
        /// Derived on every read from ConnectionString and never stored. It is empty unless both
        /// the server and the initial catalog are present.
        /// </summary>
        public string DatabaseName
        {
            get
            {
                // SqlConnectionStringBuilder parses the keyword/value pairs, so synonyms such as
                // "Server" and "Database" fill DataSource and InitialCatalog too.
                var connectionString = new SqlConnectionStringBuilder(ConnectionString);
                if (string.IsNullOrEmpty(connectionString.DataSource) || string.IsNullOrEmpty(connectionString.InitialCatalog))
                {
                    return string.Empty;
                }
                // Example: "Data Source=sql01;Initial Catalog=Projects" gives "sql01\Projects".
                return $"{connectionString.DataSource}\\{connectionString.InitialCatalog}";
            }
        }

        internal static string BuildDefaultBaseBaseAddress(int port)
        {
            if (!TryGetFullyQualifiedDomainName(out string fullyQualifiedDomainName))
            {
                fullyQualifiedDomainName = Environment.MachineName;
                if (string.IsNullOrEmpty(fullyQualifiedDomainName))
                {
                    fullyQualifiedDomainName = "localhost";
                }
            }

            // The product name comes from the version resource of the executing assembly's file,
            // so the suggested path depends on the build that is running.
            var productName = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
            // Four known product names are replaced by short forms; any other name is used as it
            // is.
            if (productName == "in-STEP RED") productName = "isRED";
            else if (productName == "objectiF RM") productName = "oRM";
            else if (productName == "objectiF RPM") productName = "oRPM";
            else if (productName == "objectiF BA") productName = "oBA";
            var relativePath = $"{productName.Replace(" ", "_")}/";
            return $"http://{fullyQualifiedDomainName}:{port}/{relativePath}";
        }

        /// <summary>
        /// Uses the same host fallback chain as BuildDefaultBaseBaseAddress but builds the URL with
        /// UriBuilder, on port 1600 with no path.
        /// </summary>
        private static string BuildDefaultWebAddress()
        {
            if (!TryGetFullyQualifiedDomainName(out string fullyQualifiedDomainName))
            {
                fullyQualifiedDomainName = Environment.MachineName;
                if (string.IsNullOrEmpty(fullyQualifiedDomainName))
                {
                    fullyQualifiedDomainName = "localhost";
                }
            }

            var uriBuilder = new UriBuilder
            {
                Host = fullyQualifiedDomainName,
                Port = 1600
            };
            return uriBuilder.Uri.ToString();
        }

        /// <summary>
        /// Combines the DNS host name with the machine's configured domain. Any exception leaves
        /// the result empty, so the method returns false and the callers fall back to the machine
        /// name.
        /// </summary>
        private static bool TryGetFullyQualifiedDomainName(out string fullyQualifiedDomainName)
        {
            // Assigned before the try so the out parameter is set even when an exception is
            // swallowed.
            fullyQualifiedDomainName = string.Empty;
            try
            {
                string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                string machineName = Dns.GetHostName();
                // The domain is appended only when the host name does not already contain it.
                // Example: "srv" and "corp.local" give "srv.corp.local", while "srv.corp.local"
                // stays as it is. The containment test is case-sensitive.
                if (!string.IsNullOrEmpty(domainName) && !machineName.Contains(domainName))
                {
                    fullyQualifiedDomainName = $"{machineName}.{domainName}";
                }
                else
                {
                    fullyQualifiedDomainName = machineName;
                }
            }
            catch (Exception)
            {
            }
            // True only when a non-empty name was produced. A host with no domain still succeeds,
            // with the bare host name.
            return !string.IsNullOrEmpty(fullyQualifiedDomainName);
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Nothing is raised when no handler is attached, which is the case while the constructors
        /// run Validate.
        /// </summary>
        protected void FirePropertyChanged(string changedPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
            }
        }

        #endregion

        /// <summary>
        /// Validate reruns both authentication checks, so turning this off while the user-name
        /// endpoint is also off adds the same error under both property names.
        /// </summary>
        public bool HasWindowsAuthenticationEndpoint
        {
            get => _hasWindowsAuthenticationEndpoint;
            set
            {
                if (_hasWindowsAuthenticationEndpoint != value)
                {
                    _hasWindowsAuthenticationEndpoint = value;
                    Validate();
                    FirePropertyChanged("HasWindowsAuthenticationEndpoint");
                }
            }
        }

        public bool HasUserNameAuthenticationEndpoint
        {
            get => _hasUserNameAuthenticationEndpoint;
            set
            {
                if (_hasUserNameAuthenticationEndpoint != value)
                {
                    _hasUserNameAuthenticationEndpoint = value;
                    Validate();
                    FirePropertyChanged("HasUserNameAuthenticationEndpoint");
                }
            }
        }

        /// <summary>
        /// Saved only while the Windows endpoint is on. It has no validation rule, so this setter
        /// does not call Validate.
        /// </summary>
        public string ServicePrincipalName
        {
            get => _servicePrincipalName;
            set
            {
                if (_servicePrincipalName != value)
                {
                    _servicePrincipalName = value;
                    FirePropertyChanged("ServicePrincipalName");
                }
            }
        }

        public string StoreLocation
        {
            get => _storeLocation;
            set
            {
                if (_storeLocation != value)
                {
                    _storeLocation = value;
                    Validate();
                    FirePropertyChanged("StoreLocation");
                }
            }
        }

        public string StoreName
        {
            get => _storeName;
            set
            {
                if (_storeName != value)
                {
                    _storeName = value;
                    Validate();
                    FirePropertyChanged("StoreName");
                }
            }
        }

        /// <summary>
        /// Filters input before comparing. Only letters, digits and punctuation survive, so spaces
        /// anywhere are dropped. Example: " 12 ab:CD " becomes "12ab:CD".
        /// </summary>
        public string FindValue
        {
            get => _findValue;
            set
            {
                // The setter calls Trim on the incoming value directly, so it expects a string and
                // not null.
                var validFindValue = value.Trim();
                validFindValue = new string(validFindValue.Where(c => char.IsLetter(c) || char.IsDigit(c) || char.IsPunctuation(c)).ToArray()).Trim();

                // The comparison uses the filtered text, so input that reduces to the current
                // value raises no notification.
                if (_findValue != validFindValue)
                {
                    _findValue = validFindValue; // only accept 'safe' chars
                    Validate();
                    FirePropertyChanged("FindValue");
                }
            }
        }

        public string X509FindType
        {
            get => _x509FindType;
            set
            {
                if (_x509FindType != value)
                {
                    _x509FindType = value;
                    Validate();
                    FirePropertyChanged("X509FindType");
                }
            }
        }

        /// <summary>
        /// Reruns every rule whenever any validated property changes, because several rules read
        /// more than one field. Each call to SetValidationError raises notifications only for
        /// states that actually flip, so repeated runs stay quiet.
        /// </summary>
        private void Validate()
        {
            ValidateHasWindowsAuthenticationEndpoint();
            ValidateHasUserNameAuthenticationEndpoint();
            ValidateServiceIdentifier();
            ValidateBaseAddress();
            ValidateDatabaseName();
            ValidateStoreLocation();
            ValidateStoreName();
            ValidateFindValue();
            ValidateX509FindType();
            ValidateWebRTCStoreLocation();
            ValidateWebRTCStoreName();
            ValidateWebRTCFindValue();
            ValidateWebRTCX509FindType();
            ValidateSenderMailAdress();
            ValidateAllowedNumberOfAllocatedTotalClientLicenses();
        }

        /// <summary>
        /// This and ValidateHasWindowsAuthenticationEndpoint test the same condition, so the error
        /// appears on both checkboxes at once and clears from both once either endpoint is enabled.
        /// </summary>
        private void ValidateHasUserNameAuthenticationEndpoint()
        {
            string validationError = null;
            if (!_hasWindowsAuthenticationEndpoint && !_hasUserNameAuthenticationEndpoint)
            {
                validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_AuthenticationMustNotBeNull");
            }
            SetValidationError("HasUserNameAuthenticationEndpoint", validationError);
        }

        private void ValidateHasWindowsAuthenticationEndpoint()
        {
            string validationError = null;
            if (!_hasWindowsAuthenticationEndpoint && !_hasUserNameAuthenticationEndpoint)
            {
                validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_AuthenticationMustNotBeNull");
            }
            SetValidationError("HasWindowsAuthenticationEndpoint", validationError);
        }

        /// <summary>
        /// Only null or empty is rejected. Whitespace-only identifiers pass here.
        /// </summary>
        private void ValidateServiceIdentifier()
        {
            string validationError = null;
            if (string.IsNullOrEmpty(_serviceIdentifier))
            {
                validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_ServiceIdentifierMustNotBeNull");
            }
            SetValidationError("ServiceIdentifier", validationError);
        }

        private void ValidateBaseAddress()
        {
            string validationError = null;
            if (string.IsNullOrEmpty(_baseAddress))
            {
                validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_BaseAddressMustNotBeNull");
            }
            SetValidationError("BaseAddress", validationError);
        }

        /// <summary>
        /// Reads the derived DatabaseName, so a connection string missing either the server or the
        /// catalog is reported under "DatabaseName", not "ConnectionString".
        /// </summary>
        private void ValidateDatabaseName()
        {
            string validationError = null;
            if (string.IsNullOrEmpty(DatabaseName))
            {
                validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_DatabaseNameMustNotBeNull");
            }
            SetValidationError("DatabaseName", validationError);
        }
        /// <summary>
        /// The certificate store checks apply only while the user-name endpoint is enabled. When it
        /// is disabled the error is cleared, even if the field is empty.
        /// </summary>
        private void ValidateStoreLocation()
        {
            string validationError = null;
            if (HasUserNameAuthenticationEndpoint)
            {
                if (string.IsNullOrEmpty(_storeLocation))
                {
                    validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_StoreLocationMustNotBeNull");
                }
            }
            SetValidationError("StoreLocation", validationError);
        }

        private void ValidateStoreName()
        {
            string validationError = null;
            if (HasUserNameAuthenticationEndpoint)
            {
                if (string.IsNullOrEmpty(_storeName))
                {
                    validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_StoreNameMustNotBeNull");
                }
            }
            SetValidationError("StoreName", validationError);
        }

        /// <summary>
        /// FindValue is filtered by its setter, so input made only of spaces or symbols ends up
        /// empty and fails here.
        /// </summary>
        private void ValidateFindValue()
        {
            string validationError = null;
            if (HasUserNameAuthenticationEndpoint)
            {
                if (string.IsNullOrEmpty(_findValue))
                {
                    validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_FindValueMustNotBeNull");
                }
            }
            SetValidationError("FindValue", validationError);
        }

        private void ValidateX509FindType()
        {
            string validationError = null;
            if (HasUserNameAuthenticationEndpoint)
            {
                if (string.IsNullOrEmpty(_x509FindType))
                {
                    validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_X509FindTypeMustNotBeNull");
                }
            }
            SetValidationError("X509FindType", validationError);
        }

        /// <summary>
        /// While collaboration is disabled by the stored flag, this clears any WebRTC error already
        /// recorded and returns. It reads the field and
        /// not the property, so a missing collaboration component does not skip the check.
        /// </summary>
        private void ValidateWebRTCStoreLocation()
        {
            if (_collaborationFeaturesDisabled)
            {
                SetValidationError("WebRTCStoreLocation", null);
                return;
            }

            string validationError = null;
            if (IsWebRTCServerEnabled)
            {
                if (string.IsNullOrEmpty(_webRTCStoreLocation))
                {
                    validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_WebRTCStoreLocationMustNotBeNull");
                }
            }
            SetValidationError("WebRTCStoreLocation", validationError);
        }

        /// <summary>
        /// Follows the same pattern as ValidateWebRTCStoreLocation, under its own error key.
        /// </summary>
        private void ValidateWebRTCStoreName()
        {
            if (_collaborationFeaturesDisabled)
            {
                SetValidationError("WebRTCStoreName", null);
                return;
            }

            string validationError = null;
            if (IsWebRTCServerEnabled)
            {
                if (string.IsNullOrEmpty(_webRTCStoreName))
                {
                    validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_WebRTCStoreNameMustNotBeNull");
                }
            }
            SetValidationError("WebRTCStoreName", validationError);
        }

        private void ValidateWebRTCFindValue()
        {
            if (_collaborationFeaturesDisabled)
            {
                SetValidationError("WebRTCFindValue", null);
                return;
            }

            string validationError = null;
            if (IsWebRTCServerEnabled)
            {
                if (string.IsNullOrEmpty(_webRTCFindValue))
                {
                    validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_WebRTCFindValueMustNotBeNull");
                }
            }
            SetValidationError("WebRTCFindValue", validationError);
        }

        private void ValidateWebRTCX509FindType()
        {
            if (_collaborationFeaturesDisabled)
            {
                SetValidationError("WebRTCX509FindType", null);
                return;
            }

            string validationError = null;
            if (IsWebRTCServerEnabled)
            {
                if (string.IsNullOrEmpty(_webRTCX509FindType))
                {
                    validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_WebRTCX509FindTypeMustNotBeNull");
                }
            }
            SetValidationError("WebRTCX509FindType", validationError);
        }

        /// <summary>
        /// Skipped for an empty sender address, so the field is optional. Only non-empty text must
        /// pass IsValidEmail.
        /// </summary>
        private void ValidateSenderMailAdress()
        {
            string validationError = null;

            if (!string.IsNullOrEmpty(_senderMailAdress))
            {
                if (!IsValidEmail(_senderMailAdress))
                {
                    validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_EmailMustBeValid");
                }
            }

            SetValidationError("SenderMailAdress", validationError);
        }

        /// <summary>
        /// Returns one fixed, non-localized message whenever any property has an error. The
        /// per-property localized messages come from the indexer.
        /// </summary>
        public string Error
        {
            get
            {
                if (_validationErrors.Count > 0)
                {
                    return "Die Daten sind ungültig.";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// IDataErrorInfo lookup used by bindings. Unknown names and valid properties both give an
        /// empty string, which bindings treat as no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                _validationErrors.TryGetValue(columnName, out string result);
                return result ?? string.Empty;
            }
        }

        /// <summary>
        /// Depends only on the field-level rules in _validationErrors. It does not include
        /// ConfigurationIsValid or IsMailConfigurationValid.
        /// </summary>
        public bool IsValid => _validationErrors.Count == 0;

        /// <summary>
        /// Records or clears one property's error and raises notifications only on state changes.
        /// Example: if StoreName becomes empty while it is the only error, PropertyChanged fires
        /// for "StoreName" and then for "IsValid". A repeat call with the same error fires nothing.
        /// </summary>
        private void SetValidationError(string propertyName, string validationError)
        {
            // Both prior states must be read before the dictionary is changed; otherwise the
            // comparisons below could not detect a flip.
            var wasValid = IsValid;
            var wasPropertyValid = !_validationErrors.ContainsKey(propertyName);
            var isPropertyValid = string.IsNullOrEmpty(validationError);
            if (isPropertyValid)
            {
                _validationErrors.Remove(propertyName);
            }
            else
            {
                _validationErrors[propertyName] = validationError;
            }
            // Re-raising the property name makes bindings query the indexer again, so the error
            // display updates even when the property value itself did not change.
            if (wasPropertyValid != isPropertyValid)
            {
                FirePropertyChanged(propertyName);
            }
            if (wasValid != IsValid)
            {
                FirePropertyChanged("IsValid");
            }
        }

        public string MailServer
        {
            get => _mailServer;
            set
            {
                if (_mailServer != value)
                {
                    _mailServer = value;
                    Validate();
                    FirePropertyChanged("MailServer");
                }
            }
        }

        public int MailServerPort
        {
            get => _mailServerPort;
            set
            {
                if (_mailServerPort != value)
                {
                    _mailServerPort = value;
                    Validate();
                    FirePropertyChanged("MailServerPort");
                }
            }
        }

        public bool EnableSslForMailServer
        {
            get => _enableSslForMailServer;
            set
            {
                if (_enableSslForMailServer != value)
                {
                    _enableSslForMailServer = value;
                    Validate();
                    FirePropertyChanged("EnableSslForMailServer");
                }
            }
        }

        public bool MailServerNeedsAuthentication
        {
            get => _mailServerNeedsAuthentication;
            set
            {
                if (_mailServerNeedsAuthentication != value)
                {
                    _mailServerNeedsAuthentication = value;
                    Validate();
                    FirePropertyChanged("MailServerNeedsAuthentication");
                }
            }
        }

        public string MailAccount
        {
            get => _mailAccount;
            set
            {
                if (_mailAccount != value)
                {
                    _mailAccount = value;
                    Validate();
                    FirePropertyChanged("MailAccount");
                }
            }
        }

        /// <summary>
        /// Setting this directly does not mark the password as changed. GetEndpointInformation
        /// therefore saves this value as long as SecurePassword has not been replaced.
        /// </summary>
        public string EncryptedMailAccountPassword
        {
            get => _encryptedMailAccountPassword;
            set
            {
                if (_encryptedMailAccountPassword != value)
                {
                    _encryptedMailAccountPassword = value;
                    Validate();
                    FirePropertyChanged("EncryptedMailAccountPassword");
                }
            }
        }

        public string SenderName
        {
            get => _senderName;
            set
            {
                if (_senderName != value)
                {
                    _senderName = value;
                    Validate();
                    FirePropertyChanged("SenderName");
                }
            }
        }

        public string SenderMailAdress
        {
            get => _senderMailAdress;
            set
            {
                if (_senderMailAdress != value)
                {
                    _senderMailAdress = value;
                    Validate();
                    FirePropertyChanged("SenderMailAdress");
                }
            }
        }

        /// <summary>
        /// This flag and the two testing properties below are plain notifying state. Validate
        /// neither reads nor sets them.
        /// </summary>
        public bool IsMailConfigurationValid
        {
            get => _isMailConfigurationValid;
            set
            {
                if (_isMailConfigurationValid != value)
                {
                    _isMailConfigurationValid = value;
                    FirePropertyChanged("IsMailConfigurationValid");
                }
            }
        }

        public bool IsMailConfigurationTesting
        {
            get => _isMailConfigurationTesting;
            set
            {
                if (_isMailConfigurationTesting != value)
                {
                    _isMailConfigurationTesting = value;
                    FirePropertyChanged("IsMailConfigurationTesting");
                }
            }
        }

        public string MailConfigurationTestingResult
        {
            get => _mailConfigurationTestingResult;
            set
            {
                if (_mailConfigurationTestingResult != value)
                {
                    _mailConfigurationTestingResult = value;
                    FirePropertyChanged("MailConfigurationTestingResult");
                }
            }
        }

        public string TestMailConfigurationReceiver
        {
            get => _testMailConfigurationReceiver;
            set
            {
                if (_testMailConfigurationReceiver != value)
                {
                    _testMailConfigurationReceiver = value;
                    FirePropertyChanged("TestMailConfigurationReceiver");
                }
            }
        }

        public bool UserPersonalizedSender
        {
            get => _userPersonalizedSender;
            set
            {
                if (_userPersonalizedSender != value)
                {
                    _userPersonalizedSender = value;
                    Validate();
                    FirePropertyChanged("UserPersonalizedSender");
                }
            }
        }

        public string MailFooterLogoFileName
        {
            get => _mailFooterLogoFileName;
            set
            {
                if (_mailFooterLogoFileName != value)
                {
                    _mailFooterLogoFileName = value;
                    Validate();
                    FirePropertyChanged("MailFooterLogoFileName");
                }
            }
        }

        /// <summary>
        /// Compared by reference, so assigning a different SecureString instance counts as a change
        /// even if the text is the same.
        /// </summary>
        public SecureString SecurePassword
        {
            get => _securePassword;
            set
            {
                if (_securePassword != value)
                {
                    _securePassword = value;
                    // Once set, the flag stays true even if the password is later set back. Saving
                    // then re-encrypts the typed value, or stores an empty string when it is null
                    // or empty.
                    _pwChanged = true;
                    Validate();
                    FirePropertyChanged("SecurePassword");
                }
            }
        }

        /// <summary>
        /// Returns the plain text of a SecureString. The unmanaged buffer holding the copy is
        /// zeroed and freed in the finally block, whether the conversion succeeds or fails.
        /// </summary>
        internal static string ConvertToUnsecureString(SecureString securePassword)
        {
            if (securePassword == null)
            {
                throw new ArgumentNullException("securePassword");
            }
            var unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }

        /// <summary>
        /// Validates in two passes: the domain part is first converted to its ASCII (IDN) form, and
        /// the result is then matched against a pattern. An unconvertible domain, a null or an
        /// empty string returns false.
        /// </summary>
        public static bool IsValidEmail(string emailString)
        {
            bool isEmailInvalid = false;

            if (string.IsNullOrEmpty(emailString))
                return false;

            // The pattern captures from the first "@" to the end of the string, so DomainMapper
            // receives the whole remainder, including any later "@". The callback sets the
            // captured flag when conversion fails.
            emailString = Regex.Replace(emailString, @"(@)(.+)$", match => DomainMapper(match, ref isEmailInvalid));

            if (isEmailInvalid)
                return false;

            return Regex.IsMatch(emailString,
                    @"^(?(\"")(\""[^\""]+?\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                    @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$",
                    RegexOptions.IgnoreCase);
        }

        private static string DomainMapper(Match match, ref bool isEmailInvalid)
        {
            var idn = new IdnMapping();
            // Group 1 is the "@" and group 2 is the domain text after it.
            string domainName = match.Groups[2].Value;

            try
            {
                // IdnMapping.GetAscii throws ArgumentException for text it cannot convert. The
                // original text is then kept and only the flag reports the failure.
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                isEmailInvalid = true;
            }

            return match.Groups[1].Value + domainName;
        }

        public bool IsExtensionServerEnabled
        {
            get => _isExtensionServerEnabled;
            set
            {
                if (_isExtensionServerEnabled != value)
                {
                    _isExtensionServerEnabled = value;
                    Validate();
                    FirePropertyChanged("IsExtensionServerEnabled");
                }
            }
        }

        public string ExtensionServerUrl
        {
            get => _extensionServerUrl;
            set
            {
                if (_extensionServerUrl != value)
                {
                    _extensionServerUrl = value;
                    Validate();
                    FirePropertyChanged("ExtensionServerUrl");
                }
            }
        }

        public int ExtensionServerPort
        {
            get => _extensionServerPort;
            set
            {
                if (_extensionServerPort != value)
                {
                    _extensionServerPort = value;
                    Validate();
                    FirePropertyChanged("ExtensionServerPort");
                }
            }
        }

        /// <summary>
        /// Validate reruns after the change, so the four WebRTC certificate fields become required,
        /// or are released, right away unless collaboration is disabled by the stored flag.
        /// </summary>
        public bool IsWebRTCServerEnabled
        {
            get => _isWebRTCServerEnabled;
            set
            {
                if (_isWebRTCServerEnabled != value)
                {
                    _isWebRTCServerEnabled = value;
                    Validate();
                    FirePropertyChanged("IsWebRTCServerEnabled");
                }
            }
        }

        public string WebRTCServerUrl
        {
            get => _webRTCServerUrl;
            set
            {
                if (_webRTCServerUrl != value)
                {
                    _webRTCServerUrl = value;
                    Validate();
                    FirePropertyChanged("WebRTCServerUrl");
                }
            }
        }

        public int WebRTCServerPort
        {
            get => _webRTCServerPort;
            set
            {
                if (_webRTCServerPort != value)
                {
                    _webRTCServerPort = value;
                    Validate();
                    FirePropertyChanged("WebRTCServerPort");
                }
            }
        }

        public string WebRTCStoreLocation
        {
            get => _webRTCStoreLocation;
            set
            {
                if (_webRTCStoreLocation != value)
                {
                    _webRTCStoreLocation = value;
                    Validate();
                    FirePropertyChanged("WebRTCStoreLocation");
                }
            }
        }

        public string WebRTCStoreName

        {
            get => _webRTCStoreName;
            set
            {
                if (_webRTCStoreName != value)
                {
                    _webRTCStoreName = value;
                    Validate();
                    FirePropertyChanged("WebRTCStoreName");
                }
            }
        }

        public string WebRTCFindValue
        {
            get => _webRTCFindValue;
            set
            {
                if (_webRTCFindValue != value)
                {
                    _webRTCFindValue = value;
                    Validate();
                    FirePropertyChanged("WebRTCFindValue");
                }
            }
        }

        public string WebRTCX509FindType
        {
            get => _webRTCX509FindType;
            set
            {
                if (_webRTCX509FindType != value)
                {
                    _webRTCX509FindType = value;
                    Validate();
                    FirePropertyChanged("WebRTCX509FindType");
                }
            }
        }

        /// <summary>
        /// A display flag only. This class does not use it to block any setter.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;

            set
            {
                if (_isReadOnly == value)
                    return;

                _isReadOnly = value;
                FirePropertyChanged(nameof(IsReadOnly));
            }
        }

        public bool IsServiceRunning
        {
            get => _isServiceRunning;

            set
            {
                if (_isServiceRunning == value)
                    return;

                _isServiceRunning = value;
                FirePropertyChanged(nameof(IsServiceRunning));
            }
        }

        public string ConfigurationValidationStatusMessage
        {
            get => _configurationValidationStatusMessage;
            set
            {
                if (_configurationValidationStatusMessage != value)
                {
                    _configurationValidationStatusMessage = value;
                    FirePropertyChanged("ConfigurationValidationStatusMessage");
                }
            }
        }

        /// <summary>
        /// Starts true in both constructors and is changed only through this setter, independently
        /// of the field-level rules behind IsValid.
        /// </summary>
        public bool ConfigurationIsValid
        {
            get => _configurationIsValid;
            set
            {
                if (_configurationIsValid != value)
                {
                    _configurationIsValid = value;
                    FirePropertyChanged("ConfigurationIsValid");
                }
            }
        }

        public bool IsConfigurationValidationBusy
        {
            get => _isConfigurationValidationBusy;
            set
            {
                if (_isConfigurationValidationBusy != value)
                {
                    _isConfigurationValidationBusy = value;
                    FirePropertyChanged("IsConfigurationValidationBusy");
                }
            }
        }

        /// <summary>
        /// A null total means no limit is checked. When it has a value, it must be at least the
        /// floating plus named-user limits.
        /// </summary>
        public int? AllowedNumberOfAllocatedTotalClientLicenses
        {
            get => _allowedNumberOfAllocatedTotalClientLicenses;
            set
            {
                if (_allowedNumberOfAllocatedTotalClientLicenses != value)
                {
                    _allowedNumberOfAllocatedTotalClientLicenses = value;
                    Validate();
                    FirePropertyChanged("AllowedNumberOfAllocatedTotalClientLicenses");
                }
            }
        }

        /// <summary>
        /// Changing this or the named-user limit reruns Validate, so an error on the total appears
        /// or clears without the total itself being edited.
        /// </summary>
        public int? AllowedNumberOfAllocatedFloatingClientLicenses
        {
            get => _allowedNumberOfAllocatedFloatingClientLicenses;
            set
            {
                if (_allowedNumberOfAllocatedFloatingClientLicenses != value)
                {
                    _allowedNumberOfAllocatedFloatingClientLicenses = value;
                    Validate();
                    FirePropertyChanged("AllowedNumberOfAllocatedFloatingClientLicenses");
                }
            }
        }

        public int? AllowedNumberOfAllocatedNamedUserClientLicenses
        {
            get => _allowedNumberOfAllocatedNamedUserClientLicenses;
            set
            {
                if (_allowedNumberOfAllocatedNamedUserClientLicenses != value)
                {
                    _allowedNumberOfAllocatedNamedUserClientLicenses = value;
                    Validate();
                    FirePropertyChanged("AllowedNumberOfAllocatedNamedUserClientLicenses");
                }
            }
        }

        /// <summary>
        /// Validate has no rule for this value, so any number or null is saved as entered.
        /// </summary>
        public int? FilePreviewMaxPages
        {
            get => _filePreviewMaxPages;
            set
            {
                if (_filePreviewMaxPages != value)
                {
                    _filePreviewMaxPages = value;
                    Validate();
                    FirePropertyChanged("FilePreviewMaxPages");
                }
            }
        }

        /// <summary>
        /// The error is stored under the total's name, because that is the value a user must raise
        /// to fix it.
        /// </summary>
        private void ValidateAllowedNumberOfAllocatedTotalClientLicenses()
        {
            string validationError = null;
            if (AllowedNumberOfAllocatedTotalClientLicenses.HasValue)
            {
                // Unset sub-limits count as zero. Example: floating 5 and named 3 give a minimum
                // of 8, so a total of 7 fails and a total of 8 passes.
                int minValue = (AllowedNumberOfAllocatedFloatingClientLicenses ?? 0) + (AllowedNumberOfAllocatedNamedUserClientLicenses ?? 0);
                if (AllowedNumberOfAllocatedTotalClientLicenses < minValue)
                {
                    validationError = (string)LocalizationManager.Instance.Localize("ServiceConfigurationDialog_Validation_AllowedNumberOfAllocatedTotalClientLicensesMustBeValid");
                }
            }
            SetValidationError("AllowedNumberOfAllocatedTotalClientLicenses", validationError);
        }
    }
}
