/*
 * Fetches the server's info with a GET on the serverInfo endpoint. JiraIssueResource reads the
 * version numbers from it to choose how to load create metadata.
 */
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    public class JiraServerInfoResource : JiraResourceBase
    {
        internal JiraServerInfoResource(JiraConnection connection)
            : base(connection)
        {
        }

        public override string Path => $"api/{ApiVersion}/serverInfo";

        public JiraServerInfo GetServerInfo()
        {
            var query = CreateQuery();
            var serverInfo = query.Execute<JiraServerInfo>();
            return serverInfo;
        }
    }
}
