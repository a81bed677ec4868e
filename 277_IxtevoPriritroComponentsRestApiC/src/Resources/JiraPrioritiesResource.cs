/*
 * Lists the priorities defined on the server with a GET on the priority endpoint, deserializing
 * the reply as a list of JiraPriority.
 */
using System.Collections.Generic;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    public class JiraPrioritiesResource : JiraResourceBase
    {
        internal JiraPrioritiesResource(JiraConnection connection) : base(connection)
        {
        }

        public override string Path => $"api/{ApiVersion}/priority";

        public IEnumerable<JiraPriority> GetJiraPriorities()
        {
            var httpArguments = new Dictionary<string, string>();
            // The null sub path leaves SubPath unset, so the query targets the priority path
            // itself.
            var query = CreateQuery(JiraRequestMethod.GET, null, httpArguments);
            var issue = query.Execute<List<JiraPriority>>();
            return issue;
        }
    }
}
