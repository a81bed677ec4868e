/*
 * Calls the ServiceManager command-line handler through reflection with the console output
 * captured. It checks help, listing, reconfiguration and deletion against configuration files
 * written by the administration service. Every test writes its own configuration under a fresh
 * identifier, runs one command, inspects the file or the printed text, and deletes what it created
 * in a finally block.
 */
using System;
using System.IO;
using System.Reflection;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Xunit;

namespace ServiceManager.Tests
{
    /// <summary>
    /// Runs ServiceManager's command line as App.OnStartup hands it on (the WPF application itself
    /// can't start under Mono), against service configurations in the folder the server reads.
    /// Commands that need the server's pipe, SQL Server or the licence runtime are left out.
    /// </summary>
    public class ServiceManagerCommandLineTests
    {
        private static string Run(params string[] args)
        {
            // The handler is private and static, so it is found by name at run time; renaming it
            // breaks these tests only when they run.
            var commandlineService = Assembly.Load("ServiceManager")
                .GetType("Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.CommandlineService");
            TextWriter console = Console.Out;
            var output = new StringWriter();
            // Output is redirected for the call only and restored in finally even if the command
            // throws; an exception from Invoke arrives wrapped in TargetInvocationException.
            Console.SetOut(output);
            try
            {
                commandlineService.GetMethod("RunCommandLineCommand", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            // Everything the command printed, as one string.
            return output.ToString();
        }

        /// <summary>
        /// A service configuration as ServiceManager's create writes it (065's AdministrationService),
        /// in the folder the server reads.
        /// </summary>
        private static string WriteConfiguration(string serviceIdentifier, string baseAddress = "http://localhost:7000/Demo")
        {
            AdministrationService.CreateWindowsIdentificationWebServiceConfiguration(new EndpointInformation
            {
                ServiceIdentifier = serviceIdentifier,
                BaseAddress = baseAddress,
                ConnectionString = "Data Source=.;Initial Catalog=Demo;Integrated Security=True"
            }, AdministrationService.DbCreationMode.None, string.Empty);
            // Returns where the created file lies, for later reading and cleanup.
            return Path.Combine(EndpointInformationService.GetServiceConfigurationsPath(), serviceIdentifier + ".config");
        }

        /// <summary>
        /// The N format gives 32 hex digits with no hyphens, so each identifier is unique and
        /// usable as a file name.
        /// </summary>
        private static string NewServiceIdentifier() => "ServiceManagerTest" + Guid.NewGuid().ToString("N");

        [Fact]
        public void HelpNamesTheCommands()
        {
            string help = Run("/?");

            Assert.Contains("/list", help);
            // The help text must spell the reconfigure syntax exactly like this.
            Assert.Contains("/reconfigure ServiceEndpointName -Autostart:true/false", help);
        }

        [Fact]
        public void ListPrintsTheServicesByTheirNames()
        {
            string serviceIdentifier = NewServiceIdentifier();
            string file = WriteConfiguration(serviceIdentifier);
            try
            {
                // Each service name is printed on its own line, so the identifier followed by a
                // newline is matched.
                Assert.Contains(serviceIdentifier + Environment.NewLine, Run("/list"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ReconfigureWritesTheGivenSettingsIntoTheServicesConfiguration()
        {
            string serviceIdentifier = NewServiceIdentifier();
            string file = WriteConfiguration(serviceIdentifier);
            try
            {
                // The identifier arrives in upper case and the autostart value in quotes. The
                // command must therefore match names ignoring case and strip the quotes. The web
                // address sets WebServiceUrl, while settings not given, such as the base address,
                // keep their values.
                Run("/reconfigure", serviceIdentifier.ToUpperInvariant(), "-autostart:\"false\"", "-WebAddress:http://web.example/objectif");

                var endpointInformation = EndpointInformationService.GetWebServiceConfiguration(file);
                Assert.False(endpointInformation.AutoStart);
                Assert.Equal("http://web.example/objectif", endpointInformation.WebServiceUrl);
                Assert.Equal("http://localhost:7000/Demo", endpointInformation.BaseAddress);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ReconfigureWithAConfigFileTakesItsSettingsUnderTheServicesName()
        {
            string serviceIdentifier = NewServiceIdentifier();
            string file = WriteConfiguration(serviceIdentifier);
            string otherFile = WriteConfiguration(NewServiceIdentifier(), "http://localhost:7001/Other");
            try
            {
                // With -Config the other file's settings are written under this service's name, so
                // its base address becomes the one on port 7001.
                Run("/reconfigure", serviceIdentifier, "-Config:" + otherFile);

                var endpointInformation = EndpointInformationService.GetWebServiceConfiguration(file);
                Assert.Equal("http://localhost:7001/Other", endpointInformation.BaseAddress);
            }
            finally
            {
                File.Delete(file);
                File.Delete(otherFile);
            }
        }

        [Fact]
        public void DeleteRemovesTheServicesConfiguration()
        {
            string serviceIdentifier = NewServiceIdentifier();
            string file = WriteConfiguration(serviceIdentifier);
            try
            {
                Run("/delete", serviceIdentifier);

                // The configuration file must be gone once the command returns.
                Assert.False(File.Exists(file));
            }
            finally
            {
                // File.Delete does nothing for a file that no longer exists, so this cleanup is
                // harmless after a successful delete.
                File.Delete(file);
            }
        }
    }
}
