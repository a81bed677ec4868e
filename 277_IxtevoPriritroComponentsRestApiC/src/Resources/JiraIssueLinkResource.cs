/*
 * Creates and deletes links between issues through the issueLink endpoint. LinkIssues POSTs the
 * request object as the body, and DeleteIssueLink sends a DELETE with the link id as the sub path.
 */
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    public class JiraIssueLinkResource : JiraResourceBase
    {
        internal JiraIssueLinkResource(JiraConnection connection)
            : base(connection)
        {
        }

        public override string Path => $"api/{ApiVersion}/issueLink";

        public void LinkIssues(JiraLinkIssueRequest linkIssueRequest)
        {
            var query = CreateQuery(JiraRequestMethod.POST, content:linkIssueRequest);
            // The reply is deserialized as JiraLinkIssueRequest and then dropped.
            query.Execute<JiraLinkIssueRequest>();
        }

        public void DeleteIssueLink(string issueLinkId)
        {
            var query = CreateQuery(JiraRequestMethod.DELETE, issueLinkId);
            query.Execute();
        }
    }
}
