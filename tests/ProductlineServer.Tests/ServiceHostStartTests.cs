using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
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
        // folder with the service configuration as its configuration file, here one naming a mail
        // server on this machine.
        [Fact]
        public void AServiceHostsInitReadsTheRevisionAttributeAndItsComponentInitializersStartTheMailDigest()
        {
            var testDirectory = new DirectoryInfo(Path.GetDirectoryName(typeof(ServiceHostStartTests).Assembly.Location));
            string serverDirectory = Path.Combine(testDirectory.Parent.Parent.Parent.Parent.Parent.FullName, "065_IxtevoObjectifComponentsServiceC", "bin", testDirectory.Parent.Name, testDirectory.Name);
            string configurationFile = Path.Combine(Path.GetTempPath(), "ServiceHostStartTest" + Guid.NewGuid().ToString("N") + ".config");
            new XElement("configuration",
                new XElement("appSettings",
                    Setting("RelativeApplicationPath", ""),
                    Setting("3rdPartyAssemblyPaths", "ThirdParties"),
                    Setting("ComponentRelativePaths", "Objectif/Components"),
                    Setting("CoreComponentAssemblyPaths", "Objectif/Components/CoreComponent;Objectif/Components/BackstageComponent;Objectif/Components/WorkspaceComponent;Objectif/Components/DiagramComponent"),
                    Setting("MailServer", "localhost"))).Save(configurationFile);

            AppDomain serviceDomain = AppDomain.CreateDomain("ServiceHostStartTest", null, new AppDomainSetup { ApplicationBase = serverDirectory, ConfigurationFile = configurationFile });
            try
            {
                var serviceHost = (ServiceHostDomain)serviceDomain.CreateInstanceFromAndUnwrap(typeof(ServiceHostDomain).Assembly.Location, typeof(ServiceHostDomain).FullName);

                // Mono has no WPF: RiaWebServiceHost.Init stops at its localization manager's WPF Application.
                Assert.StartsWith("PresentationFramework,", serviceHost.InitWebServiceHost());
                Assert.True(serviceHost.RevisionsAreCreated());

                serviceHost.InitializeComponents();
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

        private static XElement Setting(string key, string value)
        {
            return new XElement("add", new XAttribute("key", key), new XAttribute("value", value));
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

        /// <summary>The rest of RiaWebServiceHost.Init's steps that the components' initializers need, as it calls them.</summary>
        public void InitializeComponents()
        {
            CurrentEndpoint.Init();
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
