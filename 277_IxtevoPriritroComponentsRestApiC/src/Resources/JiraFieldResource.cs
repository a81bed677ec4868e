/*
 * Lists the fields known to the server. It sends a GET to the field endpoint of the API version
 * chosen by the base class and deserializes the reply as a list of JiraField.
 */
using System.Collections.Generic;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    public class JiraFieldResource : JiraResourceBase
    {
        internal JiraFieldResource(JiraConnection connection)
            :base(connection)
        {
        }

        public override string Path => $"api/{ApiVersion}/field";

        public IEnumerable<JiraField> GetFields()
        {
            var query = CreateQuery();

            var fields = query.Execute<List<JiraField>>();
            return fields;
        }
    }
}
