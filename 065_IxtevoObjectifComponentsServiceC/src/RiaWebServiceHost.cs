/*
 * Hosts the RIA WCF services and prepares the process-wide state they depend on. Init runs first
 * and sets up log4net, localization, the WPF render dispatcher, assembly loading, the current
 * endpoint with its license limits, and the components. Start then opens the main service host,
 * followed by the metadata exchange and user credential hosts, and Stop closes the hosts and shuts
 * log4net down. Database caches and product data are built later, in a handler that runs each time
 * the entity service reports a database connection. Failures in Init and in opening the main host
 * are logged and rethrown, while failures of the secondary hosts are only logged.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;
using System.Threading;
using System.Windows;
using log4net;
using log4net.Config;
using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaResources;
using Ixtevo.RiaFramework.RiaWebService;
using static System.IO.Path;
using RenderService = Ixtevo.Objectif.Components.CoreComponent.CoreServices.RenderService;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    /// <summary>
    /// Inheriting the infinite-lifetime base keeps a remoting proxy to this host from
    /// lease-expiring while the services run.
    /// </summary>
    public class RiaWebServiceHost : MarshalByRefObjectWithInfiniteLifetime
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(RiaWebServiceHost));

        /// <summary>
        /// Each host field stays null until its open method assigns it, and Stop relies on those
        /// null checks.
        /// </summary>
        private ServiceHost _serviceHost;
        private ServiceHost _metaDataExchangeServiceHost;
        private ServiceHost _riaDiscoveryServiceHost;
        private ServiceHost _userCredentialServiceHost;

        /// <summary>
        /// Lets subclasses read the main host, for example to print its base addresses. It is null
        /// until OpenServiceHost has run.
        /// </summary>
        protected ServiceHost ServiceHost
        {
            get { return _serviceHost; }
        }

        public void Init()
        {
            try
            {
                // Logging is configured from the application configuration before anything else,
                // so every later step can log.
                XmlConfigurator.Configure();
                _logger.Info("Initializing service host.");

                // Registered early so that an unhandled exception during the rest of Init is also
                // logged as fatal.
                AppDomain.CurrentDomain.UnhandledException += LogUnhandeledException;

                // This creates a WPF Application, so Init has to be called on an STA thread.
                InitializeLocalizationManager();
                _logger.Info("Initializing LocalizationManager done.");

                // This only subscribes. InitializeDatabase runs later, on each ConnectedToDataBase
                // event.
                EntityService.ConnectedToDataBase += InitializeDatabase;
                RenderService.WpfRenderDispatcher.ForceInitialize();
                _logger.Info("Initializing WpfRenderDispatcher done.");

                AssemblyLoadingForcer assemblyLoadingForcer = new AssemblyLoadingForcer();
                assemblyLoadingForcer.StartForceInitialize();

                _logger.Info("Force initializing assembly loading done.");

                CurrentEndpoint.Init();
                _logger.Info("Initializing current Endpoint done.");

                // The license limits are copied from the endpoint, so CurrentEndpoint.Init has to
                // run before these assignments.
                RiaService.AllowedNumberOfAllocatedTotalClientLicenses =
                    CurrentEndpoint.AllowedNumberOfAllocatedTotalClientLicenses;
                RiaService.AllowedNumberOfAllocatedFloatingClientLicenses =
                    CurrentEndpoint.AllowedNumberOfAllocatedFloatingClientLicenses;
                RiaService.AllowedNumberOfAllocatedNamedUserClientLicenses =
                    CurrentEndpoint.AllowedNumberOfAllocatedNamedUserClientLicenses;

                // The components' initializers read the endpoint settings (mail server, SignalR).
                ComponentInitializer.InitializeComponents();
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown unchanged, so the caller still sees the
                // original exception and its stack.
                _logger.Error(ex);
                throw;
            }
        }

        public void EnableRevisionHandling()
        {
            CreateRevisionEventHandlers.EnableRevisionHandling();
        }

        /// <summary>
        /// Loads the localization resources for the current UI culture into the new WPF
        /// application's resource dictionary and installs a XAML-based LocalizationManager. If the
        /// resource folder under the application base is missing, nothing is loaded and
        /// LocalizationManager.Instance is left as it was.
        /// </summary>
        private static void InitializeLocalizationManager()
        {
            //initialize application class, must run on an STA thread
            new Application();
            //get the default current culture
            string defaultCultureName = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            //set the resources that should be loaded on startup
            DirectoryInfo localizationResourcesDirectory = new DirectoryInfo(
              Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Objectif\\Components\\ISIComponent\\Bin"));

            if (localizationResourcesDirectory.Exists)
            {
                // Application.Current exists here only because of the Application created at the
                // top of this method.
                ResourceService.ResourceLoader.LoadLocalizationResourcesFromDir(localizationResourcesDirectory, defaultCultureName, Application.Current.Resources);

                LocalizationManager.Instance = new LocalizationManager();
                LocalizationManager.Instance.LocalizationProvider = new XamlLocalizationProvider();
            }
        }

        /// <summary>
        /// Call this after Init. An error opening the main host is logged and rethrown, so a failed
        /// start reaches the caller.
        /// </summary>
        public virtual void Start()
        {
            _logger.Info("Opening service host.");

            try
            {
                OpenServiceHost();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);

                throw;
            }
        }

        private static void LogUnhandeledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception. In that case the as cast yields null and
            // only the message is logged.
            _logger.Fatal("Unhandeled exception in service host.", e.ExceptionObject as Exception);
        }

        /// <summary>
        /// The main host gets no addresses in code, so its base addresses and endpoints come
        /// entirely from the configuration file.
        /// </summary>
        protected virtual void OpenServiceHost()
        {
            Type riaWebServiceType = typeof(RiaWebService);

            // The service type is initialised with product name and version before its host is
            // created and opened.
            RiaWebService.Init(ProductInfo.ProductName, ProductInfo.ProductVersion);

            _serviceHost = new ServiceHost(riaWebServiceType);
            _serviceHost.Open();
             
            // The inner loop lists all endpoints once per base address, so with two base addresses
            // each endpoint is logged twice.
            foreach (Uri baseAddress in _serviceHost.BaseAddresses)
            {
                _logger.InfoFormat("Service host listening on base address '{0}'.", baseAddress);

                foreach (ServiceEndpoint serviceEndpoint in _serviceHost.Description.Endpoints)
                {
                    _logger.InfoFormat("Service host listening on Uri '{0}'.", serviceEndpoint.ListenUri);
                }
            }

            // These run only after the main host opened without error. Their own failures are
            // logged and swallowed, so Start still succeeds without them.
            OpenMetaDataExchangeServiceHost();
            OpenUserCredentialServiceHost();
        }

        protected virtual void OpenMetaDataExchangeServiceHost()
        {
            try
            {
                Type metaDataExchangeServiceType = typeof(RiaMetaDataExchangeService);

                RiaMetaDataExchangeService.Init(ProductInfo.ProductName, ProductInfo.ProductVersion);

                _metaDataExchangeServiceHost = new
                  ServiceHost(metaDataExchangeServiceType, GetBaseAddresses("/MetaDataExchangeService").ToArray());

                // AddDefaultEndpoints adds an endpoint for each base address, using the default
                // binding for that address's scheme.
                _metaDataExchangeServiceHost.AddDefaultEndpoints();
                _metaDataExchangeServiceHost.Open();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// Sets up a host for the discovery service at the configured base addresses plus
        /// /RiaDiscoveryService, passing the endpoint's identifier, address and authentication
        /// kinds to the service.
        /// </summary>
        protected virtual void OpenDiscoveryServiceHost()
        {
            try
            {
                Type riaDiscoveryServiceType = typeof(RiaDiscoveryService);

                RiaDiscoveryService.Init(ProductInfo.ProductName, ProductInfo.ProductVersion,
                  CurrentEndpoint.ServiceIdentifier, CurrentEndpoint.BaseAddress,
                  CurrentEndpoint.HasWindowsAuthenticationEndpoint, CurrentEndpoint.HasUserNameAuthenticationEndpoint);

                _metaDataExchangeServiceHost = new
                  ServiceHost(riaDiscoveryServiceType, GetBaseAddresses("/RiaDiscoveryService").ToArray());

                _metaDataExchangeServiceHost.AddDefaultEndpoints();

                // The discovery behavior together with the UDP discovery endpoint makes the
                // service answer WS-Discovery probes.
                _metaDataExchangeServiceHost.Description.Behaviors.Add(new ServiceDiscoveryBehavior());
                _metaDataExchangeServiceHost.AddServiceEndpoint(new UdpDiscoveryEndpoint());

                _metaDataExchangeServiceHost.Open();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        protected virtual void OpenUserCredentialServiceHost()
        {
            try
            {
                Type userCredentialServiceType = typeof(RiaUserCredentialService);
                RiaUserCredentialService.Init(new UserCredentialService());

                // No endpoints are added in code here, so the endpoints depend on what the
                // configuration supplies for this service type.
                _userCredentialServiceHost = new ServiceHost(userCredentialServiceType, GetBaseAddresses("/UserCredentialService").ToArray());

                _userCredentialServiceHost.Open();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// Builds the secondary hosts' addresses from the base addresses of every service in the
        /// exe's system.serviceModel section, appending the path by plain string joining. For
        /// example, a base address ending in /Ria becomes one ending in /Ria/UserCredentialService.
        /// The iterator is lazy, so the configuration is read only when the caller's ToArray runs.
        /// </summary>
        private static IEnumerable<Uri> GetBaseAddresses(string relativeUriPath)
        {
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            ServiceModelSectionGroup serviceModel = config.SectionGroups.OfType<ServiceModelSectionGroup>().SingleOrDefault();

            if (serviceModel == null)
            {
                // This is thrown inside the callers' try blocks, so a missing section only logs an
                // error and leaves that host unopened.
                throw new Exception("Configuration section 'system.serviceModel' is missing.");
            }

            foreach (ServiceElement service in serviceModel.Services.Services)
            {
                foreach (BaseAddressElement baseAddress in service.Host.BaseAddresses.Cast<BaseAddressElement>())
                {
                    yield return new Uri(baseAddress.BaseAddress + relativeUriPath);
                }
            }
        }

        /// <summary>
        /// Runs on each database connection. The HasItems checks load each cache only while it is
        /// present and empty, but the product-specific data is regenerated on every connection.
        /// </summary>
        private static void InitializeDatabase(object sender, EventArgs eventArgs)
        {
            // initialize AccessScope
            if (AccessScope.ElementHierarchyAccessScope != null && !AccessScope.ElementHierarchyAccessScope.HasItems)
            {
                AccessScope.ElementHierarchyAccessScope.InitCache();
            }

            // initialize ContextService
            if (RiaContextService.ElementHierarchyContextService != null && !RiaContextService.ElementHierarchyContextService.HasItems)
            {
                RiaContextService.ElementHierarchyContextService.InitCache();
            }

            //Generate the ProductSpecificData
            ProductDataGenerator.GenerateProductSpecificData(ConsumedVariationsAttribute.GetConsumedVariations());
        }

        /// <summary>
        /// Each host is closed in its own try block, so a failure on one does not leave the others
        /// open.
        /// </summary>
        public virtual void Stop()
        {
            _logger.Info("Closing service host.");

            try
            {
                if (_serviceHost != null)
                {
                    _serviceHost.Close();
                }
            }
            catch
            {
                // ignore
            }

            try
            {
                if (_metaDataExchangeServiceHost != null)
                {
                    _metaDataExchangeServiceHost.Close();
                }
            }
            catch
            {
                // ignore
            }

            try
            {
                if (_userCredentialServiceHost != null)
                {
                    _userCredentialServiceHost.Close();
                }
            }
            catch
            {
                // ignore
            }

            _logger.Info("Service host closed.");
            // Shutting log4net down last means nothing can be logged after Stop, including by a
            // later Init in the same process.
            LogManager.Shutdown();
        }
    }
}
