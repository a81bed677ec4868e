/*
 * Runs JQL searches by POSTing a search request body to the search endpoint. An extension method
 * repeats the search page by page to collect every matching issue.
 */
using System.Collections.Generic;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Communication;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources
{
    public class JiraSearchResource : JiraResourceBase
    {
        internal JiraSearchResource(JiraConnection connection)
            : base(connection)
        {
        }

        public override string Path => $"api/{ApiVersion}/search";

        public JiraSearchResults SearchUsingSearchRequest(string jql, int startAt, int maxResults, IEnumerable<string> fields = null, IEnumerable<string> expand = null)
        {
            var searchRequest = new JiraSearchRequest
            {
                Jql = jql,
                StartAt = startAt,
                MaxResults = maxResults,
                Fields = fields != null ? fields : null,
                Expand = expand
            };

            var query = CreateQuery(JiraRequestMethod.POST, content: searchRequest);
            var searchResult = query.Execute<JiraSearchResults>();
            return searchResult;
        }
    }

    public static class JiraSearchResourceExtension
    {
        /// <summary>
        /// The first request asks for int.MaxValue results, and each later step uses the page size
        /// the server reports back.
        /// </summary>
        public static IEnumerable<JiraIssue> GetAllIssues(this JiraSearchResource resource, string jql, IEnumerable<string> fields = null, IEnumerable<string> expand = null)
        {
            var issueDictionary = new Dictionary<string, JiraIssue>();

            var hasMore = true;
            var startAt = 0;
            var maxResults = int.MaxValue;

            while (hasMore)
            {
                var results = resource.SearchUsingSearchRequest(jql, startAt, maxResults, fields, expand);
                var total = results.Total;
                maxResults = results.MaxResults;
                // With a total of 120 and a reported page size of 50, the calls start at 0 and 50
                // and continue, then start at 100. There 150 is not below 120, so the loop stops.
                hasMore = startAt + maxResults < total;

                foreach (var issue in results.Issues)
                {
                    // An issue returned on more than one page is kept once, by Id, and its first
                    // copy is kept.
                    if (!issueDictionary.ContainsKey(issue.Id))
                        issueDictionary.Add(issue.Id, issue);
                }
                startAt = startAt + maxResults;
            }

            return issueDictionary.Values;
        }
    }
}
