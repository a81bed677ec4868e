/*
 * Lists every issue type on the server. It sends a GET to the issuetype endpoint and deserializes
 * the reply as a list of JiraIssueType.
 */
using System.Collections.Generic;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    public class JiraIssueTypeResource : JiraResourceBase
    {
        internal JiraIssueTypeResource(JiraConnection connection)
            : base(connection)
        {
        }

        public override string Path => $"api/{ApiVersion}/issuetype";

        public IEnumerable<JiraIssueType> GetAllIssueTypes()
        {
            var query = CreateQuery();

            var transitions = query.Execute<List<JiraIssueType>>();
            return transitions;
        }
    }
}
