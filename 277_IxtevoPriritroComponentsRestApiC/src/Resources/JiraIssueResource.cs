/*
 * Wraps the issue endpoint: reading, editing, creating and deleting issues, reading edit and
 * create metadata, listing and running transitions, and uploading attachments. Each method builds
 * a query through the base class's CreateQuery from a request method, an optional sub path, query
 * arguments and a body, then executes it. Optional list arguments are sent as comma-joined values
 * and are left out when null or empty. For on-premise servers, create metadata comes from one
 * request when the major version is below 9. Otherwise it is assembled page by page from
 * per-project and per-issue-type endpoints.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
	public class JiraIssueResource : JiraResourceBase
	{
		internal JiraIssueResource(JiraConnection connection)
			: base(connection)
		{
		}

		public override string Path => $"api/{ApiVersion}/issue";

        public JiraIssue GetIssue(string issueIdOrKey, IEnumerable<string> fields = null, IEnumerable<string> expand = null, IEnumerable<string> properties = null)
        {
            var httpArguments = new Dictionary<string, string>();

			// For example, fields summary and status are sent as fields=summary,status; an empty
			// list adds no argument at all.
			if (fields != null && fields.Any())
				httpArguments.Add("fields", string.Join(",", fields));

			if (expand != null && expand.Any())
                httpArguments.Add("expand", string.Join(",", expand));

			if (properties != null && properties.Any())
                httpArguments.Add("properties", string.Join(",", properties));

			var query = CreateQuery(JiraRequestMethod.GET, issueIdOrKey, httpArguments);
			var issue = query.Execute<JiraIssue>();
            return issue;
        }

		public void EditIssue(string issueIdOrKey, JiraIssueUpdate issueUpdate)
		{
			var query = CreateQuery(JiraRequestMethod.PUT, issueIdOrKey, content: issueUpdate);
			query.Execute();
		}

		public void DeleteIssue(string issueIdOrKey, bool deleteSubtasks)
		{
			// bool.ToString gives True or False with a capital first letter, and that is the value
			// sent for deleteSubtasks.
			var query = CreateQuery(JiraRequestMethod.DELETE, issueIdOrKey, new Dictionary<string, string> { { "deleteSubtasks", deleteSubtasks.ToString() } });
			query.Execute();
		}

		public JiraEditMeta GetEditIssueMeta(string issueIdOrKey)
		{
			var query = CreateQuery(JiraRequestMethod.GET, $"{issueIdOrKey}/editmeta");
			var editMeta = query.Execute<JiraEditMeta>();
			return editMeta;
		}

		public JiraCreateMeta GetCreateMeta(IEnumerable<string> projectIds = null, IEnumerable<string> projectKeys = null, IEnumerable<string> issuetypeIds = null,
			IEnumerable<string> issuetypeNames = null, bool expandFields = false)
		{
			var httpArguments = new Dictionary<string, string>();

			if (projectIds != null && projectIds.Any())
				httpArguments.Add("projectIds", string.Join(",", projectIds));

			if (projectKeys != null && projectKeys.Any())
				httpArguments.Add("projectKeys", string.Join(",", projectKeys));

			if (issuetypeIds != null && issuetypeIds.Any())
				httpArguments.Add("issuetypeIds", string.Join(",", issuetypeIds));

			if (issuetypeNames != null && issuetypeNames.Any())
				httpArguments.Add("issuetypeNames", string.Join(",", issuetypeNames));

			// Asks the server to include the field definitions under each project's issue types in
			// the same reply.
			if (expandFields)
				httpArguments.Add("expand", "projects.issuetypes.fields");

			var query = CreateQuery(JiraRequestMethod.GET, "createmeta", httpArguments);
			var editMeta = query.Execute<JiraCreateMeta>();
			return editMeta;
		}

		public JiraCreateMeta GetCreateMetaForOnPremise(string projectId)
		{
			// The server version is read first. An empty version list, or a first number below 9
			// such as 8, takes the single-request path with fields expanded.
			var serverInfoResource = new JiraServerInfoResource(Connection);
			var serverInfo = serverInfoResource.GetServerInfo();
			if (!serverInfo.VersionNumbers.Any() || serverInfo.VersionNumbers[0] < 9)
			{
				return GetCreateMeta(new[] { projectId }, null, null, null, expandFields: true);
			}

			// Otherwise the result is built locally: one project carrying only the given id, whose
			// issue types come from a paged request. Each issue type then gets its fields from its
			// own paged request.
			var createMeta = new JiraCreateMeta();
			var project = new JiraProject { Id = projectId };
			createMeta.Projects = new List<JiraProject> { project };
			project.IssueTypes = GetIssueTypesFromCreateMetaProject(projectId);
			foreach (var issueType in project.IssueTypes)
			{
				issueType.Fields = GetJiraFieldMetaFromCreateMetaIssueType(projectId, issueType.Id);
			}
			return createMeta;
		}

		/// <summary>
		/// Pages through createmeta/{projectId}/issuetypes, asking for 50 at a time with the paging
		/// arguments written into the sub path. The next start is the StartAt plus MaxResults that
		/// the page reports, so a server that caps pages at 20 goes 0, 20, 40. The loop ends only
		/// when a page reports IsLast.
		/// </summary>
		private List<JiraIssueType> GetIssueTypesFromCreateMetaProject(string projectId)
		{
			List<JiraIssueType> list = new List<JiraIssueType>();
			bool lastPage;
			var startAt = 0;
			var maxResults = 50;
			do
			{
				var query = CreateQuery(JiraRequestMethod.GET, $"createmeta/{projectId}/issuetypes?startAt={startAt}&maxResults={maxResults}");
				var page = query.Execute<JiraCreateMetaProject>();
				list.AddRange(page.Values);
				lastPage = page.IsLast;
				startAt = page.StartAt + page.MaxResults;
			} while (!lastPage);

			return list;
		}

		/// <summary>
		/// Pages through the fields of one issue type in the same way as the issue-type loop, then
		/// keys the result by FieldIdentifier.
		/// </summary>
		private IDictionary<string, JiraFieldMeta> GetJiraFieldMetaFromCreateMetaIssueType(string projectId, string issueTypeId)
		{
			List<JiraFieldMeta> list = new List<JiraFieldMeta>();
			bool lastPage;
			var startAt = 0;
			var maxResults = 50;
			do
			{
				var query = CreateQuery(JiraRequestMethod.GET, $"createmeta/{projectId}/issuetypes/{issueTypeId}?startAt={startAt}&maxResults={maxResults}");
				var page = query.Execute<JiraCreateMetaIssueType>();
				list.AddRange(page.Values);
				lastPage = page.IsLast;
				startAt = page.StartAt + page.MaxResults;
			} while (!lastPage);

			// ToDictionary throws if two fields share a FieldIdentifier or if one of them is null.
			return list.ToDictionary(fieldMeta => fieldMeta.FieldIdentifier);
		}

		public JiraTransitionsMeta GetTransitions(string issueIdOrKey)
		{
			var query = CreateQuery(JiraRequestMethod.GET, $"{issueIdOrKey}/transitions");
			var editMeta = query.Execute<JiraTransitionsMeta>();
			return editMeta;
		}

		public void DoTransition(string issueIdOrKey, JiraIssueUpdate transition=null)
		{
			var query = CreateQuery(JiraRequestMethod.POST, $"{issueIdOrKey}/transitions", content: transition);
			// The reply is deserialized as JiraTransitionsMeta but not returned.
			var editMeta = query.Execute<JiraTransitionsMeta>();
		}

		public JiraIssue CreateIssue(JiraIssueUpdate issueUpdate = null)
		{
			// With no sub path, this POSTs to the issue path itself; a null issueUpdate leaves
			// Content unset, because CreateQuery assigns only non-null content.
			var query = CreateQuery(JiraRequestMethod.POST, content : issueUpdate);
			var issue = query.Execute<JiraIssue>();
			return issue;
		}

		public IEnumerable<JiraAttachment> AddJiraAttachment(string issueIdOrKey, string fileName, Stream content)
		{
			var query = CreateQuery(JiraRequestMethod.POST, $"{issueIdOrKey}/attachments");
			// Sends the stream as a multipart POST under the given file name and returns the
			// attachment records from the reply.
			return query.ExecuteMultipartPost<IEnumerable<JiraAttachment>>(content, fileName);
		}
    }
}
