/*
 * Creates service configuration files through the administration service, in the folder the server
 * reads, and reads them back with the endpoint information service. The first test also opens its
 * file as a .NET configuration to inspect the WCF service model inside. Each test uses a
 * GUID-based identifier so its file name is unique, and deletes the file in a finally block.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel.Configuration;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Xunit;

namespace ServiceManager.Tests
{
    /// <summary>
    /// A service configuration as ServiceManager's create writes it (065's AdministrationService
    /// through 228's ServiceConfigFileBuilder and its templates), for a service with both endpoints.
    /// </summary>
    public class ServiceConfigurationTests
    {
        [Fact]
        public void AConfigurationCreatedWithBothEndpointsIsReadBackWithThem()
        {
            // Both endpoints are requested; the user-name one uses a certificate found by subject
            // name in the local machine's personal store.
            var created = new EndpointInformation
            {
                ServiceIdentifier = "ServiceConfigurationTest" + Guid.NewGuid().ToString("N"),
                BaseAddress = "http://localhost:7000/Demo",
                ConnectionString = "Data Source=.;Initial Catalog=Demo;Integrated Security=True",
                HasWindowsAuthenticationEndpoint = true,
                ServicePrincipalName = "HOST/server.example",
                HasUserNameAuthenticationEndpoint = true,
                StoreLocation = "LocalMachine",
                StoreName = "My",
                FindValue = "server.example",
                X509FindType = "FindBySubjectName"
            };
            // The configuration file is named after the service identifier, inside the server's
            // configurations folder.
            string file = Path.Combine(EndpointInformationService.GetServiceConfigurationsPath(), created.ServiceIdentifier + ".config");
            try
            {
                // No database is created; only the configuration file is written.
                AdministrationService.CreateWindowsIdentificationWebServiceConfiguration(created, AdministrationService.DbCreationMode.None, string.Empty);

                var read = EndpointInformationService.GetWebServiceConfiguration(file);
                Assert.True(read.HasWindowsAuthenticationEndpoint);
                Assert.True(read.HasUserNameAuthenticationEndpoint);
                Assert.Equal("HOST/server.example", read.ServicePrincipalName);
                Assert.Equal("server.example", read.FindValue);
                Assert.Equal(created.ConnectionString, read.ConnectionString);
                Assert.Equal(created.BaseAddress, read.BaseAddress);

                // As the service host's domain reads the file: the endpoints where the client calls,
                // the user-name validator, and the licence settings left empty.
                var configuration = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = file }, ConfigurationUserLevel.None);
                var serviceModel = ServiceModelSectionGroup.GetSectionGroup(configuration);
                // The service element is keyed by the web service's full type name.
                var service = serviceModel.Services.Services["Ixtevo.RiaFramework.RiaWebService.RiaWebService"];
                // Endpoint addresses are relative names in this order, Windows first and user name
                // second, so WCF resolves them against the base address.
                Assert.Equal(new[] { "windowsAuthentication", "userNameAuthentication" },
                    service.Endpoints.Cast<ServiceEndpointElement>().Select(e => e.Address.OriginalString));
                // The service's behavior configuration must hold exactly one service-credentials
                // element.
                var credentials = serviceModel.Behaviors.ServiceBehaviors[service.BehaviorConfiguration].OfType<ServiceCredentialsElement>().Single();
                // The custom validator's type name must resolve, from this process, to the server
                // extensions' UserNamePasswordValidator.
                Assert.Equal(typeof(UserNamePasswordValidator), Type.GetType(credentials.UserNameAuthentication.CustomUserNamePasswordValidatorType));
                // The firm-code licence setting is present but empty.
                Assert.Equal(string.Empty, configuration.AppSettings.Settings["ixteVoFirmCode"].Value);
            }
            finally
            {
                // Runs even when an assertion fails, so no test leaves a configuration behind for
                // the server to pick up.
                File.Delete(file);
            }
        }

        [Fact]
        public void CreatingAConfigurationThatAlreadyExistsTellsTheCaller()
        {
            var endpoint = new EndpointInformation
            {
                ServiceIdentifier = "ServiceConfigurationTest" + Guid.NewGuid().ToString("N"),
                BaseAddress = "http://localhost:7000/Demo",
                ConnectionString = "Data Source=.;Initial Catalog=Demo;Integrated Security=True"
            };
            string file = Path.Combine(EndpointInformationService.GetServiceConfigurationsPath(), endpoint.ServiceIdentifier + ".config");
            try
            {
                AdministrationService.CreateWindowsIdentificationWebServiceConfiguration(endpoint, AdministrationService.DbCreationMode.None, string.Empty);

                // A second create for the same identifier leaves the file in place and throws;
                // ThrowsAny also accepts any IOException subtype.
                Assert.ThrowsAny<IOException>(() =>
                    AdministrationService.CreateWindowsIdentificationWebServiceConfiguration(endpoint, AdministrationService.DbCreationMode.None, string.Empty));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AConfigurationSavedWithCollaborationDisabledIsReadBackDisabled()
        {
            var endpoint = new EndpointInformation
            {
                ServiceIdentifier = "ServiceConfigurationTest" + Guid.NewGuid().ToString("N"),
                BaseAddress = "http://localhost:7000/Demo",
                ConnectionString = "Data Source=.;Initial Catalog=Demo;Integrated Security=True",
                AreCollaborationFeaturesDisabled = true
            };
            string file = Path.Combine(EndpointInformationService.GetServiceConfigurationsPath(), endpoint.ServiceIdentifier + ".config");
            try
            {
                AdministrationService.CreateWindowsIdentificationWebServiceConfiguration(endpoint, AdministrationService.DbCreationMode.None, string.Empty);

                // The disabled flag survives the round trip through the written file.
                Assert.True(EndpointInformationService.GetWebServiceConfiguration(file).AreCollaborationFeaturesDisabled);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
