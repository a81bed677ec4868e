/*
 * Reads projects through the project endpoint. GetAllProjects lists them, with optional expand
 * values and a recent count sent as query arguments. GetAllStatuses reads the statuses of one
 * project, grouped by issue type.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    public class JiraProjectResource : JiraResourceBase
    {
        internal JiraProjectResource(JiraConnection connection)
            : base(connection)
        {
        }

        public override string Path => $"api/{ApiVersion}/project";

        public IEnumerable<JiraProject> GetAllProjects(IEnumerable<string> expand = null, int? recent = null)
        {
            var httpArguments = new Dictionary<string, string>();
            
            // For example, expand values description and lead are sent as expand=description,lead;
            // null or empty adds nothing.
            if (expand != null && expand.Any())
                httpArguments.Add("expand", string.Join(",", expand));

            // A recent value of 5 is sent as recent=5; null leaves the argument out.
            if (recent != null)
                httpArguments.Add("recent", recent.ToString());

            var query = CreateQuery(JiraRequestMethod.GET,null, httpArguments);

            var projectList = query.Execute<List<JiraProject>>();
            return projectList;
        }

        public IEnumerable<JiraIssueTypeWithStatus> GetAllStatuses(string projektKey)
        {
            // The project key goes into the sub path followed by /statuses.
            var query = CreateQuery(JiraRequestMethod.GET, $"{projektKey}/statuses");

            var projectList = query.Execute<List<JiraIssueTypeWithStatus>>();
            return projectList;
        }
    }
}
