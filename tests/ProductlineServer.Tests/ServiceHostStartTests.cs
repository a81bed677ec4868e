using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Npgsql;
using Persistence.Tests;
using Xunit;

namespace ProductlineServer.Tests
{
    public class ServiceHostStartTests : IClassFixture<PostgreSqlDatabase>
    {
        // Past the licence check: the server starts its service hosts only once RiaServiceState.CheckLicense
        // has passed, and the test enters at ProductlineService's start of one host.
        [DatabaseFact]
        public void AServiceHostsStartRunsTheComponentInitializersTheServersFoldersHold()
        {
            // The server's own build output, beside the test's: <root>/065_…/bin/<Configuration>/net48.
            var testDirectory = new DirectoryInfo(Path.GetDirectoryName(typeof(ServiceHostStartTests).Assembly.Location));
            string serverDirectory = Path.Combine(testDirectory.Parent.Parent.Parent.Parent.Parent.FullName, "065_IxtevoObjectifComponentsServiceC", "bin", testDirectory.Parent.Name, testDirectory.Name);
            string serviceIdentifier = "ServiceHostStartTest" + Guid.NewGuid().ToString("N");
            string thirdParties = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), serviceIdentifier)).FullName;
            string configurationFile = null;

            // As mono-service sets up the server's domain: the folder, without a closing separator.
            var setup = new AppDomainSetup
            {
                ApplicationBase = serverDirectory,
                ConfigurationFile = Path.Combine(serverDirectory, "ProductlineServer.exe.config")
            };
            AppDomain serverDomain = AppDomain.CreateDomain("ProductlineServer", null, setup);
            try
            {
                var starter = (ServiceHostStarter)serverDomain.CreateInstanceFromAndUnwrap(typeof(ServiceHostStarter).Assembly.Location, typeof(ServiceHostStarter).FullName);
                configurationFile = WriteServiceConfiguration(starter.GetServiceConfigurationsPath(), serviceIdentifier, serverDirectory, thirdParties);

                // 009's MailNotificationInitializer, in the server's folder, saw the configuration's
                // mail server and started the mail digest thread, which set up the digest timer.
                Assert.True(starter.StartServiceHostAndWaitForMailDigestTimer(serviceIdentifier, TimeSpan.FromSeconds(10)));
            }
            finally
            {
                AppDomain.Unload(serverDomain);
                if (configurationFile != null)
                {
                    File.Delete(configurationFile);
                }
                Directory.Delete(thirdParties, true);
            }
        }

        /// <summary>
        /// A service configuration in the folder the server reads: the PostgreSQL database, the
        /// folders its assembly loader searches (as the server's own configuration names them, the
        /// third-party folder holding the PostgreSQL driver the server's folder lacks), a mail server
        /// on this machine and the service host's base address.
        /// </summary>
        private static string WriteServiceConfiguration(string folder, string serviceIdentifier, string serverDirectory, string thirdParties)
        {
            string testDirectory = Path.GetDirectoryName(typeof(ServiceHostStartTests).Assembly.Location);
            foreach (string name in new[] { "Npgsql" }.Concat(typeof(NpgsqlConnection).Assembly.GetReferencedAssemblies().Select(a => a.Name)))
            {
                if (File.Exists(Path.Combine(testDirectory, name + ".dll")) && !File.Exists(Path.Combine(serverDirectory, name + ".dll")))
                {
                    File.Copy(Path.Combine(testDirectory, name + ".dll"), Path.Combine(thirdParties, name + ".dll"));
                }
            }

            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, serviceIdentifier + ".config");
            XNamespace nh = "urn:nhibernate-configuration-2.2";
            new XElement("configuration",
                new XElement("configSections",
                    new XElement("section", new XAttribute("name", "hibernate-configuration"), new XAttribute("type", "NHibernate.Cfg.ConfigurationSectionHandler, NHibernate"))),
                new XElement(nh + "hibernate-configuration",
                    new XElement(nh + "session-factory",
                        new XElement(nh + "property", new XAttribute("name", "dialect"), "NHibernate.Dialect.PostgreSQL83Dialect"),
                        new XElement(nh + "property", new XAttribute("name", "connection.driver_class"), "NHibernate.Driver.NpgsqlDriver"),
                        new XElement(nh + "property", new XAttribute("name", "connection.connection_string"), PostgreSqlDatabase.ConnectionString))),
                new XElement("appSettings",
                    Setting("RelativeApplicationPath", ""),
                    Setting("3rdPartyAssemblyPaths", thirdParties),
                    Setting("ComponentRelativePaths", "Objectif/Components"),
                    Setting("CoreComponentAssemblyPaths", "Objectif/Components/CoreComponent;Objectif/Components/BackstageComponent;Objectif/Components/WorkspaceComponent;Objectif/Components/DiagramComponent"),
                    Setting("MailServer", "localhost")),
                new XElement("system.serviceModel",
                    new XElement("services",
                        new XElement("service", new XAttribute("name", "Ixtevo.RiaFramework.RiaWebService.RiaWebService"),
                            new XElement("host",
                                new XElement("baseAddresses",
                                    new XElement("add", new XAttribute("baseAddress", "http://localhost:7000/" + serviceIdentifier)))))))).Save(file);
            return file;
        }

        private static XElement Setting(string key, string value)
        {
            return new XElement("add", new XAttribute("key", key), new XAttribute("value", value));
        }
    }

    /// <summary>
    /// In the server's domain: ProductlineService.StartServiceHost's steps for one service
    /// configuration, up to the service host's initialization.
    /// </summary>
    public class ServiceHostStarter : MarshalByRefObject
    {
        public string GetServiceConfigurationsPath()
        {
            return EndpointInformationService.GetServiceConfigurationsPath();
        }

        public bool StartServiceHostAndWaitForMailDigestTimer(string serviceIdentifier, TimeSpan timeout)
        {
            // As ServiceRunner.Main begins.
            new AssemblyLoaderInitializer().InitializeAssemblyLoader();

            string configurationFile = Path.Combine(EndpointInformationService.GetServiceConfigurationsPath(), serviceIdentifier + "." + ProductlineService.CONFIG_FILE_EXTENSION);
            EndpointInformation endpointInformation = EndpointInformationService.GetWebServiceConfigurations(new[] { configurationFile }).Single();
            Type extensionManager = typeof(ProductlineService).Assembly.GetType("Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension.ServiceExtensionManager", true);
            Invoke(extensionManager, "InvokeOnServiceStartUp", endpointInformation);

            // BuildAppDomain as written, but with the server's folder as the domain's base: under Mono a
            // new domain without one takes the default domain's, the server's under mono-service and the
            // test host's here.
            AppDomain serviceDomain = AppDomain.CreateDomain(serviceIdentifier, AppDomain.CurrentDomain.Evidence, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = configurationFile
            });
            try
            {
                Invoke(typeof(ProductlineService), "InitializeAssemblyLoader", serviceDomain);
                object host = Invoke(typeof(ProductlineService), "BuildServiceHostInstanceProxy", serviceDomain);
                var serviceHostDomain = (ServiceHostDomain)serviceDomain.CreateInstanceFromAndUnwrap(typeof(ServiceHostDomain).Assembly.Location, typeof(ServiceHostDomain).FullName);
                try
                {
                    Invoke(typeof(ProductlineService), "InitWebServiceHost", host);
                }
                catch (FileNotFoundException exception) when (exception.FileName.StartsWith("PresentationFramework,"))
                {
                    // Mono has no WPF: RiaWebServiceHost.Init stops at its localization manager's WPF Application; the test enters just after it.
                    serviceHostDomain.InitAfterLocalizationManager();
                }
                return serviceHostDomain.WaitForMailDigestTimer(timeout);
            }
            finally
            {
                AppDomain.Unload(serviceDomain);
            }
        }

        private static object Invoke(Type type, string method, object argument)
        {
            try
            {
                return type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic, null, new[] { argument.GetType() }, null).Invoke(null, new[] { argument });
            }
            catch (TargetInvocationException exception)
            {
                throw exception.InnerException;
            }
        }
    }

    /// <summary>
    /// In the service host's domain.
    /// </summary>
    public class ServiceHostDomain : MarshalByRefObject
    {
        /// <summary>
        /// RiaWebServiceHost.Init after its localization manager, as written there; WpfRenderDispatcher's
        /// render thread is left out, Mono's WindowsBase lacks the Dispatcher.Invoke it calls.
        /// </summary>
        public void InitAfterLocalizationManager()
        {
            MethodInfo initializeDatabase = typeof(RiaWebServiceHost).GetMethod("InitializeDatabase", BindingFlags.Static | BindingFlags.NonPublic);
            EntityService.ConnectedToDataBase += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), initializeDatabase);

            new AssemblyLoadingForcer().StartForceInitialize();

            CurrentEndpoint.Init();

            RiaService.AllowedNumberOfAllocatedTotalClientLicenses =
                CurrentEndpoint.AllowedNumberOfAllocatedTotalClientLicenses;
            RiaService.AllowedNumberOfAllocatedFloatingClientLicenses =
                CurrentEndpoint.AllowedNumberOfAllocatedFloatingClientLicenses;
            RiaService.AllowedNumberOfAllocatedNamedUserClientLicenses =
                CurrentEndpoint.AllowedNumberOfAllocatedNamedUserClientLicenses;

            ComponentInitializer.InitializeComponents();
        }

        public bool WaitForMailDigestTimer(TimeSpan timeout)
        {
            FieldInfo timerField = Type.GetType("Ixtevo.Objectif.Components.CoreComponent.MailNotificationService.MailNotificationInitializer, MailNotificationService", true)
                .GetField("_intervalTimer", BindingFlags.Static | BindingFlags.NonPublic);
            DateTime end = DateTime.Now + timeout;
            do
            {
                var timer = (System.Timers.Timer)timerField.GetValue(null);
                if (timer != null && timer.Enabled)
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            while (DateTime.Now < end);
            return false;
        }
    }
}
