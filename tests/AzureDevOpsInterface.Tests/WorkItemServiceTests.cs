/*
 * Checks the work item export's outgoing request by pointing the client at an HttpListener on the
 * loopback address, which answers one request. A background task accepts that request, copies its
 * method, path, content type, Authorization header and body into locals, and replies with a small
 * JSON work item. The test creates the work item on the main thread and waits for the task. Only
 * then does it compare the recorded values, so all writes to those locals happen before the reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Services;
using Xunit;

namespace AzureDevOpsInterface.Tests
{
    /// <summary>
    /// Creating a work item, as the Azure DevOps export does, against a server on this machine that
    /// records the request and answers as the REST API does.
    /// </summary>
    public class WorkItemServiceTests
    {
        [Fact]
        public void CreatingAWorkItemPostsAJsonPatchAndReadsTheAnswer()
        {
            // Binding to port 0 makes the operating system choose a free port; the listener is
            // stopped straight away so that HttpListener can take the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            // HttpListener prefixes must end with a slash, and this one receives every request
            // whose path begins with /org/.
            listener.Prefixes.Add($"http://127.0.0.1:{port}/org/");
            listener.Start();
            try
            {
                // These locals are written by the server task and read only after it has been
                // awaited.
                string method = null, url = null, contentType = null, body = null, authorization = null;
                Task server = Task.Run(() =>
                {
                    // GetContext blocks until a request arrives, so this server answers exactly
                    // one request.
                    var context = listener.GetContext();
                    method = context.Request.HttpMethod;
                    url = context.Request.Url.PathAndQuery;
                    contentType = context.Request.ContentType;
                    authorization = context.Request.Headers["Authorization"];
                    using (var reader = new StreamReader(context.Request.InputStream))
                        body = reader.ReadToEnd();
                    // The id 42 in this reply is what the test expects the created work item to
                    // carry.
                    byte[] answer = Encoding.UTF8.GetBytes("{\"id\":42,\"rev\":1,\"fields\":{\"System.Title\":\"Fix login\"}}");
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    // Closing the response ends it, which lets the client's read of the reply
                    // finish.
                    context.Response.Close();
                });

                // Create would put https:// in front; the server here speaks plain HTTP.
                var token = new SecureString();
                foreach (char c in "secret") token.AppendChar(c);
                var service = new AzureDevOpsRestApiService($"http://127.0.0.1:{port}/org", token);
                var workItem = service.WorkItemService.CreateWorkItem("proj1", "Task", "Fix login",
                    new Dictionary<string, object> { { "System.Description", "Login fails" } }, null);
                // Wait returns false after ten seconds if the task is still blocked; in that case
                // the assertions below see null locals and fail.
                server.Wait(TimeSpan.FromSeconds(10));

                Assert.Equal(42, workItem.Id);
                Assert.Equal("POST", method);
                // The work item type follows a dollar sign in the path, and the query string comes
                // after it.
                Assert.StartsWith("/org/proj1/_apis/wit/workitems/$Task?", url);
                Assert.Contains("bypassRules=true", url);
                Assert.StartsWith("application/json-patch+json", contentType);
                // Basic authentication with an empty user name: the base64 of a colon followed by
                // the token.
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(":secret")), authorization);
                // The body is a JSON Patch, with one operation per field path; the title is
                // expected there too, although it was passed apart from the field dictionary.
                Assert.Contains("\"path\":\"/fields/System.Description\"", body);
                Assert.Contains("\"path\":\"/fields/System.Title\"", body);
                Assert.Contains("\"value\":\"Fix login\"", body);
            }
            finally
            {
                // Closing in finally frees the port even when an assertion fails.
                listener.Close();
            }
        }
    }
}
