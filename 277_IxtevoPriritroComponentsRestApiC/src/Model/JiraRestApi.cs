using System.Security;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Enums;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// Entry point of the interface: one connection to a server and its resources.
    /// </summary>
    public class JiraRestApi
    {
        private readonly JiraConnection _connection;

        public JiraRestApi(string serverUrl, string user, SecureString password, JiraAuthorizationKind authorizationKind)
        {
            _connection = new JiraConnection(serverUrl, user, password, authorizationKind);
            Issue = new JiraIssueResource(_connection);
            Project = new JiraProjectResource(_connection);
            Search = new JiraSearchResource(_connection);
            User = new JiraMyselfResource(_connection);
            JiraPriorities = new JiraPrioritiesResource(_connection);
            LinkIssue = new JiraIssueLinkResource(_connection);
            LinkIssueType = new JiraIssueLinkTypeResource(_connection);
            JiraAttachment = new JiraAttachmentResource(_connection);
            Field = new JiraFieldResource(_connection);
            IssueType = new JiraIssueTypeResource(_connection);
            ServerInfo = new JiraServerInfoResource(_connection);
        }

        public JiraAuthorizationKind JiraAuthorizationKind => _connection.AuthorizationKind;

        /// <summary>
        /// Basic sign-in (user and API token) is the cloud's; a server or data center signs in with a bearer token.
        /// </summary>
        public bool IsCloud => _connection.AuthorizationKind == JiraAuthorizationKind.Basic;

        public JiraIssueResource Issue { get; }
        public JiraProjectResource Project { get; }
        public JiraSearchResource Search { get; }
        public JiraMyselfResource User { get; }
        public JiraPrioritiesResource JiraPriorities { get; }
        public JiraIssueLinkResource LinkIssue { get; }
        public JiraIssueLinkTypeResource LinkIssueType { get; }
        public JiraAttachmentResource JiraAttachment { get; }
        public JiraFieldResource Field { get; }
        public JiraIssueTypeResource IssueType { get; }
        public JiraServerInfoResource ServerInfo { get; }

        /// <summary>
        /// The value of the Authorization header this connection sends.
        /// </summary>
        public string GetAuthorizationWithCredentialsFromConnection()
        {
            return _connection.GetAuthorizationWithCredentials();
        }
    }
}
