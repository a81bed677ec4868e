using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Xunit;

namespace ProductlineServer.Tests
{
    public class ServiceHostStartTests
    {
        // Past the licence check, ProductlineService starts a service host in a domain of the server's
        // folder with the service configuration as its configuration file, here one that ServiceManager's
        // create writes (065's AdministrationService through 228's ServiceConfigFileBuilder) for a mail
        // server on this machine.
        [Fact]
        public void AServiceHostsInitReadsTheRevisionAttributeAndItsComponentInitializersStartTheMailDigest()
        {
            var testDirectory = new DirectoryInfo(Path.GetDirectoryName(typeof(ServiceHostStartTests).Assembly.Location));
            string serverDirectory = Path.Combine(testDirectory.Parent.Parent.Parent.Parent.Parent.FullName, "065_IxtevoObjectifComponentsServiceC", "bin", testDirectory.Parent.Name, testDirectory.Name);
            string serviceIdentifier = "ServiceHostStartTest" + Guid.NewGuid().ToString("N");
            CreateServiceConfiguration(serviceIdentifier);
            string configurationFile = Path.Combine(EndpointInformationService.GetServiceConfigurationsPath(), serviceIdentifier + "." + ProductlineService.CONFIG_FILE_EXTENSION);

            AppDomain serviceDomain = AppDomain.CreateDomain("ServiceHostStartTest", null, new AppDomainSetup { ApplicationBase = serverDirectory, ConfigurationFile = configurationFile });
            try
            {
                var serviceHost = (ServiceHostDomain)serviceDomain.CreateInstanceFromAndUnwrap(typeof(ServiceHostDomain).Assembly.Location, typeof(ServiceHostDomain).FullName);

                // Mono has no WPF: RiaWebServiceHost.Init stops at its localization manager's WPF
                // Application.
                Assert.StartsWith("PresentationFramework,", serviceHost.InitWebServiceHost());
                Assert.True(serviceHost.RevisionsAreCreated());

                // Init's last step, the server's component initializer, runs here.
                serviceDomain.DoCallBack(ComponentInitializer.InitializeComponents);
                // 009's MailNotificationInitializer, in the server's folder, saw the configuration's
                // mail server and started the mail digest thread, which set up the digest timer.
                Assert.True(serviceHost.WaitForMailDigestTimer(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                AppDomain.Unload(serviceDomain);
                File.Delete(configurationFile);
            }
        }

        /// <summary>
        /// As ServiceManager's create writes it. Under Mono the test assembly's references, once
        /// resolved, hold in every domain: after another test's server domain, 065 comes from the
        /// server's folder and 228 from the test's, so the endpoint is made of the type 065's
        /// AdministrationService takes.
        /// </summary>
        private static void CreateServiceConfiguration(string serviceIdentifier)
        {
            MethodInfo create = typeof(AdministrationService).GetMethod(nameof(AdministrationService.CreateWindowsIdentificationWebServiceConfiguration));
            Type endpointType = create.GetParameters()[0].ParameterType;
            object endpoint = Activator.CreateInstance(endpointType);
            endpointType.GetField(nameof(EndpointInformation.ServiceIdentifier)).SetValue(endpoint, serviceIdentifier);
            endpointType.GetField(nameof(EndpointInformation.BaseAddress)).SetValue(endpoint, "http://localhost:7000/" + serviceIdentifier);
            endpointType.GetField(nameof(EndpointInformation.ConnectionString)).SetValue(endpoint, "Data Source=.;Initial Catalog=" + serviceIdentifier + ";Integrated Security=True");
            endpointType.GetField(nameof(EndpointInformation.MailServer)).SetValue(endpoint, "localhost");
            create.Invoke(null, new[] { endpoint, AdministrationService.DbCreationMode.None, string.Empty });
        }
    }

    /// <summary>
    /// In the service host's domain.
    /// </summary>
    public class ServiceHostDomain : MarshalByRefObject
    {
        /// <summary>
        /// ProductlineService's InitWebServiceHost on a new host, once the domain's assembly loader
        /// is set up as ProductlineService does it: the name of the assembly it stopped at missing.
        /// </summary>
        public string InitWebServiceHost()
        {
            new AssemblyLoaderInitializer().InitializeAssemblyLoader();
            try
            {
                typeof(ProductlineService).GetMethod("InitWebServiceHost", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new RiaWebServiceHost() });
                return null;
            }
            catch (TargetInvocationException exception) when (exception.InnerException is FileNotFoundException)
            {
                return ((FileNotFoundException)exception.InnerException).FileName;
            }
        }

        public bool RevisionsAreCreated()
        {
            return CreateRevisionEventHandlers.RevisionHandlingEnabled;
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
