/*
 * Maintains the server's setup on a Windows host: a temporary licence when none is valid, a
 * self-signed certificate for the host's fully qualified name, and service endpoints and database
 * logins rewritten for the current machine. UpdateServices runs this in a fixed order: stop the
 * Windows service, ensure the certificate, back up the endpoint config files, rewrite each
 * endpoint and matching client user.config files, update system settings, then start the service.
 * Most helpers log and swallow their own errors so one failed step doesn't stop the rest. A
 * separate check offers to install or update the licence runtime. Three log4net pattern converters
 * supply company, product and release text to log layouts.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.DirectoryServices.AccountManagement;
    using System.DirectoryServices.ActiveDirectory;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security.Cryptography.X509Certificates;
    using System.ServiceProcess;
    using System.Windows;
    using System.Xml;

    using log4net;

    using Microsoft.Win32;

    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
    using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;
    using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;
    using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.License;
    using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
    using Constants = Ixtevo.Objectif.Components.UtilsComponent.Constants;

    public static class InitService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(InitService));

        private const string X86_CODE_METER_SETUP = "CodeMeterRuntime32.exe";
        private const string X64_CODE_METER_SETUP = "CodeMeterRuntime64.exe";
        /// <summary>
        /// Relative to the application's base directory; the setup file name is appended by OS
        /// bitness.
        /// </summary>
        private const string CODE_METER_SETUP_RELATIVE_PATH = @"ThirdParties\Wibu\CodeMeterRuntime\";
        /// <summary>
        /// Name of the appSettings entry holding the lowest accepted runtime version; an absent
        /// entry means any installed version is accepted.
        /// </summary>
        private const string MINIMUM_CODE_METER_RUNTIME_VERSION_KEY = "MinimumCodeMeterRuntimeVersion";
        /// <summary>
        /// Machine-wide registry key whose RuntimeVersion value holds the installed runtime
        /// version.
        /// </summary>
        private const string CODE_METER_RUNTIME_VERSION_REGISTRY_KEY = @"SOFTWARE\WIBU-SYSTEMS\CodeMeter";

        /// <summary>
        /// Imports a temporary licence only when no valid licence is found; newLicensesImported is
        /// true only after activation returns without throwing. Exceptions are logged and not
        /// rethrown, so the caller must read the flag to learn whether anything was imported.
        /// </summary>
        public static void EnsureAnyValidLicenseExists(out bool newLicensesImported)
        {
            _logger.Info($"{MethodBase.GetCurrentMethod().ReflectedType}.{MethodBase.GetCurrentMethod().Name}()");
            newLicensesImported = false;
            try
            {
                List<CmContainerInfo> licenseInfos;
                if (!CheckLicenseExtension.AreValidLicensesAvailable(out licenseInfos))
                {
                    FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
                    int productMajorPart = fileVersion.ProductMajorPart;
                    int productMinorPart = fileVersion.ProductMinorPart;

                    string productName;
                    // The product name must come from AssemblyProductAttribute; without it the
                    // method returns and imports nothing, leaving the flag false.
                    AssemblyProductAttribute productAttribute = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false).FirstOrDefault() as AssemblyProductAttribute;
                    if (productAttribute != null && !string.IsNullOrEmpty(productAttribute.Product))
                    {
                        productName = productAttribute.Product;
                    }
                    else
                    {
                        return;
                    }

                    _logger.InfoFormat("Try import License for product {0} (Version {1}.{2}", productName, productMajorPart, productMinorPart);
                    // Major and minor come from the entry assembly's file version, e.g. 5.2, and
                    // pick the licence to activate.
                    LicenseActivation.ActivateTemporaryLicense(productName, productMajorPart, productMinorPart, Assembly.GetExecutingAssembly());
                    newLicensesImported = true;
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
            }
        }

        /// <summary>
        /// Keeps each endpoint's current WebServiceUrl.
        /// </summary>
        internal static bool UpdateServices()
        {
            return UpdateServices(null);
        }

        /// <summary>
        /// Returns true when every step finishes; errors from the endpoint rewrite or the system
        /// settings update are logged and rethrown, while stop, start, certificate and backup
        /// failures are only logged by their helpers.
        /// </summary>
        internal static bool UpdateServices(string webServiceUrl)
        {
            try
            {
                _logger.Info("Update certificates and services...");
                // Same naming rule as RestartService, e.g. a product version 5.2 gives "<product>
                // Server 5.2".
                string localServiceName = $"{ProductInfo.ProductName} Server {ProductInfo.ProductVersion.Major}.{ProductInfo.ProductVersion.Minor}";
                string fullyQualifiedDomainName;
                if (!CertService.TryGetFullyQualifiedDomainName(out fullyQualifiedDomainName))
                {
                    // Without a resolvable domain name the bare machine name becomes certificate
                    // subject and endpoint host.
                    fullyQualifiedDomainName = Environment.MachineName;
                }

                _logger.InfoFormat("new FullyQualifiedDomainName = {0}", fullyQualifiedDomainName);

                // The service is stopped before its configuration files are backed up and
                // rewritten, and started again only after all changes.
                StopService(localServiceName);
                // Runs before the endpoint rewrite, which points every endpoint at a
                // LocalMachine\My certificate found by this subject name.
                EnsureCertificateExists(fullyQualifiedDomainName);
                // The copies are made before UpdateServiceEndpoints writes the new settings.
                BackupEndpointConfigurations();
                UpdateServiceEndpoints(webServiceUrl, fullyQualifiedDomainName);
                SystemInitializingService.UpdateComputerSystemSettings(false, webServiceUrl);
                StartService(localServiceName);
                _logger.InfoFormat("Update certificates and services done.");
                return true;
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
                throw;
            }
        }

        /// <summary>
        /// For each endpoint configuration, moves certificate lookup, base address and SQL data
        /// source to the current host and saves it. Windows logins are remapped only for endpoints
        /// whose database was found on this machine. Once every endpoint is done, client
        /// user.config files are rewritten from the old-to-new address map.
        /// </summary>
        private static void UpdateServiceEndpoints(string webServiceUrl, string fullyQualifiedDomainName)
        {
            IEnumerable<EndpointInformation> endpointInformations = EndpointInformationService.GetWebServiceConfigurations();
            // Local SQL instance names are looked up once and reused for every endpoint.
            IEnumerable<string> sqlServers = DatabaseComponent.DatabaseManagement.DatabaseActions.FindLocalSqlServer();
            // Caches per login domain whether it resolved, so each domain is queried once across
            // all endpoints and users.
            Dictionary<string, bool> areLoginDomainsValid = new Dictionary<string, bool>();
            // Old base address to new one; if two endpoints had the same old address, the later
            // one wins.
            Dictionary<string, string> baseAdressMapping = new Dictionary<string, string>();
            foreach (EndpointInformation endpointInformation in endpointInformations)
            {
                string oldBaseAddress = endpointInformation.BaseAddress;
                // A null URL leaves the endpoint's stored WebServiceUrl unchanged.
                if (webServiceUrl != null)
                {
                    endpointInformation.WebServiceUrl = webServiceUrl;
                }

                // These four values make the service select its certificate from LocalMachine\My
                // by subject name equal to the host name.
                endpointInformation.StoreLocation = $"{StoreLocation.LocalMachine}";
                endpointInformation.StoreName = $"{StoreName.My}";
                endpointInformation.FindValue = fullyQualifiedDomainName;
                endpointInformation.X509FindType = $"{X509FindType.FindBySubjectName}";
                endpointInformation.HasUserNameAuthenticationEndpoint = true;
                UriBuilder uriBuilder = new UriBuilder();
                uriBuilder.Host = fullyQualifiedDomainName;
                uriBuilder.Port = 7000;
                uriBuilder.Path = $"{ProductNameAbbreviation.Replace(" ", "_")}/{ProductInfo.ProductVersion.Major}.{ProductInfo.ProductVersion.Minor}/{endpointInformation.ServiceIdentifier}";

                endpointInformation.BaseAddress = uriBuilder.Uri.ToString();
                // Keyed by the address read before the rewrite, so client files that still hold it
                // can be matched later.
                baseAdressMapping[oldBaseAddress] = endpointInformation.BaseAddress;
                bool isLocalServer;
                // Rewrites the data source to this machine when the database is local and reports
                // whether it was, which decides the login remap below.
                endpointInformation.ConnectionString = GetUpdatedConnectionString(endpointInformation, sqlServers, out isLocalServer).ToString();

                // Persists the changed endpoint without creating a database.
                AdministrationService.UpdateWindowsIdentificationWebServiceConfiguration(endpointInformation, AdministrationService.DbCreationMode.None, string.Empty);

                if (isLocalServer)
                {
                    UpdateWinUserLogins(endpointInformation, areLoginDomainsValid);
                }
            }

            UpdateWinClientUserConfig(baseAdressMapping);
        }

        private static void UpdateWinUserLogins(EndpointInformation endpointInformation, Dictionary<string, bool> areLoginDomainsValid)
        {
            try
            {
                using (SqlConnection localConnection = new SqlConnection(endpointInformation.ConnectionString))
                {
                    localConnection.Open();
                    using (var localSqlSession = new SqlSession(localConnection))
                    {
                        using (SqlCommand sqlCommand = new SqlCommand())
                        {
                            sqlCommand.CommandText = $"Select DatabaseUserID, [Login] from DatabaseUser;";
                            sqlCommand.CommandType = System.Data.CommandType.Text;
                            sqlCommand.Connection = localSqlSession.SqlConnection;
                            sqlCommand.Transaction = localSqlSession.SqlTransaction;
                            // All logins are read into memory first, because the connection can't
                            // run the UPDATE commands while the reader is still open.
                            var windowsUserLogins = new Dictionary<long, string>();
                            using (var result = sqlCommand.ExecuteReader())
                            {
                                while (result.Read())
                                {
                                    long databaseUserID = result.GetInt64(0);
                                    string login = result.GetString(1);
                                    // Only "prefix\name" entries are Windows logins; other logins
                                    // are never touched.
                                    if (login.Contains(@"\"))
                                    {
                                        windowsUserLogins.Add(databaseUserID, login);
                                    }
                                }

                                result.Close();
                            }

                            foreach (var windowsUserLogin in windowsUserLogins)
                            {
                                // Index 0 is the machine or domain prefix, index 1 the account
                                // name.
                                string[] splitted = windowsUserLogin.Value.Split('\\');
                                bool domainUsed = false;
                                // On a cache hit domainUsed takes the stored result, so a prefix
                                // that failed to resolve earlier is treated as unused.
                                if (!areLoginDomainsValid.TryGetValue(splitted[0], out domainUsed))
                                {
                                    try
                                    {
                                        if (Environment.MachineName.Equals(splitted[0], StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            areLoginDomainsValid.Add(Environment.MachineName, true);
                                            domainUsed = true;
                                        }
                                        else
                                        {
                                            // Domain.GetDomain throws when the domain can't be
                                            // contacted; the catch then records the prefix as
                                            // invalid.
                                            domainUsed = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, splitted[0])) != null;
                                            areLoginDomainsValid.Add(splitted[0], true);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        areLoginDomainsValid.Add(splitted[0], false);
                                    }
                                }

                                if (!domainUsed)
                                {
                                    // The account name is looked up in the local machine's user
                                    // store, and the login is left alone if no such local user
                                    // exists.
                                    using (PrincipalContext context = new PrincipalContext(ContextType.Machine))
                                    {
                                        if (UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, splitted[1]) == null)
                                        {
                                            continue;
                                        }
                                    }

                                    string newLogin = $@"{Environment.MachineName}\{splitted[1]}";
                                    // The case-insensitive compare skips the UPDATE when the login
                                    // already names this machine.
                                    if (!newLogin.Equals(windowsUserLogin.Value, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        using (SqlCommand sqlCommandUpdate = new SqlCommand())
                                        {
                                            sqlCommandUpdate.CommandText = "Update DatabaseUser set [Login] = @login where DatabaseUserID = @databaseUserID;";
                                            sqlCommandUpdate.Parameters.AddWithValue("@login", newLogin);
                                            sqlCommandUpdate.Parameters.AddWithValue("@databaseUserID", windowsUserLogin.Key);
                                            sqlCommandUpdate.CommandType = System.Data.CommandType.Text;
                                            sqlCommandUpdate.Connection = localSqlSession.SqlConnection;
                                            sqlCommandUpdate.Transaction = localSqlSession.SqlTransaction;
                                            sqlCommandUpdate.ExecuteNonQuery();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    localConnection.Close();
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
            }
        }

        /// <summary>
        /// Moves the data source to this machine when it points at a default instance or at a named
        /// instance that also exists locally. Example: "OLDPC\SQLEXPRESS" with "NEWPC\SQLEXPRESS"
        /// in the local list becomes "NEWPC\SQLEXPRESS" and isLocalServer is true. A named instance
        /// not found locally leaves the string unchanged and the flag false.
        /// </summary>
        private static SqlConnectionStringBuilder GetUpdatedConnectionString(EndpointInformation endpointInformation, IEnumerable<string> localSqlServers, out bool isLocalServer)
        {
            SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder(endpointInformation.ConnectionString);
            isLocalServer = false;
            if (sqlConnectionStringBuilder.DataSource.Contains(@"\"))
            {
                string[] splitted = sqlConnectionStringBuilder.DataSource.Split('\\');
                foreach (string localSqlServer in localSqlServers)
                {
                    // Only the instance name is compared, so an instance of the same name on any
                    // listed local server counts as a match.
                    if (localSqlServer.EndsWith($@"\{splitted[1]}"))
                    {
                        sqlConnectionStringBuilder.DataSource = $@"{Environment.MachineName}\{splitted[1]}";
                        isLocalServer = true;
                        break;
                    }
                }
            }
            else
            {
                // A data source without an instance part is always taken as a default instance on
                // this machine.
                sqlConnectionStringBuilder.DataSource = Environment.MachineName;
                isLocalServer = true;
            }

            return sqlConnectionStringBuilder;
        }

        /// <summary>
        /// Walks the per-user settings folders under %AppData% (company folder, then
        /// "&lt;exe&gt;.exe_*" folders, then one folder per version), loads each user.config and
        /// replaces every EndpointBaseAddress found among the old addresses with its new value.
        /// Only the current user's profile is searched.
        /// </summary>
        private static void UpdateWinClientUserConfig(Dictionary<string, string> baseAdressMapping)
        {
            string appdata = Environment.GetEnvironmentVariable("AppData");
            if (!string.IsNullOrEmpty(appdata))
            {
                DirectoryInfo companyRoot = new DirectoryInfo(Path.Combine(appdata, "ixteVo_GmbH"));
                if (companyRoot.Exists)
                {
                    // Spaces in the product name become underscores and "Productline" becomes
                    // "ProductlineClient", so the pattern matches the client executable's settings
                    // folders.
                    foreach (DirectoryInfo productVersionRoot in companyRoot.GetDirectories($"{ProductInfo.ProductName.Replace(" ", "_").Replace("Productline", "ProductlineClient")}.exe_*"))
                    {
                        foreach (DirectoryInfo configVersionRoot in productVersionRoot.GetDirectories())
                        {
                            string configFile = Path.Combine(configVersionRoot.FullName, "user.config");
                            if (File.Exists(configFile))
                            {
                                // Failures while loading, matching or saving are ignored per file,
                                // so other config files are still processed.
                                try
                                {
                                    XmlDocument userConfig = new XmlDocument();
                                    // With no resolver, external entities and DTDs named in the
                                    // file are not fetched while loading.
                                    userConfig.XmlResolver = null;
                                    userConfig.Load(configFile);
                                    bool hasChanges = false;
                                    // Each child of configuration/ServicesGroup is a settings
                                    // group that may carry an EndpointBaseAddress attribute.
                                    foreach (XmlNode settingsGroup in userConfig.SelectSingleNode("configuration/ServicesGroup").ChildNodes.OfType<XmlNode>())
                                    {
                                        var endpointBaseAddressAttribute = settingsGroup.Attributes["EndpointBaseAddress"];
                                        if (endpointBaseAddressAttribute != null && baseAdressMapping.Keys.Any(adress => endpointBaseAddressAttribute.Value.Equals(adress, StringComparison.InvariantCultureIgnoreCase)))
                                        {
                                            endpointBaseAddressAttribute.Value = baseAdressMapping[endpointBaseAddressAttribute.Value];
                                            hasChanges = true;
                                        }
                                    }

                                    // The file is rewritten only when at least one address
                                    // changed.
                                    if (hasChanges)
                                    {
                                        userConfig.Save(configFile);
                                    }

                                    userConfig = null;
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Short form used as the first path segment of endpoint base addresses. A fixed set of
        /// product names map to short codes; any other name is returned unchanged.
        /// </summary>
        private static string ProductNameAbbreviation
        {
            get
            {
                string result = ProductInfo.ProductName;
                if (result == "in-STEP RED")
                    result = "isRED";
                else if (result == "objectiF RM")
                    result = "oRM";
                else if (result == "objectiF RPM")
                    result = "oRPM";
                else if (result == "objectiF BA")
                    result = "oBA";
                else if (result == "Productline")
                    result = "PL";
                return result;
            }
        }

        /// <summary>
        /// Copies every top-level *.config file in the service configuration folder into a new
        /// subfolder named with the current time down to milliseconds. Errors are logged, not
        /// thrown, so the update goes on even without a backup.
        /// </summary>
        private static void BackupEndpointConfigurations()
        {
            try
            {
                string serviceConfigurationsPath = EndpointInformationService.GetServiceConfigurationsPath();
                if (Directory.Exists(serviceConfigurationsPath))
                {
                    string backupPath = Path.Combine(serviceConfigurationsPath, DateTime.Now.ToString("Backup_yyyy-MM-dd_hh-mm-ss_fff", CultureInfo.InvariantCulture));
                    if (!Directory.Exists(backupPath))
                    {
                        Directory.CreateDirectory(backupPath);
                    }

                    DirectoryInfo serviceConfigurationDirectory = new DirectoryInfo(serviceConfigurationsPath);
                    foreach (FileInfo file in serviceConfigurationDirectory.GetFiles("*.config"))
                    {
                        file.CopyTo(Path.Combine(backupPath, file.Name));
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
            }
        }

        /// <summary>
        /// Creates a self-signed certificate for the given subject only when no valid one exists;
        /// errors are logged and the caller carries on.
        /// </summary>
        internal static void EnsureCertificateExists(string fullyQualifiedDomainName)
        {
            try
            {
                if (!CertService.DoesValidCertExist(fullyQualifiedDomainName))
                {
                    _logger.InfoFormat("Creating certificate for subjectName={0} ...", fullyQualifiedDomainName);
                    CertService.CreateSelfSignedCertificate(fullyQualifiedDomainName);
                }
                else
                {
                    _logger.InfoFormat("Valid certificate for subjectName={0} already exists.", fullyQualifiedDomainName);
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
            }
        }

        /// <summary>
        /// Starts the named service only if it is installed and not running; a missing service is a
        /// no-op and errors are only logged.
        /// </summary>
        internal static void StartService(string serviceName)
        {
            try
            {
                _logger.InfoFormat("Starting service '{0}'...", serviceName);
                ServiceController localService = ServiceControllerService.GetService(serviceName);
                if (localService != null && !ServiceControllerService.IsServiceRunning(localService))
                {
                    ServiceControllerService.StartService(localService);
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
            }
        }

        /// <summary>
        /// Stops the named service only if it is installed and running; errors are only logged, so
        /// callers go on with the service possibly still running.
        /// </summary>
        internal static void StopService(string serviceName)
        {
            try
            {
                _logger.InfoFormat("Stopping service '{0}'...", serviceName);
                ServiceController localService = ServiceControllerService.GetService(serviceName);
                if (localService != null && ServiceControllerService.IsServiceRunning(localService))
                {
                    ServiceControllerService.StopService(localService);
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message, exception);
            }
        }

        /// <summary>
        /// Stops and then starts the service using the same "&lt;product&gt; Server
        /// &lt;major&gt;.&lt;minor&gt;" name as UpdateServices.
        /// </summary>
        internal static void RestartService()
        {
            string localServiceName = $"{ProductInfo.ProductName} Server {ProductInfo.ProductVersion.Major}.{ProductInfo.ProductVersion.Minor}";
            StopService(localServiceName);
            StartService(localServiceName);
        }

        /// <summary>
        /// Asks the user to install the licence runtime when no parseable version is registered, or
        /// to update it when the registered version is below the configured minimum. Only a Yes
        /// answer launches the setup; No and Cancel just return. Errors go to Trace, not the
        /// log4net logger.
        /// </summary>
        public static void CheckWibuCodeMeterRuntime()
        {
            try
            {
                RegistryKey codeMeterLicenseRuntimeRegistry = Registry.LocalMachine.OpenSubKey(CODE_METER_RUNTIME_VERSION_REGISTRY_KEY);
                string currentCodeMeterRuntimeVersionText = string.Empty;

                if (codeMeterLicenseRuntimeRegistry != null)
                {
                    object runtimeVersion = codeMeterLicenseRuntimeRegistry.GetValue("RuntimeVersion");
                    if (runtimeVersion != null)
                    {
                        currentCodeMeterRuntimeVersionText = runtimeVersion.ToString();
                    }
                }

                Version currentCodeMeterRuntimeVersion;
                // An empty or unparseable RuntimeVersion counts as "not installed", and the update
                // check below is skipped.
                if (string.IsNullOrEmpty(currentCodeMeterRuntimeVersionText) || !Version.TryParse(currentCodeMeterRuntimeVersionText, out currentCodeMeterRuntimeVersion))
                {
                    string confirmQuestion = LocalizationManager.Instance.Localize("ServiceManagerWindow_CodeMeterInstall_ConfirmQuestion", true, false) as string;
                    // A result beginning with "@" is treated as a missing resource and replaced by
                    // the English text.
                    if (confirmQuestion.StartsWith("@"))
                    {
                        confirmQuestion = "No CodeMeter Runtime installed. It is required for licensing. Do you want to install the CodeMeter Runtime?";
                    }

                    string confirmCaption = LocalizationManager.Instance.Localize("ServiceManagerWindow_CodeMeterInstall_ConfirmCaption", true, false) as string;
                    if (confirmCaption.StartsWith("@"))
                    {
                        confirmCaption = "No CodeMeter Runtime installed";
                    }
                    if (MessageBox.Show(confirmQuestion, confirmCaption, MessageBoxButton.YesNoCancel, MessageBoxImage.Information) == MessageBoxResult.Yes)
                    {
                        InstallCodemeterRuntime();
                    }

                    return;
                }

                // Get the minimum version required
                string minCodeMeterRuntimeVersionText = string.Empty;
                try
                {
                    AppSettingsReader settingsReader = new AppSettingsReader();
                    // GetValue throws when the key is absent, which leaves the text empty and
                    // accepts any installed version.
                    minCodeMeterRuntimeVersionText = (string)settingsReader.GetValue(MINIMUM_CODE_METER_RUNTIME_VERSION_KEY, typeof(string));
                }
                catch
                {
                    // Do nothing, we don't need to report any issue
                }

                // No version configured -> just accept the current version
                if (string.IsNullOrEmpty(minCodeMeterRuntimeVersionText))
                {
                    return;
                }

                // Get the actually configured version number
                Version minCodeMeterRuntimeVersion;
                // An unparseable minimum is ignored instead of blocking the user.
                if (!Version.TryParse(minCodeMeterRuntimeVersionText, out minCodeMeterRuntimeVersion))
                {
                    return;
                }

                // The version is already higher so no update necessary
                if (currentCodeMeterRuntimeVersion >= minCodeMeterRuntimeVersion)
                {
                    return;
                }

                string confirmQuestionUpdate = LocalizationManager.Instance.Localize("ServiceManagerWindow_CodeMeterUpdate_ConfirmQuestion", true, false) as string;
                if (confirmQuestionUpdate.StartsWith("@"))
                {
                    confirmQuestionUpdate = "Your CodeMeter Runtime is not up to date. Do you want to install a newer CodeMeter Runtime?";
                }

                string confirmCaptionUpdate = LocalizationManager.Instance.Localize("ServiceManagerWindow_CodeMeterUpdate_ConfirmCaption", true, false) as string;
                if (confirmCaptionUpdate.StartsWith("@"))
                {
                    confirmCaptionUpdate = "CodeMeter Runtime not up to date";
                }
                if (MessageBox.Show(confirmQuestionUpdate, confirmCaptionUpdate, MessageBoxButton.YesNoCancel, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    InstallCodemeterRuntime();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Launches the bundled setup matching the OS bitness and returns without waiting for it to
        /// finish; any failure to start it is ignored.
        /// </summary>
        private static void InstallCodemeterRuntime()
        {
            try
            {
                // Resolves to "<base directory>\<relative path>\<setup file>", the 64-bit setup on
                // a 64-bit OS and the 32-bit one otherwise.
                var codeMeterSetupPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                                      CODE_METER_SETUP_RELATIVE_PATH,
                                                      (Environment.Is64BitOperatingSystem ? X64_CODE_METER_SETUP : X86_CODE_METER_SETUP));

                System.Diagnostics.Process.Start(codeMeterSetupPath);
            }
            catch (Exception)
            {
                // do nothing, the code meter setup location might be wrong
            }
        }
    }

    /// <summary>
    /// log4net pattern converter that writes the company-name constant into log output.
    /// </summary>
    public class CompanyNameConverter : log4net.Util.PatternConverter
    {

        protected override void Convert(TextWriter writer, object state)
        {
            string result = Constants.MSBuild.SETTINGS.COMPANY_NAME;
            writer.Write(result);
        }
    }

    /// <summary>
    /// Writes the ProductName from the file version of the assembly this class lives in, read again
    /// on each call.
    /// </summary>
    public class ProductNameConverter : log4net.Util.PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            string result = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
            writer.Write(result);
        }
    }

    /// <summary>
    /// Writes the product version as "major.minor", e.g. 5.2, from the file version of this
    /// assembly.
    /// </summary>
    public class ReleaseVersionConverter : log4net.Util.PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            string result = string.Format("{0}.{1}",fileVersion.ProductMajorPart, fileVersion.ProductMinorPart);
            writer.Write(result);
        }
    }
}
