/*
 * Runs as a Windows service that hosts each configured web service inside its own AppDomain.
 * OnStart starts the starter service host and hands the rest to a background thread. That thread
 * waits for a license or CodeMeter, loads server extensions, then starts every autostart host or
 * arms a 10-second retry timer. StartServiceHost builds a domain from the service's .config file,
 * sets up assembly resolution and the host proxy inside it, and registers it in _serviceHosts
 * under _serviceHostsLockObject. It may also launch Node.js extension and WebRTC processes tracked
 * by port; stopping reverses these steps per host.
 */
using System;
using MSBuild = Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.RiaFramework.RiaRevisionControl;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    public class ProductlineService : ServiceBase
    {
        public const String DebuggingServiceName = "ixteVo Productline Debugging Service";
        public const string CODE_METER_SERVICE_NAME = "CodeMeter.exe";

        private const String SERVICE_CONFIGURATIONS_FOLDER = "ServiceConfigurations";
        public const String CONFIG_FILE_EXTENSION = "config";

        private static readonly Object _serviceHostsLockObject = new Object();
        /// <summary>
        /// Running hosts keyed by ServiceIdentifier. Adds, removes and clears happen only while
        /// _serviceHostsLockObject is held, and a key present here makes StartServiceHost refuse a
        /// second start.
        /// </summary>
        private static readonly Dictionary<string, RunningServiceHost> _serviceHosts =
            new Dictionary<string, RunningServiceHost>();

        /// <summary>
        /// Node.js extension server processes keyed by port, so at most one process is tracked per
        /// port even when several hosts name the same port.
        /// </summary>
        private static readonly ConcurrentDictionary<int, Process> _runningExtensionHosts =
            new ConcurrentDictionary<int, Process>();

        public static readonly ConcurrentDictionary<int, Process> _runningWebRTCHosts =
            new ConcurrentDictionary<int, Process>();

        private static readonly ServiceStarterServiceHost _serviceStarterServiceHost = new ServiceStarterServiceHost();
        private static readonly ILog _logger = LogManager.GetLogger(typeof (ProductlineService));

        /// <summary>
        /// Filled lazily by ServiceConfigurationsPath; null or empty means the path has not been
        /// obtained yet.
        /// </summary>
        private static String _serviceConfigurationsPath = null;

        private static Timer _retryStartServiceHostsTimer;
        /// <summary>
        /// Retry budget for the 10-second timer: 30 ticks, about five minutes, after which the
        /// timer disposes itself.
        /// </summary>
        private static int _connectRetriesLeft = 30;

        #region Properties

        internal static string ServiceConfigurationsPath
        {
            get
            {
                // An empty result is not kept, so the lookup is repeated on every read until it
                // returns a path.
                if (String.IsNullOrEmpty(_serviceConfigurationsPath))
                {
                    _serviceConfigurationsPath = EndpointInformationService.GetServiceConfigurationsPath();
                }
                return _serviceConfigurationsPath;
            }
        }
        #endregion Properties

        protected override void OnStart(string[] args)
        {
            try
            {
                Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.High;
            }
            catch
            {
            }

            _logger.Info("Starting administration service.");
            // Started synchronously, so the starter host is running before the slow initialization
            // begins.
            _serviceStarterServiceHost.Start();

            _logger.Info("Starting deployment service.");

            // License checks can sleep for minutes, so they run on a background thread and OnStart
            // returns without waiting.
            var thread = new Thread(InitService) {Name = "ServiceInitializerThread", IsBackground = true};
            thread.Start();
        }

        private void InitService()
        {
            if (SystemInitializingService.HasSystemChanged())
            {
                _logger.Info("System Uuid has changed. The services may need to be reconfigured.");
            }

            using (var codeMeterServiceController = new ServiceController(CODE_METER_SERVICE_NAME))
            {
                ServiceControllerStatus? state = null;
                try
                {
                    // Stays null when the service cannot be queried; null is later treated like
                    // Running.
                    state = codeMeterServiceController.Status;
                    _logger.InfoFormat("CodeMeter service state: {0}", state);
                }
                // Where no service control manager exists (Mono), ServiceController throws
                // NotImplementedException: there is no CodeMeter service either.
                catch (Exception exception) when (exception is InvalidOperationException || exception is NotImplementedException)
                {
                    _logger.Warn("CodeMeter service not found. " + exception.Message);
                }
                // A CodeMeter service that exists but is not running gets 6 attempts with
                // 30-second pauses between them, up to 150 seconds of waiting. A missing or
                // running service gets a single attempt.
                var maxRetryCount = (state != null && state != ServiceControllerStatus.Running) ? 6 : 1;

                while (maxRetryCount > 0)
                {
                    try
                    {
                        // The loop stops early once the license check passes or CodeMeter reports
                        // Running. An exception counts as a failed attempt.
                        var codeMeterServiceRunning = codeMeterServiceController.Status == ServiceControllerStatus.Running;

                        if (RiaServiceState.CheckLicense())
                        {
                            break;
                        }
                        if (codeMeterServiceRunning)
                        {
                            break;
                        }
                    }
                    catch (Exception exception)
                    {
                        _logger.Warn("Check License failed.", exception);
                    }

                    maxRetryCount--;
                    if (maxRetryCount > 0)
                    {
                        _logger.Info("Retrying in 30 seconds...");
                        Thread.Sleep(TimeSpan.FromSeconds(30));
                    }
                }

                _logger.Info("Loading service extensions");
                // Extensions are loaded and notified before any host starts, whether or not the
                // license check succeeded.
                Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension
                    .ServiceExtensionManager.Init();
                ServiceExtensionManager.InvokeOnServerStartUp();

                // Decided from the state read before the retry loop. With no CodeMeter service or
                // a running one, plus a valid license, hosts start now; otherwise the timer
                // retries in the background.
                if ((state == null || state == ServiceControllerStatus.Running)
                    && RiaServiceState.CheckLicense())
                {
                    StartAllAutostartServiceHosts();
                }
                else
                {
                    // The first retry fires 10 seconds from now, then every 10 seconds until
                    // RetryStartServiceHosts disposes the timer.
                    Interlocked.Exchange(ref _retryStartServiceHostsTimer, new Timer(
                        RetryStartServiceHosts, this, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10))); // at 10 seconds intervals
                }
            }
            // Reached on both paths, so extensions hear that the server started even while host
            // startup is still deferred to the timer.
            ServiceExtensionManager.InvokeOnServerStarted();
            ServerDiagnostics.Start();
        }

        /// <summary>
        /// Each tick spends one retry. Hosts start only when CodeMeter reports Running and the
        /// license check passes; unlike InitService, a null status does not count here. With 30
        /// retries, the 31st tick disposes the timer without starting anything.
        /// </summary>
        private static void RetryStartServiceHosts(Object instance)
        {
            if (_connectRetriesLeft == 0)
            {
                _retryStartServiceHostsTimer.Dispose();
                Interlocked.Exchange<Timer>(ref _retryStartServiceHostsTimer, null);
                return;
            }

            Interlocked.Decrement(ref _connectRetriesLeft);

            var codeMeterServiceController = new ServiceController(CODE_METER_SERVICE_NAME);

            ServiceControllerStatus? codeMeterServiceStatus = null;
            try
            {
                codeMeterServiceStatus = codeMeterServiceController.Status;
            }
            catch (Exception exception) when (exception is InvalidOperationException || exception is NotImplementedException)
            {
            }

            if (codeMeterServiceStatus == ServiceControllerStatus.Running)
            {
                if (RiaServiceState.CheckLicense())
                {
                    _retryStartServiceHostsTimer.Dispose();
                    Interlocked.Exchange<Timer>(ref _retryStartServiceHostsTimer, null);
                    StartAllAutostartServiceHosts();
                }
            }
        }

        private static void StartAllAutostartServiceHosts()
        {
            var webServiceConfigurations = EndpointInformationService.GetWebServiceConfigurations();

            // Starts hosts concurrently. StartAutoStartServiceHost logs each failure itself, so
            // one bad configuration does not make Parallel.ForEach throw and abandon the rest.
            Parallel.ForEach(webServiceConfigurations, StartAutoStartServiceHost);
        }

        private static void StartAutoStartServiceHost(EndpointInformation endpointInformation)
        {
            try
            {
                // Configurations without AutoStart are skipped; they can still be started by name.
                if (endpointInformation.AutoStart)
                {
                    StartServiceHost(endpointInformation);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        public static void StartServiceHost(String serviceName)
        {
            // The file name is the service name plus the extension, e.g. "Sales" becomes
            // "Sales.config" in the configurations folder. If no configuration comes back, nothing
            // is started.
            var serviceConfigurationFile = Path.Combine(ServiceConfigurationsPath,
                                            String.Format("{0}.{1}", serviceName, CONFIG_FILE_EXTENSION));
            var webServiceConfiguration =
                EndpointInformationService.GetWebServiceConfigurations(new[] { serviceConfigurationFile }).FirstOrDefault();
            if (webServiceConfiguration != null)
            {
                StartServiceHost(webServiceConfiguration);
            }
        }

        public static void StartServiceHost(EndpointInformation endpointInformation)
        {
            if (endpointInformation == null)
                throw new ArgumentNullException("endpointInformation");
            // This first check fails fast, before a domain is built. It is repeated below because
            // the lock is released during the slow setup, and a concurrent call for the same
            // identifier can also pass it.
            lock (_serviceHostsLockObject)
            {
                if (_serviceHosts.ContainsKey(endpointInformation.ServiceIdentifier))
                    throw new Exception("_MESSAGE_|ServiceIsAlreadyRunning");
            }

            _logger.InfoFormat("Starting service '{0}'.", endpointInformation.ServiceIdentifier);
            ServiceExtensionManager.InvokeOnServiceStartUp(endpointInformation);

            AppDomain appDomain = null;
            RiaWebServiceHost host = null;
            try
            {
                //we need a new AppDomain for each Service, because of room.static() in ribo
                //RiaServices should not use different configs in one process
                appDomain = BuildAppDomain(endpointInformation.ServiceIdentifier);
                // Order matters: resolve handlers are attached in the new domain before the host
                // type is created there, and Init runs before Start.
                InitializeAssemblyLoader(appDomain);
                host = BuildServiceHostInstanceProxy(appDomain);

                InitWebServiceHost(host);
                host.Start();

                lock (_serviceHostsLockObject)
                {
                    // Second check under the lock. Throwing here lands in the catch below, which
                    // stops the just-started host and unloads its domain.
                    if (_serviceHosts.ContainsKey(endpointInformation.ServiceIdentifier))
                        throw new Exception("_MESSAGE_|ServiceIsAlreadyRunning");
                    _serviceHosts.Add(endpointInformation.ServiceIdentifier,
                        new RunningServiceHost(appDomain, endpointInformation, host));
                }

                // Extension server failures are swallowed, so the host still counts as started
                // without it.
                if (endpointInformation.IsExtensionServerEnabled)
                {
                    try
                    {
                        NodeJs.ObjectifExtensionService.StartService(endpointInformation, _runningExtensionHosts);
                    }
                    catch { }
                }

                // Starts only when collaboration is not disabled and both WebRTC and SignalR are
                // enabled; failures are swallowed the same way.
                if (!endpointInformation.AreCollaborationFeaturesDisabled
                    && endpointInformation.IsWebRTCServerEnabled
                    && endpointInformation.IsSignalRServerEnabled)
                {
                    try
                    {
                        NodeJs.ObjectifWebRTCService.StartService(endpointInformation, _runningWebRTCHosts);
                    }
                    catch { }
                }

                ServiceStarterService.OnServiceStarted(endpointInformation.ServiceIdentifier);
                ServiceExtensionManager.InvokeOnServiceStarted(endpointInformation);
            }
            catch (Exception ex)
            {
                _logger.Error(String.Format("Starting service '{0}' failed.", endpointInformation.ServiceIdentifier), ex);
                // Cleanup runs in reverse order of creation, each step in its own try, so a
                // failing Stop still lets the domain unload.
                if (host != null)
                {
                    try
                    {
                        host.Stop();
                    }
                    catch { }
                }
                if (appDomain != null)
                {
                    try
                    {
                        AppDomain.Unload(appDomain);
                    }
                    catch { }
                }
                // Unwraps at most two levels before reporting and rethrowing.
                // TypeInitializationException(TargetInvocationException(X)) yields X, and
                // TypeInitializationException(Y) yields Y. Anything else is reported by its own
                // message and rethrown as is.
                var typeInitializationException = ex as TypeInitializationException;

                if (typeInitializationException != null && typeInitializationException.InnerException != null)
                {
                    var targetInvocationException = typeInitializationException.InnerException as TargetInvocationException;

                    if (targetInvocationException != null && targetInvocationException.InnerException != null)
                    {
                        ServiceStarterService.OnServiceException(endpointInformation.ServiceIdentifier,
                            targetInvocationException.InnerException.Message);
                        throw targetInvocationException.InnerException;
                    }

                    ServiceStarterService.OnServiceException(endpointInformation.ServiceIdentifier,
                        typeInitializationException.InnerException.Message);
                    throw typeInitializationException.InnerException;
                }

                ServiceStarterService.OnServiceException(endpointInformation.ServiceIdentifier, ex.Message);
                throw;
            }
        }

        private static void InitWebServiceHost(RiaWebServiceHost host)
        {
            try
            {
                // Reads EnableRevisionControlAttribute from the executing assembly and, when
                // RevisionsEnabled is true, switches on revision handling before Init. If the
                // attribute is absent, the null result throws here; that error is logged and
                // rethrown, so StartServiceHost cleans up.
                if (((EnableRevisionControlAttribute)
                    Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(EnableRevisionControlAttribute)))
                    .RevisionsEnabled)
                {
                    host.EnableRevisionHandling();
                }
                host.Init();
            }
            catch (Exception ex)
            {
                _logger.ErrorFormat("Init WebService failed. {0} {1}", ex.Message, ex.InnerException != null ? ex.InnerException.Message : String.Empty);
                throw;
            }
        }

        /// <summary>
        /// Finds the configuration folder of the nearest older version under
        /// CommonApplicationData\&lt;company&gt;\&lt;product&gt;, whose version folders are named
        /// "major.minor". Example: for product 5.2 it checks 5.1 and 5.0, then 4.65535, 4.65534 and
        /// so on down to 0.0. The first existing folder gives &lt;folder&gt;\ServiceConfigurations
        /// and true; if none exists, path stays empty and the result is false. If the product
        /// folder itself is missing, Directory.GetDirectories throws to the caller.
        /// </summary>
        public static Boolean TryGetPreviousVersionServiceConfigurationsPath(out String path)
        {
            path = String.Empty;

            var pathToSpecialFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            var productName = fileVersionInfo.ProductName;
            var companyName = MSBuild.SETTINGS.COMPANY_NAME;

            var errorPath = Path.Combine(pathToSpecialFolder, companyName, productName);
            var availablePaths = Directory.GetDirectories(errorPath);
            var minorPart = fileVersionInfo.ProductMinorPart;
            var majorPart = fileVersionInfo.ProductMajorPart;

            // Starts one version below the current one; a minor of 0 rolls back to the previous
            // major at 65535.
            minorPart--;
            if (minorPart < 0)
            {
                majorPart--;
                minorPart = UInt16.MaxValue;
            }

            // Stops once the major drops below 0; for a current version of 0.0 the loop never
            // runs.
            while (minorPart >= 0 && majorPart >= 0)
            {
                // Exact string match against the full paths from GetDirectories, which begin with
                // errorPath.
                if (availablePaths.Contains(Path.Combine(errorPath, String.Format("{0}.{1}", majorPart, minorPart))))
                {
                    path = Path.Combine(errorPath,
                        String.Format("{0}.{1}", majorPart, minorPart),
                        ProductlineService.SERVICE_CONFIGURATIONS_FOLDER);
                    break;
                }

                minorPart--;

                if (minorPart < 0)
                {
                    majorPart--;
                    minorPart = UInt16.MaxValue;
                }
            }

            return !String.IsNullOrEmpty(path);
        }

        private static RiaWebServiceHost BuildServiceHostInstanceProxy(AppDomain appDomain)
        {
            // Creates RiaWebServiceHost inside the service domain and returns the unwrapped
            // reference, through which Init, Start and Stop are called from this domain.
            return (RiaWebServiceHost) appDomain.CreateInstanceAndUnwrap(
                    typeof (RiaWebServiceHost).Assembly.FullName, typeof (RiaWebServiceHost).FullName);
        }

        private static void InitializeAssemblyLoader(AppDomain appDomain)
        {

            // AssemblyLoaderInitializer derives from MarshalByRefObject, so the instance lives in
            // the target domain, and the call below attaches handlers and search paths there
            // rather than here.
            var assemblyLoader =
                (AssemblyLoaderInitializer) appDomain.CreateInstanceAndUnwrap(typeof (AssemblyLoaderInitializer).Assembly.FullName,
                    typeof (AssemblyLoaderInitializer).FullName);

            assemblyLoader.InitializeAssemblyLoader();
        }

        private static AppDomain BuildAppDomain(string serviceName)
        {
            string serviceConfigurationFile = Path.Combine(EndpointInformationService.GetServiceConfigurationsPath(),
                                                           String.Format("{0}.{1}", serviceName,
                                                                         CONFIG_FILE_EXTENSION));
            // The service's .config becomes the domain's configuration file, so configuration
            // reads inside that domain, such as AppSettingsReader, see that service's settings.
            var appDomainSetup = new AppDomainSetup { ConfigurationFile = serviceConfigurationFile};
            var evidence = AppDomain.CurrentDomain.Evidence;
            // The domain's friendly name is the service identifier, which StopServiceHost relies
            // on when it removes the entry by FriendlyName. Evidence is taken from the current
            // domain.
            var serviceAppDomain = AppDomain.CreateDomain(serviceName, evidence, appDomainSetup);
            serviceAppDomain.UnhandledException += AppDomainOnUnhandledException;
            return serviceAppDomain;
        }

        private static void AppDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            _logger.Fatal(unhandledExceptionEventArgs.ExceptionObject);
        }

        protected override void OnStop()
        {
            _logger.Info("Stopping starter service.");
            // Order: the starter host stops first, then every running host, then extensions are
            // told the server stopped.
            _serviceStarterServiceHost.Stop();

            _logger.Info("Stopping administration service.");

            lock (_serviceHostsLockObject)
            {
                // A copy is needed because StopServiceHost removes each entry from _serviceHosts
                // during this loop, and enumerating the live collection would throw.
                foreach (var serviceHost in _serviceHosts.Values.ToList()) // ToList to avoid lazyness
                {
                    try
                    {
                        StopServiceHost(serviceHost);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Clears entries that stayed behind when stopping failed before their removal, so
                // the dictionary is empty afterwards.
                _serviceHosts.Clear();
            }
            ServiceExtensionManager.InvokeOnServerStop();
        }

        /// <summary>
        /// Start and Stop run the same paths as OnStart and OnStop for callers outside
        /// ServiceBase.Run.
        /// </summary>
        public void Start()
        {
            OnStart(new string[] {});
        }

        public void Stop()
        {
            OnStop();
        }

        public static void StopServiceHost(string riaServiceName)
        {
            // Holding the lock also covers the private overload, which reads and removes
            // _serviceHosts entries. An unknown name throws.
            lock (_serviceHostsLockObject)
            {
                RunningServiceHost serviceHost;
                if (!_serviceHosts.TryGetValue(riaServiceName, out serviceHost))
                    throw new Exception(String.Format("ServiceHost '{0}' not found.", riaServiceName));

                StopServiceHost(serviceHost);
            }
        }

        /// <summary>
        /// Expects the caller to hold _serviceHostsLockObject. Steps: notify extensions, kill
        /// Node.js processes no other local host still uses, notify the starter service, stop the
        /// host, unload the domain in the background, remove the entry. The process kills, the
        /// starter notification and Stop each sit in their own try; other failures are logged, not
        /// thrown.
        /// </summary>
        private static void StopServiceHost(RunningServiceHost serviceHost)
        {
            try
            {
                _logger.InfoFormat("Stopping service '{0}'.", serviceHost.AppDomain.FriendlyName);

                ServiceExtensionManager.InvokeOnServiceStop(serviceHost.EndpointInformation);

                //kill the nodejsextensionserver process
                try
                {
                    // This host is still in _serviceHosts here, hence the identifier check.
                    // Example: local hosts A and B both use extension port 3000; stopping A leaves
                    // the process running, and stopping B then removes and kills it. The WebRTC
                    // block below applies the same rule to WebRTCServerPort.
                    if (serviceHost.EndpointInformation.IsExtensionServerEnabled &&
                        serviceHost.EndpointInformation.IsLocalServer &&
                        !String.IsNullOrEmpty(serviceHost.EndpointInformation.ExtensionServerUrl) &&
                        serviceHost.EndpointInformation.ExtensionServerPort > 0 &&
                        !_serviceHosts.Values.Any(
                        host => host.EndpointInformation.IsLocalServer &&
                                host.EndpointInformation.ExtensionServerPort == serviceHost.EndpointInformation.ExtensionServerPort &&
                                host.EndpointInformation.ServiceIdentifier != serviceHost.EndpointInformation.ServiceIdentifier) &&
                        _runningExtensionHosts.TryGetValue(serviceHost.EndpointInformation.ExtensionServerPort,
                                                           out var nodeProcess))
                    {
                        _runningExtensionHosts.TryRemove(serviceHost.EndpointInformation.ExtensionServerPort,
                                                     out var removed_nodeProcess);
                        nodeProcess.Kill();
                    }

                    //kill the nodejscollaborationserver process
                    if (serviceHost.EndpointInformation.IsWebRTCServerEnabled &&
                        serviceHost.EndpointInformation.IsLocalServer &&
                        !String.IsNullOrEmpty(serviceHost.EndpointInformation.WebRTCServerUrl) &&
                        serviceHost.EndpointInformation.WebRTCServerPort > 0 &&
                        !_serviceHosts.Values.Any(
                        host => host.EndpointInformation.IsLocalServer &&
                                host.EndpointInformation.WebRTCServerPort == serviceHost.EndpointInformation.WebRTCServerPort &&
                                host.EndpointInformation.ServiceIdentifier != serviceHost.EndpointInformation.ServiceIdentifier) &&
                        _runningWebRTCHosts.TryGetValue(serviceHost.EndpointInformation.WebRTCServerPort,
                                                           out var webRTCServerProcess))
                    {
                        _runningWebRTCHosts.TryRemove(serviceHost.EndpointInformation.WebRTCServerPort,
                                                     out var removed_webRTCServerProcess);
                        webRTCServerProcess.Kill();
                    }
                }
                catch { }

                try
                {
                    ServiceStarterService.OnServiceStopped(serviceHost.AppDomain.FriendlyName);
                }
                catch { }

                try
                {
                    if (serviceHost.RiaWebServiceHost != null)
                    {
                        serviceHost.RiaWebServiceHost.Stop();
                    }
                }
                catch { }

                // Unloading can block and retry, so it runs on a background thread, and the stop
                // and the held lock finish without waiting.
                var appDomainUnloader = new Thread(UnloadAppDomain) { IsBackground = true };
                appDomainUnloader.Start(serviceHost.AppDomain);

                // Removed by FriendlyName, which equals the ServiceIdentifier key because
                // BuildAppDomain named the domain after it.
                _serviceHosts.Remove(serviceHost.AppDomain.FriendlyName);

                ServiceExtensionManager.InvokeOnServiceStopped(serviceHost.EndpointInformation);
            }
            catch (Exception ex)
            {
                _logger.Error("Unable to stop service.", ex);
            } // hide exception to avoid pollution at the service client side
        }

        private static void UnloadAppDomain(object domain)
        {
            // The name is read first for logging; if the domain is already unloaded, reading it
            // throws and the name stays empty.
            var serviceAppDomain = domain as AppDomain;
            var friendlyName = String.Empty;
            try
            {
                friendlyName = serviceAppDomain.FriendlyName;
            }
            catch (AppDomainUnloadedException) { }
            // Retries every 30 seconds for as long as CannotUnloadAppDomainException is thrown.
            // Any other exception ends the attempts silently.
            while (serviceAppDomain != null)
            {
                try
                {
                    AppDomain.Unload(serviceAppDomain);
                    serviceAppDomain = null;
                    _logger.InfoFormat("Service-AppDomain {0} unloaded.", friendlyName);
                }
                catch (CannotUnloadAppDomainException ex)
                {
                    _logger.Warn(String.Format("Failed to unload Service-AppDomain {0}... Retrying in 30 seconds.", friendlyName), ex);
                    Thread.Sleep(TimeSpan.FromSeconds(30));
                }
                catch (Exception)
                {
                    break;
                }
            }
        }

        public static IEnumerable<String> GetRunningWebServices()
        {
            // Returns the live key collection rather than a copy, so it reflects later starts and
            // stops.
            return _serviceHosts.Keys;
        }

        /// <summary>
        /// Returns null when the service's .config cannot be opened or parsed. Otherwise it returns
        /// true or false from DbCompatibilityCheck, with message set by the check. Exceptions from
        /// the check itself are logged and rethrown.
        /// </summary>
        public static Boolean? CheckDbCompatibility(string serviceIdentifier, out string message)
        {
            message = String.Empty;
            var serviceConfigurationFilePath = Path.Combine(EndpointInformationService.GetServiceConfigurationsPath(),
                                                            String.Format("{0}.{1}", serviceIdentifier,
                                                                CONFIG_FILE_EXTENSION));

            EndpointInformation webServiceConfiguration;

            try
            {
                // Open failures reach the outer catch and are logged as errors, parse failures the
                // inner one as warnings; both return null.
                using (var fileStream = new FileStream(serviceConfigurationFilePath,
                                                       FileMode.Open,
                                                       FileAccess.Read, FileShare.Read))
                {
                    try
                    {
                        var fileContent = new XmlDocument();
                        fileContent.Load(fileStream);
                        webServiceConfiguration = ServiceConfigFileReader.GetWebServiceConfiguration(fileContent);
                        webServiceConfiguration.ServiceIdentifier = serviceIdentifier;
                    }
                    catch (Exception ex)
                    {
                        _logger.Warn(ex);
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                return null;
            }

            #region exclude problems with pooling

            try
            {
                var connectionStringBuilder = new SqlConnectionStringBuilder(webServiceConfiguration.ConnectionString);
                // A 30-second connect timeout, with pooling off, so the check opens its own
                // connection instead of reusing a pooled one.
                connectionStringBuilder.ConnectTimeout = 30;
                connectionStringBuilder.Pooling = false;

                var dbCompatibilityCheck = new DbCompatibilityCheck();
                if (dbCompatibilityCheck.IsCompatible(connectionStringBuilder.ConnectionString, out message))
                {
                    return true;
                }
                _logger.Warn(message);
                return false;
            }
            catch (Exception ex)
            {
                _logger.Warn(ex);
                throw;
            }

            #endregion exclude problems with pooling
        }

        public static void StartObjectifExtensionService(EndpointInformation endpointInformation,
                                                         out bool hasKilledProcess)
        {
            // Shares the per-port dictionary with StartServiceHost and StopServiceHost, so a
            // process started here is tracked and killed when the last local host on that port
            // stops.
            NodeJs.ObjectifExtensionService.StartService(endpointInformation, _runningExtensionHosts,
                                                         out hasKilledProcess);
        }

        public static void StartNodeJsForCollaboration(EndpointInformation endpointInformation,
                                                         out bool hasKilledProcess)
        {
            NodeJs.ObjectifWebRTCService.StartService(endpointInformation, _runningWebRTCHosts,
                                                             out hasKilledProcess);
        }

        /// <summary>
        /// Immutable record of one running host: its domain, the host reference created inside it
        /// and the configuration it started from.
        /// </summary>
        private struct RunningServiceHost
        {
            internal readonly AppDomain AppDomain;
            internal readonly RiaWebServiceHost RiaWebServiceHost;
            internal readonly EndpointInformation EndpointInformation;

            public RunningServiceHost(AppDomain appDomain, EndpointInformation endpointInformation, RiaWebServiceHost riaWebServiceHost)
            {
                AppDomain = appDomain;
                RiaWebServiceHost = riaWebServiceHost;
                EndpointInformation = endpointInformation;
            }
        }
    }
}
