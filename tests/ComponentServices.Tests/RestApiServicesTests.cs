/*
 * Tests for the REST services and for the Git configuration row. The first class sends service and
 * operation ids through the model service factory, as a client would, against a local address
 * where nothing listens. It then checks how the Jira, Azure DevOps and GitHub services each report
 * the failed connection: as a login message, as the raw request failure, or as a failed test
 * result. The second class stores a Git configuration with a password, reads and saves its row
 * through the view-data factory, and confirms that the stored password survives.
 */
namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Http;
    using System.Net.Sockets;

    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 045 RestApiServices, reached by the service and operation ids 291 and 107 send, with the
    /// Jira, Azure DevOps and GitHub server on a port of this machine that nothing listens on.
    /// Import, export and synchronization read the project and its rights from the database and
    /// wait for it.
    /// </summary>
    public class RestApiServicesTests
    {
        /// <summary>
        /// Prefix of the services' full type names; the short service name appended to it forms the
        /// service id the factory resolves.
        /// </summary>
        private const string Services = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.";

        /// <summary>
        /// Runs one operation with no session, no context object and an empty filter list, so only
        /// the inputs reach the service.
        /// </summary>
        private static ViewData Execute(string serviceId, string operationId, params ViewData[] inputs)
        {
            return ModelServiceFactory.ExecuteCommand(null, serviceId, operationId, null, inputs, new List<Filter>());
        }

        /// <summary>
        /// Builds an http address on the loopback interface whose port is known to be free but has
        /// no listener, so any connection to it is refused.
        /// </summary>
        private static string UnreachableServer()
        {
            // Port 0 lets the operating system choose a free port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The chosen port can only be read after Start, once the listener is bound.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping the listener frees the port, so requests to it are refused instead of
            // hanging.
            listener.Stop();
            return "http://localhost:" + port;
        }

        [Fact]
        public void LoadingProjectsFromAJiraThatCannotBeReachedFailsTheLogin()
        {
            // Basic authorization with fixed credentials; the credentials never reach a server.
            var configuration = new RestApiConfigurationDialogData { Url = UnreachableServer(), Login = "user", Password = "secret", AuthorizationKind = RestApiAuthorizationKind.Basic };

            // The Jira service reports the failed connection as a plain Exception whose message is
            // a message key, not as the network error.
            var error = Assert.Throws<Exception>(() => Execute(Services + "JiraService", "LoadProjectsFromJira", configuration));
            Assert.Equal("_MESSAGE_|RestApiConfigurationDialog_LoadProjects_InvalidLogin", error.Message);
        }

        [Fact]
        public void SelectingAProjectOfAnAzureDevOpsThatCannotBeReachedFails()
        {
            // Without a scheme, as an Azure DevOps address is given: the service asks it over https.
            var configuration = new AzureRestApiConfigurationDialogData { Url = new Uri(UnreachableServer()).Authority, Password = "token" };

            // The Azure DevOps failure comes wrapped in an AggregateException.
            var error = Assert.Throws<AggregateException>(() => Execute(Services + "AzureDevOpsService", "QuerySelectAzureDevOpsProjectDialog", configuration));
            // the request's own failure, not a message made up in its place: no one listens there
            var request = Assert.IsType<HttpRequestException>(Assert.Single(error.InnerExceptions));
            // The base exception of the request error is the socket error, which must be a refused
            // connection.
            Assert.Equal(SocketError.ConnectionRefused, Assert.IsType<SocketException>(request.GetBaseException()).SocketErrorCode);
        }

        [Fact]
        public void TestingAGitHubConfigurationThatCannotBeReachedReportsTheFailure()
        {
            // The name uses the owner/repository form; the password field carries the token.
            var configuration = new GitConfigurationDialogData { Url = UnreachableServer(), Name = "owner/repository", Password = "token" };

            // The GitHub test operation does not throw. It returns the configuration with its test
            // outcome filled in.
            var result = (GitConfigurationDialogData)Execute(Services + "GitHubService", "TestGitHubApiConfiguration", configuration);
            Assert.False(result.ConfigurationTestSucceeded);
            // StartsWith, because the status may carry more text after the message key.
            Assert.StartsWith("_MESSAGE_|GitConfigurationDialog_Test_Other_Failure", result.OperationStatus);
        }
    }

    /// <summary>282's row of the Git configurations pane, read and saved through the view-data factory.</summary>
    public class GitConfigurationViewDataTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void AGitConfigurationRowCarriesNoPassword_SavingTheRowKeepsTheStoredOne()
        {
            // Creates the stereotype definitions, which the global stereotype lookup below depends
            // on.
            ProductDataGenerator.GenerateStereotypeDefinitions();

            // Only the id crosses sessions; each later session loads the entity again from the
            // database.
            EntityId configurationId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var project = new Project { Name = "Apollo", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Project)) };
                var configuration = new GitConfiguration(session) { Name = "owner/repository", Url = "https://example.org", Password = "stored-token", Project = project };
                session.Save(project);
                session.Save(configuration);
                session.Commit();
                // The id is read after the commit, once the entity has been stored.
                configurationId = EntityService.GetEntityId(session, configuration);
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var configuration = session.QueryEntity<GitConfiguration>(configurationId);
                // The row is built from the entity; the assertion below shows it leaves the
                // password empty.
                var row = ViewDataServiceFactory.QueryViewData<GitConfigurationViewData>(session, configuration);
                Assert.Null(row.Password);
                row.Name = "owner/renamed";
                // Saves the row back, with its null password and new name, into the same entity.
                ViewDataServiceFactory.UpdateViewData(session, configuration, row);
                session.Commit();
            }

            // A fresh session, so the values come from the database and not from a cached entity.
            using (var session = new RiaSession(new SessionInfo()))
            {
                var configuration = session.QueryEntity<GitConfiguration>(configurationId);
                Assert.Equal("owner/renamed", configuration.Name);
                // The null password in the row did not overwrite the stored token.
                Assert.Equal("stored-token", configuration.Password);
            }
        }
    }
}
