/*
 * Reads the issue link types defined on the server with a plain GET on the issueLinkType endpoint,
 * returning the whole reply as one JiraIssueLinkTypes object.
 */
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    public class JiraIssueLinkTypeResource : JiraResourceBase
    {
        internal JiraIssueLinkTypeResource(JiraConnection connection)
            : base(connection)
        {
        }

        public override string Path => $"api/{ApiVersion}/issueLinkType";

        public JiraIssueLinkTypes GetIssueLinkTypes()
        {
            var query = CreateQuery();
            var linkTypes = query.Execute<JiraIssueLinkTypes>();
            return linkTypes;
        }
    }
}
