/*
 * Runs the paged issue search against an HttpListener on the loopback address that stands in for
 * the REST server. A background task answers exactly two requests with two prepared JSON pages.
 * For each request it records the method, path and body, and it keeps the last Authorization
 * header. Meanwhile the test thread drains the search into a list. Afterwards the test checks the
 * issue keys, one field from each issue, the header, and that the second request asked for the
 * second page.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Enums;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources;
using Xunit;

namespace JiraInterface.Tests
{
    /// <summary>
    /// Reading all issues of a JQL search, as the Jira import does, against a server on this
    /// machine that answers page by page as the REST API does.
    /// </summary>
    public class SearchTests
    {
        [Fact]
        public void GetAllIssuesPostsTheSearchAndFollowsThePages()
        {
            // Binding a TcpListener to port 0 lets the system pick a free port. The listener is
            // stopped again at once so that the HttpListener can claim that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            // HttpListener prefixes must end in a slash; every request under /jira/ reaches this
            // listener.
            listener.Prefixes.Add($"http://127.0.0.1:{port}/jira/");
            listener.Start();
            try
            {
                // Both are written by the server task and read only after server.Wait below.
                var requests = new List<string>();
                string authorization = null;
                Task server = Task.Run(() =>
                {
                    // Each page reports total 2 and maxResults 1, so after the first page the
                    // client has to ask again at startAt 1. The second issue has no labels field.
                    string[] pages =
                    {
                        "{\"startAt\":0,\"maxResults\":1,\"total\":2,\"issues\":[{\"id\":\"10\",\"key\":\"P-1\",\"fields\":{\"summary\":\"First\",\"labels\":[\"a\",\"b\"]}}]}",
                        "{\"startAt\":1,\"maxResults\":1,\"total\":2,\"issues\":[{\"id\":\"11\",\"key\":\"P-2\",\"fields\":{\"summary\":\"Second\"}}]}"
                    };
                    foreach (string page in pages)
                    {
                        // GetContext blocks until the next request arrives, so the task serves
                        // exactly as many requests as there are pages and then ends.
                        var context = listener.GetContext();
                        authorization = context.Request.Headers["Authorization"];
                        using (var reader = new StreamReader(context.Request.InputStream))
                            requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + reader.ReadToEnd());
                        byte[] answer = Encoding.UTF8.GetBytes(page);
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                        // Closing the response completes it for the client.
                        context.Response.Close();
                    }
                });

                var token = new SecureString();
                // The token reaches the API only as a SecureString, filled one character at a
                // time.
                foreach (char c in "secret") token.AppendChar(c);
                var api = new JiraRestApi($"http://127.0.0.1:{port}/jira", "me", token, JiraAuthorizationKind.Basic);

                // ToList runs the enumeration to its end, so both pages are fetched before the
                // server task is awaited.
                var issues = api.Search.GetAllIssues("project = P").ToList();
                // Wait with a timeout returns false instead of throwing if the server task hangs,
                // so the asserts below still report what is missing.
                server.Wait(5000);

                Assert.Equal(new[] { "P-1", "P-2" }, issues.Select(i => i.Key));
                Assert.True(issues[0].Fields.TryGetDeserializedValues("labels", out IEnumerable<string> labels));
                Assert.Equal(new[] { "a", "b" }, labels);
                // A field that is absent from the JSON makes TryGetDeserializedValues return
                // false.
                Assert.False(issues[1].Fields.TryGetDeserializedValues("labels", out labels));
                // Basic authorization carries the user name and the token joined by a colon,
                // Base64-encoded.
                Assert.Equal("Basic bWU6c2VjcmV0", authorization);
                // The search is sent as a POST with the JQL in the JSON body, starting at offset
                // 0.
                Assert.StartsWith("POST /jira/rest/api/3/search {\"jql\":\"project = P\",\"startAt\":0,", requests[0]);
                Assert.Contains("\"startAt\":1,\"maxResults\":1", requests[1]);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
